/*
 * A 2D point with an edge flag and neighbor links, where an entityId of zero means unoccupied.
 */
using UnityEngine;

public class BorderPoint
{
	public Vector2 position;
	public bool isEdge = false;
	public int entityId = 0;
	public BorderPoint[] neighbors;
	
	public BorderPoint(float x, float y, bool edge)
	{
		position = new Vector2(x,y);
		
		isEdge = edge;
	}
	
	public bool Occupied
	{
		get
		{
			return (entityId != 0);
		}
	}
}
