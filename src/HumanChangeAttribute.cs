/*
 * Adds a shared float to a named human attribute, so a negative value lowers the attribute.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Adjust attribute by the given value.")]
public class HumanChangeAttribute : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedObject humanObject;
	public BehaviorDesigner.Runtime.SharedString attribute;
	public BehaviorDesigner.Runtime.SharedFloat value;

	private Human human;
	private AttributeValue attributeValue;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
		// The attribute is looked up once at start, and each TaskUpdate adds the value again: a
		// value of 5 applied twice adds 10.
		attributeValue = human.GetAttribute(attribute.Value);
	}

	override public TaskStatus TaskUpdate()
	{
		attributeValue.Value += value.Value;

		return TaskStatus.Success;
	}
}
