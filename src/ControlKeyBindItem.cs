/*
 * Shows one rebindable control with its localized description and current key, and blanks the key
 * label while this row waits for SettingsManager to receive a new key.
 */
using UnityEngine;
using I2.Loc;

public class ControlKeyBindItem : MonoBehaviour
{
	public UILabel descriptionLabel;
	public UILabel keyLabel;
	public ControlKey cKey;
	bool changeInProgress;
	
	public void SetControlKey ( ControlKey key )
	{
		cKey = key;
		descriptionLabel.text = ScriptLocalization.Get ( key.localisationString );
		keyLabel.text = key.currentKey.ToString();
	}

	public void ChangeKey ()
	{
		// Only one rebind runs at a time: any pending one is cancelled before this row registers
		// itself.
		if ( SettingsManager.keyChangeInProgress == true )
		{
			SettingsManager.CancelChangeKey();
		}
		changeInProgress = true;
		SettingsManager.ChangeKey ( this );
	}

	public void CancelChange ()
	{
		changeInProgress = false;
	}

	void Update ()
	{
		if ( changeInProgress )
		{
			keyLabel.text = string.Empty;
		}
		else
		{
			keyLabel.text = cKey.currentKey.ToString();
		}
	}
}
