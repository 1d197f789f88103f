/*
 * Splits the terrain into a square grid of cubic cells and keeps active only the cells around the
 * camera's cell. Each Update refreshes the active cells, then applies the activations and
 * deactivations queued through AddToAddList and AddToRemoveList. FixedUpdate runs one queued baker
 * per step and hides the listed renderers only once that queue is empty. Static helpers search,
 * remove or test objects near a point's cell, and static sets hold the LOD objects and baker
 * results that CheckLod updates.
 */
using AdvancedInspector;
using DigitalOpus.MB.Core;
using GameUtils.ObjectPool;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AdvancedInspectorAttribute]
public class ClusterManager2 : MonoBehaviour
{
    /// <summary>
    /// CheckLod sets the LOD index on every entry here.
    /// </summary>
    public static HashSet<BakerLOD> visibleLodObjects = new HashSet<BakerLOD>();
    /// <summary>
    /// CheckBakerLod sets the LOD index on every entry here; it also runs after each queued bake.
    /// </summary>
    public static HashSet<CellBiomResult> cellBiomResultLodObjects = new HashSet<CellBiomResult>();
    /// <summary>
    /// Scanned once a second to refresh skinned mesh bounds.
    /// </summary>
    public static HashSet<CellBiomResultLodBaker> skinnedBaker = new HashSet<CellBiomResultLodBaker>();
    /// <summary>
    /// FixedUpdate disables these renderers and clears the list, but only once softQueue is empty.
    /// </summary>
    public static List<BakerLODLevel> hideRendererAfterBake = new List<BakerLODLevel>();

    /// <summary>
    /// Filled through AddToRemoveList and AddToAddList and drained by Update. The IsInAddList and
    /// IsInRemoveList flags keep each object in at most one of the two lists, and only once.
    /// </summary>
    public static List<CellObject2> removeObjectsQueue = new List<CellObject2>();
    public static List<CellObject2> addObjectsQueue = new List<CellObject2>();
    
    public static HashSet<CellObject2> cachedCellObjects = new HashSet<CellObject2>();

    /// <summary>
    /// Scratch list shared by the removal helpers and cleared at the end of each call.
    /// </summary>
    private static List<CellObject2> cellObjectsToRemove = new List<CellObject2>();

    [Inspect]
    public ClusterCamera cullCamera;
    [Inspect]
    public Vector3 clusterOffset;

    [Inspect]
    public static int currentLodIdx;
    public static ClusterManager2 Instance;
    [Inspect]
    [Enum(true)]
    public Biome cloneBioms;

    [Inspect]
    public int clusterSize = 100;
    [Inspect]
    public int terrainSize = 512;
    
    [Inspect]
    public HashSet<ClusterCell2> cells = new HashSet<ClusterCell2>();

    /// <summary>
    /// Neighbourhood radius in cells. A value of 2 gives up to a 5 by 5 block around a cell, fewer
    /// at the grid edges.
    /// </summary>
    [Inspect]
    public int neighbors = 2;

    public Queue<CellBiomResultLodBaker> softQueue = new Queue<CellBiomResultLodBaker>();

    private void Awake()
    {
        Instance = this;
        // Example: with terrainSize 512 and clusterSize 100, 512/100 = 5.12 rounds up to 6, giving
        // 36 cells. Bounds takes a center, so cell (0,0) spans -50 to 50 around clusterOffset on
        // each axis.
        int count = Mathf.CeilToInt(terrainSize / (float)clusterSize);
        for (int x = 0; x < count; ++x)
            for (int z = 0; z < count; ++z)
            {
                var cell = new ClusterCell2(new Bounds(new Vector3(clusterSize * x, 0, clusterSize * z) + this.clusterOffset, new Vector3(clusterSize, clusterSize, clusterSize)));
                cells.Add(cell);
            }
        // Neighbour arrays are built only after every cell exists, because GetNeighbors scans the
        // full set.
        foreach (var cell in cells)
        {
            cell.neighbors = GetNeighbors(cell, false);
            cell.neighborsIncludeSelf = GetNeighbors(cell, true);
        }
    }

    private void Start()
    {
        // First call comes one second after Start, then one every second.
        InvokeRepeating("UpdateSkinnedMeshApproximateBoundsIfNecessary", 1f, 1f);
    }

