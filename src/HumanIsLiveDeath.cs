/*
 * Condition that reports whether the human should die from health, hunger or thirst. It records a
 * death reason for the last two.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Returns Success if the human is death from health,hunger,thirst.")]
public class HumanIsLiveDeath : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;
    public BehaviorDesigner.Runtime.SharedFloat bufferTime;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // Tested first, and no deathReason is written on this path.
        if (human.Health <= 0)
        {
            return TaskStatus.Success;
        }

        // An empty hunger is not enough on its own. The buffer timer must also reach bufferTime,
        // for example 5 seconds with bufferTime 5.
        if (human.Hunger <= 0 && human.HungerBufferTime >= bufferTime.Value)
        {
            human.deathReason = DeathReason.Hunger;
            return TaskStatus.Success;
        }

        // Checked after hunger, so when both are exhausted, the recorded reason is Hunger.
        if (human.Thirst <= 0 && human.ThirstBufferTime >= bufferTime.Value)
        {
            human.deathReason = DeathReason.Thirst;
            return TaskStatus.Success;
        }

        return TaskStatus.Failure;
    }
}
