/*
 * Builds a river as a chain of linked Track pieces across the terrain, then carves it into the
 * heightmap, paints a direction flow texture, spawns ambient sound objects and sets a pathfinding
 * graph-update polygon around it. GenerateRiver resets everything and grows the chain recursively
 * from a random edge point. Each step bends the tail piece and appends a straight one, and growth
 * stops once a piece leaves the terrain bounds. LoadRiver instead rebuilds the chain from the
 * start and end transforms that GetStartTrackTransforms and GetEndTrackTransforms produce. The
 * static entry points all go through the instance set in Awake, and Start must have cached the
 * terrain heightmap before any of them run. FirstTrack and the NextTrack links define the river's
 * order, while trackList holds every piece for listing and clearing.
 */
using UnityEngine;
using ZenFulcrum.Track;
using System.Collections.Generic;
using System.Linq;
using GameUtils;
using PathologicalGames;

public class RiverGenerator : MonoBehaviour
{
    /// <summary>
    /// Every piece made by CreateTrack or AddTrack is appended here in creation order, and Unbuild
    /// removes the discarded one; GetStartTrackTransforms and GetEndTrackTransforms read it in this
    /// order.
    /// </summary>
    public static List<Track> trackList = new List<Track>();
    /// <summary>
    /// Ambient objects spawned from the "Objects" pool by SetupGUO; ResetRiver despawns them all
    /// and clears the list.
    /// </summary>
    public static List<Transform> riverStreamSounds = new List<Transform>();
    public Transform tracksRoot;
    /// <summary>
    /// One entry per carving pass in SetHeightAndFlowMap, giving the curve-parameter step between
    /// painted samples. Each must be positive, or the walk along a track never reaches 1 and the
    /// pass never ends. radius is read at the same index, so it needs at least as many entries.
    /// </summary>
    public float[] addDistance;
    /// <summary>
    /// Circle radius, in heightmap cells, for the matching addDistance pass.
    /// </summary>
    public float[] radius;
    public Terrain terrain;
    public Material flowMaterial;
    /// <summary>
    /// Floor for turnChance: turnChance is reset to it and never drops below it after a straight
    /// piece, so the chance of a turn is at most 1 minus this value (0.3 with the default).
    /// </summary>
    public float maxTurnChance = 0.7f;
    private TerrainData terrainData;
    private Vector3 terrainSize;
    private int heightmapWidth;
    private int heightmapHeight;
    /// <summary>
    /// Cached heightmap indexed [row (z), column (x)] as GetHeights returns it; carving edits this
    /// copy and SetHeights writes it back.
    /// </summary>
    private float[,] heightmapData;
    /// <summary>
    /// Position from 0 to 1 along the current piece during carving; it persists between passes and
    /// between calls.
    /// </summary>
    private float distance;
    private Track currentTrack;
    private Track lastTrackPiece;

    /// <summary>
    /// Overshoot past 1 carried onto the next piece so sample spacing continues across joins.
    /// </summary>
    private float rest;

    /// <summary>
    /// End offset of a piece in its own frame; z is the piece length, rounded to whole units and
    /// kept at least 0.5 by HandleChangeSelection.
    /// </summary>
    private Vector3 shim = new Vector3(0, 0, 5);
    /// <summary>
    /// Accumulated end rotation in Euler degrees, snapped to multiples of 45 by
    /// HandleChangeSelection and applied to the tail by Bend.
    /// </summary>
    private Vector3 bend;
    private int trackCounter;
    private List<GameObject> tracks = new List<GameObject>();
    private int count;
    /// <summary>
    /// Threshold a random value must exceed for a turn; it rises by 0.1 after each turn, so turns
    /// seldom follow one another.
    /// </summary>
    private float turnChance;
    private Vector3 maxTerrainSize;
    /// <summary>
    /// Net turn counter that moves 45 per turn whatever the actual bend step; turns are steered so
    /// it stays within -90 to 90.
    /// </summary>
    private float rotation;
    public static RiverGenerator instance;
    public static Track FirstTrack;
    private List<Vector3> guoPointsLeft = new List<Vector3>();
    private List<Vector3> guoPointsRight = new List<Vector3>();
    /// <summary>
    /// Pathfinding GraphUpdateScene for the river outline; SetupGUO finds or adds it on tracksRoot
    /// and ResetGUO reverts it.
    /// </summary>
    public Pathfinding.GraphUpdateScene guo;
    /// <summary>
    /// Static count of bound corrections, reset only in ResetRiver, so FixTrackOutOfBounds runs at
    /// most ten times per reset in total.
    /// </summary>
    private static int fixTries;

