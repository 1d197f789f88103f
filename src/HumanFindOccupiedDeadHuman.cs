/*
 * Scans the entities the human has occupied and returns the first dead human that is not in water,
 * storing it in humanFoundObject.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find dead human.")]
public class HumanFindOccupiedDeadHuman:BasicActionTask {
	public SharedObject humanObject;
	public SharedObject humanFoundObject;
	private Human human;

	public override void OnStart(){
		human = (Human)humanObject.Value;
	}
		
	public override TaskStatus TaskUpdate(){
		for (int i = 0; i < human.occupiedEntities.Count; i++) {
			if(human.occupiedEntities[i].entity is Human){
				Human porpossHuman = (Human)human.occupiedEntities [i].entity;
				// Dead humans in water are passed over, so with only those the task fails.
				if(porpossHuman.IsDead == true && porpossHuman.InWater == false){
					humanFoundObject.Value = porpossHuman;
					return TaskStatus.Success;
				}
			}
		}
		return TaskStatus.Failure;
	}
}
