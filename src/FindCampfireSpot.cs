/*
 * Behavior-tree action that decides whether the human's town needs another campfire and, if it
 * does, picks a spot for it. It compares homeless humans who must sleep against campfires that
 * exist or are being made. It then searches a random point around the town's nearest building and
 * writes that point to the shared position. The spot is rejected when something lies within two
 * units of it or the terrain there is too low.
 */
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameUtils;
using Pathfinding;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Get free campfire spot.")]
public class FindCampfireSpot : BasicActionTask
{
	public SharedObject humanObject;

	public SharedVector3 position;

	private Human human;

	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		List<Human> allTownCreatures = WorldEventHandler.Instance.GetCreatures.Get().HumansByTownId(this.human.homeTownEntityId, true);
		List<GameEntity> allCampfires = GameManager.GetEntitiesByEntityType(EntityType.Campfire);
		float mCampfires = 0f;
		float sleepCreatures = 0f;
		for(int i = 0; i < allTownCreatures.Count; i++)
		{
			if(allTownCreatures[i].makingCampfire)
			{
				mCampfires ++;
			}
			if(allTownCreatures[i].homeBuilding == null && allTownCreatures[i].HumanMustSleep == true)
			{
				sleepCreatures ++;
			}
		}
			
		// A human already making a campfire skips this test. Otherwise the task goes on only above
		// four sleepers per campfire: 9 sleepers and 2 campfires give 4.5 and continue, while 8
		// give 4.0 and fail; with no campfires the division yields infinity and passes.
		if(!this.human.makingCampfire && (sleepCreatures) / (mCampfires + allCampfires.Count) <= 4f)
		{
			return TaskStatus.Failure;
		}
		
		Building building = WorldEventHandler.Instance.GetBuildings.Get().NearestBuilding (this.human.CachedTransform.position, this.human.homeTownEntityId);
		if (building == null)
		{
			return TaskStatus.Failure;
		}
		
		// The flag is set before the spot checks, so a later Failure leaves it on, and the next
		// run bypasses the ratio test until CreateCampfireAtPosition clears it.
		this.human.makingCampfire = true;

		Vector3 spot;
		if (!this.RandomGroundPoint(building.CachedTransform.position, 12f, out spot))
		{
			return TaskStatus.Failure;
		}
		this.position.Value = spot;

		if(Physics.CheckSphere(position.Value, 2f, -2147377152))
		{
			return TaskStatus.Failure;
		}
		
		if (Terrain.activeTerrain.SampleHeight(this.position.Value) < 9.98f) //if im in water
		{
			return TaskStatus.Failure; 
		}
		
		return TaskStatus.Success;
	}


	/// <summary>
	/// Tries up to 200 points, the radius 0.1 larger each time, for one clear of obstacles with
	/// ground beneath it; false when none is found.
	/// </summary>
	private bool RandomGroundPoint(Vector3 center, float radius, out Vector3 result)
	{
		// Starting from the caller's 12, the last of the 200 tries uses a radius of 31.9.
		for (int tries = 0; tries < 200; tries++, radius += 0.1f)
		{
			result = RandomUtils.RandomPoint(center, radius);
			int obstacleCount = Physics.OverlapSphere (result, 1f, 268538880).Length;
			bool groundBelow = Physics.Raycast (result, -Vector3.up, 100f, 256);
			if (obstacleCount == 0 && groundBelow) //!groundBelow == soil is not there
			{
				return true;
			}
		}
		// An out parameter must be assigned on every path; the caller fails without reading it
		// when false is returned.
		result = center;
		return false;
	}
}
