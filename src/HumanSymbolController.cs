/*
 * Rotates the object about the vertical axis to 90 degrees past the main camera's yaw.
 */
using UnityEngine;

public class HumanSymbolController : MonoBehaviour {
	public void UpdateRotation() {
		transform.rotation = Quaternion.Euler(0, Camera.main.transform.eulerAngles.y + 90f, 0);
	}
}
