/*
 * Finds a free occupy position of a given type in the home town's buildings of one entity type,
 * considering only buildings whose cruising radius contains the human. The building nearest the
 * human wins, and within it the position array is scanned from the end or the start depending on
 * bottomFirst. The chosen position goes to foundOccupiePosition; Failure means no building offered
 * a free match.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using GameUtils;

[TaskCategory("HoW")]
[TaskDescription("Find nearest occupie position from buildings in cruising range.")]
public class HumanFindOPInBuildingCR:BasicActionTask {
	public SharedObject humanObject;
	public EntityType buildingType;
	public OccupiedType occupieType;
	public SharedBool bottomFirst;
	public SharedBool onlyFinishedBuildings;
	public SharedSystemObject foundOccupiePosition;
	private Human human;

	public override void OnStart(){
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate(){
		List<Building> buildings = WorldEventHandler.Instance.GetBuildings.Get ().ByEntityType (buildingType, human.homeTownEntityId);
		if(buildings.Count==0){
			return TaskStatus.Failure;
		}
		OccupiePosition occupiePosition = null;
		float distance = 0;
		for (int i = 0; i < buildings.Count; i++) {
			// Unfinished buildings are skipped only when onlyFinishedBuildings is set.
			if(onlyFinishedBuildings.Value == true && buildings[i].Unfinished == true){
				continue;
			}
			
			//cruisingrange
			if(VectorUtils.PointInRadius (buildings[i].CachedTransform.position, buildings[i].BuildingType.cruisingRadius, human.CachedTransform.position)==true){
				float oDistance = Vector3.Distance (buildings[i].CachedTransform.position, human.CachedTransform.position);
				// Only buildings closer than the current best are scanned; distance is updated
				// only when a free position is found, so a closer but full building does not
				// displace the best.
				if (occupiePosition == null || oDistance < distance) {
					if(bottomFirst.Value == true){
						// bottomFirst walks the positions from the last index down, so with 3
						// positions the order is 2, 1, 0.
						for (int ii = buildings[i].occupiePositions.Length-1; ii >= 0; ii--) {
							if(buildings[i].occupiePositions[ii].Occupied == false && buildings[i].occupiePositions[ii].type == occupieType){
								occupiePosition = buildings[i].occupiePositions[ii];
								distance = oDistance;
								break;
							}
						}
					}else{
						for (int ii = 0; ii < buildings[i].occupiePositions.Length; ii++) {
							if(buildings[i].occupiePositions[ii].Occupied == false && buildings[i].occupiePositions[ii].type == occupieType){
								occupiePosition = buildings[i].occupiePositions[ii];
								distance = oDistance;
								break;
							}
						}
					}
				}
			}
		}
		if (occupiePosition == null) {
			return TaskStatus.Failure;
		}
		foundOccupiePosition.Value = occupiePosition;
		return TaskStatus.Success;
	}
}
