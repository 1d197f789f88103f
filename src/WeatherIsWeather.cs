/*
 * Behavior tree condition that succeeds only when the current weather type equals the configured
 * type field, and fails otherwise.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


[TaskCategory("HoW")]
[TaskDescription("Returns Success if weather is weather type.")]
public class WeatherIsWeather : BasicConditionalTask
{
    public GameWeather.WeatherType type;
    public override TaskStatus TaskUpdate()
    {
        return (WorldEventHandler.Instance.WeatherSystem.Get().weather != type) ? TaskStatus.Failure : TaskStatus.Success;
    }
}
