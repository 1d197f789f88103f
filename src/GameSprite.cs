/*
 * An asset that wraps a sprite name and returns that name unchanged from ToString.
 */
using System;
using UnityEngine;

[Serializable]
public class GameSprite : ScriptableObject {
	public string spriteName;

	public override string ToString() {
		return spriteName;
	}
}
