/*
 * Behavior tree action that looks up a named attribute on the human when it starts, then
 * overwrites that attribute's value with a shared float and succeeds immediately.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set attribute by the given value.")]
public class HumanSetAttribute : BasicActionTask
{
    public SharedObject humanObject;
    public SharedString attribute;
    public SharedFloat value;

    private Human human;
    private AttributeValue attributeValue;

    // Use this for initialization
    public override void OnStart()
    {
        human = (Human)humanObject.Value;
        // Resolved only in OnStart, so a name changed mid-run takes effect on the next start.
        attributeValue = human.GetAttribute(attribute.Value);
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        attributeValue.Value = value.Value;

        return TaskStatus.Success;
    }
}
