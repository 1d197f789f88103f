/*
 * Condition that succeeds when the human from targetHumanObject appears anywhere in this human's
 * list of overlapping humans. Both humans are read once in OnStart.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Returns Success if the human is inside another specific human.")]
public class HumanIsInsideHumanSpecific : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;
    public BehaviorDesigner.Runtime.SharedObject targetHumanObject;

    private Human human;
    private Human targetHuman;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
        targetHuman = (Human)targetHumanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // A linear scan by reference. It ignores overlap time, movement and facing, and an empty
        // list gives Failure.
        for (int i = 0; i < human.insideHumans.Count; i++)
        {
            if (human.insideHumans[i].human == targetHuman)
            {
                return TaskStatus.Success;
            }
        }

        return TaskStatus.Failure;
    }
}
