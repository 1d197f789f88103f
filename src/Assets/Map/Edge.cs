using UnityEngine;

namespace Assets.Map
{
	public class Edge
	{
		public int index;
		
		/// <summary>
		/// One edge pairs the Delaunay link between two centers with the Voronoi segment between
		/// two corners.
		/// </summary>
		public Center d0, d1; // Delaunay edge
		public Corner v0, v1; // Voronoi edge
		public Vector2 midpoint; // halfway between v0,v1
		public int river; // volume of water, or 0
	}
}
