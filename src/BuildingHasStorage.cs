/*
 * A condition that succeeds when the building has storage and, if resources are listed, those
 * resources are available in the chosen slot types. It can require all listed resources or any one
 * of them.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if building has storage.")]
public class BuildingHasStorage : BasicConditionalTask {
    public SharedObject buildingObject;
    [SerializeField]
    [EnumFlags]
    public SlotType slotType = SlotType.ForStorage;
    public GameResource[] ResourcesNeeded;
    public bool ignoreTransports;
    public bool Or;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        if (!building.HasStorage) {
            return TaskStatus.Failure;
        }
        // With no resources listed, having storage alone is enough for Success.
        if (ResourcesNeeded == null || ResourcesNeeded.Length == 0) {
            return TaskStatus.Success;
        }
        // In Or mode each resource is checked alone and the first available one succeeds. For
        // example, with [Wood, Stone] and only Stone available, the task still succeeds.
        if (Or) {
            for (int i = 0; i < ResourcesNeeded.Length; i++) {
                if (building.ResourceIsAvailable(ResourcesNeeded[i], slotType, ignoreTransports)) {
                    return TaskStatus.Success;
                }
            }
            return TaskStatus.Failure;
        }
        // Without Or, the whole array goes to the array overload of ResourceIsAvailable, which
        // decides the result in one call.
        return building.ResourceIsAvailable(ResourcesNeeded, slotType, ignoreTransports) ? TaskStatus.Success : TaskStatus.Failure;
    }
}
