/*
 * Appearance template for a human: sex, materials, hat, hair and job item placements, horse seat
 * offset, head profile index and icon range.
 */
using UnityEngine;

[System.Serializable]
public class HumanTemplate : GameEntityTypeTemplate {
	public HumanSex Sex;
	public Material[] materials;
	public HumanItemPosition[] hats;
	public HumanItemPosition[] hairs;
	public HumanJobItemPosition[] items;
	public Vector3 localHorsePosition = new Vector3(0f, 0f, -0.35f);
	public int headProfilePosition = 1;
	public float iconRange = 0.71f;
}
