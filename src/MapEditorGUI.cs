/*
 * Draws five immediate-mode buttons, and each one starts entity placement through ChooseEntity
 * with one entry of types. The button order fixes the index, so types needs at least five entries.
 */
using UnityEngine;

public class MapEditorGUI : BaseClass {

	public GameEntityType[] types;

	void OnGUI()
	{
        // The buttons stand 50 pixels apart in one column at x 70.
        if (GUI.Button(new Rect(70, 60, 100, 50), "Build Straight"))
        {
            WorldEventHandler.ChooseEntity.TryStart<GameEntityType>(types[0]);
        }
        if (GUI.Button(new Rect(70, 110, 100, 50), "Build Bent"))
        {
			WorldEventHandler.ChooseEntity.TryStart<GameEntityType>(types[1]);
        }
        if (GUI.Button(new Rect(70, 160, 100, 50), "Build Station"))
        {
            WorldEventHandler.ChooseEntity.TryStart<GameEntityType>(types[2]);
        }
        if (GUI.Button(new Rect(70, 210, 100, 50), "Stones"))
        {
            WorldEventHandler.ChooseEntity.TryStart<GameEntityType>(types[3]);
        }
        if (GUI.Button(new Rect(70, 260, 100, 50), "Tree"))
        {
            WorldEventHandler.ChooseEntity.TryStart<GameEntityType>(types[4]);
        }
	}
}
