/*
 * Sets the human's arrestedFrom to the Human held in fromObject and succeeds at once. The cast
 * throws for a non-Human value, while a null value is stored as null.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Set arrestedFrom of human")]
public class HumanSetArrestedFrom : BasicActionTask
{
    public SharedObject humanObject;
    public SharedObject fromObject;
    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.arrestedFrom = (Human)fromObject.Value;
        return TaskStatus.Success;
    }
}
