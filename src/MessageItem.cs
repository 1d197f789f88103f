using UnityEngine;

public class MessageItem : MonoBehaviour
{

    public AnimationCurve curve;
    public UISprite iconSprite;
    public UILabel message;

    //set by GameMessages
    public MessageItem previousItem;
    public MessageItem nextItem;

    //extra info
    public GameEntity entity;
    public Vector3 position;
    public bool dontAnimate = false;

    [HideInInspector] public float creationTime = 0f;
    /// <summary>
    /// Static and shared by all messages: true while any message is under the pointer.
    /// </summary>
    public static bool overGUI = false;

    void OnSpawned()
    {
        // The drop-in animation is timed from spawn in game time, so it does not advance while
        // time is effectively stopped.
        creationTime = GameManager.GameTimeGone;
    }

    public void Set(string ico, string text)
    {
        //standard icon
        if(ico == string.Empty)
        { ico = "icon_info"; }

        iconSprite.spriteName = ico;
        NGUITools.MakePixelPerfect(iconSprite.transform);
        message.text = text.Trim();

        //make sure the other messages aren't still set
        nextItem = null;
        previousItem = null;
    }

    void Update()
    {
        //Dont animate's 'virtues'
        if(dontAnimate)
        {
            message.width = 250;
            return;
        }

        //check if this message is on top of the previous message, threshold is based on the unity button's height
        if (nextItem != null)
        {
            Vector3 messageLocalPos = transform.localPosition;

            // If within 60 units above the next message, it snaps to 56 above it and stops moving
            // for this frame.
            if (messageLocalPos.y - 60 <= nextItem.transform.localPosition.y)
            {
                //correct myself
                Vector3 pos = transform.localPosition;
                pos.y = nextItem.transform.localPosition.y + 56;
                transform.localPosition = pos;

                //in this case, we really don't need to calculate the position because we're already in place, so save cpu cycles :)
                transform.localPosition = NGUITools.Round(transform.localPosition);
                transform.localScale = NGUITools.Round(transform.localScale);

                message.width = 250;

                //stop update method
                return;
            }
        }

        Vector3 viewPos = UICamera.mainCamera.WorldToViewportPoint(transform.position);

        //if we're already at the top, don't animate
        if (viewPos.y <= (UICamera.mainCamera.WorldToViewportPoint(GameMessages.Instance.lowestMessageRoot.position)).y)
        {
            transform.localPosition = NGUITools.Round(transform.localPosition);
            transform.localScale = NGUITools.Round(transform.localScale);

            message.width = 250;
        }
        else
        {

            // The curve maps seconds since creation to a viewport y, with x fixed at 2% from the
            // left edge.
            transform.position = UICamera.mainCamera.ViewportToWorldPoint(new Vector3(0.02f, curve.Evaluate(GameManager.GameTimeGone - creationTime), 0));

            Vector3 newPos = UICamera.mainCamera.WorldToViewportPoint(transform.position);
            // Clamps so a message never goes below the lowest message root.
            if (newPos.y <= (UICamera.mainCamera.WorldToViewportPoint(GameMessages.Instance.lowestMessageRoot.position)).y)
            {
                Vector3 pos = transform.position;
                pos.y = GameMessages.Instance.lowestMessageRoot.position.y;
                transform.position = pos;
            }
        }
    }

    public void OnTooltip(bool show)
    {
        if (show)
        {
            overGUI = true;
        }
        else
        {
            overGUI = false;
        }
    }

    public void OnClick()
    {
        //if clicked with right mouse/with a controller button, fade message instead
        if(UICamera.currentTouchID == -2)
        {
            creationTime = 0;//reset animation
        }
        else
        {
            GoTo();
        }
    }

    public void GoTo()
    {
        // A message at the world origin with no entity cannot be navigated to.
        if (entity == null && position == Vector3.zero)
            return;

        if (entity != null)
        {
            CameraController.GoTo(entity.CachedTransform.position);
        }
        else
        {
            CameraController.GoTo(position);
        }
    }

}
