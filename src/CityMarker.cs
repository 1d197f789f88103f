/*
 * A map marker for a city hall that moves the camera to it and tooltips its name.
 */
using UnityEngine;

public class CityMarker : MonoBehaviour {

	public Hall hall;

	public void GoTo()
	{
		// Info is hidden before the camera moves.
		WorldEventHandler.Instance.HideInfo.Start(0.0f);
		CameraController.GoTo(hall.CachedTransform.position);
	}

	public void OnTooltip( bool show )
	{
		if (show)
			GameTooltip.Show(gameObject, hall.cityName, string.Empty);
		else
			GameTooltip.Hide();
	}
}
