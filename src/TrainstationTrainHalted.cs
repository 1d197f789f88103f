/*
 * Conditional task reporting Success while the TrainStation taken from the shared object in
 * OnStart has trainHalted set, and Failure otherwise, rechecking the flag on every update.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("returns success if train halted at station.")]

public class TrainstationTrainHalted : BasicConditionalTask
{
    public SharedObject buildingObject;

    TrainStation station;

    public override void OnStart()
    {
        station = (TrainStation)buildingObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (station.trainHalted)
            return TaskStatus.Success;

        return TaskStatus.Failure;
    }
}
