// Stand-in for the Unity engine (UnityEngine): colliders, each with its real shape in world space for the physics queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		static readonly List<Collider> s_All = new List<Collider>();
		static readonly List<Collider> s_Found = new List<Collider>();

		public Collider()
		{
			s_All.Add(this);
		}

		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }

		// The world-space box around the shape.
		public Bounds bounds
		{
			get { return WorldBounds(); }
		}

		internal virtual Bounds WorldBounds()
		{
			return new Bounds(transform.position, Vector3.zero);
		}

		// The distance along a unit direction to where the ray enters the shape. A ray that starts
		// inside the shape does not hit it, as in Unity.
		internal virtual bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
		{
			distance = 0f;
			return false;
		}

		internal virtual bool OverlapsSphere(Vector3 center, float radius)
		{
			return false;
		}

		// The enabled colliders on active objects whose layer is in the mask. The list is reused.
		internal static List<Collider> Active(int layerMask)
		{
			s_Found.Clear();
			int kept = 0;
			for (int i = 0; i < s_All.Count; i++)
			{
				Collider c = s_All[i];
				if (c.m_Destroyed)
				{
					continue;
				}
				s_All[kept++] = c;
				GameObject go = c.m_GameObject;
				if (go != null && c.enabled && (layerMask & (1 << go.layer)) != 0 && go.activeInHierarchy)
				{
					s_Found.Add(c);
				}
			}
			s_All.RemoveRange(kept, s_All.Count - kept);
			return s_Found;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = Vector3.one;

		internal override Bounds WorldBounds()
		{
			return Geometry.WorldBounds(transform, center, size);
		}

		internal override bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
		{
			return Geometry.RaycastBox(transform, center, size, origin, direction, maxDistance, out distance);
		}

		internal override bool OverlapsSphere(Vector3 point, float radius)
		{
			return Geometry.BoxOverlapsSphere(transform, center, size, point, radius);
		}
	}

	// Centred on its object.
	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;

		float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal override Bounds WorldBounds()
		{
			return new Bounds(transform.position, Vector3.one * (2f * WorldRadius));
		}

		internal override bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
		{
			return Geometry.RaycastSphere(transform.position, WorldRadius, origin, direction, maxDistance, out distance);
		}

		internal override bool OverlapsSphere(Vector3 point, float r)
		{
			float reach = WorldRadius + r;
			return (point - transform.position).sqrMagnitude <= reach * reach;
		}
	}

	// Unity's default shape: 2 high along the object's y axis, centred on it.
	public class CapsuleCollider : Collider
	{
		public float radius { get; set; } = 0.5f;

		// The segment between the centres of the two end spheres, and their radius, in world space.
		void WorldShape(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = transform.lossyScale;
			r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
			float half = Math.Max(Math.Abs(s.y) - r, 0f);
			Vector3 axis = transform.up;
			Vector3 c = transform.position;
			a = c - axis * half;
			b = c + axis * half;
		}

		internal override Bounds WorldBounds()
		{
			Vector3 a, b;
			float r;
			WorldShape(out a, out b, out r);
			Bounds bounds = new Bounds();
			bounds.SetMinMax(new Vector3(Math.Min(a.x, b.x) - r, Math.Min(a.y, b.y) - r, Math.Min(a.z, b.z) - r),
				new Vector3(Math.Max(a.x, b.x) + r, Math.Max(a.y, b.y) + r, Math.Max(a.z, b.z) + r));
			return bounds;
		}

		internal override bool Raycast(Vector3 origin, Vector3 dir, float maxDistance, out float distance)
		{
			Vector3 a, b;
			float r;
			WorldShape(out a, out b, out r);
			return Geometry.RaycastCapsule(a, b, r, origin, dir, maxDistance, out distance);
		}

		internal override bool OverlapsSphere(Vector3 point, float r)
		{
			Vector3 a, b;
			float cr;
			WorldShape(out a, out b, out cr);
			float reach = cr + r;
			return (point - Geometry.ClosestOnSegment(a, b, point)).sqrMagnitude <= reach * reach;
		}
	}

	// Tested by the box of its mesh's bounds.
	public class MeshCollider : Collider
	{
		Mesh m_Mesh;

		// Unset, it is the mesh of the object's MeshFilter, as Unity gives a new MeshCollider.
		public Mesh sharedMesh
		{
			get
			{
				if (m_Mesh == null)
				{
					MeshFilter f = GetComponent<MeshFilter>();
					return f != null ? f.sharedMesh : null;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}

		public bool convex { get; set; }

		internal override Bounds WorldBounds()
		{
			Mesh m = sharedMesh;
			return m != null ? Geometry.WorldBounds(transform, m.bounds.center, m.bounds.size) : base.WorldBounds();
		}

		internal override bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
		{
			Mesh m = sharedMesh;
			if (m == null)
			{
				return base.Raycast(origin, direction, maxDistance, out distance);
			}
			return Geometry.RaycastBox(transform, m.bounds.center, m.bounds.size, origin, direction, maxDistance, out distance);
		}

		internal override bool OverlapsSphere(Vector3 point, float radius)
		{
			Mesh m = sharedMesh;
			return m != null && Geometry.BoxOverlapsSphere(transform, m.bounds.center, m.bounds.size, point, radius);
		}
	}

	// The terrain's height field, from its position over its size; rotation and scale do not
	// apply to terrains.
	public class TerrainCollider : Collider
	{
		TerrainData m_Data;

		// Unset, it is the data of the Terrain on the same object.
		public TerrainData terrainData
		{
			get
			{
				if (m_Data == null)
				{
					Terrain t = GetComponent<Terrain>();
					return t != null ? t.terrainData : null;
				}
				return m_Data;
			}
			set { m_Data = value; }
		}

		// The surface height in world space at a world x and z.
		float SurfaceY(TerrainData data, Vector3 p)
		{
			Vector3 origin = transform.position;
			return origin.y + data.HeightAt(p - origin);
		}

		internal override Bounds WorldBounds()
		{
			TerrainData data = terrainData;
			if (data == null)
			{
				return base.WorldBounds();
			}
			Bounds b = new Bounds();
			b.SetMinMax(transform.position, transform.position + data.size);
			return b;
		}

		internal override bool Raycast(Vector3 origin, Vector3 dir, float maxDistance, out float distance)
		{
			distance = 0f;
			TerrainData data = terrainData;
			if (data == null)
			{
				return false;
			}
			// The part of the ray inside the terrain's box.
			Bounds box = WorldBounds();
			float t0, t1;
			if (!Geometry.Slab(origin, dir, box.min, box.max, out t0, out t1))
			{
				return false;
			}
			t0 = Math.Max(t0, 0f);
			t1 = Math.Min(t1, maxDistance);
			if (t0 > t1)
			{
				return false;
			}
			// A ray that starts under the surface is inside the terrain.
			Vector3 p = origin + dir * t0;
			if (p.y - SurfaceY(data, p) < 0f)
			{
				return false;
			}
			// March in steps of half a heightmap cell to the first point under the surface, then
			// halve the step between the last point above and it.
			Vector3 size = data.size;
			float step = Math.Max(0.5f * Math.Min(size.x, size.z) / (data.heightmapResolution - 1), 1e-3f);
			float above = t0;
			for (float t = t0; ; t = Math.Min(t + step, t1))
			{
				p = origin + dir * t;
				if (p.y - SurfaceY(data, p) <= 0f)
				{
					float below = t;
					for (int n = 0; n < 24; n++)
					{
						float mid = (above + below) * 0.5f;
						Vector3 q = origin + dir * mid;
						if (q.y - SurfaceY(data, q) > 0f)
						{
							above = mid;
						}
						else
						{
							below = mid;
						}
					}
					distance = below;
					return true;
				}
				above = t;
				if (t >= t1)
				{
					return false;
				}
			}
		}

		// True where any point of the surface within the radius lies at or above the sphere's
		// lower surface; tested on a grid of 9 by 9 points over the sphere's footprint.
		internal override bool OverlapsSphere(Vector3 point, float radius)
		{
			TerrainData data = terrainData;
			if (data == null)
			{
				return false;
			}
			Bounds box = WorldBounds();
			if (point.x < box.min.x - radius || point.x > box.max.x + radius || point.z < box.min.z - radius || point.z > box.max.z + radius)
			{
				return false;
			}
			for (int i = -4; i <= 4; i++)
			{
				for (int j = -4; j <= 4; j++)
				{
					float x = point.x + radius * i / 4f, z = point.z + radius * j / 4f;
					float d2 = (x - point.x) * (x - point.x) + (z - point.z) * (z - point.z);
					if (d2 > radius * radius || x < box.min.x || x > box.max.x || z < box.min.z || z > box.max.z)
					{
						continue;
					}
					Vector3 q = new Vector3(x, 0f, z);
					if (point.y - (float)Math.Sqrt(radius * radius - d2) <= SurfaceY(data, q))
					{
						return true;
					}
				}
			}
			return false;
		}
	}

	// Shape tests shared by the colliders and the renderers.
	internal static class Geometry
	{
		// The world-space box around a box given in a transform's local space.
		internal static Bounds WorldBounds(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 h = size * 0.5f;
			Bounds b = new Bounds(t.TransformPoint(center - h), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z);
				b.Encapsulate(t.TransformPoint(center + corner));
			}
			return b;
		}

		// A box given in a transform's local space as the box's own frame: its world centre,
		// rotation and half sizes.
		static void BoxFrame(Transform t, Vector3 center, Vector3 size, out Vector3 c, out Quaternion inverse, out Vector3 half)
		{
			Vector3 s = t.lossyScale;
			c = t.TransformPoint(center);
			inverse = Quaternion.Inverse(t.rotation);
			half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
		}

		// Where a ray's line enters and leaves an axis-aligned box (tmin and tmax along dir, either
		// may be behind the origin); false if a direction parallel to an axis misses the box.
		internal static bool Slab(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, out float tmin, out float tmax)
		{
			tmin = float.NegativeInfinity;
			tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dir[i]) < 1e-9f)
				{
					if (origin[i] < min[i] || origin[i] > max[i])
					{
						return false;
					}
					continue;
				}
				float a = (min[i] - origin[i]) / dir[i], b = (max[i] - origin[i]) / dir[i];
				tmin = Math.Max(tmin, Math.Min(a, b));
				tmax = Math.Min(tmax, Math.Max(a, b));
			}
			return true;
		}

		internal static bool RaycastBox(Transform t, Vector3 center, Vector3 size, Vector3 origin, Vector3 dir, float maxDistance, out float distance)
		{
			Vector3 c, half;
			Quaternion inverse;
			BoxFrame(t, center, size, out c, out inverse, out half);
			float tmax;
			return Slab(inverse * (origin - c), inverse * dir, -half, half, out distance, out tmax) && distance <= tmax && distance >= 0f && distance <= maxDistance;
		}

		internal static bool BoxOverlapsSphere(Transform t, Vector3 center, Vector3 size, Vector3 point, float radius)
		{
			Vector3 c, half;
			Quaternion inverse;
			BoxFrame(t, center, size, out c, out inverse, out half);
			Vector3 p = inverse * (point - c);
			Vector3 q = new Vector3(Math.Max(-half.x, Math.Min(half.x, p.x)), Math.Max(-half.y, Math.Min(half.y, p.y)), Math.Max(-half.z, Math.Min(half.z, p.z)));
			return (p - q).sqrMagnitude <= radius * radius;
		}

		internal static bool RaycastSphere(Vector3 c, float r, Vector3 origin, Vector3 dir, float maxDistance, out float distance)
		{
			distance = 0f;
			Vector3 m = origin - c;
			float b = Vector3.Dot(m, dir), k = m.sqrMagnitude - r * r;
			if (k <= 0f || b > 0f)
			{
				return false;
			}
			float disc = b * b - k;
			if (disc < 0f)
			{
				return false;
			}
			float t = -b - (float)Math.Sqrt(disc);
			if (t > maxDistance)
			{
				return false;
			}
			distance = t;
			return true;
		}

		internal static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float len2 = ab.sqrMagnitude;
			if (len2 < 1e-12f)
			{
				return a;
			}
			float t = Math.Max(0f, Math.Min(1f, Vector3.Dot(p - a, ab) / len2));
			return a + ab * t;
		}

		// The side of the cylinder between a and b, then the spheres at both ends.
		internal static bool RaycastCapsule(Vector3 a, Vector3 b, float r, Vector3 origin, Vector3 dir, float maxDistance, out float distance)
		{
			distance = 0f;
			if ((origin - ClosestOnSegment(a, b, origin)).sqrMagnitude <= r * r)
			{
				return false;
			}
			bool hit = false;
			float best = maxDistance;
			Vector3 ba = b - a, oa = origin - a;
			float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, dir), baoa = Vector3.Dot(ba, oa);
			float qa = baba - bard * bard;
			float qb = baba * Vector3.Dot(oa, dir) - baoa * bard;
			float qc = baba * oa.sqrMagnitude - baoa * baoa - r * r * baba;
			float h = qb * qb - qa * qc;
			if (qa > 1e-9f && h >= 0f)
			{
				float t = (-qb - (float)Math.Sqrt(h)) / qa;
				float y = baoa + t * bard;
				if (t >= 0f && t <= best && y > 0f && y < baba)
				{
					hit = true;
					best = t;
				}
			}
			float ts;
			if (RaycastSphere(a, r, origin, dir, best, out ts))
			{
				hit = true;
				best = ts;
			}
			if (RaycastSphere(b, r, origin, dir, best, out ts))
			{
				hit = true;
				best = ts;
			}
			distance = best;
			return hit;
		}
	}
}
