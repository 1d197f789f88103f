// Stand-in for the A* Pathfinding Project (Pathfinding, Pathfinding.Util, Pathfinding.RVO): the AIPath and RichAI movement components and the RVO controller.
using System.Collections;
using System.Collections.Generic;
using Pathfinding.RVO;
using Pathfinding.Util;
using UnityEngine;

namespace Pathfinding.Util
{
	/// <summary>
	/// The identity graph transform: movement happens on the XZ plane, height is the elevation.
	/// </summary>
	public class GraphTransform : IMovementPlane
	{
		public static readonly GraphTransform identityTransform = new GraphTransform();

		public Vector2 ToPlane(Vector3 p)
		{
			return new Vector2(p.x, p.z);
		}

		public Vector2 ToPlane(Vector3 p, out float elevation)
		{
			elevation = p.y;
			return new Vector2(p.x, p.z);
		}

		public Vector3 ToWorld(Vector2 p, float elevation = 0f)
		{
			return new Vector3(p.x, elevation, p.y);
		}
	}

	public static class MovementUtilities
	{
		/// <summary>
		/// Limits a velocity to maxSpeed times the slowdown factor (at most 1). When
		/// slowWhenNotFacingTarget is set, the limit also shrinks as the velocity turns away from
		/// forward: full speed straight ahead, half sideways, a fifth at the least.
		/// </summary>
		public static Vector2 ClampVelocity(Vector2 velocity, float maxSpeed, float slowdownFactor, bool slowWhenNotFacingTarget, Vector2 forward)
		{
			float limit = maxSpeed * Mathf.Min(slowdownFactor, 1f);
			if (slowWhenNotFacingTarget && forward != Vector2.zero && velocity != Vector2.zero)
			{
				float dot = Vector2.Dot(velocity.normalized, forward.normalized);
				limit *= Mathf.Clamp((dot + 1f) * 0.5f, 0.2f, 1f);
			}
			return Vector2.ClampMagnitude(velocity, limit);
		}
	}

	/// <summary>
	/// A point that walks along a path (a list of corners): the segment it is on and how far along.
	/// </summary>
	public class PathInterpolator
	{
		private List<Vector3> path;

		private int segment;

		private float t;

		public bool valid
		{
			get { return path != null && path.Count > 0; }
		}

		public Vector3 position
		{
			get { return path.Count == 1 ? path[0] : Vector3.Lerp(path[segment], path[segment + 1], t); }
		}

		public float remainingDistance
		{
			get
			{
				if (path.Count < 2)
				{
					return 0f;
				}
				float d = (1f - t) * Vector3.Distance(path[segment], path[segment + 1]);
				for (int i = segment + 1; i < path.Count - 1; i++)
				{
					d += Vector3.Distance(path[i], path[i + 1]);
				}
				return d;
			}
		}

		public void SetPath(List<Vector3> path)
		{
			this.path = path;
			segment = 0;
			t = 0f;
		}

		/// <summary>
		/// Moves to the point of the path closest to the given point, searching the segments ahead
		/// and, if allowed, behind.
		/// </summary>
		public void MoveToLocallyClosestPoint(Vector3 point, bool allowForwards, bool allowBackwards)
		{
			if (path.Count < 2)
			{
				return;
			}
			int first = allowBackwards ? 0 : segment;
			int last = allowForwards ? path.Count - 2 : segment;
			float best = float.PositiveInfinity;
			for (int i = first; i <= last; i++)
			{
				Vector3 a = path[i];
				Vector3 ab = path[i + 1] - a;
				float along = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(point - a, ab) / ab.sqrMagnitude) : 0f;
				if (i == segment && !allowBackwards)
				{
					along = Mathf.Max(along, t);
				}
				float dist = (a + ab * along - point).sqrMagnitude;
				if (dist <= best)
				{
					best = dist;
					segment = i;
					t = along;
				}
			}
		}

		/// <summary>
		/// Moves ahead along the path to where it leaves the circle around the given point (on the
		/// movement plane), or to the end of the path if it stays inside. It stays where it is if it
		/// is already outside the circle.
		/// </summary>
		public void MoveToCircleIntersection2D(Vector3 circleCenter3D, float radius, IMovementPlane transform)
		{
			if (path.Count < 2)
			{
				return;
			}
			Vector2 c = transform.ToPlane(circleCenter3D);
			for (int i = segment; i < path.Count - 1; i++)
			{
				float from = i == segment ? t : 0f;
				Vector2 a = transform.ToPlane(Vector3.Lerp(path[i], path[i + 1], from));
				Vector2 b = transform.ToPlane(path[i + 1]);
				if ((b - c).sqrMagnitude < radius * radius)
				{
					continue;
				}
				// Solve |a + s(b - a) - c| = radius for the larger root s in [0, 1].
				Vector2 d = b - a;
				Vector2 f = a - c;
				float qa = Vector2.Dot(d, d);
				float qb = 2f * Vector2.Dot(f, d);
				float qc = Vector2.Dot(f, f) - radius * radius;
				float s = 0f;
				float disc = qb * qb - 4f * qa * qc;
				if (qc < 0f && qa > 0f && disc >= 0f)
				{
					s = Mathf.Clamp01((-qb + Mathf.Sqrt(disc)) / (2f * qa));
				}
				segment = i;
				t = from + s * (1f - from);
				return;
			}
			segment = path.Count - 2;
			t = 1f;
		}
	}
}

