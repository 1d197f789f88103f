/*
 * Draws a red debug ray each frame from this object, pointing away from target.
 */
using UnityEngine;

public class RayTester : MonoBehaviour
{

	public Transform target;

	void Update ()
	{
		var direction = transform.position - target.position;
		Debug.DrawRay (transform.position, direction, Color.red, 0.01f, false);
	}
}
