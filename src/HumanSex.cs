/// <summary>
/// The two sexes a human can have, male or female.
/// </summary>
public enum HumanSex
{
	Male,
	Female
}
