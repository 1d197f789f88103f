using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// Plays a button's click sound. The screens switch it off (enabled = false) while the button can't
/// be used, so a click on it stays silent.
/// </summary>
public class ButtonClicker : MonoBehaviour
{
	public string soundGroup = "Button_Click";

	void OnClick()
	{
		if (!enabled)
		{
			return;
		}
		MasterAudio.PlaySoundAndForget(soundGroup);
	}
}