    /// <summary>
    /// Change request for HandleChangeSelection: each NaN component leaves the matching shim or
    /// bend component unchanged, and the others are added as snap steps.
    /// </summary>
    public class ToggleElement
    {
        public System.Action action;
        public Vector3 shim = new Vector3(float.NaN, float.NaN, float.NaN);
        public Vector3 bend = new Vector3(float.NaN, float.NaN, float.NaN);
    }

    /// <summary>
    /// Adds 50 units to the piece length on each use; from the initial length 5, the first call
    /// gives 55.
    /// </summary>
    private ToggleElement longer = new ToggleElement
    {
        shim = new Vector3(float.NaN, float.NaN, 50)
    };

    /// <summary>
    /// Every static method here uses this instance, so the generator that woke last is the one they
    /// act on.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Caches the terrain and its full heightmap; carving and height resets depend on these, so
    /// they must run after Start.
    /// </summary>
    void Start()
    {
        if (!terrain)
        {
            terrain = Terrain.activeTerrain;
        }
        terrainData = terrain.terrainData;
        terrainSize = terrain.terrainData.size;
        heightmapWidth = terrain.terrainData.heightmapWidth;
        heightmapHeight = terrain.terrainData.heightmapHeight;
        heightmapData = terrainData.GetHeights(0, 0, heightmapWidth, heightmapHeight);
    }

