// Stand-in for NGUI (layout): grids and tables place their children for real; scroll views move nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
		CellSnap,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive;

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
	/// The children in layout order, inactive ones left out when hideInactive is set.
	/// </summary>
	public List<Transform> GetChildList()
	{
		return NGUIMath.SortedChildren(transform, hideInactive, (int)sorting);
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
	/// Puts the children in cells of cellWidth by cellHeight from the grid's origin, right and down,
	/// maxPerLine to a line (0: one line); Vertical fills columns first; CellSnap rounds each child to its nearest cell.
	/// </summary>
	public void Reposition()
	{
		repositionNow = false;
		int x = 0;
		int y = 0;
		foreach (Transform child in GetChildList())
		{
			Vector3 pos = child.localPosition;
			if (arrangement == Arrangement.CellSnap)
			{
				if (cellWidth > 0f)
				{
					pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
				}
				if (cellHeight > 0f)
				{
					pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
				}
			}
			else if (arrangement == Arrangement.Horizontal)
			{
				pos = new Vector3(cellWidth * x, -cellHeight * y, pos.z);
			}
			else
			{
				pos = new Vector3(cellWidth * y, -cellHeight * x, pos.z);
			}
			child.localPosition = pos;
			if (maxPerLine > 0 && ++x >= maxPerLine)
			{
				x = 0;
				y++;
			}
		}
	}
}

public class UITable : MonoBehaviour
{
	public enum Direction
	{
		Down,
		Up,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
	}

	/// <summary>
	/// Children to a row; 0 puts them all in one row.
	/// </summary>
	public int columns;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;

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
	/// Each child gets a cell as big as its widgets plus padding on each side; a column is as wide as its widest cell
	/// and a row as tall as its tallest. Rows go down from the origin (up for Direction.Up), each child's widgets put at
	/// its cell's top-left corner (bottom-left going up).
	/// </summary>
	public void Reposition()
	{
		repositionNow = false;
		List<Transform> children = NGUIMath.SortedChildren(transform, hideInactive, (int)sorting);
		int n = children.Count;
		int cols = columns > 0 ? columns : Mathf.Max(n, 1);
		Bounds[] bounds = new Bounds[n];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[(n + cols - 1) / cols];
		for (int i = 0; i < n; i++)
		{
			Bounds b = NGUIMath.WidgetBounds(transform, children[i]);
			b.center -= children[i].localPosition;
			bounds[i] = b;
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], b.size.x + padding.x * 2f);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], b.size.y + padding.y * 2f);
		}
		float y = 0f;
		for (int r = 0; r < rowHeight.Length; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < n; c++)
			{
				int i = r * cols + c;
				Vector3 pos = children[i].localPosition;
				pos.x = x + padding.x - bounds[i].min.x;
				pos.y = direction == Direction.Down ? -(y + padding.y) - bounds[i].max.y : y + padding.y - bounds[i].min.y;
				children[i].localPosition = pos;
				x += colWidth[c];
			}
			y += rowHeight[r];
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