namespace Pathfinding.RVO
{
	[System.Flags]
	public enum RVOLayer
	{
		DefaultAgent = 1
	}

	/// <summary>
	/// Local avoidance for one agent. No avoidance is simulated here: the controller holds its
	/// settings, and the velocities it is given are accepted.
	/// </summary>
	public class RVOController : MonoBehaviour
	{
		public float radius = 0.5f;

		public bool locked;

		public RVOLayer layer = RVOLayer.DefaultAgent;

		public RVOLayer collidesWith = (RVOLayer)(-1);

		public void Move(Vector3 vel)
		{
		}

		public void SetTarget(Vector3 pos, float speed, float maxSpeed)
		{
		}
	}
}

namespace Pathfinding
{
	/// <summary>
	/// Follows a path to its target. Paths are searched again every repathRate seconds while
	/// searching is on; the object moves on the player loop at speed along the XZ plane, keeps its
	/// height (no gravity is simulated), turns at rotationSpeed degrees a second and stops within
	/// endReachedDistance of the end of the path, where OnTargetReached is called once per path.
	/// </summary>
	[RequireComponent(typeof(Seeker))]
	public class AIPath : MonoBehaviour
	{
		public float repathRate = 0.5f;

		public Transform target;

		public bool canSearch = true;

		public bool canMove = true;

		public float speed = 3f;

		public float rotationSpeed = 360f;

		public float slowdownDistance = 0.6f;

		public float pickNextWaypointDist = 2f;

		public float endReachedDistance = 0.2f;

		public bool rotationIn2D;

		public Vector3 velocity { get; protected set; }

		public bool TargetReached { get; protected set; }

		protected Path path;

		protected Seeker seeker;

		protected Transform tr;

		protected RVOController rvoController;

		protected PathInterpolator interpolator = new PathInterpolator();

		protected IMovementPlane movementPlane = GraphTransform.identityTransform;

		protected Vector2 velocity2D;

		protected float verticalVelocity;

		protected Vector3 targetPoint;

		protected float lastRepath = float.NegativeInfinity;

		protected bool canSearchAgain = true;

		private bool startHasRun;

		protected virtual void Awake()
		{
			tr = transform;
			seeker = GetComponent<Seeker>();
			seeker.pathCallback += OnPathComplete;
			rvoController = GetComponent<RVOController>();
		}

		protected virtual void Start()
		{
			startHasRun = true;
			OnEnable();
		}

		protected virtual void OnEnable()
		{
			// The search loop starts from Start the first time, so the scene is set up by then.
			if (startHasRun)
			{
				lastRepath = float.NegativeInfinity;
				StartCoroutine(RepeatTrySearchPath());
			}
		}

		protected virtual void OnDisable()
		{
			StopAllCoroutines();
			seeker.CancelCurrentPathRequest();
			canSearchAgain = true;
			velocity2D = Vector2.zero;
			velocity = Vector3.zero;
		}

		protected virtual IEnumerator RepeatTrySearchPath()
		{
			while (true)
			{
				yield return new WaitForSeconds(TrySearchPath());
			}
		}

		/// <summary>
		/// Searches if the last search is repathRate seconds old and its path has come back; returns
		/// the seconds to wait before trying again.
		/// </summary>
		public virtual float TrySearchPath()
		{
			float sinceLast = Time.time - lastRepath;
			if (sinceLast >= repathRate && canSearchAgain && canSearch && target != null)
			{
				SearchPath();
				return repathRate;
			}
			return Mathf.Max(0f, repathRate - sinceLast);
		}

		public virtual void SearchPath()
		{
			if (target == null)
			{
				throw new System.InvalidOperationException("Target is null");
			}
			lastRepath = Time.time;
			canSearchAgain = false;
			seeker.StartPath(GetFeetPosition(), target.position, null, -1);
		}

		public virtual Vector3 GetFeetPosition()
		{
			return tr.position;
		}

		protected virtual void OnPathComplete(Path p)
		{
			canSearchAgain = true;
			if (p.error)
			{
				return;
			}
			path = p;
			interpolator.SetPath(p.vectorPath);
			TargetReached = false;
		}

		public virtual void OnTargetReached()
		{
		}

		protected virtual void Update()
		{
			MovementUpdate(Time.deltaTime);
		}

		protected virtual void FixedUpdate()
		{
		}

