// Stand-in for MadGoat SSAA (MadGoat_SSAA): the render-scale settings are accepted; rays come from the camera at screen scale, as nothing is rendered larger.
using UnityEngine;

namespace MadGoat_SSAA
{
	public class MadGoatSSAA : MonoBehaviour
	{
		public static void SetAllAsSSAA(SSAAMode mode)
		{
		}

		public static void SetAllUltra(bool enabled)
		{
		}

		// The ray of the camera on this object through a point on the screen.
		public Ray ScreenPointToRay(Vector3 position)
		{
			return GetComponent<Camera>().ScreenPointToRay(position);
		}
	}
}
