/*
 * Shows a value from 0 to 1 as the fill of a round background sprite, colored green above 0.5,
 * yellow up to 0.5, orange up to 0.25 and red at 0.1 or below. While the component is enabled,
 * Blink runs once a second. At a low value it swaps the circle between red and dark red and steps
 * through any blink icons. Tooltips show the value as a score out of 100 unless it is -0.9 or
 * less.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class RoundButton : MonoBehaviour
{
	[HideInInspector]
	public string title;

	[HideInInspector]
	public string description;

	[HideInInspector]
	public string id;

	public UISprite iconSprite;

	public UISprite backgroundCircleSprite;
	
	public float mValue;
	
	public int blinkIdx;
	
	public List<string> blinkIconSprites = new List<string>();
	
	/// <summary>
	/// Setting the value updates the fill and color before storing it, so 0.3 gives a fill of 0.3
	/// and yellow.
	/// </summary>
	public float Value
	{
		get { return mValue; }
		set
		{
			SetCircleColor(value);
			mValue = value;
		}
	}
	
	void OnEnable ()
	{
		InvokeRepeating("Blink", 0f, 1f);
		// Resetting the index makes each enable start the icon cycle from the first icon.
		blinkIdx = 0;
	}

	void Blink()
	{
		// The setter colors -1 red, but this check keeps -1 from ever blinking.
		if (Value <= 0.1f && Value != -1f)
		{
			if (backgroundCircleSprite.color == GameManager.Instance.roundButtonRed)
			{
				backgroundCircleSprite.color = GameManager.Instance.roundButtonDarkRed;
			}
			else
			{
				backgroundCircleSprite.color = GameManager.Instance.roundButtonRed;
			}

			if (blinkIconSprites.Count > 0)
			{
				SetIcon(blinkIconSprites[blinkIdx]);
				blinkIdx++;
				// Wraps the index, so with three icons it goes 0, 1, 2, 0.
				if (blinkIdx >= blinkIconSprites.Count)
				{
					blinkIdx = 0;
				}
			}
		}
	}
	
	public void SetIcon(string icon)
	{
		iconSprite.spriteName = icon;
		NGUITools.MakePixelPerfect(iconSprite.transform);
	}

	public void SetCircleColor(Color32 color)
	{
		backgroundCircleSprite.color = color;
	}
	
	public void SetFillAmount(float value)
	{
		backgroundCircleSprite.fillAmount = value;
	}

	private void SetCircleColor(float value)
	{
		SetFillAmount(value);
		if (value <= 0.1f)
		{
			backgroundCircleSprite.color = GameManager.Instance.roundButtonRed;
		}
		else if (value <= 0.25f)
		{
			backgroundCircleSprite.color = GameManager.Instance.roundButtonOrange;
		}
		else if (value <= 0.5f)
		{
			backgroundCircleSprite.color = GameManager.Instance.roundButtonYellow;
		}
		else
		{
			backgroundCircleSprite.color = GameManager.Instance.roundButtonGreen;
		}
	}

    void OnTooltip(bool show)
    {
        if (show)
        {
            if (String.IsNullOrEmpty(description))
            {
                // For example, a value of 0.456 shows "45.6/100", and -1 shows an empty second
                // line.
                GameTooltip.Show(gameObject, title, (!(Value <= -0.9f) ? (Value*100f).ToString("F1") + "/100" : string.Empty));
            }
            else
            {
                GameTooltip.Show(gameObject, !(Value <= -0.9f) ? title + " " + (Value*100f).ToString("F1") + "/100" : title,
                    description);
            }
        }
        else
        {
            GameTooltip.Hide(false);
        }
    }
	
	void OnTooltipUpdate()
	{
		if (String.IsNullOrEmpty(description))
		{
			GameTooltip.Show(gameObject, title, (!(Value <= -0.9f) ? (Value*100f).ToString("F1") + "/100" : string.Empty));
		}
		else
		{
			GameTooltip.Show(gameObject, !(Value <= -0.9f) ? title + " " + (Value*100f).ToString("F1") + "/100" : title,
				description);
		}
	}

	void OnDespawned()
	{
		// Clearing the icons means a reused button only blinks icons that are added again.
		blinkIconSprites.Clear();
		CancelInvoke("Blink");
	}

	void OnDisable()
	{
		CancelInvoke("Blink");
	}
}
