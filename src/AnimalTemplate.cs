/*
 * Serializable animal template adding random death material lists and a default scale.
 */
using UnityEngine;

[System.Serializable]
public class AnimalTemplate : GameEntityTypeTemplate {
	public MaterialListObject[] randomDeathMats;
	public Vector3 defaultScale;	
}
