// Stand-in for the flocking birds (FlockController, LandingSpotController): flocks and landing spots hold their settings; no bird flies.
using UnityEngine;

public class FlockController : MonoBehaviour
{
}

public class LandingSpotController : MonoBehaviour
{
	public bool noLanding;
}
