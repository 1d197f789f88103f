using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set the criminal activity and return success.")]
public class HumanSetCriminalActivity : BasicActionTask
{
    public SharedObject humanObject;
    public SharedCriminalActivity activity;

    private Human human;

    // Use this for initialization
    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        // set activity
        human.criminalActivity = activity.Value;

        // if activity should be set to none, we also want to reset other values
        if (activity.Value == CriminalActivity.None)
        {
            // unset current criminal value
            if (human.criminalValue != null)
            {
                // Buffer time is zeroed on the old value before the reference is dropped.
                human.criminalValue.BufferTime = 0;
            }
            human.criminalValue = null;

            // unset done
            human.SetCrimeDone(false);

            // unset resource
            human.criminalResource = null;
        }

        // then success
        return TaskStatus.Success;
    }
}
