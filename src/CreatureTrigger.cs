/*
 * Relays trigger and hover events from a collider on this object to the assigned Creature, and on
 * Awake stores itself, that collider and the collider's starting radius on the creature.
 */
using UnityEngine;
using Pathfinding;

public class CreatureTrigger : MonoBehaviour {
	public Creature creature;

	private void Awake() {
		creature.Trigger = this;
		creature.TriggerCollider = creature.Trigger.GetComponent<Collider>();

		// Only sphere and capsule colliders record a radius, the same two shapes
		// Creature.SetTriggerRadius can change; other shapes leave the stored radius untouched.
		if (creature.TriggerCollider is SphereCollider) {
			creature.OriginalTriggerColliderRadius = ((SphereCollider) creature.TriggerCollider).radius;
		} else if (creature.TriggerCollider is CapsuleCollider) {
			creature.OriginalTriggerColliderRadius = ((CapsuleCollider) creature.TriggerCollider).radius;
		}
	}

	public void OnTriggerEnter(Collider col) {
		creature.OnTriggerEnter (col);
	}

	public void OnTriggerExit(Collider col) {
		creature.OnTriggerExit (col);
	}

	public void OnTooltip(bool show) {
		creature.OnTooltip (show);
	}

	public void OnHover(bool isOver) {
		if (isOver) {
			OnTooltip(true);
		} else {
			OnTooltip(false);
		}
	}
}
