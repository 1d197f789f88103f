// Stand-in for the A* Pathfinding Project (Pathfinding): path requests and the Seeker that hands finished paths to their callbacks.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public abstract class Path
	{
		public bool error;

		public List<Vector3> vectorPath = new List<Vector3>();

		internal OnPathDelegate callback;

		internal abstract void Calculate();
	}

	/// <summary>
	/// A path from one point to another. Here it is the straight line between them: the nearest node
	/// to a point is the point itself, so the path starts and ends where it was asked to.
	/// </summary>
	public class ABPath : Path
	{
		public Vector3 originalEndPoint;

		public Vector3 endPoint;

		private Vector3 start;

		internal ABPath(Vector3 start, Vector3 end, OnPathDelegate callback)
		{
			this.start = start;
			originalEndPoint = end;
			this.callback = callback;
		}

		internal override void Calculate()
		{
			endPoint = originalEndPoint;
			vectorPath.Clear();
			vectorPath.Add(start);
			vectorPath.Add(endPoint);
		}
	}
}

/// <summary>
/// Takes path requests for its object. A request is calculated on the next frame of the player
/// loop, as a real search finishes later, and then handed to the callback given with it and to
/// pathCallback. A new request replaces one that is still pending.
/// </summary>
public class Seeker : MonoBehaviour
{
	public int[] tagPenalties = new int[32];

	public Pathfinding.OnPathDelegate pathCallback;

	private Pathfinding.Path pending;

	private int pendingFrame;

	public Pathfinding.Path StartPath(Vector3 start, Vector3 end, Pathfinding.OnPathDelegate callback, int graphMask)
	{
		pending = new Pathfinding.ABPath(start, end, callback);
		pendingFrame = Time.frameCount;
		return pending;
	}

	public void CancelCurrentPathRequest()
	{
		pending = null;
	}

	protected virtual void Update()
	{
		if (pending == null || Time.frameCount <= pendingFrame)
		{
			return;
		}
		Pathfinding.Path p = pending;
		pending = null;
		p.Calculate();
		if (p.callback != null)
		{
			p.callback(p);
		}
		if (pathCallback != null)
		{
			pathCallback(p);
		}
	}
}
