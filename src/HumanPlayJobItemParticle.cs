/*
 * Starts the particle system on the human's object for the given job item. The task succeeds
 * whether or not the human holds that item.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Play the job item particle")]
public class HumanPlayJobItemParticle : BasicActionTask
{
    public SharedObject humanObject;
    public JobItem jobItem;
    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if(human.jobItems.ContainsKey(jobItem))
        {
            var go = human.jobItems[jobItem].go;
            // This searches the item's object and its children, and takes the first particle
            // system it finds.
            ParticleSystem particle = go.GetComponentInChildren<ParticleSystem>();
            particle.Play();
        }
        return TaskStatus.Success;
    }
}
