/*
 * Checks with a raycast against layer 10, up to 30 units, whether the human can reach the given
 * building. It can cast from the human toward the building, or from a point outside: 15 units
 * beyond the human away from the building, or a random point 30 units around it. On a hit on this
 * building, it optionally writes a point pulled back from the hit by range.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;
using GameUtils;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if building is in range.")]
public class HumanFindPositionAroundBuilding:BasicActionTask {
	public SharedObject humanObject;
	public SharedObject buildingObject;
	public SharedVector3 hitPoint;
	public SharedFloat range;
	public SharedBool fromOutside;
	public SharedBool randomOutside;
	private Human human;
	private Building building;

	public override void OnStart(){
		human = (Human)humanObject.Value;
		building = (Building)buildingObject.Value;
	}

	public override TaskStatus TaskUpdate(){
		Vector3 raySource;
		RaycastHit[] hits;

		//Find hit point via raycast
		raySource = building.CachedTransform.position - human.CachedTransform.position;
		raySource.y = 0.5f;

		if(fromOutside.Value == true){
			Vector3 sourceCenterWay = human.CachedTransform.position - building.CachedTransform.position;
			// Places the ray origin 15 units beyond the human on the side away from the building,
			// so the ray passes the human before reaching the building.
			Vector3 sourceOfRay = human.CachedTransform.position + sourceCenterWay.normalized * 15;
			
			raySource = human.CachedTransform.position - sourceOfRay;
			raySource.y = 0.1f;

			if(randomOutside.Value == true){
				// normalized turns the random sphere point into a unit direction, so the origin
				// lies 30 units from the building's centre.
				sourceOfRay = building.CachedTransform.position + UnityEngine.Random.insideUnitSphere.normalized * 30f;
				sourceOfRay.y = 10;
				raySource = building.CachedTransform.position - sourceOfRay;
				raySource.y = 0.1f;
			}

			//For Buildings
			hits = Physics.RaycastAll(sourceOfRay.ToY (10.1f), raySource.ToY (0), 30, 1 << 10);
			if(hits.Length > 0){
				foreach (var hit in hits) {
					// Other layer-10 colliders along the ray are passed over; only a hit on this
					// building's own GameObject succeeds.
					if(hit.collider.gameObject == building.CachedGameObject){
						if(hitPoint.IsNone == false){
							// Moves back from the hit along the ray direction by range; IsNone
							// guards against an unbound hitPoint variable.
							hitPoint.Value = hit.point - (raySource.normalized * range.Value);
						}
						return TaskStatus.Success;
					}
				}
			}
		}else{
			//Ray Me... Ray Me To My Building
			RaycastHit hit;
			if(Physics.Raycast (human.CachedTransform.position.ToY (10.1f), raySource.ToY (0), out hit, 30, 1 << 10)){
				// Unlike the outside case, only the first hit counts, so another building in the
				// way fails the task.
				Building tmpBuilding = hit.collider.transform.GetComponent<Building> ();
				if(tmpBuilding == null){
					return TaskStatus.Failure;
				}

				if(tmpBuilding != building){
					return TaskStatus.Failure;
				}

				if(hitPoint.IsNone == false){
					hitPoint.Value = hit.point - (raySource.normalized * range.Value);
				}
				return TaskStatus.Success;
			}	
		}
		return TaskStatus.Failure;
	}
}
