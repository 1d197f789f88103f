/*
 * Action task that registers the human as entering the building, or as leaving it when enter is
 * false, and then succeeds in the same tick.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Set building enter or leave and return success.")]
[TaskCategory("HoW")]
public class BuildingSetHumanInside : BasicActionTask{
    public SharedObject building;
    public SharedObject human;
	public bool enter;
    Building b;
	Human h;
	public override void OnStart(){
		b = (Building)building.Value;
		h = (Human)human.Value;
	}
	public override TaskStatus TaskUpdate(){
		if(enter){
			b.HumanEnterBuilding(h);
		}else{
			b.HumanLeaveBuilding(h);
		}
		return TaskStatus.Success;
	}
}
