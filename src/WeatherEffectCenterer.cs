/*
 * Each frame moves this object to where a ray through the screen centre hits, keeping the last hit
 * point on a miss.
 */
using UnityEngine;


public class WeatherEffectCenterer : BaseClass
{
	private void Update()
	{
		RaycastHit raycastHit;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0f)), out raycastHit, 100f, 256))
		{
			this.centerPoint = raycastHit.point;
		}
		this.CachedTransform.position = this.centerPoint;
	}

	private Vector3 centerPoint;
}
