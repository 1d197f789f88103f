/*
 * Condition that succeeds when the human's wantedLevel is at least level.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human has the wanted level greater then level.")]
public class HumanHasWantedLevel : BasicConditionalTask
{
    public SharedObject humanObject;
    public SharedInt level;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human) this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // Reaching the level counts: with level 2, a wantedLevel of 2 succeeds and a wantedLevel
        // of 1 fails.
        return human.wantedLevel < level.Value ? TaskStatus.Failure : TaskStatus.Success;
    }
}
