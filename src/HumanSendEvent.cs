/*
 * Sends a named event, with up to three arguments, to the human's behavior tree and to the trees
 * running beneath it. TaskUpdate sends to the root tree first. SendEventToChildTrees then walks
 * the active tasks recursively, sending to the tree of each ExecuteTree and to the tree of the
 * ExecuteJobTree returned by FindTask, and recursing into each. The task succeeds in the same
 * update.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using TooltipAttribute = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Send event to trees of the human")]
public class HumanSendEvent : BasicActionTask
{
    public SharedObject humanObject;
    [Tooltip("The event to send")]
    public SharedString eventName;
    [Tooltip("Optionally specify a first argument to send")]
    [SharedRequired]
    public SharedVariable argument1;
    [Tooltip("Optionally specify a second argument to send")]
    [SharedRequired]
    public SharedVariable argument2;
    [Tooltip("Optionally specify a third argument to send")]
    [SharedRequired]
    public SharedVariable argument3;
    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }


    public override TaskStatus TaskUpdate()
    {
        SendEventToTree(human.behaviorTree);
        SendEventToChildTrees(human.behaviorTree);
        return TaskStatus.Success;
    }

    void SendEventToChildTrees(BehaviorTree tree)
    {
        // Only active tasks are searched, so an ExecuteTree that is not running gets nothing. A
        // null tree or a null list ends this level.
        if (tree == null)
        {
            return;
        }
        List<Task> tasks = tree.GetActiveTasks();
        if (tasks == null)
        {
            return;
        }
        for (int i = 0; i < tasks.Count; ++i)
        {
            Task task = tasks[i];
            if(task is ExecuteTree)
            {
                var execTree = (ExecuteTree)task;
                SendEventToTree(execTree.GetTree());
                SendEventToChildTrees(execTree.GetTree());
            }
        }

        // At each level only the single ExecuteJobTree returned by FindTask is followed, and only
        // when it has a tree.
        var job = tree.FindTask<ExecuteJobTree>();
        if(job != null && job.GetTree() != null)
        {
            SendEventToTree(job.GetTree());
            SendEventToChildTrees(job.GetTree());
        }
    }

    void SendEventToTree(BehaviorTree tree)
    {
        // A null tree gets no event; a warning names the owner, the event and the human.
        if (tree == null)
        {
            Debug.LogWarning(Owner.ToString() + ": " + "Send " + eventName.Value + " to " + human.ToString() + "(no tree found)");
            return;
        }
        // Arguments are taken in order, and the first null or IsNone argument ends the list. For
        // example, with argument1 set, argument2 none and argument3 set, only argument1 is sent.
        if (argument1 == null || argument1.IsNone)
        {
            tree.SendEvent(eventName.Value);
        }
        else if (argument2 == null || argument2.IsNone)
        {
            tree.SendEvent(eventName.Value, argument1.GetValue());
        }
        else if (argument3 == null || argument3.IsNone)
        {
            tree.SendEvent(eventName.Value, argument1.GetValue(), argument2.GetValue());
        }
        else
        {
            tree.SendEvent(eventName.Value, argument1.GetValue(), argument2.GetValue(), argument3.GetValue());
        }
    }
}
