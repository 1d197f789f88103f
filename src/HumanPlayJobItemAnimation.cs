/*
 * Plays the named job-item animation on the human and succeeds in the same update. OnStart only
 * caches the human from the shared object.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Play the job item animation")]
public class HumanPlayJobItemAnimation : BasicActionTask
{
    public SharedObject humanObject;
    public SharedString clipName;
    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.PlayJobItemAnimation(clipName.Value);
        return TaskStatus.Success;
    }
}
