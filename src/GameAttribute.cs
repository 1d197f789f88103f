using System;

/// <summary>
/// An attribute of a creature (mood, hunger, thirst, religion ...): a game type found by its key,
/// whose value ticks like a need's and whose tick may cost mood.
/// </summary>
[Serializable]
public class GameAttribute : GameType
{
    public string key = string.Empty;

    /// <summary>
    /// Zero turns the mood malus of this attribute off.
    /// </summary>
    public float tickMalus;
}
