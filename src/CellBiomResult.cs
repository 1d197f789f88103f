/*
 * Groups combined-mesh results for one template bake result by LOD index, passing each call on to
 * one CellBiomResultLod per level. Bake creates each level's entry when it is first needed, keyed
 * by the level's position in bakerLod.lodLevels, so keys run without gaps from 0. UnBake, Hide,
 * IsHidden and Show index those entries directly, so a Bake with at least as many levels must come
 * first.
 */
using UnityEngine;
using System.Collections.Generic;
using DigitalOpus.MB.Core;

public class CellBiomResult
{
    public TemplateBakeResult templateBakeResult;
    public Dictionary<int, CellBiomResultLod> resultLods = new Dictionary<int, CellBiomResultLod>();

    public CellBiomResult(TemplateBakeResult templateResult)
    {
        templateBakeResult = templateResult;
        // Each instance adds itself to the static ClusterManager2.cellBiomResultLodObjects list
        // when it is constructed.
        ClusterManager2.cellBiomResultLodObjects.Add(this);
    }

    public void Bake(Transform instance, BakerLOD bakerLod, bool showAfterBake, CellObject2 co)
    {

        for (int i = 0; i < bakerLod.lodLevels.Length; i++)
        {
            if (!resultLods.ContainsKey(i))
                resultLods.Add(i, new CellBiomResultLod(templateBakeResult));
            resultLods[i].Bake(instance, bakerLod.lodLevels[i], showAfterBake, co);
        }
    }
    public void UnBake(Transform instance, BakerLOD bakerLod)
    {
        for (int i = 0; i < bakerLod.lodLevels.Length; i++)
        {
            resultLods[i].UnBake(instance, bakerLod.lodLevels[i]);
        }
    }

    public void Hide(Transform instance, BakerLOD bakerLod)
    {
        for (int i = 0; i < bakerLod.lodLevels.Length; i++)
        {
            if (!resultLods[i].IsHidden(bakerLod.lodLevels[i]))
            {
                resultLods[i].Hide(instance, bakerLod.lodLevels[i]);
            }
        }
    }
    public bool IsHidden(BakerLOD bakerLod)
    {
        // Returns true only when every level reports hidden; with zero levels it stays true.
        bool isHidden = true;
        for (int i = 0; i < bakerLod.lodLevels.Length; i++)
        {
            if (!resultLods[i].IsHidden(bakerLod.lodLevels[i]))
            {
                isHidden = false;
            }
        }
        return isHidden;
    }
    public void Show(Transform instance, BakerLOD bakerLod)
    {
        for (int i = 0; i < bakerLod.lodLevels.Length; i++)
        {
           resultLods[i].Show(instance, bakerLod.lodLevels[i]);
        }
    }


    public void SetLod(int idx)
    {
        // Relies on keys 0..Count-1 as Bake creates them: with 3 levels and idx 1, levels 0 and 2
        // are deactivated and level 1 is activated; an idx outside the keys leaves every level
        // inactive.
        for (int i = 0; i < resultLods.Count; i++)
        {
            if (i != idx)
                resultLods[i].SetActive(false);
        }
        if (resultLods.ContainsKey(idx))
            resultLods[idx].SetActive(true);
    }

    public void RemoveBaker()
    {
        foreach (var result in resultLods)
        {
            result.Value.RemoveBaker();
        }
        resultLods.Clear();
    }
}
