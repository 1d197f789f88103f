/*
 * On every update, adds each attribute's and each need's tickValue to its Value, and never
 * finishes on its own. OnStart copies the values of human.attributes and human.needs into lists,
 * so entries added to the human later are only ticked after a restart.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;

[TaskCategory("HoW")]
[TaskDescription("Tick the Needs of a human")]
public class HumanTickNeeds : BasicActionTask
{
    public SharedObject humanObject;

    private Human human;

    private List<NeedValue> needs = new List<NeedValue>();
    private List<AttributeValue> attributes = new List<AttributeValue>();

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
        // OnStart clears the lists first, so restarting this task does not list entries again.
        attributes.Clear();
        needs.Clear();
        foreach (var n in human.attributes)
        {
            attributes.Add(n.Value);
        }

        foreach (var n in human.needs)
        {
            needs.Add(n.Value);
        }
    }

    public override TaskStatus TaskUpdate()
    {
        // While the human is in custody, nothing is ticked but the task keeps Running.
        if (human.inCustody)
        {
            return TaskStatus.Running;
        }

        for (int i = 0; i < attributes.Count; i++)
        {
            // The increment is per update and not scaled by frame time, so a value of 100 with
            // tickValue -0.5 reaches 0 after 200 updates.
            attributes[i].Value += attributes[i].gameAttribute.tickValue;
        }

        for (int i = 0; i < needs.Count; i++)
        {
            needs[i].Value += needs[i].gameType.tickValue;
        }

        return TaskStatus.Running;
    }
}
