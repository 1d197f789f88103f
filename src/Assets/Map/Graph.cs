using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Map
{
	/// <summary>
	/// The Voronoi cells of a set of points inside a square from 0 to size, with their corners;
	/// neighbouring cells share the corners of their common side.
	/// </summary>
	public class Graph
	{
		public List<Center> centers = new List<Center>();

		// Neighbouring cells compute their shared vertices separately, so vertices closer than
		// Snap (compared in doubles, before the rounding to float) are one corner; exact holds each
		// corner's vertex by its index.
		private const double Snap = 1e-6;
		private List<(double x, double y)> exact = new List<(double x, double y)>();
		private Dictionary<(int, int), List<Corner>> cornersBySquare = new Dictionary<(int, int), List<Corner>>();

		public Graph(List<Vector2> points, float size)
		{
			for (int i = 0; i < points.Count; i++)
			{
				Center center = new Center { index = i, point = points[i] };
				centers.Add(center);
				// The cell is convex and holds its point, so its vertices, in the order the
				// clipping keeps them, already go round the point by angle.
				foreach ((double x, double y) vertex in Cell(points, i, size))
				{
					Corner corner = GetCorner(vertex, size);
					// A side shorter than Snap collapses into one corner.
					if (!center.corners.Contains(corner))
					{
						center.corners.Add(corner);
						center.border |= corner.border;
					}
				}
			}
		}

		/// <summary>
		/// The Voronoi cell of points[i] clipped to the square: the square cut by the half-plane
		/// nearer to points[i] than to each other point. Counter-clockwise. In doubles, so that the
		/// vertices that neighbouring cells share come out equal well within Snap.
		/// </summary>
		internal static List<(double x, double y)> Cell(List<Vector2> points, int i, float size)
		{
			Vector2 p = points[i];
			List<(double x, double y)> cell = new List<(double x, double y)> { (0, 0), (size, 0), (size, size), (0, size) };
			double reach = double.MaxValue;
			for (int j = 0; j < points.Count; j++)
			{
				// A point further than twice the cell's farthest vertex cannot cut the cell.
				double dx = (double)points[j].x - p.x;
				double dy = (double)points[j].y - p.y;
				if (j == i || dx * dx + dy * dy > reach)
				{
					continue;
				}
				cell = Clip(cell, p, points[j]);
				reach = 0;
				foreach ((double x, double y) v in cell)
				{
					reach = Math.Max(reach, 4 * ((v.x - p.x) * (v.x - p.x) + (v.y - p.y) * (v.y - p.y)));
				}
			}
			return cell;
		}

		// Keeps the part of the convex polygon on p's side of the bisector of p and q.
		private static List<(double x, double y)> Clip(List<(double x, double y)> polygon, Vector2 p, Vector2 q)
		{
			// s(v) = (v - midpoint) . (q - p), negative on p's side.
			double dx = (double)q.x - p.x;
			double dy = (double)q.y - p.y;
			double c = (dx * ((double)p.x + q.x) + dy * ((double)p.y + q.y)) / 2;
			List<(double x, double y)> result = new List<(double x, double y)>();
			for (int k = 0; k < polygon.Count; k++)
			{
				(double x, double y) a = polygon[k];
				(double x, double y) b = polygon[(k + 1) % polygon.Count];
				double sa = a.x * dx + a.y * dy - c;
				double sb = b.x * dx + b.y * dy - c;
				if (sa <= 0)
				{
					result.Add(a);
				}
				if (sa < 0 && sb > 0 || sa > 0 && sb < 0)
				{
					double t = sa / (sa - sb);
					result.Add((a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t));
				}
			}
			return result;
		}

		private Corner GetCorner((double x, double y) v, float size)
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
							if (Math.Abs(exact[c.index].x - v.x) < Snap && Math.Abs(exact[c.index].y - v.y) < Snap)
							{
								return c;
							}
						}
					}
				}
			}
			// Clipping puts the vertices on the square's sides exactly on them.
			Corner corner = new Corner { index = exact.Count, point = new Vector2((float)v.x, (float)v.y), border = v.x <= 0f || v.y <= 0f || v.x >= size || v.y >= size };
			exact.Add(v);
			if (!cornersBySquare.ContainsKey((x, y)))
			{
				cornersBySquare[(x, y)] = new List<Corner>();
			}
			cornersBySquare[(x, y)].Add(corner);
			return corner;
		}
	}
}
