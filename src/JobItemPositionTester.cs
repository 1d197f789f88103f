/*
 * Each frame places this object at the bone's world position plus the template offset, then
 * applies the template rotation as its local rotation, to preview how a job item sits.
 */
using UnityEngine;

public class JobItemPositionTester : MonoBehaviour {
	public Transform bone;
	public Vector3 templatePosition;
	public Vector3 templateRotation;

	private Transform thisTransform;

	void Start() {
		thisTransform = transform;
	}
	
	void Update () {
		thisTransform.position = Vector3.zero;
		thisTransform.rotation = Quaternion.identity;

		thisTransform.Translate(templatePosition + bone.position);
		thisTransform.localRotation = Quaternion.Euler(templateRotation);
	}
}
