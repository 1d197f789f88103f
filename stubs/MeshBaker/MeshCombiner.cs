// Stand-in for Mesh Baker's combiner (DigitalOpus.MB.Core): source meshes' vertices and triangles combined into one mesh for real, with objects shown or hidden by their triangles.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalOpus.MB.Core
{
	// A texture property of a shader; the callers only name the type.
	public class ShaderTextureProperty
	{
	}

	// One source object in the combined mesh: its geometry in world space when it was added.
	public class MB_DynamicGameObject
	{
		public bool show = true;
		internal GameObject gameObject;
		internal Vector3[] vertices;
		internal int[] triangles;
	}

	public abstract class MB3_MeshCombiner
	{
		public MB2_TextureBakeResults textureBakeResults;
		public MB_RenderType renderType;
		public bool doCol;
		// The combined object; its one child holds the renderer.
		public GameObject resultSceneObject;
		public Renderer targetRenderer;

		public abstract bool AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs, bool disableRendererInSource);

		public abstract void Apply();
	}

	public class MB3_MeshCombinerSingle : MB3_MeshCombiner
	{
		// Source objects by instance id.
		public Dictionary<int, MB_DynamicGameObject> _instance2combined_map = new Dictionary<int, MB_DynamicGameObject>();
		readonly List<MB_DynamicGameObject> m_Objects = new List<MB_DynamicGameObject>();
		readonly Mesh m_Mesh = new Mesh();

		public Mesh GetMesh()
		{
			return m_Mesh;
		}

		// The source objects in the order they were added.
		public List<GameObject> GetObjectsInCombined()
		{
			return m_Objects.ConvertAll(o => o.gameObject);
		}

		// Deletes first, then adds each object's mesh (from its MeshFilter or SkinnedMeshRenderer)
		// as it stands now; Apply writes the result into the combined mesh.
		public override bool AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs, bool disableRendererInSource)
		{
			bool ok = true;
			if (deleteGOs != null)
			{
				foreach (GameObject go in deleteGOs)
				{
					MB_DynamicGameObject dgo;
					if (!ReferenceEquals(go, null) && _instance2combined_map.TryGetValue(go.GetInstanceID(), out dgo))
					{
						_instance2combined_map.Remove(go.GetInstanceID());
						m_Objects.Remove(dgo);
					}
				}
			}
			if (gos == null)
			{
				return ok;
			}
			foreach (GameObject go in gos)
			{
				if (go == null || _instance2combined_map.ContainsKey(go.GetInstanceID()))
				{
					Debug.LogWarning("MB3_MeshCombinerSingle: object is null or already in the combined mesh");
					ok = false;
					continue;
				}
				MeshFilter filter = go.GetComponent<MeshFilter>();
				SkinnedMeshRenderer skinned = go.GetComponent<SkinnedMeshRenderer>();
				Mesh mesh = filter != null ? filter.sharedMesh : skinned != null ? skinned.sharedMesh : null;
				if (mesh == null)
				{
					Debug.LogError("MB3_MeshCombinerSingle: " + go.name + " has no mesh");
					ok = false;
					continue;
				}
				MB_DynamicGameObject dgo = new MB_DynamicGameObject();
				dgo.gameObject = go;
				dgo.vertices = mesh.vertices;
				dgo.triangles = mesh.triangles;
				Transform t = go.transform;
				for (int i = 0; i < dgo.vertices.Length; i++)
				{
					dgo.vertices[i] = t.TransformPoint(dgo.vertices[i]);
				}
				_instance2combined_map.Add(go.GetInstanceID(), dgo);
				m_Objects.Add(dgo);
				Renderer r = go.GetComponent<Renderer>();
				if (disableRendererInSource && r != null)
				{
					r.enabled = false;
				}
			}
			return ok;
		}

		// Builds the combined mesh, and on the first call the result object with its renderer.
		public override void Apply()
		{
			List<Vector3> verts = new List<Vector3>();
			foreach (MB_DynamicGameObject o in m_Objects)
			{
				verts.AddRange(o.vertices);
			}
			m_Mesh.triangles = new int[0];
			m_Mesh.vertices = verts.ToArray();
			ApplyShowHide();
			if (resultSceneObject == null)
			{
				resultSceneObject = new GameObject("CombinedMesh-" + (textureBakeResults != null ? textureBakeResults.name : "mesh"));
				GameObject holder = new GameObject(resultSceneObject.name + "-mesh");
				holder.transform.SetParent(resultSceneObject.transform, false);
				if (renderType == MB_RenderType.skinnedMeshRenderer)
				{
					SkinnedMeshRenderer smr = holder.AddComponent<SkinnedMeshRenderer>();
					smr.sharedMesh = m_Mesh;
					targetRenderer = smr;
				}
				else
				{
					holder.AddComponent<MeshFilter>().sharedMesh = m_Mesh;
					targetRenderer = holder.AddComponent<MeshRenderer>();
				}
				if (textureBakeResults != null && textureBakeResults.resultMaterials != null)
				{
					targetRenderer.sharedMaterials = System.Array.ConvertAll(textureBakeResults.resultMaterials, m => m != null ? m.combinedMaterial : null);
				}
			}
		}

		// Sets the show flag of objects in the combined mesh; false when one of them is not in it.
		public bool ShowHideGameObjects(GameObject[] toShow, GameObject[] toHide)
		{
			return Flag(toShow, true) & Flag(toHide, false);
		}

		bool Flag(GameObject[] gos, bool show)
		{
			bool ok = true;
			if (gos != null)
			{
				foreach (GameObject go in gos)
				{
					MB_DynamicGameObject dgo;
					if (!ReferenceEquals(go, null) && _instance2combined_map.TryGetValue(go.GetInstanceID(), out dgo))
					{
						dgo.show = show;
					}
					else
					{
						ok = false;
					}
				}
			}
			return ok;
		}

		// The combined mesh keeps every vertex but only the shown objects' triangles.
		public void ApplyShowHide()
		{
			List<int> tris = new List<int>();
			int at = 0;
			foreach (MB_DynamicGameObject o in m_Objects)
			{
				if (o.show)
				{
					foreach (int i in o.triangles)
					{
						tris.Add(i + at);
					}
				}
				at += o.vertices.Length;
			}
			m_Mesh.triangles = tris.ToArray();
		}

		public void UpdateSkinnedMeshApproximateBounds()
		{
			m_Mesh.RecalculateBounds();
		}

		public void ClearMesh()
		{
			ClearBuffers();
			m_Mesh.Clear();
		}

		public void ClearBuffers()
		{
			m_Objects.Clear();
			_instance2combined_map.Clear();
		}
	}
}
