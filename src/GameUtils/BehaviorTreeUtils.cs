using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace GameUtils {
/// <summary>
/// Events and look-ups across a tree and the child trees its ExecuteTree and ExecuteJobTree tasks
/// run.
/// </summary>
public static class BehaviorTreeUtils {

	public static void SendEventToTree(Behavior tree, string eventName) {
		if (tree == null) {
			return;
		}
		tree.SendEvent(eventName);
	}

	/// <summary>
	/// The argument goes out as an object, the way the trees' receiving tasks register for it.
	/// </summary>
	public static void SendEventToTree(Behavior tree, string eventName, object arg) {
		if (tree == null) {
			return;
		}
		tree.SendEvent<object>(eventName, arg);
	}

	/// <summary>
	/// Sends the event to every running child tree, and to their children in turn; not to the
	/// tree itself.
	/// </summary>
	public static void SendEventToChildTrees(Behavior tree, string eventName, object arg) {
		List<AdvancedBehaviorTree> children = RunningChildTrees(tree);
		for (int i = 0; i < children.Count; i++) {
			children[i].SendEvent<object>(eventName, arg);
			SendEventToChildTrees(children[i], eventName, arg);
		}
	}

	/// <summary>
	/// The running tree of the ExecuteTree task with that id, searched in the tree's own tasks
	/// first and then depth first in its running child trees; null when there is none.
	/// </summary>
	public static AdvancedBehaviorTree FindChildExecuteTreeById(Behavior tree, int id) {
		if (tree == null) {
			return null;
		}
		List<ExecuteTree> tasks = tree.FindTasks<ExecuteTree>();
		for (int i = 0; i < tasks.Count; i++) {
			AdvancedBehaviorTree child = tasks[i].GetTree();
			if (child != null && tasks[i].id != null && tasks[i].id.Value == id) {
				return child;
			}
		}
		List<AdvancedBehaviorTree> children = RunningChildTrees(tree);
		for (int i = 0; i < children.Count; i++) {
			AdvancedBehaviorTree found = FindChildExecuteTreeById(children[i], id);
			if (found != null) {
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// The trees that the tree's ExecuteTree and ExecuteJobTree tasks run at the moment.
	/// </summary>
	private static List<AdvancedBehaviorTree> RunningChildTrees(Behavior tree) {
		List<AdvancedBehaviorTree> children = new List<AdvancedBehaviorTree>();
		if (tree == null) {
			return children;
		}
		List<ExecuteTree> executeTrees = tree.FindTasks<ExecuteTree>();
		for (int i = 0; i < executeTrees.Count; i++) {
			AddIfRunning(children, executeTrees[i].GetTree(), tree);
		}
		List<ExecuteJobTree> jobTrees = tree.FindTasks<ExecuteJobTree>();
		for (int i = 0; i < jobTrees.Count; i++) {
			AddIfRunning(children, jobTrees[i].GetTree(), tree);
		}
		return children;
	}

	private static void AddIfRunning(List<AdvancedBehaviorTree> children, AdvancedBehaviorTree child, Behavior parent) {
		if (child != null && child != parent && !children.Contains(child) && child.ExecutionStatus == TaskStatus.Running) {
			children.Add(child);
		}
	}
}
}