    private void Update()
    {
        // Cells are refreshed before the queues run, so any object queued during the refresh is
        // handled in this same frame.
        CheckActiveCells();

        // Adds are applied before removes. Each flag is reset so the object can be queued again.
        if (addObjectsQueue.Count != 0)
        {
            foreach (var v in addObjectsQueue)
            {
                v.Activate();
                v.IsInAddList = false;
            }
            addObjectsQueue.Clear();
        }
        if (removeObjectsQueue.Count != 0)
        {
            foreach (var v in removeObjectsQueue)
            {
                v.Deactivate(false);
                v.IsInRemoveList = false;
            }
            removeObjectsQueue.Clear();
        }
    }

    public static void AddToRemoveList(CellObject2 co)
    {
        // An object already waiting to be added is not queued for removal, so a pending add wins
        // over a later remove.
        if (!co.IsInAddList && !co.IsInRemoveList)
        {
            removeObjectsQueue.Add(co);
            co.IsInRemoveList = true;
        }
    }

    public static void AddToAddList(CellObject2 co)
    {
        if (!co.IsInAddList)
        {
            // Cancels a pending removal, so the latest request to add wins.
            if (co.IsInRemoveList)
                removeObjectsQueue.Remove(co);
            addObjectsQueue.Add(co);
            co.IsInAddList = true;
        }
    }

    private void FixedUpdate()
    {
        if (this.softQueue.Count != 0)
        {
            // Runs at most one baker per fixed step, then reapplies currentLodIdx so the new bake
            // result takes the current LOD.
            var bakerResult = this.softQueue.Dequeue();
            bakerResult.BakeExecute();
            this.CheckBakerLod(currentLodIdx);
        }
        else
        {
            // Runs only when no bake is pending, so the listed renderers stay visible until every
            // queued bake has run.
            for (int i = 0; i < hideRendererAfterBake.Count; ++i)
                hideRendererAfterBake[i].renderer.enabled = false;
            hideRendererAfterBake.Clear();
        }
    }

    public void RegisterCamera(ClusterCamera cam)
    {
        this.cullCamera = cam;
    }

    public void CheckActiveCells()
    {
        Vector3 camPos = this.cullCamera.CachedTransform.position;
        // Null when the camera is outside every cell; the active cells are then left as they are.
        var cell = GetCellContaining(camPos);
        if (cell == null)
            return;

        // Active cells outside the camera cell's neighbourhood are switched off along with their
        // unbaked objects. Active cells inside it draw. Inactive cells inside it are switched on.
        foreach (var v in this.cells)
        {
            if (v.IsActive)
            {
              
                bool deactivate = true;
                for (int i = 0; i < cell.neighborsIncludeSelf.Length; ++i)
                    if (cell.neighborsIncludeSelf[i] == v)
                        deactivate = false;
                
                if (deactivate)
                {
                    v.IsActive = false;
                    foreach (var c in v.cellObjects)
                    {
                        if(!c.bake)
                        c.Deactivate(false);
                    }
                }
                else
                {
                    foreach (var c in v.cellObjects)
                    {
                        if (c.IsDrawMesh && c.IsVisible)
                        {
                            // While a ghost building with area corners exists, objects whose spawn
                            // x and z fall inside that polygon are not drawn.
                            if (PlaceHelper.ghostBuilding != null && PlaceHelper.ghostBuilding.BuildAreaCorners.Length > 0)
                            {
                                var pos = c.SpawnPosition;
                                if (!GameUtils.PolygonUtils.IsPointInPolygon(new Vector2(pos.x, c.SpawnPosition.z), PlaceHelper.ghostBuilding.BuildAreaCorners))
                                    c.DrawMesh();
                            }
                            else
                                c.DrawMesh();
                        }
                    }
                }
            }
            else
            {
                // A cell switched on here first draws on the next call, since drawing happens only
                // in the active branch.
                for (int i = 0; i < cell.neighborsIncludeSelf.Length; ++i)
                {
                    if (cell.neighborsIncludeSelf[i] == v)
                    {
                        v.IsActive = true;
                        continue;
                    }
                }
            }
        }
    }

    public void CheckVisibility(Vector3 center, float radius)
    {
        foreach (var v in cells)
        {
            if (v.IsActive)
                v.CheckVisibility(center, radius);
        }
    }

