/*
 * Condition that succeeds when the human's criminalActivity equals the value in the shared
 * activity variable.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human has entered criminal activity.")]
public class HumanIsCriminalActivity : BasicConditionalTask
{
    public SharedObject humanObject;
    public SharedCriminalActivity activity;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human)this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // The shared value is read on every update, so the tree can change the activity it checks
        // for without restarting the task.
        return human.criminalActivity != activity.Value ? TaskStatus.Failure : TaskStatus.Success;
    }
}
