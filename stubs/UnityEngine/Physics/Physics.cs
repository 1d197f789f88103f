// Stand-in for the Unity engine (UnityEngine): physics queries against the active colliders' shapes (no simulation), Rigidbody and the collision types.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }

		public float distance { get; internal set; }

		public Collider collider { get; internal set; }

		// The transform of the rigidbody the collider belongs to, else the collider's own.
		public Transform transform
		{
			get
			{
				if (collider == null)
				{
					return null;
				}
				Rigidbody body = collider.GetComponentInParent<Rigidbody>();
				return body != null ? body.transform : collider.transform;
			}
		}
	}

	// Values held; nothing moves a body here.
	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }

		public bool useGravity { get; set; } = true;

		public void AddForce(Vector3 force)
		{
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
	}

	// The argument of OnCollisionEnter; with no simulation, nothing sends it.
	public class Collision
	{
		public GameObject gameObject { get; internal set; }

		public ContactPoint[] contacts { get; internal set; }
	}

	public static class Physics
	{
		public static bool autoSimulation { get; set; } = true;

		// Stepping the simulation: there is none, so nothing happens.
		public static void Simulate(float step)
		{
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, maxDistance, layerMask);
		}

		// The nearest hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit hit in Hits(origin, direction, maxDistance, layerMask))
			{
				if (!found || hit.distance < hitInfo.distance)
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		// One hit for each collider the ray enters, nearest first.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = Hits(origin, direction, maxDistance, layerMask);
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		static List<RaycastHit> Hits(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			float length = direction.magnitude;
			if (length < 1e-9f || maxDistance < 0f)
			{
				return hits;
			}
			Vector3 dir = direction / length;
			foreach (Collider c in Collider.Active(layerMask))
			{
				float distance;
				if (c.Raycast(origin, dir, maxDistance, out distance))
				{
					RaycastHit hit = new RaycastHit();
					hit.point = origin + dir * distance;
					hit.distance = distance;
					hit.collider = c;
					hits.Add(hit);
				}
			}
			return hits;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Collider.Active(layerMask))
			{
				if (c.OverlapsSphere(position, radius))
				{
					found.Add(c);
				}
			}
			return found.ToArray();
		}

		// Fills results with up to its length of the colliders found and gives their count.
		public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
		{
			int n = 0;
			foreach (Collider c in Collider.Active(layerMask))
			{
				if (n >= results.Length)
				{
					break;
				}
				if (c.OverlapsSphere(position, radius))
				{
					results[n++] = c;
				}
			}
			return n;
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask)
		{
			foreach (Collider c in Collider.Active(layerMask))
			{
				if (c.OverlapsSphere(position, radius))
				{
					return true;
				}
			}
			return false;
		}
	}
}
