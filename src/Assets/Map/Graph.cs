using System.Collections.Generic;
using UnityEngine;

namespace Assets.Map
{
	/// <summary>
	/// The Voronoi cells of a set of points inside a square from 0 to size, with their corners and
	/// edges linked both ways.
	/// </summary>
	public class Graph
	{
		public List<Center> centers = new List<Center>();
		public List<Corner> corners = new List<Corner>();
		public List<Edge> edges = new List<Edge>();

		// Neighbouring cells compute their shared vertices separately, so corners closer than
		// Snap are one corner. The dictionaries are only looked up, never walked, so the lists
		// above keep the order in which the cells were built.
		private const float Snap = 0.001f;
		private Dictionary<(int, int), List<Corner>> cornersBySquare = new Dictionary<(int, int), List<Corner>>();
		private Dictionary<(int, int), Edge> edgesByCorners = new Dictionary<(int, int), Edge>();

		public Graph(List<Vector2> points, float size)
		{
			for (int i = 0; i < points.Count; i++)
			{
				Center center = new Center { index = i, point = points[i] };
				centers.Add(center);
				// The cell is convex and holds its point, so its vertices, in the order the
				// clipping keeps them, already go round the point by angle.
				foreach (Vector2 vertex in Cell(points, i, size))
				{
					Corner corner = GetCorner(vertex, size);
					// A side shorter than Snap collapses into one corner.
					if (!center.corners.Contains(corner))
					{
						center.corners.Add(corner);
						corner.touches.Add(center);
						center.border |= corner.border;
					}
				}
				for (int k = 0; k < center.corners.Count; k++)
				{
					AddEdge(center, center.corners[k], center.corners[(k + 1) % center.corners.Count]);
				}
			}
		}

		/// <summary>
		/// The Voronoi cell of points[i] clipped to the square: the square cut by the half-plane
		/// nearer to points[i] than to each other point. Counter-clockwise.
		/// </summary>
		public static List<Vector2> Cell(List<Vector2> points, int i, float size)
		{
			Vector2 p = points[i];
			List<Vector2> cell = new List<Vector2> { new Vector2(0f, 0f), new Vector2(size, 0f), new Vector2(size, size), new Vector2(0f, size) };
			float reach = float.MaxValue;
			for (int j = 0; j < points.Count; j++)
			{
				Vector2 d = points[j] - p;
				// A point further than twice the cell's farthest vertex cannot cut the cell.
				if (j == i || d.sqrMagnitude > reach)
				{
					continue;
				}
				cell = Clip(cell, (p + points[j]) / 2f, d);
				reach = 0f;
				foreach (Vector2 v in cell)
				{
					reach = Mathf.Max(reach, 4f * (v - p).sqrMagnitude);
				}
			}
			return cell;
		}

		// Keeps the part of the convex polygon on the side of m opposite to the direction d.
		private static List<Vector2> Clip(List<Vector2> polygon, Vector2 m, Vector2 d)
		{
			List<Vector2> result = new List<Vector2>();
			for (int k = 0; k < polygon.Count; k++)
			{
				Vector2 a = polygon[k];
				Vector2 b = polygon[(k + 1) % polygon.Count];
				float sa = Vector2.Dot(a - m, d);
				float sb = Vector2.Dot(b - m, d);
				if (sa <= 0f)
				{
					result.Add(a);
				}
				if (sa < 0f && sb > 0f || sa > 0f && sb < 0f)
				{
					result.Add(a + (b - a) * (sa / (sa - sb)));
				}
			}
			return result;
		}

		private Corner GetCorner(Vector2 v, float size)
		{
			int x = (int)v.x;
			int y = (int)v.y;
			for (int sx = x - 1; sx <= x + 1; sx++)
			{
				for (int sy = y - 1; sy <= y + 1; sy++)
				{
					List<Corner> near;
					if (cornersBySquare.TryGetValue((sx, sy), out near))
					{
						foreach (Corner c in near)
						{
							if ((c.point - v).sqrMagnitude < Snap * Snap)
							{
								return c;
							}
						}
					}
				}
			}
			// Clipping puts the vertices on the square's sides exactly on them.
			Corner corner = new Corner { index = corners.Count, point = v, border = v.x <= 0f || v.y <= 0f || v.x >= size || v.y >= size };
			corners.Add(corner);
			if (!cornersBySquare.ContainsKey((x, y)))
			{
				cornersBySquare[(x, y)] = new List<Corner>();
			}
			cornersBySquare[(x, y)].Add(corner);
			return corner;
		}

		// The second cell to name a side makes it their shared edge; a side on the square's
		// boundary keeps d1 null.
		private void AddEdge(Center center, Corner a, Corner b)
		{
			(int, int) key = a.index < b.index ? (a.index, b.index) : (b.index, a.index);
			Edge edge;
			if (edgesByCorners.TryGetValue(key, out edge))
			{
				edge.d1 = center;
				edge.d0.neighbors.Add(center);
				center.neighbors.Add(edge.d0);
			}
			else
			{
				edge = new Edge { index = edges.Count, d0 = center, v0 = a, v1 = b, midpoint = (a.point + b.point) / 2f };
				edges.Add(edge);
				edgesByCorners[key] = edge;
				a.protrudes.Add(edge);
				b.protrudes.Add(edge);
				a.adjacent.Add(b);
				b.adjacent.Add(a);
			}
			center.borders.Add(edge);
		}
	}
}
