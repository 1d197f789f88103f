using I2.Loc;
using UnityEngine;

/// <summary>
/// Tooltip of a screen element. topic and description are either localization terms, as set on the
/// element, or text the screen has already put together; a term missing from the language sources
/// is shown as written.
/// </summary>
public class GUILocTooltip : MonoBehaviour
{
	public string topic;

	public string description;

	void OnTooltip(bool show)
	{
		if (show)
		{
			GameTooltip.Show(gameObject, Translate(topic), Translate(description));
		}
		else
		{
			GameTooltip.Hide(false);
		}
	}

	/// <summary>
	/// Keeps the shown text in step while the screen changes topic or description.
	/// </summary>
	void OnTooltipUpdate()
	{
		GameTooltip.Show(gameObject, Translate(topic), Translate(description));
	}

	static string Translate(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		return ScriptLocalization.Get(text);
	}
}
