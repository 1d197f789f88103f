/*
 * Describes one job: move an amount of a resource type from a source to a target entity within a
 * town. The source is a building, or a ground resource when fromGround is set; an id of 0 at
 * either end leaves that end open. A worker claims the job through Occupied and OccupiedBy, and
 * OccupiedBy stores only the creature's entity id, looking the creature up again on each read.
 * Cancel marks the job and chooses a CancelType, and Restore frees the worker and reopens the
 * unfinished end. GameTransportComparer ranks jobs for selection.
 */
using System.Text;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class GameTransport {
    /// <summary>
    /// -1 means no id yet; GameTransports.AddTransport assigns the next free one.
    /// </summary>
    public int TransportId = -1;
    public string createdBy;
    public int TownId;
    public int FromId;
    public int ToEntityId;
    public bool fromGround;
    public bool isFromTransport;
    public EntityType ResourceEntityType;
    public int Amount;
    public int fromSlotIdx = -1;
    public int toSlotIdx = -1;

    public bool Occupied;

    /// <summary>
    /// 0 means no occupant.
    /// </summary>
    public int occupiedById;

    public bool Canceled;

    public TransportCancelType CancelType;
    
    public bool RemoveAfterCancel;

	[AdvancedInspector.EnumAttribute( true )]
	public SlotType transportType = SlotType.ForStorage;

    public bool onlyTransportByInhabitant;

    public bool createDistributionTransport;

    public bool forDistribution;
    public bool onlyFromDistributer;
    public bool personalConsume;
    public bool onlyInFreetime;

    public float distanceToHuman;

    public string human = string.Empty;
    
    public float fromEntityStorageScale;

    public float toEntityResScale = 1f;

    public int priority;
    
    public int fromPickupId;
    public int toPickupId;

    /// <summary>
    /// The other job joined to this one; Restore hands it back to GameTransports and clears this
    /// link.
    /// </summary>
    public GameTransport mergedTransport;
    
    public GameTransport(){}

    public GameTransport(int townId, int from, int to, EntityType rEType, int amount, SlotType mode=SlotType.ForStorage, bool createFromTransport = false, bool getOnlyFromDistributer=false) {
        this.TownId = townId;
        this.transportType = mode;
        this.FromId = from;
        this.ToEntityId = to;
        this.ResourceEntityType = rEType;
        this.Amount = amount;
        this.createDistributionTransport = createFromTransport;
        this.onlyFromDistributer = getOnlyFromDistributer;
    }

    public Creature OccupiedBy
    {
        get
        {
            // Id 0 skips the creature lookup and yields null.
            if (occupiedById == 0)
                return null;
                
            return GameCreatures.GetCreatureByEntityId(occupiedById);
        }
        set
        {
            if (value == null)
                occupiedById = 0;
            else
                occupiedById = value.EntityId;
        }
    }

    public void Cancel() {
        Canceled = true;
        // If the occupant, cast as a Human, already carries a resource, only Canceled is set and
        // CancelType stays as it was.
        if (OccupiedBy != null && ((Human) OccupiedBy).HasCarryResource) {
            return;
        }

        // An unmerged job with a source is removed on cancel if its source, checked first, or else
        // its target is a Warehouse; otherwise it is restored.
        if (mergedTransport == null && isFromTransport) {
            // wird ausgefuehrt, wenn der Transport eine Resource von einem Geba[ede abholt
            var fromBuilding = GameBuildings.ById(FromId);
            if (fromBuilding != null && fromBuilding is Warehouse) {
                CancelType = TransportCancelType.RemoveAfterCancel;
            }
            else {
                var toBuilding = GameBuildings.ById(ToEntityId);
                if (toBuilding != null && toBuilding is Warehouse) {
                    CancelType = TransportCancelType.RemoveAfterCancel;
                }
                else {
                    CancelType = TransportCancelType.RestoreAfterCancel;
                }
            }
        }
        else if (mergedTransport != null && transportType != SlotType.ForConsumption) {
            CancelType = TransportCancelType.RestoreBothAfterCancel;
        }
    }

    /// <summary>
    /// Both branches free the occupant and clear Canceled. A job with a source keeps FromId and
    /// clears ToEntityId, and any other job clears FromId, so the open end can be filled again.
    /// </summary>
    public void Restore() {
        if (mergedTransport != null) {
            createdBy += " RestoreBothFromTransport";
            this.Occupied = false;
            this.OccupiedBy = null;
            this.Canceled = false;
            if (isFromTransport) {
                this.ToEntityId = 0;
            }
            else {
                this.FromId = 0;
            }

            // The link is cleared before re-adding, so the other job returns as an independent
            // entry; AddTransport with true already resets the search, and ResetCanSearch then
            // runs a second time.
            var otherTransport = mergedTransport;
            mergedTransport = null;
            otherTransport.createdBy += " RestoreBothFromTransportMerged";
            GameTransports.AddTransport(otherTransport, true);
            GameTransports.ResetCanSearch();
        }
        else {
            createdBy += " RestoreFromTransport";
            this.Occupied = false;
            this.OccupiedBy = null;
            this.Canceled = false;
            if (isFromTransport) {
                this.ToEntityId = 0;
            }
            else {
                this.FromId = 0;
            }
        }
    }

    /// <summary>
    /// Measures from the ground resource's position or from the source entity's transform; neither
    /// lookup is null-checked, so the source must still exist.
    /// </summary>
    public float DistanceToHuman(Human human) {
        if(fromGround){
            GroundResource groundResource = WorldEventHandler.Instance.GetGroundResources.Get().ById(FromId);
            return Vector3.Distance(groundResource.groundPosition, human.CachedTransform.position);
        }
        else {
            GameEntity entity = GameManager.GetEntityByEntityId(FromId);
            return Vector3.Distance(entity.CachedTransform.position, human.CachedTransform.position);
        }
    }

    #region AdvancedInspector
    /// <summary>
    /// Public instance fields, read by reflection once and cached for every later ToString.
    /// </summary>
    static FieldInfo[] fieldInfo;
    
    public override string ToString() {
        if (fieldInfo == null) {
            fieldInfo = GetType().GetFields();
        }
        
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("[");
        foreach (var info in fieldInfo) {
            object value = info.GetValue(this) ?? "(null)";
            sb.AppendLine(info.Name + ": " + value.ToString());
            // Right after occupiedById, appends the occupant's name when the id is non-zero.
            if (info.Name == "occupiedById" && (int) value != 0) {
                sb.AppendLine("OccupiedBy: " + (OccupiedBy != null ? OccupiedBy.name : "null"));
            }
        }
        
        sb.AppendLine("]");
        return sb.ToString();
    }
    #endregion
}

