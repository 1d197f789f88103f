using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using TooltipAttribute = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

[TaskCategory("HoW")]
[TaskDescription("Find Transport task for the laborer")]
public class LaborerFindTransport : BasicActionTask
{   
    [Tooltip("Only search for transport to this entity")]
    public SharedInt toEntityId;
    [Tooltip("Only search for transport from this entity")]
    public SharedInt fromEntityId;
    [Tooltip("Do not search for transports to this building types with specific slotType")]
    public BuildingTypeSlotType[] forbiddenBuildingTypesTo;

    public SharedObject humanObject;
    Human human;

    /// <summary>
    /// Bit flags of slot types; a transport is only considered when its transportType shares at
    /// least one flag with this mask.
    /// </summary>
    [SerializeField]
    [EnumFlags]
    public SlotType mode = SlotType.ForStorage;

    /// <summary>
    /// Reused between ticks to avoid allocating new lists every update; both are cleared at the
    /// start of each TaskUpdate.
    /// </summary>
    List<GameTransport> sortedTransportList = new List<GameTransport>();
    List<GameTransport> toRemoveTransportList = new List<GameTransport>();

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    #region methods overrides

    /// <summary>
    /// Three transport shapes are handled: FromId 0 with a target (needs a source), FromId set with
    /// fromGround (ground pickup needing a destination), and FromId set without fromGround
    /// (building source needing a destination).
    /// </summary>
    public override TaskStatus TaskUpdate()
    {
        //fast fail if the human may not search for transports
        if (!human.canSearchTransports) {
            return TaskStatus.Failure;
        }

        //return fail if there is no transport
        if (GameTransports.TransportList.Count == 0)
        {
            return TaskStatus.Failure;
        }

        // Must be cleared here, otherwise transports from an earlier tick would be sorted or
        // removed again.
        sortedTransportList.Clear();
        toRemoveTransportList.Clear();

        GameEntity entity = null;
        Building building = null;

        //increase the TransportChecksInCurrentFrame counter.
        GameTransports.TransportChecksInCurrentFrame += 1;

        // compare all transports
        for (int i = 0; i < GameTransports.TransportList.Count; i++)
        {
            //check for occupied and canceled transports
            if (GameTransports.TransportList[i].Occupied == false && 
                GameTransports.TransportList[i].Canceled == false)
            {
                //transports which can only done within freetime cant be done without free time
                if (GameTransports.TransportList[i].onlyInFreetime && !human.HasFreeTime)
                {
                    continue;
                }

                if (GameTransports.TransportList[i].TownId != human.homeTownEntityId)
                {
                    continue; 
                }

                //is a per transport pre deployed variable.
                float distance = 0;

                //prepare temp entity for next step.
                entity = null;

                //check for type of created transport
                if (GameTransports.TransportList[i].FromId == 0 && GameTransports.TransportList[i].ToEntityId != 0)
                {
                    //only search for transports to specific target building
                    if (!toEntityId.IsNone && toEntityId.Value != 0 && toEntityId.Value != GameTransports.TransportList[i].ToEntityId)
                    {
                        continue;
                    }

                    //only search for certain target transports
                    if (!GameManager.ContainsAny(GameTransports.TransportList[i].transportType, mode))
                    {
                        continue;
                    }                        

                    //get the the entity from the transport.
                    building = GameBuildings.ById(GameTransports.TransportList[i].ToEntityId);

                    //recheck consistency
                    if (building != null)
                    {
                        if (building.IsOutOfService)
                        {
                            continue;
                        }

                        //get the distance between the human and the target resource.
                        distance = Vector3.Distance(human.CachedTransform.position, building.CachedTransform.position);
                        // Written back onto the shared transport so the sorter can order by
                        // distance; the value is stale for transports not visited this tick.
                        GameTransports.TransportList[i].distanceToHuman = distance;

                        if (building.Unfinished)
                        {
                            // Only unfinished buildings copy their priority onto the transport;
                            // finished targets keep whatever priority was set before.
                            GameTransports.TransportList[i].priority = building.priority;
                        }

                        GameTransports.TransportList[i].toEntityResScale = building.CraftingResourceScale;

                        //and save to sortedTransportList
                        sortedTransportList.Add(GameTransports.TransportList[i]);
                    }
                    else
                    {
                        //remove it from the transport list later
                        toRemoveTransportList.Add(GameTransports.TransportList[i]);
                    }
                }
                else if (GameTransports.TransportList[i].FromId != 0 && GameTransports.TransportList[i].ToEntityId == 0 && GameTransports.TransportList[i].fromGround)
                {
                    //only search for transports to specific target building
                    if (!toEntityId.IsNone && toEntityId.Value != 0 
                        && (fromEntityId.IsNone || fromEntityId.Value == 0))
                    {
                        continue;
                    }

                    //get the entity from the transport.
                    GroundResource groundResource = WorldEventHandler.Instance.GetGroundResources.Get().ById(GameTransports.TransportList[i].FromId);

                    //recheck consistency
                    if (groundResource == null)
                    {
                        //remove it from the transport list later
                        toRemoveTransportList.Add(GameTransports.TransportList[i]);
                    }
                    else
                    {
                        //fast fail for resources not in the zone of the inhabitant.
                        if (groundResource.townId != human.homeTownEntityId)
                        {
                            continue;
                        }

                        //fast fail for resources which are in the party area
                        if (groundResource.isInPartyArea)
                        {
                            //is still in party area?
                            if (GameParties.PartyInRange(groundResource.groundPosition))
                            {
                                continue;
                            }
                            else
                            {
                                // The flag is cleared once the party has ended, so later ticks
                                // skip the party range check.
                                groundResource.isInPartyArea = false;
                            }
                        }

                        if (groundResource != null)
                        {
                            //only search for transports to specific target building
                            if (!fromEntityId.IsNone && fromEntityId.Value != 0 && fromEntityId.Value != GameTransports.TransportList[i].FromId)
                            {
                                continue;
                            }

                            //get the distance between the human and the target resource.
                            distance = Vector3.Distance(human.CachedTransform.position, groundResource.groundPosition);
                            GameTransports.TransportList[i].distanceToHuman = distance;

                            //and save to sortedTransportList
                            sortedTransportList.Add(GameTransports.TransportList[i]);
                        }
                        else
                        {
                            //remove it from the transport list later
                            toRemoveTransportList.Add(GameTransports.TransportList[i]);
                        }
                    }
                }
                else if (GameTransports.TransportList[i].FromId != 0 && GameTransports.TransportList[i].ToEntityId == 0 && !GameTransports.TransportList[i].fromGround)
                {
                    //only search for transports to specific target building
                    if (!toEntityId.IsNone && toEntityId.Value != 0
                        && (fromEntityId.IsNone || fromEntityId.Value == 0))
                    {
                        continue;
                    }

                    if (!fromEntityId.IsNone && fromEntityId.Value != 0 && fromEntityId.Value != GameTransports.TransportList[i].FromId)
                    {
                        continue;
                    }

                    //only search for certain target transports
                    if (!GameManager.ContainsAny(GameTransports.TransportList[i].transportType, mode))
                    {
                        continue;
                    }

                    //get the the entity from the transport.
                    building = GameBuildings.ById(GameTransports.TransportList[i].FromId);

                    if (building != null)
                    {
                        //get the distance between the human and the target resource.
                        distance = Vector3.Distance(human.CachedTransform.position, building.CachedTransform.position);
                        GameTransports.TransportList[i].distanceToHuman = distance;

                        GameTransports.TransportList[i].fromEntityStorageScale = building.StorageScale;

                        //and save to sortedTransportList
                        sortedTransportList.Add(GameTransports.TransportList[i]);
                    }
                    else
                    {
                        //remove it from the transport list later
                        toRemoveTransportList.Add(GameTransports.TransportList[i]);
                    }
                }
            }
            else
            {
                //if the transport object is no longer occupied, restore the canceled parts
                if (GameTransports.TransportList[i].OccupiedBy == null)
                {
                    GameTransports.TransportList[i].Restore();
                    return TaskStatus.Failure;
                }

                //patch. occupied transport was not handled fast enough. Should not be needed maybe on an later engine version.
                //if the transport is occupied but the human has no occupied transport.
                //add/restore this transport
                if (GameTransports.TransportList[i].OccupiedBy == human)
                {
                    if (human.currentTransport != GameTransports.TransportList[i])
                    {
                        human.currentTransport = GameTransports.TransportList[i];
                        return TaskStatus.Success;
                    }
                }
            }
        }

        //remove from transport list      
        for (int i = 0; i < toRemoveTransportList.Count; i++)
        {
            GameTransports.RemoveTransportById(toRemoveTransportList[i].TransportId);
        }

        // sort sortedTransportList with sorter
        sortedTransportList.Sort(sorter);

        for (int i = 0; i < sortedTransportList.Count; i++)
        {
            //first try to find from storage to storage transports
            if (sortedTransportList[i].FromId == 0 && sortedTransportList[i].ToEntityId != 0)
            {                
                building = GameBuildings.ById(sortedTransportList[i].ToEntityId);
                if (sortedTransportList[i].toSlotIdx != -1)
                {
                    StorageSlot slot = building.GetStorageSlotByIndex(sortedTransportList[i].toSlotIdx);
                    if (slot != null && slot.ResourceType.entityType != sortedTransportList[i].ResourceEntityType)
                    {
                        continue;
                    }
                }       

                // The building is looked up again without a null check; this relies on the first
                // pass having dropped transports whose target was missing.
                if (sortedTransportList[i].onlyTransportByInhabitant && !building.IsHumanInhabitant(human.EntityId))
                {
                    continue;
                }         

                // Some finished building types only hand out storage while a worker is inside, or,
                // with the exception flag set, only to their own workers.
                if (!building.Unfinished && building.BuildingType.onlyGetStorageWhileWorkerIsInside 
                    && ((!building.BuildingType.getStorageExceptionForWorkers && building.workersInside == 0) 
                        || (building.BuildingType.getStorageExceptionForWorkers && !building.IsHumanWorker(human))))
                {
                    continue;
                }

                GameTransport foundTransport = null;

                // search for other transports with same resource needs
                for (int j = 0; j < sortedTransportList.Count; j++)
                {
                    GameTransport transport = sortedTransportList[j];
                    //check for occupied
                    if (transport.Occupied == false && transport.Canceled == false)
                    {
                        //check for same town id
                        if (transport.TownId != human.homeTownEntityId)
                        {
                            continue;
                        }

                        //transports which can only done within freetime cant be done without free time
                        if (transport.onlyInFreetime && !human.HasFreeTime)
                        {
                            continue;
                        }

                        //check for same resource id and ground resource
                        if (transport.ResourceEntityType == sortedTransportList[i].ResourceEntityType && transport.FromId != 0 && transport.ToEntityId == 0 && transport.fromGround == false)
                        {                            
                            //skip transports from the same building as the job target
                            if (transport.FromId == sortedTransportList[i].ToEntityId)
                            {
                                continue;
                            }

                            entity = GameManager.GetEntityByEntityId(transport.FromId);
                            if (entity != null)
                            {
                                // Distributor-only sources pair only with distribution jobs, and
                                // ordinary sources pair only with ordinary jobs.
                                if (!transport.onlyFromDistributer && !sortedTransportList[i].forDistribution
                                    || transport.onlyFromDistributer && sortedTransportList[i].forDistribution)
                                {
                                    // we have found a transport we can merge with sortedTransportList[i] transport
                                    foundTransport = transport;
                                    break;
                                }
                            }
                        } 
                        else if (transport.ResourceEntityType == sortedTransportList[i].ResourceEntityType && transport.FromId != 0 && transport.ToEntityId == 0 && transport.fromGround == true)
                        {
                            GroundResource ground = WorldEventHandler.Instance.GetGroundResources.Get().ById(transport.FromId);

                            //Only take resources from resources in the zone of the inhabitant.
                            if (ground != null && ground.townId != human.homeTownEntityId)
                            {
                                continue;
                            }

                            if (ground != null)
                            {
                                // we have found a transport we can merge with sortedTransportList[i] transport
                                foundTransport = transport;
                                break;
                            }
                        }
                    }
                }

                //found a merge-able transport; fix it and take it
                if (foundTransport != null)
                {
                    // The kept transport takes over the source ends of the absorbed one. The
                    // absorbed one leaves the global list but stays reachable through
                    // mergedTransport, so a cancel can restore both.
                    sortedTransportList[i].Occupied = true;
                    sortedTransportList[i].OccupiedBy = human;
                    sortedTransportList[i].FromId = foundTransport.FromId;
                    sortedTransportList[i].fromSlotIdx = foundTransport.fromSlotIdx;
                    sortedTransportList[i].fromGround = foundTransport.fromGround;

                    human.currentTransport = sortedTransportList[i];

                    //in case we need both, restore both
                    human.currentTransport.CancelType = TransportCancelType.RestoreBothAfterCancel;

                    sortedTransportList[i].mergedTransport = foundTransport;
                    GameTransports.TransportList.Remove(foundTransport);

                    return TaskStatus.Success;
                }

                //allow other transports with storages as targets if no specific target is set.
                if (!toEntityId.IsNone && toEntityId.Value != 0)
                {
                    // search for other transports with same resource needs
                    for (int j = 0; j < GameTransports.TransportList.Count; j++)
                    {
                        GameTransport transport = GameTransports.TransportList[j];
                        //check for occupied
                        if (transport.Occupied == false && transport.Canceled == false)
                        {
                            //check for same town id
                            if (transport.TownId != human.homeTownEntityId)
                            {
                                continue;
                            }

                            //transports which can only done within freetime cant be done without free time
                            if (transport.onlyInFreetime && !human.HasFreeTime)
                            {
                                continue;
                            }                        

                            //check for same resource id and ground resource
                            if (transport.ResourceEntityType == sortedTransportList[i].ResourceEntityType && transport.FromId != 0 && transport.ToEntityId == 0 && transport.fromGround == false)
                            {

                                //skip transports from the same building as the job target
                                if (transport.FromId == sortedTransportList[i].ToEntityId)
                                {
                                    continue;
                                }

                                entity = GameManager.GetEntityByEntityId(transport.FromId);
                                if (entity != null)
                                {
                                    if (!transport.onlyFromDistributer && !sortedTransportList[i].forDistribution
                                            || transport.onlyFromDistributer && sortedTransportList[i].forDistribution)
                                    {
                                        // we have found a transport we can merge with sortedTransportList[i] transport
                                        foundTransport = transport;
                                        break;
                                    }
                                }
                            }
                            else if (transport.ResourceEntityType == sortedTransportList[i].ResourceEntityType && transport.FromId != 0 && transport.ToEntityId == 0 && transport.fromGround == true)
                            {
                                GroundResource ground = WorldEventHandler.Instance.GetGroundResources.Get().ById(transport.FromId);

                                //Only take resources from resources in the zone of the inhabitant.
                                if (ground != null && ground.townId != human.homeTownEntityId)
                                {
                                    continue;
                                }

                                if (ground != null)
                                {
                                    // we have found a transport we can merge with sortedTransportList[i] transport
                                    foundTransport = transport;
                                    break;
                                }
                            }
                        }
                    }

                    //found a merge-able transport; fix it and take it
                    if (foundTransport != null)
                    {
                        sortedTransportList[i].Occupied = true;
                        sortedTransportList[i].OccupiedBy = human;
                        sortedTransportList[i].FromId = foundTransport.FromId;
                        sortedTransportList[i].fromSlotIdx = foundTransport.fromSlotIdx;
                        sortedTransportList[i].fromGround = foundTransport.fromGround;

                        human.currentTransport = sortedTransportList[i];
                        //in case we need both, restore both
                        human.currentTransport.CancelType = TransportCancelType.RestoreBothAfterCancel;

                        sortedTransportList[i].mergedTransport = foundTransport;
                        GameTransports.TransportList.Remove(foundTransport);

                        return TaskStatus.Success;
                    }
                }

                //warning slow O(n) operation (implemented with sqrt()!)
                //this must be slow because we have to consider a possible cancel if the human can't reach the building.
                Building foundBuilding = FindNearestFromStorage(human,sortedTransportList[i]);

                if (foundBuilding != null)
                {
                    if (foundBuilding.StorageAccessible)
                    {
                        sortedTransportList[i].Occupied = true;
                        sortedTransportList[i].OccupiedBy = human;
                        sortedTransportList[i].FromId = foundBuilding.EntityId;

                        human.currentTransport = sortedTransportList[i];
                        human.currentTransport.CancelType = TransportCancelType.RestoreAfterCancel;
                        return TaskStatus.Success;
                    }
                }
            }
            else if (sortedTransportList[i].FromId != 0 && sortedTransportList[i].ToEntityId == 0 && sortedTransportList[i].fromGround == true)
            {
                GameTransport foundTransport = null;
                Building foundBuilding = null;

                // A ground pile looks for a matching unoccupied need and keeps the one whose
                // target has the highest priority; ties keep the earliest found.
                for (int j = 0; j < GameTransports.TransportList.Count; j++)
                {
                    //check for occupied
                    if (GameTransports.TransportList[j].Occupied == false 
                        && GameTransports.TransportList[j].Canceled == false)
                    {
                        //check for same town id
                        if (GameTransports.TransportList[j].TownId != human.homeTownEntityId)
                        {
                            continue;
                        }

                        //transports which can only done within freetime cant be done without free time
                        if (GameTransports.TransportList[j].onlyInFreetime 
                            && !human.HasFreeTime)
                        {
                            continue;
                        }

                        if (!GameManager.ContainsAny(GameTransports.TransportList[j].transportType, mode))
                        {
                            continue;
                        }

                        //check for same resource id and building resource
                        if (GameTransports.TransportList[j].ResourceEntityType == sortedTransportList[i].ResourceEntityType && GameTransports.TransportList[j].FromId == 0 && GameTransports.TransportList[j].ToEntityId != 0 && GameTransports.TransportList[j].fromGround == false)
                        {
                            // This reads toEntityId.Value without an IsNone check, unlike the
                            // filters above.
                            if (toEntityId.Value != 0 && GameTransports.TransportList[j].ToEntityId != toEntityId.Value)
                            {
                                continue;
                            }

                            building = GameBuildings.ById(GameTransports.TransportList[j].ToEntityId);
                            if (building.IsOutOfService)
                            {
                                continue;
                            }

                            if (GameTransports.TransportList[j].toSlotIdx != -1)
                            {
                                StorageSlot slot = building.GetStorageSlotByIndex(GameTransports.TransportList[j].toSlotIdx);
                                if (slot != null && slot.ResourceType.entityType != sortedTransportList[i].ResourceEntityType)
                                {
                                    continue;
                                }
                            }

                            bool fastFailTransport = false;
                            for (int k = 0; k < forbiddenBuildingTypesTo.Length; k++)
                            {
                                if (forbiddenBuildingTypesTo[k].buildingType == building.BuildingType && GameManager.ContainsAny(GameTransports.TransportList[j].transportType, forbiddenBuildingTypesTo[k].slotType))
                                {
                                    fastFailTransport = true;
                                }
                            }
                            if (fastFailTransport)
                            {
                                continue;
                            }
                                                      
                            entity = GameManager.GetEntityByEntityId(GameTransports.TransportList[j].ToEntityId);

                            if (entity != null)
                            {
                                if (!GameTransports.TransportList[j].onlyFromDistributer 
                                    || (GameTransports.TransportList[j].onlyFromDistributer && sortedTransportList[i].forDistribution))
                                {
                                    if (foundTransport == null || building.priority > foundBuilding.priority)
                                    {
                                        // we have found a transport we can merge with sortedTransportList[i] transport
                                        foundTransport = GameTransports.TransportList[j];
                                        foundBuilding = building;
                                    }
                                }
                            }
                        }
                    }
                }

                if (foundTransport != null)
                {
                    foundTransport.Occupied = true;
                    foundTransport.OccupiedBy = human;
                    // The direction is reversed compared with the storage case. The need transport
                    // is kept and takes over the pile's source, and the pile transport is absorbed
                    // into it.
                    foundTransport.FromId = sortedTransportList[i].FromId;
                    foundTransport.fromSlotIdx = sortedTransportList[i].fromSlotIdx;
                    foundTransport.fromGround = true;

                    human.currentTransport = foundTransport;
                    human.currentTransport.CancelType = TransportCancelType.RestoreBothAfterCancel;

                    foundTransport.mergedTransport = sortedTransportList[i];
                    GameTransports.TransportList.Remove(sortedTransportList[i]);

                    return TaskStatus.Success;
                }

                //this is not possible - we can't stock resources for ourself
                if (!GameManager.ContainsAny(sortedTransportList[i].transportType, mode))
                {
                    continue;
                }                

                //warning slow O(n) operation (implemented with sqrt()!)
                //this must be slow because we have to consider a possible cancel if the human can't reach the building.
                foundBuilding = FindNearestToStorage(human, sortedTransportList[i]);
                if (foundBuilding != null)
                {
                    //check the the finding is not a unfinished building.
                    //we can't carry resource to it.
                    if (foundBuilding.Unfinished == false)
                    {
                        bool fastFail = false;
                        // The target filter does not skip the rest of the checks here; it only
                        // blocks the assignment at the end.
                        if (toEntityId.Value != 0 && foundBuilding.EntityId != toEntityId.Value) {
                            fastFail = true;
                        }

                        Building realBuilding = GameBuildings.ById(foundBuilding.EntityId);
                        if (realBuilding.IsOutOfService)
                        {
                            continue;
                        }

                        bool fastFailTransport = false;
                        for (int j = 0; j < forbiddenBuildingTypesTo.Length; j++)
                        {
                            if (forbiddenBuildingTypesTo[j].buildingType == realBuilding.BuildingType 
                                && GameManager.ContainsAny(sortedTransportList[i].transportType, forbiddenBuildingTypesTo[j].slotType))
                            {
                                fastFailTransport = true;
                            }
                        }
                        if (fastFailTransport)
                        {
                            fastFail = true;
                        }

                        if (!fastFail)
                        {
                            sortedTransportList[i].Occupied = true;
                            sortedTransportList[i].OccupiedBy = human;
                            sortedTransportList[i].ToEntityId = foundBuilding.EntityId;
                            // Resets frameCount on the chosen building when it is assigned as the
                            // destination.
                            foundBuilding.frameCount = 0;

                            human.currentTransport = sortedTransportList[i];
                            human.currentTransport.CancelType = TransportCancelType.RestoreAfterCancel;
                            return TaskStatus.Success;
                        }
                    }
                }
            }
            else if (sortedTransportList[i].FromId != 0 && sortedTransportList[i].ToEntityId == 0 && sortedTransportList[i].fromGround == false)
            {
                //this transport fast fails because the target storage in not accessible from human
                Building heapBulibng = GameBuildings.ById(sortedTransportList[i].FromId);
                // The source building must allow taking storage under the same worker-inside rule
                // used for need targets.
                if (!heapBulibng.Unfinished
                    && heapBulibng.BuildingType.onlyGetStorageWhileWorkerIsInside
                     && ((!heapBulibng.BuildingType.getStorageExceptionForWorkers && heapBulibng.workersInside == 0)
                        || (heapBulibng.BuildingType.getStorageExceptionForWorkers && !heapBulibng.IsHumanWorker(human))))
                {
                    continue;
                }

                GameTransport foundTransport = null;
                Building foundBuilding = null;

                for (int j = 0; j < GameTransports.TransportList.Count; j++)
                {
                    //check for occupied
                    if (GameTransports.TransportList[j].Occupied == false && GameTransports.TransportList[j].Canceled == false)
                    {
                        //check for same town id
                        if (GameTransports.TransportList[j].TownId != human.homeTownEntityId)
                        {
                            continue;
                        }

                        //transports which can only done within freetime cant be done without free time
                        if (GameTransports.TransportList[j].onlyInFreetime && !human.HasFreeTime)
                        {
                            continue;
                        }

                        //check for same resource id and building resource
                        if (GameTransports.TransportList[j].ResourceEntityType == sortedTransportList[i].ResourceEntityType && GameTransports.TransportList[j].FromId == 0 && GameTransports.TransportList[j].ToEntityId != 0 && GameTransports.TransportList[j].fromGround == false)
                        {
                            //only search for transports to specific target building
                            if (!toEntityId.IsNone && toEntityId.Value != 0 && GameTransports.TransportList[j].ToEntityId != toEntityId.Value)
                            {
                                continue;
                            }

                            entity = GameManager.GetEntityByEntityId(GameTransports.TransportList[j].ToEntityId);
                            Building g = (Building)entity;
                            if (g != null && g.IsOutOfService)
                            {
                                continue;
                            }

                            if (entity != null)
                            {
                                if (!GameTransports.TransportList[j].onlyFromDistributer && !sortedTransportList[i].forDistribution
                                    || GameTransports.TransportList[j].onlyFromDistributer && sortedTransportList[i].forDistribution)
                                {
                                    if (foundTransport == null || g.priority > foundBuilding.priority)
                                    {
                                        // we have found a transport we can merge with sortedTransportList[i] transport
                                        foundTransport = GameTransports.TransportList[j];
                                        foundBuilding = g;
                                    }
                                }
                            }
                        }
                    }
                }

                if (foundTransport != null)
                {
                    foundTransport.Occupied = true;
                    foundTransport.OccupiedBy = human;
                    foundTransport.FromId = sortedTransportList[i].FromId;
                    foundTransport.fromSlotIdx = sortedTransportList[i].fromSlotIdx;
                    foundTransport.fromGround = false;

                    human.currentTransport = foundTransport;
                    human.currentTransport.CancelType = TransportCancelType.RestoreBothAfterCancel;

                    foundTransport.mergedTransport = sortedTransportList[i];
                    GameTransports.TransportList.Remove(sortedTransportList[i]);

                    return TaskStatus.Success;
                }

                // An unmatched building source is only sent to the nearest storage when its
                // transport type includes ForStorage.
                if (GameManager.ContainsAny(sortedTransportList[i].transportType, SlotType.ForStorage))
                {
                    //warning slow O(n) operation (implemented with sqrt()!)
                    //this must be slow because we have to consider a possible cancel if the human can't reach the building.
                    foundBuilding = FindNearestToStorage(human, sortedTransportList[i]);
                    if (foundBuilding != null)
                    {
                        //check the the finding is not a unfinished building.
                        //we can't carry resource to it.
                        if (foundBuilding.Unfinished == false)
                        {
                            // take transport because we have now a building to take resources from.
                            sortedTransportList[i].Occupied = true;
                            sortedTransportList[i].OccupiedBy = human;
                            sortedTransportList[i].ToEntityId = foundBuilding.EntityId;
                            foundBuilding.frameCount = 0;

                            human.currentTransport = sortedTransportList[i];
                            human.currentTransport.CancelType = TransportCancelType.RestoreAfterCancel;

                            return TaskStatus.Success;
                        }
                    }
                }
            }
        }

        //dont search for transports anymore to fix some load time issues.
        human.canSearchTransports = false;

        return TaskStatus.Failure;
    }

