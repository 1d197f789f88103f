using UnityEngine;

public class DrumWeatherController : MonoBehaviour
{
	public Transform dayNightDisc;	
	public float offset;
	public GameObject snowGO;
	public GameObject rainGO;
	public GameObject leavesGO;
	Vector3 rot;

	// degrees of spin per hour
	float hoursToDegrees = 360f / 24;
		
	void Start ()
	{
		// The clock is updated ten times a second instead of every frame.
		InvokeRepeating ( "UpdateClock" , 0f , 0.1f );
	}	
		
	// Called by the above function
	void UpdateClock ()
	{
		// Don't spin if WeatherSystem isn't set (In Main Menu)
		if ( WorldEventHandler.Instance.WeatherSystem.Get() == null )
		{
			return;
		}
		
		// Stor the current angles in a vector 3
		rot = dayNightDisc.eulerAngles;
		
		// Update the Z angle
		rot.z = WorldEventHandler.Instance.WeatherSystem.Get().Hour * hoursToDegrees - offset;
		
		// Apply the Vector3 to the transform.rotation
		dayNightDisc.rotation = Quaternion.Euler ( rot );
		
		// In winter, rain is shown as snow; falling leaves appear only in fall.
		if ( WorldEventHandler.Instance.WeatherSystem.Get().IsRaining )
		{
			if ( WorldEventHandler.Instance.WeatherSystem.Get().season == GameWeather.Season.Winter )
			{
				snowGO.SetActive ( true );
				rainGO.SetActive ( false );
			}
			else
			{
				snowGO.SetActive ( false );
				rainGO.SetActive ( true );
			}
		}
		else
		{
			snowGO.SetActive ( false );
			rainGO.SetActive ( false );
		}
		if ( WorldEventHandler.Instance.WeatherSystem.Get().season == GameWeather.Season.Fall )
		{
			leavesGO.SetActive ( true );
		}
		else
		{
			leavesGO.SetActive ( false );
		}
	}

	public void OnTooltip ( bool show )
	{
		if ( show == true ) 
		{
			// No time to show if WeatherSystem isn't set (In Main Menu)
			if ( WorldEventHandler.Instance.WeatherSystem.Get() == null )
			{
				return;
			}
			GameTooltip.Show ( gameObject , WorldEventHandler.Instance.WeatherSystem.Get().TimeFormated , string.Empty );
		} 
		else 
		{
			GameTooltip.Hide( false );
		}
	}

	protected virtual void OnTooltipUpdate ()
	{
		GameTooltip.Show ( gameObject , WorldEventHandler.Instance.WeatherSystem.Get().TimeFormated , string.Empty );
	}
}
