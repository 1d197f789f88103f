/*
 * Drops a ground resource of the configured type at the human's raw position for the human's home
 * town. It then links any transports listed for the new ground entry to an optional building, and
 * always succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Add ground resource")]
public class HumanAddGroundResource : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedObject humanObject;
    public ResourceType resType;
    public BehaviorDesigner.Runtime.SharedInt amount;
    public BehaviorDesigner.Runtime.SharedInt priority;
    public BehaviorDesigner.Runtime.SharedObject connectedBuilding;

    private Human human;
    private Building connectedB;

    public override void OnStart()
	{
        human = (Human)humanObject.Value;
        // connectedB becomes null when the shared variable itself is missing, and the cast also
        // gives null when its value is null. In either case the linking step is skipped.
        connectedB = connectedBuilding == null ? null : (Building)connectedBuilding.Value;
    }

    override public TaskStatus TaskUpdate()
	{
        var x = GroundResources.Add(resType.entityType, human.homeTownEntityId, amount.Value, resType.defaultSlotType, human.RawCachedTransform.position, 0f, true, priority.Value);

        if(connectedB != null) {
            // Each transport that GameTransports lists for the new groundId is registered on the
            // connected building.
            foreach(var transport in GameTransports.GetTransportsByGroundId(x.groundId)) {
                connectedB.AddConnectedTransport(transport);                
            }
        }
        
        return TaskStatus.Success;
    }
}
