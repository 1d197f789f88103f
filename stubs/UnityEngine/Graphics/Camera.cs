// Stand-in for the Unity engine (UnityEngine): Camera: nothing rendered, the projection between world, viewport and screen computed for real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RenderingPath
	{
		UsePlayerSettings = -1,
		Forward = 1,
		DeferredShading = 3
	}

	[Flags]
	public enum DepthTextureMode
	{
		None = 0,
		Depth = 1
	}

	// A perspective camera with Unity's default field of view and near plane, which nothing changes here.
	public class Camera : Behaviour
	{
		const float FieldOfView = 60f;
		const float NearClipPlane = 0.3f;

		static readonly List<Camera> s_Cameras = new List<Camera>();

		public Camera()
		{
			s_Cameras.Add(this);
		}

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				s_Cameras.RemoveAll(c => c.m_Destroyed);
				foreach (Camera c in s_Cameras)
				{
					if (c.isActiveAndEnabled && c.CompareTag("MainCamera"))
					{
						return c;
					}
				}
				return null;
			}
		}

		public float orthographicSize { get; set; } = 5f;

		public float farClipPlane { get; set; } = 1000f;

		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

		public DepthTextureMode depthTextureMode { get; set; }

		public RenderTexture targetTexture { get; set; }

		internal int pixelWidth
		{
			get { return targetTexture != null ? targetTexture.width : Screen.width; }
		}

		internal int pixelHeight
		{
			get { return targetTexture != null ? targetTexture.height : Screen.height; }
		}

		internal float aspect
		{
			get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; }
		}

		public void Render()
		{
		}

		// Half the width and height of the view at a distance in front of the camera.
		Vector2 HalfExtents(float depth)
		{
			float h = depth * (float)Math.Tan(FieldOfView * 0.5f * Math.PI / 180.0);
			return new Vector2(h * aspect, h);
		}

		// The camera looks down its local +z; its scale does not enter the view, as in Unity.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			Vector2 half = HalfExtents(local.z);
			if (half.y == 0f)
			{
				return new Vector3(0.5f, 0.5f, local.z);
			}
			return new Vector3((local.x / half.x + 1f) * 0.5f, (local.y / half.y + 1f) * 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			Vector2 half = HalfExtents(position.z);
			Vector3 local = new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z);
			return t.position + t.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
		}

		// From the near plane through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = new Vector3(position.x / pixelWidth, position.y / pixelHeight, NearClipPlane);
			Vector3 origin = ViewportToWorldPoint(v);
			return new Ray(origin, origin - transform.position);
		}
	}
}
