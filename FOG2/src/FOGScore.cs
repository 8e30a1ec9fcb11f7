/// <summary>
/// One scores entry, with rank, score, time and user id as doubles and a name.
/// </summary>
public class FOGScore
{
	public double rank = 0;
	public double score = 0;
	public string userName = string.Empty;
	public double time = 0;
	public double userId = 0;
}
