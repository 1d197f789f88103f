/*
 * Keeps a static reference to the active instance and offers lookups over unit types and live
 * units. Type lookups scan the unitTypes array, while count, filter and id lookups walk
 * WorldEventHandler's unit list on every call.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameUnits : BaseClass {

	public UnitType[]		unitTypes;

    public static GameUnits gu;
    private List<Unit> tmpUnitsList = new List<Unit>();

    protected virtual GameUnits OnValue_GetUnits { get { return this; } }

    /// <summary>
    /// Awake assigns gu, so the static methods only work after this component has awakened, and
    /// each later instance's Awake overwrites it.
    /// </summary>
    void Awake() {
        gu = this;
    }

	/// <summary>
	/// Returns the first matching type in array order, or null when none matches.
	/// </summary>
	public static UnitType GetUnitTypeByEntityType(EntityType entityType) {
		foreach (UnitType unitType in gu.unitTypes) {
		    if (unitType.entityType == entityType)
                return unitType;
		}
		return null;
	}

    public static int UnitAmountByEntityType(EntityType entityType) {
        // Returns 0 instead of failing when no WorldEventHandler instance exists yet.
        if (WorldEventHandler.Instance == null)
            return 0;
		int amount = 0;
        foreach(Unit unit in WorldEventHandler.Instance.Units.Get() ) {
            if (unit.entityType == entityType)
				amount += 1;
		}
        return amount;
    }

    /// <summary>
    /// The returned list is reused and cleared on the next call, so callers that keep the result
    /// must copy it.
    /// </summary>
    public List<Unit> ByEntityType(EntityType entityType) {
        tmpUnitsList.Clear();
        for (int i = 0; i < WorldEventHandler.Units.Get().Count; i++)
            if (WorldEventHandler.Units.Get()[i].entityType == entityType)
                tmpUnitsList.Add(WorldEventHandler.Units.Get()[i]);
        return tmpUnitsList;
    }

    /// <summary>
    /// Linear search that returns null for an unknown id.
    /// </summary>
    public Unit ById(int id) {
        for (int i = 0; i < WorldEventHandler.Units.Get().Count; i++)
            if (WorldEventHandler.Units.Get()[i].EntityId == id)
                return WorldEventHandler.Units.Get()[i];
        return null;
    }
}
