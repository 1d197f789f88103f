/*
 * Draws a rectangle outline as four Vectrosity lines at a fixed height, one per side, between
 * corners that subclasses set. The lines are created in OnEnable only once the sky camera exists;
 * until then Update retries creation every frame. After that, Update rebuilds each side in a
 * shared point list, draws it and reapplies the colour. OnDisable destroys all four lines, and
 * buildingTransform must be set before creation because line names and offsets use it.
 */
using UnityEngine;
using GameUtils;
using Vectrosity;

public class AreaLineRenderer : MonoBehaviour {
	public Color LineColor;
	/// <summary>
	/// Side order by index is up, right, down, left.
	/// </summary>
	VectorLine[] lineInfo = new VectorLine[4];
	/// <summary>
	/// Every corner is projected onto this Y before drawing.
	/// </summary>
	const float height = 10.05f;
	/// <summary>
	/// width is the line thickness given at creation; bWidth stretches each side past its corners
	/// along the building's forward or right axis.
	/// </summary>
	public float width = 2f, bWidth = 2f;
	
	protected Vector3 buildAreaCorner1, buildAreaCorner2, buildAreaCorner3, buildAreaCorner4;

    /// <summary>
    /// Reused for every side and cleared before each one is filled.
    /// </summary>
    System.Collections.Generic.List<Vector3> path = new System.Collections.Generic.List<Vector3>();

    protected Transform buildingTransform;

	// Update is called once per frame
	protected virtual void Update () {
        if (lineInfo[0] == null) OnEnable();
        if (lineInfo[0] == null) return;
        path.Clear();
        //up
        path.Add(buildAreaCorner1.ToY(height) - buildingTransform.forward * bWidth);
        // The up side runs from corner 1 to corner 2 and is extended by bWidth at both ends along
        // forward.
        path.Add(buildAreaCorner2.ToY(height) + buildingTransform.forward * bWidth);
        lineInfo[0].points3 = path;
        lineInfo[0].Draw3D();
        
        path.Clear();
        //right
        path.Add(buildAreaCorner2.ToY(height) - buildingTransform.right * bWidth);
        path.Add(buildAreaCorner3.ToY(height) + buildingTransform.right * bWidth);
        lineInfo[1].points3 = path;
        lineInfo[1].Draw3D();
        
        path.Clear();
        //down
        path.Add(buildAreaCorner3.ToY(height) + buildingTransform.forward * bWidth);
        path.Add(buildAreaCorner4.ToY(height) - buildingTransform.forward * bWidth);
        lineInfo[2].points3 = path;
        lineInfo[2].Draw3D();
        
        path.Clear();
        //left
        path.Add(buildAreaCorner4.ToY(height) + buildingTransform.right * bWidth);
        path.Add(buildAreaCorner1.ToY(height) - buildingTransform.right * bWidth);
        lineInfo[3].points3 = path;
        lineInfo[3].Draw3D();

        // The colour is reapplied every frame after drawing, so changes to LineColor show at once.
        SetLineColor(LineColor);
	}


    protected void SetLineColor(Color color) {
        // Sets _Color on each line's material and needs all four lines to exist.
        for (var i = 0; i < lineInfo.Length; i++) lineInfo[i].material.SetColor("_Color", color);
	}

    void OnEnable()
    {
        // No lines are created without the sky camera; Update retries until they exist, and
        // OnDisable expects all four to exist.
        if (SkyCam.SkyCamera == null) return;
        VectorLine.SetCamera3D(SkyCam.SkyCamera);

        // The building transform's instance ID keeps each building's line names distinct.
        lineInfo[0] = new VectorLine("balr" + buildingTransform.GetInstanceID(),
            path, width, LineType.Continuous) {layer = 0};
        lineInfo[1] = new VectorLine("balr2" + buildingTransform.GetInstanceID(),
            path, width, LineType.Continuous) { layer = 0 };
        lineInfo[2] = new VectorLine("balr3" + buildingTransform.GetInstanceID(),
            path, width, LineType.Continuous) { layer = 0 };
        lineInfo[3] = new VectorLine("balr4" + buildingTransform.GetInstanceID(),
            path, width, LineType.Continuous) { layer = 0 };
	}

    void OnDisable()
    {
        for (var i = 0; i < lineInfo.Length; i++)
            VectorLine.Destroy(ref lineInfo[i]);
    }
}
