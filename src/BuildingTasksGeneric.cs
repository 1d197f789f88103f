/*
 * General building tasks for the behavior tree. They find buildings by type, home town, id, game
 * object or transport, and they look up positions and occupy positions. They also stop building
 * animations and read or write work position load steps and work steps. Results go to shared
 * variables that later tasks read, and most tasks cast and cache their inputs in OnStart, so a
 * shared value that changes after start is only seen on the next start. Work positions are
 * addressed by 1-based numbers here, matching the numbers other tasks write.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;

/// <summary>
/// Returns Success if building is in town.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns Success if building is in town.")]
public class FindBuilding : BasicConditionalTask 
{	
	public EntityType entityType;   
	public SharedObject buildingFound;  

	protected Human human;

	public override void OnStart() 
	{
		// The human comes from a component on the tree's own game object, not from a shared
		// variable.
		human = GetComponent<Human>();
	}
	
	public override TaskStatus TaskUpdate() 
	{
		Building building = human.GetNearestBuildingByEntityId(entityType);
		
		if (building != null)
		{
			// A found building overwrites the shared value, and a miss clears it, so only a
			// building found on this run can make the task succeed.
			buildingFound.Value = building;
		}
		else
		{
			buildingFound.Value = null;
		}
		
		if (buildingFound.Value != null) 
		{
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
	
	public override void OnReset() {
		
	}
}

/// <summary>
/// Returns Success if city has free jobs.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns Success if city has free jobs.")]
public class CityHasFreeJobs : BasicConditionalTask
{	
	public SharedObject humanObject;
	public JobType job;

	private Human human;
	private List<Building> buildings = new List<Building>();

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// The list is fetched again on every update and replaces the field, so the initial empty
		// list only matters before the first update.
		buildings = WorldEventHandler.Instance.GetBuildingsByMainBuilding.Send(human.homeTownEntityId);

		for (int i = 0; i < buildings.Count; i++)
		{
			// Stops at the first building that has a free job of the requested type. An empty town
			// gives Failure.
			if (buildings[i].HasFreeJob(job))
				return TaskStatus.Success;
		}
		
		return TaskStatus.Failure;
	}	
}

/// <summary>
/// Returns Success if city has free homes.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns Success if city has free homes.")]
public class CityHasFreeHomes : BasicConditionalTask
{	
	public SharedObject humanObject;
	public SharedBool withHotels;

	private Human human;
	private List<Building> buildings = new List<Building>();

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		buildings = WorldEventHandler.Instance.GetBuildingsByMainBuilding.Send(human.homeTownEntityId);

		for (int i = 0; i < buildings.Count; i++)
		{
			// Hotels are skipped entirely unless withHotels is true.
			if (withHotels.Value == false && buildings[i] is Hotel)
				continue;

			// A building counts only if it is not despawned, not destroyed and finished, and it is
			// either a home building type for the human's population or a Hotel.
			if (!buildings[i].IsDespawned && !buildings[i].IsDestroyed && !buildings[i].Unfinished && (human.Population.IsBuildingHomeBuilding(buildings[i].entityType) || buildings[i] is Hotel))
			{
				if (buildings[i].HasFreeHomeSlot())
					return TaskStatus.Success;
			}
		}
		
		return TaskStatus.Failure;
	}	
}

/// <summary>
/// Returns the building from the humans home id
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns the building from the humans home id")]
public class GetBuildingFromHomeId : BasicConditionalTask
{	
	public SharedObject humanObject;   
	public SharedObject buildingObject;   

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// Looks up the building by the human's homeTownEntityId and overwrites the shared value
		// even when the lookup returns null.
		buildingObject.Value = GameBuildings.ById(human.homeTownEntityId);

		if (buildingObject.Value == null)
			return TaskStatus.Failure;
		else
			return TaskStatus.Success;
	}
}

/// <summary>
/// Returns the building from the gameobject
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns the building from the gameobject")]
public class GetBuildingFromGameObject : BasicConditionalTask
{	
	public SharedGameObject gameObject;   
	public SharedObject buildingObject;

	public override TaskStatus TaskUpdate()
	{
		// Uses the component found on the shared game object, so the result depends on which game
		// object was stored.
		buildingObject.Value = gameObject.Value.GetComponent<Building>();

		if (buildingObject.Value == null)
			return TaskStatus.Failure;
		else
			return TaskStatus.Success;
	}
}

/// <summary>
/// Returns the building from the transport.
/// Returns success if building was found 
/// or false if not.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns the building from the transport. Returns success if building was found or false if not")]
public class GetBuildingFromTransport : BasicConditionalTask
{	
	public SharedSystemObject transportObject;   
	public SharedObject buildingObject;   

	private Building building;
	private GameTransport transport;
	public bool toDirection = true;

	public override void OnStart()
	{
		transport = (GameTransport)transportObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// toDirection picks the transport's destination (ToEntityId); otherwise the task uses its
		// source (FromId).
		if (toDirection)
			buildingObject.Value = GameBuildings.ById(transport.ToEntityId);
		else
			buildingObject.Value = GameBuildings.ById(transport.FromId);

		if (buildingObject.Value == null)
		{
			// Logs the transport id, resource type and full transport text to help trace which
			// transport had no building.
			Debug.LogWarning("Can't find building position from transport " + transport.TransportId + " (" + transport.ResourceEntityType + "). Normal or Building missing?" + transport.ToString());
			return TaskStatus.Failure;
		}

		return TaskStatus.Success;
	}
}

/// <summary>
/// Returns the building anker position.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns the building anker position.")]
public class GetBuildingPosition : BasicConditionalTask
{	
	public BuildingPositionAnkor ankor;
	public GameResource resource;
	public SharedVector3 target;
	public SharedObject building;
	public SharedObject humanObject;

	public override void OnStart()
	{	
	}
	
	public override TaskStatus TaskUpdate()
	{
		Building b = (Building)building.Value;
		Human h = (Human)humanObject.Value;
		
		// The building works out the position from the anchor kind, the human and the resource.
		target.Value = b.GetBuildingPosition(ankor, h, resource);

		// Vector3.zero counts as "no position", so a real position exactly at the world origin
		// would also fail.
		if (target.Value == Vector3.zero)
			return TaskStatus.Failure;
		
		return TaskStatus.Success;
	}

	public override void OnReset()
	{			
	}
}

/// <summary>
/// Returns the building anker position.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns the building anker position.")]
public class GetOfficeWaitingArea : BasicConditionalTask
{	
	public SharedVector3 target;
	public SharedObject building;

	public override void OnStart()
	{	
	}
	
	public override TaskStatus TaskUpdate()
	{
		Office office = (Office)building.Value;

		return TaskStatus.Success;
	}

	public override void OnReset()
	{			
	}
}

/// <summary>
/// Get the nearest occupie position by building position.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Get the nearest occupie position by building position.")]
public class FindNextOccupiePositionByBuilding : BasicActionTask
{	
	public OccupiedType occupieType;
	public SharedObject buildingObject;   
	public SharedBool insidePositionsFirst;   
	public SharedBool insidePositionsOnly;   
	public SharedBool onlyFinishedBuildings;   
	public SharedSystemObject occupiePosition;
	
	private Building building;

	public override void OnStart()
	{
		building = (Building)buildingObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// Searches all buildings for the occupy position nearest to this building, using the
		// inside and finished filters and this building's linked main building id.
		occupiePosition.Value = WorldEventHandler.Instance.GetBuildings.Get().FindNearestOccupiePosition(occupieType, building.CachedTransform.position, insidePositionsFirst.Value, insidePositionsOnly.Value, onlyFinishedBuildings.Value, building.linkedMainBuildingEntityId);

		if (occupiePosition.Value == null)
			return TaskStatus.Failure;

		return TaskStatus.Success;
	}
}

/// <summary>
/// Get position from occupie position.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Get vector3 position from occupie position.")]
public class GetPositionFromOccupiePosition : BasicActionTask
{	
	public SharedSystemObject occupieObject;   
	public SharedVector3 position;   

	private OccupiePosition occupiePosition;

	public override void OnStart()
	{
		occupiePosition = (OccupiePosition)occupieObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// Reads the transform at update time, so the vector reflects where the position is now.
		position.Value = occupiePosition.PositionTransform.position;
		
		return TaskStatus.Success;
	}
}

/// <summary>
/// Get position from work position.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Get vector3 position from work position.")]
public class GetPositionFromWorkPosition : BasicActionTask
{	
	public SharedSystemObject workPositionObject;   
	public SharedVector3 position;   

	private BuildingWorkPosition occupiePosition;

	public override void OnStart()
	{
		occupiePosition = (BuildingWorkPosition)workPositionObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// Reads the work position's transform at update time and always succeeds.
		position.Value = occupiePosition.positionTransform.position;
		
		return TaskStatus.Success;
	}
}

/// <summary>
/// Stop an animation on building.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Stop animation of building.")]
public class BuildingStopAnimation : BasicActionTask
{	
	public SharedObject building;
	public SharedString animationName;
	public SharedBool dedicatedName;
	public SharedBool pauseOnStop;

	private Building b;
	private Animation targetAnimation;

	private string animationClip;

	public override void OnStart()
	{	
		b = (Building)building.Value;

		if (dedicatedName.Value)
		{
			animationClip = animationName.Value;
		}else{
			// Unless dedicatedName is set, the clip name is built as "<entityType> - <name>"; for
			// example, the name "Work" becomes "<entityType> - Work".
			animationClip = b.entityType.ToString() + " - " + animationName.Value;
		}

		for (int i = 0; i < b.buildingAnimations.Length; i++)
		{
			// There is no break, so the last matching entry wins. With no match, targetAnimation
			// stays null and the update does nothing but succeed.
			if ((b.buildingAnimations[i].animationClip == animationClip))
				targetAnimation = b.buildingAnimations[i].animation;
		}
	}

	public override TaskStatus TaskUpdate()
	{
		if (targetAnimation != null)
		{
			// The null check covers an unassigned shared bool. Pausing sets only this clip's speed
			// to 0 and holds its current frame, while Animation.Stop stops the component's
			// animations and rewinds them.
			if (pauseOnStop != null && pauseOnStop.Value)
			{
				targetAnimation[animationClip].speed = 0f;
			}else
				targetAnimation.Stop();
		}

		return TaskStatus.Success;
	}
}

/// <summary>
/// returns success if workposition has loadtsep.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("returns success if workposition has loadtsep.")]
public class BuildingWorkPositionHasLoadstep : BasicConditionalTask
{	
	public SharedSystemObject workPosition;
	public SharedInt value;
	public SharedBool isSmaller;
	public SharedBool isGreaterThen;

	private BuildingWorkPosition position;
	
	public override void OnStart()
	{
		position = (BuildingWorkPosition)workPosition.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{	
		// isSmaller takes priority over isGreaterThen, and isGreaterThen really means greater or
		// equal. For loadStep 2 and value 3: isSmaller gives Success, isGreaterThen gives Failure,
		// and neither flag (an equality test) gives Failure.
		if (isSmaller.Value)
		{
			return position.loadStep >= value.Value ? TaskStatus.Failure : TaskStatus.Success;
		}else
		if (isGreaterThen.Value)
		{
			return position.loadStep < value.Value ? TaskStatus.Failure : TaskStatus.Success;
		}else{
			return position.loadStep != value.Value ? TaskStatus.Failure : TaskStatus.Success;
		}
	}
}

/// <summary>
/// Returns Success if building has at least one worker inside.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns Success if building has at least one worker inside.")]
public class BuildingWorkerIsInside : BasicConditionalTask
{	
	public SharedObject buildingObject;
	public SharedBool allWorkers;
	
	private Building building;
	
	public override void OnStart()
	{
		building = (Building)buildingObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// With allWorkers, workersInside must equal jobs.Length. For example, 2 workers inside
		// with 3 jobs gives Failure with allWorkers and Success without it.
		if (!allWorkers.Value && building.workersInside > 0)
		{
			return TaskStatus.Success;
		}else
		if (allWorkers.Value && building.workersInside == building.jobs.Length)
			return TaskStatus.Success;

		return TaskStatus.Failure;
	}
}

/// <summary>
/// returns success if workstep matches.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("returns success if workstep matches.")]
public class BuildingsIsAboveEqualWorkstep: BasicConditionalTask
{	
	public SharedObject buildingObject;
	public SharedBool isNot;
	public SharedInt position;
	public SharedInt step;
	
	private Building building;
	
	public override void OnStart()
	{
		building = (Building)buildingObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		if (isNot.Value) {
			// position is 1-based, so position 1 reads index 0. With isNot the task succeeds when
			// workStep < step, otherwise when workStep >= step. For workStep 2 and step 3, isNot
			// gives Success and the plain test gives Failure.
			return building.workPositions [position.Value - 1].workStep >= step.Value ? TaskStatus.Failure : TaskStatus.Success;
		} else {
			return building.workPositions [position.Value - 1].workStep < step.Value ? TaskStatus.Failure : TaskStatus.Success;
		}
	}
}

/// <summary>
/// Sets workstep.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Sets workstep.")]
public class BuildingSetWorkstep: BasicActionTask
{	
	public SharedObject buildingObject;
	public SharedInt position;
	public SharedInt step;

	private Building building;
	
	public override void OnStart()
	{
		building = (Building)buildingObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// Uses the same 1-based numbering as the other work step tasks, so position 0 would index
		// -1 and throw.
		building.workPositions [position.Value - 1].workStep = step.Value;

		return TaskStatus.Success;
	}
}
