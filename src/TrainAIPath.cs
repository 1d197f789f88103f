using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

/// <summary>
/// Moves its object along a path to target the way a rail vehicle runs: it always drives along its
/// own facing (against it when reversing), turns toward the next waypoint, and slows down while it
/// faces away from it. A new path is asked for every repathRate seconds; OnTargetReached is called
/// once when the end of a path is reached.
/// </summary>
[RequireComponent(typeof(Seeker))]
public class TrainAIPath : MonoBehaviour
{
	public float repathRate = 0.5f;

	public Transform target;

	public float speed = 3f;

	/// <summary>
	/// How fast the vehicle turns toward the waypoint; 5 closes about a twelfth of the angle per
	/// frame at 60 frames a second.
	/// </summary>
	public float turningSpeed = 5f;

	/// <summary>
	/// Within this distance of the end the speed drops in proportion, e.g. to half at half of it.
	/// </summary>
	public float slowdownDistance = 0.6f;

	public float pickNextWaypointDist = 2f;

	public float endReachedDistance = 0.2f;

	/// <summary>
	/// Share of the speed kept while facing away from the waypoint, so that the vehicle still moves
	/// as it turns.
	/// </summary>
	public float minMoveScale = 0.05f;

	protected Seeker seeker;

	protected Transform tr;

	protected Path path;

	protected int currentWaypointIndex;

	protected bool targetReached;

	/// <summary>
	/// Flat direction to the current waypoint, set by CalculateVelocity; Update turns toward it.
	/// </summary>
	protected Vector3 targetDirection;

	protected float lastRepath = float.NegativeInfinity;

	protected bool canSearchAgain = true;

	protected virtual void Awake()
	{
		tr = transform;
		seeker = GetComponent<Seeker>();
		if (seeker == null)
		{
			seeker = gameObject.AddComponent<Seeker>();
		}
	}

	protected virtual void Start()
	{
		TrySearchPath();
	}

	public virtual void Update()
	{
		TrySearchPath();
		Vector3 velocity = CalculateVelocity(tr.position);
		RotateTowards(targetDirection);
		tr.position += velocity * Time.deltaTime;
	}

	/// <summary>
	/// Asks for a path when the last one is repathRate seconds old and has come back.
	/// </summary>
	protected void TrySearchPath()
	{
		if (canSearchAgain && target != null && Time.time - lastRepath >= repathRate)
		{
			SearchPath();
		}
	}

	public virtual void SearchPath()
	{
		if (target == null)
		{
			return;
		}
		lastRepath = Time.time;
		canSearchAgain = false;
		seeker.StartPath(tr.position, target.position, OnPathComplete, -1);
	}

	protected virtual void OnPathComplete(Path p)
	{
		canSearchAgain = true;
		if (p.error)
		{
			return;
		}
		path = p;
		// The first point is where the search started, so the first waypoint to drive to is the
		// next one.
		currentWaypointIndex = 1;
		targetReached = false;
	}

	public virtual void OnTargetReached()
	{
	}

	/// <summary>
	/// The velocity for this frame, along the facing (or against it with reverse). Zero without a
	/// path and at the end of it, where OnTargetReached is called the first time.
	/// </summary>
	protected virtual Vector3 CalculateVelocity(Vector3 currentPosition, bool reverse = false)
	{
		if (path == null || path.vectorPath.Count == 0)
		{
			return Vector3.zero;
		}
		List<Vector3> vPath = path.vectorPath;
		if (currentWaypointIndex >= vPath.Count)
		{
			currentWaypointIndex = vPath.Count - 1;
		}
		// Waypoints closer than pickNextWaypointDist are passed; the last one is the end.
		while (currentWaypointIndex < vPath.Count - 1 && FlatDistance(vPath[currentWaypointIndex], currentPosition) < pickNextWaypointDist)
		{
			currentWaypointIndex++;
		}
		Vector3 dir = vPath[currentWaypointIndex] - currentPosition;
		dir.y = 0f;
		targetDirection = dir;
		float targetDist = dir.magnitude;
		bool lastWaypoint = currentWaypointIndex == vPath.Count - 1;
		if (lastWaypoint && targetDist <= endReachedDistance)
		{
			if (!targetReached)
			{
				targetReached = true;
				OnTargetReached();
			}
			return Vector3.zero;
		}
		Vector3 forward = reverse ? -tr.forward : tr.forward;
		float sp = speed * Mathf.Max(Vector3.Dot(dir / targetDist, forward), minMoveScale);
		if (lastWaypoint && slowdownDistance > 0f)
		{
			sp *= Mathf.Clamp01(targetDist / slowdownDistance);
		}
		// Never past the waypoint in one frame.
		if (Time.deltaTime > 0f)
		{
			sp = Mathf.Min(sp, targetDist / Time.deltaTime);
		}
		return forward * sp;
	}

	/// <summary>
	/// Turns about the up axis toward dir, a share of turningSpeed * deltaTime of the angle per
	/// frame.
	/// </summary>
	protected virtual void RotateTowards(Vector3 dir)
	{
		if (dir == Vector3.zero)
		{
			return;
		}
		Quaternion rot = Quaternion.Slerp(tr.rotation, Quaternion.LookRotation(dir), turningSpeed * Time.deltaTime);
		tr.rotation = Quaternion.Euler(0f, rot.eulerAngles.y, 0f);
	}

	static float FlatDistance(Vector3 a, Vector3 b)
	{
		a.y = 0f;
		b.y = 0f;
		return Vector3.Distance(a, b);
	}
}
