// Stand-in for NGUI (layout): grids and tables place their children for real; scroll views move nothing.
using System.Collections.Generic;
using UnityEngine;

// The scene's layout settings are not set here, so grids and tables keep NGUI's defaults.
public class UIGrid : MonoBehaviour
{
	const float CellWidth = 200f;

	/// <summary>
	/// Set to lay the children out again on the next Update.
	/// </summary>
	public bool repositionNow;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			Reposition();
		}
	}

	/// <summary>
	/// The children in layout order.
	/// </summary>
	public List<Transform> GetChildList()
	{
		return NGUIMath.Children(transform, false);
	}

	public void AddChild(Transform t)
	{
		if (t != null)
		{
			t.parent = transform;
			Reposition();
		}
	}

	/// <summary>
	/// Puts the children in one line of cells CellWidth wide, from the grid's origin to the right.
	/// </summary>
	public void Reposition()
	{
		repositionNow = false;
		List<Transform> children = GetChildList();
		for (int i = 0; i < children.Count; i++)
		{
			children[i].localPosition = new Vector3(CellWidth * i, 0f, children[i].localPosition.z);
		}
	}
}

public class UITable : MonoBehaviour
{
	/// <summary>
	/// Set to lay the children out again on the next Update.
	/// </summary>
	public bool repositionNow;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			Reposition();
		}
	}

	/// <summary>
	/// The active children in one row, each in a cell as wide as its widgets, left to right from the origin; each
	/// child's widgets are put at its cell's top-left corner.
	/// </summary>
	public void Reposition()
	{
		repositionNow = false;
		float x = 0f;
		foreach (Transform child in NGUIMath.Children(transform, true))
		{
			Bounds b = NGUIMath.WidgetBounds(transform, child);
			b.center -= child.localPosition;
			Vector3 pos = child.localPosition;
			pos.x = x - b.min.x;
			pos.y = -b.max.y;
			child.localPosition = pos;
			x += b.size.x;
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public OnDragNotification onDragFinished;
	public OnDragNotification onMomentumMove;
	public OnDragNotification onStoppedMoving;
	public float scrollWheelFactor = 0.25f;
	public UIProgressBar verticalScrollBar;

	/// <summary>
	/// Nothing scrolls on a screen here, so the bars keep their values.
	/// </summary>
	public void UpdateScrollbars()
	{
	}
}
