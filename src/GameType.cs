using System;

/// <summary>
/// Base of every configurable game type (buildings, resources, creatures, natures, units, and the
/// needs and attributes of humans and animals): its name, its templates and how a value of this
/// type ticks, is consumed and leads to crime.
/// </summary>
[Serializable]
public class GameType
{
    /// <summary>
    /// The type's key; needs are stored and looked up under it.
    /// </summary>
    public string name = string.Empty;

    /// <summary>
    /// The prefabs and their settings that an entity of this type is spawned from.
    /// </summary>
    public GameEntityTypeTemplate[] templates = new GameEntityTypeTemplate[0];

    /// <summary>
    /// Value a need or attribute starts at and is refilled to when consumed.
    /// </summary>
    public float startValue;

    /// <summary>
    /// Added to the value on every tick of the needs task.
    /// </summary>
    public float tickValue;

    /// <summary>
    /// Change of the value per tick of the human's update, per difficulty.
    /// </summary>
    public DifficultyFloat dTickValue = new DifficultyFloat();

    /// <summary>
    /// Mood lost per tick while the value is past criticalAfter, per difficulty.
    /// </summary>
    public DifficultyFloat dTickMalus = new DifficultyFloat();

    /// <summary>
    /// The value falls over time when set, else it rises.
    /// </summary>
    public bool substractTick;

    /// <summary>
    /// Consumed once the value has gone past this.
    /// </summary>
    public float consumeAfter;

    /// <summary>
    /// Past this the value costs mood.
    /// </summary>
    public float criticalAfter;

    public bool consumeAtNight;
    public bool consumeAtSleep;

    /// <summary>
    /// Only counts for humans that have a home.
    /// </summary>
    public bool onlyUseIfSettled;

    /// <summary>
    /// Seconds at the limit after which a human commits the crime.
    /// </summary>
    public float crimeAfterSeconds;

    public CriminalActivity crime = CriminalActivity.None;

    public string TypeName
    {
        get
        {
            return name;
        }
    }

    /// <summary>
    /// The first template, or null when the type has none.
    /// </summary>
    public GameEntityTypeTemplate Template
    {
        get
        {
            if (templates == null || templates.Length == 0)
            {
                return null;
            }
            return templates[0];
        }
    }
}
