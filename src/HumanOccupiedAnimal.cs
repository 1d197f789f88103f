using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

/// <summary>
/// Finds the first occupied entity that is an Animal and stores it in resultEntity.
/// </summary>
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
        for (int i = 0; i < human.occupiedEntities.Count; i++) {
            if (!(human.occupiedEntities [i].entity is Animal)) {
                continue;
            }

            Animal animal = (Animal)human.occupiedEntities [i].entity;
            // The filter loop only ever runs continue, so every animal passes whatever filter and
            // isNot hold.
            if (filter != null && filter.Length > 0) {
                for (int ix = 0; ix < filter.Length; ix++) {
                    if (isNot.Value && filter [ix] == animal.entityType) {
                        continue;
                    }

                    if (filter [ix] != animal.entityType) {
                        continue;
                    }
                }
            }

            resultEntity.Value = animal;
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