    public void CheckLod(int idx)
    {
        this.CheckBakerLod(idx);

        // Baker results get the index first, then the visible LOD objects.
        foreach (var v in visibleLodObjects)
            v.SetLod(idx);
    }

    public void CheckBakerLod(int idx)
    {
        foreach (var v in cellBiomResultLodObjects)
            v.SetLod(idx);
    }

    public CellObject2 GetNearestCellObjectByEntityType(EntityType eType, Vector3 point, float radius)
    {
        CellObject2 nearestObject = null;
        float objDist = 0;
        foreach (var cell in this.cells)
        {
            // check chunk that is effected first
            if (cell.Contains(point))
            {
                // A hit in the containing cell ends the search. The range pass runs only when that
                // cell returns nothing.
                nearestObject = cell.GetNearestCellObjectByEntityType(eType, point, radius, ref objDist);
                break;
            }
        }
        // objDist is passed by ref through each cell's search, so its value carries from one cell
        // to the next. A later non-null result replaces the earlier one, and the containing cell
        // is searched again if it is in range.
        if (nearestObject == null)
            foreach (var cell in this.cells)
            {
                if (cell.IsInRange(point, radius))
                {
                    var nearestInCell = cell.GetNearestCellObjectByEntityType(eType, point, radius, ref objDist);
                    if (nearestInCell != null)
                        nearestObject = nearestInCell;
                }
            }
        return nearestObject;
    }

    public CellObject2 GetNearestCellObjectByEntityType(List<EntityType> eTypes, Vector3 point, float radius)
    {
        // Same two-pass search as the single-type overload, matching any type in eTypes.
        CellObject2 nearestObject = null;
        float objDist = 0;
        foreach (var cell in this.cells)
        {
            // check chunk that is effected first
            if (cell.Contains(point))
            {
                nearestObject = cell.GetNearestCellObjectByEntityType(eTypes, point, radius, ref objDist);
                break;
            }
        }
        if (nearestObject == null)
            foreach (var cell in this.cells)
            {
                if (cell.IsInRange(point, radius))
                {
                    var nearestInCell = cell.GetNearestCellObjectByEntityType(eTypes, point, radius, ref objDist);
                    if (nearestInCell != null)
                        nearestObject = nearestInCell;
                }
            }
        return nearestObject;
    }

    private void UpdateSkinnedMeshApproximateBoundsIfNecessary()
    {
        // Only skinned results that exist, are active and have children are refreshed.
        foreach (var meshBaker in skinnedBaker)
        {
            if (meshBaker.meshBaker.resultSceneObject != null && meshBaker.meshBaker.resultSceneObject.activeInHierarchy &&
                meshBaker.meshBaker.renderType == MB_RenderType.skinnedMeshRenderer && meshBaker.meshBaker.resultSceneObject.transform.childCount > 0)
            {
                meshBaker.meshBaker.UpdateSkinnedMeshApproximateBounds();
               
                MB3_MeshCombiner c = meshBaker.meshBaker;
                SkinnedMeshRenderer smr = (SkinnedMeshRenderer)c.targetRenderer;
                //toggle the renderer to force the cached version to be discarded on next render

                smr.enabled = false;
                smr.enabled = true;

                smr.updateWhenOffscreen = false;
            }
        }
    }

    public ClusterCell2[] GetNeighbors(ClusterCell2 fromCell, bool includeSelf = false)
    {
        // Probes a grid of points spaced clusterSize apart around fromCell's center and collects
        // each other cell that contains one. For example, neighbors 2 gives 25 probes and up to 24
        // neighbours. fromCell is appended last when includeSelf is true.
        var n = new List<ClusterCell2>();
        foreach (var v in cells)
        {
            if (v == fromCell)
                continue;
            for (int x = -neighbors; x <= neighbors; ++x)
                for (int z = -neighbors; z <= neighbors; ++z)
                {
                    Vector3 pos = fromCell.Center() + new Vector3(x * clusterSize, 0, z * clusterSize);
                    if (v.Contains(pos))
                        n.Add(v);
                }
        }
        if (includeSelf)
            n.Add(fromCell);
        return n.ToArray();
    }

