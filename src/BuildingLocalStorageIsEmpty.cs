/*
 * Condition task that succeeds when the building holds none of the listed resources in slots of
 * the chosen type, and otherwise marks the building's storage as full.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Returns Success if building has free storage.")]
[TaskCategory("HoW")]
public class BuildingLocalStorageIsEmpty : BasicConditionalTask{
	public SharedObject buildingObject;
	public GameResource[] ResourcesNeeded;
    public SharedBool addFullMessage;
    Building building;
    [SerializeField][EnumFlags]
    public SlotType slotType = SlotType.ForStorage;
	public override void OnStart(){
		building = (Building)buildingObject.Value;
	}
	public override TaskStatus TaskUpdate(){
        // The flag is cleared on every tick so it reflects only the latest check; a building
        // without storage counts as empty and succeeds.
        building.StorageFull = false;
		if(!building.HasStorage)
			return TaskStatus.Success;
		bool isEmpty = true;
		// The loop stops at the first resource found; an empty ResourcesNeeded array leaves
		// isEmpty true, so the task succeeds.
		for(int i=0;i<ResourcesNeeded.Length;i++) {
			if (building.ResourceIsAvailable (ResourcesNeeded [i], slotType, true)) {
				isEmpty = false;
				break;
			}
		}

        if (isEmpty) {
            return TaskStatus.Success;
        } else {
            // On failure every job of the building is flagged as not empty, and the full-storage
            // message is added only when addFullMessage is set.
            building.StorageFull = true;
            for (int i = 0; i < building.jobs.Length; i++)
                building.jobs[i].empty = false;
            if (addFullMessage.Value)
                building.AddLocalStorageFullMsg();
            return TaskStatus.Failure;
        }
	}
}
