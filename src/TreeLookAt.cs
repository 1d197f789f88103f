/*
 * Each frame, even in the editor, turns this object to face the main camera.
 */
using UnityEngine;


[ExecuteInEditMode]
public class TreeLookAt : MonoBehaviour
{
	private void Update()
	{
		base.transform.LookAt(Camera.main.transform, Vector3.up);
	}
}
