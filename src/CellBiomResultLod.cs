/*
 * Spreads one LOD level's render objects across several CellBiomResultLodBaker instances, each
 * capped at templateBakeResult.maxVertsPerMesh vertices. Bake picks the first baker with room,
 * counting vertices still queued, or creates a new one. It records which baker took each
 * BakerLODLevel in cachedLodLevelToBaker, and UnBake, Hide, IsHidden and Show go through that map.
 * SetActive switches each baker's combined scene object on or off.
 */
using UnityEngine;
using System.Collections.Generic;
using DigitalOpus.MB.Core;

public class CellBiomResultLod
{
    public TemplateBakeResult templateBakeResult;
    public List<CellBiomResultLodBaker> bakers = new List<CellBiomResultLodBaker>();
    public Dictionary<BakerLODLevel, CellBiomResultLodBaker> cachedLodLevelToBaker = new Dictionary<BakerLODLevel, CellBiomResultLodBaker>();

    public CellBiomResultLod(TemplateBakeResult templateResult)
    {
        templateBakeResult = templateResult;
    }
   
    public void Bake(Transform instance, BakerLODLevel lodLevel, bool showAfterBake, CellObject2 co)
    {
        for (int i = 0; i < bakers.Count; i++)
        {
            // First fit: with a cap of 65000, bakers at 60000 and 20000, and a level of 10000
            // vertices, the first baker fails (70000) and the second takes the level (30000).
            if (bakers[i].VertexCount + lodLevel.VerticesCount <= templateBakeResult.maxVertsPerMesh)
            {
                // A level already mapped to a baker is logged and not baked a second time.
                if (cachedLodLevelToBaker.ContainsKey(lodLevel))
                {
                    Debug.LogWarning("Lod Level of " + instance.ToString() + " already in baker?");
                    return;
                }
                bakers[i].Bake(instance, lodLevel, showAfterBake, co);
                cachedLodLevelToBaker.Add(lodLevel, bakers[i]);
                return;
            }
        }
        // Reached when no baker has room or the list is empty, so the duplicate check runs again
        // before a new baker is created.
        if (cachedLodLevelToBaker.ContainsKey(lodLevel))
        {
            Debug.LogWarning("Lod Level of " + instance.ToString() + " already in baker?");
            return;
        }
        CellBiomResultLodBaker newBaker = new CellBiomResultLodBaker(templateBakeResult);
        bakers.Add(newBaker);
        newBaker.Bake(instance, lodLevel, showAfterBake, co);
        cachedLodLevelToBaker.Add(lodLevel, newBaker);
    }
    public void UnBake(Transform instance, BakerLODLevel lodLevel)
    {
        if (!cachedLodLevelToBaker.ContainsKey(lodLevel))
            return;

        cachedLodLevelToBaker[lodLevel].UnBake(instance, lodLevel);
        cachedLodLevelToBaker.Remove(lodLevel);
    }

    public void Hide(Transform instance, BakerLODLevel lodLevel)
    {
        // Hide, IsHidden and Show need the level to be mapped; otherwise the dictionary lookup
        // throws KeyNotFoundException.
        cachedLodLevelToBaker[lodLevel].Hide(instance, lodLevel);
    }
    public bool IsHidden(BakerLODLevel lodLevel)
    {
        return cachedLodLevelToBaker[lodLevel].IsHidden(lodLevel);
    }
    public void Show(Transform instance, BakerLODLevel lodLevel)
    {
        cachedLodLevelToBaker[lodLevel].Show(instance, lodLevel);
    }
    public void SetActive(bool value)
    {
        for (int j = 0; j < bakers.Count; j++)
        {
            // Bakers that have no combined scene object yet are skipped.
            if (bakers[j].meshBaker.resultSceneObject != null)
            {
                bakers[j].meshBaker.resultSceneObject.SetActive(value);
            }
        }
    }

    public void RemoveBaker()
    {
        foreach (var baker in bakers)
        {
            baker.RemoveBaker();
        }
        // Both collections are cleared after every baker is torn down, so later lookups find no
        // level.
        bakers.Clear();
        cachedLodLevelToBaker.Clear();
    }
}
