/*
 * Extends UITooltip with a second description label and a position offset, through one static
 * instance that is set in Awake and cleared in OnDestroy. Show records the requesting object and
 * calls Set. Set sizes the background to fit both labels and places the tooltip near the last UI
 * event, kept inside the screen. Hide clears the tooltip at once or, with nextFrame, arms a
 * countdown that Update runs down. While the tooltip is visible, Update sends "OnTooltipUpdate" to
 * the requesting object every frame.
 */
using UnityEngine;
using System;

public class GameTooltip : UITooltip {
	public UILabel description;
	public Vector3 positionOffset;


	protected static GameTooltip mInstance;
	
	void Awake() {
		mInstance = this;
	}
	
	void OnDestroy() {
		mInstance = null;
	}
	
	/// <summary>
	/// Visible only while the fade target is fully on.
	/// </summary>
	public static bool isVisible { get { return mInstance != null && mInstance.mTarget == 1f; } }
	
	protected override void Update() {
		//we count back to 0, visible if 1, check if it's visible
		if(hideNextFrame >= 0) {
			if(hideNextFrame == 0) Hide();
			hideNextFrame--;
		}
		
		if(isVisible) UICamera.Notify(executesFrom, "OnTooltipUpdate", null);

		base.Update();
	}
	
	protected virtual void Set(string tooltipText, string desc) {
		if (!String.IsNullOrEmpty(tooltipText)) {
			mTarget = 1f;
			mTooltip = UICamera.tooltipObject;

			text.text = tooltipText;
			description.text = desc;

			mPos = UICamera.lastEventPosition;

			Transform tf = text.transform;
			Vector3 lp = tf.localPosition;
			Vector3 ls = tf.localScale;
			
			Transform tfd = description.transform;
			// An empty description contributes zero size, so the box fits the title alone.
			Vector3 lsd = (!String.IsNullOrEmpty(desc) ? tfd.localScale : Vector3.zero);
			Vector2 pdsize = (!String.IsNullOrEmpty(desc) ? description.printedSize : Vector2.zero);
			pdsize.x = pdsize.x * lsd.x;
			pdsize.y = pdsize.y * lsd.y;


			mSize = text.printedSize;

			mSize.x *= ls.x;
			mSize.y *= ls.y;

			if (background != null) {
				Vector4 borderP = background.border;
				
				// The width takes the wider label; with a title of 80 and a description of 120,
				// diff is 40 and the content width becomes 120 before borders.
				float diff = mSize.x < pdsize.x ? pdsize.x-mSize.x: 0f;
				mSize.x += diff+borderP.x + borderP.z + (lp.x-borderP.x)*2f;
				// The height stacks title and description, adds the borders and the label's offset
				// as padding, plus 3 more below.
				mSize.y += pdsize.y+borderP.y + borderP.w + (-lp.y-borderP.y)*2f;
				mSize.y += 3f;
				
				background.width = Mathf.RoundToInt(mSize.x);
				background.height = Mathf.RoundToInt(mSize.y);
			}

			//placing
			if (uiCamera != null) {	
				// Converts the pointer from screen pixels to a 0..1 viewport position.
				mPos.x = Mathf.Clamp01(mPos.x / Screen.width);
				mPos.y = Mathf.Clamp01(mPos.y / Screen.height);

				float ratio = uiCamera.orthographicSize / mTrans.parent.lossyScale.y;
				float sizePx = Screen.height * 0.5f / ratio;
				Vector2 size = new Vector2(sizePx * mSize.x / Screen.width, sizePx * (mSize.y*1.5f) / Screen.height);
				// Pulls the anchor left and up so the box stays inside the viewport; the height
				// check uses 1.5 times mSize.y.
				mPos.x = Mathf.Min(mPos.x, 1f - size.x);
				mPos.y = Mathf.Max(mPos.y, size.y);
				
				mTrans.position = uiCamera.ViewportToWorldPoint(mPos);
				mPos = mTrans.localPosition;

				////////////////////////////// GameTooltip: Begin
				mPos		+= positionOffset;
				// Rounds to whole units and moves the tooltip left by the background border plus
				// 10.
				mPos.x = Mathf.Round(mPos.x - (background != null ? background.border.x : 0f) -10f);
				mPos.y = Mathf.Round(mPos.y + (background != null ? background.border.y : 0f));
				mTrans.localPosition = mPos;
				////////////////////////////// GameTooltip: End
			} else {
				// Without a UI camera, clamps in screen pixels and then makes the position
				// relative to the screen center.
				if (mPos.x + mSize.x > Screen.width) mPos.x = Screen.width - mSize.x;
				if (mPos.y - mSize.y < 0f) mPos.y = mSize.y;

				mPos.x -= Screen.width * 0.5f;
				mPos.y -= Screen.height * 0.5f;
			}
			//update children (like the arrow)
			if (tooltipRoot != null) tooltipRoot.BroadcastMessage("UpdateAnchors");
			else text.BroadcastMessage("UpdateAnchors");
		} else {
			mTooltip = null;
			mTarget = 0f;
		}
	}
	
	public static void Show(GameObject fromGO, string text, string desc = "") {
		if(mInstance != null) {
			executesFrom = fromGO;
			mInstance.Set(text, desc);
		}
	}

	private static GameObject executesFrom;
	/// <summary>
	/// Idle at -1 or below; set to 1 by Hide(true).
	/// </summary>
	public static int hideNextFrame;
	
	public static void Hide(bool nextFrame = false) {
		if (mInstance != null) {
			if(nextFrame)
				hideNextFrame = 1;
			else {
				executesFrom = null;
				mInstance.mTooltip = null;
				mInstance.mTarget = 0f;
			}
		}
	}
}
