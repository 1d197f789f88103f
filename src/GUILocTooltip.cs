using UnityEngine;

/// <summary>
/// Tooltip of a screen element: its topic and description, as the screens set them, shown while the
/// element is hovered.
/// </summary>
public class GUILocTooltip : MonoBehaviour
{
	public string topic;

	public string description;

	void OnTooltip(bool show)
	{
		if (show)
		{
			GameTooltip.Show(gameObject, topic, description);
		}
		else
		{
			GameTooltip.Hide(false);
		}
	}
}
