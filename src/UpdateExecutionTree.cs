/*
 * Behavior tree action that finds, among the owner's active ExecuteTree tasks, the one whose id
 * matches. It pushes named variables, and optionally a priority, into that task's tree, and fails
 * if no match was found at start.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Updates an ExecutionTree task")]
public class UpdateExecutionTree : BasicActionTask {

	public int treeIdToUpdate;
	public SharedBool setPriority;
	public TickPriority priority;
	public SharedNamedVariable[] variables;

	private AdvancedBehaviorTree behaviorTree;

	public override void OnStart () {
		behaviorTree = null;
		var tasks = base.Owner.GetActiveTasks();
		// If several active tasks share the id, the last one in the list wins.
		for(var i = 0;i<tasks.Count;i++){
			if(tasks[i] is ExecuteTree){
				ExecuteTree executeTree = (ExecuteTree)tasks[i];
				if(executeTree.id.Value == treeIdToUpdate){
					behaviorTree = executeTree.GetTree();
				}
			}
		}
	}

	public override TaskStatus TaskUpdate () {
		if(behaviorTree == null){
			return TaskStatus.Failure;
		}

		for(var i = 0;i<variables.Length;i++){
			behaviorTree.SetVariable(variables[i].Value.name,variables[i].Value.value);
		}

		if(setPriority.Value){
			behaviorTree.SetPriority(priority);
		}

		return TaskStatus.Success;
	}

	public override void OnEnd () {
		behaviorTree = null;
	}
}
