using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A toggle button of the in-game bar (buildings, city overview, map, routes ...): it tells
/// onChange whenever its value changes, by a click or by a window that sets it as it opens or
/// closes, and once when it starts, an event the windows expect and skip.
/// </summary>
public class GUIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue != value)
			{
				mValue = value;
				EventDelegate.Execute(onChange);
			}
		}
	}

	void Start()
	{
		EventDelegate.Execute(onChange);
	}

	void OnClick()
	{
		if (enabled)
		{
			value = !mValue;
		}
	}
}
