/// <summary>
/// A player's profile: id, name, xp, country, coins and an admin flag, all starting at zero, empty
/// or false.
/// </summary>
public class FOGUser
{
	public double userId = 0;
	public string userName = string.Empty;
	public int xp = 0;
	public string country = string.Empty;
	public int coins = 0;
	public bool isAdmin = false;
}
