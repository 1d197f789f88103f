/*
 * Claims a region of cells on ProceduralMap.BorderPoints for one entity and outlines it with
 * pooled track segments. GenerateBorder grows a circle around a grid-snapped centre, one cell per
 * pass, claiming free cells and collecting the cells on the region's rim. The Vector2[] overload
 * of Draw instead claims a given set of cells. Both feed the list overload of Draw, which links
 * each rim cell to its adjacent rim cells and walks the chain, laying one track per step. It
 * returns the walked outline, or null if the walk does not close, and HideBorder undoes the claims
 * and tracks.
 */
using GameUtils;
using PathologicalGames;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ZenFulcrum.Track;

public class BorderTool : MonoBehaviour
{
    /// <summary>
    /// Scales the score in GenerateBorder: when a pass finds no rim cells, growth stops once the
    /// radius reaches score × rad, about 0.83 × score.
    /// </summary>
    public const double rad = 1.0 / 1.2;

    public Material borderMaterial;
    public Mesh borderMesh;

    /// <summary>
    /// Outline returned by the last successful Draw, in walk order; null after HideBorder or a
    /// failed walk, and returned unchanged when GenerateBorder gets the same snapped centre again.
    /// </summary>
    public Vector2[] borderPoints;

    /// <summary>
    /// Pooled track segments, one per walk step; Draw resizes this list to the rim count before the
    /// walk and despawns the unused ones after it.
    /// </summary>
    public List<Track> tracks = new List<Track>();

    /// <summary>
    /// Grid-snapped centre of the last generated border; Vector3.zero after HideBorder, so the next
    /// GenerateBorder rebuilds.
    /// </summary>
    public Vector3 currentPosition;
    public float currentRadius;

    /// <summary>
    /// Entity whose cells this instance claims and releases; set by GenerateBorder and Draw.
    /// </summary>
    public int forEntityId;

    public Color color;

    public List<Transform> transformPoints = new List<Transform>(); 

    /// <summary>
    /// Rim cells of the current border; GenerateBorder and the array overload of Draw fill this
    /// list and pass it to the list overload of Draw, which prunes it in place.
    /// </summary>
    public List<BorderPoint> vectorPoints = new List<BorderPoint>(); 

    /// <summary>
    /// Cells entered during the walk, so that at a branch the walk prefers neighbours it has not
    /// visited yet.
    /// </summary>
    private List<BorderPoint> alreadyWas = new List<BorderPoint>(); 

    /// <summary>
    /// Cells taken at branch points during the walk, starting with the first rim cell; this becomes
    /// borderPoints.
    /// </summary>
    private List<BorderPoint> circlePoints = new List<BorderPoint>(); 

    /// <summary>
    /// Cells with a single neighbour, collected first so the list is not changed while it is being
    /// scanned.
    /// </summary>
    private List<BorderPoint> toRemovePoints = new List<BorderPoint>(); 

    /// <summary>
    /// Per-cell scratch for Draw: the neighbours in list order, then the same cells in a fixed
    /// order around the cell.
    /// </summary>
    private List<BorderPoint> neighbors = new List<BorderPoint>(); 

    private List<BorderPoint> sortedNeighbors = new List<BorderPoint>(); 

    private static BorderTool Instance;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Despawns every track into the Objects pool, clears the outline and gives each grid cell
    /// still marked with forEntityId back to entity 0.
    /// </summary>
    public void HideBorder()
    {
        for (int i = 0; i < tracks.Count; i++)
        {
            PoolManager.Pools["Objects"].Despawn(tracks[i].transform);
        }
        tracks.Clear();
        vectorPoints.Clear();
        borderPoints = null;
        // Resetting the centre makes the next GenerateBorder skip its cache check.
        currentPosition = Vector3.zero;

        if (ProceduralMap.BorderPoints != null)
        {
            foreach (var item in ProceduralMap.BorderPoints)
            {
                if (item.entityId == forEntityId)
                {
                    item.entityId = 0;
                }
            }
        }
    }

