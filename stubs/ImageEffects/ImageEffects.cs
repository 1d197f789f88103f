// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): camera effects switched on and off; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class Bloom : MonoBehaviour
	{
	}

	public class Antialiasing : MonoBehaviour
	{
	}
}