		protected virtual void MovementUpdate(float deltaTime)
		{
			if (path == null || !canMove || !interpolator.valid)
			{
				velocity2D = Vector2.zero;
				return;
			}
			Vector3 currentPosition = tr.position;
			interpolator.MoveToLocallyClosestPoint(currentPosition, true, false);
			interpolator.MoveToCircleIntersection2D(currentPosition, pickNextWaypointDist, movementPlane);
			targetPoint = interpolator.position;
			Vector2 dir = movementPlane.ToPlane(targetPoint - currentPosition);
			float remaining = dir.magnitude + interpolator.remainingDistance;
			if (remaining <= endReachedDistance)
			{
				velocity2D = Vector2.zero;
				velocity = Vector3.zero;
				if (!TargetReached)
				{
					TargetReached = true;
					OnTargetReached();
				}
				return;
			}
			float slowdown = slowdownDistance > 0f ? remaining / slowdownDistance : 1f;
			velocity2D = MovementUtilities.ClampVelocity(dir.normalized * speed, speed, slowdown, false, Vector2.zero);
			ApplyGravity(deltaTime);
			RotateTowards(velocity2D, rotationSpeed * deltaTime);
			Vector2 delta = CalculateDeltaToMoveThisFrame(movementPlane.ToPlane(currentPosition), remaining, deltaTime);
			Move(currentPosition, movementPlane.ToWorld(delta, verticalVelocity * deltaTime));
			velocity = movementPlane.ToWorld(velocity2D, verticalVelocity);
		}

		/// <summary>
		/// No gravity is simulated: the vertical velocity stays 0.
		/// </summary>
		protected void ApplyGravity(float deltaTime)
		{
			verticalVelocity = 0f;
		}

		/// <summary>
		/// Turns about the up axis toward the direction on the plane, by at most maxDegrees.
		/// </summary>
		protected void RotateTowards(Vector2 direction, float maxDegrees)
		{
			if (direction == Vector2.zero)
			{
				return;
			}
			Quaternion look = Quaternion.LookRotation(movementPlane.ToWorld(direction, 0f), Vector3.up);
			tr.rotation = Quaternion.RotateTowards(tr.rotation, look, maxDegrees);
		}

		/// <summary>
		/// This frame's step at the current velocity, never past the end of the path.
		/// </summary>
		protected Vector2 CalculateDeltaToMoveThisFrame(Vector2 position, float distanceToEndOfPath, float deltaTime)
		{
			return Vector2.ClampMagnitude(velocity2D * deltaTime, distanceToEndOfPath);
		}

		protected void Move(Vector3 position3D, Vector3 deltaPosition)
		{
			tr.position = position3D + deltaPosition;
		}
	}

	/// <summary>
	/// Follows a path to its target. Paths are searched again every RepathRate seconds; the object
	/// moves on the player loop straight toward the end of its path at maxSpeed, turns at
	/// rotationSpeed degrees a second, and stops within endReachedDistance (on the XZ plane), where
	/// OnTargetReached is called once per path.
	/// </summary>
	[RequireComponent(typeof(Seeker))]
	public class RichAI : MonoBehaviour
	{
		private const float RepathRate = 0.5f;

		public Transform target;

		public float maxSpeed = 1f;

		public float rotationSpeed = 360f;

		public float endReachedDistance = 0.01f;

		protected Seeker seeker;

		protected Transform tr;

		protected bool waitingForPathCalc;

		private Path path;

		private bool reachedCalled;

		private float lastRepath = float.NegativeInfinity;

		protected virtual void Awake()
		{
			tr = transform;
			seeker = GetComponent<Seeker>();
		}

		protected virtual void OnEnable()
		{
			lastRepath = float.NegativeInfinity;
		}

		protected virtual void OnDisable()
		{
			seeker.CancelCurrentPathRequest();
			waitingForPathCalc = false;
		}

		public virtual void UpdatePath()
		{
			lastRepath = Time.time;
			waitingForPathCalc = true;
			seeker.StartPath(tr.position, target.position, OnPathComplete, -1);
		}

		private void OnPathComplete(Path p)
		{
			waitingForPathCalc = false;
			if (p.error)
			{
				return;
			}
			path = p;
			reachedCalled = false;
		}

		protected virtual void OnTargetReached()
		{
		}

		protected virtual void Update()
		{
			if (target != null && !waitingForPathCalc && Time.time - lastRepath >= RepathRate)
			{
				UpdatePath();
			}
			if (path == null || path.vectorPath.Count == 0)
			{
				return;
			}
			Vector3 position = tr.position;
			Vector3 toEnd = path.vectorPath[path.vectorPath.Count - 1] - position;
			Vector3 flat = new Vector3(toEnd.x, 0f, toEnd.z);
			if (flat.magnitude <= endReachedDistance)
			{
				if (!reachedCalled)
				{
					reachedCalled = true;
					OnTargetReached();
				}
				return;
			}
			tr.rotation = Quaternion.RotateTowards(tr.rotation, Quaternion.LookRotation(flat, Vector3.up), rotationSpeed * Time.deltaTime);
			tr.position = position + Vector3.ClampMagnitude(toEnd.normalized * maxSpeed * Time.deltaTime, toEnd.magnitude);
		}
	}
}
