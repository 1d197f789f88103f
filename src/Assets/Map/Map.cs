using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Map
{
	/// <summary>
	/// A land map of Voronoi cells over 0..Width in x and y. Everything random is drawn from
	/// UnityEngine.Random in a fixed order, so one seed gives one map.
	/// </summary>
	public class Map
	{
		private const float Width = 512f;
		private const int PointCount = 500;
		private const int LloydPasses = 2;
		// The lowest inland cells, by elevation, hold lakes.
		private const float LakeLevel = 0.04f;

		public Graph Graph;

		public Map()
		{
			List<Vector2> points = new List<Vector2>();
			for (int i = 0; i < PointCount; i++)
			{
				points.Add(new Vector2(Random.Range(0f, Width), Random.Range(0f, Width)));
			}
			// Lloyd relaxation: each point moves to the centroid of its cell, which evens the cells.
			for (int pass = 0; pass < LloydPasses; pass++)
			{
				points = Enumerable.Range(0, points.Count).Select(i => Centroid(Graph.Cell(points, i, Width))).ToList();
			}
			Graph = new Graph(points, Width);

			Func<Vector2, float> height = Noise();
			Func<Vector2, float> wetness = Noise();
			float[] elevation = Ranked(Graph.centers.Select(c => height(c.point)));
			float[] moisture = Ranked(Graph.centers.Select(c => wetness(c.point)));
			foreach (Center center in Graph.centers)
			{
				center.elevation = elevation[center.index];
				center.moisture = moisture[center.index];
				// The map has no sea, so ocean and coast stay false.
				center.water = !center.border && center.elevation < LakeLevel;
				center.biome = GetBiome(center);
			}
		}

		/// <summary>
		/// A Whittaker-like table: high ground is wooded or bare, wet lowland is marsh, and the
		/// rest goes from desert to forest as moisture rises.
		/// </summary>
		private static Biome GetBiome(Center center)
		{
			if (center.water)
			{
				return Biome.Lake;
			}
			if (center.elevation > 0.85f)
			{
				return center.moisture > 0.5f ? Biome.Forest : Biome.Bare;
			}
			if (center.elevation < 0.25f && center.moisture > 0.75f)
			{
				return Biome.Marsh;
			}
			if (center.moisture < 0.15f)
			{
				return Biome.Desert;
			}
			if (center.moisture < 0.55f)
			{
				return Biome.Grassland;
			}
			return center.moisture < 0.75f ? Biome.PastureLand : Biome.Forest;
		}

		private static Vector2 Centroid(List<(double x, double y)> polygon)
		{
			// Summed relative to the first vertex, which keeps the products small.
			(double x, double y) o = polygon[0];
			double x = 0, y = 0, area = 0;
			for (int k = 1; k < polygon.Count - 1; k++)
			{
				double ax = polygon[k].x - o.x, ay = polygon[k].y - o.y;
				double bx = polygon[k + 1].x - o.x, by = polygon[k + 1].y - o.y;
				double cross = ax * by - bx * ay;
				area += cross;
				x += (ax + bx) * cross;
				y += (ay + by) * cross;
			}
			return new Vector2((float)(o.x + x / (3 * area)), (float)(o.y + y / (3 * area)));
		}

		/// <summary>
		/// Smooth value noise: random values on a coarse and a finer grid over the map, each
		/// blended between grid points with smoothstep.
		/// </summary>
		private static Func<Vector2, float> Noise()
		{
			float[,] coarse = RandomGrid(4);
			float[,] fine = RandomGrid(10);
			return p => Sample(coarse, p) + 0.5f * Sample(fine, p);
		}

		private static float[,] RandomGrid(int cells)
		{
			float[,] grid = new float[cells + 1, cells + 1];
			for (int x = 0; x <= cells; x++)
			{
				for (int y = 0; y <= cells; y++)
				{
					grid[x, y] = Random.value;
				}
			}
			return grid;
		}

		private static float Sample(float[,] grid, Vector2 p)
		{
			int cells = grid.GetLength(0) - 1;
			float gx = Mathf.Clamp(p.x / Width * cells, 0f, cells - 0.001f);
			float gy = Mathf.Clamp(p.y / Width * cells, 0f, cells - 0.001f);
			int x = (int)gx;
			int y = (int)gy;
			float tx = (gx - x) * (gx - x) * (3f - 2f * (gx - x));
			float ty = (gy - y) * (gy - y) * (3f - 2f * (gy - y));
			return Mathf.Lerp(Mathf.Lerp(grid[x, y], grid[x + 1, y], tx), Mathf.Lerp(grid[x, y + 1], grid[x + 1, y + 1], tx), ty);
		}

		/// <summary>
		/// Each value's rank, spread evenly over 0..1, so that the biome table gives about the same
		/// share of the map for every seed. OrderBy is stable, so ties keep their order.
		/// </summary>
		private static float[] Ranked(IEnumerable<float> values)
		{
			float[] raw = values.ToArray();
			int[] order = Enumerable.Range(0, raw.Length).OrderBy(i => raw[i]).ToArray();
			float[] ranks = new float[raw.Length];
			for (int r = 0; r < order.Length; r++)
			{
				ranks[order[r]] = r / (float)(order.Length - 1);
			}
			return ranks;
		}
	}
}
