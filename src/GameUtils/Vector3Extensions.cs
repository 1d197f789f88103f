using UnityEngine;

namespace GameUtils {
public static class Vector3Extensions {

	/// <summary>
	/// The vector with its z replaced, e.g. to put a UI element back onto its plane.
	/// </summary>
	public static Vector3 WithZ(this Vector3 v, float z) {
		return new Vector3(v.x, v.y, z);
	}
}
}
