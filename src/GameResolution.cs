/*
 * Serializable pair of a screen width and height.
 */
using UnityEngine;

[System.Serializable ()]
public class GameResolution {
	public int width;
	public int height;
}
