using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A toggle button of the in-game bar (buildings, city overview, map, routes ...): it shows whether
/// its window is open and tells onChange when it is clicked, and once when it starts, an event the
/// windows expect and skip. The windows set value themselves when they open or close, which tells
/// nobody.
/// </summary>
public class GUIToggle : MonoBehaviour
{
	/// <summary>
	/// Shown while the toggle is on.
	/// </summary>
	public UIWidget activeSprite;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			mValue = value;
			if (activeSprite != null)
			{
				activeSprite.alpha = value ? 1f : 0f;
			}
		}
	}

	void Start()
	{
		value = mValue;
		EventDelegate.Execute(onChange);
	}

	void OnClick()
	{
		if (!enabled)
		{
			return;
		}
		value = !mValue;
		EventDelegate.Execute(onChange);
	}
}
