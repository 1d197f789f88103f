/*
 * A serializable wrapper around an array of BuildingProductionResource entries.
 */
using UnityEngine;

[System.Serializable]
public class BuildingProduction {
	public BuildingProductionResource[] productionResources;
}
