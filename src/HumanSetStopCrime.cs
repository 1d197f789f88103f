/*
 * Sets or clears the human's stopCrimeHuman and stopCrimeBuilding pair. The human, event human and
 * event building are all read once in OnStart, so changes to those shared variables during a run
 * are not seen.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set stop crim vars of human")]
public class HumanSetStopCrime : BasicActionTask
{
    public SharedObject humanObject;
    public SharedObject eventHumanObject;
    public SharedObject eventBuildingObject;
    public SharedBool value;

    private Human human;
    private Human sheriffHuman;
    private Building sheriffBuilding;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
        sheriffHuman = (Human)eventHumanObject.Value;
        sheriffBuilding = (Building)eventBuildingObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // True copies both event objects onto the human and false nulls both, so the two fields
        // are set or cleared together.
        if (value.Value)
        {
            human.stopCrimeHuman = sheriffHuman;
            human.stopCrimeBuilding = sheriffBuilding;
        }
        else
        {
            human.stopCrimeHuman = null;
            human.stopCrimeBuilding = null;
        }

        return TaskStatus.Success;
    }
}
