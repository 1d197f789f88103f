/*
 * Holds the item objects that belong to a job item entity.
 */
using UnityEngine;

public class JobItemEntity : MonoBehaviour {
	public GameObject[] itemObjects;
}