    #endregion

    /// <summary>
    /// Nearest finished, in-service storage in the human's town with room for the amount, measured
    /// from the source building, or from the human when the source is not a building. Returns null
    /// if there is none.
    /// </summary>
    public static Building FindNearestToStorage(Human human, GameTransport transport)
    {
        Vector3 fromPosition = human.CachedTransform.position;

        Building fromBuilding = GameBuildings.ById(transport.FromId);
        if (fromBuilding != null)
        {
            fromPosition = fromBuilding.CachedTransform.position;
        }

        Building foundBuilding = null;
        float distance = 0f;

        List<Building> buildings = GameBuildings.gb.StorageBuildings(human.homeTownEntityId);
        for (int i = 0; i < buildings.Count; ++i)
        {
            if (buildings[i].IsOutOfService)
            {
                continue;
            }

            if (buildings[i].IsDestroyed || buildings[i].IsDespawned)
            {
                continue;
            }

            float compareDistance = Vector3.Distance(fromPosition, buildings[i].GetBuildingPosition(BuildingPositionAnkor.ResourceDrop, human, transport.ResourceEntityType, transport.Amount));
            // A distance of 0 doubles as "nothing found yet", so a building whose drop point sits
            // exactly on the origin never blocks a later, farther one.
            if (distance == 0 || compareDistance < distance)
            {
                if (!buildings[i].Unfinished && buildings[i].SpaceForResource(transport.ResourceEntityType, transport.Amount, transport.transportType))
                {
                    foundBuilding = buildings[i];
                    distance = compareDistance;
                }
            }
        }

        return foundBuilding;
    }

