/*
 * Adds combined storage and work stack prefabs to an entity template; ground piles spawn the
 * storage one.
 */
using UnityEngine;

[System.Serializable]
public class ResourceTemplate : GameEntityTypeTemplate
{
    public GameObject combinedStorageStackPrefab;
    public GameObject combinedWorkStackPrefab;
}
