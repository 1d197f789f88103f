// Stand-in for NGUI (UICamera, UITooltip): no device, so nothing is touched or hovered unless set; notifications are sent for real,
// and the hovered object's tooltip is asked for after the tooltip delay.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public delegate void BoolDelegate(GameObject go, bool state);

	static readonly List<UICamera> list = new List<UICamera>();
	static GameObject mHover;
	static float mHoverTime;
	static int mNotifying;

	/// <summary>
	/// Seconds of real time that the pointer rests on an object before OnTooltip(true) is sent to it.
	/// </summary>
	public float tooltipDelay = 1f;

	/// <summary>
	/// The touch or button of the event being handled: -1 left, -2 right, -3 middle; -100 when there is none.
	/// </summary>
	public static int currentTouchID = -100;
	/// <summary>
	/// The object whose tooltip shows (told OnTooltip(true)), if any.
	/// </summary>
	public static GameObject tooltipObject;
	public static Vector2 lastEventPosition;
	public static BoolDelegate onHover;

	/// <summary>
	/// The camera of the first enabled UICamera.
	/// </summary>
	public static Camera mainCamera
	{
		get { return list.Count > 0 ? list[0].GetComponent<Camera>() : null; }
	}

	/// <summary>
	/// The object under the pointer; a change hides the tooltip shown (OnTooltip(false)), sends OnHover(false) to the old
	/// one and OnHover(true) to the new one, and starts the tooltip delay.
	/// </summary>
	public static GameObject hoveredObject
	{
		get { return mHover; }
		set
		{
			if (mHover == value)
			{
				return;
			}
			ShowTooltip(null);
			SendHover(false);
			mHover = value;
			mHoverTime = Time.realtimeSinceStartup;
			SendHover(true);
		}
	}

	/// <summary>
	/// Once the pointer has rested on an object for the tooltip delay, its tooltip is asked for (once).
	/// </summary>
	void Update()
	{
		if (mHover != null && tooltipObject != mHover && mHoverTime + tooltipDelay <= Time.realtimeSinceStartup)
		{
			ShowTooltip(mHover);
		}
	}

	static void ShowTooltip(GameObject go)
	{
		if (tooltipObject == go)
		{
			return;
		}
		if (tooltipObject != null)
		{
			Notify(tooltipObject, "OnTooltip", false);
		}
		tooltipObject = go;
		if (go != null)
		{
			Notify(go, "OnTooltip", true);
		}
	}

	static void SendHover(bool state)
	{
		if (mHover != null)
		{
			Notify(mHover, "OnHover", state);
			if (onHover != null)
			{
				onHover(mHover, state);
			}
		}
	}

	/// <summary>
	/// True while an input field on an active object is selected for typing.
	/// </summary>
	public static bool inputHasFocus
	{
		get { return UIInput.selection != null && UIInput.selection.gameObject.activeInHierarchy; }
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
	/// Sends the message to an active object, if it has a receiver.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (mNotifying > 10 || go == null || !go.activeInHierarchy)
		{
			return;
		}
		mNotifying++;
		try
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
		finally
		{
			mNotifying--;
		}
	}
}

/// <summary>
/// The tooltip window that a derived class fills and places; it shows at once (no fade) and hides when
/// UICamera.tooltipObject no longer is the object it was shown for.
/// </summary>
public class UITooltip : MonoBehaviour
{
	public Camera uiCamera;
	public UILabel text;
	public GameObject tooltipRoot;
	public UISprite background;

	protected Transform mTrans;
	protected float mTarget;
	protected Vector3 mPos;
	protected Vector3 mSize = Vector3.zero;
	protected GameObject mTooltip;
	float mCurrent;
	UIWidget[] mWidgets;

	void Start()
	{
		mTrans = transform;
		mWidgets = GetComponentsInChildren<UIWidget>();
		mPos = mTrans.localPosition;
		SetAlpha(0f);
	}

	protected virtual void Update()
	{
		if (mTooltip != UICamera.tooltipObject)
		{
			mTooltip = null;
			mTarget = 0f;
		}
		if (mCurrent != mTarget)
		{
			mCurrent = mTarget;
			SetAlpha(mCurrent);
		}
	}

	void SetAlpha(float alpha)
	{
		if (mWidgets == null)
		{
			return;
		}
		foreach (UIWidget w in mWidgets)
		{
			w.alpha = alpha;
		}
	}
}
