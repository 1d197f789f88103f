/*
 * A serializable pair of an Animation component and the name of a clip.
 */
using UnityEngine;

[System.Serializable]
public class BuildingAnimation {
	public Animation animation;
	public string animationClip;
}
