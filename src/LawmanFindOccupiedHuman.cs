/*
 * Action task that walks the human's occupied entities and puts the first Human matching a
 * requested flag into humanFoundObject.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Find human.")]
public class LawmanFindOccupiedHuman : BasicActionTask
{ 
	public SharedObject humanObject;
	public SharedBool crimeDone;
	public SharedBool hang;
	public SharedObject humanFoundObject;
	Human human;
    public override void OnStart()
    {
		human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        for (int i = 0; i < human.occupiedEntities.Count; i++)
        {
			if(human.occupiedEntities[i].entity is Human) {
				Human candidate = (Human)human.occupiedEntities[i].entity;

				// crimeDone is checked before hang, so a candidate with both flags matches on the
				// first test. If both requests are false, no candidate can match and the task
				// fails.
				if(crimeDone.Value && candidate.crimeDone) {
					humanFoundObject.Value = candidate;
					return TaskStatus.Success;
				} else if(hang.Value && candidate.Hang) {
					humanFoundObject.Value = candidate;
					return TaskStatus.Success;
				}

			} 
        }

        return TaskStatus.Failure;
    }
}
