/*
 * Conditional task that scans the human's occupied entities in list order and writes the first
 * Gibbet it meets into buildingResult, then succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Find a free gibbet and return success.")]
public class LawmanFindOccupiedGibbet : BasicConditionalTask
{ 
	public SharedObject humanObject;
	public SharedObject buildingResult;
	Human human;
    public override void OnStart()
    {
		human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        for (int i = 0; i < human.occupiedEntities.Count; i++)
        {
			if(human.occupiedEntities[i].entity is Gibbet) {
				buildingResult.Value = (Gibbet)human.occupiedEntities[i].entity;
				return TaskStatus.Success;
			} 
        }

        // Reached when the list is empty or holds no Gibbet; buildingResult keeps whatever value
        // it had before.
        return TaskStatus.Failure;
    }
}
