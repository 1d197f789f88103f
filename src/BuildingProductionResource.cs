/*
 * A serializable record holding a sprite, an entity type, a localisation and an amount.
 */
using UnityEngine;

[System.Serializable]
public class BuildingProductionResource {
	public GameSprite sprite;
	public EntityType entityType;
	public GameLocalisation localisation;
	public float amount;
}
