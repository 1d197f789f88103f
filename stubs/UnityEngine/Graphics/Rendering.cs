// Stand-in for the Unity engine (UnityEngine): renderers, materials, shaders, lights, projectors and the render settings: values held, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Materials keep their properties in a dictionary. A renderer copies a material into its own
	/// the first time material or materials is read, and m_Owner records that copy. Drawing calls,
	/// lights, projectors and the quality settings only hold values or do nothing.
	/// </summary>
	public enum ShadowQuality
	{
		Disable = 0,
		HardOnly = 1,
		All = 2
	}

	public enum ShadowResolution
	{
		Low = 0,
		Medium = 1,
		High = 2
	}

	public class Shader : Object
	{
		// Every shader is there: Find gives one that holds the name asked for.
		public static Shader Find(string name)
		{
			// Each call builds a new Shader, even for a name that no shader has. Unity gives null
			// for an unknown name, and two finds of one name give back the same object. Here they
			// are two objects, and == calls them unequal.
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	// A material is a dictionary of named shader properties.
	public class Material : Object
	{
		readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();
		// The renderer that made this material as its own copy, if any; a clone is nobody's.
		[NonSerialized]
		internal Renderer m_Owner;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			foreach (KeyValuePair<string, object> p in source.m_Properties)
			{
				m_Properties[p.Key] = p.Value;
			}
		}

		internal Shader shader { get; set; }

		public int renderQueue { get; set; } = 2000;

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		T Get<T>(string name)
		{
			object v;
			return m_Properties.TryGetValue(name, out v) && v is T ? (T)v : default(T);
		}

		public void SetColor(string name, Color value)
		{
			m_Properties[name] = value;
		}

		public Color GetColor(string name)
		{
			return Get<Color>(name);
		}

		public void SetFloat(string name, float value)
		{
			m_Properties[name] = value;
		}

		public float GetFloat(string name)
		{
			return Get<float>(name);
		}

		public void SetTexture(string name, Texture value)
		{
			m_Properties[name] = value;
		}

		public Texture GetTexture(string name)
		{
			return Get<Texture>(name);
		}

		public void SetVector(string name, Vector4 value)
		{
			m_Properties[name] = value;
		}

		public void SetMatrix(string name, Matrix4x4 value)
		{
			m_Properties[name] = value;
		}

		public void SetTextureOffset(string name, Vector2 value)
		{
			m_Properties[name + "_ST.offset"] = value;
		}
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0)
				{
					m_Materials = new Material[1];
				}
				m_Materials[0] = value;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		// Reading a material gives this renderer its own copy of it first, as Unity does.
		Material Own(int i)
		{
			Material m = m_Materials[i];
			if (m != null && m.m_Owner != this)
			{
				Material copy = new Material(m);
				copy.name = m.name + " (Instance)";
				copy.m_Owner = this;
				m_Materials[i] = copy;
			}
			return m_Materials[i];
		}

		public Material material
		{
			get { return m_Materials.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++)
				{
					Own(i);
				}
				return (Material[])m_Materials.Clone();
			}
			set { sharedMaterials = value; }
		}

		internal virtual Mesh BoundsMesh
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				return f != null ? f.sharedMesh : null;
			}
		}

		// The world-space box around the mesh's bounds placed by the transform.
		public Bounds bounds
		{
			get
			{
				Mesh m = BoundsMesh;
				return m != null ? Geometry.WorldBounds(transform, m.bounds.center, m.bounds.size) : new Bounds(transform.position, Vector3.zero);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }

		public bool updateWhenOffscreen { get; set; }

		internal override Mesh BoundsMesh
		{
			get { return sharedMesh; }
		}
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;

		public float intensity { get; set; } = 1f;
	}

	public class Projector : Behaviour
	{
		public Material material { get; set; }

		public float orthographicSize { get; set; } = 10f;

		public float aspectRatio { get; set; } = 1f;
	}

	public static class Graphics
	{
		/// <summary>
		/// Both Blit overloads have empty bodies, so dest is left untouched, unlike Unity, which
		/// draws source into dest.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}

		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer)
		{
		}

		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex)
		{
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }

		public static float shadowDistance { get; set; } = 150f;

		public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;

		public static ShadowQuality shadows { get; set; } = ShadowQuality.All;

		public static int vSyncCount { get; set; } = 1;
	}
}
