using System.Collections.Generic;
using UnityEngine;

namespace Assets.Map
{
	public class Corner
	{
		public int index;
		
		public Vector2 point; // location
		public bool ocean; // ocean
		public bool water; // lake or ocean
		public bool coast; // touches ocean and land polygons
		public bool border; // at the edge of the map
		public float elevation; // 0.0-1.0
		public float moisture; // 0.0-1.0
		public int river; // 0 if no river, or volume of water in river
		public Corner downslope; // pointer to adjacent corner most downhill
		public Corner watershed; // pointer to coastal corner, or null
		public int watershed_size;
		
		/// <summary>
		/// These lists start empty rather than null.
		/// </summary>
		public List<Center> touches = new List<Center>();
		public List<Edge> protrudes = new List<Edge>();
		public List<Corner> adjacent = new List<Corner>();
	}
}
