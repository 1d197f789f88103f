/*
 * Collects colliders on layers 14 and 10 within radius of the human and picks the nearest
 * attackable entity. It skips the human itself; dead, inside or despawned humans; and bandits when
 * the searcher is a bandit. It also skips unfinished, destroyed, unattackable or NPC buildings.
 * The result, possibly null, goes to nearestEntity, and null means Failure.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find random attack target.")]
public class HumanFindRandomAttackTarget:BasicActionTask {
	public SharedObject humanObject;
	public SharedFloat radius;
	public SharedObject nearestEntity;
	private Human human;

	public override void OnStart(){
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate(){
		Collider[] hitColliders = Physics.OverlapSphere (human.RawCachedTransform.position, radius.Value, (1<<14)|(1<<10));
		if(hitColliders.Length == 0){
			return TaskStatus.Failure;
		}
		GameEntity targetEntity = null;
		float distance = 0;
		foreach (var hitCollider in hitColliders) {
			float tmpDistance = Vector3.Distance (human.CachedTransform.position, hitCollider.transform.position);
			GameEntity foundEntity = hitCollider.transform.GetComponent<GameEntity> ();
			//Handle Child entity
			if(foundEntity == null){
				// A collider without its own GameEntity is treated as a child, and the entity is
				// taken from its parent.
				foundEntity = hitCollider.transform.parent.GetComponent<GameEntity> ();
			}
			//Ignore me
			if(foundEntity == human){
				continue;
			}
			if(foundEntity is Human){
				//Ignore dead
				if(((Human)foundEntity).IsDead){
					continue;
				}
				//Ignore inside
				if(((Human)foundEntity).IsInside ()){
					continue;
				}
				//Ignore despawned
				if(((Human)foundEntity).IsDespawned){
					continue;
				}
				//Ignore bandits
				if(((Human)foundEntity).Job == JobType.Bandit && human.Job == JobType.Bandit){
					continue;
				}
			}
			if(foundEntity is Building){
				//Ignore not finished buildings
				if(((Building)foundEntity).Unfinished){
					continue;
				}
				//Ignore destroyed buildings
				if(((Building)foundEntity).IsDestroyed){
					continue;
				}
				//Ignore unattackable buildings
				if(((Building)foundEntity).BuildingType.canAttacked == false){
					continue;
				}
				//Ignore NPC buildings
				if(((Building)foundEntity).BuildingType.isNPCBuilding == true){
					continue;
				}
			}
			// distance 0 doubles as "nothing chosen yet", so the first surviving collider is
			// always accepted.
			if(distance == 0 || tmpDistance < distance){
				targetEntity = foundEntity;
				distance = tmpDistance;
			}
		}
		// Written even when null, which clears any previous target before failing.
		nearestEntity.Value = targetEntity;
		if(nearestEntity.Value == null){
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
