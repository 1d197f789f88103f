using System;
using UnityEngine;

namespace GameUtils {
public static class RandomUtils {

	/// <summary>
	/// A new globally unique id as text, e.g. for a new game or a new herd. It does not draw from
	/// UnityEngine.Random, so a seeded map generation is not thrown off by it.
	/// </summary>
	public static string GetUniqueID() {
		return Guid.NewGuid().ToString();
	}

	/// <summary>
	/// A uniformly random point inside the circle of the radius around center, in the XZ plane at
	/// the center's height.
	/// </summary>
	public static Vector3 RandomPoint(Vector3 center, float radius) {
		Vector2 p = UnityEngine.Random.insideUnitCircle * radius;
		return new Vector3(center.x + p.x, center.y, center.z + p.y);
	}

	/// <summary>
	/// A random point on the circle of the radius around center, in the XZ plane at the center's
	/// height.
	/// </summary>
	public static Vector3 RandomPointOnEdge(Vector3 center, float radius) {
		float angle = UnityEngine.Random.Range(0f, Mathf.PI * 2f);
		return new Vector3(center.x + Mathf.Cos(angle) * radius, center.y, center.z + Mathf.Sin(angle) * radius);
	}
}
}
