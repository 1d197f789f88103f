/*
 * Plain record of one spawned animal: entity, positions, rotation and transform, starting disabled
 * with entity id -1.
 */
using UnityEngine;

public class AnimalSpawn {

	public EntityType entityType;
	public int entityId = -1;
	public Vector3 animalPosition = Vector3.zero;
	public Vector3 startPosition = Vector3.zero;
	public Quaternion animalRotation = Quaternion.identity;
	public Transform animalTransform = null;
	public bool disabled = true;
}
