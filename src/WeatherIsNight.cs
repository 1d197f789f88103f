/*
 * Behavior tree condition that succeeds when the world's weather reports night and fails
 * otherwise.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


[TaskCategory("HoW")]
[TaskDescription("Returns Success if weather is night.")]
public class WeatherIsNight : BasicConditionalTask
{
    public override TaskStatus TaskUpdate()
    {
        return (!WorldEventHandler.Instance.WeatherIsNight.Get()) ? TaskStatus.Failure : TaskStatus.Success;
    }
}
