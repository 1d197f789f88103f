/*
 * Wraps one MB3_MeshCombinerSingle that merges queued LOD render objects into a single combined
 * mesh, holding back the actual combine. Bake and UnBake only record work in the pending lists,
 * count the vertices to come and enqueue this baker on ClusterManager2's softQueue. BakeExecute
 * later applies additions and removals in one AddDeleteGameObjects/Apply pass and resets the
 * queues. Hide and Show switch single objects inside the combined mesh through
 * ShowHideGameObjects. When the last visible object would be hidden, HideAll hides everything and
 * disables the combined renderer instead, and Show can enable it again.
 */
using UnityEngine;
using System.Collections.Generic;
using DigitalOpus.MB.Core;

public class CellBiomResultLodBaker
{
    public MB3_MeshCombinerSingle meshBaker;     //the combine mesh baker
    public TemplateBakeResult templateBakeResult; //the thing into wich this baker bakes into
    public int waitingVertexToAdd = 0;            //used to keep track of prospective vertexcount growth, not just the reality
    public GameObject lastGameObjectInMesh;    //to remove the object and hide (ParentdObjects!)


    /// <summary>
    /// Keyed by the instance Transform's GetInstanceID; an entry is removed once its last level is
    /// unbaked.
    /// </summary>
    public Dictionary<int, List<BakerLODLevel>> cachedTransformToObjects = new Dictionary<int, List<BakerLODLevel>>();


    public List<GameObject> gameobjectsToAdd = new List<GameObject>();            //gameobjects to add when a defined action or amount is reached (queued)
    public List<CellObject2> cellObjectsToAdd = new List<CellObject2>();
    public List<BakerLODLevel> lodLevelsToBake = new List<BakerLODLevel>();
    public List<BakerLODLevel> lodLevelsToUnBake = new List<BakerLODLevel>();
    public List<BakerLODLevel> instanceToHideAfterBake = new List<BakerLODLevel>();//instance to hide after baking
    public List<GameObject> gameobjectsToRemove = new List<GameObject>();          //gameobjects to remove when a defined action or amount is reached (queued)
    /// <summary>
    /// One-element buffers reused for single-object show and hide calls.
    /// </summary>
    GameObject[] hideGos = new GameObject[1];
    GameObject[] showGos = new GameObject[1];

    
    public CellBiomResultLodBaker(TemplateBakeResult bakeResult)
    {
        templateBakeResult = bakeResult;
        meshBaker = new MB3_MeshCombinerSingle();
        meshBaker.textureBakeResults = templateBakeResult.bakeResultFile;
        meshBaker.renderType = templateBakeResult.renderType;
        meshBaker.doCol = templateBakeResult.bakeColors;

        // Skinned-mesh bakers are also tracked in ClusterManager2.skinnedBaker, and RemoveBaker
        // takes them out again.
        if(templateBakeResult.renderType == MB_RenderType.skinnedMeshRenderer)
        {
            ClusterManager2.skinnedBaker.Add(this);
        }
    }

    public int VertexCount
    {
        // Counts queued vertices so that capacity checks in CellBiomResultLod include work not yet
        // combined: a mesh of 5000 vertices with 3000 pending reports 8000.
        get { return meshBaker.GetMesh().vertexCount + waitingVertexToAdd; }
    }

    public void Bake(Transform instance, BakerLODLevel lodLevel, bool showAfterBake, CellObject2 co )
    {
        
        if (!cachedTransformToObjects.ContainsKey(instance.GetInstanceID()))
        {
            cachedTransformToObjects.Add(instance.GetInstanceID(), new List<BakerLODLevel>());
        }

        if (!cachedTransformToObjects[instance.GetInstanceID()].Contains(lodLevel))
        {
            cachedTransformToObjects[instance.GetInstanceID()].Add(lodLevel);            
        }

        //when baking is finished and this is true instanceID is handled as an inactive instance
        if (!showAfterBake)
            instanceToHideAfterBake.Add(lodLevel);

        if(!lodLevelsToBake.Contains(lodLevel))
        {
            lodLevelsToBake.Add(lodLevel);
        }
        
        cellObjectsToAdd.Add(co);
        gameobjectsToAdd.Add(lodLevel.renderGO);
        // The pending count keeps growing until BakeExecute resets it to zero.
        waitingVertexToAdd += lodLevel.VerticesCount;

        ClusterManager2.hideRendererAfterBake.Add(lodLevel);
        // The Contains check keeps this baker in the queue at most once, however many levels are
        // added before it is processed.
        if (!ClusterManager2.Instance.softQueue.Contains(this))
        {
            ClusterManager2.Instance.softQueue.Enqueue(this);
        }
    }
   
