// Stand-in for Vectrosity (Vectrosity): lines hold their points, color and material; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
	public enum LineType
	{
		Continuous = 0,
		Discrete = 1
	}

	public enum Joins
	{
		Weld = 1,
		None = 2
	}

	public class VectorLine
	{
		public int layer;
		public Color color = Color.white;
		public Material material = new Material(Shader.Find("Unlit/Texture"));
		public List<Vector3> points3;
		public List<Vector2> points2;

		public VectorLine(string name, List<Vector3> points, float width, LineType lineType)
		{
			points3 = points;
		}

		public VectorLine(string name, List<Vector2> points, float width, LineType lineType, Joins joins = Joins.None)
		{
			points2 = points;
		}

		public static void SetCamera3D(Camera camera)
		{
		}

		/// <summary>
		/// An empty body in this stub; in Vectrosity, Draw builds the line's mesh from its points.
		/// </summary>
		public void Draw()
		{
		}

		public void Draw3D()
		{
		}

		public static void Destroy(ref VectorLine line)
		{
			line = null;
		}

		public static void Destroy(List<VectorLine> lines)
		{
			for (int i = 0; i < lines.Count; i++)
			{
				lines[i] = null;
			}
		}
	}
}
