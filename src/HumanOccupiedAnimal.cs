/*
 * Searches the human's occupied entities for the first animal that passes an optional type filter,
 * stores it in resultEntity and succeeds. It fails when no animal qualifies.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Human has occupied an animal from list.")]
public class HumanOccupiedAnimal : BasicConditionalTask
{
    public SharedObject humanObject;
    public EntityType[] filter;
    public SharedBool isNot;
    public SharedObject resultEntity;

    private Human human;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate ()
    {
        // Entities that are not animals are skipped. A null or empty filter accepts the first
        // animal found.
        for (int i = 0; i < human.occupiedEntities.Count; i++) {
            if (!(human.occupiedEntities [i].entity is Animal)) {
                continue;
            }

            Animal animal = (Animal)human.occupiedEntities [i].entity;
            // Skip animals whose type is not in the filter, or is in it when isNot is set.
            if (filter != null && filter.Length > 0) {
                bool inFilter = false;
                // The loop only sets inFilter and does not stop at a match, so duplicate types in
                // the filter change nothing.
                for (int ix = 0; ix < filter.Length; ix++) {
                    if (filter [ix] == animal.entityType) {
                        inFilter = true;
                    }
                }

                if (inFilter == isNot.Value) {
                    continue;
                }
            }

            // Only the first qualifying animal in list order is stored. resultEntity is left
            // untouched on failure.
            resultEntity.Value = animal;
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
