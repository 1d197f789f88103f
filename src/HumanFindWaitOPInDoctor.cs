/*
 * Finds the nearest finished doctor building in the human's home town and chooses a free Wait
 * position at it for the human to queue on. The first loop picks the building by distance from the
 * human. The second loop walks that building's positions from the last index down. It returns the
 * empty Wait slot just above the highest occupied Wait slot, or the lowest empty Wait slot if none
 * is occupied. nearestBuilding and distance are reset in OnStart.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Find nearest occupie position from buildings in cruising range.")]
public class HumanFindWaitOPInDoctor : BasicActionTask
{
	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
		
		this.distance = 0;
		this.nearestBuilding = null;
	}

	public override TaskStatus TaskUpdate()
	{
		List<Building> doctors = WorldEventHandler.Instance.GetBuildings.Get().ByEntityType(EntityType.DoctorBuilding, this.human.homeTownEntityId);
		
		if (doctors.Count == 0) {
			return TaskStatus.Failure;
		}

		for (int i = 0; i < doctors.Count; i++) {
			if (doctors[i].Unfinished) {
				continue;
			}
			
			// If the town has only one doctor building, it is taken without measuring distance. If
			// that single building is unfinished, the continue above skips it and the task fails.
			if (doctors.Count == 1) {
				this.nearestBuilding = doctors[i];
				break;
			}
			
			this.dist = Vector3.Distance(this.human.CachedTransform.position, doctors[i].CachedTransform.position);
			// The null check lets the first finished building win whatever its distance. After
			// that, a later building replaces it only if it is strictly closer.
			if (this.nearestBuilding == null || this.dist < this.distance) {
				this.distance = this.dist;
				this.nearestBuilding = doctors[i];
			}
		}

		if (this.nearestBuilding == null) {
			return TaskStatus.Failure;
		}

		bool alreadyOneHere = false;
		OccupiePosition emptyOP = null;
		// Walks the places from the last one down to index 0.
		for (int i = this.nearestBuilding.occupiePositions.Length - 1; i >= 0; i--) {
			// An empty Wait slot is remembered and replaced as the walk goes down, so the
			// remembered slot is the lowest-index empty one seen so far.
			if (!this.nearestBuilding.occupiePositions[i].Occupied && this.nearestBuilding.occupiePositions[i].type == OccupiedType.Wait) {
				emptyOP = this.nearestBuilding.occupiePositions[i];
			} else if (this.nearestBuilding.occupiePositions[i].Occupied && this.nearestBuilding.occupiePositions[i].type == OccupiedType.Wait) {
				// The first occupied Wait slot met is the highest-index occupied one. With Wait
				// slots 0 to 4 and only slot 1 taken, the walk remembers 4, 3 and then 2, and
				// returns 2 when it reaches slot 1.
				alreadyOneHere = true;
				if (emptyOP != null) {
					this.foundOccupiePosition.Value = emptyOP;
					return TaskStatus.Success;
				}
			} else if (emptyOP != null && !alreadyOneHere) {
				// A position that is not a Wait slot, met after an empty Wait slot and before any
				// occupied one, ends the walk with that empty slot.
				this.foundOccupiePosition.Value = emptyOP;
				return TaskStatus.Success;
			}

			// After an occupied Wait slot, lower slots are not considered. If the topmost Wait
			// slot is taken, nothing was remembered and the task fails even when lower slots are
			// free.
			if (alreadyOneHere) {
				break;
			}
		}

		// Reached when no Wait slot is occupied. For example, with slots 0 to 4 all empty, the
		// result is slot 0.
		if (emptyOP != null) {
			this.foundOccupiePosition.Value = emptyOP;
			return TaskStatus.Success;
		}

		return TaskStatus.Failure;
	}

	public SharedObject humanObject;
	public SharedSystemObject foundOccupiePosition;

	private Human human;
	private float distance;
	private float dist;
	private Building nearestBuilding;
}
