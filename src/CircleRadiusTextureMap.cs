/*
 * A serializable radius-to-texture pair, editable in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class CircleRadiusTextureMap {

	public float radius;
	public Texture texture;
}