    /// <summary>
    /// Returns FirstTrack's start followed by the starts of the other pieces in trackList order,
    /// and FirstTrack must be set. GetEndTrackTransforms walks in the same order, so index i of
    /// both arrays describes the same piece for LoadRiver.
    /// </summary>
    public static SimpleTransform[] GetStartTrackTransforms()
    {
        List<SimpleTransform> list = new List<SimpleTransform>();
        list.Add(FirstTrack.TrackAbsoluteStart);
        for (int i = 0; i < RiverGenerator.trackList.Count; i++)
        {
            if (RiverGenerator.trackList[i] != FirstTrack)
            {
                list.Add(RiverGenerator.trackList[i].TrackAbsoluteStart);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Mirrors GetStartTrackTransforms with piece ends, keeping the same index order.
    /// </summary>
    public static SimpleTransform[] GetEndTrackTransforms()
    {
        List<SimpleTransform> list = new List<SimpleTransform>();
        list.Add(FirstTrack.TrackAbsoluteEnd);
        for (int i = 0; i < RiverGenerator.trackList.Count; i++)
        {
            if (RiverGenerator.trackList[i] != FirstTrack)
            {
                list.Add(RiverGenerator.trackList[i].TrackAbsoluteEnd);
            }
        }
        return list.ToArray();
    }


    /// <summary>
    /// Rebuilds pieces pairwise from the two arrays, so eTransforms must be at least as long as
    /// sTransforms. Only when no tail exists does the first pair create a new chain and become
    /// FirstTrack; otherwise every pair is cloned onto the current tail by AddTrack and moved to
    /// its stored transforms. Carving, the flow map and the pathfinding polygon are always set up
    /// afterwards, as in a non-preview generation.
    /// </summary>
    public static void LoadRiver(SimpleTransform[] sTransforms, SimpleTransform[] eTransforms)
    {
        for (int i = 0; i < sTransforms.Length; i++)
        {
            if (instance.lastTrackPiece == null)
            {
                instance.lastTrackPiece = instance.CreateTrack(sTransforms[i]);
                instance.lastTrackPiece.TrackAbsoluteStart = sTransforms[i];
                instance.lastTrackPiece.TrackAbsoluteEnd = eTransforms[i];
                instance.lastTrackPiece.Update();
                FirstTrack = instance.lastTrackPiece;
            }
            else
            {
                Track track = instance.AddTrack();
                track.TrackAbsoluteStart = sTransforms[i];
                track.TrackAbsoluteEnd = eTransforms[i];
                track.Update();
            }
        }
        instance.SetHeightAndFlowMap();
        instance.SetupGUO();
    }

    /// <summary>
    /// Clears the previous river first, so each call replaces it.
    /// </summary>
    public static void GenerateRiver(bool isPreview)
    {
        ResetRiver();
        instance.Generate(isPreview);
    }

    /// <summary>
    /// Restores the flat heightmap, destroys all pieces, reverts the pathfinding tag, returns every
    /// ambient object to the pool and resets the correction counter.
    /// </summary>
    public static void ResetRiver()
    {
        fixTries = 0;
        instance.ResetHeights();
        instance.ResetTracks();
        instance.ResetGUO();
        for (int i = 0; i < riverStreamSounds.Count; i++)
        {
            PoolManager.Pools["Objects"].Despawn(riverStreamSounds[i], string.Empty, true, true);
        }
        riverStreamSounds.Clear();
    }

    /// <summary>
    /// Grows the river by one piece per call and calls itself until a piece leaves the terrain. On
    /// the first call it picks a random point, moves it to the nearer left or right edge and faces
    /// it inward: yaw 90 from the left edge, 270 from the right. Each step bends the current tail
    /// with HandleChangeSelection, then Build appends a straight piece of the current length.
    /// </summary>
    void GenerateRiverTrack()
    {
        if (lastTrackPiece == null)
        {
            maxTerrainSize = terrain.transform.position + terrain.terrainData.size;
            Vector3 pos = new Vector3(Random.Range(terrain.transform.position.x, maxTerrainSize.x), 10, Random.Range(terrain.transform.position.z, maxTerrainSize.z));
            Quaternion rot = Quaternion.identity;
            if (pos.x < terrain.transform.position.x + terrain.terrainData.size.x / 2)
            {
                pos.x = terrain.transform.position.x;
                bend = new Vector3(0, 90, 0);
                rot = Quaternion.Euler(bend);
            }
            else
            {
                pos.x = maxTerrainSize.x;
                bend = new Vector3(0, 270, 0);
                rot = Quaternion.Euler(bend);
            }

            lastTrackPiece = CreateTrack(new SimpleTransform(pos, rot));
            FirstTrack = lastTrackPiece;
            HandleChangeSelection(longer);
        }
        // A turn happens when the random value exceeds turnChance: with the default floor of 0.7
        // that is a 30% chance, falling to 20% right after a turn because turnChance rises by 0.1.
        if (Random.value > turnChance)
        {
            // The step from -0.5 to -2 is snapped in HandleChangeSelection to a 45 or 90 degree
            // turn, occasionally none. For example, bend.y 90 plus -1.3 times 45 gives 31.5, which
            // rounds to 45.
            if (Random.value > 0.5f && rotation < 90)
            {
                HandleChangeSelection(longer);
                HandleChangeSelection(new ToggleElement { bend = new Vector3(float.NaN, Random.Range(-0.5f, -2), float.NaN) });
                rotation += 45;
            }
            else if (rotation > -90)
            {
                HandleChangeSelection(longer);
                HandleChangeSelection(new ToggleElement { bend = new Vector3(float.NaN, Random.Range(0.5f, 2), float.NaN) });
                rotation -= 45;
            }
            Build();
            turnChance += 0.1f;
        }
        else
        {
            // A step between -1 and 1 still snaps to -45, 0 or +45 degrees, so the river can drift
            // without counting as a turn.
            HandleChangeSelection(new ToggleElement { bend = new Vector3(float.NaN, Random.Range(-1f, 1f), float.NaN) });
            Build();
            turnChance -= 0.1f;
            if (turnChance < maxTurnChance)
            {
                turnChance = maxTurnChance;
            }
        }

        // if track is out of bound. retry
        if (TrackPositionOutOfBounds(lastTrackPiece.TrackAbsoluteStart.position) || TrackPositionOutOfBounds(lastTrackPiece.TrackAbsoluteEnd.position))
        {
            // If the new piece's start already lies outside, the piece is discarded and the
            // previous piece, now the tail, has its end pulled back inside; otherwise the new
            // piece's own end is corrected. The recursion stops here either way, so this is the
            // only way generation ends.
            if (TrackPositionOutOfBounds(lastTrackPiece.TrackAbsoluteStart.position))
            {
                Unbuild();
            }

            FixTrackOutOfBounds(lastTrackPiece);
        }
        else
        {
            // count is raised only here and reset in ResetTracks; the recursion gets one level
            // deeper for each in-bounds piece.
            count++;
            GenerateRiverTrack();
        }
    }

    /// <summary>
    /// A preview skips the pathfinding polygon and the ambient sounds that SetupGUO spawns; the
    /// heightmap and flow map are built either way.
    /// </summary>
    private void Generate(bool isPreview)
    {
        GenerateRiverTrack();
        SetHeightAndFlowMap();
        if (!isPreview)
        {
            SetupGUO();
        }
    }

    /// <summary>
    /// Walks the chain from FirstTrack through NextTrack and keeps the world-space point nearest
    /// fromPosition. SimpleTransform.identity marks that nothing is found yet, and it is returned
    /// when there is no FirstTrack.
    /// </summary>
    public static SimpleTransform GetNearestPointFromPosition(Vector3 fromPosition)
    {
        Track track = FirstTrack;

        SimpleTransform st = SimpleTransform.identity;
        while (track != null)
        {
            SimpleTransform pt = track.NearestPointAbsolute(fromPosition);
            if (st == SimpleTransform.identity || Vector3.Distance(pt.position, fromPosition) < Vector3.Distance(st.position, fromPosition))
            {
                st = pt;
            }
            track = track.NextTrack;
        }
        if (st == SimpleTransform.identity)
        {
            return SimpleTransform.identity;
        }

        return st;
    }

    /// <summary>
    /// Same search, returning the nearest point's yaw in degrees (0 to 360, as eulerAngles gives
    /// it), or -1 when there are no pieces.
    /// </summary>
    public static float GetRiverDirectionFromPosition(Vector3 fromPosition)
    {
        Track track = FirstTrack;

        SimpleTransform st = SimpleTransform.identity;
        while (track != null)
        {
            // Uses the world-space NearestPointAbsolute, like GetNearestPointFromPosition, so
            // distances and yaw are in world space.
            SimpleTransform pt = track.NearestPointAbsolute(fromPosition);
            if (st == SimpleTransform.identity || Vector3.Distance(pt.position, fromPosition) < Vector3.Distance(st.position, fromPosition))
            {
                st = pt;
            }
            track = track.NextTrack;
        }
        if (st == SimpleTransform.identity)
        {
            return -1;
        }

        return st.rotation.eulerAngles.y;
    }

    /// <summary>
    /// Runs one carving pass per addDistance entry, each stepping along every piece from FirstTrack
    /// and lowering a circle of cells at each sample, so overlapping samples and passes dig deeper.
    /// The edited copy is written to the terrain once. A 256 by 256 flow texture is then painted
    /// from the same curves and bound to flowMaterial's _FlowMap.
    /// </summary>
    public void SetHeightAndFlowMap()
    {
        for (int r = 0; r < addDistance.Length; r++)
        {
            currentTrack = FirstTrack;
            while (currentTrack != null)
            {
                if (distance < 1)
                {
                    distance += addDistance[r];
                }

                // Traced with addDistance 0.3 from 0: samples fall at 0.3, 0.6 and 0.9, then 1.2
                // is painted while rest becomes about 0.2 and distance 1. The next loop sees
                // exactly 1, moves to the next piece and paints it at about 0.2. A sum landing
                // exactly on 1 moves on at once, starting the next piece at the last stored rest.
                float d = distance;
                if (d == 1)
                {
                    currentTrack = currentTrack.NextTrack;
                    distance = rest;
                    d = rest;
                }
                else if (d > 1)
                {
                    rest = d - 1;
                    distance = 1;
                }
                else if (d <= 0)
                {
                    d = 0;
                }

                if (currentTrack != null)
                {
                    // Piece-local curve point to world, then relative to the terrain origin, which
                    // GetHeightmapPosition expects.
                    Vector3 pos = (currentTrack.transform * currentTrack.Curve.GetPointAt(d)).position - terrain.transform.position;

                    PaintCircle(GetHeightmapPosition(pos), radius[r]);
                }
            }
        }

        terrainData.SetHeights(0, 0, heightmapData);
        // flow
        Texture2D flowMap = new Texture2D(256, 256);
        for (var t = FirstTrack; t != null; t = t.NextTrack)
        {
            // About 100 samples per piece, each painting a disc of radius 6 texels; samples
            // outside the texture are skipped.
            for (float r = 0; r < 1f; r += 0.01f)
            {
                SimpleTransform st = t.Curve.GetPointAt(r);
                Vector3 pos = (t.transform * st).position - terrain.transform.position;
                float riverRotation = (t.transform * st).rotation.eulerAngles.y;
                pos = new Vector3((int)pos.x, 0, (int)pos.z);
                pos /= 2;
                int radiusA = 6;

                int pX;
                int pY;


                for (int y = -radiusA; y <= radiusA; y++)
                {
                    for (int x = -radiusA; x <= radiusA; x++)
                    {
                        Vector2 tPos = new Vector2(x, y);
                        if (tPos.magnitude <= radiusA)
                        {
                            pX = (int)pos.x + x;
                            pY = (int)pos.z + y;
                            if (pX >= 0 && pX < 256 && pY >= 0 && pY < 256)
                            {
                                // Color encodes the sample's yaw in 45-degree sectors centred on
                                // 315, 270 and so on down to 45. Bounds are inclusive, so an exact
                                // boundary such as 292.5 takes the first matching branch, and yaws
                                // from 337.5 through 0 to 22.5 keep this default color.
                                Color c = new Color32(144, 228, 253, 255);
                                if (riverRotation >= 292.5f && riverRotation <= 337.5f)
                                {
                                    c = new Color32(78, 212, 251, 255);
                                }
                                else if (riverRotation >= 247.5f && riverRotation <= 292.5f)
                                {
                                    c = new Color32(48, 152, 252, 255);
                                }
                                else if (riverRotation >= 202.5f && riverRotation <= 247.5f)
                                {
                                    c = new Color32(80, 76, 255, 255);
                                }
                                else if (riverRotation >= 157.5f && riverRotation <= 202.5f)
                                {
                                    c = new Color32(145, 55, 251, 255);
                                }
                                else if (riverRotation >= 112.5f && riverRotation <= 157.5f)
                                {
                                    c = new Color32(200, 80, 255, 255);
                                }
                                else if (riverRotation >= 67.5f && riverRotation <= 112.5f)
                                {
                                    c = new Color32(223, 152, 255, 255);
                                }
                                else if (riverRotation >= 22.5f && riverRotation <= 67.5f)
                                {
                                    c = new Color32(202, 208, 255, 255);
                                }

                                flowMap.SetPixel(pX, pY, c);
                            }
                        }
                    }
                }
            }
        }
        // Uploads the painted pixels before the texture is bound.
        flowMap.Apply();
        flowMaterial.SetTexture("_FlowMap", flowMap);
    }

    /// <summary>
    /// Places an object carrying NMeshCut (a 14.5 by 7 rectangle, using rotation and scale) at
    /// every third curve sample along the chain. d starts at 0.0125, so the first lands at r 0.02;
    /// because d is not reset per piece, the spacing carries across pieces.
    /// </summary>
    private void SetupCutters()
    {
        Track track = FirstTrack;
        float d = 0.0125f;
        while (track != null)
        {
            for (float r = 0; r < 1f; r += 0.01f)
            {
                if (d >= 0.025f)
                {
                    SimpleTransform st = track.Curve.GetPointAt(r);
                    Vector3 pos = (track.transform * st).position;

                    GameObject cutter = new GameObject("Cut");
                    cutter.transform.parent = tracksRoot;
                    // The piece's and the sample's local Euler angles are added component by
                    // component.
                    cutter.transform.rotation = Quaternion.Euler(track.transform.eulerAngles + st.rotation.eulerAngles);
                    cutter.transform.position = pos;
                    NMeshCut nm1 = cutter.AddComponent<NMeshCut>();
                    nm1.useRotationAndScale = true;

                    nm1.rectangleSize = new Vector2(14.5f, 7);
                    d = 0;
                }
                d += 0.01f;
            }
            track = track.NextTrack;
        }
    }

    /// <summary>
    /// Switches tag writing off and applies the component once over its current polygon, if it has
    /// one, before emptying the points; it does nothing when no guo is assigned.
    /// </summary>
    public void ResetGUO()
    {
        if (guo != null)
        {
            guo.modifyTag = false;
            guo.setTag = 0;
            if (guo.points.Length > 0)
            {
                guo.Apply();
            }
            guo.points = new Vector3[0];
        }
    }

    /// <summary>
    /// Builds a closed outline 8 units either side of the river's centre line at each curve sample,
    /// spawning an ambient object at samples 0, 30, 60 and 90 of each piece. The GraphUpdateScene
    /// on tracksRoot is then reused or added and set to write tag 1 inside that non-convex outline,
    /// and it is also stored in GameManager.riverGUS.
    /// </summary>
    public void SetupGUO()
    {
        guoPointsLeft.Clear();
        guoPointsRight.Clear();
        Track track = FirstTrack;
        int pCount = 0;
        while (track != null)
        {
            for (float r = 0; r < 1f; r += 0.01f)
            {
                SimpleTransform st = track.Curve.GetPointAt(r);
                Vector3 pos = (track.transform * st).position;

                // The piece start's right and left offsets are turned about the sample by the
                // sample's local yaw, so the edges follow bends within the piece.
                Vector3 endPointR = VectorUtils.RotatePointAroundPivot(pos + track.TrackAbsoluteStart.right * 8, pos, new Vector3(0, st.rotation.eulerAngles.y, 0));
                Vector3 endPointL = VectorUtils.RotatePointAroundPivot(pos + track.TrackAbsoluteStart.left * 8, pos, new Vector3(0, st.rotation.eulerAngles.y, 0));
                guoPointsRight.Add(endPointR);
                guoPointsLeft.Add(endPointL);
                if (pCount % 30 == 0)
                {
                    riverStreamSounds.Add(PoolManager.Pools["Objects"].Spawn("river_ambient", pos, Quaternion.identity));
                }
                pCount++;
            }
            track = track.NextTrack;
            pCount = 0;
        }
        guo = tracksRoot.gameObject.GetComponent<Pathfinding.GraphUpdateScene>();
        if (guo == null)
        {
            guo = tracksRoot.gameObject.AddComponent<Pathfinding.GraphUpdateScene>();
        }
        GameManager.riverGUS = guo;
        guo.applyOnStart = true;
        guo.convex = false;
        guo.minBoundsHeight = 5;
        guo.modifyTag = true;
        guo.setTag = 1;
        // The left edge in order, followed by the right edge reversed, traces one loop around the
        // river; the final reverse only flips its winding.
        guoPointsRight.Reverse();
        for (int i = 0; i < guoPointsRight.Count; i++)
        {
            guoPointsLeft.Add(guoPointsRight[i]);
        }
        guoPointsLeft.Reverse();
        guo.points = guoPointsLeft.ToArray();
    }

    /// <summary>
    /// Makes a standalone piece under tracksRoot at the given transform, linked to nothing; callers
    /// set FirstTrack and lastTrackPiece themselves.
    /// </summary>
    Track CreateTrack(SimpleTransform sTransform)
    {
        trackCounter++;
        GameObject track = new GameObject("CRiverTrack" + trackCounter);
        track.transform.parent = tracksRoot;
        track.transform.position = sTransform.position;
        track.transform.rotation = sTransform.rotation;
        tracks.Add(track);
        Track trackScript = track.AddComponent<Track>();
        trackList.Add(trackScript);
        trackScript.curveStartStrength = 1;
        trackScript.curveEndStrength = 1;
        return trackScript;
    }

    /// <summary>
    /// Clones the tail, so the copy starts with the tail's settings, at the tail's end, links the
    /// two both ways and makes the clone the new tail; lastTrackPiece must be set.
    /// </summary>
    Track AddTrack()
    {
        Track track = lastTrackPiece;
        SimpleTransform sTrans = track.TrackAbsoluteEnd;

        trackCounter++;
        var newTrack = Instantiate(track, sTrans.position, lastTrackPiece.TrackAbsoluteEnd.rotation);
        newTrack.PrevTrack = track;
        track.NextTrack = newTrack;

        newTrack.transform.parent = track.transform.parent;
        newTrack.transform.localScale = track.transform.localScale;
        newTrack.name = "RiverTrack" + trackCounter;

        newTrack.curveStartStrength = 1;
        newTrack.curveEndStrength = 1;

        lastTrackPiece = newTrack;
        trackList.Add(lastTrackPiece);
        return newTrack;
    }

    /// <summary>
    /// Adds each non-NaN component of el as a number of snap steps, then rounds to the nearest
    /// step: bend uses 45-degree steps and shim uses whole units. The length is then kept at least
    /// 0.5 and the tail is rebent. Example: shim.z 5 with el.shim.z 50 gives round(55) = 55.
    /// </summary>
    public void HandleChangeSelection(ToggleElement el)
    {
        System.Func<float, float, float, float> add = (float current, float add_, float snap) =>
        {
            if (float.IsNaN(add_).Equals(false))
            {
                current = Mathf.Round((current + (add_ * snap)) / snap) * snap;
            }
            return current;
        };

        bend.x = add(bend.x, el.bend.x * 1, 45);
        bend.y = add(bend.y, el.bend.y, 45);
        bend.z = add(bend.z, el.bend.z * 1, 45);

        shim.x = add(shim.x, el.shim.x, 1);
        shim.y = add(shim.y, el.shim.y, 1);
        shim.z = add(shim.z, el.shim.z, 1);

        if (shim.z < 0.5f)
        {
            shim.z = 0.5f;
        }
        Bend();
    }

    /// <summary>
    /// Sets the tail's end rotation to bend and places its end at the start plus the average of
    /// shim turned by the start rotation and by the end rotation. The chord therefore points
    /// halfway between the two headings: length 55 from yaw 90 to 45 gives an end offset of about
    /// (47, 0, 19.4). A following piece has its start moved onto the new end so the two stay
    /// joined.
    /// </summary>
    void Bend()
    {
        if (!lastTrackPiece)
        {
            return;
        }

        var newEndRotation = Quaternion.Euler(bend);
        var endPos = Vector3.Lerp(lastTrackPiece.TrackAbsoluteStart.rotation * shim, newEndRotation * shim, 0.5f) + lastTrackPiece.TrackAbsoluteStart.position;
        lastTrackPiece.TrackAbsoluteEnd = new SimpleTransform(endPos, newEndRotation);
        lastTrackPiece.Update();

        if (lastTrackPiece.NextTrack)
        {

            lastTrackPiece.NextTrack.TrackAbsoluteStart = lastTrackPiece.TrackAbsoluteEnd;
            lastTrackPiece.NextTrack.Update();
        }
    }

    /// <summary>
    /// Appends a clone of the tail and gives it a local end straight ahead at the current length
    /// shim.z.
    /// </summary>
    void Build()
    {
        Track newTrack = AddTrack();
        newTrack.TrackEnd = new SimpleTransform(new Vector3(0, 0, shim.z), new Quaternion());
    }

    /// <summary>
    /// Takes the tail out of trackList and the chain and makes its predecessor the tail;
    /// DestroyImmediate removes the object at once rather than at frame end.
    /// </summary>
    void Unbuild()
    {
        var deadTrack = lastTrackPiece;

        trackList.Remove(deadTrack);

        if (deadTrack.PrevTrack)
        {
            deadTrack.PrevTrack.NextTrack = null;
        }

        if (deadTrack.NextTrack)
        {
            deadTrack.NextTrack.PrevTrack = null;
        }

        lastTrackPiece = deadTrack.PrevTrack;
        DestroyImmediate(deadTrack.gameObject);
    }

    /// <summary>
    /// Same rectangle test as TrackPositionOutOfBounds, applied to the piece's end; maxTerrainSize
    /// is set only when generation starts a new chain.
    /// </summary>
    bool TrackOutOfBounds(Track track)
    {
        Vector3 end = track.TrackAbsoluteEnd.position;
        // check it
        if (end.x < terrain.transform.position.x)
        {
            return true;
        }
        if (end.z < terrain.transform.position.z)
        {
            return true;
        }
        if (end.x > maxTerrainSize.x)
        {
            return true;
        }
        if (end.z > maxTerrainSize.z)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Points exactly on an edge count as inside.
    /// </summary>
    bool TrackPositionOutOfBounds(Vector3 position)
    {
        // check it
        if (position.x < terrain.transform.position.x)
        {
            return true;
        }
        if (position.z < terrain.transform.position.z)
        {
            return true;
        }
        if (position.x > maxTerrainSize.x)
        {
            return true;
        }
        if (position.z > maxTerrainSize.z)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Moves the piece's end back across the first violated edge by the overshoot plus 0.01, shifts
    /// it 10 units along the other axis (down on the minimum edges, up on the maximum edges) and
    /// sets a fixed yaw per edge. Example: terrain x starting at 0 with an end at x -3 gives x
    /// 0.01, z 10 lower and yaw 270. It repeats while the end is still outside and fewer than ten
    /// tries have run since the last reset.
    /// </summary>
    void FixTrackOutOfBounds(Track track)
    {
        fixTries++;
        var rot = 10;
        if (track.TrackAbsoluteEnd.position.x < terrain.transform.position.x)
        {
            Vector3 dif = new Vector3(terrain.transform.position.x - track.TrackAbsoluteEnd.position.x + 0.01f, 0, 0);
            dif.z -= rot;
            track.TrackAbsoluteEnd = new SimpleTransform(track.TrackAbsoluteEnd.position + dif, Quaternion.Euler(new Vector3(0, 270, 0)));
        }
        else if (track.TrackAbsoluteEnd.position.z < terrain.transform.position.z)
        {
            Vector3 dif = new Vector3(0, 0, terrain.transform.position.z - track.TrackAbsoluteEnd.position.z + 0.01f);
            dif.x -= rot;
            track.TrackAbsoluteEnd = new SimpleTransform(track.TrackAbsoluteEnd.position + dif, Quaternion.Euler(new Vector3(0, 180, 0)));
        }
        else if (track.TrackAbsoluteEnd.position.x > maxTerrainSize.x)
        {
            Vector3 dif = new Vector3(track.TrackAbsoluteEnd.position.x - maxTerrainSize.x + 0.01f, 0, 0);
            dif.z -= rot;
            track.TrackAbsoluteEnd = new SimpleTransform(track.TrackAbsoluteEnd.position - dif, Quaternion.Euler(new Vector3(0, 90, 0)));
        }
        else if (track.TrackAbsoluteEnd.position.z > maxTerrainSize.z)
        {
            Vector3 dif = new Vector3(0, 0, track.TrackAbsoluteEnd.position.z - maxTerrainSize.z + 0.01f);
            dif.x -= rot;
            track.TrackAbsoluteEnd = new SimpleTransform(track.TrackAbsoluteEnd.position - dif, Quaternion.Euler(new Vector3(0, 0, 0)));
        }
        if (TrackOutOfBounds(track) && fixTries < 10)
        {
            FixTrackOutOfBounds(track);
        }
    }

    /// <summary>
    /// Lowers every heightmap cell within circleRadius of the point by 0.00005 in normalized height
    /// units, skipping cells off the map. The loop covers a square of side 2*floor(radius)+1 and
    /// keeps offsets whose length is at most the radius. Radius 2.5 gives -2 to 2 and drops the
    /// four corners, whose length is about 2.83.
    /// </summary>
    void PaintCircle(Vector3 point, float circleRadius)
    {
        for (var y = -(int)circleRadius; y <= (int)circleRadius; y++)
        {
            for (var x = -(int)circleRadius; x <= (int)circleRadius; x++)
            {
                Vector2 tPos = new Vector2(x, y);
                if (tPos.magnitude <= circleRadius)
                {
                    var pos_x = (int)point.x + x;
                    var pos_y = (int)point.z + y;

                    if (pos_x >= 0 && pos_x < heightmapWidth && pos_y >= 0 && pos_y < heightmapHeight)
                    {
                        var h = heightmapData[pos_y, pos_x];

                        h += -0.00005f;

                        heightmapData[pos_y, pos_x] = h;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Converts a terrain-relative position to the nearest heightmap cell (x column, z row),
    /// clamped to the map, so points off the terrain paint on its border. Example: terrain 500
    /// wide, heightmap 513 wide, x 100 gives 102.6, rounded to 103.
    /// </summary>
    Vector3 GetHeightmapPosition(Vector3 point)
    {
        Vector3 pos = Vector3.zero;
        pos.x = point.x / terrainSize.x * heightmapWidth;
        pos.z = point.z / terrainSize.z * heightmapHeight;
        pos.x = Mathf.RoundToInt(pos.x);
        pos.z = Mathf.RoundToInt(pos.z);
        pos.x = Mathf.Clamp(pos.x, 0, heightmapWidth - 1);
        pos.z = Mathf.Clamp(pos.z, 0, heightmapHeight - 1);
        return pos;
    }

    /// <summary>
    /// Fills every cell with the same constant height and writes it to the terrain, wiping all
    /// carving.
    /// </summary>
    void ResetHeights()
    {
        for (var y = 0; y < heightmapHeight; y++)
        {
            for (var x = 0; x < heightmapWidth; x++)
            {
                heightmapData[y, x] = 0.01666361f;
            }
        }
        terrainData.SetHeights(0, 0, heightmapData);
    }

    /// <summary>
    /// Destroys every object under tracksRoot, cutters included, except the root itself, which
    /// GetComponentsInChildren also returns; Destroy is deferred to the end of the frame. It then
    /// returns the chain and all generation state to their starting values.
    /// </summary>
    void ResetTracks()
    {
        //Delete old tracks
        var rr = tracksRoot.GetComponentsInChildren<Transform>();

        for (int i = 0; i < rr.Length; i++)
        {
            if (rr[i] != tracksRoot)
            {
                Destroy(rr[i].gameObject);
            }
        }

        FirstTrack = null;
        lastTrackPiece = null;
        turnChance = maxTurnChance;
        rotation = 0;
        count = 0;
        shim = new Vector3(0, 0, 5);
        bend = Vector3.zero;
        trackCounter = 0;
        tracks.Clear();
        trackList.Clear();
    }
}
