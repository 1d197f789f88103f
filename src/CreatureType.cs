/*
 * Serializable creature data adding aggression, controllability and a melee accuracy from 0 to 1
 * to GameEntityType.
 */
using UnityEngine;
using System;

[Serializable()]
public class CreatureType : GameEntityType {
	[Tooltip("Agressive creatures attack others (animals vs. humans, humans vs. humans)")]
	public bool aggressive;
	public bool controllable;

	[Range(0f, 1f)]
	[Tooltip("Attack Accuracy at the nearest")]
	public float MeleeAccuracy = 0.5f;
}