    public ClusterCell2 GetCellContaining(Vector3 v)
    {
        // Returns the first cell in set order that contains v, or null when v lies outside the
        // grid.
        foreach (var cell in cells)
            if (cell.Contains(v))
                return cell;
        return null;
    }

    public static void RemoveCellObjectsWithingCorners(Vector3 position, Vector2[] corners, params EntityType[] types)
    {
        // position must lie inside a cell, because a null from GetCellContaining would be passed
        // to GetNeighbors, which reads its center.
        var neighbors = Instance.GetNeighbors(Instance.GetCellContaining(position), true);
        foreach (var neigbor in neighbors)
        {
            var cellObjects = neigbor.cellObjects;
            for (int j = 0; j < cellObjects.Count; ++j)
            {
                var o = cellObjects[j];
                // An empty types array matches every entity type.
                if (types.Length == 0 || types.Contains(o.gameType.entityType))
                {
                    Vector3 objPos = o.SpawnPosition;
                    if(GameUtils.PolygonUtils.IsPointInPolygon(new Vector2(objPos.x, o.SpawnPosition.z), corners))
                        cellObjectsToRemove.Add(o);
                }
            }
        }
        // Objects are unregistered only after every cell is scanned, so changes UnregisterObject
        // makes to cell lists cannot shift the scan's indices.
        for (int i=0;i<cellObjectsToRemove.Count;++i)
            cellObjectsToRemove[i].UnregisterObject();
        cellObjectsToRemove.Clear();
    }

    public static void RemoveCellObjectsWithingRadius(Vector3 position, float radius, params EntityType[] types)
    {
        var neighbors = Instance.GetNeighbors(Instance.GetCellContaining(position), true);
        foreach (var neigbor in neighbors)
        {
            var cellObjects = neigbor.cellObjects;
            for (int j = 0; j < cellObjects.Count; ++j)
            {
                var o = cellObjects[j];
                if (types.Length == 0 || types.Contains(o.gameType.entityType))
                {
                    if (GameUtils.VectorUtils.PointInRadius(position, radius, o.SpawnPosition))
                        cellObjectsToRemove.Add(o);
                }
            }
        }
        for (int i = 0; i < cellObjectsToRemove.Count; ++i)
            cellObjectsToRemove[i].UnregisterObject();
        cellObjectsToRemove.Clear();
    }

    public static bool EntityTypeWithingRadius(Vector3 center, float radius, EntityType type)
    {
        // Returns on the first match. Only the center's cell and its neighbours are scanned, so
        // matches outside that block count as absent even within radius.
        var neighbors = Instance.GetNeighbors(Instance.GetCellContaining(center), true);
        foreach (var neigbor in neighbors)
        {
            var cellObjects = neigbor.cellObjects;
            for (int j = 0; j < cellObjects.Count; ++j)
            {
                var o = cellObjects[j];
                if (type == o.gameType.entityType && GameUtils.VectorUtils.PointInRadius(center, radius, o.SpawnPosition))
                    return true;
            }
        }
        return false;
    }

    public static void RemoveAllCellObjects()
    {
        foreach (var c in Instance.cells)
        {
            // Iterates over a copy so the cell's list may change while objects are deactivated and
            // returned to the pool.
            foreach (var co in c.cellObjects.ToArray())
            {
                co.Deactivate(true);
                ListObjectPool<CellObject2>.Release(co);
            }
            c.cellObjects.Clear();
        }
        // The shared object set and CellObject2's static caches are emptied after the cells.
        cachedCellObjects.Clear();
        CellObject2.cachedInstanceLods.Clear();
        CellObject2.cachedInstanceToGameEntity.Clear();
    }

    public static void RemoveBakers()
    {
        foreach (var c in Instance.cells)
            c.RemoveBaker();
        hideRendererAfterBake.Clear();
    }

    public static CellObject2 FindCellObjectWithGameEntityId(int id)
    {
        // Only matches objects still waiting for their entity. The id comes from the save, where
        // -1 marks an object without one.
        foreach (var co in cachedCellObjects)
        {
            if (co.GameEntityId == id && co.gameEntity == null)
                return co;
        }
        return null;
    }

    public void OnDrawGizmos()
    {
        foreach (var cell in this.cells)
            cell.DrawGizmos();
    }
}
