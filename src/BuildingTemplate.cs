/*
 * Extends the entity template with a ghost prefab, its pool name and a build-menu flag.
 */
using UnityEngine;

[System.Serializable]
public class BuildingTemplate : GameEntityTypeTemplate
{
    public string GhostPrefabPoolName;
    public GameObject GhostPrefab;
    public bool showInBuildMenu = true;
}
