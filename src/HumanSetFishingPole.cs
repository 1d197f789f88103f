/*
 * Behavior tree action that hands a shared bool to the FishingPole on the human's current job
 * item, skipping the call if none is found; it always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Throw fishing pole")]
public class HumanSetFishingPole : BasicActionTask
{
    public SharedObject humanObject;
    public SharedBool value;

    private Human human;

    // Use this for initialization
    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        // Looked up on each update rather than cached in OnStart.
        FishingPole pole = human.jobItems[human.currentJobItem].go.GetComponent<FishingPole>();
        if (pole != null)
        {
            pole.SetFish(value.Value);
        }

        return TaskStatus.Success;
    }
}
