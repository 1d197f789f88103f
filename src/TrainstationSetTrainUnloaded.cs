/*
 * Behaviour Designer task that copies the shared bool into the station's trainUnloaded flag and
 * always returns Success; OnStart casts the shared object to TrainStation before TaskUpdate uses
 * it.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("set unload status of trainstation and return success.")]

public class TrainstationSetTrainUnloaded : BasicConditionalTask
{
    public SharedObject buildingObject;
    public SharedBool value;

    TrainStation station;

    public override void OnStart()
    {
        station = (TrainStation)buildingObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        station.trainUnloaded = value.Value;

        return TaskStatus.Success;
    }
}
