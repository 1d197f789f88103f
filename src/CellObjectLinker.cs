/*
 * MonoBehaviour that holds a reference to a CellObject2 on a GameObject.
 */
using UnityEngine;

public class CellObjectLinker : MonoBehaviour {
	public CellObject2 cellObject;
}
