/*
 * Puts the bow line back under the bow's root at the local position saved by HumanBowSetAim.
 * Without a bow item, the task just succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Unset Aim bow")]
public class HumanBowUnsetAim : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedObject humanObject;

    private Human human;

    public override void OnStart()
	{
        human = (Human)humanObject.Value;
    }

    override public TaskStatus TaskUpdate()
	{
        if(human.jobItems.ContainsKey(JobItem.Bow)) {
            var bow = human.jobItems[JobItem.Bow].go.GetComponent<Bow>();

            // The parent is set first because localPosition is relative to the new parent.
            bow.line.parent = bow.root;
            bow.line.localPosition = bow.startLinePosition;
        }
        return TaskStatus.Success;
    }
}
