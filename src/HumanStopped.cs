/*
 * Condition that succeeds while the RVOController on the tree's own GameObject is locked and fails
 * otherwise. The controller is fetched once, in OnAwake.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human rvo stopped (locked).")]
public class HumanStopped : BasicConditionalTask
{
    private Pathfinding.RVO.RVOController controller;

    public override void OnAwake()
    {
        controller = GetComponent<Pathfinding.RVO.RVOController>();
    }

    public override TaskStatus TaskUpdate()
    {
        return (!controller.locked) ? TaskStatus.Failure : TaskStatus.Success;
    }
}
