/*
 * Behavior tree action that switches the human's held job item and toggles the child objects of
 * that item. It can first unset the current item. It then sets the dynamic item if that is
 * nonzero, or the inspector item otherwise, and looks up the JobItemEntity of the result. After
 * that it can deactivate all of that entity's item objects and activate one at a 1-based position.
 * It clears the injured and sick idle animator flags and always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using TooltipAttribute = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

[TaskCategory("HoW")]
[TaskDescription("Set job item")]
public class HumanSetJobItem : BasicActionTask
{
    public SharedObject humanObject;
    public JobItem jobItem;
    // allow to be set dynamically
	public SharedInt dynJobItem;
    [Tooltip("Unset the items before setting the new one")]
    public SharedBool unsetBefore;
    [Tooltip("ObjectPosition of job item to activate")]
    public SharedInt activateObjectsPositions;
    [Tooltip("Unset the object items before setting the new one")]
    public SharedBool unsetObjectsBefore;

    private Human human;
    private JobItemEntity itemEntity;

    // Use this for initialization
    public override void OnStart()
    {
        human = (Human)humanObject.Value;

        // Picks up the current item entity early when an object position will be activated.
        if (human.currentJobItem != JobItem.None && activateObjectsPositions != null && activateObjectsPositions.Value != 0)
        {
            // The update reassigns itemEntity only when the new item is not None, so in that case
            // the value from here, or whatever the field held before, is the one used.
            itemEntity = human.jobItems[human.currentJobItem].go.GetComponent<JobItemEntity>();
        }
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        if (unsetBefore != null && unsetBefore.Value)
        {
            human.UnsetJobItem();
        }

        // A nonzero dynamic item overrides the inspector item.
        if (!dynJobItem.IsNone && dynJobItem.Value != 0)
        {
            human.SetJobItem((JobItem)dynJobItem.Value);
            if (human.currentJobItem != JobItem.None)
            {
                itemEntity = human.jobItems[human.currentJobItem].go.GetComponent<JobItemEntity>();
            }
        }
        else
        {
            human.SetJobItem(jobItem);
            if (human.currentJobItem != JobItem.None)
            {
                itemEntity = human.jobItems[human.currentJobItem].go.GetComponent<JobItemEntity>();
            }
        }

        // With both flags set, this runs first so only the chosen object stays active.
        if (!unsetObjectsBefore.IsNone && unsetObjectsBefore.Value && itemEntity != null)
        {
            for (int i = 0; i < itemEntity.itemObjects.Length; i++)
            {
                itemEntity.itemObjects[i].SetActive(false);
            }
        }

        if (activateObjectsPositions != null && activateObjectsPositions.Value != 0 && itemEntity != null)
		{
			// Positions are 1-based: a value of 2 turns on itemObjects[1], and 0 turns on none.
			itemEntity.itemObjects[activateObjectsPositions.Value - 1].SetActive(true);
		}

        human.CachedAnimator.SetBool("injured_idle", false);
        human.CachedAnimator.SetBool("sick_idle", false);

        return TaskStatus.Success;
    }
}
