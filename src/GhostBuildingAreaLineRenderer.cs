/*
 * Draws the placement outline for a ghost building, reading the parent's GhostBuilding, so it must
 * sit on a child of one. Each frame it copies the ghost's corners and pushes each one outward by
 * bWidth along the ghost's right and forward axes. It then colours the line by IsBuildable and
 * lets the base class draw.
 */
using UnityEngine;
using PathologicalGames;

public class GhostBuildingAreaLineRenderer : AreaLineRenderer {
	private GhostBuilding ghostBuilding;
	
	private void Awake()
	{
		buildingTransform = transform.parent;
		ghostBuilding = transform.parent.GetComponent<GhostBuilding>();		
	}
	protected override void Update()
	{
		// Corners 1 and 2 move along +right and corners 3 and 4 along -right, while corners 1 and
		// 4 move along -forward and corners 2 and 3 along +forward.
		buildAreaCorner1 = ghostBuilding.BuildAreaCorner1 + ghostBuilding.CachedTransform.right * bWidth + - ghostBuilding.CachedTransform.forward * bWidth;
		buildAreaCorner2 = ghostBuilding.BuildAreaCorner2 + ghostBuilding.CachedTransform.right * bWidth + ghostBuilding.CachedTransform.forward * bWidth;
		buildAreaCorner3 = ghostBuilding.BuildAreaCorner3 - ghostBuilding.CachedTransform.right * bWidth + ghostBuilding.CachedTransform.forward * bWidth;
		buildAreaCorner4 = ghostBuilding.BuildAreaCorner4 - ghostBuilding.CachedTransform.right * bWidth + - ghostBuilding.CachedTransform.forward * bWidth;

		if(ghostBuilding.IsBuildable)
			LineColor = GameManager.Instance.areaBgGrantColor;
		else
			LineColor = GameManager.Instance.areaBgDenyColor;
		
		base.Update();
	}
}