    public void UnBake(Transform instance, BakerLODLevel lodLevel)
    {
        // Queued removals are applied only by the next BakeExecute, and only when something is
        // also queued for adding.
        gameobjectsToRemove.Add(lodLevel.renderGO);

        if (!cachedTransformToObjects.ContainsKey(instance.GetInstanceID()))
            return;
        cachedTransformToObjects[instance.GetInstanceID()].Remove(lodLevel);
        if (cachedTransformToObjects[instance.GetInstanceID()].Count == 0)
            cachedTransformToObjects.Remove(instance.GetInstanceID());

        if (!lodLevelsToUnBake.Contains(lodLevel))
        {
            lodLevelsToUnBake.Add(lodLevel);
        }

        // The level's own renderer is enabled again at once, and the level's copy in the combined
        // mesh is hidden if it is still visible.
        lodLevel.renderer.enabled = true;
        if (lodLevel.baked && !IsHidden(lodLevel))
        {
            Hide(instance, lodLevel);
            lodLevel.baked = false;
        }

    }

    public void BakeExecute()
    {
        // With nothing queued to add, the call does nothing, including any pending removals.
        if (gameobjectsToAdd.Count == 0)
        {
            return;
        }
        meshBaker.AddDeleteGameObjects(gameobjectsToAdd.ToArray(), gameobjectsToRemove.Count == 0 ? null : gameobjectsToRemove.ToArray(), true);
        meshBaker.Apply(); 

        // The combined renderer is enabled after every apply, since HideAll may have disabled it.
        meshBaker.targetRenderer.enabled = true;

        // Levels baked with showAfterBake false are hidden inside the combined mesh as soon as it
        // is built.
        if (instanceToHideAfterBake.Count > 0)
        {
            Hide( instanceToHideAfterBake);
        }

        foreach (var lod in lodLevelsToBake)
        {
            lod.IsHidden = false;
            lod.baked = true;
        }
        foreach (var lod in lodLevelsToUnBake)
        {
            // A level that was both unbaked and baked again in one batch keeps the baked state set
            // above.
            if (lodLevelsToBake.Contains(lod))
                continue;

            lod.IsHidden = false;
            lod.baked = false;
        }
        //flag all cellobjects in the queue as baked once
        for (int i = 0; i < cellObjectsToAdd.Count; i++)
        {
            cellObjectsToAdd[i].bakedOnce = true;
        }
        cellObjectsToAdd.Clear();
        instanceToHideAfterBake.Clear();
        gameobjectsToAdd.Clear();
        gameobjectsToRemove.Clear();
        waitingVertexToAdd = 0;
        lodLevelsToBake.Clear();
        lodLevelsToUnBake.Clear();
    }


    public void Hide(List<BakerLODLevel> lodLevels)
    {
        // With the combined renderer off and the levels matching all but one visible object, the
        // whole container is hidden; for example, 4 visible objects and 3 levels gives 4 - 1 == 3.
        if (!meshBaker.targetRenderer.enabled && CountVisibleGameObjectsInBaker() - 1 == lodLevels.Count)
        {
            HideAll();
        }
        else
        {
            // This local array, sized to the list, shadows the one-element hideGos field.
            GameObject[] hideGos = new GameObject[lodLevels.Count];
            for (int i = 0; i < lodLevels.Count; i++)
            {
                hideGos[i] = lodLevels[i].renderGO;
            }
            meshBaker.ShowHideGameObjects(null, hideGos);
            meshBaker.ApplyShowHide();
        }        
    }

