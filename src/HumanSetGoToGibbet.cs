/*
 * Behavior tree action that, depending on a shared bool, links a human to the sheriff human and
 * building taken from two event shared objects, or clears both links; it always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set gibbet vars of human")]
public class HumanSetGoToGibbet : BasicActionTask
{
    public SharedObject humanObject;
    public SharedObject eventHumanObject;
    public SharedObject eventBuildingObject;
    public SharedBool value;

    private Human human;
    private Human sheriffHuman;
    private Building sheriffBuilding;

    // Use this for initialization
    public override void OnStart()
    {
        human = (Human)humanObject.Value;
        sheriffHuman = (Human)eventHumanObject.Value;
        // All three objects are resolved at start, so the links use the values present when the
        // task began.
        sheriffBuilding = (Building)eventBuildingObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        if (value.Value)
        {
            human.toGibbetHuman = sheriffHuman;
            human.toGibbetBuilding = sheriffBuilding;
        }
        else
        {
            human.toGibbetHuman = null;
            human.toGibbetBuilding = null;
        }

        return TaskStatus.Success;
    }
}
