// Stand-in for NGUI (controls): buttons, toggles, bars, inputs and popup lists hold their values and fire their delegates.
using System.Collections.Generic;
using System.Text;
using AnimationOrTween;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Disabled,
	}

	State mState = State.Normal;

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	public virtual void SetState(State state, bool instant)
	{
		mState = state;
	}
}

public class UIButton : UIButtonColor
{
	/// <summary>
	/// What a click on an enabled button calls (the scene wires it).
	/// </summary>
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[System.NonSerialized]
	string mNormalSprite;
	bool mIsEnabled = true;

	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			if (isEnabled != value)
			{
				mIsEnabled = value;
				SetState(value ? State.Normal : State.Disabled, false);
			}
		}
	}

	void OnClick()
	{
		if (isEnabled)
		{
			EventDelegate.Execute(onClick);
		}
	}

	UISprite targetSprite
	{
		get { return GetComponent<UISprite>(); }
	}

	/// <summary>
	/// The sprite shown in every state (no other state has a sprite of its own here); at first the button's sprite's.
	/// </summary>
	public string normalSprite
	{
		get
		{
			if (mNormalSprite == null && targetSprite != null)
			{
				mNormalSprite = targetSprite.spriteName;
			}
			return mNormalSprite;
		}
		set
		{
			mNormalSprite = value;
			ApplySprite();
		}
	}

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		ApplySprite();
	}

	void ApplySprite()
	{
		UISprite sprite = targetSprite;
		if (sprite != null && !string.IsNullOrEmpty(mNormalSprite))
		{
			sprite.spriteName = mNormalSprite;
		}
	}
}

public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> list = new List<UIToggle>();
	static UIToggle current;

	/// <summary>
	/// Toggles with the same non-zero group are radio buttons: one on switches the others off.
	/// </summary>
	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool startsActive;
	[System.NonSerialized]
	bool mIsActive;
	[System.NonSerialized]
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted)
			{
				startsActive = value;
			}
			else if (group == 0 || value)
			{
				Set(value, true);
			}
		}
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	/// <summary>
	/// The state given before Start (startsActive) is applied now, with the delegates told.
	/// </summary>
	void Start()
	{
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive, true);
	}

	void OnClick()
	{
		if (enabled && UICamera.currentTouchID != -2)
		{
			value = !value;
		}
	}

	/// <summary>
	/// Sets the state; the onChange delegates run (UIToggle.current set) unless another toggle's are running.
	/// </summary>
	public void Set(bool state, bool notify = true)
	{
		if (!mStarted)
		{
			startsActive = state;
			return;
		}
		if (mIsActive == state)
		{
			return;
		}
		if (group != 0 && state)
		{
			foreach (UIToggle other in list.ToArray())
			{
				if (other != this && other.group == group)
				{
					other.Set(false, true);
				}
			}
		}
		mIsActive = state;
		if (notify && current == null)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = null;
			}
		}
	}
}

public class UIProgressBar : MonoBehaviour
{
	public delegate void OnDragFinished();

	public static UIProgressBar current;

	public OnDragFinished onDragFinished;
	public Transform thumb;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	/// <summary>
	/// From 0 to 1; a change on an active bar runs the onChange delegates with UIProgressBar.current set.
	/// </summary>
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue)
			{
				return;
			}
			mValue = v;
			if (enabled && gameObject.activeInHierarchy)
			{
				UIProgressBar before = current;
				current = this;
				try
				{
					EventDelegate.Execute(onChange);
				}
				finally
				{
					current = before;
				}
			}
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}

public class UIInput : MonoBehaviour
{
	public delegate char OnValidate(string text, int charIndex, char addedChar);

	/// <summary>
	/// The input whose onChange runs; nothing listens for an input's changes here, so it stays null.
	/// </summary>
	public static UIInput current;

	/// <summary>
	/// The input being typed into, if any.
	/// </summary>
	public static UIInput selection;

	public OnValidate onValidate;
	string mValue = string.Empty;

	/// <summary>
	/// The text, each character passed through onValidate (a 0 it returns drops the character).
	/// </summary>
	public string value
	{
		get { return mValue; }
		set { mValue = Validate(value ?? string.Empty); }
	}

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (value)
			{
				selection = this;
			}
			else if (selection == this)
			{
				selection = null;
			}
		}
	}

	string Validate(string text)
	{
		if (onValidate == null)
		{
			return text;
		}
		StringBuilder sb = new StringBuilder(text.Length);
		foreach (char ch in text)
		{
			char c = onValidate(sb.ToString(), sb.Length, ch);
			if (c != 0)
			{
				sb.Append(c);
			}
		}
		return sb.ToString();
	}
}

public class UIPopupList : MonoBehaviour
{
	/// <summary>
	/// The list whose onChange runs; nothing listens for a list's changes here, so it stays null.
	/// </summary>
	public static UIPopupList current;

	public int fontSize = 16;
	readonly List<string> mItems = new List<string>();

	/// <summary>
	/// The chosen item.
	/// </summary>
	public string value { get; set; }

	public void AddItem(string text)
	{
		mItems.Add(text);
	}

	public void Clear()
	{
		mItems.Clear();
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		EventDelegate.Execute(onClick);
	}
}

/// <summary>
/// Plays a window's clip forward on click. Nothing plays here, so the clip ends at once: the target is
/// switched off if disableWhenFinished says so, and onFinished runs.
/// </summary>
public class UIPlayAnimation : MonoBehaviour
{
	public Animation target;
	public string clipName;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	void OnClick()
	{
		if (target == null)
		{
			target = GetComponentInChildren<Animation>();
			if (target == null)
			{
				return;
			}
		}
		GameObject go = target.gameObject;
		if (!go.activeInHierarchy)
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay)
			{
				return;
			}
			go.SetActive(true);
		}
		if (disableWhenFinished == DisableCondition.DisableAfterForward)
		{
			go.SetActive(false);
		}
		EventDelegate.Execute(onFinished);
	}
}
