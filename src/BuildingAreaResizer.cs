/*
 * Runs in edit mode too. On Start, it resets its own local transform and fits the stripe transform
 * to the building-area collider's footprint, inset by the border size on each side. CreateMesh
 * builds a flat frame of four strips, lineSize wide, around center ± size at height 0.01 in the
 * mesh held in m.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BuildingAreaResizer : MonoBehaviour {

	public BoxCollider buildingAreaCollider;
	public Transform stripeTransform;
	Material stripesMaterial;
	/// <summary>
	/// The border width, read from GameManager.areaBorderSizeStatic in Start.
	/// </summary>
	float lineSize;
	MeshFilter filter;
	Mesh m;

    private void Start()
    {
        lineSize = GameManager.areaBorderSizeStatic;

        //set parent transform
        transform.localScale = Vector3.one;
        // With an identity local transform, this object sits exactly on its parent.
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;

        //set strip transform
        var localPos = buildingAreaCollider.center;
        // Y is dropped so the stripe lies at this object's base whatever the collider's vertical
        // center.
        localPos.y = 0;
        stripeTransform.localPosition = localPos;
        stripeTransform.localRotation = Quaternion.identity;
        // Inset by lineSize on both sides: a 10 × 6 collider with lineSize 0.5 gives a scale of 9
        // × 0 × 5; the zero Y scale flattens the stripe.
        stripeTransform.localScale = new Vector3(buildingAreaCollider.size.x - lineSize * 2,
            0, buildingAreaCollider.size.z - lineSize * 2);
    }

    /// <summary>
    /// Needs m assigned before the call; size is a half-extent, so the outer corners sit at center
    /// ± size.
    /// </summary>
    private void CreateMesh(Vector2 center, Vector2 size) {
		m.name = "Mesh";

		// Each outer corner adds four vertices bounding a lineSize square, in the order top-right,
		// top-left, bottom-right, bottom-left.
		m.vertices = new Vector3[] {
			new Vector3(size.x + center.x, 0.01f, size.y + center.y),
			new Vector3(size.x + center.x, 0.01f, size.y + center.y - lineSize),
			new Vector3(size.x + center.x - lineSize, 0.01f, size.y + center.y - lineSize),
			new Vector3(size.x + center.x - lineSize, 0.01f, size.y + center.y),
			new Vector3(-size.x + center.x + lineSize, 0.01f, size.y + center.y),
			new Vector3(-size.x + center.x + lineSize, 0.01f, size.y + center.y - lineSize),
			new Vector3(-size.x + center.x, 0.01f, size.y + center.y - lineSize),
			new Vector3(-size.x + center.x, 0.01f, size.y + center.y),
			new Vector3(size.x + center.x, 0.01f, -size.y + center.y + lineSize),
			new Vector3(size.x + center.x, 0.01f, -size.y + center.y),
			new Vector3(size.x + center.x - lineSize, 0.01f, -size.y + center.y + lineSize),
			new Vector3(size.x + center.x - lineSize, 0.01f, -size.y + center.y),
			new Vector3(-size.x + center.x + lineSize, 0.01f, -size.y + center.y + lineSize),
			new Vector3(-size.x + center.x + lineSize, 0.01f, -size.y + center.y),
			new Vector3(-size.x + center.x, 0.01f, -size.y + center.y + lineSize),
			new Vector3(-size.x + center.x, 0.01f, -size.y + center.y)
		};
		
		
		// Eight triangles, two per strip, in the order top, right, bottom, left, form a frame
		// lineSize wide with the middle left open.
		m.triangles = new int[] {0, 1, 4, 5, 1, 4, 9, 1, 2, 9, 2, 11, 10, 12, 11, 12, 13, 11, 15, 13, 7, 13, 4, 7};
		
		m.RecalculateNormals();
	}
	
	
}
