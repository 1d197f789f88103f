using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

/// <summary>
/// Gives the human a water transport to the target building, either by claiming a free one or by
/// creating a personal one.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Find Transport for a specific resource")]
public class HumanCreateTransportForWater : BasicActionTask 
{
	public SharedObject humanObject;
	public SharedObject toBuildingObject;
	Human human;
	Building toBuilding;

	[SerializeField,EnumFlags]
	public SlotType mode = SlotType.ForStorage;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
		toBuilding = (Building)toBuildingObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// Starts at infinity so the first candidate in range always wins.
		float storageDistance = Mathf.Infinity;
		GameTransport foundTransport = null;
		// check if there is a water transport gone to the human's town
		for (int i = 0; i < GameTransports.TransportList.Count; i++)
		{
			// the transport is not occupied and not canceled
			if (!GameTransports.TransportList[i].Occupied && !GameTransports.TransportList[i].Canceled 
				// the transport is for the human's town
				&& GameTransports.TransportList[i].TownId == human.homeTownEntityId)
			{
				// it is a water transport, we search only for water
				if (GameTransports.TransportList[i].ResourceEntityType != EntityType.Water)
					continue;
				
				// is not a personal consume transport and from ground
				float distance = 0;
				// Ground pickups with no destination yet; the distance is measured to the ground
				// position.
				if (GameTransports.TransportList[i].FromId != 0 && GameTransports.TransportList[i].ToEntityId == 0 && GameTransports.TransportList[i].fromGround)
				{
					GroundResource fromFound = WorldEventHandler.Instance.GetGroundResources.Get.Invoke().ById(GameTransports.TransportList[i].FromId);
					if(fromFound !=null)
					{
						// check the distance
						distance = Vector3.Distance(human.CachedTransform.position, fromFound.groundPosition);
						if (distance < storageDistance)
						{
							storageDistance = distance;
							foundTransport = GameTransports.TransportList[i];
						}
					}
				}
				else if (GameTransports.TransportList[i].FromId != 0 && GameTransports.TransportList[i].ToEntityId == 0 && !GameTransports.TransportList[i].fromGround)
				{
					// Building sources must match the slot mode; ground sources skip this check.
					if (!GameManager.ContainsAny(GameTransports.TransportList[i].transportType, mode))
						continue;
					GameEntity fromFound = GameManager.GetEntityByEntityId(GameTransports.TransportList[i].FromId);
					if (fromFound != null)
					{
						// check the distance
						distance = Vector3.Distance(human.CachedTransform.position, fromFound.CachedTransform.position);
						if (distance < storageDistance)
						{
							storageDistance = distance;
							foundTransport = GameTransports.TransportList[i];
						}
					}
				}
			}
		}
		// if we have found a transport so far, use it
		if (foundTransport != null)
		{
			// occupie this transport by the human
			foundTransport.Occupied = true;
			// The claimed transport is given the target building here, which also stops others
			// from taking it.
			foundTransport.OccupiedBy = human;

			// assign to the current transport of the human
			human.currentTransport = foundTransport;

			// return success for the behavior designer
			foundTransport.ToEntityId = toBuilding.EntityId;
			return TaskStatus.Success;
		}
		// we haven't find something so far, so continue
		Building fromStorageBuildingFound = null;
		// Second pass: no open transport was found, so look for the nearest finished storage that
		// holds at least 1 water.
		float fromStorageBuildingDistance = Mathf.Infinity;
		// get all building sthat have a storage
		var stBuildings = WorldEventHandler.Instance.GetBuildings.Get.Invoke().StorageBuildings(human.homeTownEntityId);
		// run through each of them
		for (int i = 0; i < stBuildings.Count; i++)
		{
			// skip if still building
			if (stBuildings[i].Unfinished )
				continue;
			// storage building has the resource
			if(stBuildings[i].ResourceIsAvailable(EntityType.Water,1, mode, false))
			{
				// check the distance
				float distance = Vector3.Distance(human.CachedTransform.position, stBuildings[i].GetBuildingPosition(BuildingPositionAnkor.ResourceTake, human, EntityType.Water, 1f));
				if (distance < fromStorageBuildingDistance)
				{
					fromStorageBuildingFound = stBuildings[i];
					fromStorageBuildingDistance = distance;
				}
			}
		}
		// we found a storage building with the resource
		if(fromStorageBuildingFound != null)
		{
			// create the transport
			var newTransport = GameTransports.AddTransport("createWateTransportTask", human.homeTownEntityId, fromStorageBuildingFound.EntityId, toBuilding.EntityId, EntityType.Water, 1, false, SlotType.ForConsumption, false, false, false, 0);
			newTransport.personalConsume = true;
			// occupie this transport by the human
			newTransport.Occupied = true;
			newTransport.OccupiedBy = human;

			// assign to the current transport of the human
			human.currentTransport = newTransport;

			return TaskStatus.Success;
			
		}
		// we havent found a transport
		return TaskStatus.Failure;
	}
}
