/*
 * Each frame, pins the widget's left and bottom edges to the target's low side and its right and
 * top edges to the target's high side, offset by the pixel fields.
 */
using UnityEngine;

public class AnchorTextureHolder : MonoBehaviour
{
	private UIWidget uiWidget;

	public Transform target;

	public int left;

	public int right;

	public int bottom;

	public int top;

	private void Awake()
	{
		uiWidget = GetComponent<UIWidget>();
	}

	private void Update()
	{
		uiWidget.leftAnchor.Set(target, 0f, left);
		uiWidget.rightAnchor.Set(target, 1f, right);
		uiWidget.bottomAnchor.Set(target, 0f, bottom);
		uiWidget.topAnchor.Set(target, 1f, top);
	}
}
