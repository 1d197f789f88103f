// Stand-in for the A* Pathfinding Project (Pathfinding): the scene's pathfinder, its graphs and nodes, graph updates and navmesh cuts.
using System;
using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// Integer coordinates as the library keeps them: a world unit is 1000.
	/// </summary>
	public struct Int3
	{
		public const int Precision = 1000;

		public int x;

		public int y;

		public int z;

		public Int3(int x, int y, int z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static explicit operator Int3(Vector3 v)
		{
			return new Int3((int)Math.Round(v.x * Precision), (int)Math.Round(v.y * Precision), (int)Math.Round(v.z * Precision));
		}

		public static explicit operator Vector3(Int3 p)
		{
			return new Vector3(p.x / (float)Precision, p.y / (float)Precision, p.z / (float)Precision);
		}
	}

	public struct GraphHitInfo
	{
		public Vector3 point;

		public GraphNode node;
	}

	public struct Progress
	{
		public float progress;

		public string description;
	}

	public class NNConstraint
	{
		public static NNConstraint Default
		{
			get { return new NNConstraint(); }
		}
	}

	public struct NNInfoInternal
	{
		public GraphNode node;

		public NNInfoInternal(GraphNode node)
		{
			this.node = node;
		}
	}

	/// <summary>
	/// A node of a graph. Here a node stands for one point; it has no connections to other nodes.
	/// </summary>
	public abstract class GraphNode
	{
		public Int3 position;

		private bool walkable = true;

		public bool Walkable
		{
			get { return walkable; }
			set { walkable = value; }
		}

		public void ClearConnections(bool alsoReverse)
		{
		}
	}

	public class PointNode : GraphNode
	{
		public PointNode(Vector3 position)
		{
			this.position = (Int3)position;
		}
	}

	/// <summary>
	/// A graph of the scene. Every point counts as walkable ground, so the nearest node to a point
	/// stands at that point itself.
	/// </summary>
	public class NavGraph
	{
		public NNInfoInternal GetNearest(Vector3 position, NNConstraint constraint)
		{
			return new NNInfoInternal(new PointNode(position));
		}
	}

	public static class PathUtilities
	{
		/// <summary>
		/// Paths are straight lines here, so any two walkable nodes are connected.
		/// </summary>
		public static bool IsPathPossible(GraphNode node1, GraphNode node2)
		{
			return node1 != null && node2 != null && node1.Walkable && node2.Walkable;
		}
	}

	/// <summary>
	/// Changes the tags of the nodes inside its outline. The graphs here hold no nodes to change, so
	/// applying it is accepted and changes nothing.
	/// </summary>
	public class GraphUpdateScene : MonoBehaviour
	{
		public Vector3[] points = new Vector3[0];

		public bool convex = true;

		public float minBoundsHeight = 1f;

		public bool modifyTag;

		public int setTag;

		public bool applyOnStart = true;

		public void Apply()
		{
		}
	}

	/// <summary>
	/// Cuts a hole in the navmesh. The cut is held and changes nothing.
	/// </summary>
	public class NavmeshCut : MonoBehaviour
	{
		public Vector3 center;

		public Vector2 rectangleSize = new Vector2(1f, 1f);

		public bool useRotationAndScale;

		/// <summary>
		/// Whether the cut must be applied again. A cut changes no graph here, so never.
		/// </summary>
		public virtual bool RequiresUpdate()
		{
			return false;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class AstarEnumFlagAttribute : Attribute
	{
	}
}

/// <summary>
/// The scene's pathfinder. The graphs are set up by the scene, as the inspector would.
/// </summary>
public class AstarPath : MonoBehaviour
{
	public static AstarPath active;

	public Pathfinding.NavGraph[] graphs = new Pathfinding.NavGraph[0];

	protected virtual void Awake()
	{
		active = this;
	}

	protected virtual void OnDestroy()
	{
		if (active == this)
		{
			active = null;
		}
	}
}
