/*
 * On Awake it sets the render queue, default 3500, on this renderer's own material instance.
 */
using UnityEngine;

public class RenderQueueChanger : MonoBehaviour {
	public int renderQueue = 3500;
	void Awake () {
		var mat = gameObject.GetComponent<Renderer>().material;
		mat.renderQueue = renderQueue;
	}
}
