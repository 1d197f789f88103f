/*
 * Condition that succeeds when the human's RelativeJobPosition is anything other than the zero
 * vector.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human relative position is not zero.")]
public class HumanHasRelativeJobPosition : BasicConditionalTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human) this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // Unity's Vector3 comparison allows a tiny tolerance, so a vector extremely close to zero
        // also fails.
        return human.RelativeJobPosition != Vector3.zero ? TaskStatus.Success : TaskStatus.Failure;   
    }
}
