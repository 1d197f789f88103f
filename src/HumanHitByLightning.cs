/*
 * Action that applies a lightning hit to the cached human through HitByLightning. It reports
 * Success on the same update without checking any result.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Hit human by lightning.")]
public class HumanHitByLightning : BasicActionTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human)this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.HitByLightning();

        return TaskStatus.Success;
    }
}
