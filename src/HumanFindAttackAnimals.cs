/*
 * Behavior task that looks for a living animal near the human whose attack target is a human. It
 * stores the first such animal in entityResult and succeeds; otherwise it fails.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find an attacking animal in range")]
public class HumanFindAttackAnimals : BasicActionTask
{
	public SharedObject humanObject;
	public SharedFloat radius;

	public SharedObject entityResult;
	Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}
		
	public override TaskStatus TaskUpdate()
	{
		var hitColliders = Physics.OverlapSphere(human.CachedTransform.position,radius.Value,131072);
		
		if(hitColliders.Length == 0)
		{
			// entityResult is cleared only when nothing is hit; when there are hits but none
			// qualifies, it keeps its previous value.
			entityResult.Value = null;
			return TaskStatus.Failure;
		}
		for(int i=0;i<hitColliders.Length;i++)
		{
			// Each hit collider's parent transform is read for the Animal component.
			var animal = hitColliders[i].transform.parent.GetComponent<Animal>();

			if(animal.IsDead)
				continue;
			
			if(animal.attackTarget != null && animal.attackTarget is Human)
			{
				entityResult.Value = animal;
				return TaskStatus.Success;
			}
		}
		return TaskStatus.Failure;
	}
}
