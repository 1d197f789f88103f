/*
 * Behavior tree condition that succeeds only when the current weather season equals the configured
 * season field.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


[TaskCategory("HoW")]
[TaskDescription("Returns Success if weather is season.")]
public class WeatherIsSeason : BasicConditionalTask
{
    public GameWeather.Season season;
    public override TaskStatus TaskUpdate()
    {
        return (WorldEventHandler.Instance.WeatherSystem.Get().season != this.season) ? TaskStatus.Failure : TaskStatus.Success;
    }
}
