/*
 * Map marker for a trading post that forwards a click to TransportRoutes to add the post. It lists
 * each route position the post holds in its label, and comes to the front by raising its own depth
 * after every marker is sent back.
 */
using UnityEngine;
using System.Collections.Generic;
public class TradingPostMarker : MonoBehaviour
{
    public Tradingpost tradingPost;
    public UILabel positionLabel;
    public UISprite btnSprite;
    private List<int> positions = new List<int>();



    public void AddTradingPost()
    {
        TransportRoutes.AddTradingPost(tradingPost);
    }

    public void SetPosition(int position)
    {
        positions.Add(position);

        RenderLabel();
    }

    public void ClearPositions()
    {
        positions.Clear();
        positionLabel.text = string.Empty;
    }

    public void ShowInFront()
    {
        MapController.SetAllMarkersToBackground();

        btnSprite.depth = 14;
        positionLabel.depth = 14;
    }

    private void RenderLabel()
    {
        positionLabel.text = string.Empty;

        for (int p = 0; p < positions.Count; p++)
        {
            positionLabel.text += positions[p] + ",";
        }

        // Drops the trailing comma, so positions 2 and 5 show as "2,5".
        positionLabel.text = positionLabel.text.TrimEnd(',');
    }
}
