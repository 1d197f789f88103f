/*
 * Holds one float per difficulty. Get returns hard or normal for those modes, and easy for any
 * other mode.
 */
using System;

[Serializable]
public class DifficultyFloat
{
	public float easy;
	public float normal;
	public float hard;

	public float Get()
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
