/// <summary>
/// Game difficulty settings, which are easy, normal or hard.
/// </summary>
public enum DifficultyMode
{
	Easy,
	Normal,
	Hard
}
