/*
 * A serializable rectangle: Size holds the two extents and Center a 3D local offset.
 */
using UnityEngine;

[System.Serializable]
public struct BuildingArea	{
	public Vector2 Size;
	public Vector3 Center;

	public BuildingArea(Vector2 size,Vector3 center)	{
		Size = size;
		Center = center;
	}

}
