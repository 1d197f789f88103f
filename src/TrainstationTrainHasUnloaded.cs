/*
 * Conditional task reporting Success while the station's trainUnloaded flag, which
 * TrainstationSetTrainUnloaded writes, is set, and Failure otherwise; OnStart casts the shared
 * object to TrainStation.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("returns success if train unloaded.")]

public class TrainstationTrainHasUnloaded : BasicConditionalTask
{
    public SharedObject buildingObject;

    TrainStation station;

    public override void OnStart()
    {
        station = (TrainStation)buildingObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (station.trainUnloaded)
            return TaskStatus.Success;

        return TaskStatus.Failure;
    }
}
