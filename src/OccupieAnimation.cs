/*
 * Animator bool name with a job item and two percentage bounds; Indian clears animationClip when
 * leaving a spot.
 */
using System;
using UnityEngine;

[System.Serializable]
public class OccupieAnimation {
	public string animationClip = string.Empty;
	public JobItem jobItem;
	public int showFromPercentage;
	public int showTillPercentage;
}
