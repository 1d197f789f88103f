/*
 * Action task that spawns a behavior tree from the BehaviorTrees pool, registers it with
 * AITickManager, copies named variable values into it and reports the child's execution status as
 * its own. OnStart sets up the child and lowers the owner's tick priority, and when the child
 * ends, Ends raises the owner back to High. OnEnd sets the child's bool variables to false,
 * disables and unregisters it, keeps it in lastTree and returns its transform to the pool.
 * treeTransform, set in FindTree and read in OnEnd, ties the two together, so OnEnd relies on
 * OnStart having run.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

using PathologicalGames;

[TaskCategory("HoW"), TaskDescription ("Start External Tree and wait for isReady")]
public class ExecuteTree : BasicActionTask
{
	public TickPriority priorityTree = TickPriority.High;
	public TickPriority priorityOwner = TickPriority.Low;

    public ExternalBehaviorTree tree;
	[BehaviorDesigner.Runtime.Tasks.TooltipAttribute("For tasks like UpdateExecutionTree")]
    public SharedInt id;
	public SharedNamedVariable[] variables;
	[BehaviorDesigner.Runtime.Tasks.TooltipAttribute("Enables the tree if true")]
	public SharedBool enableTree;

	public AdvancedBehaviorTree behaviorTree;

	public AdvancedBehaviorTree lastTree;
	private Transform treeTransform;

	List<SharedVariable> allVars = new List<SharedVariable>();

    public override void OnAwake ()
	{

	}
	public override void OnStart()
	{
	    behaviorTree = null;
		behaviorTree = FindTree (tree);

		// The child's tick priority is set before it is handed to AITickManager.
		behaviorTree.SetPriority(priorityTree);

		AITickManager.AddTree(behaviorTree);

		// The list is kept so that OnEnd resets the same variables that were filled here.
		allVars = behaviorTree.GetAllVariables();

		// copy the values of the named variables into the tree's variables of the same name
		for(int i = 0;i < variables.Length;i ++)
		{
			for(int j = 0;j < allVars.Count;j ++)
			{
				if(variables[i].Value.name == allVars[j].Name)
				{
					// Matching is by name. A named variable is written into every tree variable
					// with that name, and a name with no match is skipped.
					allVars[j].SetValue (variables[i].Value.value.GetValue ()) ;
				}
			}
		}

		// Only enable if enable is true
		if(enableTree.Value == true)
			behaviorTree.EnableBehavior();

		behaviorTree.OnBehaviorEnd += Ends; 

		// Set priority for owner
		((AdvancedBehaviorTree)Owner).SetPriority(priorityOwner);
    }
    
	public override TaskStatus TaskUpdate ()
	{
		// The child's status is passed straight through, so this task stays Running while the
		// child runs and then takes its Success or Failure.
		return behaviorTree.ExecutionStatus;
	}

	// Spawns the tree from the pool
	private AdvancedBehaviorTree FindTree (ExternalBehaviorTree tree)
	{
		
		AdvancedBehaviorTree bt = null;
	    // The pool key is "Tree" plus the external tree's behavior name, so a behavior named
	    // Patrol spawns the TreePatrol prefab.
	    treeTransform = PoolManager.Pools["BehaviorTrees"].Spawn ("Tree"+tree.BehaviorSource.behaviorName);
  		bt = treeTransform.GetComponent<AdvancedBehaviorTree> ();

		// Turned off so the spawned tree does not start by itself, which leaves OnStart to enable
		// it only when enableTree is true.
		bt.StartWhenEnabled = false;
		return bt;
	}

	public AdvancedBehaviorTree GetTree ()
	{
		return behaviorTree;
	}

	public override void OnEnd ()
	{
		// Only SharedBool variables are reset, and other types keep the values copied in during
		// OnStart.
		for(int i = 0;i < allVars.Count;i ++)
		{
			if(allVars[i] is SharedBool)
				allVars[i].SetValue (false);
		}

		behaviorTree.DisableBehavior();
		AITickManager.RemoveTree(behaviorTree);
		// The child is kept in lastTree after behaviorTree is cleared, so it can still be reached
		// after the task ends.
		lastTree = behaviorTree;
		behaviorTree = null;

		// Despawn tree
		PoolManager.Pools["BehaviorTrees"].Despawn (treeTransform, string.Empty, true, true);
	}

	// Tree ends 
	private void Ends (Behavior b)
	{
       // Set to high
		((AdvancedBehaviorTree)Owner).SetPriority(TickPriority.High);
	}
}
