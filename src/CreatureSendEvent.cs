/*
 * Action that sends a named event, with up to three arguments, to a creature's behavior tree and
 * to every tree started from it. After raising the main tree's tick priority to High, it sends the
 * event to that tree. It then walks the tree's active tasks recursively, sending to each
 * ExecuteTree subtree. A creature with no tree still yields Success.
 */
using System;

using System.Collections.Generic;

using BehaviorDesigner.Runtime;

using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;

[TaskCategory("HoW")]

[TaskDescription("Send event to trees of the creature")]

public class CreatureSendEvent : BasicActionTask
{

	public SharedObject creatureObject;

	[BehaviorDesigner.Runtime.Tasks.Tooltip("The event to send")]

	public SharedString eventName;

	[BehaviorDesigner.Runtime.Tasks.Tooltip("Optionally specify a first argument to send")]

	[SharedRequired]

	public SharedVariable argument1;

	[BehaviorDesigner.Runtime.Tasks.Tooltip("Optionally specify a second argument to send")]

	[SharedRequired]

	public SharedVariable argument2;

	[BehaviorDesigner.Runtime.Tasks.Tooltip("Optionally specify a third argument to send")]

	[SharedRequired]

	public SharedVariable argument3;

	private Creature creature;

	public override void OnStart()
	{
		this.creature = (Creature)this.creatureObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		if (creature.behaviorTree == null)
		{
			return TaskStatus.Success;
		}
		this.creature.behaviorTree.SetPriority(TickPriority.High);
		this.SendEventToTree(this.creature.behaviorTree);
		this.SendEventToChildTrees(this.creature.behaviorTree);
		return TaskStatus.Success;
	}

	/// <summary>
	/// Works depth-first: each active ExecuteTree gets the event before its own nested trees. For
	/// main → A → B, the order is main, A, B.
	/// </summary>
	private void SendEventToChildTrees(BehaviorTree tree)
	{
		List<Task> activeTasks = tree.GetActiveTasks();
		if (activeTasks == null)
		{
			return;
		}
		for (int i = 0; i < activeTasks.Count; i++)
		{
			Task task = activeTasks[i];
			if (task is ExecuteTree)
			{
				ExecuteTree executeTree = (ExecuteTree)task;
				this.SendEventToTree(executeTree.GetTree());
				if (executeTree.GetTree() != null)
				{
					this.SendEventToChildTrees(executeTree.GetTree());
				}
			}
		}
	}

	private void SendEventToTree(BehaviorTree tree)
	{
		// A missing subtree only logs a warning, so the recursion carries on with the other active
		// tasks.
		if (tree == null)
		{
			Debug.LogWarning(base.Owner.ToString() + ": Send " + this.eventName.Value + " to " + this.creature.ToString() + "(no tree found)");
			return;
		}
		// Arguments are taken in order and stop at the first unset one. If argument2 is unset,
		// argument3 is not sent even when it is set.
		if (this.argument1 == null || this.argument1.IsNone)
		{
			tree.SendEvent(this.eventName.Value);
		}
		else if (this.argument2 == null || this.argument2.IsNone)
		{
			tree.SendEvent<object>(this.eventName.Value, this.argument1.GetValue());
		}
		else if (this.argument3 == null || this.argument3.IsNone)
		{
			tree.SendEvent<object, object>(this.eventName.Value, this.argument1.GetValue(), this.argument2.GetValue());
		}
		else
		{
			tree.SendEvent<object, object, object>(this.eventName.Value, this.argument1.GetValue(), this.argument2.GetValue(), this.argument3.GetValue());
		}
	}
}
