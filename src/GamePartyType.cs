/// <summary>
/// Kinds of party in the game, either Gang or Indian.
/// </summary>
public enum GamePartyType
{
	Gang,
	Indian
}
