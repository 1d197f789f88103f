/*
 * Builds a procedural map from a seed. GenerateMap creates the map graph, its texture, the river
 * and the train track; GenerateTerrain then paints the terrain splat weights, picks a start point
 * and places mountains with their ores. A preview stops there and draws a minimap texture. A real
 * game sets static flags so Update feeds the cells to CheckTerrainGen, ten per frame, for nature
 * and animal herds, and then GenerateRiverAndRest lines the river, spawns the settler wagon and
 * draws the minimap. SetupBounds must run first, because placement reads the template collider
 * bounds it caches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Assets.Map;
using PathologicalGames;
using ZenFulcrum.Track;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using GameUtils;
using GameUtils.ObjectPool;


/// <summary>
/// Awake publishes this component as Instance. Every static member below reads Instance, so none of
/// them may be called before Awake has run on the scene object.
/// </summary>
public class ProceduralMap : MonoBehaviour {

    /// <summary>
    /// Terrain that supplies the sizes, heights and alpha map for all of generation. Start caches
    /// its data, so it must be assigned before Start runs.
    /// </summary>
    public Terrain terrain;
    /// <summary>
    /// Minimap displays. SetMapTextureUI gives each assigned one the same texture and skips any
    /// that are null.
    /// </summary>
    public UITexture menuTexture;
    public UITexture ingameTexture;
    public UITexture transportMapTexture;
    public UITexture bigMapTexture;
    public bool onlyGenerateStartPosition;
    /// <summary>
    /// Global switches that skip whole passes: disableNature skips mountains and nature,
    /// disableRiverNature skips the river pass, and disableAnimals skips herds. Each biome also has
    /// its own nature and animal switches, which are checked beside these.
    /// </summary>
    public bool disableNature;
    public bool disableRiverNature;
    public bool disableAnimals;
    /// <summary>
    /// Biome settings. The placement loops act on every entry whose biom equals the cell's biome,
    /// while GetBiom returns only the first match.
    /// </summary>
    public Biom[] bioms;
    private TerrainData m_terrainData;
    public static ProceduralMap Instance;
    /// <summary>
    /// Number of map cells CheckTerrainGen handles per frame. With 10 per frame and 800 cells, the
    /// nature pass takes 80 frames plus one more frame to switch to the river pass.
    /// </summary>
    private static int amountsPerTurn = 10;
    /// <summary>
    /// Spacing of the border point grid over the 512 by 512 square. With 4, there are 512 / 4 + 1 =
    /// 129 points per side.
    /// </summary>
    public static float borderPointSize = 4;

    private Vector2 terrainSize;
    private Vector3 terrainCenter;
    private Vector2 terrainCenter2D;
    private Vector3 terrainPosition;
    /// <summary>
    /// Every graph coordinate (x, y) becomes a world point by rotating (x, 10, y) about mapPivot by
    /// the Euler angles in mapRotate. Corners, cell centres and the start point all use this same
    /// pair, so they stay aligned.
    /// </summary>
    private Vector3 mapPivot = new Vector3(256, 10, 256);
    private Vector3 mapRotate = new Vector3(0, 90, -180);
    public Vector2 TerrainSize
    {
        get { return terrainSize; }
    }
    public Vector3 Center
    {
        get { return terrainCenter; }
    }

    public Vector2 Center2D
    {
        get { return terrainCenter2D; }
    }

    public Texture2D mapTexture;
    public Texture2D mapTextureUI;
    /// <summary>
    /// Times a real generation, from GenerateTerrain until GenerateRiverAndRest logs the spawn
    /// counts.
    /// </summary>
    Stopwatch watch = new Stopwatch();
    /// <summary>
    /// Graph made by GenerateMap. GenerateTerrain, CheckTerrainGen and SetupMapForGUI all read it,
    /// so GenerateMap has to run before them.
    /// </summary>
    private Map _map;
    /// <summary>
    /// Seed given to the last GenerateMap. GenerateTerrain reseeds Unity's random state with it
    /// again, so for a given seed the terrain pass draws the same sequence.
    /// </summary>
    public static int Seed;
    private List<Vector2> possibleStartPositions = new List<Vector2>();
    private List<Vector2> cornerPoints = new List<Vector2>();
    private bool isPreviewMap;
    /// <summary>
    /// Array copy of the graph's cells, taken after a cell's rotatedCorners are set. GetBiomByPoint
    /// searches it.
    /// </summary>
    public static Center[] MapCenters;
    /// <summary>
    /// Grid indexed by [x / borderPointSize, z / borderPointSize] and filled by
    /// GenerateBorderPoints.
    /// </summary>
    public static BorderPoint[,] BorderPoints;
    /// <summary>
    /// Running counts that GenerateTerrain resets and the final log reports. natureSpawns also
    /// counts mountains and river objects.
    /// </summary>
    int natureSpawns;
    int animalSpawns;
    /// <summary>
    /// CheckTerrainGen checks this after each cell. When it is true, that cell still counts as
    /// done, but the rest of the frame's batch is skipped. GenerateTerrain sets it back to false.
    /// </summary>
    bool stopGenerating;
    /// <summary>
    /// Template collider bounds, keyed by the type's string form followed by the template index.
    /// For example, index 3 appends "3". SetupBounds fills it, and the overlap tests rebuild the
    /// same key from a placed object's gameType and templateIndex.
    /// </summary>
    private Dictionary<String, Bounds[]> templateBoundsList = new Dictionary<String, Bounds[]>();
    /// <summary>
    /// Two scratch box colliders, created anew by each GenerateTerrain. A candidate's bound is
    /// loaded into the first and a placed object's bound into the second, then their world bounds
    /// are compared. Both are destroyed at the end of a preview or in GenerateRiverAndRest.
    /// </summary>
    Transform collTester1Transform;
    BoxCollider collTester1;
    Transform collTester2Transform;
    BoxCollider collTester2;
    /// <summary>
    /// World position of the chosen start cell. The camera starts here, mountains must keep clear
    /// of a 1-unit box around it, and the settler wagon is spawned here.
    /// </summary>
    Vector3 startPosition;
    /// <summary>
    /// A mountain footprint to paint on the minimap later: the rotated world position of one
    /// bound's centre, the mountain's y rotation, and the brush image.
    /// </summary>
    private struct BrushItem {
        public Vector3 position;
        public float yRotation;
        public Texture2D texture;
        public BrushItem(Vector3 p, float yRot, Texture2D text) {
            position = p;
            yRotation = yRot;
            texture = text;
        }
    }
    /// <summary>
    /// Filled while placing mountains and drawn by SetupMapForGUI, so the minimap shows mountains
    /// only if it is built after GenerateTerrain.
    /// </summary>
    List<BrushItem> mountainBrushs = new List<BrushItem>();
    /// <summary>
    /// Objects that nature candidates are tested against. cellObjects is reset for each cell,
    /// stoneMineCellObjects carries stone mines across cells, and mountainCellObjects holds every
    /// mountain placed by GenerateTerrain.
    /// </summary>
    List<CellObject2> cellObjects = new List<CellObject2>();
    List<CellObject2> stoneMineCellObjects = new List<CellObject2>();
    List<CellObject2> mountainCellObjects = new List<CellObject2>();
    /// <summary>
    /// Static state machine driven by Update. While mapGenStarted is true, CheckTerrainGen runs
    /// each frame from cell index currentGenAmount. mapGenEnded then triggers GenerateRiverAndRest
    /// once.
    /// </summary>
    static bool mapGenStarted;
    static int currentGenAmount;
    static bool mapGenEnded;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start () {
        // Caches terrain measures. For a terrain at the origin that is 512 wide and deep,
        // terrainCenter is (256, height, 256), and Center2D (256, 256) is what all boundary tests
        // use.
        m_terrainData = terrain.terrainData;
        terrainSize = new Vector2(m_terrainData.size.x, m_terrainData.size.z);
        terrainPosition = terrain.transform.position;
        terrainCenter = terrainPosition + new Vector3(m_terrainData.size.x/2, m_terrainData.size.y, m_terrainData.size.z/2);
        terrainCenter2D = new Vector2(terrainCenter.x, terrainCenter.z);
        // Overwritten by the next GenerateMap call.
        Seed = 1; //test
    }

    #region Terrain Generation
    /// <summary>
    /// Fills the border grid, then spawns each configured template once from its pool to read its
    /// collider bounds and scale. The results are stored on the biome entry and in
    /// templateBoundsList, and the instance goes back to the pool. Placement reads these bounds, so
    /// this must run before GenerateTerrain.
    /// </summary>
    public void SetupBounds()
    {
        GenerateBorderPoints();
        for (int i = 0; i < bioms.Length; i++) {
            for (int j = 0; j < bioms[i].nature.Length; j++) {
                for (int k = 0; k < bioms[i].nature[j].templates.Length; k++) {
                    //Setup Fixed Natures
                    if (bioms[i].nature[j].templates[k].collisionTest) {
                        // Nature bounds are recorded only for templates marked collisionTest.
                        // Others keep whatever bounds they already hold.
                        int tIndex = bioms[i].nature[j].templates[k].tIndex;
                        // Collider.bounds are world-space boxes of this freshly spawned instance.
                        Transform spawnedNature = PoolManager.Pools[bioms[i].nature[j].type.templates[tIndex].PrefabPoolName].Spawn(bioms[i].nature[j].type.templates[tIndex].Prefab);
                        Collider[] cols = spawnedNature.GetComponents<Collider>();
                        List<Bounds> boundList = new List<Bounds>();
                        foreach (Collider col in cols) {
                            boundList.Add(col.bounds);
                        }
                        bioms[i].nature[j].templates[k].bounds = boundList.ToArray();
                        // Only the first template seen under a key is stored. Later entries with
                        // the same type and index reuse it.
                        if (!templateBoundsList.ContainsKey(bioms[i].nature[j].type + tIndex.ToString())) {
                            templateBoundsList.Add(bioms[i].nature[j].type + tIndex.ToString(), bioms[i].nature[j].templates[k].bounds);
                        }
                        // Saved for the corner height test in CheckTerrainGen, which scales the
                        // bound's half sizes by it.
                        bioms[i].nature[j].templates[k].localScale = spawnedNature.localScale;
                        PoolManager.Pools[bioms[i].nature[j].type.templates[tIndex].PrefabPoolName].Despawn(spawnedNature, string.Empty, true, true);
                    }
                }
            }
            //Mountains
            for (int j = 0; j < bioms[i].mountains.Length; j++) {
                // Mountain templates are always measured, with no collisionTest check, and their
                // colliders are taken from children too.
                for (int k = 0; k < bioms[i].mountains[j].templates.Length; k++) {
                    int tIndex = bioms[i].mountains[j].templates[k].tIndex;
                    Transform spawnedNature = PoolManager.Pools[bioms[i].mountains[j].type.templates[tIndex].PrefabPoolName].Spawn(bioms[i].mountains[j].type.templates[tIndex].Prefab);
                    //Setup Map Bounds for Mountains
                    Collider[] mapBounds = spawnedNature.GetComponentsInChildren<Collider>();
                    List<Bounds> mapBoundList = new List<Bounds>();
                    foreach (Collider col in mapBounds) {
                        // Colliders on the MapBounds layer are left out. Every other child
                        // collider adds one bound.
                        if (col.gameObject.layer != (int)PhysicLayer.MapBounds) {
                            mapBoundList.Add(col.bounds);
                        }
                    }
                    bioms[i].mountains[j].templates[k].bounds = mapBoundList.ToArray();
                    if (!templateBoundsList.ContainsKey(bioms[i].mountains[j].type + tIndex.ToString())) {
                        templateBoundsList.Add(bioms[i].mountains[j].type + tIndex.ToString(), bioms[i].mountains[j].templates[k].bounds);
                    }
                    bioms[i].mountains[j].templates[k].localScale = spawnedNature.localScale;
                    PoolManager.Pools[bioms[i].mountains[j].type.templates[tIndex].PrefabPoolName].Despawn(spawnedNature, string.Empty, true, true);
                }
            }
        }
    }
    /// <summary>
    /// True when the point's x and z fall inside the terrain rectangle centred on Center2D; height
    /// is ignored.
    /// </summary>
    public static bool IsInsideMapBoundaries(Vector3 point)
    {
        if (VectorUtils.PointInRectangle2D(new Vector2(point.x, point.z), Instance.Center2D, Instance.TerrainSize.x, Instance.TerrainSize.y)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Clamps x and z into the terrain rectangle shrunk by padding, then moves a clamped value
    /// resultPadding further inward. For a terrain at x 0 and width 512, with both paddings set to
    /// 0 and 1, x -5 becomes 1 and x 600 becomes 511. Values already inside are returned unchanged.
    /// </summary>
    public static Vector3 NormalizePoint(Vector3 point, float resultPadding, float padding = 0f)
    {
        //X
        if (point.x < Instance.terrain.transform.position.x + padding) {
            point.x = Instance.terrain.transform.position.x + padding + resultPadding;
        } else if (point.x > (Instance.terrain.transform.position.x + padding + Instance.TerrainSize.x)) {
            point.x = Instance.terrain.transform.position.x + Instance.TerrainSize.x - padding - resultPadding;
        }
        //Z
        if (point.z < Instance.terrain.transform.position.z + padding) {
            point.z = Instance.terrain.transform.position.z + padding + resultPadding;
        } else if (point.z > (Instance.terrain.transform.position.z + Instance.TerrainSize.y - padding)) {
            point.z = Instance.terrain.transform.position.z + Instance.TerrainSize.y - padding - resultPadding;
        }
        return point;
    }

    /// <summary>
    /// Writes a fresh seed into the field, then previews the map built from it.
    /// </summary>
    public void GenerateRandom(UIInput inputField)
    {
        GenerateRandomSeed(inputField);
        PreviewMap(inputField);
    }

    public void GenerateRandomSeed(UIInput inputField)
    {
        // Uses the system tick count as the seed, shown as text so PreviewMap can parse it back.
        inputField.value = Environment.TickCount.ToString();
    }

    /// <summary>
    /// Resets the game, then waits 1 second, generates the map, waits 1 more second and runs
    /// GenerateTerrain in preview mode. Because of these delays, the caller gets control back
    /// before any generation happens.
    /// </summary>
    public void PreviewMap(UIInput input)
    {
        GameManager.ResetGame();
        GUIManager.ShowSmallLoadingDrum(true);
        // GenerateTerrain reads this flag to skip camera moves and mountain activation, and to end
        // after mountains instead of starting the per-frame pass.
        isPreviewMap = true;
        vp_Timer.In(1f, () => {
            int seed;
            // Text that is not an int is replaced by a tick-count seed and written back, so the
            // field shows the seed that was actually used.
            if (!int.TryParse(input.value, out seed)) {
                seed = Environment.TickCount;
                input.value = seed.ToString();
            }
            GenerateMap(seed, isPreviewMap);
            // GenerateTerrain needs _map and mapTexture from GenerateMap, hence the nesting inside
            // the first callback.
            vp_Timer.In(1f, () => {
                GenerateTerrain();
            });
        });
    }

    /// <summary>
    /// Seeds Unity's random state, then builds the graph, its colour texture, the river and the
    /// train track, in that order. The same seed replays the same Unity random draws from this
    /// point on.
    /// </summary>
    public void GenerateMap(int inputSeed, bool isPreview = false)
    {
        Debug.Log("Generate map with seed: " + inputSeed + " ...");
        Seed = inputSeed;
        UnityEngine.Random.InitState(Seed);
        _map = new Map();
        // mapTexture holds the biome colours that SetTerrainAlphaMap later matches against each
        // biome's textureColor.
        mapTexture = new MapTexture(1).AttachTexture(_map);
        RiverGenerator.GenerateRiver(isPreview);
        TrainTrackGenerator.GenerateTrack();
    }

    /// <summary>
    /// Creates a (512 / borderPointSize + 1) square grid of points covering 0 to 512 in x and z.
    /// Points on any of the four edges are flagged as the map border.
    /// </summary>
    public void GenerateBorderPoints() {
        int pointAmount = (int)(512f / borderPointSize);
        BorderPoints = new BorderPoint[pointAmount + 1, pointAmount + 1];
        for (float x = 0f; x <= 512f; x += borderPointSize) {
            for (float z = 0f; z <= 512f; z += borderPointSize) {
                bool isMapBorder = false;
                // These exact float comparisons hold because steps of 4 add up without rounding,
                // so 512 is reached exactly.
                if (x == 0 || z == 0 || z == 512f || x == 512f) {
                    isMapBorder = true;
                }
                BorderPoints[(int)(x / borderPointSize), (int)(z / borderPointSize)] = new BorderPoint(x, z, isMapBorder);
            }
        }

    }
    /// <summary>
    /// Only stores the given texture. Unlike SetMapTextureUi, it does not push it to the UI
    /// textures.
    /// </summary>
    public void SetupMapForGUI(Texture2D texture)
    {
        mapTextureUI = texture;
    }
    /// <summary>
    /// Builds the minimap: a fresh map texture is flipped and its pixels turned by three
    /// RotateMatrix calls. Mountain brushes are painted into the pixel array, and the river and
    /// train track are stamped on top as discs. The result is then sent to every UI texture.
    /// </summary>
    public void SetupMapForGUI()
    {
        mapTextureUI = new MapTexture(1).AttachTexture(_map);
        mapTextureUI = ColorUtils.FlipTexture(mapTextureUI);
        Color32[] peix = mapTextureUI.GetPixels32();
        peix = ColorUtils.RotateMatrix(peix, mapTextureUI.width);
        peix = ColorUtils.RotateMatrix(peix, mapTextureUI.width);
        peix = ColorUtils.RotateMatrix(peix, mapTextureUI.width);
        //Mountains
        for (int i = 0; i < mountainBrushs.Count; i++) {
            // Each brush writes straight into peix, the pixel copy, so all mountains land in one
            // SetPixels32 call.
            BrushMountainPoint(mountainBrushs[i].position, mountainBrushs[i].yRotation, MapController.Instance.mountainColor, mountainBrushs[i].texture, ref peix);
        }
        // The pixel array has to be written back before the river and track stamping, because
        // BrushPoint uses SetPixel on the texture and a later SetPixels32 would erase it.
        mapTextureUI.SetPixels32(peix);
        mapTextureUI.Apply();
        //Rivers
        Track track = RiverGenerator.FirstTrack;
        // Walks the linked river segments through NextTrack until null.
        while (track != null) {
            for (float perc = 0f; perc < 1f; perc += 0.005f) {
                // Samples each curve in steps of 0.005, giving 200 points per segment. Coordinates
                // are truncated to whole units, so they address texture pixels directly.
                Vector3 point = (track.transform * track.Curve.GetPointAt(perc)).position + terrain.transform.position;
                point = new Vector3((int)point.x, 0f, (int)point.z) * 2;
                point /= 2;
                BrushPoint(mapTextureUI, point, new Color32(80, 76, 255, 255), 5);
            }
            track = track.NextTrack;
        }
        //Trains
        track = TrainTrackGenerator.FirstTrack;
        while (track != null) {
            for (float perc = 0f; perc < 1f; perc += 0.005f) {
                // Same sampling as the river, drawn with a smaller radius of 3 in a brown colour.
                Vector3 point = (track.transform * track.Curve.GetPointAt(perc)).position + terrain.transform.position;
                point = new Vector3((int)point.x, 0f, (int)point.z) * 2;
                point /= 2;
                BrushPoint(mapTextureUI, point, new Color32(160, 82, 45, 255), 3);
            }
            track = track.NextTrack;
        }

        // The second Apply uploads the SetPixel writes from the river and track stamping.
        mapTextureUI.Apply();
        SetMapTextureUI(mapTextureUI);
    }
    /// <summary>
    /// Loads raw RGBA32 bytes into a 512 by 512 texture. The data must hold 512 * 512 * 4 = 1048576
    /// bytes. The texture becomes mapTexture but is not shown in the UI.
    /// </summary>
    public static Texture2D SetMapTexture(byte[] rawData)
    {
        Texture2D texture = new Texture2D(512, 512, TextureFormat.RGBA32, false);
        texture.LoadRawTextureData(rawData);
        texture.Apply();
        Instance.mapTexture = texture;
        return texture;
    }

    /// <summary>
    /// Same loading as SetMapTexture, but the result becomes the UI map and is pushed to every
    /// assigned UI texture.
    /// </summary>
    public static Texture2D SetMapTextureUi(byte[] rawData)
    {
        Texture2D texture = new Texture2D(512, 512, TextureFormat.RGBA32, false);
        texture.LoadRawTextureData(rawData);
        texture.Apply();
        Instance.mapTextureUI = texture;
        SetMapTextureUI(texture);
        return texture;
    }

    /// <summary>
    /// Gives the same texture to each of the four displays that are assigned.
    /// </summary>
    public static void SetMapTextureUI(Texture2D texture)
    {
        if (Instance.menuTexture != null) {
            Instance.menuTexture.mainTexture = texture;
        }
        if (Instance.ingameTexture != null) {
            Instance.ingameTexture.mainTexture = texture;
        }
        if (Instance.bigMapTexture != null) {
            Instance.bigMapTexture.mainTexture = texture;
        }
        if (Instance.transportMapTexture != null) {
            Instance.transportMapTexture.mainTexture = texture;
        }
    }

    /// <summary>
    /// Real-game path: waits 1 second, builds the map, waits 1 more second and runs
    /// GenerateTerrain, which finishes by starting the per-frame pass in Update.
    /// </summary>
    public void GenerateAll(int inputSeed)
    {
        isPreviewMap = false;
        vp_Timer.In(1f, () => {
            GenerateMap(inputSeed, false);
            vp_Timer.In(1f, () => {
                // Cleared first so Update does not run CheckTerrainGen while GenerateTerrain is
                // rebuilding the lists it reads. GenerateTerrain sets it to true at its end.
                mapGenStarted = false;
                GenerateTerrain();
            });
        });
    }

    /// <summary>
    /// Returns the whole alpha map of the terrain, one weight per cell and layer.
    /// </summary>
    public static float[,,] GetTerrainAlphaMap()
    {
        return Instance.m_terrainData.GetAlphamaps(0, 0, Instance.m_terrainData.alphamapWidth, Instance.m_terrainData.alphamapHeight);
    }

    public static void SetTerrainAlphaMap(float[,,] map)
    {
        Instance.m_terrainData.SetAlphamaps(0, 0, map);
    }

    /// <summary>
    /// For each alpha map cell, reads the mapTexture pixel at the same indices. When the colour
    /// exactly equals a biome's textureColor, the cell's weights are replaced with that biome's
    /// random splat weights. Cells matching no biome keep their current weights.
    /// </summary>
    public static void SetTerrainAlphaMap(Texture2D mapTexture)
    {
        float[,,] map = GetTerrainAlphaMap();
        for (int x = 0; x < Instance.m_terrainData.alphamapWidth; x++) {
            for (int z = 0; z < Instance.m_terrainData.alphamapHeight; z++) {
                Color col1 = mapTexture.GetPixel(x, z);
                for (int b = 0; b < Instance.bioms.Length; b++) {
                    if (col1 == Instance.bioms[b].textureColor) {
                        // Layers 0 to 7 are cleared by index, so the terrain must have at least
                        // eight splat layers.
                        map[x, z, 0] = 0;
                        map[x, z, 1] = 0;
                        map[x, z, 2] = 0;
                        map[x, z, 3] = 0;
                        map[x, z, 4] = 0;
                        map[x, z, 5] = 0;
                        map[x, z, 6] = 0;
                        map[x, z, 7] = 0;
                        // Each listed layer gets a weight drawn between minWeight and maxWeight.
                        // The drawn values are stored as they are.
                        for (int t = 0; t < Instance.bioms[b].splatMaps.Length; t++) {
                            map[x, z, Instance.bioms[b].splatMaps[t].splatMapIndex] = Random.Range(Instance.bioms[b].splatMaps[t].minWeight, Instance.bioms[b].splatMaps[t].maxWeight);
                        }
                    }
                }
            }
        }
        SetTerrainAlphaMap(map);
    }

    /// <summary>
    /// Drives the per-frame pass. While mapGenStarted is true, it processes a batch of cells each
    /// frame. In the frame after the batch runs out, it runs GenerateRiverAndRest once and clears
    /// mapGenEnded.
    /// </summary>
    void Update() {
        if (mapGenStarted) {
            CheckTerrainGen();
        } else if(mapGenEnded) {
            GenerateRiverAndRest();
            mapGenEnded = false;
        }
    }


    /// <summary>
    /// Processes up to amountsPerTurn cells starting at currentGenAmount. For each cell it rotates
    /// the cell's corners into world space, then scatters each matching biome's nature in groups
    /// under an area-based budget and spawns animal herds. Once the index reaches the cell count,
    /// it flips the static flags that hand over to GenerateRiverAndRest.
    /// </summary>
    void CheckTerrainGen() {
        for (int m = 0; m < amountsPerTurn; m++) {
            if (currentGenAmount >= _map.Graph.centers.Count) {
                mapGenStarted = false;
                mapGenEnded = true;
                break;
            }
            Center center = _map.Graph.centers[currentGenAmount];
            // Nature overlap tests look only at this cell's new objects plus every stone mine
            // placed so far. Other nature from earlier cells is not in the list.
            cellObjects.Clear();
            cellObjects.AddRange(stoneMineCellObjects);
            cornerPoints.Clear();
            //Create center corners
            for (int j = 0; j < center.corners.Count; j++) {
                // Border cells were skipped by GenerateTerrain, so this is where their
                // rotatedCorners get set. GetBiomByPoint needs those corners later.
                Vector3 point = VectorUtils.RotatePointAroundPivot(new Vector3(center.corners[j].point.x, 10, center.corners[j].point.y), mapPivot, mapRotate);
                cornerPoints.Add(new Vector2(point.x, point.z));
            }
            center.rotatedCorners = cornerPoints.ToArray();
            // Refreshed for every cell, so GetBiomByPoint sees the corners rotated so far.
            MapCenters = _map.Graph.centers.ToArray();
            // The cell's area scales each nature budget below.
            float centerSurface = PolygonUtils.SurfaceOfPolygon(center.rotatedCorners);
            Vector3 realCenterPoint = VectorUtils.RotatePointAroundPivot(new Vector3(center.point.x, 10, center.point.y), mapPivot, mapRotate);
            for (int b = 0; b < bioms.Length; b++) {
                if (center.biome == bioms[b].biom) {
                    if (!disableNature && !bioms[b].disableNature) {
                        //Natures
                        for (int n = 0; n < bioms[b].nature.Length; n++) {
                            // Weighted true and false draw. For example, a spawnChance of 30
                            // weighs true 30 against false 70.
                            ShuffleBag<bool> chance = new ShuffleBag<bool>();
                            int spawnChance = bioms[b].nature[n].spawnChance;
                            chance.AddValue(true, spawnChance);
                            chance.AddValue(false, 100 - spawnChance);
                            bool spawn = chance.GetValue();
                            if (spawn) {
                                // The budget is a random spread times the cell area. With spread
                                // 0.1 and area 2000, objects are placed until their sSize values
                                // add up to 200, or the budget shrinks away.
                                float spawnSize = Random.Range(bioms[b].nature[n].minSpread, bioms[b].nature[n].maxSpread) * centerSurface;  //max Spawn Size
                                ShuffleBag<int> natureTemplates = new ShuffleBag<int>();
                                for (int m2 = 0; m2 < bioms[b].nature[n].templates.Length; m2++) {
                                    // Template weights are ratios times 1000, so a ratio of 0.25
                                    // gives weight 250.
                                    natureTemplates.AddValue(m2, (int)(bioms[b].nature[n].templates[m2].ratio * 1000f));
                                }
                                float currentSpawnSize = 0;
                                int failedTries = 0;
                                while (currentSpawnSize < spawnSize) {
                                    // Candidates land within 50 units of the cell centre,
                                    // flattened to y 10.
                                    Vector3 point = realCenterPoint + (Random.insideUnitSphere * 50);
                                    point.y = 10; //Test Without Height
                                    bool inCenter = PolygonUtils.IsPointInPolygon(new Vector2(point.x, point.z), center.rotatedCorners);
                                    // Spawnable only where the terrain height exceeds 9.998.
                                    bool canBeSpawn = terrain.SampleHeight(new Vector3(point.x, point.y, point.z)) > 9.998f;
                                    // Gives up on this nature entry after more than 200 failed
                                    // candidates in a row. A successful candidate resets the
                                    // count.
                                    if (failedTries > 200) {
                                        break;
                                    }
                                    if (!inCenter || !canBeSpawn) {
                                        failedTries++;
                                    }
                                    // Each unspawnable height sample also shrinks the budget by 2,
                                    // so the loop can still end even when most spots fail.
                                    if (!canBeSpawn) {
                                        spawnSize -= 2;
                                    }
                                    if (inCenter && canBeSpawn) {
                                        failedTries = 0;
                                        // Group size is drawn from minGroupSize to maxGroupSize
                                        // inclusive.
                                        for (int amo = Random.Range(bioms[b].nature[n].minGroupSize, bioms[b].nature[n].maxGroupSize + 1), i = 0; i < amo; i++) {
                                            if (amo != 1) {
                                                // Each member is offset from the previous member's
                                                // point, not from the first, so a group drifts like
                                                // a random walk within groupRadius steps.
                                                point += Random.insideUnitSphere * bioms[b].nature[n].groupRadius;
                                                point.y = 10;
                                            }
                                            // Skips a member when any collider on the Nature layer
                                            // lies within 2 units.
                                            bool posFree = !Physics.CheckSphere(point, 2f, 1 << (int)PhysicLayer.Nature);
                                            if (!posFree) {
                                                continue;
                                            }
                                            // Points of border cells must also lie inside the
                                            // terrain rectangle.
                                            if ((!center.border || VectorUtils.PointInRectangle2D(new Vector2(point.x, point.z), Center2D, TerrainSize.x, TerrainSize.y))) {
                                                //Check Size if not overlap
                                                int rTemplate = natureTemplates.GetValue();
                                                int tIndex = bioms[b].nature[n].templates[rTemplate].tIndex;
                                                NatureTemplate currentNature = (NatureTemplate)bioms[b].nature[n].type.templates[tIndex];
                                                Vector3 rotation = currentNature.rotation;
                                                rotation.y = Random.Range(0f, 360f);
                                                bool sizeOk = true;
                                                foreach (Bounds bound in bioms[b].nature[n].templates[rTemplate].bounds) {
                                                    // Every bound of the chosen template must fit inside
                                                    // the terrain rectangle at this point. If not, the
                                                    // budget shrinks by 2 and the member is skipped.
                                                    if (!VectorUtils.RectAInRectB2DV3(point + bound.center, bound.size, new Vector3(Center2D.x, 0f, Center2D.y), new Vector3(TerrainSize.x, 0f, TerrainSize.y))) {
                                                        sizeOk = false;
                                                        break;
                                                    }
                                                }
                                                if (!sizeOk) {
                                                    spawnSize -= 2;
                                                    continue;
                                                }
                                                //Setup Collider at right position
                                                bool terrainOverlaped = false;
                                                bool terrainOverlapedOnEdge = false;
                                                bool terrainOverlapedOnEdge2 = false;
                                                bool terrainOverlapedOnEdge3 = false;
                                                // Places collTester1 on each bound and samples the
                                                // terrain height at the four corners of its rotated,
                                                // scaled footprint. Any corner below 9.98 rejects
                                                // the member without touching the budget.
                                                foreach (Bounds bound in bioms[b].nature[n].templates[rTemplate].bounds) {
                                                    collTester1.size = !float.IsNaN(bound.size.x) ? bound.size : Vector3.one;
                                                    collTester1.center = !float.IsNaN(bound.center.x) ? bound.center : Vector3.zero;
                                                    collTester1Transform.position = point;
                                                    collTester1Transform.rotation = Quaternion.Euler(rotation);
                                                    // Half sizes use the scale recorded by SetupBounds.
                                                    // A bound 4 wide at scale 1.5 gives a half width of
                                                    // 3.
                                                    Vector3 scale = bioms[b].nature[n].templates[rTemplate].localScale;
                                                    float colliderHalfX = (scale.x * collTester1.size.x) / 2;
                                                    float colliderHalfZ = (scale.z * collTester1.size.z) / 2;
                                                    // The bound's centre offset is scaled, then turned
                                                    // by the same rotation, so the corners follow the
                                                    // rotated box.
                                                    Vector3 extraAdd = new Vector3(collTester1.center.x * scale.x, 0, collTester1.center.z * scale.z);
                                                    //Check if the Nature could overlapse with Terrain
                                                    //1. Left Front
                                                    if (Terrain.activeTerrain.SampleHeight(collTester1Transform.position + (collTester1Transform.rotation * extraAdd) + (collTester1Transform.right * colliderHalfX) + (collTester1Transform.forward * colliderHalfZ)) < 9.98f) {
                                                        terrainOverlaped = true;
                                                        break;
                                                    }
                                                    // 2. Left Back
                                                    if (Terrain.activeTerrain.SampleHeight(collTester1Transform.position + (collTester1Transform.rotation * extraAdd) + (collTester1Transform.right * colliderHalfX) + (-collTester1Transform.forward * colliderHalfZ)) < 9.98f) {
                                                        terrainOverlapedOnEdge = true;
                                                        break;
                                                    }
                                                    // 3. Right Front
                                                    if (Terrain.activeTerrain.SampleHeight(collTester1Transform.position + (collTester1Transform.rotation * extraAdd) - (collTester1Transform.right * colliderHalfX) + (collTester1Transform.forward * colliderHalfZ)) < 9.98f) {
                                                        terrainOverlapedOnEdge2 = true;
                                                        break;
                                                    }
                                                    // 4. Right Back
                                                    if (Terrain.activeTerrain.SampleHeight(collTester1Transform.position + (collTester1Transform.rotation * extraAdd) - (collTester1Transform.right * colliderHalfX) + (-collTester1Transform.forward * colliderHalfZ)) < 9.98f) {
                                                        terrainOverlapedOnEdge3 = true;
                                                        break;
                                                    }
                                                }
                                                if (terrainOverlaped || terrainOverlapedOnEdge || terrainOverlapedOnEdge2 || terrainOverlapedOnEdge3) {
                                                    continue;
                                                }
                                                bool mountainOverlaped = false;
                                                // Templates without collisionTest skip every overlap
                                                // test below.
                                                if (bioms[b].nature[n].templates[rTemplate].collisionTest) {
                                                    //Test Natures spawn and mountains
                                                    for (int l = 0; l < mountainCellObjects.Count; l++) {
                                                        // collTester1 still holds the last bound set in the
                                                        // corner loop, and that box is what is compared
                                                        // here.
                                                        CellObject2 placedMountain = mountainCellObjects[l];
                                                        Bounds[] placedMountainBounds = null;
                                                        bool boundsGot = false;
                                                        // Placed objects with no cached bounds under their
                                                        // type and index key are skipped.
                                                        if (templateBoundsList.ContainsKey(placedMountain.gameType + placedMountain.templateIndex.ToString())) {
                                                            placedMountainBounds = templateBoundsList[placedMountain.gameType + placedMountain.templateIndex.ToString()];
                                                            boundsGot = true;
                                                        }
                                                        if (boundsGot) {
                                                            foreach (Bounds interactBound in placedMountainBounds) {
                                                                collTester2.size = interactBound.size;
                                                                collTester2.center = interactBound.center;
                                                                collTester2Transform.position = placedMountain.SpawnPosition;
                                                                collTester2Transform.rotation = placedMountain.SpawnRotation;
                                                                if (collTester1.bounds.Intersects(collTester2.bounds)) {
                                                                    mountainOverlaped = true;
                                                                    break;
                                                                }
                                                            }
                                                            // One overlap is enough: the budget drops by 2 and
                                                            // the search stops.
                                                            if (mountainOverlaped) {
                                                                spawnSize -= 2;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    // Same test against this cell's placed objects,
                                                    // which include stone mines from every earlier cell.
                                                    for (int l = 0; l < cellObjects.Count; l++) {
                                                        CellObject2 placedMountain = cellObjects[l];
                                                        Bounds[] placedMountainBounds = null;
                                                        bool boundsGot = false;
                                                        if (templateBoundsList.ContainsKey(placedMountain.gameType + placedMountain.templateIndex.ToString())) {
                                                            placedMountainBounds = templateBoundsList[placedMountain.gameType + placedMountain.templateIndex.ToString()];
                                                            boundsGot = true;
                                                        }
                                                        if (boundsGot) {
                                                            foreach (Bounds interactBound in placedMountainBounds) {
                                                                collTester2.size = interactBound.size;
                                                                collTester2.center = interactBound.center;
                                                                collTester2Transform.position = placedMountain.SpawnPosition;
                                                                collTester2Transform.rotation = placedMountain.SpawnRotation;
                                                                if (collTester1.bounds.Intersects(collTester2.bounds)) {
                                                                    mountainOverlaped = true;
                                                                    break;
                                                                }
                                                            }
                                                            if (mountainOverlaped) {
                                                                spawnSize -= 2;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    //Test if Train Track overlaps Nature
                                                    foreach (Track track in TrainTrackGenerator.trackList) {
                                                        // Compares against each train track segment's mesh
                                                        // collider bounds.
                                                        if (collTester1.bounds.Intersects(track.MeshCollider.bounds)) {
                                                            mountainOverlaped = true;
                                                            spawnSize -= 2;
                                                            break;
                                                        }
                                                    }
                                                }
                                                if (!mountainOverlaped) {
                                                    // Fill amount is drawn from minFillAmount to
                                                    // maxFillAmount inclusive.
                                                    CellObject2 createdNature = ListObjectPool<CellObject2>.Claim().Initialize(bioms[b].nature[n].type, Random.Range(bioms[b].nature[n].templates[rTemplate].minFillAmount, bioms[b].nature[n].templates[rTemplate].maxFillAmount + 1), tIndex, point, Quaternion.Euler(rotation), bioms[b].biom, false, bioms[b].nature[n].type.templates[tIndex].placeWhenActive);
                                                    cellObjects.Add(createdNature);
                                                    // Stores the running spawn count in lol.
                                                    createdNature.lol = natureSpawns;
                                                    // Stone mines are kept so later cells test against
                                                    // them.
                                                    if (bioms[b].nature[n].type.entityType == EntityType.StoneMine) {
                                                        stoneMineCellObjects.Add(createdNature);
                                                    }
                                                    // Only successful placements count toward the
                                                    // budget.
                                                    currentSpawnSize += bioms[b].nature[n].templates[rTemplate].sSize;
                                                    natureSpawns++;
                                                }

                                            }
                                            // Stops placing the rest of the group once the budget
                                            // is met.
                                            if (currentSpawnSize >= spawnSize) {
                                                break;
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (!disableAnimals && !bioms[b].disableAnimals) {
                        //Animals
                        for (int n = 0; n < bioms[b].animals.Length; n++) {
                            // herdSpawnchance is a percentage. At 25, the entry passes when
                            // Random.value is at most 0.25.
                            if (Random.value > (bioms[b].animals[n].herdSpawnchance / 100f)) {
                                continue;
                            }
                            // One to maxHerdAmount herds, inclusive.
                            int herdAmount = Random.Range(1, bioms[b].animals[n].maxHerdAmount + 1);
                            ShuffleBag<int> bag = new ShuffleBag<int>();
                            for (int i = 0; i < bioms[b].animals[n].templates.Length; i++) {
                                bag.AddValue(i, (int)(bioms[b].animals[n].templates[i].ratio * 1000f));
                            }
                            for (int h = 0; h < herdAmount; h++) {
                                // Each herd is centred on a random point inside the cell polygon.
                                Vector2 surface = PolygonUtils.GetRandomPointInPolygon(center.rotatedCorners);
                                Vector3 pos = new Vector3(surface.x, 10, surface.y);
                                bool canBeSpawn = terrain.SampleHeight(new Vector3(pos.x, pos.y, pos.z)) > 9.998f;
                                // One unspawnable herd centre ends all remaining herds of this
                                // entry.
                                if (!canBeSpawn) {
                                    break;
                                }
                                // Herd size also sets the scatter radius below. A herd of 6
                                // spreads within 6 units of its centre.
                                int herdSize = Random.Range(bioms[b].animals[n].type.minHerdSize, bioms[b].animals[n].type.maxHerdSize + 1);
                                int herdT = 0;
                                while (herdT < herdSize) {
                                    int tIndex = bioms[b].animals[n].templates[bag.GetValue()].tIndex;
                                    Vector3 rotation = Vector3.zero;
                                    rotation.y = Random.Range(0f, 360f);
                                    Vector3 position = pos + (Random.insideUnitSphere * herdSize);
                                    position.y = 10;
                                    // On border cells, positions outside the terrain are redrawn,
                                    // since herdT only advances when an animal is placed.
                                    if (!center.border || VectorUtils.PointInRectangle2D(new Vector2(position.x, position.z), Center2D, TerrainSize.x, TerrainSize.y)) {
                                        CellObject2 newAnimal = ListObjectPool<CellObject2>.Claim().Initialize(bioms[b].animals[n].type, bioms[b].animals[n].amountOfMeat, tIndex, position, Quaternion.Euler(rotation), bioms[b].biom, false, true);
                                        // Animals carry two amounts: meat at index 0 and leather
                                        // at index 1.
                                        newAnimal.fillAmounts = new int[2];
                                        newAnimal.fillAmounts[0] = bioms[b].animals[n].amountOfMeat;
                                        newAnimal.fillAmounts[1] = bioms[b].animals[n].amountOfLeather;
                                        herdT++;
                                        animalSpawns++;
                                    }
                                }
                            }
                            // Only the first animal entry that passes its chance spawns in a cell.
                            // Later entries are not tried.
                            break;
                        }
                    }
                }
            }
            // Moves the index past this cell before leaving the batch.
            if (stopGenerating) {
                currentGenAmount++;
                break;
            }
            currentGenAmount++;
        }
    }
    /// <summary>
    /// Reseeds Unity's random state, paints the alpha map, picks the start cell and places
    /// mountains with their ores on every interior cell. A preview then finishes by drawing the
    /// minimap. A real game instead sets the static flags that start CheckTerrainGen. The scratch
    /// colliders created here are destroyed at the end of the preview or in GenerateRiverAndRest.
    /// </summary>
    void GenerateTerrain()
    {
        Random.InitState(Seed);
        watch.Reset();
        watch.Start();
        // Turns biome colours into splat weights before any height is sampled.
        SetTerrainAlphaMap(mapTexture);
        natureSpawns = 0;
        animalSpawns = 0;
        stopGenerating = false;
        possibleStartPositions.Clear();
        // A cell is added once for each matching biome entry that allows a start, so duplicate
        // entries raise its odds.
        foreach (Center center in _map.Graph.centers) {
            for (int a = 0; a < bioms.Length; a++) {
                if (center.biome == bioms[a].biom && bioms[a].canBeStartPoint) {
                    possibleStartPositions.Add(center.point);
                }
            }
        }
        // At least one start-capable cell is required. With an empty list, index 0 is out of
        // range.
        Vector2 startPos = possibleStartPositions[Random.Range(0, possibleStartPositions.Count)];
        startPosition = VectorUtils.RotatePointAroundPivot(new Vector3(startPos.x, 10, startPos.y), mapPivot, mapRotate);
        // Mountains whose bounds touch this 1-unit box are rejected, so the start cell stays free.
        Bounds startPosBounds = new Bounds(startPosition, Vector3.one);
        // Previews leave the camera where it is.
        if (!isPreviewMap) {
            LevelController.Instance.cameraMover.position = startPosition;
            LevelController.Instance.cameraController.transform.position = startPosition;
        }
        //TestBoundsCollider
        collTester1Transform = new GameObject("CollTester1").transform;
        collTester1 = collTester1Transform.gameObject.AddComponent<BoxCollider>();
        collTester2Transform = new GameObject("CollTester2").transform;
        collTester2 = collTester2Transform.gameObject.AddComponent<BoxCollider>();

        //CheckBounds
        cellObjects.Clear();
        stoneMineCellObjects.Clear();
        mountainCellObjects.Clear();

        mountainBrushs.Clear();

        // placedUniqMines records every mine type already placed on the map. usedUniqBioms records
        // biomes that have already had their forced mountain attempt.
        List<MineType> placedUniqMines = new List<MineType>();
        List<Biome> usedUniqBioms = new List<Biome>();
        for (int i = 0; i < _map.Graph.centers.Count; i++) {
            // Cells on the border, or with a border corner, get no mountains.
            if (_map.Graph.centers[i].border || (_map.Graph.centers[i].CornersWithBorder)) {
                continue;
            }
            cellObjects.Clear();
            cornerPoints.Clear();
            //Create center corners
            for (int j = 0; j < _map.Graph.centers[i].corners.Count; j++) {
                Vector3 point = VectorUtils.RotatePointAroundPivot(new Vector3(_map.Graph.centers[i].corners[j].point.x, 10, _map.Graph.centers[i].corners[j].point.y), mapPivot, mapRotate);
                cornerPoints.Add(new Vector2(point.x, point.z));
            }
            // Rotated corners are needed later by GetBiomByPoint and by the herd polygon sampling.
            _map.Graph.centers[i].rotatedCorners = cornerPoints.ToArray();
            MapCenters = _map.Graph.centers.ToArray();

            Vector3 realCenterPoint = VectorUtils.RotatePointAroundPivot(new Vector3(_map.Graph.centers[i].point.x, 10, _map.Graph.centers[i].point.y), mapPivot, mapRotate);
            for (int b = 0; b < bioms.Length; b++) {
                if (_map.Graph.centers[i].biome == bioms[b].biom) {
                    //Nature
                    if (!disableNature && !bioms[b].disableNature) {
                        for (int c = 0; c < bioms[b].mountains.Length; c++) {
                            //Mountains
                            ShuffleBag<bool> spawnChance = new ShuffleBag<bool>();
                            // Same weighted true and false draw as for nature. For example, a
                            // spawnChance of 40 weighs true 40 against false 60.
                            int currentChance = bioms[b].mountains[c].spawnChance;
                            spawnChance.AddValue(true, currentChance);
                            spawnChance.AddValue(false, 100 - currentChance);
                            bool tryPlaceMountain = spawnChance.GetValue();
                            // The first time a biome is reached, the draw is overridden, so each
                            // biome gets at least one mountain attempt. The attempt can still fail
                            // the checks below.
                            if (!usedUniqBioms.Contains(bioms[b].biom)) {
                                tryPlaceMountain = true;
                                usedUniqBioms.Add(bioms[b].biom);
                            }
                            if (tryPlaceMountain) {
                                ShuffleBag<int> mountainTemplates = new ShuffleBag<int>();
                                for (int m = 0; m < bioms[b].mountains[c].templates.Length; m++) {
                                    mountainTemplates.AddValue(m, (int)(bioms[b].mountains[c].templates[m].ratio * 1000f));
                                }
                                // Each mountain entry gets a single try: one candidate within 50
                                // units of the cell centre, with no retry on failure.
                                Vector3 mountainSpawnPos = Random.insideUnitSphere * 50;
                                Vector3 mountainSpawnPosition = realCenterPoint + mountainSpawnPos;
                                mountainSpawnPosition.y = 10;
                                // Spawnable only where the terrain height exceeds 9.998.
                                bool canSpawn = terrain.SampleHeight(new Vector3(mountainSpawnPosition.x, mountainSpawnPosition.y, mountainSpawnPosition.z)) > 9.998f;
                                if (canSpawn) {
                                    bool inBounds = VectorUtils.PointInRectangle2D(new Vector2(mountainSpawnPosition.x, mountainSpawnPosition.z), Center2D, TerrainSize.x, TerrainSize.y);
                                    if (inBounds) {
                                        int rTemplate = mountainTemplates.GetValue();
                                        int tIndex = bioms[b].mountains[c].templates[rTemplate].tIndex;
                                        NatureTemplate currentMountain = (NatureTemplate)bioms[b].mountains[c].type.templates[tIndex];
                                        Vector3 rotation = currentMountain.rotation;
                                        rotation.y = Random.Range(0f, 360f);

                                        //Check if Map is inTerrainSize
                                        bool sizeOk = true;
                                        // Every bound of the template must lie inside the terrain
                                        // rectangle.
                                        foreach (Bounds bound in bioms[b].mountains[c].templates[rTemplate].bounds) {
                                            if (!VectorUtils.RectAInRectB2DV3(mountainSpawnPosition + bound.center, bound.size, new Vector3(Center2D.x, 0f, Center2D.y), new Vector3(TerrainSize.x, 0f, TerrainSize.y))) {
                                                sizeOk = false;
                                                break;
                                            }
                                        }
                                        if (sizeOk) {
                                            bool terrainOverlaped = false;
                                            bool terrainOverlap2 = false;
                                            foreach (Bounds bound in bioms[b].mountains[c].templates[rTemplate].bounds) {
                                                // NaN sizes or centres fall back to a unit box at
                                                // zero offset.
                                                collTester1.size = !float.IsNaN(bound.size.x) ? bound.size : Vector3.one;
                                                collTester1.center = !float.IsNaN(bound.center.x) ? bound.center : Vector3.zero;
                                                collTester1Transform.position = mountainSpawnPosition;
                                                collTester1Transform.rotation = Quaternion.Euler(rotation);
                                                // Any bound touching the start box rejects the
                                                // mountain.
                                                if (collTester1.bounds.Intersects(startPosBounds)) {
                                                    terrainOverlap2 = true;
                                                    break;
                                                }
                                                // Unlike nature, mountain corners use scale 1, not
                                                // the recorded localScale.
                                                Vector3 scale = Vector3.one;
                                                float colliderHalfX = (scale.x * collTester1.size.x) / 2;
                                                float colliderHalfZ = (scale.z * collTester1.size.z) / 2;
                                                Vector3 extraAdd = new Vector3(collTester1.center.x * scale.x, 0, collTester1.center.z * scale.z);

                                                //Check if the Mountain could overlapse with Terrain
                                                //1. Left Front
                                                if (terrain.SampleHeight(collTester1Transform.position + (collTester1Transform.rotation * extraAdd) + (collTester1Transform.right * colliderHalfX) + (collTester1Transform.forward * colliderHalfZ)) < 9.98f) {
                                                    terrainOverlaped = true;
                                                    break;
                                                }
                                                // 2. Left Back
                                                if (terrain.SampleHeight(collTester1Transform.position + (collTester1Transform.rotation * extraAdd) + (collTester1Transform.right * colliderHalfX) + (-collTester1Transform.forward * colliderHalfZ)) < 9.98f) {
                                                    terrainOverlap2 = true;
                                                    break;
                                                }
                                                // 3. Right Front
                                                if (terrain.SampleHeight(collTester1Transform.position + (collTester1Transform.rotation * extraAdd) - (collTester1Transform.right * colliderHalfX) + (collTester1Transform.forward * colliderHalfZ)) < 9.98f) {
                                                    terrainOverlaped = true;
                                                    break;
                                                }
                                                // 4. Right Back
                                                if (terrain.SampleHeight(collTester1Transform.position + (collTester1Transform.rotation * extraAdd) - (collTester1Transform.right * colliderHalfX) + (-collTester1Transform.forward * colliderHalfZ)) < 9.98f) {
                                                    terrainOverlap2 = true;
                                                    break;
                                                }
                                            }
                                            // A low corner or contact with the start box rejects
                                            // this mountain entry for the cell. The budget logic
                                            // used for nature does not apply here.
                                            if (terrainOverlaped || terrainOverlap2) {
                                                continue;
                                            }
                                            bool mountainOverlaped = false;
                                            Bounds[] placedMountainBounds = null;
                                            // Tests every bound of the new mountain against every
                                            // bound of each placed mountain.
                                            for (int l = 0; l < mountainCellObjects.Count; l++) {
                                                CellObject2 placedMountain = mountainCellObjects[l];
                                                bool boundsGot = false;
                                                if (templateBoundsList.ContainsKey(placedMountain.gameType + placedMountain.templateIndex.ToString())) {
                                                    placedMountainBounds = templateBoundsList[placedMountain.gameType + placedMountain.templateIndex.ToString()];
                                                    boundsGot = true;
                                                }
                                                if (boundsGot) {
                                                    bool brk = false;
                                                    foreach (Bounds interactBound in placedMountainBounds) {
                                                        collTester2.size = interactBound.size;
                                                        collTester2.center = interactBound.center;
                                                        collTester2Transform.position = placedMountain.SpawnPosition;
                                                        collTester2Transform.rotation = placedMountain.SpawnRotation;
                                                        foreach (Bounds bound in bioms[b].mountains[c].templates[rTemplate].bounds) {
                                                            collTester1.size = !float.IsNaN(bound.size.x) ? bound.size : Vector3.one;
                                                            collTester1.center = !float.IsNaN(bound.center.x) ? bound.center : Vector3.zero;
                                                            collTester1Transform.position = mountainSpawnPosition;
                                                            collTester1Transform.rotation = Quaternion.Euler(rotation);
                                                            if (collTester1.bounds.Intersects(collTester2.bounds)) {
                                                                brk = true;
                                                                break;
                                                            }
                                                        }
                                                        if (brk) {
                                                            break;
                                                        }
                                                    }
                                                    if (brk) {
                                                        mountainOverlaped = true;
                                                        break;
                                                    }
                                                }
                                            }
                                            //Check also for Train Tracks
                                            foreach (Track track in TrainTrackGenerator.trackList) {
                                                // Any bound touching a train track segment's
                                                // collider rejects the mountain.
                                                foreach (Bounds bound in bioms[b].mountains[c].templates[rTemplate].bounds) {
                                                    collTester1.size = !float.IsNaN(bound.size.x) ? bound.size : Vector3.one;
                                                    collTester1.center = !float.IsNaN(bound.center.x) ? bound.center : Vector3.zero;
                                                    collTester1Transform.position = mountainSpawnPosition;
                                                    collTester1Transform.rotation = Quaternion.Euler(rotation);
                                                    if (collTester1.bounds.Intersects(track.MeshCollider.bounds)) {
                                                        mountainOverlaped = true;
                                                        break;
                                                    }
                                                }
                                                if (mountainOverlaped) {
                                                    break;
                                                }
                                            }
                                            if (mountainOverlaped) {
                                                continue;
                                            }
                                            // Mountains get fill amount 0 here. Their ore amounts
                                            // are set in fillAmounts below.
                                            CellObject2 createdMountain = ListObjectPool<CellObject2>.Claim().Initialize(bioms[b].mountains[c].type, 0, tIndex, mountainSpawnPosition, Quaternion.Euler(rotation), bioms[b].biom, false, bioms[b].mountains[c].type.templates[tIndex].placeWhenActive);
                                            mountainCellObjects.Add(createdMountain);
                                            // Stores the running spawn count in lol.
                                            createdMountain.lol = natureSpawns;

                                            //Adjust Map-boundaries for this Mountain
                                            Bounds[] mountainBounds = bioms[b].mountains[c].templates[rTemplate].bounds;
                                            // One brush is picked per mountain. One brush item is
                                            // added per bound, at the bound centre turned about
                                            // the spawn position by the mountain's rotation.
                                            if (currentMountain.mapBrushes.Length > 0 && mountainBounds != null) {
                                                Texture2D chosenBrush = currentMountain.mapBrushes[UnityEngine.Random.Range(0, currentMountain.mapBrushes.Length)];
                                                foreach (Bounds mountainBound in mountainBounds) {
                                                    mountainBrushs.Add(new BrushItem(VectorUtils.RotatePointAroundPivot(mountainSpawnPosition + mountainBound.center, mountainSpawnPosition, rotation), rotation.y, chosenBrush));
                                                }
                                            }

                                            //Put Spawn Ores in Mine
                                            int fillLength = Random.Range(bioms[b].mountains[c].templates[rTemplate].minMines, bioms[b].mountains[c].templates[rTemplate].maxMines + 1);
                                            // Ores are stored as pairs: with 2 mines, the array is
                                            // [typeA, amountA, typeB, amountB], and each type is
                                            // stored as its int value.
                                            int[] oreFillAmounts = new int[fillLength * 2];
                                            int oresAdded = 0;
                                            List<MineType> placedMinesInThisMountain = new List<MineType>();
                                            for (int ms = 0; ms < fillLength; ms++) {
                                                ShuffleBag<int> randomOreSpawns = new ShuffleBag<int>();
                                                for (int o = 0; o < bioms[b].mountains[c].templates[rTemplate].possibleTypes.Length; o++) {
                                                    // Each mountain holds a mine type at most once, as
                                                    // long as unused types remain.
                                                    if (placedMinesInThisMountain.Contains(bioms[b].mountains[c].templates[rTemplate].possibleTypes[o].type)) {
                                                        continue;
                                                    }
                                                    // The first type never placed anywhere on the map is
                                                    // taken outright. The bag is emptied and holds only
                                                    // that index, so across the map every listed type
                                                    // gets placed the first time it is met.
                                                    if (!placedUniqMines.Contains(bioms[b].mountains[c].templates[rTemplate].possibleTypes[o].type)) {
                                                        randomOreSpawns.EmptyTheBag();
                                                        randomOreSpawns.AddValue(o, 1);
                                                        placedUniqMines.Add(bioms[b].mountains[c].templates[rTemplate].possibleTypes[o].type);
                                                        //Placed a Unique Ore
                                                        break;
                                                    }
                                                    randomOreSpawns.AddValue(o, bioms[b].mountains[c].templates[rTemplate].possibleTypes[o].chance);
                                                }
                                                // If every type is already in this mountain, the bag
                                                // is empty and index 0 is used.
                                                int randomOreIndex = !randomOreSpawns.IsEmpty ? randomOreSpawns.GetValue() : 0;
                                                placedMinesInThisMountain.Add(bioms[b].mountains[c].templates[rTemplate].possibleTypes[randomOreIndex].type);
                                                oreFillAmounts[oresAdded] = (int)bioms[b].mountains[c].templates[rTemplate].possibleTypes[randomOreIndex].type;
                                                // Ore amount is drawn from minOreAmount to
                                                // maxOreAmount inclusive.
                                                oreFillAmounts[oresAdded + 1] = Random.Range(bioms[b].mountains[c].templates[rTemplate].possibleTypes[randomOreIndex].minOreAmount, bioms[b].mountains[c].templates[rTemplate].possibleTypes[randomOreIndex].maxOreAmount + 1);
                                                oresAdded += 2;
                                            }
                                            createdMountain.fillAmounts = oreFillAmounts;
                                            // Previews keep mountains inactive.
                                            if (!isPreviewMap) {
                                                createdMountain.Activate();
                                            }
                                            natureSpawns++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // A preview ends here. It frees the scratch colliders, builds the minimap and reports back
        // to the GUI. No nature, animals or river objects are placed.
        if (isPreviewMap) {
            Destroy(collTester1Transform.gameObject);
            Destroy(collTester2Transform.gameObject);
            SetupMapForGUI();
            GUIManager.ShowSmallLoadingDrum(false);
            GUIManager.MapPreviewDone();
            return;
        } else {
            // Update starts CheckTerrainGen from cell 0 on the next frame.
            currentGenAmount = 0;
            mapGenStarted = true;
        }
    }
    /// <summary>
    /// Runs once after the per-frame pass. It lines the river with biome river objects, frees the
    /// scratch colliders, logs the counts and time, spawns and places the settler wagon at the
    /// start position, draws the minimap and flags the GUI that generation is complete.
    /// </summary>
    void GenerateRiverAndRest()
    {
        if (!disableRiverNature) {
            // River objects are tried from 9 units left to 9 units right of the curve, in steps of
            // 0.2, which gives 90 spots per sample.
            float riverClampSize = 9f;
            Track track = RiverGenerator.FirstTrack;
            while (track != null) {
                for (float perc = 0f; perc < 1f; perc += 0.01f) {
                    // The first 2 percent of the first segment are skipped.
                    if (track == RiverGenerator.FirstTrack && perc == 0f) {
                        perc = 0.02f;
                    }
                    // On the last segment, sampling stops once perc + 0.01 reaches 0.98, so perc
                    // 0.97 and later are skipped.
                    if (track.NextTrack == null && (perc + 0.01f >= 0.98f)) {
                        break;
                    }
                    SimpleTransform p = track.Curve.GetPointAt(perc);
                    // The curve point is offset by half of the terrain position.
                    Vector3 point = (track.transform * p).position + this.terrain.transform.position / 2f;
                    // Every biome GetBiomByPoint can return, including the Grassland fallback,
                    // must be configured in bioms, because a null result here is dereferenced
                    // below.
                    Biom riverBiome = GetBiom(GetBiomByPoint(point));
                    for (float cl = -riverClampSize; cl < riverClampSize; cl += 0.2f) {
                        // Turns the sideways offset about the curve point by the curve's y
                        // rotation at that sample.
                        Vector3 clampPoint = VectorUtils.RotatePointAroundPivot(point + (track.TrackAbsoluteStart.right * cl), point, new Vector3(0, p.rotation.eulerAngles.y, 0));
                        // Spots that already have a Nature-layer collider within 1 unit are
                        // skipped.
                        if (Physics.CheckSphere(clampPoint, 1f, 1 << (int)PhysicLayer.Nature)) {
                            continue;
                        }
                        for (int r = 0; r < riverBiome.river.Length; r++) {
                            // spawnchance is a percentage, rolled for each river entry at each
                            // spot.
                            if (Random.value > (riverBiome.river[r].spawnchance / 100f)) {
                                continue;
                            }
                            if (!VectorUtils.PointInRectangle2D(new Vector2(clampPoint.x, clampPoint.z), Center2D, TerrainSize.x, TerrainSize.y)) {
                                continue;
                            }
                            //Set Spawn Height set on riverPosition
                            float sampleHeight = terrain.SampleHeight(clampPoint);
                            // Only spots whose terrain height lies within the entry's height range
                            // are used.
                            if (sampleHeight >= riverBiome.river[r].spawnIfHeightMin && sampleHeight <= riverBiome.river[r].spawnIfHeightMax) {
                                ShuffleBag<int> bag = new ShuffleBag<int>();
                                for (int i = 0; i < riverBiome.river[r].templates.Length; i++) {
                                    bag.AddValue(i, (int)(riverBiome.river[r].templates[i].ratio * 1000f));
                                }
                                int rTemplate = bag.GetValue();
                                int tIndex = riverBiome.river[r].templates[rTemplate].tIndex;
                                Vector3 rotation = Vector3.zero;
                                rotation.y = Random.Range(0f, 360f);
                                // The object is placed at the entry's own height rather than the
                                // sampled one.
                                clampPoint.y = riverBiome.river[r].spawnAtHeight;
                                cellObjects.Add(ListObjectPool<CellObject2>.Claim().Initialize(riverBiome.river[r].type, Random.Range(riverBiome.river[r].templates[rTemplate].minFillAmount, riverBiome.river[r].templates[rTemplate].maxFillAmount + 1), tIndex, clampPoint, Quaternion.Euler(rotation), riverBiome.biom, false, riverBiome.river[r].type.templates[tIndex].placeWhenActive));
                                natureSpawns++;
                                // At most one river object is placed per spot.
                                break;
                            }
                        }
                    }
                }
                track = track.NextTrack;
            }
        }
        Destroy(collTester1Transform.gameObject);
        Destroy(collTester2Transform.gameObject);
        watch.Stop();
        Debug.Log("Nature Spawns:" + natureSpawns + " Animal Spawns: " + animalSpawns + " (" + watch.Elapsed.TotalSeconds + "s)");

        //Setup First GameEntity
        UnitType startUnit = GameUnits.GetUnitTypeByEntityType(EntityType.SettlerWagon);
        // The first unit is the settler wagon, taken from its prefab pool and placed at the start
        // cell.
        GameObject startEntity = PoolManager.Pools[startUnit.Template.PrefabPoolName].Spawn(startUnit.Template.Prefab).gameObject;
        startEntity.transform.position = startPosition;
        Unit unit = startEntity.GetComponentInChildren<Unit>();
        unit.OnPlaced();
        // Rebuilt now so the minimap shows the mountain brushes, river and track of the finished
        // map.
        SetupMapForGUI();
        GUIManager.MapGenerationComplete = true;
    }
    #endregion

    /// <summary>
    /// Linear search that returns the first entry for the biome, or null when none matches.
    /// </summary>
    public Biom GetBiom(Biome biom)
    {
        for (int i = 0; i < bioms.Length; i++) {
            if (biom == bioms[i].biom) {
                return bioms[i];
            }
        }
        return null;
    }
    #region Helper

    /// <summary>
    /// Converts a world point to an alpha map cell and returns that cell's layer weights. For a
    /// terrain at 0, 512 wide with a 1024-wide alpha map, world x 100 becomes column 200.
    /// </summary>
    private float[] GetTextureMix(Vector3 WorldPos) {
        float tX = WorldPos.x - terrainPosition.x;
        float tZ = WorldPos.z - terrainPosition.z;
        int TerX = (int)(tX / m_terrainData.size.x * m_terrainData.alphamapWidth);
        int TerZ = (int)(tZ / m_terrainData.size.z * m_terrainData.alphamapHeight);
        float[, ,] SplatMosaic = m_terrainData.GetAlphamaps(TerX, TerZ, 1, 1);
        float[] CellMix = new float[SplatMosaic.GetUpperBound(2) + 1];
        for (int n = 0; n < CellMix.Length; ++n) {
            CellMix[n] = SplatMosaic[0, 0, n];
        }
        return CellMix;
    }

    /// <summary>
    /// Index of the heaviest splat layer at a world point. Ties keep the lower index, and all-zero
    /// weights give 0.
    /// </summary>
    private int GetMainTexture(Vector3 WorldPos) {
        float[] mix = GetTextureMix(WorldPos);
        float maxMix = 0f;
        int maxIndex = 0;
        for (int n = 0; n < mix.Length; ++n) {
            if (mix[n] > maxMix) {
                maxIndex = n;
                maxMix = mix[n];
            }
        }
        return maxIndex;
    }

    /// <summary>
    /// Stamps the brush's opaque pixels onto a 512-wide pixel array, with the brush centred on the
    /// point's x and z. A non-zero y rotation replaces the brush with ColorUtils.RotateImage's
    /// result first.
    /// </summary>
    private void BrushMountainPoint(Vector3 point, float yRotation, Color32 col, Texture2D brush, ref Color32[] mountainPixel) {
        int pointX = (int)point.x;
        int pointZ = (int)point.z;
        int brushX = pointX - (brush.width / 2);
        int brushZ = pointZ - (brush.height / 2);
        if (yRotation != 0f) {
            brush = ColorUtils.RotateImage(brush, (int)yRotation);
        }
        Color32[] brushColors = brush.GetPixels32();
        for (int x = 0; x < brush.width; x++) {
            for (int y = 0; y < brush.height; y++) {
                Color32 col2 = brushColors[y * brush.width + x];
                // Row-major index into the 512-wide array.
                int brushFinalPos = (brushZ + y) * 512 + (brushX + x);
                // Transparent brush pixels leave the map unchanged, and indices outside the array
                // are skipped.
                if (col2.a != 0) {
                    if(brushFinalPos < 0 || brushFinalPos >= mountainPixel.Length) {
                         continue;
                    }
                    mountainPixel[brushFinalPos] = col;
                }
            }
        }
    }
    /// <summary>
    /// Sets every pixel within circleRadius of the point, clipped to 512 by 512. At radius 3,
    /// offset (2, 2) is drawn (length about 2.83) and (3, 1) is not (about 3.16).
    /// </summary>
    private void BrushPoint(Texture2D texture, Vector3 point, Color32 col, int circleRadius = 3) {
        int x, y;
        for (int fX = -circleRadius; fX <= circleRadius; fX++) {
            for (int fY = -circleRadius; fY <= circleRadius; fY++) {
                Vector2 vec = new Vector2(fX, fY);
                if (vec.magnitude <= circleRadius) {
                    x = (int)(point.x) + fX;
                    y = (int)(point.z) + fY;
                    if (x >= 0 && x < 512 && y >= 0 && y < 512) {
                        texture.SetPixel(x, y, col);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns the biome of the first cell whose rotated polygon contains the point's x and z, or
    /// Grassland when no cell does. It needs MapCenters with rotated corners, so it only gives cell
    /// biomes after the terrain passes have run.
    /// </summary>
    public Biome GetBiomByPoint(Vector3 point)
    {
        Vector2 v2 = new Vector2(point.x, point.z);
        for (int c = 0; c < MapCenters.Length; c++) {
            Center center = MapCenters[c];
            if (PolygonUtils.IsPointInPolygon(v2, center.rotatedCorners)) {
                return center.biome;
            }
        }
        return Biome.Grassland;
    }
    #endregion
}
