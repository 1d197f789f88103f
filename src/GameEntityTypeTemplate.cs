/*
 * Serializable per-template data tying a prefab and pool name to its draw-mesh LOD data, bake
 * results, random material lists and spawn and despawn options.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameEntityTypeTemplate : GameTypeTemplate
{
    public string PrefabPoolName;
    public GameObject Prefab;

    public bool DrawMesh;
    public DrawMeshInfoLOD[] meshInfoLods;

    [TooltipAttribute("Result file for the cluster manager")]
    public TemplateBakeResult[] bakeResults;

    public MaterialListObject[] randomMats;
    public bool placeWhenActive;
    [TooltipAttribute("Don't deactivate after activate?")]
    public bool disableDeactivation;

    public bool sendMessageOnDespawn = true;
    public bool deactivateGameObjectOnDespawn = true;

    /// <summary>
    /// Rebuilds meshInfoLods as three LOD slots from the prefab's BakerLODs, inactive ones
    /// included. Level j of every BakerLOD adds one DrawMeshInfo per blend item to slot j, carrying
    /// the level mesh, the item's material and submesh index, and the render object's world scale.
    /// For example, two BakerLODs whose level 0 has two blend items each put four entries in slot
    /// 0. A level index of 3 or more falls outside the array and throws.
    /// </summary>
    public void ReadMeshInfos()
    {
        DrawMesh = true;

        meshInfoLods = new DrawMeshInfoLOD[3];
        for (int i = 0; i < meshInfoLods.Length; i++)
        {
            meshInfoLods[i] = new DrawMeshInfoLOD();
        }

        var bakerLods = Prefab.GetComponentsInChildren<BakerLOD>(true);
        foreach (BakerLOD bakerLod in bakerLods)
        {            
            for (int j = 0; j < bakerLod.lodLevels.Length; j++)
            {
                for (int k = 0; k < bakerLod.lodLevels[j].blendItems.Length; k++)
                {
                    var miLod = new DrawMeshInfo();
                    miLod.mesh = bakerLod.lodLevels[j].mesh;
                    miLod.material = bakerLod.lodLevels[j].blendItems[k].material;
                    miLod.submesh = bakerLod.lodLevels[j].blendItems[k].index;
                    miLod.scale = bakerLod.lodLevels[j].renderGO.transform.lossyScale;
                    var l = meshInfoLods[j].meshInfo == null ? new List<DrawMeshInfo>() : new List<DrawMeshInfo>(meshInfoLods[j].meshInfo);
                    l.Add(miLod);
                    meshInfoLods[j].meshInfo = l.ToArray();
                }
            }
        }
    }
}
