/// <summary>
/// Whether a human takes a defensive or an offensive stance.
/// </summary>
public enum HumanStance
{
	Defensive,
	Offensive
}
