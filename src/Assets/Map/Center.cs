/*
 * A polygon of the generated map that holds its location, water, coast and border flags, biome,
 * elevation and moisture, along with links to neighbouring centers, bordering edges and its corner
 * vertices. Both CornersWithBorder and PointInside read only the corners list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Map
{
	public class Center
	{
		public int index;

		public Vector2 point; // location
		public bool water; // lake or ocean
		public bool ocean; // ocean
		public bool coast; // land polygon touching an ocean
		public bool border; // at the edge of the map
		public Biome biome; // biome type (see article)
		public float elevation; // 0.0-1.0
		public float moisture; // 0.0-1.0
		public Vector2[] rotatedCorners;

		public List<Center> neighbors = new List<Center>();
		public List<Edge> borders = new List<Edge>();
		public List<Corner> corners = new List<Corner>();

		/// <summary>
		/// True as soon as any corner is flagged border, and false for a polygon with no corners.
		/// </summary>
		public bool CornersWithBorder
		{
			get {
				for (int i = 0; i < corners.Count; i++)
				{
					if (corners[i].border)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool PointInside(float x, float y)
		{	//From: http://stackoverflow.com/questions/1119627/how-to-find-out-if-a-point-of-coordinates-x-y-is-inside-a-polygon-or-not
			// Even-odd ray cast where each pair j→i is one polygon side, so corners must be stored
			// in order around the polygon. With no corners the loop never runs and the result is
			// false.
			int polyCorners = corners.Count;
			int j = polyCorners - 1;
			bool oddNodes = false;
			float[] pX = corners.Select(p => p.point.x).ToArray();
			float[] pY = corners.Select(p => p.point.y).ToArray();
			for (int i = 0; i < polyCorners; i++)
			{
				if (pY[i] < y && pY[j] >= y || pY[j] < y && pY[i] >= y)
				{
					// Sides lying wholly to the right of x cannot cross a leftward ray and are
					// skipped.
					if (pX[i] <= x || pX[j] <= x)
					{
						// Example: for the square (0,0),(2,0),(2,2),(0,2) and the point (1,1),
						// only the sides at x=2 and x=0 straddle y=1. Only the crossing at 0 lies
						// left of 1, so the result toggles once and is true.
						oddNodes ^= (pX[i] + (y - pY[i]) / (pY[j] - pY[i]) * (pX[j] - pX[i]) < x);
					}
				}
				j = i;
			}
			return oddNodes;
		}
	}
}
