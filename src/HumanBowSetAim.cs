/*
 * Attaches the bow line to the human's right hand bone when the human holds a bow job item. It
 * succeeds whether or not there is a bow.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Aim bow")]
public class HumanBowSetAim : BasicActionTask {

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

            // Stores the line's local position for unaiming to restore.
            bow.startLinePosition = bow.line.localPosition;

            // The parent is set before localPosition is zeroed, so the line lands exactly on the
            // hand bone.
            bow.line.parent = human.rightHandBone;
            bow.line.localPosition = Vector3.zero;
        }
        return TaskStatus.Success;
    }
}
