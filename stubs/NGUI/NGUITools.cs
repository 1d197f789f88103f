// Stand-in for NGUI (NGUITools, NGUIMath): children, pixel rounding and widget bounds, computed for real.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// Instantiates the prefab under the parent at local position zero, no rotation, scale one, on the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		if (parent == null)
		{
			return UnityEngine.Object.Instantiate(prefab);
		}
		GameObject go = UnityEngine.Object.Instantiate(prefab, parent.transform, false);
		Transform t = go.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	/// <summary>
	/// Each widget in the hierarchy made pixel perfect; other objects get their position and scale rounded.
	/// </summary>
	public static void MakePixelPerfect(Transform t)
	{
		UIWidget w = t.GetComponent<UIWidget>();
		if (w != null)
		{
			w.MakePixelPerfect();
		}
		else
		{
			t.localPosition = Round(t.localPosition);
			t.localScale = Round(t.localScale);
		}
		for (int i = 0; i < t.childCount; i++)
		{
			MakePixelPerfect(t.GetChild(i));
		}
	}

	public static Vector3 Round(Vector3 v)
	{
		return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
	}
}

public static class NGUIMath
{
	/// <summary>
	/// World-space bounds of the enabled widgets on the active objects under t; zero size at t's position if there are none.
	/// </summary>
	public static Bounds CalculateAbsoluteWidgetBounds(Transform t)
	{
		return WidgetBounds(null, t);
	}

	/// <summary>
	/// Bounds of the widgets under content, in relativeTo's space (world space when null).
	/// </summary>
	internal static Bounds WidgetBounds(Transform relativeTo, Transform content)
	{
		bool any = false;
		Bounds b = new Bounds(relativeTo != null ? relativeTo.InverseTransformPoint(content.position) : content.position, Vector3.zero);
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled)
			{
				continue;
			}
			Vector3 min;
			Vector3 max;
			w.GetLocalCorners(out min, out max);
			Transform wt = w.transform;
			Vector3[] corners = { min, new Vector3(min.x, max.y, 0f), max, new Vector3(max.x, min.y, 0f) };
			foreach (Vector3 c in corners)
			{
				Vector3 p = wt.TransformPoint(c);
				if (relativeTo != null)
				{
					p = relativeTo.InverseTransformPoint(p);
				}
				if (any)
				{
					b.Encapsulate(p);
				}
				else
				{
					b = new Bounds(p, Vector3.zero);
					any = true;
				}
			}
		}
		return b;
	}

	/// <summary>
	/// The children of a grid or table as they stand, inactive ones left out if asked.
	/// </summary>
	internal static List<Transform> Children(Transform parent, bool hideInactive)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf)
			{
				list.Add(child);
			}
		}
		return list;
	}
}