    public void Show(Transform instance, BakerLODLevel lodLevel)
    {
        if (!lodLevel.baked)
            return;

        lodLevel.IsHidden = false;
        hideGos[0] = null;
        // With the combined renderer off and at most one visible object, the renderer is turned
        // back on, and any object still visible is hidden in the same call.
        if (meshBaker.targetRenderer != null && !meshBaker.targetRenderer.enabled && CountVisibleGameObjectsInBaker() <= 1)
        {
            meshBaker.targetRenderer.enabled = true;
            hideGos[0] = GetLastVisibleGameObjectInBaker();
        }

        showGos[0] = lodLevel.renderGO;
        meshBaker.ShowHideGameObjects(showGos, hideGos[0] != null ? hideGos : null);
        meshBaker.ApplyShowHide();
    }

    public bool IsHidden(BakerLODLevel lodLevel)
    {
        // Objects never combined count as hidden; otherwise the combiner's show flag decides.
        if (!meshBaker._instance2combined_map.ContainsKey(lodLevel.renderGO.GetInstanceID()))
            return true;

        if (meshBaker._instance2combined_map[lodLevel.renderGO.GetInstanceID()].show)
            return false;
        return true;
    }
    
    public void Hide(Transform instance, BakerLODLevel lodLevel)
    {
        if (!lodLevel.baked )
            return;

        lodLevel.IsHidden = true;

        //If you want to only hide one object then call this. Otherwise use Hide(List<BakerLODLevel> lodLevels)
        if (CountVisibleGameObjectsInBaker() == 1)
        {
            HideAll();
        }
        else
        {
            hideGos[0] = lodLevel.renderGO;
            meshBaker.ShowHideGameObjects(null, hideGos);
            meshBaker.ApplyShowHide();
        }   
    }

    //hide all visible objects and set the renderer disabled --> container hidden
    public void HideAll()
    {        
        // Taken before anything is hidden, because afterwards no object is visible.
        lastGameObjectInMesh = GetLastVisibleGameObjectInBaker();

        //Hide all objects in bakers combined map and not just the ones we know are from a certain parent
        var gos = meshBaker.GetObjectsInCombined();
        meshBaker.ShowHideGameObjects(null,gos.ToArray());        
        meshBaker.ApplyShowHide();

        //now thet we hid the objects disable the combined renderer
        meshBaker.targetRenderer.enabled = false;

        //set us the last render go in this baker before we hide all
        foreach (var instanceToLODLevelDict in cachedTransformToObjects)
        {
            foreach (var bakerLodLevel in instanceToLODLevelDict.Value)
            {
                // Only the level that owns the last visible object has its bakerLod marked hidden
                // and checked again; break leaves only the inner loop.
                if (bakerLodLevel.renderGO == lastGameObjectInMesh)
                {
                    bakerLodLevel.bakerLod.SetHidden(true);
                    bakerLodLevel.bakerLod.CheckLod();                    
                    break;
                }
            }
        }
    }

    public void RemoveBaker()
    {
        cellObjectsToAdd.Clear();
        gameobjectsToRemove.Clear();
        gameobjectsToAdd.Clear();
        cachedTransformToObjects.Clear();
        instanceToHideAfterBake.Clear();
        if (templateBakeResult.renderType == MB_RenderType.skinnedMeshRenderer)
        {
            ClusterManager2.skinnedBaker.Remove(this);
        }
        meshBaker.ClearMesh();
        meshBaker.ClearBuffers();
        if (meshBaker.resultSceneObject != null)
        {
            GameObject.Destroy(meshBaker.resultSceneObject);
        }
        // After this the baker can't be used, because the other methods dereference meshBaker.
        meshBaker = null;
    }


    private int CountVisibleGameObjectsInBaker()
    {
        int count = 0;
        var gos = meshBaker.GetObjectsInCombined();        
        for (int i = 0; i < gos.Count; i++)
        {
            if (meshBaker._instance2combined_map[gos[i].GetInstanceID()].show)
                count++;
        }
        return count;
    }

    private GameObject GetLastVisibleGameObjectInBaker()
    {
        var gos = meshBaker.GetObjectsInCombined();
        // Returns the first visible object in GetObjectsInCombined order, or null when none is
        // visible.
        for (int i = 0; i < gos.Count; i++)
        {
            if (meshBaker._instance2combined_map[gos[i].GetInstanceID()].show)
                return gos[i];
        }
          return null;
    }
}
