// Stand-in for the Unity engine (UnityEngine): Terrain and TerrainData: heights and splat alphamaps held and sampled for real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Terrain : Behaviour
	{
		static readonly List<Terrain> s_Terrains = new List<Terrain>();

		public Terrain()
		{
			s_Terrains.Add(this);
		}

		// The last terrain made that is enabled on an active object.
		public static Terrain activeTerrain
		{
			get
			{
				s_Terrains.RemoveAll(t => t.m_Destroyed);
				for (int i = s_Terrains.Count - 1; i >= 0; i--)
				{
					if (s_Terrains[i].isActiveAndEnabled)
					{
						return s_Terrains[i];
					}
				}
				return null;
			}
		}

		public TerrainData terrainData { get; set; }

		public Material materialTemplate { get; set; }

		public Vector3 GetPosition()
		{
			return transform.position;
		}

		// The height of the surface under a world position, above the terrain's own position.
		public float SampleHeight(Vector3 worldPosition)
		{
			if (terrainData == null)
			{
				return 0f;
			}
			return terrainData.HeightAt(worldPosition - transform.position);
		}
	}

	// One splat texture layer of a terrain; the count of them is the number of alphamap layers.
	public sealed class SplatPrototype
	{
	}

	public sealed class TerrainData : Object
	{
		int m_HeightmapResolution = 33;
		// The size of one heightmap cell in x and z, and the full height in y.
		Vector3 m_Scale = new Vector3(1f, 600f, 1f);
		float[,] m_Heights = new float[33, 33];
		// Unity's default; nothing changes it here.
		const int AlphamapResolution = 512;
		SplatPrototype[] m_Splats = new SplatPrototype[0];
		float[,,] m_Alphamaps;

		// Rounded to a power of two plus one in [33, 4097]; the heights are cleared and the cell
		// size kept, so the size changes with it, as in Unity.
		public int heightmapResolution
		{
			get { return m_HeightmapResolution; }
			set
			{
				int v = Math.Max(33, Math.Min(4097, value));
				int p = (int)Math.Round(Math.Log(v - 1, 2));
				m_HeightmapResolution = (1 << p) + 1;
				m_Heights = new float[m_HeightmapResolution, m_HeightmapResolution];
			}
		}

		public int heightmapWidth
		{
			get { return m_HeightmapResolution; }
		}

		public int heightmapHeight
		{
			get { return m_HeightmapResolution; }
		}

		public Vector3 size
		{
			get
			{
				int cells = m_HeightmapResolution - 1;
				return new Vector3(m_Scale.x * cells, m_Scale.y, m_Scale.z * cells);
			}
			set
			{
				int cells = m_HeightmapResolution - 1;
				m_Scale = new Vector3(value.x / cells, value.y, value.z / cells);
			}
		}

		// Normalized heights in [0, 1], indexed [y, x] with y along the terrain's z.
		public float[,] GetHeights(int xBase, int yBase, int width, int height)
		{
			CheckArea(xBase, yBase, width, height, m_HeightmapResolution);
			float[,] result = new float[height, width];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					result[y, x] = m_Heights[yBase + y, xBase + x];
				}
			}
			return result;
		}

		public void SetHeights(int xBase, int yBase, float[,] heights)
		{
			int height = heights.GetLength(0);
			int width = heights.GetLength(1);
			CheckArea(xBase, yBase, width, height, m_HeightmapResolution);
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					m_Heights[yBase + y, xBase + x] = Math.Max(0f, Math.Min(1f, heights[y, x]));
				}
			}
		}

		static void CheckArea(int xBase, int yBase, int width, int height, int resolution)
		{
			if (xBase < 0 || yBase < 0 || width < 0 || height < 0 || xBase + width > resolution || yBase + height > resolution)
			{
				throw new ArgumentException("Trying to access out-of-bounds terrain data.");
			}
		}

		// The surface height above the terrain's base at a point given from the terrain's position
		// (clamped onto the terrain), bilinear between the four nearest heightmap samples.
		internal float HeightAt(Vector3 local)
		{
			Vector3 size = this.size;
			int cells = m_HeightmapResolution - 1;
			float fx = Math.Max(0f, Math.Min(1f, local.x / size.x)) * cells;
			float fz = Math.Max(0f, Math.Min(1f, local.z / size.z)) * cells;
			int x0 = Math.Min((int)fx, cells - 1);
			int z0 = Math.Min((int)fz, cells - 1);
			float tx = fx - x0;
			float tz = fz - z0;
			float h0 = m_Heights[z0, x0] + (m_Heights[z0, x0 + 1] - m_Heights[z0, x0]) * tx;
			float h1 = m_Heights[z0 + 1, x0] + (m_Heights[z0 + 1, x0 + 1] - m_Heights[z0 + 1, x0]) * tx;
			return (h0 + (h1 - h0) * tz) * m_Scale.y;
		}

		public SplatPrototype[] splatPrototypes
		{
			get { return (SplatPrototype[])m_Splats.Clone(); }
			set
			{
				float[,,] old = Alphamaps;
				m_Splats = value != null ? (SplatPrototype[])value.Clone() : new SplatPrototype[0];
				m_Alphamaps = null;
				float[,,] now = Alphamaps;
				int keep = Math.Min(old.GetLength(2), now.GetLength(2));
				for (int y = 0; y < AlphamapResolution; y++)
				{
					for (int x = 0; x < AlphamapResolution; x++)
					{
						for (int l = 0; l < keep; l++)
						{
							now[y, x, l] = old[y, x, l];
						}
					}
				}
			}
		}

		public int alphamapWidth
		{
			get { return AlphamapResolution; }
		}

		public int alphamapHeight
		{
			get { return AlphamapResolution; }
		}

		float[,,] Alphamaps
		{
			get
			{
				// At first all weight is on the first layer.
				if (m_Alphamaps == null)
				{
					m_Alphamaps = new float[AlphamapResolution, AlphamapResolution, m_Splats.Length];
					if (m_Splats.Length > 0)
					{
						for (int y = 0; y < AlphamapResolution; y++)
						{
							for (int x = 0; x < AlphamapResolution; x++)
							{
								m_Alphamaps[y, x, 0] = 1f;
							}
						}
					}
				}
				return m_Alphamaps;
			}
		}

		// Splat weights indexed [y, x, layer].
		public float[,,] GetAlphamaps(int x, int y, int width, int height)
		{
			CheckArea(x, y, width, height, AlphamapResolution);
			float[,,] maps = Alphamaps;
			int layers = m_Splats.Length;
			float[,,] result = new float[height, width, layers];
			for (int j = 0; j < height; j++)
			{
				for (int i = 0; i < width; i++)
				{
					for (int l = 0; l < layers; l++)
					{
						result[j, i, l] = maps[y + j, x + i, l];
					}
				}
			}
			return result;
		}

		public void SetAlphamaps(int x, int y, float[,,] map)
		{
			int height = map.GetLength(0);
			int width = map.GetLength(1);
			CheckArea(x, y, width, height, AlphamapResolution);
			if (map.GetLength(2) != m_Splats.Length)
			{
				throw new ArgumentException("Wrong number of alphamap layers");
			}
			float[,,] maps = Alphamaps;
			for (int j = 0; j < height; j++)
			{
				for (int i = 0; i < width; i++)
				{
					for (int l = 0; l < m_Splats.Length; l++)
					{
						maps[y + j, x + i, l] = map[j, i, l];
					}
				}
			}
		}
	}
}
