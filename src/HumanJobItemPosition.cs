/*
 * Places a job item template with local position, rotation and scale.
 */
using UnityEngine;

[System.Serializable]
public class HumanJobItemPosition {
	public HumanJobItemTemplate item;
	public Vector3 position;
	public Vector3 rotation;
	public Vector3 scale;
}
