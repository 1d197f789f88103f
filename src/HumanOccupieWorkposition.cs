/*
 * Either occupies a work position or releases the current one, chosen by the shared value flag,
 * and always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Occupie the workposition.")]
public class HumanOccupieWorkposition : BasicActionTask
{
    public SharedObject humanObject;
    public SharedSystemObject workPositionObject;
    public SharedBool value;

    private Human human;
    BuildingWorkPosition wp;

    public override void OnStart ()
    {
        wp = null;
        human = (Human)humanObject.Value;
        // When the shared work position is unset, wp stays null, and that null is what
        // OccupieWorkPosition receives if value is true.
        if (!workPositionObject.IsNone) {
            wp = (BuildingWorkPosition)workPositionObject.Value;
        }
    }

    public override TaskStatus TaskUpdate ()
    {
        if (value.Value) {
            human.OccupieWorkPosition (wp);
        } else {
            human.UnOccupieWorkPosition ();
        }
        return TaskStatus.Success;
    }
}
