using Pathfinding;
using System;
using UnityEngine;
using I2.Loc;

[System.Serializable]
public class Population : ScriptableObject {
    public PopulationType type;

    /// <summary>
    /// Each population will be sorted after this order.
    /// </summary>
    public int orderIdx = 0;

    /// <summary>
    /// Productivity determines how many actions per minute the human will do
    /// </summary>
    public GameAttribute[] attributes;

    /// <summary>
    /// The type translation id
    /// </summary>
    public string i18nId = string.Empty;

    /// <summary>
    /// The type translation id in plural
    /// </summary>
    public string i18nPluralId = string.Empty;

    /// <summary>
    /// The needs they have
    /// </summary>
    public GameType[] needs;

    /// <summary>
    /// Population amount
    /// </summary>
    [HideInInspector] public int populationAmount = 0;

    /// <summary>
    /// The maximum amount of population.
    /// </summary>
    public int maxPopulationAmount = 0;

    /// <summary>
    /// Possible home buildings
    /// </summary>
    public BuildingType[] homeBuildings;

    /// <summary>
    /// Possible religions buildings
    /// </summary>
    public BuildingType[] religionBuildings;

    /// <summary>
    /// Unlock at start
    /// </summary>
    public bool unlockAtStart = false;

    /// <summary>
    /// Ingame time (in seconds) to next level
    /// </summary>
    [Tooltip("Ingame time (in seconds) to next level")]
    public float upgradeTimeToNextLevel = 900.0f;

    public string TranslatedName {
        get {
            return ScriptLocalization.Get(i18nId, false);
        }
    }

    public string TranslatedNamePlural {
        get {
            return ScriptLocalization.Get(i18nPluralId, false);
        }
    }

    public override string ToString()
    {
        // Returns the translated name, or an empty string when there is none.
        if (TranslatedName != string.Empty) {
            return TranslatedName;
        }

        return string.Empty;
    }

    /// <summary>
    /// True if any listed home building has the given entity type; an empty list gives false.
    /// </summary>
    public bool IsBuildingHomeBuilding(EntityType type)
    {
        for (int i = 0; i < homeBuildings.Length; i++) {
            if (homeBuildings[i].entityType == type) {
                return true;
            }
        }

        return false;
    }
}
