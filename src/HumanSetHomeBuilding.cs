/*
 * Behavior tree action that moves the human out of its home and then searches all buildings for
 * the nearest one that qualifies. A building qualifies when it is linked to the human's home town,
 * is not destroyed, despawned or unfinished, is a home type for the human's population or a hotel,
 * and has a free home slot. Distance is taken from the job building if set, else from the human.
 * Hotels are skipped unless the shared flag is true. With no match the task fails, but the human
 * has already moved out.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set the humans entity id in a free inhabitant slot.")]
public class HumanSetHomeBuilding : BasicActionTask
{
    public SharedObject humanObject;
    public SharedBool withHotels;

    private Human human;

    // Use this for initialization
    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        human.MoveOut();

        Transform tHuman = human.CachedTransform;
        if (human.jobBuilding != null)
        {
            tHuman = human.jobBuilding.CachedTransform;
        }

        float dist = 0;
        Building homeBuilding = null;

        for (int i = 0; i < WorldEventHandler.Instance.Buildings.Get().Count; i++)
        {
            Building building = WorldEventHandler.Instance.Buildings.Get()[i];

            if (!withHotels.Value && building is Hotel)
            {
                continue;
            }

            if (building.linkedMainBuildingEntityId == human.homeTownEntityId && !building.IsDestroyed && !building.IsDespawned && !building.Unfinished)
            {
                if (human.Population.IsBuildingHomeBuilding(building.entityType) || building is Hotel)
                {
                    if (building.HasFreeHomeSlot())
                    {
                        float buildingDist = Vector3.Distance(tHuman.position, building.CachedTransform.position);
                        // The first match seeds dist, so the starting 0 never wins; ties keep the
                        // earlier building, so distances 12 then 12 keep the first.
                        if (homeBuilding == null || buildingDist < dist)
                        {
                            homeBuilding = building;
                            dist = buildingDist;
                        }
                    }
                }
            }
        }

        if (homeBuilding == null)
        {
            return TaskStatus.Failure;
        }

        homeBuilding.AddHumanToInhabitant(human.EntityId);
        human.homeBuilding = homeBuilding;

        return TaskStatus.Success;
    }
}
