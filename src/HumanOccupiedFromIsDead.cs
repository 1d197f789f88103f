/*
 * Checks the human that occupied this human. It succeeds when that occupier is a dead human, or,
 * with negate set, when it is a living one.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Returns success if the humans occupiedFromEntity is dead.")]
public class HumanOccupiedFromIsDead : BasicConditionalTask
{
    public SharedObject humanObject;
    public SharedBool negate;

    private Human human;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate ()
    {
        // Having no occupier, or an occupier that is not a human, fails in both modes, so negate
        // never turns these cases into success.
        if (human.occupiedFrom == null || (human.occupiedFrom != null && !(human.occupiedFrom.entity is Human))) {
            return TaskStatus.Failure;
        }
        Human h = (Human)human.occupiedFrom.entity;

        if (negate.Value && !h.IsDead) {
            return TaskStatus.Success;
        }
        if (!negate.Value && h.IsDead) {
            return TaskStatus.Success;
        }

        return TaskStatus.Failure;
    }
}
