/*
 * Finds a FishingPole on the human's current job item and calls ThrowOut toward the target with
 * maxTime, then succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Throw fishing pole")]
public class HumanThrowFishingPole : BasicActionTask
{
    public SharedObject humanObject;
    public SharedVector3 target;
    public SharedFloat maxTime;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        FishingPole fishingPole = human.jobItems[human.currentJobItem].go.GetComponent<FishingPole>();

        // A job item without a FishingPole still returns Success and throws nothing.
        if (fishingPole != null)
        {
            fishingPole.ThrowOut(target.Value, maxTime.Value);
        }

        return TaskStatus.Success;
    }
}
