using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Raises the wanted level by one while it is below the last of wantedLevels; the task always
/// succeeds.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Set the wanted level and return success.")]
public class HumanIncrementWantedLevel : BasicActionTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart()
    {
        this.human = (Human)this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // Example: with 3 levels, the wanted level stops rising at 2 (it indexes wantedLevels).
        if (GameManager.Instance.wantedLevels.Length - 1 > human.wantedLevel)
        {
            human.wantedLevel++;
        }

        return TaskStatus.Success;
    }
}
