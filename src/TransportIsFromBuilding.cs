/*
 * Checks whether a transport starts at a given building by comparing the transport's FromId with
 * the building's EntityId. Both values are cast from shared variables in OnStart, so later changes
 * to those variables are only picked up when the task starts again.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if transport is from (receiving) building.")]
public class TransportIsFromBuilding : BasicConditionalTask
{
   public SharedObject buildingObject;
   public SharedSystemObject transportObject;
   
   Building building;
   GameTransport transport;
   

   public override void OnStart()
   {
      building = (Building) buildingObject.Value;
      transport = (GameTransport)transportObject.Value;
   }

   public override TaskStatus TaskUpdate()
   {
      // A null transport or building yields Failure instead of a comparison.
      return (transport != null && building != null &&
             transport.FromId == building.EntityId)
                ? TaskStatus.Success
                : TaskStatus.Failure;
   }
}
