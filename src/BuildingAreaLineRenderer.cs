/*
 * Each frame, feeds AreaLineRenderer corners taken from the parent Building's BuildAreaCorners,
 * pushed out by bWidth along the building's right and forward axes, and then lets the base class
 * draw them. Awake binds the transform and the Building from the parent.
 */
using UnityEngine;

public class BuildingAreaLineRenderer : AreaLineRenderer {

	public BoxCollider buildingAreaCollider;

	private Building building;

	void Awake() {
        buildingTransform = transform.parent;
        building = transform.parent.GetComponent<Building>();
    }

    protected override void Update () {
		// 2D corner x/y become world X/Z; the Y of 10 is replaced later by the base height. Signs:
		// corner 1 is +right −forward, 2 is +right +forward, 3 is −right +forward, 4 is −right
		// −forward.
		base.buildAreaCorner1 = new Vector3(building.BuildAreaCorners [0].x, 10, building.BuildAreaCorners [0].y) + building.CachedTransform.right * bWidth - building.CachedTransform.forward * bWidth;
		base.buildAreaCorner2 = new Vector3(building.BuildAreaCorners [1].x, 10, building.BuildAreaCorners [1].y) + building.CachedTransform.right * bWidth + building.CachedTransform.forward * bWidth;
		base.buildAreaCorner3 = new Vector3(building.BuildAreaCorners [2].x, 10, building.BuildAreaCorners [2].y) - building.CachedTransform.right * bWidth + building.CachedTransform.forward * bWidth;
		base.buildAreaCorner4 = new Vector3(building.BuildAreaCorners [3].x, 10, building.BuildAreaCorners [3].y) - building.CachedTransform.right * bWidth - building.CachedTransform.forward * bWidth;

		
		base.Update ();
	}


}
