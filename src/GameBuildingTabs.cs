/*
 * Awake stores this component statically so GetAllTabs can return its inspector-assigned building
 * tab array.
 */
using UnityEngine;

public class GameBuildingTabs : MonoBehaviour
{
    public BuildingTab[] buildingTabs;

    static GameBuildingTabs gbt;
    
    void Awake()
    {
        gbt = this;
    }

    public static BuildingTab[] GetAllTabs()
    {
        return gbt.buildingTabs;
    }
}