    /// <summary>
    /// Nearest accessible storage in the human's town that holds the resource amount, measured from
    /// the human. Out-of-service buildings are not filtered here.
    /// </summary>
    private Building FindNearestFromStorage(Human human, GameTransport transport)
    {
        Building foundBuilding = null;
        float distance = 0f;

        List<Building> buildings = GameBuildings.gb.StorageBuildings(human.homeTownEntityId);
        for (int i = 0; i < buildings.Count; ++i)
        {
            if (buildings[i].IsDestroyed || buildings[i].IsDespawned)
            {
                continue;
            }

            float compareDistance = Vector3.Distance(human.CachedTransform.position, buildings[i].GetBuildingPosition(BuildingPositionAnkor.ResourceTake, human, transport.ResourceEntityType, transport.Amount));
            if (distance == 0 || compareDistance < distance)
            {
                //disallow the target from transporting to the same target
                if (buildings[i].EntityId != transport.ToEntityId && buildings[i].StorageAccessible && buildings[i].ResourceIsAvailable(transport.ResourceEntityType, transport.Amount, transport.transportType, false))
                {
                    foundBuilding = buildings[i];
                    distance = compareDistance;
                }
            }
        }

        return foundBuilding;
    }

    static GameTransportComparer sorter = new GameTransportComparer();
}
