/*
 * Holds one LOD entry of a BakerLOD: a renderer with its blend items, a cached GameObject and
 * vertex count, and the show and hide rules that SetLod applies.
 */
using UnityEngine;
using System;

[System.Serializable]
public class BakerLODLevel
{
	public Renderer renderer;
	public GameWeather.BlendItem[] blendItems;

	[HideInInspector]
	public BakerLOD bakerLod;

	public bool baked;

	[HideInInspector]
	public bool IsHidden;

	[HideInInspector]
	public Mesh mesh
	{
		get
		{
			MeshFilter filter = renderGO.GetComponent<MeshFilter>();
			if (filter != null)
			{
				return filter.sharedMesh;
			}

			return null;
		}
	}

	int verts;
	public int VerticesCount
	{
		get
		{
			// Zero means not yet counted, so the count is read once and reused; a mesh with no
			// vertices is read again on every call.
			if (verts == 0)
			{
				if (renderer is SkinnedMeshRenderer)
				{
					SkinnedMeshRenderer smr = (SkinnedMeshRenderer) renderer;
					verts = smr.sharedMesh.vertexCount;
				}
				else
				{
					MeshFilter mf = renderGO.GetComponent<MeshFilter>();
					verts = mf.mesh.vertexCount;
				}
			}

			return verts;
		}
	}

	GameObject cachedGameObject;
	public GameObject renderGO
	{
        get
        {
            if (cachedGameObject == null)
            {
                cachedGameObject = renderer.gameObject;
            }
            return cachedGameObject;
        }
	}

	public void Show(bool bakeAfterSpawn, bool dontBake)
	{
		// A hidden level gets its renderer turned on when shown, and a baked one gets it turned
		// off; the GameObject is activated either way.
		if (IsHidden)
		{
			renderer.enabled = true;
		}
        else if (baked)
        {
            renderer.enabled = false;
        }

		if (!renderGO.activeInHierarchy)
		{
			renderGO.SetActive(true);
		}
	}
	
	public void Hide(BakerLODLevel nextLevel)
	{
		// Hide turns the renderer off only for hidden levels.
		if (IsHidden)
		{
			renderer.enabled = false;
		}

		// The GameObject stays active when the next level uses the same one, so a shared object is
		// not switched off and back on.
		if (nextLevel == null || nextLevel.renderGO != renderGO)
		{
			renderGO.SetActive(false);
		}
	}

    public void HideRenderer()
    {
        renderer.enabled = false;
    }

    public void ShowRenderer()
    {
        renderer.enabled = true;
    }
}
