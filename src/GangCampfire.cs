/*
 * A gang campfire whose placement draws its territory border. A new camp generates a fresh border
 * around its position in the bandit territory colour, while a loaded one redraws the stored border
 * points. Either way the map is then flagged to refresh the border.
 */
using UnityEngine;

public class GangCampfire : Campfire
{
    public int partyId;
    public float buildAtTime;

    public override void OnPlaced()
    {
        if (!loaded)
        {
            BorderPoints = borderTool.GenerateBorder(CachedTransform.position, 18, EntityId, GameManager.Instance.banditTerritoryColor);
        }
        else
        {
            BorderPoints = borderTool.Draw(BorderPoints, EntityId, GameManager.Instance.banditTerritoryColor);
        }

        MapController.RefreshBorder = true;

        base.OnPlaced();
    }
}
