/*
 * Behavior tree tasks that connect a tree's shared variables to a CropField building. Each task
 * casts the shared building object to CropField in OnStart and caches it, so OnStart must run
 * before TaskUpdate. TaskUpdate then checks or changes the field and turns the outcome into
 * Success or Failure. The tasks pass data through shared variables: CropFieldFindEmptyField writes
 * a work position and its 1-based number, and CropFieldPlantTile, CropFieldTileIsCropType and
 * CropFieldTileUpdate read a work position from a shared variable.
 */
using UnityEngine;
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Check crop field
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Check crop field")]
public class CropFieldCheck : BasicActionTask
{	
	public SharedObject buildingObject;   
	
	private CropField building;

	public override void OnStart()
	{
		// The cast throws InvalidCastException if the shared value holds something other than a
		// CropField.
		building = (CropField)buildingObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		building.CropCheck();
		// Returns Success whatever the check found, so it never fails the branch.
		return TaskStatus.Success;
	}
}

/// <summary>
/// Find harvest tile on this cropfield
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Find crop on field tile")]
public class CropFieldFindHarvest : BasicActionTask
{	
	public SharedObject humanObject;   
	public SharedObject buildingObject;  

	private CropField building;
	private Human human;

	public override void OnStart()
	{
		building = (CropField)buildingObject.Value;
		human = (Human)humanObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// The field's FindHarvest result for this human alone decides the status.
		if (building.FindHarvest(human))
			return TaskStatus.Success;

		return TaskStatus.Failure;
	}
}

/// <summary>
/// Returns Success if this field is in plant season
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Check crop field is season")]
public class CropFieldIsSeason : BasicConditionalTask
{	
	public SharedObject buildingObject;   

	private CropField building;

	public override void OnStart()
	{
		building = (CropField)buildingObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		if (building.IsCropSeason())
			return TaskStatus.Success;
		
		return TaskStatus.Failure;
	}
}

/// <summary>
/// Return success if the position was empty and building can be planted
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Find empty crop field tile")]
public class CropFieldFindEmptyField : BasicActionTask
{	
	public SharedObject buildingObject;  
	public SharedSystemObject resultPosition;  
	public SharedInt resultPositionNr;  
	
	private CropField building;

	public override void OnStart()
	{
		building = (CropField)buildingObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// A null result means no empty tile was found, and on that path both output variables keep
		// their previous values.
		var position = building.FindEmptyField();

		if (position == null)
			return TaskStatus.Failure;

		resultPosition.Value = position;
		// Array.IndexOf returns -1 when the position is not in workPositions, which gives 0 here;
		// a position at index 2 gives 3, a 1-based number.
		resultPositionNr.Value = Array.IndexOf(building.workPositions, position) + 1;

		return TaskStatus.Success;
	}
}

/// <summary>
/// Plant a corp
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Plant tile")]
public class CropFieldPlantTile : BasicActionTask
{	
	public SharedObject buildingObject; 
	public SharedSystemObject workPosition;  

	private CropField building;
	private BuildingWorkPosition wp;

	public override void OnStart()
	{
		building = (CropField)buildingObject.Value;
		// The work position is read once per start, so a value written to the shared variable
		// later is only picked up on the next start.
		wp = (BuildingWorkPosition)workPosition.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// Covers the case where no work position was stored, for example after
		// CropFieldFindEmptyField failed.
		if (wp == null)
			return TaskStatus.Failure;

		building.PlantCrop(wp);

		return TaskStatus.Success;
	}
}

[TaskCategory("HoW")]
[TaskDescription("Check crop field tile type")]
public class CropFieldTileIsCropType : BasicConditionalTask
{	
	public SharedObject buildingObject;   
	public SharedSystemObject wp;   
	public CropType type;   
	
	private CropField building;

	public override void OnStart()
	{
		building = (CropField)buildingObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// The tile is looked up by the work position's transform, and the cast is repeated on
		// every update.
		if (building.GetCropTypeOfTile(((BuildingWorkPosition)wp.Value).positionTransform) == type)
			return TaskStatus.Success;
		
		return TaskStatus.Failure;
	}
}

/// <summary>
/// Check crop field type
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Check crop field type")]
public class CropFieldIsCropType : BasicConditionalTask
{	
	public SharedObject buildingObject;   
	public CropType type;
	
	private CropField building;

	public override void OnStart()
	{
		building = (CropField)buildingObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// Compares the crop type of the whole field, not of one tile.
		if (building.cropType == type)
			return TaskStatus.Success;
		
		return TaskStatus.Failure;
	}
}

/// <summary>
/// Refresh tile
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Update crop field tile type")]
public class CropFieldTileUpdate : BasicActionTask
{	
	public SharedObject buildingObject;   
	public SharedSystemObject wp;   
	
	private CropField building;

	public override void OnStart()
	{
		building = (CropField)buildingObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// Always returns Success, whatever the refresh did.
		building.UpdateCropTile((BuildingWorkPosition)wp.Value);
		return TaskStatus.Success;
	}
}
