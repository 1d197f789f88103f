/*
 * Central hub of shared game state and actions, built on the vp_ event handler classes. Each
 * vp_Value field exposes a value that can be read and written, such as the hovered entity or the
 * selected buildings. Each vp_Activity is an action that starts and stops, and each vp_Message is
 * a query that takes its first type argument and returns the second. Other code reaches the hub
 * through the static Instance, as GameCursor does every frame when it reads HoveredEntity,
 * HoveredBuilding and InputCursorOverUI.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WorldEventHandler : vp_StateEventHandler
{
    public vp_Value<bool> EditorMode;

    public vp_Activity Build;
    /// <summary>
    /// These activities carry a typed argument: the chosen entity type, a resource slot item or a
    /// sale picker item.
    /// </summary>
    public vp_Activity<GameEntityType> ChooseEntity;
    public vp_Activity ChooseDeleteBuilding;
    public vp_Activity DeleteBuilding;
    public vp_Activity Rotate;
    public vp_Activity RotateCamera;
    public vp_Activity<WoodenSlotItem> ResourcePicker;
    public vp_Activity<SalePickerItem> ResourceSalePicker;
    public vp_Activity PauseGame;
    public vp_Activity HideInfo;
    public vp_Activity ShowCreatureProfile;
    public vp_Activity ShowUnitProfile;
    public vp_Activity ShowBuildingProfile;
    public vp_Activity HideCreatureProfile;
    public vp_Activity HideUnitProfile;
    public vp_Activity HideBuildingProfile;    
    public vp_Activity ShowMap;
    public vp_Activity ShowPopulationInfo;

    public vp_Activity SelectEntities;
    public vp_Activity<Building> SelectBuilding;
    public vp_Activity PlayerAction;
    public vp_Activity MoveUnit;
    public vp_Activity MoveCircle;
    public vp_Activity SetCircle;

    public vp_Value<bool> AutoRotate;

    /// <summary>
    /// input from mouse
    /// </summary>
    public vp_Value<bool> InputCursorOverUI;
    /// <summary>
    /// input for canceling placement
    /// </summary>
    public vp_Value<bool> InputCancelSnap;
    public vp_Value<Vector2> AutoRotateVector;    
    public vp_Value<Vector2> InputScreenVector;
    public vp_Value<Vector3> InputSurfaceVector;
    public vp_Value<Vector2> InputMouseAxis;
    public vp_Value<Vector2> InputRotateTriggerVector;
    public vp_Value<Vector2> InputCancelVector;

    /// <summary>
    /// input from controller
    /// </summary>
    public vp_Value<Vector3> InputCameraVector;
    public vp_Value<bool> InputCameraMovement;
    public vp_Value<float> InputZoomValue;

    /// <summary>
    /// Getters and Setters
    /// </summary>
    public vp_Value<GameEntity> HoveredEntity;
    public vp_Value<ResourceStackBaker> HoveredResource;
    /// <summary>
    /// Read by GameCursor to pick the enter-building cursor by building kind, and to show the
    /// attack cursor over buildings that are not destroyed.
    /// </summary>
    public vp_Value<Building> HoveredBuilding;
    public vp_Value<List<GameEntity>> SelectedEntities;
    public vp_Value<GameEntity> SelectedEntity;
    public vp_Value<Building> SelectedBuilding;
    public vp_Value<bool> LockedOnEntity;
    public vp_Value<GameEntity> LastEntityBuilt;

    /// <summary>
    /// current entity that snaps to
    /// </summary>
    public vp_Value<GameEntity> EntitySnaped;
    /// <summary>
    /// can the current entity snap?
    /// </summary>
    public vp_Value<bool> CanEntitySnaped;

    public vp_Value<List<TrainStation>> TrainStations;
    public vp_Value<List<Building>> Buildings;
    public vp_Value<GameBuildings> GetBuildings;
    /// <summary>
    /// Building queries keyed by entity type, main-building id, entity id, employee or position.
    /// Each returns a building or a collection of buildings.
    /// </summary>
    public vp_Message<EntityType, Building> GetNearestBuildingByEntityType;
    public vp_Message<EntityType, Building[]> GetBuildingsByEntityType;
    public vp_Message<int, List<Building>> GetBuildingsByMainBuilding;
    public vp_Message<int, Building> GetBuildingByEntityId;
    public vp_Message<Human, Building> GetBuildingWithEmployeeId;
    public vp_Message<Vector3, Building> GetNearestBuildingWithWaitingArea;
    public vp_Value<Building> StartRail;
    public vp_Value<CapitalStorage> CapitalStorage;

    public vp_Value<List<Nature>> NatureEntities;

    public vp_Value<List<Unit>> Units;

    public vp_Value<GameWeather> WeatherSystem;
    public vp_Value<bool> WeatherIsFreezing;
    public vp_Value<bool> WeatherIsNight;
    public vp_Value<bool> WeatherBeforeDay;

    public vp_Value<List<Human>> Humans;
    public vp_Value<List<Animal>> Animals;
    public vp_Value<GameCreatures> GetCreatures;
    public vp_Value<GroundResources> GetGroundResources;

    /// <summary>
    /// Points at the most recently awakened handler and is assigned before base.Awake runs.
    /// </summary>
    public static WorldEventHandler Instance;

    protected override void Awake()
    {
        Instance = this;

        base.Awake();

        // After the base setup, these activities get an auto duration of 0.1 seconds, so each ends
        // on its own shortly after it starts. The other activities keep their default duration.
        Build.AutoDuration = 0.1f;
        DeleteBuilding.AutoDuration = 0.1f;
        PlayerAction.AutoDuration = 0.1f;
        ShowCreatureProfile.AutoDuration = 0.1f;
        HideCreatureProfile.AutoDuration = 0.1f;
        ShowUnitProfile.AutoDuration = 0.1f;
        HideUnitProfile.AutoDuration = 0.1f;
        ShowBuildingProfile.AutoDuration = 0.1f;
        HideBuildingProfile.AutoDuration = 0.1f;
        ShowPopulationInfo.AutoDuration = 0.1f;
        HideInfo.AutoDuration = 0.1f;
        SetCircle.AutoDuration = 0.1f;
        MoveUnit.AutoDuration = 0.1f;
    }
}
