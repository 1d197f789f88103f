// Stand-in for Mesh Baker and its LOD manager (MB3_MeshBaker, MB2_TextureBakeResults, MB2_LOD, MB2_LODManager): the baker combines through MB3_MeshCombinerSingle; LOD switching is not driven.
using System;
using DigitalOpus.MB.Core;
using UnityEngine;

// One combined material of a bake result.
[Serializable]
public class MB_MultiMaterial
{
	public Material combinedMaterial;
}

// The asset that a texture bake produced: its combined materials.
public class MB2_TextureBakeResults : ScriptableObject
{
	public MB_MultiMaterial[] resultMaterials = new MB_MultiMaterial[0];
}

// A component that combines the objects given to it into one mesh.
public class MB3_MeshBaker : MonoBehaviour
{
	public MB2_TextureBakeResults textureBakeResults;
	// Each baker, a clone too, has its own combiner.
	[NonSerialized]
	MB3_MeshCombinerSingle m_Combiner;

	public MB3_MeshCombiner meshCombiner
	{
		get
		{
			if (m_Combiner == null)
			{
				m_Combiner = new MB3_MeshCombinerSingle();
			}
			m_Combiner.textureBakeResults = textureBakeResults;
			return m_Combiner;
		}
	}

	public bool AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs, bool disableRendererInSource)
	{
		return meshCombiner.AddDeleteGameObjects(gos, deleteGOs, disableRendererInSource);
	}

	public void Apply()
	{
		meshCombiner.Apply();
	}
}

// An object with level-of-detail renderers; the manager that would switch and bake them is not
// driven here, so the levels stay as set.
public class MB2_LOD : MonoBehaviour
{
	public enum SwitchDistanceSetup
	{
		notSetup = 0,
		setup = 2
	}

	[Serializable]
	public class LOD
	{
		public Renderer lodObject;
	}

	public LOD[] levels = new LOD[0];
	public SwitchDistanceSetup setupStatus;
	public Vector3 position;
	public int currentLevelIdx;

	protected virtual void OnEnable()
	{
	}

	public virtual void OnBakeUpdated()
	{
	}

	public virtual void OnBakeRemoved()
	{
	}

	public virtual void OnBakeAdded()
	{
	}
}

public class MB2_LODManager : MonoBehaviour
{
}
