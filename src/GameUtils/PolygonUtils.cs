using UnityEngine;

namespace GameUtils {
public static class PolygonUtils {

	/// <summary>
	/// Even-odd test: a ray from the point towards +x crosses the polygon's edges an odd number of
	/// times when the point is inside. The polygon's corners are given in order, closing back to
	/// the first.
	/// </summary>
	public static bool IsPointInPolygon(Vector2 point, Vector2[] polygon) {
		if (polygon == null || polygon.Length < 3) {
			return false;
		}
		bool inside = false;
		for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++) {
			Vector2 a = polygon[i];
			Vector2 b = polygon[j];
			if ((a.y > point.y) != (b.y > point.y)) {
				float crossX = a.x + (point.y - a.y) / (b.y - a.y) * (b.x - a.x);
				if (point.x < crossX) {
					inside = !inside;
				}
			}
		}
		return inside;
	}

	/// <summary>
	/// Area of the polygon by the shoelace formula, positive whatever the winding.
	/// </summary>
	public static float SurfaceOfPolygon(Vector2[] polygon) {
		if (polygon == null || polygon.Length < 3) {
			return 0f;
		}
		float sum = 0f;
		for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++) {
			sum += polygon[j].x * polygon[i].y - polygon[i].x * polygon[j].y;
		}
		return Mathf.Abs(sum) * 0.5f;
	}

	/// <summary>
	/// A random point inside the polygon: points are drawn in its bounding box until one lies
	/// inside; after 100 misses the average of the corners is returned.
	/// </summary>
	public static Vector2 GetRandomPointInPolygon(Vector2[] polygon) {
		if (polygon == null || polygon.Length == 0) {
			return Vector2.zero;
		}
		Vector2 min = polygon[0];
		Vector2 max = polygon[0];
		Vector2 sum = Vector2.zero;
		for (int i = 0; i < polygon.Length; i++) {
			min = new Vector2(Mathf.Min(min.x, polygon[i].x), Mathf.Min(min.y, polygon[i].y));
			max = new Vector2(Mathf.Max(max.x, polygon[i].x), Mathf.Max(max.y, polygon[i].y));
			sum += polygon[i];
		}
		for (int tries = 0; tries < 100; tries++) {
			Vector2 p = new Vector2(Random.Range(min.x, max.x), Random.Range(min.y, max.y));
			if (IsPointInPolygon(p, polygon)) {
				return p;
			}
		}
		return sum / polygon.Length;
	}
}
}
