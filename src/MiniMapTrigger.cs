/*
 * Calls GUIManager.GoToMiniMapTarget on every frame between press and release, not only once per
 * press.
 */
using UnityEngine;

public class MiniMapTrigger : MonoBehaviour {

    bool isPressed = false;
	
    void OnPress(bool pressed)
    {
        isPressed = pressed;
    }
    
	void Update () 
    {
        if (isPressed)
        {
            GUIManager.Instance.GoToMiniMapTarget();
        }
	}
}
