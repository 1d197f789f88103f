/*
 * Drives the main strategy camera and the mouse hover logic. Each frame, Update moves a pivot
 * transform (target, also reached through GetMover) by pan input or onto the first selected
 * entity, and keeps it inside the terrain. It then places the camera at a distance set by zoom,
 * looks at the pivot, and adjusts the render radius, clouds and sound listener. Finally it
 * raycasts under the cursor to update the hovered object and the hovered entity, building or
 * resource kept on WorldEventHandler. LateUpdate then re-applies Select to the current selection,
 * and a one-second repeating call records which city hall border holds the pivot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using GameUtils;
using BehaviorDesigner.Runtime;
using MadGoat_SSAA;

public class CameraController : BaseClass
{
    /// <summary>
    /// Physics layer indices compared against raycast hits; BuildingColliderLayer and ResourceLayer
    /// hits are resolved to a parent object rather than the collider itself.
    /// </summary>
    private const int GroundLayer = 8;
    private const int BuildingLayer = 10;
    private const int ResourceLayer = 16;
    private const int BuildingColliderLayer = 27;

    public float moveSpeed = 1.0f;
    public float zoomSpeed = 15.0f;
    public float depth = 20;
    public float distance = 5;
    public float xSpeed = 120f;
    public float ySpeed = 120f;
    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;
    public float distanceMin = 0.5f;
    public float distanceMax = 15f;
    /// <summary>
    /// The cluster render radius starts at renderRadiusMin at the closest zoom and grows by
    /// renderRadiusMultiplier per unit of distance beyond distanceMin.
    /// </summary>
    public float renderRadiusMin = 40f;
    public float renderRadiusMultiplier = 0.333f;

    public Transform target;
    public Transform cloudCameraTransform;
    public Transform iconCameraTransform;
    public Transform soundListenerTransform;

    /// <summary>
    /// Tracks the rendering path last set on the camera, so Update only reassigns it when the night
    /// state flips.
    /// </summary>
    private bool forwardRendering = true;

    private Vector3 m_InputSurfaceVector;
    private Vector3 m_InputCameraVector;

    private GameEntity m_HoveredEntity;
    private Building m_HoveredBuilding;
    private ResourceStackBaker m_HoveredResource;
    private GameEntity m_SelectedEntity;
    private Building m_SelectedBuilding;
    private bool m_LockedOnEntity;

    private bool m_AutoRotate;
    private Vector2 m_AutoRotateVector;

    protected virtual Vector3 OnValue_InputSurfaceVector
    {
        get => m_InputSurfaceVector;
        set => m_InputSurfaceVector = value;
    }

    protected virtual Vector3 OnValue_InputCameraVector
    {
        get => m_InputCameraVector;
        set => m_InputCameraVector = value;
    }

    protected virtual GameEntity OnValue_HoveredEntity
    {
        get => m_HoveredEntity;
        set => m_HoveredEntity = value;
    }

    protected virtual Building OnValue_HoveredBuilding
    {
        get => m_HoveredBuilding;
        set => m_HoveredBuilding = value;
    }

    protected virtual ResourceStackBaker OnValue_HoveredResource
    {
        get => m_HoveredResource;
        set => m_HoveredResource = value;
    }

    protected virtual GameEntity OnValue_SelectedEntity
    {
        get => m_SelectedEntity;
        set => m_SelectedEntity = value;
    }

    protected virtual Building OnValue_SelectedBuilding
    {
        get => m_SelectedBuilding;
        set => m_SelectedBuilding = value;
    }

    /// <summary>
    /// Releasing the lock shifts the pivot by any stored lastCenterSize offset and then zeroes it,
    /// so the offset is applied at most once.
    /// </summary>
    protected virtual bool OnValue_LockedOnEntity
    {
        get => m_LockedOnEntity;
        set
        {
            m_LockedOnEntity = value;
            if (!m_LockedOnEntity){ 
                if(lastCenterSize != Vector3.zero){
                    target.position += lastCenterSize;
                }
                lastCenterSize = Vector3.zero;
            }
        }
    }

    protected virtual bool OnValue_AutoRotate
    {
        get => m_AutoRotate;
        set => m_AutoRotate = value;
    }

    protected virtual Vector2 OnValue_AutoRotateVector
    {
        get => m_AutoRotateVector;
        set => m_AutoRotateVector = value;
    }

    /// <summary>
    /// Static access to the Camera of the single instance; it reads null until Start has run.
    /// </summary>
    public static Camera Cam
    {
        get
        {
            return instance.cam;
        }
    }

    public static CameraController instance;
    public GameObject hoveredGameObject;
    public static MadGoatSSAA SSAAWrapper;

    private bool isRotating = false;

    public float x;
    public float y;
    private float zoomValue;

    private Camera cam;

    private bool tooltipAlreadySendOut = false;

    /// <summary>
    /// Entities that received Select in the previous LateUpdate, kept so they can be deselected
    /// before the current selection is applied again.
    /// </summary>
    private HashSet<GameEntity> selectedEntitiesLastUpdate = new HashSet<GameEntity>();

    private void Awake()
    {
        // Runs before any Start, so GetMover, Cam and the SSAA ray helper can use these statics
        // from other components' Start methods.
        instance = this;
        SSAAWrapper = GetComponent<MadGoatSSAA>();
    }

    // Use this for initialization
    protected override void Start()
    {
        cam = GetComponent<Camera>();

        Vector3 angles = base.CachedTransform.eulerAngles;
        x = angles.y;
        y = angles.x;
        // Starts the pivot at the ground point under the cursor; RayPoint yields the world origin
        // if the cursor misses the ground.
        target.position = RayPoint(Input.mousePosition);
        cloudCameraTransform.position = target.position;
        // CheckCurrentCity then runs once per second, starting one second after Start.
        InvokeRepeating("CheckCurrentCity", 1f, 1f);
        targetDistance = 45;
    }

    private Vector3 velocity = Vector3.zero;
    private Vector3 lastCenterSize;
    private float targetDistance;

    private void Update()
    {
        if (!GameManager.GameStarted)
        {
            return;
        }

        // Night uses deferred shading and day uses forward; the flag keeps the path from being
        // reassigned every frame.
        if(WorldEventHandler.WeatherIsNight.Get())
        {
            if(forwardRendering)
            {
                cam.renderingPath = RenderingPath.DeferredShading;
                forwardRendering = false;
            }
        }
        else
        {
            if(!forwardRendering)
            {
                cam.renderingPath = RenderingPath.Forward;
                forwardRendering = true;
            }
        }

        // Publishes the ground point under the cursor, or Vector3.zero when no ground is hit
        // within 150 units.
        WorldEventHandler.InputSurfaceVector.Set(RayPoint(Input.mousePosition));

        Vector3 middlePoint = Vector3.zero;

        // While locked on, the pivot follows the first selected entity and pan input is ignored;
        // the height is pinned to 10 so the view does not tilt with the unit's elevation.
        if (WorldEventHandler.LockedOnEntity.Get() && InputController.SelectedEntities.Count > 0)
        {
            Vector3 entityHit = InputController.SelectedEntities.First().CachedTransform.position;
            entityHit.y = 10;
            target.position = entityHit;
            middlePoint = entityHit;
        }
        else
        {
            // Pans in the pivot's local right axis and along the camera's up vector in world
            // space, so forward/back input follows the view direction. Input is negated, so
            // positive x moves left.
            target.Translate(Vector3.right * -WorldEventHandler.InputCameraVector.Get().x * moveSpeed);
            target.Translate(CachedTransform.up * -WorldEventHandler.InputCameraVector.Get().z * moveSpeed, Space.World);
            Vector3 targetPositon = target.position;
            targetPositon.y = 10;
            if (Terrain.activeTerrain != null)
            {
                Vector3 terrainPos = Terrain.activeTerrain.GetPosition();
                // Clamps to the terrain's world rectangle from its position to position plus size;
                // the y reset to 10 keeps the pivot on a fixed plane.
                targetPositon.x = Mathf.Clamp(targetPositon.x, terrainPos.x, Terrain.activeTerrain.terrainData.size.x + terrainPos.x);
                targetPositon.z = Mathf.Clamp(targetPositon.z, terrainPos.z, Terrain.activeTerrain.terrainData.size.z + terrainPos.z);
            }

            target.position = targetPositon;
            middlePoint = targetPositon;
        }


        // The camera sits at height distance and depth units back in its parent's space, then aims
        // at the pivot. Zoom changes the height while depth stays fixed.
        base.transform.localPosition = new Vector3(0.0f, distance, -depth);
        base.transform.LookAt(target.transform);

        float i;

        // The listener is raised in step with the camera. For example, a camera at y 60 gives i =
        // 6 and a listener height of 21.
        i = CachedTransform.position.y - 54;

        middlePoint.y = 15 + i;

        soundListenerTransform.position = middlePoint;

        // Zoom input moves the goal distance, and distance eases 25% of the remaining gap per
        // frame. For example, with distance 10 and goal 20 the next frame gives 12.5 and then
        // 14.375.
        targetDistance += (-WorldEventHandler.InputZoomValue.Get() * zoomSpeed);
        targetDistance = Mathf.Clamp(targetDistance, distanceMin, distanceMax);
        distance = Mathf.Lerp(distance, targetDistance, 0.25f);

        // With the defaults and distance 15: underPerc 14.5, radius 40 + 14.5 × 0.333 ≈ 44.83.
        float underPerc = distance - distanceMin;
        ClusterCamera.Instance.radius = renderRadiusMin + (underPerc * renderRadiusMultiplier);

        // Clouds are hidden below distance 91 and shown at 91 or more unless the disableclouds
        // preference is 1, which hides them at any distance. The branch order means at most one
        // toggle happens per frame.
        if (distance < 91 && cloudCameraTransform.gameObject.activeInHierarchy)
        {
            cloudCameraTransform.gameObject.SetActive(false);
        }
        else if (distance >= 91 && PlayerPrefs.GetInt("settings.gameplay.disableclouds") == 0 && !cloudCameraTransform.gameObject.activeInHierarchy)
        {
            cloudCameraTransform.gameObject.SetActive(true);
        }
        else if (PlayerPrefs.GetInt("settings.gameplay.disableclouds") == 1 && cloudCameraTransform.gameObject.activeSelf)
        {
            cloudCameraTransform.gameObject.SetActive(false);
        }

        RaycastHit mouseHit;
        Ray mouseRay = SSAAWrapper.ScreenPointToRay(Input.mousePosition);
        // Records whether OnHover(true) was sent this frame; it is reset before each raycast.
        tooltipAlreadySendOut = false;

        // Hover picking is skipped entirely while the cursor is over UI or ChooseEntity is active.
        // The else branch at the end then clears any hovered entity and building.
        if (!WorldEventHandler.InputCursorOverUI.Get() && !WorldEventHandler.ChooseEntity.Active)
        {
            // Layers that can be hovered, including ground (8), buildings (10), resources (16) and
            // building colliders (27). The other bits are matched only by the fallback branch
            // below.
            int mask = (1 << 8) | (1 << 9) | (1 << 10) | (1 << 14) | (1 << 15) | (1 << 16) | (1 << 17) | (1 << 19) | (1 << 26) | (1 << 27) | (1 << 28);

            if (Physics.Raycast(mouseRay, out mouseHit, 150f, mask))
            {
                if (mouseHit.transform.gameObject.layer != GroundLayer)
                {
                    // Colliders named "Trigger" are children of the object that should receive
                    // hover messages, so the parent is used instead.
                    if (mouseHit.transform.name != "Trigger")
                    {
                        hoveredGameObject = mouseHit.transform.gameObject;
                    }
                    else
                    {
                        hoveredGameObject = mouseHit.transform.parent.gameObject;
                    }
                    //Entity name text

                    if (mouseHit.transform.gameObject.layer == BuildingColliderLayer)
                    {
                        hoveredGameObject = mouseHit.transform.parent.gameObject;
                    }
                    else if (mouseHit.transform.gameObject.layer == ResourceLayer)
                    {
                        // Resource hits map to a stone piece: the hit SphereCollider's index in
                        // the StoneMine three levels up selects the matching entry in stonePieces,
                        // so both arrays must stay index-aligned.
                        SphereCollider sc = (SphereCollider)mouseHit.collider;
                        StoneMine newSM = mouseHit.transform.parent.parent.parent.GetComponent<StoneMine>();
                        int newIndex = System.Array.IndexOf(newSM.colliders, sc);
                        hoveredGameObject = newSM.stonePieces[newIndex].CachedGameObject;
                    }

                    tooltipAlreadySendOut = true;
                    // The message goes to whichever object was hovered this frame. The previous
                    // object only gets OnHover(false) when the ground is hit, not when the hover
                    // moves straight between two objects.
                    hoveredGameObject.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    if (hoveredGameObject != null)
                    {
                        hoveredGameObject.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
                        hoveredGameObject = null;
                    }

                    GameTooltip.Hide(false);
                }

                //Select/Deselct an Entity
                if (mouseHit.transform.gameObject.layer == GroundLayer)
                {
                    if (WorldEventHandler.HoveredEntity.Get() != null)
                    {
                        WorldEventHandler.HoveredEntity.Get().DeSelect();
                        WorldEventHandler.HoveredEntity.Set(null);
                    }
                    else if (WorldEventHandler.HoveredBuilding.Get() != null)
                    {
                        if (WorldEventHandler.HoveredBuilding.Get() != WorldEventHandler.SelectedBuilding.Get())
                        {
                            WorldEventHandler.HoveredBuilding.Get().DeSelect();
                        }
                        WorldEventHandler.HoveredBuilding.Set(null);
                    }

                    WorldEventHandler.HoveredResource.Set(null);

                }
                else if (mouseHit.transform.gameObject.layer == BuildingLayer && !WorldEventHandler.MoveCircle.Active)
                {
                    if (WorldEventHandler.HoveredBuilding.Get() != null)
                    {
                        if (WorldEventHandler.HoveredBuilding.Get() != WorldEventHandler.SelectedBuilding.Get())
                        {
                            WorldEventHandler.HoveredBuilding.Get().DeSelect();
                        }
                    }
                    if (WorldEventHandler.HoveredEntity.Get() != null)
                    {
                        WorldEventHandler.HoveredEntity.Get().DeSelect();
                        WorldEventHandler.HoveredEntity.Set(null);
                    }

                    WorldEventHandler.HoveredResource.Set(null);

                    GameEntity entityGameObject = FindGameEntity(mouseHit);
                    if (entityGameObject == null)
                    {
                        Debug.LogError("Hovered over " + mouseHit.transform + " Building layer found but no building Script");
                        // Returns from Update entirely, so nothing after this point runs for the
                        // frame.
                        return;
                    }

                    // FindGameEntity resolves the hit to its GameEntity, which is assumed here to
                    // be a Building.
                    WorldEventHandler.HoveredBuilding.Set((Building)entityGameObject);
                }
                else if (mouseHit.transform.gameObject.layer != BuildingLayer && !WorldEventHandler.MoveCircle.Active)
                {
                    if (WorldEventHandler.HoveredEntity.Get() != null)
                    {
                        WorldEventHandler.HoveredEntity.Get().DeSelect();
                    }
                    if (WorldEventHandler.HoveredBuilding.Get() != null)
                    {
                        if (WorldEventHandler.SelectedBuilding.Get() != WorldEventHandler.HoveredBuilding.Get())
                        {
                            WorldEventHandler.HoveredBuilding.Get().DeSelect();
                            WorldEventHandler.HoveredBuilding.Set(null);
                        }
                    }

                    // Any other layer is treated as a possible resource stack first, and otherwise
                    // as a selectable entity.
                    ResourceStackBaker resource = mouseHit.transform.GetComponent<ResourceStackBaker>();
                    if (resource != null)
                    {
                        WorldEventHandler.HoveredResource.Set(resource);
                    }

                    if (resource == null)
                    {
                        GameEntity entityGameObject = FindGameEntity(mouseHit);
                        if (entityGameObject != null)
                        {
                            // A horse currently ridden by its owner forwards the hover to the
                            // rider, so pointing at the mount highlights the unit.
                            if(entityGameObject is Horse)
                            {
                                Horse horse = entityGameObject as Horse;

                                if(horse.owner != null)
                                {
                                    if(horse.owner.horse == horse && horse.owner.isOnHorse)
                                    {
                                        entityGameObject = horse.owner;
                                    }
                                }
                            }
                            if (entityGameObject.CanSelect())
                            {
                                WorldEventHandler.HoveredResource.Set(null);
                                WorldEventHandler.HoveredEntity.Set(entityGameObject);
                                WorldEventHandler.HoveredEntity.Get().Select();
                            }
                        }
                    }
                }
            }
        }
        else
        {
            if (WorldEventHandler.HoveredEntity.Get() != null)
            {
                WorldEventHandler.HoveredEntity.Get().DeSelect();
                WorldEventHandler.HoveredEntity.Set(null);
                GameTooltip.Hide(false);
            }

            if (WorldEventHandler.HoveredBuilding.Get() != null)
            {
                WorldEventHandler.HoveredBuilding.Get().DeSelect();
                WorldEventHandler.HoveredBuilding.Set(null);
                GameTooltip.Hide(false);
            }
        }
    }

    void LateUpdate()
    {
        // Every entity selected last frame is deselected, including hover highlights applied in
        // Update. The current selection is then selected again, so selected units stay highlighted
        // after hover changes. The null check skips destroyed entities.
        foreach (GameEntity ge in selectedEntitiesLastUpdate)
        {
            if (ge != null)
            {
                ge.DeSelect();
            }
        }

        selectedEntitiesLastUpdate.Clear();

        if (InputController.SelectedEntities.Count != 0)
        {
            selectedEntitiesLastUpdate.UnionWith(InputController.SelectedEntities);
        }

        foreach (GameEntity ge in selectedEntitiesLastUpdate)
        {
            ge.Select();
        }
    }

    /// <summary>
    /// Static reset for other systems: clears the hover state, restores the zoom goal to 45 and
    /// stops SelectBuilding. It requires instance to be set.
    /// </summary>
    public static void Reset()
    {
        if (WorldEventHandler.Instance.HoveredBuilding.Get() != null)
        {
            WorldEventHandler.Instance.HoveredBuilding.Get().DeSelect();
            WorldEventHandler.Instance.HoveredBuilding.Set(null);
        }

        if (WorldEventHandler.Instance.HoveredEntity.Get() != null)
        {
            WorldEventHandler.Instance.HoveredEntity.Get().DeSelect();
            WorldEventHandler.Instance.HoveredEntity.Set(null);
        }

        instance.targetDistance = 45;
        WorldEventHandler.Instance.SelectBuilding.Stop();
    }

    void CheckCurrentCity()
    {
        // Tests the pivot's XZ position against each hall's border polygon in list order. The
        // first match becomes the current city; if none match, both city references become null.
        Vector3 player = GetMover().position;

        for (int i = 0; i < GameBuildings.halls.Count; i++)
        {
            if (PolygonUtils.IsPointInPolygon(player.ToVector2_XZ(), GameBuildings.halls[i].BorderPoints))
            {
                GameBuildings.CurrentCity = GameBuildings.halls[i];
                CityOverview.CurrentCity = GameBuildings.CurrentCity;
                return;
            }
        }
        GameBuildings.CurrentCity = null;
        CityOverview.CurrentCity = null;
    }

    /// <summary>
    /// Resolves a raycast hit to its GameEntity by the same layer and name rules used for
    /// hoveredGameObject. If that finds nothing, it tries the grandparent, and it returns null when
    /// the hierarchy is too shallow.
    /// </summary>
    private GameEntity FindGameEntity(RaycastHit hit)
    {
        GameObject go = hit.transform.gameObject;
        GameEntity ge = null;
        if (go.layer == BuildingColliderLayer)
        {
            ge = go.transform.parent.GetComponent<GameEntity>();
        }
        else if (go.layer == ResourceLayer)
        {
            SphereCollider sc = (SphereCollider)hit.collider;
            StoneMine newSM = hit.transform.parent.parent.parent.GetComponent<StoneMine>();
            int newIndex = System.Array.IndexOf(newSM.colliders, sc);
            ge = newSM.stonePieces[newIndex];
        }
        else if (go.transform.name == "Trigger")
        {
            ge = go.transform.parent.GetComponent<GameEntity>();
        }
        else
        {
            ge = go.transform.GetComponent<GameEntity>();
        }

        if (ge == null)
        {
            if (go.transform.parent == null || go.transform.parent.parent == null)
            {
                return null;
            }

            ge = go.transform.parent.parent.GetComponent<GameEntity>();
        }

        return ge;
    }

    /// <summary>
    /// Returns the ground-layer point under a screen position, limited to 150 units. It returns
    /// Vector3.zero on a miss, which callers cannot tell apart from a real hit at the origin.
    /// </summary>
    public Vector3 RayPoint(Vector3 fromPosition)
    {
        RaycastHit hit;
        Ray ray = SSAAWrapper.ScreenPointToRay(fromPosition);
        if (Physics.Raycast(ray, out hit, 150f, 1 << GroundLayer))
        {
            return hit.point;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Wraps the angle once by 360 before clamping. For example, -370 with limits -20..80 becomes
    /// -10 and stays -10, while 400 becomes 40.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360) { angle += 360; }
        if (angle > 360) { angle -= 360; }
        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// Camera rotation may start only when the cursor is not over UI and the Rotate action is not
    /// already active.
    /// </summary>
    protected virtual bool CanStart_RotateCamera()
    {
        if (WorldEventHandler.InputCursorOverUI.Get())
        {
            return false;
        }

        if (WorldEventHandler.Rotate.Active)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// x and z are clamped to the terrain's size. The city is rechecked immediately instead of waiting for
    /// the next one-second tick.
    /// </summary>
    public static void GoTo(Vector3 position)
    {
        position.y = 10;
        Vector3 terrainSize = Terrain.activeTerrain.terrainData.size;

        // Bounds here run from 0 to the terrain size, without the terrain position offset that
        // Update applies when clamping.
        if (position.x > terrainSize.x)
        {
            position.x = terrainSize.x;
        }

        if (position.z > terrainSize.z)
        {
            position.z = terrainSize.z;
        }

        if (position.x < 0)
        {
            position.x = 0;
        }
        if (position.z < 0)
        {
            position.z = 0;
        }

        // Moves the pivot directly. ClusterCamera and CityOverview are reset so they re-evaluate
        // for the new location.
        GetMover().position = position;
        ClusterCamera.ResetCheck();
        CityOverview.cCity = null;
        instance.CheckCurrentCity();
    }

    public static Transform GetMover()
    {
        // Returns null before Awake has set the instance.
        if (instance == null)
        {
            return null;
        }

        return instance.target;
    }
}
