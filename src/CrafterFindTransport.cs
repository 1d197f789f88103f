/*
 * Action that claims an open transport heading to the crafter's building and picks a storage
 * building to fetch it from. The first pass scans GameTransports.TransportList for entries that
 * are unoccupied, have no source (FromId 0) and go to the building, and keeps the nearest. The
 * second pass scans the home town's storage buildings for the nearest one that holds the
 * transport's resource amount. Only when both are found is the transport marked occupied by the
 * human, given its source and stored in human.currentTransport. Otherwise the task fails and no
 * transport is changed.
 */
using System.Collections.Generic;

using BehaviorDesigner.Runtime;

using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;

[TaskCategory("HoW")]

[TaskDescription("Find Transport for the crafter in a crafting building")]

public class CrafterFindTransport : BasicActionTask
{

	public SharedObject humanObject;

	public SharedObject buildingObject;

	private Human human;

	private Building building;

	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
		this.building = (Building)this.buildingObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		GameTransport gameTransport = null;
		// Zero means no candidate yet. A candidate at distance exactly 0 is therefore replaced by
		// any later match.
		float closestTransportDistance = 0f;
		for (int i = 0; i < GameTransports.TransportList.Count; i++)
		{
			if (!GameTransports.TransportList[i].Occupied && GameTransports.TransportList[i].FromId == 0 && GameTransports.TransportList[i].ToEntityId == this.building.EntityId)
			{
				float transportDistance = 0f;
				GameEntity gameEntity = null;
				// Distance is measured to the transport's destination entity. If that entity is
				// not found, the distance stays 0.
				gameEntity = GameManager.GetEntityByEntityId(GameTransports.TransportList[i].ToEntityId);
				if (gameEntity != null)
				{
					transportDistance = Vector3.Distance(this.human.CachedTransform.position, gameEntity.CachedTransform.position);
				}
				if (closestTransportDistance == 0f || transportDistance < closestTransportDistance)
				{
					gameTransport = GameTransports.TransportList[i];
					closestTransportDistance = transportDistance;
				}
			}
		}
		if (gameTransport != null)
		{
			Building storageBuilding = null;
			float closestStorageDistance = 0f;
			List<Building> storageBuildings = WorldEventHandler.Instance.GetBuildings.Get().StorageBuildings(this.human.homeTownEntityId);
			for (int j = 0; j < storageBuildings.Count; j++)
			{
				float storageDistance = Vector3.Distance(this.human.CachedTransform.position, storageBuildings[j].CachedTransform.position);
				if (closestStorageDistance == 0f || storageDistance < closestStorageDistance)
				{
					// Availability is checked only for buildings nearer than the current best, so
					// the result is the nearest building that has the resource.
					if (storageBuildings[j].ResourceIsAvailable(gameTransport.ResourceEntityType, gameTransport.Amount, SlotType.ForBuildUp, false))
					{
						storageBuilding = storageBuildings[j];
						closestStorageDistance = storageDistance;
					}
				}
			}
			if (storageBuilding != null)
			{
				gameTransport.Occupied = true;
				gameTransport.OccupiedBy = this.human;
				gameTransport.FromId = storageBuilding.EntityId;
				gameTransport.human = "CRAFTER";
				this.human.currentTransport = gameTransport;
				return TaskStatus.Success;
			}
		}
		return TaskStatus.Failure;
	}
}
