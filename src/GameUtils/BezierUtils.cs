using UnityEngine;

namespace GameUtils {
public static class BezierUtils {

	/// <summary>
	/// Point at t (0 to 1) on the quadratic Bezier curve from start through the pull of middle to
	/// end: t 0 gives start, t 1 gives end.
	/// </summary>
	public static Vector3 Bezier2(Vector3 start, Vector3 middle, Vector3 end, float t) {
		float u = 1f - t;
		return (u * u) * start + (2f * u * t) * middle + (t * t) * end;
	}
}
}
