/*
 * Asks the human to occupy the entity from the shared object and passes on the outcome: success
 * when OccupieEntity returns true, failure when it returns false.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Occupie the entity.")]
public class HumanOccupieEntity : BasicActionTask
{
    public SharedObject humanObject;
    public SharedObject entityObject;

    private Human human;
    private GameEntity entity;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
        entity = (GameEntity)entityObject.Value;
    }

    public override TaskStatus TaskUpdate ()
    {
        if (human.OccupieEntity (entity)) {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
