/*
 * Shows or hides the listed stage objects of one 1-based building work position. It does so at
 * once, or by sending a timed activate or disable message with byTime as its argument.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Set building objects show/hide.")]
[TaskCategory("HoW")]
public class BuildingSetObjects : BasicActionTask{
    public SharedObject building;
    public SharedInt position;
	public SharedInt[] indexes;
    public SharedFloat byTime;
    public SharedBool show;
    Building b;
    public override void OnStart(){
        b = (Building)building.Value;
    }
    public override TaskStatus TaskUpdate(){
		for(int i=0;i<indexes.Length;i++){
			int index = indexes[i].Value;
			// A negative index ends the task with success, so entries after it in the list are not
			// processed.
			if(index<0)
				return TaskStatus.Success;
			if(byTime.Value > 0){
				if(show.Value){
					b.workPositions[position.Value-1].objects[index].SendMessage("ActivateGameObject", byTime.Value);
				}else{
					b.workPositions[position.Value-1].objects[index].SendMessage("DisableGameObject", byTime.Value);
				}
			}else{
				b.workPositions[position.Value-1].objects[index].SetActive(show.Value);
			}
		}
		return TaskStatus.Success;
    }
}
