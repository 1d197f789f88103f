using UnityEngine;

/// <summary>
/// The frames-per-second display, shown while showFPS is on (F5 switches it).
/// </summary>
public class FPSmeter : MonoBehaviour
{
	public bool showFPS;
}
