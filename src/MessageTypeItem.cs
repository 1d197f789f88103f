/*
 * Stores one message type's on/off toggle in PlayerPrefs under a key ending in saveString; a
 * missing key counts as on.
 */
using UnityEngine;

public class MessageTypeItem : MonoBehaviour {

    public string saveString;
    public UIToggle toggle;

    private void OnEnable()
    {
        toggle.Set(PlayerPrefs.GetInt("settings.message_types." + saveString, 1) == 1 ? true : false, true);
    }

    public void ToggleType(UIToggle toggle)
    {
        PlayerPrefs.SetInt("settings.message_types." + saveString, toggle.value ? 1 : 0);
    }
}
