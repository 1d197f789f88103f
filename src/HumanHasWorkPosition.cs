/*
 * Condition that succeeds when the work position in the shared variable is the one the human
 * occupies.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human has the work position.")]
public class HumanHasWorkPosition : BasicConditionalTask
{
    public SharedObject humanObject;
    public SharedSystemObject workPosition;

    private Human human;
    private BuildingWorkPosition wp;

    public override void OnStart()
    {
        this.human = (Human) this.humanObject.Value;
        // The work position is read only here. A change to the shared variable during a run is
        // picked up at the next start.
        this.wp = (BuildingWorkPosition)workPosition.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (wp == human.occupieWorkPosition)
            return TaskStatus.Success;


        return TaskStatus.Failure;
    }
}
