/*
 * Serializable pairing of a building type with a slot type.
 */
using AdvancedInspector;
using System;
using UnityEngine;


[Serializable]
public class BuildingTypeSlotType
{
    public BuildingType buildingType;

    [EnumAttribute(true)]
    public SlotType slotType;
}
