/// <summary>
/// Five named API modes, from Sandbox to Live; one is picked at a time.
/// </summary>
public enum APIMode
{
	Sandbox,
	Alpha,
	Beta,
	Dev,
	Live
}
