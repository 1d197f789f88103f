/*
 * Floating hint label pinned to an anchor object. Set stores the anchor, offset and text, picks a
 * centered or edge arrow by pivot, and restarts the bounce. Update removes the tip through
 * GamePinTip once the anchor is inactive. Otherwise it places the tip at the anchor plus the
 * offset, bouncing vertically along GamePinTip's curve.
 */
using UnityEngine;
using System.Collections.Generic;

public class PinTip : MonoBehaviour
{
    public GameObject anchor;
    public UILabel textLabel;
    public UISprite pinSprite;

    public Vector3 Offset;

    public string id;
    public bool showOnce = false;

    private float pingPong = 0f;
    private int skipedFrames = 0;

    public void Set(string id, GameObject anchor, string text, Vector3 offset, UIWidget.Pivot pivot = UIWidget.Pivot.Center, bool showOnce = false)
    {
        this.id = id;
        this.anchor = anchor;
        this.showOnce = showOnce;
        textLabel.text = text;
        textLabel.pivot = pivot;
        Offset = offset;
        textLabel.transform.localPosition = new Vector3(0f, -28f, 0f);

        pingPong = 0f;
        pinSprite.flip = UIBasicSprite.Flip.Nothing;
        if (pivot == UIWidget.Pivot.Center)
        {
            pinSprite.spriteName = "arrow_pintip";
        }
        else
        { 
            pinSprite.spriteName = "arrow_pintip_edge";
            textLabel.transform.localPosition = new Vector3(-4f, -28f, 0f);

            //pivot left, flip arrow to tip to left instead
            if (pivot == UIWidget.Pivot.Left)
                pinSprite.flip = UIBasicSprite.Flip.Horizontally;
        }

        skipedFrames = 0;
    }

    private void Update()
    {
        //Wait x frames for things to settle
        skipedFrames++;
        // Set resets the counter to 0, so the first Update after it only counts to 1 and returns;
        // positioning starts on the second frame.
        if (skipedFrames < 2)
            return;

        if (!anchor.activeInHierarchy)
        {
            GamePinTip.Remove(this);
            return;
        }

        // The phase grows by half the fixed timestep each frame, is clamped to 0.5, and wraps to 0
        // on reaching it. With a timestep of 0.02 that is 0.01 per frame, or 50 frames per bounce.
        pingPong += 0.5f * Time.fixedDeltaTime;
        pingPong = Mathf.Clamp(pingPong, 0f, 0.5f);
        float delta = GamePinTip.Instance.bounceCurve.Evaluate(pingPong);
        Vector3 pos = anchor.transform.position;
        pos += Offset;
        pos.y = pos.y + delta;
        transform.position = pos;

        if (pingPong == 0.5f)
            pingPong = 0f;
    }
}
