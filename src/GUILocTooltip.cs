using UnityEngine;

/// <summary>
/// Tooltip of a screen element: its topic and description, as the screens set them.
/// </summary>
public class GUILocTooltip : MonoBehaviour
{
	public string topic;

	public string description;
}
