using UnityEngine;

namespace GameUtils {
public static class CameraUtils {

	/// <summary>
	/// The point of the world that a ray from the main camera through a random point of the screen
	/// hits; when it hits nothing, the point where the ray reaches the far clip plane.
	/// </summary>
	public static Vector3 GetRandomRayPointInFOV() {
		Camera camera = Camera.main;
		if (camera == null) {
			return Vector3.zero;
		}
		Vector3 screenPoint = new Vector3(Random.Range(0f, Screen.width), Random.Range(0f, Screen.height), 0f);
		Ray ray = camera.ScreenPointToRay(screenPoint);
		RaycastHit hit;
		// Every layer but Ignore Raycast (2), as Unity's default mask.
		if (Physics.Raycast(ray, out hit, camera.farClipPlane, ~(1 << 2))) {
			return hit.point;
		}
		return ray.GetPoint(camera.farClipPlane);
	}
}
}
