/*
 * Moves the bow's line to local y 0.5 when pulled and back to its local origin when released.
 */
using UnityEngine;

public class Bow : MonoBehaviour {

	public Transform root;
	public Transform line;
	
	[HideInInspector]
	public Vector3 startLinePosition;
	
	public void Pull()
	{
		line.localPosition = new Vector3(0,0.5f,0);
	}
	
	public void Release()
	{
		line.localPosition = new Vector3(0,0,0);
	}
}
