/*
 * Runs a human's job tree as a child of the current tree. The first start spawns a tree named
 * "JobTree" plus the human's Job from the "BehaviorTrees" pool and registers it with the human. It
 * then copies over every owner variable with the same name and type. Later starts reuse that tree
 * and copy in only the named variables listed on this task. TaskUpdate ticks the child through
 * AITickManager and returns the child's execution status. OnEnd turns the child off but keeps it,
 * and ResetTree drops it so that the next start spawns a fresh one.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using PathologicalGames;

[TaskCategory("HoW")]
[TaskDescription("Start External Job Tree")]
public class ExecuteJobTree : BasicActionTask
{
	public SharedObject humanObject;
	public SharedNamedVariable[] variables;

	private Human human;
	private AdvancedBehaviorTree behaviorTree;
	private Transform treeTransform;

	private List<SharedVariable> allTVars = new List<SharedVariable>();

	public override void OnStart(){
		// A tree kept from an earlier run skips spawning and takes only the listed overrides.
		if(behaviorTree != null){
			((AdvancedBehaviorTree)Owner).SetPriority (TickPriority.High);

			allTVars = behaviorTree.GetAllVariables();
			for (var i = 0; i < variables.Length; ++i) {
				for (int j = 0; j < allTVars.Count; j++) {
					// Matching here is by name only with no type check, unlike the first-start
					// copy further below.
					if (variables [i].Value.name == allTVars [j].Name) {
						allTVars [j].SetValue (variables [i].Value.value.GetValue());
					}
				}
			}
			behaviorTree.EnableBehavior ();
		} else {
			
			human = ((Human)humanObject.Value); 

			// For example, if human.Job renders as "Farmer", the pooled prefab "JobTree" +
			// "Farmer" is spawned.
			string treeName = "JobTree" + human.Job;
			behaviorTree = FindTree (treeName);

			((AdvancedBehaviorTree)Owner).SetPriority (TickPriority.High);

			var allPVars = Owner.GetAllVariables ();
			var allTVars = behaviorTree.GetAllVariables ();

			for (int i = 0; i < allPVars.Count; i++) {
				for (int j = 0; j < allTVars.Count; j++) {
					if (allPVars [i].Name == allTVars [j].Name) {
						var pType = allPVars [i].GetType ();
						var tType = allTVars [j].GetType ();
						// A value is copied only when the names match, both variables have the
						// same SharedVariable type and the owner's value is not null. Otherwise
						// the child keeps its own default.
						if (allPVars [i].GetValue () != null && pType == tType) {
							allTVars [j].SetValue (allPVars [i].GetValue ());
						}
					}
				}
			}

			//so the tree will be started some frames later. finiding the tree is needed here so that
			//if it's stopped before it's started, then OnEnd() would see the behavior tree as "Running" 
			//and would stop it earlier
			behaviorTree.StartWhenEnabled = true;
			behaviorTree.EnableBehavior ();
		}
	}

	public override TaskStatus TaskUpdate()
	{
		if (behaviorTree == null) {
			return TaskStatus.Failure;
		} else {
			((AdvancedBehaviorTree)Owner).SetPriority (TickPriority.High);
			//see comment above about delaying execution
			AITickManager.Tick (behaviorTree);
			// Checked again after the tick because behaviorTree can become null while it runs, as
			// it does when ResetTree is called.
			if (behaviorTree == null) {
				return TaskStatus.Failure;
			}
			// The child's status passes straight through, so this task finishes only when the job
			// tree does.
			return behaviorTree.ExecutionStatus;
		}
	}

	private AdvancedBehaviorTree FindTree(string treeName = ""){
		treeTransform = PoolManager.Pools ["BehaviorTrees"].Spawn (treeName);
		behaviorTree = treeTransform.GetComponent<AdvancedBehaviorTree>();
		human.behaviorTrees.Add (behaviorTree);
		// The spawned tree does not start on enable until OnStart sets this back to true.
		behaviorTree.StartWhenEnabled = false;
		return behaviorTree;
	}

	public AdvancedBehaviorTree GetTree(){
		return behaviorTree;
	}

	public override void OnEnd()
	{
		if (behaviorTree == null) {
			return;
		}
		// The child is turned off but kept, so the next OnStart takes the reuse branch.
		behaviorTree.DisableBehavior ();
		((AdvancedBehaviorTree)Owner).SetPriority (TickPriority.High);
	}

	public void ResetTree(){
		if (behaviorTree != null) {
			behaviorTree.DisableBehavior ();
		}
		// Clearing the reference makes the next OnStart spawn and register a new tree from the
		// pool.
		behaviorTree = null;
	}
}
