/*
 * Condition that compares the human's timeInTown with a threshold and succeeds if either enabled
 * comparison holds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human has time in town.")]
public class HumanHasTimeInTown : BasicConditionalTask
{
    public SharedObject humanObject;
    public SharedBool greaterThan;
    public SharedBool smallerThan;
    public SharedFloat value;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human) this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // Both comparisons are strict, and either may be enabled. With value 10, a timeInTown of
        // exactly 10 never succeeds. With both flags off, the task always fails.
        if (greaterThan.Value)
        {
            if (human.timeInTown > value.Value)
            {
                return TaskStatus.Success;
            }
        }

        if (smallerThan.Value)
        {
            if (human.timeInTown < value.Value)
            {
                return TaskStatus.Success;
            }
        }

        return TaskStatus.Failure;
    }
}