/// <summary>
/// Sort order: nulls first, then higher priority, lower toEntityResScale, higher
/// fromEntityStorageScale, lower ToEntityId, shorter distanceToHuman and finally lower fromSlotIdx;
/// a priority-2 job beats a priority-0 job at any distance.
/// </summary>
public class GameTransportComparer : IComparer<GameTransport> {
    public int Compare(GameTransport t1, GameTransport t2) {
        if (t1 == null) {
            if (t2 == null) {
                return 0;
            }
            return -1;
        }
        if (t2 == null) {
            return 1;
        }

        // The operands are swapped so a higher priority sorts earlier; the storage-scale
        // comparison below uses the same trick.
        int byPriority = t2.priority.CompareTo(t1.priority);
        if (byPriority != 0) {
            return byPriority;
        }
        int byResScale = t1.toEntityResScale.CompareTo(t2.toEntityResScale);
        if (byResScale != 0) {
            return byResScale;
        }
        int byStorageScale = t2.fromEntityStorageScale.CompareTo(t1.fromEntityStorageScale);
        if (byStorageScale != 0) {
            return byStorageScale;
        }
        int byToEntity = t1.ToEntityId.CompareTo(t2.ToEntityId);
        if (byToEntity != 0) {
            return byToEntity;
        }
        int byDistance = t1.distanceToHuman.CompareTo(t2.distanceToHuman);
        if (byDistance != 0) {
            return byDistance;
        }
        return t1.fromSlotIdx.CompareTo(t2.fromSlotIdx);
    }
}
