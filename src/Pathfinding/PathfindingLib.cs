/*
 * Declares the types shared by the pathfinding code: enums for settings and path states,
 * interfaces for graphs, path modifiers and traversal rules to implement, callback delegates, and
 * plain data structs for lines and voxel meshes. Nothing here runs; behaviour comes from the
 * implementers and callers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public enum ColliderType
	{
		Sphere = 0,
		Capsule = 1,
		Ray = 2
	}

	public enum GraphDebugMode
	{
		Areas = 0,
		G = 1,
		H = 2,
		F = 3,
		Penalty = 4,
		Connections = 5,
		Tags = 6
	}

	public enum GraphUpdateThreading
	{
		UnityThread = 0,
		SeparateThread = 1,
		UnityInit = 2,
		UnityPost = 4,
		/// <summary>
		/// Equals SeparateThread | UnityInit (1 | 2 = 3), so the values behave as bits even though
		/// no Flags attribute is set.
		/// </summary>
		SeparateAndUnityInit = 3
	}

	public enum Heuristic
	{
		Manhattan = 0,
		DiagonalManhattan = 1,
		Euclidean = 2,
		None = 3
	}

	public enum HeuristicOptimizationMode
	{
		None = 0,
		Random = 1,
		RandomSpreadOut = 2,
		Custom = 3
	}

	public interface INavmesh
	{
		void GetNodes(Action<GraphNode> del);
	}

	public interface IPathModifier
	{
		int Order { get; }

		void Apply(Path p);

		void PreProcess(Path p);
	}

	public interface IRaycastableGraph
	{
		bool Linecast(Vector3 start, Vector3 end);

		bool Linecast(Vector3 start, Vector3 end, GraphNode hint);

		bool Linecast(Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit);

		/// <summary>
		/// Each overload adds one parameter to the previous one: a GraphNode hint, then an out
		/// GraphHitInfo, then a List&lt;GraphNode&gt; trace.
		/// </summary>
		bool Linecast(Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit, List<GraphNode> trace);
	}

	public interface ITransformedGraph
	{
		Pathfinding.Util.GraphTransform transform { get; }
	}

	public interface ITraversalProvider
	{
		bool CanTraverse(Path path, GraphNode node);

		uint GetTraversalCost(Path path, GraphNode node);
	}

	public interface IWorkItemContext
	{
		void QueueFloodFill();

		void EnsureValidFloodFill();
	}

	public enum NumNeighbours
	{
		/// <summary>
		/// The numbers are identifiers, not neighbour counts: Four is 0, Eight is 1 and Six is 2.
		/// </summary>
		Four = 0,
		Eight = 1,
		Six = 2
	}

	public delegate void OnGraphDelegate(NavGraph graph);

	public delegate void OnPathDelegate(Path p);

	public delegate void OnScanDelegate(AstarPath script);

	public delegate void OnScanStatus(Progress progress);

	public enum PathCompleteState
	{
		NotCalculated = 0,
		Error = 1,
		Complete = 2,
		Partial = 3
	}

	public enum PathLog
	{
		None = 0,
		Normal = 1,
		Heavy = 2,
		InGame = 3,
		OnlyErrors = 4
	}

	public enum PathState
	{
		/// <summary>
		/// Numbered 0 to 4 in declaration order, so the default value is Created.
		/// </summary>
		Created = 0,
		PathQueue = 1,
		Processing = 2,
		ReturnQueue = 3,
		Returned = 4
	}

	public enum RayDirection
	{
		Up = 0,
		Down = 1,
		Both = 2
	}
}

namespace Pathfinding.RVO
{
	/// <summary>
	/// Holds a point and a direction as two Vector2 values and is copied on assignment.
	/// </summary>
	public struct Line
	{
		public Vector2 point;

		public Vector2 dir;
	}

	public enum MovementPlane
	{
		XZ = 0,
		XY = 1
	}
}

namespace Pathfinding.Util
{
	public interface IAstarPooledObject
	{
		void OnEnterPool();
	}

	public interface IMovementPlane
	{
		Vector2 ToPlane(Vector3 p);

		Vector2 ToPlane(Vector3 p, out float elevation);

		Vector3 ToWorld(Vector2 p, float elevation = 0f);
	}

	public interface ITransform
	{
		Vector3 Transform(Vector3 position);

		Vector3 InverseTransform(Vector3 position);
	}
}

namespace Pathfinding.Voxels
{
	/// <summary>
	/// The int array fields are references, so copying the struct shares them. nverts is a separate
	/// count that the struct does not tie to the arrays' lengths.
	/// </summary>
	public struct VoxelContour
	{
		public int nverts;

		public int[] verts;

		public int[] rverts;

		public int reg;

		public int area;
	}

	public struct VoxelMesh
	{
		public Int3[] verts;

		public int[] tris;

		public int[] areas;
	}
}