    /// <summary>
    /// Counts points that have a free cell among their four direct neighbours, where free means not
    /// Occupied and not owned by entityId; the checks are chained with else, so each point counts
    /// at most once. Five or more such points give true, and an empty array gives false. Because
    /// GetPoint clamps, a point on the map edge tests itself on that side.
    /// </summary>
    public bool SpaceToExpand(Vector2[] points, int entityId)
    {
        int freePoints = 0;

        foreach (var item in points)
        {
            if (GetPoint(item.x -ProceduralMap.borderPointSize, item.y).Occupied == false && GetPoint(item.x - ProceduralMap.borderPointSize, item.y).entityId != entityId)
            {
                freePoints++;
            }
            else if (GetPoint(item.x + ProceduralMap.borderPointSize, item.y).Occupied == false && GetPoint(item.x + ProceduralMap.borderPointSize, item.y).entityId != entityId)
            {
                freePoints++;
            }
            else if (GetPoint(item.x, item.y - ProceduralMap.borderPointSize).Occupied == false && GetPoint(item.x, item.y - ProceduralMap.borderPointSize).entityId != entityId)
            {
                freePoints++;
            }
            else if (GetPoint(item.x, item.y + ProceduralMap.borderPointSize).Occupied == false && GetPoint(item.x, item.y + ProceduralMap.borderPointSize).entityId != entityId)
            {
                freePoints++;
            }
        }

        if (freePoints >= 5)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Snaps position to the cell grid and returns the cached outline if the snapped centre is
    /// unchanged; e.g. with a cell size of 4, an x of 10.3 gives round(2.575) × 4 = 12. Otherwise
    /// it grows a circle from a radius of three cells, re-claiming cells on each pass, and outlines
    /// the rim through Draw.
    /// </summary>
    public Vector2[] GenerateBorder(Vector3 position, int points, int entityId, Color color)
    {
        this.color = color;
        forEntityId = entityId;
        position = new Vector3(Mathf.Round(position.x / ProceduralMap.borderPointSize) * ProceduralMap.borderPointSize, 10, Mathf.Round(position.z / ProceduralMap.borderPointSize) * ProceduralMap.borderPointSize);

        if (position == currentPosition)
        {
            return borderPoints;
        }

        currentPosition = position;
        currentRadius = ProceduralMap.borderPointSize * 3f;
        // iterations holds the previous pass's score: the rim count minus 70% of the map-edge
        // cells, truncated. Starting at -1 forces a first pass, since an empty list scores 0.
        int iterations = -1;
        int tries = 0;
        vectorPoints.Clear();
        // Stops once the previous pass scored at least the requested points, or once two passes in
        // a row score the same.
        while (iterations < points && iterations != vectorPoints.Count - (int)(tries * 0.7f))
        {
            iterations = vectorPoints.Count - (int)(tries * 0.7f);
            vectorPoints.Clear();
            tries = 0;

            BorderPoint borderPoint;

            for (int x = 0; x < ProceduralMap.BorderPoints.GetLength(0); x++)
            {
                for (int y = 0; y < ProceduralMap.BorderPoints.GetLength(1); y++)
                {
                    borderPoint = ProceduralMap.BorderPoints[x, y];
                    // Cells this entity claimed on an earlier pass are released first, so each
                    // larger radius claims its cells from scratch.
                    if (borderPoint.entityId == forEntityId)
                    {
                        borderPoint.entityId = 0;
                    }

                    // Cells owned by another entity are neither claimed nor part of this rim.
                    if (borderPoint.entityId != 0)
                    {
                        continue;
                    }

                    if (VectorUtils.PointInRadius(position, currentRadius, new Vector3(borderPoint.position.x, 0, borderPoint.position.y)))
                    {
                        borderPoint.entityId = forEntityId;

                        // Cells flagged isEdge are always rim cells and raise tries, which lowers
                        // the score, so map-edge cells count only about 30% toward the target.
                        if (borderPoint.isEdge)
                        {
                            tries++;
                            vectorPoints.Add(borderPoint);
                        }
                        else if (VectorUtils.PointInRadius(position, currentRadius, new Vector3(borderPoint.position.x - ProceduralMap.borderPointSize, 0, borderPoint.position.y)) == false || (GetPoint(borderPoint.position.x - ProceduralMap.borderPointSize, borderPoint.position.y).Occupied && GetPoint(borderPoint.position.x - ProceduralMap.borderPointSize, borderPoint.position.y).entityId != entityId))
                        {
                            // A cell is on the rim when one of its four direct neighbours lies
                            // outside the circle or is occupied by another entity; the chained
                            // checks add each cell once.
                            vectorPoints.Add(borderPoint);
                        }
                        else if (VectorUtils.PointInRadius(position, currentRadius, new Vector3(borderPoint.position.x + ProceduralMap.borderPointSize, 0, borderPoint.position.y)) == false || (GetPoint(borderPoint.position.x + ProceduralMap.borderPointSize, borderPoint.position.y).Occupied && GetPoint(borderPoint.position.x + ProceduralMap.borderPointSize, borderPoint.position.y).entityId != entityId))
                        {
                            vectorPoints.Add(borderPoint);
                        }
                        else if (VectorUtils.PointInRadius(position, currentRadius, new Vector3(borderPoint.position.x, 0, borderPoint.position.y - ProceduralMap.borderPointSize)) == false || (GetPoint(borderPoint.position.x, borderPoint.position.y - ProceduralMap.borderPointSize).Occupied && GetPoint(borderPoint.position.x, borderPoint.position.y - ProceduralMap.borderPointSize).entityId != entityId))
                        {
                            vectorPoints.Add(borderPoint);
                        }
                        else if (VectorUtils.PointInRadius(position, currentRadius, new Vector3(borderPoint.position.x, 0, borderPoint.position.y + ProceduralMap.borderPointSize)) == false || (GetPoint(borderPoint.position.x, borderPoint.position.y + ProceduralMap.borderPointSize).Occupied && GetPoint(borderPoint.position.x, borderPoint.position.y + ProceduralMap.borderPointSize).entityId != entityId))
                        {
                            vectorPoints.Add(borderPoint);
                        }
                    }
                }
            }

            // Grows the circle by one cell per pass.
            currentRadius += ProceduralMap.borderPointSize;

            // Ends the loop when a pass finds no rim cells and the radius has passed about 0.83 ×
            // the last score.
            if (currentRadius >= iterations * rad)
            {
                if (vectorPoints.Count == 0)
                {
                    break;
                }
            }
        }

        // Passes the field vectorPoints as the list argument, so the list overload prunes this
        // same field.
        return Draw(vectorPoints, entityId,color);
    }

    /// <summary>
    /// Claims the cells at the given world coordinates for entityId, finding each grid index by
    /// truncating coordinate / cell size; e.g. (12, 8) with a cell size of 4 gives cell [3, 2].
    /// </summary>
    public Vector2[] Draw(Vector2[] points, int entityId, Color color)
    {
        vectorPoints.Clear();
        for (int i = 0; i < points.Length; i++)
        {
            BorderPoint bp = ProceduralMap.BorderPoints[(int)(points[i].x / ProceduralMap.borderPointSize), (int)(points[i].y / ProceduralMap.borderPointSize)];
            bp.entityId = entityId;
            vectorPoints.Add(bp);
        }
        return Draw(vectorPoints, entityId, color);
    }

    /// <summary>
    /// Links the rim cells, prunes dangling ones, sizes the track pool and walks from the first
    /// cell, laying one track per step. An empty list after pruning returns null. A walk that
    /// neither returns to its start nor ends next to it hides the whole border and returns null.
    /// </summary>
    public Vector2[] Draw(List<BorderPoint> vectorPoints, int entityId, Color color)
    {
        forEntityId = entityId;
        this.color = color;
        neighbors.Clear();
        sortedNeighbors.Clear();

        // Each cell's neighbours are the other list cells in its 3×3 block, found with IsNeighbor
        // over every pair of cells.
        for (int i = 0; i < vectorPoints.Count; i++)
        {
            neighbors.Clear();
            for (int o = 0; o < vectorPoints.Count; o++)
            {
                if (vectorPoints[i] == vectorPoints[o])
                {
                    continue;
                }

                if (IsNeighbor(vectorPoints[i], vectorPoints[o]))
                {
                    neighbors.Add(vectorPoints[o]);
                }
            }

            // Orders neighbours as: the row at y + size from left to right, the cell at x + size,
            // the row at y − size from right to left, then the cell at x − size. The walk takes
            // neighbours in this order.
            sortedNeighbors.Clear();
            for (float a = vectorPoints[i].position.x - ProceduralMap.borderPointSize; a <= vectorPoints[i].position.x + ProceduralMap.borderPointSize; a += ProceduralMap.borderPointSize)
            {
                for (int o = 0; o < neighbors.Count; o++)
                {
                    if (neighbors[o].position.x == a && neighbors[o].position.y == vectorPoints[i].position.y + ProceduralMap.borderPointSize)
                    {
                        sortedNeighbors.Add(neighbors[o]);
                    }
                }
            }

            for (int o = 0; o < neighbors.Count; o++)
            {
                if (neighbors[o].position.x == vectorPoints[i].position.x + ProceduralMap.borderPointSize && neighbors[o].position.y == vectorPoints[i].position.y)
                {
                    sortedNeighbors.Add(neighbors[o]);
                    break;
                }
            }

            for (float a = vectorPoints[i].position.x + ProceduralMap.borderPointSize; a >= vectorPoints[i].position.x - ProceduralMap.borderPointSize; a -= ProceduralMap.borderPointSize)
            {
                for (int o = 0; o < neighbors.Count; o++)
                {
                    if (neighbors[o].position.x == a && neighbors[o].position.y == vectorPoints[i].position.y - ProceduralMap.borderPointSize)
                    {
                        sortedNeighbors.Add(neighbors[o]);
                    }
                }
            }

            for (int o = 0; o < neighbors.Count; o++)
            {
                if (neighbors[o].position.x == vectorPoints[i].position.x - ProceduralMap.borderPointSize && neighbors[o].position.y == vectorPoints[i].position.y)
                {
                    sortedNeighbors.Add(neighbors[o]);
                    break;
                }
            }

            vectorPoints[i].neighbors = sortedNeighbors.ToArray();
        }

        // Drops cells with exactly one neighbour and removes them from the other cells' neighbour
        // arrays. This runs once, so a cell that the removal leaves with one neighbour stays.
        toRemovePoints.Clear();
        for (int i = 0; i < vectorPoints.Count; i++)
        {
            if (vectorPoints[i].neighbors.Length == 1)
            {
                toRemovePoints.Add(vectorPoints[i]);
            }
        }
        for (int i = 0; i < toRemovePoints.Count; i++)
        {
            vectorPoints.Remove(toRemovePoints[i]);
            for (int o = 0; o < vectorPoints.Count; o++)
            {
                if (vectorPoints[o].neighbors.Contains(toRemovePoints[i]))
                {
                    vectorPoints[o].neighbors = vectorPoints[o].neighbors.Where(x => x != toRemovePoints[i]).ToArray();
                }
            }
        }

        // Spawns tracks, or despawns them from the end, so there is one per remaining rim cell
        // before the walk.
        if (tracks.Count != vectorPoints.Count)
        {
            int diffrent = vectorPoints.Count - tracks.Count;
            if (diffrent > 0)
            {
                for (int i = 0; i < diffrent; i++)
                {
                    tracks.Add(CreateTrack(color));
                }
            }
            else
            {
                for (int i = 0; i < diffrent * -1; i++)
                {
                    PoolManager.Pools["Objects"].Despawn(tracks[tracks.Count - 1].transform);
                    tracks.RemoveAt(tracks.Count - 1);
                }
            }
        }

        // Every track, old or new, gets the current color.
        for (int i = 0; i < tracks.Count; i++)
        {
            Material material = tracks[i].Renderer.material;
            material.SetColor("_Color", color);

            tracks[i].Renderer.material = material;
        }

        // No cells left after pruning: the track list is already empty here, and borderPoints is
        // left as it was.
        if (vectorPoints.Count == 0)
        {
            return null;
        }

        // current stays the starting cell, back is the cell the walk stands on, and prev is the
        // one it came from. All three start at the first cell, so on step 0 prev.neighbors is
        // back.neighbors.
        BorderPoint current = vectorPoints[0];
        BorderPoint prev = vectorPoints[0];
        BorderPoint back = vectorPoints[0];

        alreadyWas.Clear();
        circlePoints.Clear();
        circlePoints.Add(vectorPoints[0]);
        bool isTrue = false;

        for (int i = 0; i < vectorPoints.Count; i++)
        {
            // The walk is back at the start after leaving it, so the outline is closed: the unused
            // tracks from index i on are despawned, and the walk succeeds.
            if (back == current && prev != current)
            {
                for (int t = tracks.Count - 1; t >= i; t--)
                {
                    PoolManager.Pools["Objects"].Despawn(tracks[t].transform);
                    tracks.RemoveAt(t);
                }
                isTrue = true;
                break;
            }

            // Each track starts at the cell the walk stands on, at height 10 like the snapped
            // centre.
            Vector3 position = new Vector3(back.position.x, 10, back.position.y);
            tracks[i].TrackAbsoluteStart = new SimpleTransform(position, default(Quaternion));
            tracks[i].gameObject.name = "Border(" + entityId + ") " + i;

            // Last point, make the track follow back to first point.
            if (i >= vectorPoints.Count - 1)
            {
                // The outline counts as closed only when the last cell is next to the start, even
                // though this closing track is laid across any gap.
                if (back != current)
                {
                    Vector3 target = new Vector3(current.position.x, 10, current.position.y);
                    Vector3 direction = target - position;
                    tracks[i].transform.rotation = Quaternion.LookRotation(direction);

                    // TrackEnd sets the segment length along the track's forward axis: one cell
                    // for headings along an axis and 1.5 cells otherwise, e.g. 4 or 6 with a cell
                    // size of 4.
                    tracks[i].TrackEnd = new SimpleTransform(new Vector3(0, 0, !IsStraight(tracks[i].transform.eulerAngles) ? ((ProceduralMap.borderPointSize + ProceduralMap.borderPointSize / 2)) : ProceduralMap.borderPointSize));

                    if (IsNeighbor(back, current))
                    {
                        isTrue = true;
                    }
                    break;
                }
            }
            // A cell with one neighbour can only lead back. prev is dropped from alreadyWas so the
            // walk may pass it again, and this step is not added to circlePoints.
            if (back.neighbors.Length == 1)
            {
                alreadyWas.Remove(prev);

                if (i != 0)
                {
                    prev = back;
                }

                Vector3 target = new Vector3(back.neighbors[0].position.x, 10, back.neighbors[0].position.y);
                Vector3 direction = target - position;
                tracks[i].transform.rotation = Quaternion.LookRotation(direction);

                tracks[i].TrackEnd = new SimpleTransform(new Vector3(0, 0, !IsStraight(tracks[i].transform.eulerAngles) ? (ProceduralMap.borderPointSize + ProceduralMap.borderPointSize / 2) : ProceduralMap.borderPointSize));
                back = prev.neighbors[0];
                alreadyWas.Add(back);
            }
            else
            {
                // At a branch, the walk takes the first neighbour in the sorted order that is
                // neither prev nor already visited, and records it in both alreadyWas and
                // circlePoints.
                bool goOn = false;
                for (int o = 0; o < back.neighbors.Length; o++)
                {
                    if (back.neighbors[o] != prev && alreadyWas.Contains(back.neighbors[o]) == false)
                    {
                        Vector3 target = new Vector3(back.neighbors[o].position.x, 10, back.neighbors[o].position.y);
                        if (i != 0)
                        {
                            prev = back;
                        }

                        Vector3 direction = target - position;
                        tracks[i].transform.rotation = Quaternion.LookRotation(direction);
                        tracks[i].TrackEnd = new SimpleTransform(new Vector3(0, 0, !IsStraight(tracks[i].transform.eulerAngles) ? ((ProceduralMap.borderPointSize + ProceduralMap.borderPointSize / 2)) : ProceduralMap.borderPointSize));
                        back = prev.neighbors[o];
                        alreadyWas.Add(back);
                        circlePoints.Add(back);
                        goOn = true;
                        break;
                    }
                }

                // If every neighbour is prev or already visited, the walk falls back to the first
                // sorted neighbour and unmarks prev, so it can retreat through it.
                if (!goOn)
                {
                    alreadyWas.Remove(prev);

                    if (i != 0)
                    {
                        prev = back;
                    }

                    Vector3 target = new Vector3(back.neighbors[0].position.x, 10, back.neighbors[0].position.y);
                    Vector3 direction = target - position;
                    tracks[i].transform.rotation = Quaternion.LookRotation(direction);
                    tracks[i].TrackEnd = new SimpleTransform(new Vector3(0, 0, !IsStraight(tracks[i].transform.eulerAngles) ? ((ProceduralMap.borderPointSize + ProceduralMap.borderPointSize / 2)) : ProceduralMap.borderPointSize));
                    back = prev.neighbors[0];
                    circlePoints.Add(back);
                    alreadyWas.Add(back);
                }
            }
        }

        // The walk ran out of steps without closing, so the border is hidden and its cells are
        // released.
        if (!isTrue)
        {
            HideBorder();
            borderPoints = null;
            return borderPoints;
        }

        // The outline is the 2D positions of the start cell and the cells taken at branch points,
        // in walk order.
        borderPoints = circlePoints.Select(x => new Vector2(x.position.x, x.position.y)).ToArray();

        return borderPoints;

    }

    /// <summary>
    /// True when the yaw exactly equals a multiple of 90 degrees between −360 and 360; it picks the
    /// straight segment length.
    /// </summary>
    bool IsStraight(Vector3 rot)
    {
        if (rot.y == 0 || rot.y == 90 || rot.y == -90 || rot.y == 180 || rot.y == -180 || rot.y == 270 || rot.y == -270 || rot.y == 360 || rot.y == -360)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Finds the grid cell holding a world coordinate, clamping both axes to 0..512 first, so
    /// lookups past the map read the border cell; e.g. x = −4 reads column 0.
    /// </summary>
    public static BorderPoint GetPoint(float x, float y)
    {
        x = Mathf.Clamp(x, 0, 512f);
        y = Mathf.Clamp(y, 0, 512f);

        return ProceduralMap.BorderPoints[(int)(x / ProceduralMap.borderPointSize), (int)(y / ProceduralMap.borderPointSize)];
    }


    /// <summary>
    /// True when bp2 sits exactly on a point of the 3×3 block of cell-size steps around bp1,
    /// including bp1's own position.
    /// </summary>
    private bool IsNeighbor(BorderPoint bp1, BorderPoint bp2)
    {
        for (float x = bp1.position.x - ProceduralMap.borderPointSize; x <= bp1.position.x + ProceduralMap.borderPointSize; x += ProceduralMap.borderPointSize)
        {
            for (float y = bp1.position.y - ProceduralMap.borderPointSize; y <= bp1.position.y + ProceduralMap.borderPointSize; y += ProceduralMap.borderPointSize)
            {
                if (x == bp2.position.x && y == bp2.position.y)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Spawns a BorderLine from the Objects pool and tints its material with the given color.
    /// </summary>
    private Track CreateTrack(Color color)
    {
        Track track = PoolManager.Pools["Objects"].Spawn("BorderLine").GetComponent<Track>();

        Material material = track.Renderer.material;
        material.SetColor("_Color", color);

        track.Renderer.material = material;

        return track;
    }

    /// <summary>
    /// Runs when the pool despawns this object, releasing its tracks and claimed cells.
    /// </summary>
    protected void OnDespawned()
    {
        HideBorder();
    }
}
