/*
 * Serializable settings for one entity type: its EntityType, build-over removal, the virtual cell
 * collider and selectability. ToString yields the type name.
 */
using System;
using UnityEngine;

[Serializable]
public class GameEntityType : GameType
{
    public EntityType entityType;

    [TooltipAttribute("Remove if something is build onto this object. Only works if virtualCellCollider is false")]
    public bool removeWhenBuildAt = true;

    [TooltipAttribute("Add a virtual collider to the cell object so that you cannot build on it")]
    public bool virtualCellCollider;

    public bool selectable = true;

    public override string ToString()
    {
        return entityType.ToString();
    }
}
