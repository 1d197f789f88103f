/*
 * Moves the creature's transform straight toward a shared point at a shared speed. It returns
 * Running until the creature is within 0.05 units, then Success.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using TooltipAttribute = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

[TaskCategory("HoW")]
[TaskDescription("Move creature to point")]
public class CreatureMoveTo : BasicActionTask
{
    public SharedObject humanObject;
    [Tooltip("The target position")]
    public SharedVector3 targetPosition;
    public SharedFloat speed;
    
    Creature human;

    public override void OnStart()
    {
        human = (Creature)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (Vector3.Distance(human.CachedTransform.position, targetPosition.Value) <= 0.05f)
        {
            return TaskStatus.Success;
        }

        // MoveTowards never overshoots and steps at most speed × deltaTime, so speed 2 at 0.02 s
        // per frame moves 0.04 units.
        human.CachedTransform.position = Vector3.MoveTowards(human.CachedTransform.position, targetPosition.Value, speed.Value * Time.deltaTime);

        return TaskStatus.Running;
    }
}
