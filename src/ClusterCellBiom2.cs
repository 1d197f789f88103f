/*
 * Bakes, unbakes, hides and shows one cell's objects for a single biome, sending each BakerLOD to
 * a CellBiomResult built from a bake result file. When the weather marks the biome as in a special
 * blend, Bake first has CheckBiomMaterial clone each result file and its combined materials for
 * that biome into a static cache. GetTemplateBakeResultByBiom then uses the clone in place of the
 * original. Bake fills biomResults and the LOD-to-result map; IsHidden, Hide, Show and UnBake read
 * that map, so they act only on LODs baked earlier. RemoveBaker empties both maps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClusterCellBiom2
{
    /// <summary>
    /// Shared by all cells; records each result file that some biome cloned for a special blend.
    /// The check that skips a file already cloned for a biome reads cachedSpecialBiomResults.
    /// </summary>
    public static Dictionary<MB2_TextureBakeResults, bool> cachedWasResultBiomCheck = new Dictionary<MB2_TextureBakeResults, bool>();
    /// <summary>
    /// Maps each biome to its clones, keyed by the original result file. The dictionary is static,
    /// so every cell of a biome reuses the clone made by the first cell that cloned that file.
    /// </summary>
    public static Dictionary<Biome, Dictionary<MB2_TextureBakeResults, TemplateBakeResult>> cachedSpecialBiomResults = new Dictionary<Biome, Dictionary<MB2_TextureBakeResults, TemplateBakeResult>>();

    /// <summary>
    /// Keyed by the result file's ToString(), the same key Bake and UnBake build from each
    /// BakerLOD's forResult. Only LODs whose key is present get baked.
    /// </summary>
    private Dictionary<string, CellBiomResult> biomResults = new Dictionary<string, CellBiomResult>();
    /// <summary>
    /// Reverse lookup from a baked LOD to the CellBiomResult that holds it. IsHidden, Hide and Show
    /// only answer for LODs found here.
    /// </summary>
    private Dictionary<BakerLOD, CellBiomResult> cachedBakerLodToBiomResult = new Dictionary<BakerLOD, CellBiomResult>();

    public Biome biom;

    public ClusterCellBiom2(Biome b)
    {
        this.biom = b;
    }

    public void Bake(Transform instance, List<BakerLOD> bakerLods, TemplateBakeResult[] bakeResults, CellObject2 co)
    {
        // Runs before the lookup loop below, so clones made now are picked up in this same call.
        if (GameWeather.Instance.IsBiomInSpecialBlend(biom))
            CheckBiomMaterial(bakeResults);

        for (int i = 0; i < bakeResults.Length; i++)
        {
            // Uses the original file unless this biome has a clone of it. There is one
            // CellBiomResult per distinct key, so results sharing a key keep the first.
            var res = GetTemplateBakeResultByBiom(biom, bakeResults[i]);
            if (!biomResults.ContainsKey(res.bakeResultFile.ToString()))
                biomResults.Add(res.bakeResultFile.ToString(), new CellBiomResult(res));
        }
        for (int i = 0; i < bakerLods.Count; i++)
        {
            if (!biomResults.ContainsKey(bakerLods[i].forResult.ToString()))
                continue;
            biomResults[bakerLods[i].forResult.ToString()].Bake(instance, bakerLods[i], !bakerLods[i].showOnlyAtNight, co);
            // An LOD that is already mapped is baked again but keeps its first mapping, and a
            // warning is logged.
            if (cachedBakerLodToBiomResult.ContainsKey(bakerLods[i]))
                Debug.LogWarning("BakerLOD already in baker of object " + bakerLods[i].transform + ". Something is wrong");
            else
                cachedBakerLodToBiomResult.Add(bakerLods[i], biomResults[bakerLods[i].forResult.ToString()]);
        }
    }

    public void UnBake(Transform instance, List<BakerLOD> bakerLods)
    {
        for (int i = 0; i < bakerLods.Count; i++)
        {
            if (!biomResults.ContainsKey(bakerLods[i].forResult.ToString()))
                continue;
            biomResults[bakerLods[i].forResult.ToString()].UnBake(instance, bakerLods[i]);
            // Dropping the mapping makes IsHidden report the LOD as hidden and makes Hide and Show
            // ignore it until it is baked again.
            cachedBakerLodToBiomResult.Remove(bakerLods[i]);
        }
    }

    public bool IsHidden(BakerLOD bakerLod)
    {
        if (!cachedBakerLodToBiomResult.ContainsKey(bakerLod))
            return true;
        return cachedBakerLodToBiomResult[bakerLod].IsHidden(bakerLod);
    }

    public void Hide(Transform instance, BakerLOD bakerLod)
    {
        if (!cachedBakerLodToBiomResult.ContainsKey(bakerLod))
            return;
        cachedBakerLodToBiomResult[bakerLod].Hide(instance, bakerLod);
    }

    public void Show(Transform instance, BakerLOD bakerLod)
    {
        if (!cachedBakerLodToBiomResult.ContainsKey(bakerLod))
            return;
        cachedBakerLodToBiomResult[bakerLod].Show(instance, bakerLod);
    }

    public void RemoveBaker()
    {
        // Both maps are cleared, so every later Hide, Show or UnBake does nothing until Bake runs
        // again.
        foreach (var v in biomResults)
            v.Value.RemoveBaker();
        biomResults.Clear();
        cachedBakerLodToBiomResult.Clear();
    }

    /// <summary>
    /// Two-level lookup with fallback. For example, if a clone is stored only for file A under this
    /// biome, A returns its clone and any other file returns origResult unchanged.
    /// </summary>
    private TemplateBakeResult GetTemplateBakeResultByBiom(Biome biom, TemplateBakeResult origResult)
    {
        if (!cachedSpecialBiomResults.ContainsKey(biom))
            return origResult;
        if (!cachedSpecialBiomResults[biom].ContainsKey(origResult.bakeResultFile))
            return origResult;
        return cachedSpecialBiomResults[biom][origResult.bakeResultFile];
    }

    private void CheckBiomMaterial(TemplateBakeResult[] bakeResults)
    {
        for (int i = 0; i < bakeResults.Length; i++)
        {
            // Skips files this biome has already cloned, so a repeat call adds nothing to the
            // cache or the blend lists.
            if (cachedSpecialBiomResults.ContainsKey(this.biom) && cachedSpecialBiomResults[this.biom].ContainsKey(bakeResults[i].bakeResultFile))
                continue;
            var cachedBakeResult = new TemplateBakeResult();
            // Instantiate renames the copy. Restoring the name keeps the clone's ToString() key
            // equal to the original's, which the keys built in Bake rely on.
            cachedBakeResult.bakeResultFile = UnityEngine.Object.Instantiate(bakeResults[i].bakeResultFile);
            cachedBakeResult.bakeResultFile.name = bakeResults[i].bakeResultFile.name;
            cachedBakeResult.bakeColors = bakeResults[i].bakeColors;
            cachedBakeResult.renderType = bakeResults[i].renderType;
            for (int e = 0; e < bakeResults[i].bakeResultFile.resultMaterials.Length; e++)
            {
                // The blend item is looked up by the original material, before the cloned file's
                // entry is overwritten with a clone of that material.
                var blendItem = GameWeather.Instance.FindBlendItemByMaterial(bakeResults[i].bakeResultFile.resultMaterials[e].combinedMaterial);
                cachedBakeResult.bakeResultFile.resultMaterials[e].combinedMaterial = UnityEngine.Object.Instantiate(bakeResults[i].bakeResultFile.resultMaterials[e].combinedMaterial);
                cachedBakeResult.bakeResultFile.resultMaterials[e].combinedMaterial.name = bakeResults[i].bakeResultFile.resultMaterials[e].combinedMaterial.name;
                if (blendItem != null)
                {
                    // Copies the existing entries, then adds one entry for the first special blend
                    // of this biome that points at the cloned material. The array is replaced as a
                    // whole.
                    var biomBlendItems = new List<GameWeather.BiomBlendItem>(blendItem.biomBlendItems);
                    foreach (var v in GameWeather.Instance.specialBiomBlends)
                    {
                        if (v.biom != this.biom)
                            continue;
                        var item = new GameWeather.BiomBlendItem();
                        item.biom = v.biom;
                        item.blendToSeason = v.blendToSeason;
                        item.clonedMaterial = cachedBakeResult.bakeResultFile.resultMaterials[e].combinedMaterial;
                        item.clonedMaterial.name = cachedBakeResult.bakeResultFile.resultMaterials[e].combinedMaterial.name;
                        biomBlendItems.Add(item);
                        break;
                    }

                    blendItem.biomBlendItems = biomBlendItems.ToArray();
                }
                // Each cloned material is registered with the weather system for this biome,
                // whether or not a blend item was found.
                WorldEventHandler.Instance.WeatherSystem.Get().AddClonedMaterial(this.biom, cachedBakeResult.bakeResultFile.resultMaterials[e].combinedMaterial);
            }
            if (!cachedSpecialBiomResults.ContainsKey(this.biom))
                cachedSpecialBiomResults.Add(this.biom, new Dictionary<MB2_TextureBakeResults, TemplateBakeResult>());
            // The check at the top of the loop guarantees no clone of this file is stored for this
            // biome yet, so Add cannot hit a duplicate key.
            cachedSpecialBiomResults[this.biom].Add(bakeResults[i].bakeResultFile, cachedBakeResult);
            // Marked after the clone is stored; the stored clone makes a second call for this biome skip this file.
            cachedWasResultBiomCheck[bakeResults[i].bakeResultFile] = true;
        }
    }
}
