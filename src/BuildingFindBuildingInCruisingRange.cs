/*
 * Finds the nearest building of a given entity type whose own cruising radius reaches this
 * building. It writes that building to a shared variable. Candidates come from the world event
 * handler, filtered by this building's linked main building id. The task fails when no candidate
 * is in range.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find nearest building in cruising range.")]
public class BuildingFindBuildingInCruisingRange : BasicActionTask {
    public SharedObject buildingObject;
    public EntityType type;
    public SharedObject buildingFoundObject;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        // A list with no candidates fails at once, so the output variable keeps whatever value it
        // had before.
        List<Building> buildings = WorldEventHandler.Instance.GetBuildings.Get().ByEntityType(type, building.linkedMainBuildingEntityId, false);
        if (buildings.Count == 0) {
            return TaskStatus.Failure;
        }
        Building b = null;
        float dist = 0;
        for (int i = 0; i < buildings.Count; i++) {
            // The circle is centred on each candidate and uses that candidate's cruisingRadius. It
            // tests whether this building's position lies inside it, so a candidate qualifies by
            // its own reach, not by this building's.
            if (GameUtils.VectorUtils.PointInRadius(buildings[i].CachedTransform.position, buildings[i].BuildingType.cruisingRadius, building.CachedTransform.position)) {
                float dist2 = Vector3.Distance(buildings[i].CachedTransform.position, building.CachedTransform.position);
                // The strict less-than keeps the earlier candidate on equal distances. For
                // example, two candidates both 5 units away leave the first one chosen.
                if (b == null || dist2 < dist) {
                    b = buildings[i];
                    dist = dist2;
                }
            }
        }
        if (b == null) {
            return TaskStatus.Failure;
        }
        buildingFoundObject.Value = b;
        return TaskStatus.Success;
    }
}
