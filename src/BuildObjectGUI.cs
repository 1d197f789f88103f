/*
 * Draws a debug panel on each GUI pass. Its buttons start placement of a named building type, or
 * start delete-building mode, through WorldEventHandler's TryStart calls.
 */
using UnityEngine;

public class BuildObjectGUI : BaseClass
{
	void OnGUI()
	{
		if (GUI.Button(new Rect(70f, 60f, 100f, 50f), "Build Straight"))
		{
			WorldEventHandler.ChooseEntity.TryStart("RailStraight");
		}
		if (GUI.Button(new Rect(70f, 110f, 100f, 50f), "Build Station"))
		{
			WorldEventHandler.ChooseEntity.TryStart("Trainstation");
		}
		if (GUI.Button(new Rect(170f, 60f, 100f, 50f), "Build Bent"))
		{
			WorldEventHandler.ChooseEntity.TryStart("RailBent");
		}
		if (GUI.Button(new Rect(70f, 210f, 100f, 50f), "Delete Building"))
		{
			WorldEventHandler.ChooseDeleteBuilding.TryStart();
		}
	}
}
