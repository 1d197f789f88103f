/*
 * Places a wearable item asset with local position, rotation and scale.
 */
using UnityEngine;

[System.Serializable]
public class HumanItemPosition {
	public HumanItem item;
	public Vector3 position;
	public Vector3 rotation;
	public Vector3 scale;
}
