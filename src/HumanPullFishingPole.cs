/*
 * Tells the fishing pole on the human's current job item to pull in within maxTime, then succeeds
 * at once.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Pull fishing pole")]
public class HumanPullFishingPole : BasicActionTask
{
    public SharedObject humanObject;
    public SharedFloat maxTime;
    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // The dictionary indexer needs currentJobItem to be a key in jobItems; a missing key
        // throws KeyNotFoundException.
        var pole = human.jobItems[human.currentJobItem].go.GetComponent<FishingPole>();
        if(pole != null)
        {
            pole.PullIn(maxTime.Value);
        }
        return TaskStatus.Success;
    }
}
