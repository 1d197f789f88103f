/*
 * Holds one int per difficulty. Get returns hard or normal for those modes, and easy for any other
 * mode.
 */
using System;

[Serializable]
public class DifficultyInt
{
	public int easy;
	public int normal;
	public int hard;

	public int Get()
	{
		if (GameManager.Instance.Difficulty == DifficultyMode.Hard)
		{
			return this.hard;
		}
		if (GameManager.Instance.Difficulty == DifficultyMode.Normal)
		{
			return this.normal;
		}
		return this.easy;
	}
}
