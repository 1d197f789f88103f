/*
 * Behavior-tree action that finds the nearest unoccupied position among campfires belonging to the
 * human's home town. It stores that position in a shared variable and returns Success. It fails
 * when no campfire exists or no matching free position is found.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Get free campfire.")]
public class GetFreeCampfire : BasicActionTask
{
    public SharedObject humanObject;
    public SharedSystemObject occupieObject;

    private Human human;


    public override void OnStart()
    {
        human = (Human) humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // With no campfires at all, the task fails before the human is checked.
        List<GameEntity> campfires = GameManager.GetEntitiesByEntityType(EntityType.Campfire);
        if (campfires.Count == 0)
        {
            return TaskStatus.Failure;
        }


        OccupiePosition nearest = null;
        // A value of 0 marks that nothing has been found yet, so the first free position is always
        // taken.
        float nearestDistance = 0f;
        for (int i = 0; i < campfires.Count; i++)
        {
            // The cast assumes every entity of type Campfire is a Campfire instance; any other
            // type throws.
            Campfire campfire = (Campfire) campfires[i];
            if (campfire.townEntityId != human.homeTownEntityId)
            {
                continue;
            }


            for (int j = 0; j < campfire.occupiePositions.Length; j++)
            {
                // The distance is computed for every position, including occupied ones, before the
                // occupancy test.
                float distance = UnityEngine.Vector3.Distance(human.CachedTransform.position, campfire.occupiePositions[j].PositionTransform.position);

                if (campfire.occupiePositions[j].Occupied == false)
                {
                    if (nearestDistance == 0f || nearestDistance > distance)
                    {
                        nearest = campfire.occupiePositions[j];
                        nearestDistance = distance;
                    }
                }
            }
        }


        // Assigned even when null, so a result left from an earlier run is cleared.
        occupieObject.Value = nearest;


        if (occupieObject.Value == null)
        {
            return TaskStatus.Failure;
        }

        return TaskStatus.Success;
    }
}
