/*
 * Runs one placed structure through its whole life: placement, construction, the finished working
 * state, fire and damage, destruction, and the reset that readies the object for reuse from a
 * pool. OnPlaced registers the building, requests build-up transports and starts three repeating
 * timers, including a one-second LiveTick. Build consumes delivered build-up resources tick by
 * tick, and RefreshBuildProgressView calls OnBuildFinished once progress reaches 100. Stored goods
 * live in the storage list of StorageSlot objects, and each slot's PositionIndex points into
 * slotPositions; AddResource, TakeResource and the space queries keep that list in step with the
 * transports registered in GameTransports. OnDespawned returns every field to its initial state.
 */
using PathologicalGames;
using System;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using GameUtils.ObjectPool;

#pragma warning disable 0618
public class Building : GameEntity
{
    #region Inspector Fields

    /// <summary>
    /// Objects switched on by OnPlaced only while the game's season event is Halloween, and
    /// switched off in every other case.
    /// </summary>
    public GameObject[] HalloweenGos;
    /// <summary>
    /// Marker shown by LiveTick while a finished residential building passes CanUpgrade, and hidden
    /// again once CanUpgrade turns false.
    /// </summary>
    public GameObject upgradeArrow;
    /// <summary>
    /// Shown on the building that Upgrade spawns, and on a loaded building that is still
    /// unfinished; OnPlaced and OnBuildFinished hide it.
    /// </summary>
    public GameObject upgradeScaffolding;
    /// <summary>
    /// When cleared, CanDelete returns false whatever subclasses add.
    /// </summary>
    public bool canDelete = true;

    // Local Pos to Area
    public Vector2 waitingAreaSize = new Vector2(0, 0);

    /// <summary>
    /// Set on every LiveTick while burning, so the first tick without fire calls StopFire exactly
    /// once and then clears the flag through StopFire.
    /// </summary>
    [HideInInspector]
    public bool wasOnFire;
    /// <summary>
    /// Backing field of IsOutOfService; OnDespawned writes it directly, which skips the transport
    /// search reset that the property setter performs.
    /// </summary>
    public bool outOfService;

    #endregion

    #region Private Fields

    /// <summary>
    /// Kept within 0 to BuildingType.hitPoints by the HitPoints setter, so direct writes to this
    /// field bypass the clamp.
    /// </summary>
    private int hitPoints;
    private bool isDestroyed;
    /// <summary>
    /// Assigned only by CanProduce, and read without a null check by CanProduceResource, so
    /// CanProduceResource relies on CanProduce having run at least once before.
    /// </summary>
    private Hall productionHall;
    /// <summary>
    /// Found lazily among children on first use through LandingController and then cached.
    /// </summary>
    private LandingSpotController landingController;

    #endregion

    #region Protected Fields

    /// <summary>
    /// Cache for the BuildingType property, filled on first access from entityType.
    /// </summary>
    protected BuildingType mBuildingType;

    #endregion

    #region Public Fields 

    /// <summary>
    /// Set on a building created by Upgrade until OnBuildFinished clears it; while set, slots on
    /// build-up positions are hidden from the normal storage queries and the rent uses the previous
    /// tier.
    /// </summary>
    public bool IsInUpgrade;
    public bool StorageFull;
    public int groundQuality;

    /// <summary>
    /// Zero or less means not burning; the FireLevel setter caps the value at 1 but sets no lower
    /// bound.
    /// </summary>
    [HideInInspector]
    public float fireLevel;
    private float burnedDownLevel;

    /// <summary>
    /// Kept in 0..1 by its property; AddResource raises it when a production input arrives, and
    /// after the first finish it drops by 0.05 every 60 seconds.
    /// </summary>
    [HideInInspector]
    public float productionEffectivity;

    /// <summary>
    /// OnBuildFinished and OnDespawned reset it to 0.
    /// </summary>
    public int priority;
    /// <summary>
    /// Entity id of the Hall this building belongs to; it is used for GetHall, for transports and
    /// ground drops, and in the upgrade message cooldown key.
    /// </summary>
    public int linkedMainBuildingEntityId;

    /// <summary>
    /// Job slots; an employeeId of 0 marks a free slot, and autoScan marks a slot that counts as
    /// assigned for costs and free-job checks.
    /// </summary>
    public HumanJob[] jobs;
    /// <summary>
    /// Home slots; a humanId of 0 marks a free slot, and the rent, upgrade and tenant icon logic
    /// all count these slots.
    /// </summary>
    public HomeSlot[] inhabitants;

    /// <summary>
    /// Pooled wrappers for entities spawned by OnBuildFinished; OnDespawned releases every wrapper
    /// back to ListObjectPool.
    /// </summary>
    public List<OccupiedGameEntity> connectedEntities = new List<OccupiedGameEntity>();

    public Vector3 rotationOffset;
    /// <summary>
    /// SmokeCheck enables their emission only while someone is inside.
    /// </summary>
    public ParticleSystem[] smokeParticles;

    public bool doorOpen;

    /// <summary>
    /// Offset of the waiting area that is subtracted from the building position, not added to it,
    /// in GetRandomAreaPosition and PointIsInArea; the gizmo draws it negated to match.
    /// </summary>
    public Vector2 waitingAreaCenter;
    public Transform doorPosition;
    public Transform innerHousePosition;

    public Transform[] resourceTakePositions;
    public Transform[] resourceDropPositions;

    /// <summary>
    /// Construction stage visuals; RefreshBuildProgressView shows the last entry in array order
    /// whose showAfterPercentage has been reached.
    /// </summary>
    public BuildProgressView[] buildProgressViews;
    public GameObject buildDustGo;
    public GameObject buildingObjectsRoot;
    public GameObject[] buildingObjects;
    public GameObject[] onFinishedActivateGos;
    public GameObject addTenantsIcon;

    /// <summary>
    /// Pool prefabs spawned when construction finishes; after the first finish, only the entries
    /// flagged onLoadPlace spawn again.
    /// </summary>
    public BuildingSpawnObject[] onPlaceSpawnObjects;
    public BuildingWorkPosition[] workPositions;
    public BuildingAnimation[] buildingAnimations;
    public Animator[] buildingAnimators;

    /// <summary>
    /// Physical storage spots; StorageSlot.PositionIndex indexes this array, and each entry's
    /// slotType and explicitEntity decide which resources may sit there.
    /// </summary>
    public StorageSlotPosition[] slotPositions;
    /// <summary>
    /// Drop points for the on-place ground resources, matched by index, so there must be at least
    /// as many entries as on-place resources.
    /// </summary>
    public Transform[] overloadStoragePositions;
    public int humansInsideOccupied = 0;
    public int humansInside = 0;
    public int workersInside = 0;
    /// <summary>
    /// Construction ticks done so far; BuildProgress turns this into a percentage.
    /// </summary>
    public int buildTicksDone;

    /// <summary>
    /// Counts ticks since the last build-up resource was consumed; Build subtracts
    /// buildTickPerResource each time one unit is taken.
    /// </summary>
    [HideInInspector]
    public float buildTicksDif;
    /// <summary>
    /// In-game time of the first placement; CanUpgrade waits 300 after it and the add-tenants icon
    /// waits 15.
    /// </summary>
    public float buildAtTime;
    /// <summary>
    /// True after the first finish; on load it restores full build ticks and stops OnBuildFinished
    /// from repeating first-build side effects.
    /// </summary>
    public bool BuildUpOnce;

    /// <summary>
    /// Ratio of stored to required finish-transport and consumption goods, recomputed by
    /// AddResource; CraftingResourceScale reports 0 while unfinished.
    /// </summary>
    [HideInInspector]
    public float cResScale = 0;

    /// <summary>
    /// Highest stored-to-required ratio over the production results, recomputed by AddResource.
    /// </summary>
    public float StorageScale = 0;

    public List<StorageSlot> storage = new List<StorageSlot>();
    /// <summary>
    /// Total amount of each build-up resource received while unfinished; BuildUpResourcesMissing
    /// and the transport checks compare it with BuildingType.buildResources.
    /// </summary>
    public Dictionary<EntityType, float> buildUpResources = new Dictionary<EntityType, float>();
    /// <summary>
    /// Ids of transports linked to this building; InstantPickup drops ids whose transport no longer
    /// exists.
    /// </summary>
    public List<int> connectedTransports = new List<int>();

    /// <summary>
    /// Recounted in Awake as the number of slot positions with slot type 0 or ForBuildUp; it caps
    /// storage slots while unfinished and stands in as the tick count in debug mode.
    /// </summary>
    [HideInInspector]
    public int buildStorageSlots = 2;
    /// <summary>
    /// Cap on storage slots once the building is finished, used by SlotIsFree and
    /// SpaceAmountForResource.
    /// </summary>
    public int workStorageSlots = 2;

    protected BoxCollider areaCollider;

    public GameObject[] fireLights;
    public ParticleSystem[] fireTop;
    public ParticleSystem[] fireSmoke;
    protected BuildingAreaLineRenderer lineRenderer;
    public Renderer placeWarningBgRenderer;
    public Renderer placeWarningStripesRenderer;

    /// <summary>
    /// Selects the entry of productionResults that CanProduce and AddResource look at.
    /// </summary>
    public int productionIdx;

    public AdvancedBehaviorTree behaviorTree;

    /// <summary>
    /// Progress value captured by the last RefreshBuildProgressView.
    /// </summary>
    private int buildProgress;
    /// <summary>
    /// Mesh cuts found in Awake; each is switched on once when progress passes its
    /// activatePercentage, and OnDespawned switches them off again.
    /// </summary>
    private NMeshCut[] cuts;

    public bool lightsOn = false;
    private Transform freeJobIcon;
    private Transform outOfServiceIcon;
    private float freejobTime;
    /// <summary>
    /// Set by the first OnBuildFinished; it stops both that method and RefreshBuildProgressView
    /// from repeating until OnDespawned clears it.
    /// </summary>
    private bool finishedOnce;

    /// <summary>
    /// Child named ExplodeAreas, hidden on placement and shown from 40 percent build progress.
    /// </summary>
    private GameObject explodeAreasRoot;

    /// <summary>
    /// In-game time of the last CheckMissingTransports run.
    /// </summary>
    private float transportCheck;

    /// <summary>
    /// Reused buffer so that CheckForEmptyStorageSlots never removes from storage while enumerating
    /// it.
    /// </summary>
    private List<StorageSlot> tmpSlots = new List<StorageSlot>();
    /// <summary>
    /// Reused per call by SpaceAmountForResource to sum incoming transport amounts per resource
    /// type.
    /// </summary>
    private Dictionary<EntityType, int> transportStorage = new Dictionary<EntityType, int>();
    /// <summary>
    /// Makes CheckForLeftBuildupResources run at most once per finish; OnBuildFinished and
    /// OnDespawned clear it.
    /// </summary>
    private bool buildUpResLeftCheck = false;

    #endregion

    #region Protected Variables

    /// <summary>
    /// Question-mark icon from the Icons pool, present while WorkAreaEmpty is true.
    /// </summary>
    protected Transform issueIcon;

    #endregion



    #region Variables

    /// <summary>
    /// The getter has side effects: it clears stale home slot ids and posts a message on a 600
    /// second cooldown. It returns false without a next tier or while unfinished, and true at once
    /// for instant upgrades. Otherwise every home slot must hold a living human whose next
    /// population is unlocked and whose Mood is at least 0.98.
    /// </summary>
    public bool CanUpgrade
    {
        get
        {
            if (BuildingType.nextUpgradeBuilding == null)
            {
                return false;
            }

            if(Unfinished)
            {
                return false;
            }

            if (BuildingType.canInstantUpgrade)
            {
                return true;
            }

            // Example: a building placed at in-game time 1000 cannot pass this check before time
            // 1300.
            if(buildAtTime + 300 >= GameManager.InGameTimeGone)
            {
                return false;
            }

            // Every slot is checked, so a single empty home blocks the upgrade.
            foreach(HomeSlot hs in inhabitants)
            {
                if(hs.IsEmpty)
                {
                    return false;
                }

                Human h = GameCreatures.gc.HumansById(hs.humanId);

                if(h == null)
                {
                    // A slot pointing at a human that no longer exists is cleared here, which in
                    // turn shows the add-tenants icon later.
                    hs.humanId = 0;
                    return false;
                }
                if(GameCreatures.IsNextPopulationLocked(h.Population))
                {
                    return false;
                }
                if(h.Mood < 0.98f)
                {
                    return false;
                }
            }

           // The cooldown key uses the hall id, so one town gets at most one upgrade message every
           // 600 seconds, however many houses qualify.
           if (!GameMessages.OnCooldown("buildingCanUpgrade" + linkedMainBuildingEntityId.ToString()))
            {
                if (PlayerPrefs.GetInt("settings.message_types.house_upgrade", 1) == 1)
                {
                    GameMessages.AddMessage(string.Format(I2.Loc.ScriptLocalization.Get("buildings/messages/upgrade"), GetHall().cityName), this, "icon_building_upgrade");
                }
                GameMessages.SetCooldown("buildingCanUpgrade" + linkedMainBuildingEntityId.ToString(), 600);
            }

            return true;
        }
    }


    public bool CanTrade
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Returns the four ground-plane corners of the building area collider in world space, scaled
    /// by the transform's local scale and turned by its rotation.
    /// </summary>
    public Vector2[] BuildAreaCorners
    {
        get
        {
            // Example: local scale 1 and collider size 10 by 6 give a half width of 5 and a half
            // height of 3.
            float width = CachedTransform.localScale.x * BuildingAreaCollider.size.x;
            float halfWidth = width / 2.0f;
            float height = CachedTransform.localScale.z * BuildingAreaCollider.size.z;
            float halfHeight = height / 2.0f;

            Vector2[] points = new Vector2[4];

            // The collider centre is scaled and then rotated, so the corner rectangle follows an
            // off-centre collider when the building is turned.
            Vector3 posDif = new Vector3(BuildingAreaCollider.center.x * CachedTransform.localScale.x, 0f, BuildingAreaCollider.center.z * CachedTransform.localScale.z);

            // Corner order: right-back, right-front, left-front, left-back; only x and z are kept.
            Vector3 point1 = CachedTransform.position + CachedTransform.rotation * posDif + (CachedTransform.right * halfWidth) + (-CachedTransform.forward * halfHeight);
            Vector3 point2 = CachedTransform.position + CachedTransform.rotation * posDif + (CachedTransform.right * halfWidth) + (CachedTransform.forward * halfHeight);
            Vector3 point3 = CachedTransform.position + CachedTransform.rotation * posDif + (-CachedTransform.right * halfWidth) + (CachedTransform.forward * halfHeight);
            Vector3 point4 = CachedTransform.position + CachedTransform.rotation * posDif + (-CachedTransform.right * halfWidth) + (-CachedTransform.forward * halfHeight);



            points[0] = new Vector2(point1.x, point1.z);
            points[1] = new Vector2(point2.x, point2.z);
            points[2] = new Vector2(point3.x, point3.z);
            points[3] = new Vector2(point4.x, point4.z);

            return points;
        }
    }

    public virtual int GroundQuality
    {
        get
        {
            return groundQuality;
        }
    }

    /// <summary>
    /// Example with a maximum of 100: setting 120 stores 100, and setting -3 stores 0.
    /// </summary>
    public int HitPoints
    {
        get
        {
            return hitPoints;
        }
        set
        {
            hitPoints = value;

            if (hitPoints > BuildingType.hitPoints)
            {
                hitPoints = BuildingType.hitPoints;
            }
            else if (hitPoints < 0)
            {
                hitPoints = 0;
            }
        }
    }

    public bool IsDestroyed
    {
        get
        {
            return isDestroyed;
        }
        set
        {
            isDestroyed = value;
        }
    }

    public bool IsDespawned
    {
        get
        {
            return !CachedGameObject.activeInHierarchy;
        }
    }

    public bool IsDamaged
    {
        get
        {
            if (HitPoints < BuildingType.hitPoints)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// A maxHumansInside of -1 means no limit.
    /// </summary>
    public bool IsFull
    {
        get
        {
            if (BuildingType.maxHumansInside != -1 && humansInside >= BuildingType.maxHumansInside)
            {
                return true;
            }
            return false;
        }
    }

    public bool HiddenInBaker
    {
        get
        {
            if (cellObject2.hidden == true)
            {
                return true;
            }

            return false;
        }
    }

    public bool CanGoInside
    {
        get
        {
            if (IsOnFire)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Checks run in this order: out of service, fire, then damage at or below half hit points,
    /// which also posts a message on a 180 second cooldown for producing buildings. Last, when the
    /// current production has inputs, at least one input must have room in the hall.
    /// </summary>
    public bool CanProduce
    {
        get
        {
            if (IsOutOfService)
            {
                return false;
            }

            if (IsOnFire)
            {
                return false;
            }

            // Example: with 100 maximum hit points, 50 already blocks production and 51 does not.
            if (HitPoints <= BuildingType.hitPoints * 0.5f)
            {
                if (BuildingType.productionResults.Length > 0)
                {
                   if (!GameMessages.OnCooldown("buildingDmgNoProduction"+EntityId.ToString()))
                    {
                        GameMessages.AddMessage(I2.Loc.ScriptLocalization.Get("buildings/messages/damage_no_production"), this, BuildingType.SpriteIcon);
                        GameMessages.SetCooldown("buildingDmgNoProduction" + EntityId.ToString(), 180f);
                    }
                }
                return false;
            }

            // The hall is looked up again on every call and cached in productionHall for
            // CanProduceResource.
            if (BuildingType.productionResults.Length > 0)
            {
                bool resourceFree = false;
                bool noBuildUpReq = true;
                productionHall = GetHall();
                if (productionHall != null)
                {
                    for (int i = 0; i < BuildingType.productionResults[productionIdx].productionResources.Length; i++)
                    {
                        if (BuildingType.productionResults[productionIdx].productionResources[i].entityType != EntityType.None)
                        {
                            noBuildUpReq = false;

                            EntityType ent = BuildingType.productionResults[productionIdx].productionResources[i].entityType;

                            // A hall maximum equal to 1000 skips the amount comparison; otherwise
                            // the input counts as free while the hall holds less than its maximum.
                            if (productionHall.GetMaxProductionAmount(ent) == 1000 || productionHall.GetResourceAmount(ent) < productionHall.GetMaxProductionAmount(ent))
                            {
                                resourceFree = true;
                            }
                        }
                    }
                }

                // Production is blocked only when real input entries exist and none of them is
                // free; with no hall, resourceFree stays false, so any real input blocks.
                if (!resourceFree && !noBuildUpReq)
                {
                    return false;
                }
            }

            return true;
        }
    }

    public LandingSpotController LandingController
    {
        get
        {
            if (landingController == null)
            {
                landingController = GetComponentInChildren<LandingSpotController>();
            }
            return landingController;
        }
    }

    public bool IsOnFire
    {
        get
        {
            return FireLevel > 0 ? true : false;
        }
    }

    /// <summary>
    /// Putting a building back into service lets the transport system search again.
    /// </summary>
    public bool IsOutOfService
    {
        get
        {
            return outOfService;
        }
        set
        {
            outOfService = value;

            if (!outOfService)
            {
                GameTransports.ResetCanSearch();
            }
        }
    }

    /// <summary>
    /// Residential buildings earn rent per inhabitant, and a house that is still upgrading charges
    /// the previous tier's rent. Other buildings return a cost as a negative number, multiplied by
    /// the number of assigned job slots when there are jobs.
    /// </summary>
    public virtual int BuildingBalance
    {
        get
        {
            if (BuildingType.isResidentialBuilding)
            {
                // Example: an upgrading SimpleHouse with 3 inhabitants earns 3 times the Shack
                // rent, not its own.
                if (IsInUpgrade)
                {
                    if(BuildingType.entityType == EntityType.SimpleHouse)
                    {
                        return GameBuildings.GetBuildingTypeByEntityType(EntityType.Shack).dRentTenant.Get() * NumberOfInhabitants();
                    } else if(BuildingType.entityType == EntityType.Cottage)
                    {
                        return GameBuildings.GetBuildingTypeByEntityType(EntityType.SimpleHouse).dRentTenant.Get() * NumberOfInhabitants();
                    }
                }
                return BuildingType.dRentTenant.Get() * NumberOfInhabitants();
            }
            else
            {
                // Example: costsInOperation 4 with 3 job slots marked autoScan gives -12; out of
                // service, or with jobs but none assigned, it gives -costsOutOfService.
                if (IsOutOfService || HasNoAssignedJobSlot())
                {
                    return BuildingType.costsOutOfService * -1;
                }
                else
                {
                    if (jobs.Length > 0)
                    {
                        return BuildingType.costsInOperation * AmountOfAssignedJobSlots() * -1;
                    }
                    else
                    {
                        return BuildingType.costsInOperation * -1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only the upper bound is clamped; FireWaterFromHuman can push the value below zero, which
    /// IsOnFire treats as not burning.
    /// </summary>
    public float FireLevel
    {
        get
        {
            return fireLevel;
        }
        set
        {
            if (value > 1.0f)
            {
                fireLevel = 1.0f;
            }
            else
            {
                fireLevel = value;
            }
        }
    }

    public float BurnedDownLevel
    {
        get
        {
            return burnedDownLevel;
        }
        set
        {
            if (value > 1.0f)
            {
                burnedDownLevel = 1.0f;
            }
            else
            {
                burnedDownLevel = value;
            }
        }
    }

    /// <summary>
    /// Resolved once from entityType and then served from mBuildingType.
    /// </summary>
    public BuildingType BuildingType
    {
        get
        {
            if (mBuildingType == null)
            {
                mBuildingType = GameBuildings.GetBuildingTypeByEntityType(entityType);
            }
            return mBuildingType;
        }
    }

    public float ProductionEffectivity
    {
        get
        {
            return productionEffectivity;
        }
        set
        {
            productionEffectivity = value;

            if (productionEffectivity > 1.0f)
            {
                productionEffectivity = 1.0f;
            }

            if(productionEffectivity < 0.0f)
            {
                productionEffectivity = 0.0f;
            }
        }
    }

    public int ResidentsAmount
    {
        get
        {
            int count = 0;
            foreach (HomeSlot slot in inhabitants)
            {
                if (!slot.IsEmpty)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Example: buildTicks 200, offset 0 and 50 ticks done give 25; the result is clamped to 0..100
    /// so the offset cannot push it outside.
    /// </summary>
    public virtual int BuildProgress
    {
        get
        {
            // In debug mode the build slot count replaces buildTicks, so a debug building finishes
            // after very few ticks.
            int ticks = !BuildingType.debugMode ? BuildingType.buildTicks : buildStorageSlots;
            float progress = ((buildTicksDone + (float)BuildingType.buildTicksOffset) / ticks) * 100f;

            return Mathf.Clamp((int)progress, 0, 100);
        }
        set
        {
            int ticks = !BuildingType.debugMode ? BuildingType.buildTicks : buildStorageSlots;

            buildTicksDone = (int)((value / 100f) * ticks);
        }
    }

    /// <summary>
    /// Reads false only at exactly 100 percent; CapitalStorage always counts as finished.
    /// </summary>
    public bool Unfinished
    {
        get
        {
            if(entityType == EntityType.CapitalStorage)
            {
                return false;
            }
            return BuildProgress == 100 ? false : true;
        }
        set
        {
            // Only false has an effect, completing all ticks; OnDespawned assigns true and then
            // clears buildTicksDone itself.
            if (value == false)
            {
                buildTicksDone = BuildingType.buildTicks;
            }
        }
    }

    /// <summary>
    /// True only when every LOD level of the first baker is baked; LiveTick hides the baker during
    /// fire only after this.
    /// </summary>
    public bool BakedOnce
    {
        get
        {
            for (int i = 0; i < CachedBakerLODs[0].lodLevels.Length; i++)
            {
                if (CachedBakerLODs[0].lodLevels[i].baked == false)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public bool HasStorage
    {
        get
        {
            return storage.Count > 0 ? true : false;
        }
    }

    /// <summary>
    /// True when any slot sits on a position whose type is ForBuildUp; slots with an out-of-range
    /// index are ignored.
    /// </summary>
    public bool HasBuildUpStorage
    {
        get {
            for (int i = 0; i < storage.Count; i++)
            {
                if (GameUtils.ArrayUtils.IsIndex(slotPositions, storage[i].PositionIndex) && slotPositions[storage[i].PositionIndex].slotType == SlotType.ForBuildUp)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Storage is usable once finished, and also during an upgrade while still unfinished.
    /// </summary>
    public bool StorageAccessible
    {
        get
        {
            if(Unfinished && IsInUpgrade)
            {
                return true;
            } else if(!Unfinished)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Needs exact equality per type. Example: 10 wood required and 11 recorded still counts as
    /// missing, and so does a type never recorded.
    /// </summary>
    public bool BuildUpResourcesMissing
    {
        get
        {
            foreach (GameResource gs in BuildingType.buildResources)
            {
                if (!buildUpResources.ContainsKey(gs.ResourceType.entityType))
                {
                    return true;
                }
                else if (buildUpResources[gs.ResourceType.entityType] != gs.Amount)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Hides the stored-goods ratio until construction is finished.
    /// </summary>
    public float CraftingResourceScale
    {
        get
        {
            return Unfinished ? 0 : cResScale;
        }
    }

    /// <summary>
    /// Uses the collider of the first BuildingAreaResizer child, found on first access and cached.
    /// </summary>
    public virtual BoxCollider BuildingAreaCollider
    {
        get
        {
            if (areaCollider == null)
            {
                areaCollider = GetComponentInChildren<BuildingAreaResizer>().buildingAreaCollider;
            }
            return areaCollider;
        }
    }

    /// <summary>
    /// The collider centre is added without rotation or scale, unlike BuildAreaCorners.
    /// </summary>
    public Vector3 BuildingAreaPosition
    {
        get
        {
            return BuildingAreaCollider.transform.position + BuildingAreaCollider.center;
        }
    }

    public Vector3 BuildingAreaEulerAngles
    {
        get
        {
            return BuildingAreaCollider.transform.eulerAngles;
        }
    }

    public Vector3 BuildingAreaSize
    {
        get
        {
            return BuildingAreaCollider.size;
        }
    }

    #endregion

    #region MonoBehaviour 

    /// <summary>
    /// Sets up state shared by every placement: fire effects off, components cached, warning
    /// renderers active but hidden, the build slot count, back links from work positions and jobs,
    /// and the ExplodeAreas child.
    /// </summary>
    protected virtual void Awake()
    {
        StopFireParticle();
        DisableFireParticle();

        lineRenderer = GetComponentInChildren<BuildingAreaLineRenderer>();

        behaviorTree = GetComponent<AdvancedBehaviorTree>();

        cuts = CachedTransform.GetComponentsInChildren<NMeshCut>();
        if (placeWarningBgRenderer != null)
        {
            placeWarningBgRenderer.gameObject.SetActive(true);
            placeWarningBgRenderer.enabled = false;
        }

        if (placeWarningStripesRenderer != null)
        {
            placeWarningStripesRenderer.gameObject.SetActive(true);
            placeWarningStripesRenderer.enabled = false;
        }

        // Slot positions typed 0 or ForBuildUp count as build slots. Example: 3 such positions let
        // an unfinished building hold 3 storage slots.
        buildStorageSlots = 0;

        for (int i = 0; i < slotPositions.Length; i++)
        {
            if (slotPositions[i].slotType == 0 || slotPositions[i].slotType == SlotType.ForBuildUp)
            {
                buildStorageSlots++;
            }
        }

        // Each work position is told its owning building before anyone uses it.
        for (int i = 0; i < workPositions.Length; i++)
        {
            workPositions[i].entity = this;
        }

        // A missing ExplodeAreas child only logs a warning; the later uses check for null.
        Transform ExplodeAreas = CachedTransform.Find("ExplodeAreas");

        if (ExplodeAreas != null)
        {
            explodeAreasRoot = ExplodeAreas.gameObject;
        }
        else
        {
            Debug.LogWarning("No Explode Areas GameObject for " + gameObject.name + "?");
        }


        // link to building
        for (int i = 0; i < jobs.Length; i++)
        {
            // Each job gets a reference back to this building.
            jobs[i].building = this;
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    #endregion

    #region Public Methods

    // called when object is created, loaded or even only moved while in build mode
    public override void OnPlaced()
    {
        // Runs on creation, on load and on every move in build mode, so it first resets visual
        // helpers and then registers with the AI ticks, GameBuildings and the map. New unfinished
        // buildings request their build-up transports here, and the repeating LightCheck,
        // SmokeCheck and LiveTick timers start at the end.
        base.OnPlaced();

        // A building saved as destroyed is torn down again right after loading, with force so the
        // IsDestroyed guard does not stop it.
        if (loaded && IsDestroyed)
        {
            EmptyStorage();
            DestroyBuilding(true);
            return;
        }
        else
        {
            IsDestroyed = false;
        }

        if (upgradeArrow != null)
        {
            upgradeArrow.SetActive(false);
        }

        if (upgradeScaffolding != null)
        {
            upgradeScaffolding.SetActive(false);
        }

        if (addTenantsIcon != null)
        {
            addTenantsIcon.SetActive(false);
        }

        if (explodeAreasRoot != null)
        {
            explodeAreasRoot.SetActive(false);
        }

        // Only new buildings set the placement time; loaded ones keep their saved value for the
        // upgrade and icon delays.
        if (!loaded)
        {
            buildAtTime = GameManager.InGameTimeGone;
        }

        if (doorOpen)
        {
            CloseDoor();
        }

        // Debug building types skip construction.
        if (BuildingType.debugMode)
        {
            Unfinished = false;
        }

        if (FireLevel <= 0)
        {
            StopFire();
        }

        // The behaviour tree is ticked by AITickManager at high priority; OnDespawned removes it
        // again.
        if (behaviorTree != null)
        {
            behaviorTree.StartWhenEnabled = true;
            behaviorTree.SetPriority(TickPriority.High);
            AITickManager.AddTree(behaviorTree);
        }

        GameBuildings.AddBuilding(this);
        MapController.BrushBuilding(this);

        // These objects stay hidden until OnBuildFinished shows them.
        if (onFinishedActivateGos != null)
        {
            for (int i = 0; i < onFinishedActivateGos.Length; i++)
            {
                onFinishedActivateGos[i].gameObject.SetActive(false);
            }
        }

        if (GameManager.Instance.seasonEvent == SeasonEvent.Halloween)
        {
            for (int i = 0; i < HalloweenGos.Length; i++)
            {
                HalloweenGos[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < HalloweenGos.Length; i++)
            {
                HalloweenGos[i].SetActive(false);
            }
        }

        // New buildings start at full hit points; loaded ones keep their saved value, and one that
        // was finished before gets its ticks restored so the save reads as finished.
        if (!loaded)
        {
            HitPoints = BuildingType.hitPoints;
        }
        else
        {
            if(BuildUpOnce)
            {
                buildTicksDone = BuildingType.buildTicks;
            }

            if (Unfinished && upgradeScaffolding != null)
            {
                upgradeScaffolding.SetActive(true);
            }
        }

        // One transport request per build resource for the amount not yet delivered. Example: 10
        // wood needed and 3 recorded requests 7; debug mode requests 1.
        if(!loaded && Unfinished)
        {
            int missingResourceAmount = 0;
            foreach (GameResource gs in BuildingType.buildResources)
            {
                var buildUpAmount = !buildUpResources.ContainsKey(gs.ResourceType.entityType) ? 0 : (int)buildUpResources[gs.ResourceType.entityType];

                missingResourceAmount = (int)gs.Amount - buildUpAmount;

                if (BuildingType.debugMode)
                {
                    missingResourceAmount = 1;
                }

                GameTransports.AddTransports("aufbau", linkedMainBuildingEntityId, 0, EntityId, gs.ResourceType.entityType, missingResourceAmount, false, SlotType.ForBuildUp);
            }
        }


        // New buildings show construction dust for 5 seconds.
        if (buildDustGo != null && !loaded)
        {
            buildDustGo.SetActive(true);
            Invoke("HideBuildDust", 5.0f);
        }
        else if (buildDustGo != null)
        {
            buildDustGo.SetActive(false);
        }
        if (buildingObjectsRoot != null)
        {
            buildingObjectsRoot.SetActive(false);
        }

        // The on-place ground resources come from SpawnOnPlaceResources, which runs only for new
        // buildings.
        SpawnOnPlaceResources();

        RefreshBuildProgressView();

        // Randomised intervals (1.5 to 3 s for lights, 0.3 to 1.5 s for smoke) spread the checks
        // of many buildings over different frames; LiveTick runs every second.
        if (CachedLightLOD != null)
        {
            InvokeRepeating("LightCheck", 1.0f, UnityEngine.Random.Range(0.5f, 1.0f) * 3);
        }

        InvokeRepeating("SmokeCheck", 1.0f, UnityEngine.Random.Range(0.1f, 0.5f) * 3);
        InvokeRepeating("LiveTick", 1.0f, 1f);
    }

    /// <summary>
    /// The first building of its type gets onPlaceResources and later ones onSecondPlaceResources;
    /// only new, not loaded, buildings drop them.
    /// </summary>
    protected virtual void SpawnOnPlaceResources()
    {
        OnPlaceResource[] resources = !GameBuildings.BuildingAlreadyBuilt(BuildingType) ? BuildingType.onPlaceResources : BuildingType.onSecondPlaceResources;

        if (!loaded && resources.Length > 0)
        {
            for (int i = 0; i < resources.Length; i++)
            {
                OnPlaceResource onPlaceRes = resources[i];

                // Resource i is dropped at overloadStoragePositions[i], so that array needs at
                // least one entry per resource.
                GroundResources.Add(onPlaceRes.resource.ResourceType.entityType, linkedMainBuildingEntityId, onPlaceRes.resource.Amount, onPlaceRes.resource.ResourceType.defaultSlotType, overloadStoragePositions[i].position, overloadStoragePositions[i].eulerAngles.y);
            }
        }
    }

    /// <summary>
    /// Compares what the building still needs or holds with the transports registered for it, and
    /// adds single-unit transports for the shortfall. It never removes surplus transports; LiveTick
    /// calls it every 60 to 70 seconds.
    /// </summary>
    private void CheckMissingTransports()
    {
        // Unfinished: compares build resources not yet delivered with the incoming transports
        // already registered.
        if (Unfinished)
        {
            for (int i = 0; i < BuildingType.buildResources.Length; i++)
            {
                var buildUpAmount = !buildUpResources.ContainsKey(BuildingType.buildResources[i].ResourceType.entityType) ? 0 : (int)buildUpResources[BuildingType.buildResources[i].ResourceType.entityType];

                int missingResourceAmount = (int)BuildingType.buildResources[i].Amount - buildUpAmount;

                if (missingResourceAmount == 0)
                {
                    continue;
                }

                // Example: 10 stone needed, 4 delivered and 3 incoming give a diff of 3, so 3
                // one-unit transports are added; a negative diff adds nothing.
                int tAmountToBe = GameTransports.GetTransportAmountByToEntityId(BuildingType.buildResources[i].ResourceType.entityType, EntityId);

                if (tAmountToBe == missingResourceAmount)
                {
                    continue;
                }

                int diff = missingResourceAmount - tAmountToBe;
                if (diff > 0)
                {
                    for (int a = 0; a < diff; a++)
                    {
                        Debug.LogWarning(diff + " missing build resource transport (" + BuildingType.buildResources[i].ResourceType.entityType + ") for building " + gameObject.name + ". Missing transports added...");
                        GameTransports.AddTransport("missing buildUp transport", linkedMainBuildingEntityId, 0, EntityId, BuildingType.buildResources[i].ResourceType.entityType, 1, false, SlotType.ForBuildUp);
                    }
                }
            }
        }
        else
        {
            // Finished: the finish-time deliveries are compared with what storage already holds.
            if (BuildingType.onBuildingFinishedTransports.Length > 0)
            {
                for (int i = 0; i < BuildingType.onBuildingFinishedTransports.Length; i++)
                {
                    int storageRes = (int)GetAmountOfStorageResource(BuildingType.onBuildingFinishedTransports[i].resource.ResourceType.entityType, BuildingType.onBuildingFinishedTransports[i].resource.ResourceType.defaultSlotType);

                    int missingOnBuildingFinishedResourceAmount = (int)BuildingType.onBuildingFinishedTransports[i].resource.Amount - storageRes;

                    if (missingOnBuildingFinishedResourceAmount == 0)
                    {
                        continue;
                    }

                    int tAmountToBe = GameTransports.GetTransportAmountByToEntityId(BuildingType.onBuildingFinishedTransports[i].resource.ResourceType.entityType, EntityId);

                    if (tAmountToBe == missingOnBuildingFinishedResourceAmount)
                    {
                        continue;
                    }

                    int diff = missingOnBuildingFinishedResourceAmount - tAmountToBe;
                    if (diff > 0)
                    {
                        for (int a = 0; a < diff; a++)
                        {
                            Debug.LogWarning(diff + " missing onBuildingFinishedTransports (" + BuildingType.onBuildingFinishedTransports[i].resource.ResourceType.entityType + ") for building " + gameObject.name + ". Missing transports added...");
                            GameTransports.AddTransport("missing transport", linkedMainBuildingEntityId, 0, EntityId, BuildingType.onBuildingFinishedTransports[i].resource.ResourceType.entityType, 1, false, BuildingType.onBuildingFinishedTransports[i].slotType);
                        }
                    }
                }
            }

            // Produced goods still in storage need outgoing transports. Example: 5 stored and 2
            // uncarried outgoing adds 3 transports from this building.
            for (int i = 0; i < BuildingType.productionResults.Length; i++)
            {
                for (int k = 0; k < BuildingType.productionResults[i].productionResources.Length; k++)
                {
                    if (BuildingType.productionResults[i].productionResources[k].entityType != EntityType.None)
                    {
                        ResourceType resType = GameResources.GetResourceTypeByEntityType(BuildingType.productionResults[i].productionResources[k].entityType);

                        int storageRes = (int)GetAmountOfStorageResource(resType.entityType, resType.defaultSlotType);
                        int tRes = GameTransports.GetUncarriedTransportAmountByFromEntityId(resType.entityType, EntityId);

                        // Positive only when more is stored than is already waiting to be carried
                        // away.
                        int missingProdResourceAmount = storageRes - tRes;

                        if (missingProdResourceAmount > 0)
                        {
                            for (int a = 0; a < missingProdResourceAmount; a++)
                            {
                                Debug.LogWarning("Missing transport for res " + resType.entityType + " in building " + gameObject.name + ". Missing transport added...");
                                GameTransports.AddTransport("missing transport", linkedMainBuildingEntityId, EntityId, 0, resType.entityType, 1, false, resType.defaultSlotType);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces this building with its next tier at the same position and rotation, using a random
    /// template. The inhabitants move out, the storage is handed over, and the old building is
    /// deleted; then the same humans move into the new building's home slots in order, and the new
    /// building is marked IsInUpgrade.
    /// </summary>
    public virtual void Upgrade()
    {
        if (BuildingType.nextUpgradeBuilding == null)
        {
            return;
        }

        Vector3 newPos = CachedTransform.position;
        Quaternion newRot = CachedTransform.rotation;

        // The new building must have at least as many home slots as this one has inhabitants,
        // since they are assigned by index below.
        Building newBuilding = GameBuildings.SpawnBuilding(BuildingType.nextUpgradeBuilding, UnityEngine.Random.Range(0, BuildingType.nextUpgradeBuilding.templates.Length), newPos, newRot, 0, linkedMainBuildingEntityId, false);


        InputController.SelectedEntities.Clear();
        InputController.SelectedEntities.Add(newBuilding);
        WorldEventHandler.SelectedBuilding.Set(newBuilding);

        if (newBuilding.upgradeScaffolding != null)
        {
            newBuilding.upgradeScaffolding.SetActive(true);
        }

        // The ids are collected before Delete, because deleting this building releases its home
        // slots.
        List<int> humanId = new List<int>();

        for (int i = 0; i < inhabitants.Length; i++)
        {
            if (inhabitants[i].IsEmpty)
            {
                continue;
            }

            humanId.Add(inhabitants[i].humanId);

            ((Human)GameManager.Entities[inhabitants[i].humanId]).MoveOut();
        }

        // UpgradeInfos runs before Delete so the storage is copied while it is still populated.
        UpgradeInfos(newBuilding, this);

        Delete();

        // GetHomeBuilding lets each human pick up the new home after the slot has been set.
        for (int i = 0; i < humanId.Count; i++)
        {
            newBuilding.inhabitants[i].humanId = humanId[i];
            ((Human)GameManager.Entities[humanId[i]]).GetHomeBuilding();
        }

        // Storage buildings rebuild the stacks of the handed-over slots at the new building's slot
        // positions.
        if (BuildingType.isStorage)
        {
            for (int i = 0; i < newBuilding.storage.Count; i++)
            {
                newBuilding.SetupResourceItems(newBuilding.storage[i]);
            }
        }

        // Set last; it keeps build-up slots apart from normal storage until the new tier finishes.
        newBuilding.IsInUpgrade = true;
    }

    // called when building is upgrading
    public virtual void UpgradeInfos(Building newBuilding, Building oldBuilding)
    {
        // Storage buildings add the old slot objects themselves to the new building's list, so
        // both lists point at the same StorageSlot instances.
        if (oldBuilding.BuildingType.isStorage)
        {
            for (int i = 0; i < oldBuilding.storage.Count; i++)
            {
                newBuilding.storage.Add(oldBuilding.storage[i]);
            }
        }
    }

    /// <summary>
    /// Shows a question-mark icon while an employee reports an empty work area, and returns it to
    /// the pool once none does.
    /// </summary>
    protected virtual void CheckIssueIcon()
    {
        if (issueIcon == null && WorkAreaEmpty())
        {
            issueIcon = PoolManager.Pools["Icons"].Spawn("questionmark", CachedTransform.position + CachedTransform.up * 3f, Quaternion.Euler(new Vector3(-90, 0, 0)), CachedTransform);
            issueIcon.localScale = Vector3.one;
        }
        else if (issueIcon != null && !WorkAreaEmpty())
        {
            PoolManager.Pools["Icons"].Despawn(issueIcon);
            issueIcon = null;
        }
    }

    /// <summary>
    /// Runs every second from OnPlaced until OnDespawned cancels it. Each call updates the status
    /// icons, the upgrade arrow and the tenants icon, reconciles transports from time to time,
    /// advances fire damage and effects, and clears stale occupation positions.
    /// </summary>
    protected virtual void LiveTick()
    {
        // check issue icon
        CheckIssueIcon();

        // check icon
        if (!IsDestroyed && IsOutOfService && outOfServiceIcon == null && freeJobIcon == null)
        {
            outOfServiceIcon = PoolManager.Pools["Icons"].Spawn("buildingstop", CachedTransform.position + CachedTransform.up * 3f, Quaternion.Euler(new Vector3(-90, 0, 0)), CachedTransform);
            outOfServiceIcon.localScale = Vector3.one;
        }
        else if (!IsOutOfService && outOfServiceIcon != null && freeJobIcon == null)
        {
            PoolManager.Pools["Icons"].Despawn(outOfServiceIcon);
            outOfServiceIcon = null;
        }

        if (!Unfinished)
        {
            // The free-job icon reuses the buildingstop sprite and is only spawned when no
            // out-of-service icon is present, so the two never stack.
            if (!IsDestroyed && freeJobIcon == null && outOfServiceIcon == null && HasNoAssignedJobSlot())
            {
                freeJobIcon = PoolManager.Pools["Icons"].Spawn("buildingstop", CachedTransform);
                freeJobIcon.localPosition = new Vector3(0, 3, 0);
                freeJobIcon.rotation = Quaternion.Euler(new Vector3(-90f, 0f, 0f));
                freeJobIcon.localScale = Vector3.one;
            }
            else if (freeJobIcon != null && !HasNoAssignedJobSlot())
            {
                PoolManager.Pools["Icons"].Despawn(freeJobIcon);
                freeJobIcon = null;
            }


            // upgrade
            if (upgradeArrow != null)
            {
                // CanUpgrade may run twice per tick here, and each evaluation can post its
                // cooldown-guarded message.
                if (BuildingType.isResidentialBuilding && CanUpgrade && !upgradeArrow.activeInHierarchy)
                {
                    upgradeArrow.SetActive(true);
                }
                else if (!CanUpgrade && upgradeArrow.activeInHierarchy)
                {
                    upgradeArrow.SetActive(false);
                }

            }
        }

        if (addTenantsIcon != null)
        {
            // The tenants icon waits 15 seconds after placement, then shows while a finished, live
            // building has a free home slot.
            if (buildAtTime + 15 < GameManager.InGameTimeGone)
            {
                if ((FreeHomeSlots() > 0 && !Unfinished) && !IsDespawned && !IsDestroyed)
                {
                    if (!addTenantsIcon.activeInHierarchy)
                    {
                        addTenantsIcon.SetActive(true);
                    }
                }
                else
                {
                    if (addTenantsIcon.activeInHierarchy)
                    {
                        addTenantsIcon.SetActive(false);
                    }
                }
            }
        }

        // missing transports
        if(transportCheck + 60 + UnityEngine.Random.Range(0f,10f) < GameManager.InGameTimeGone)
        {
            // The jitter is rolled again every tick, so the check fires between 60 and 70 seconds
            // after the previous one; transportCheck starts at 0, so the first check comes soon
            // after the game passes about 70 seconds.
            CheckMissingTransports();
            transportCheck = GameManager.InGameTimeGone;
        }


        // Fire grows by 0.01 per tick, from 0.01 to the cap of 1 in about 99 ticks, and damage per
        // tick is (int)(2 × FireLevel) + 1.
        if (IsOnFire)
        {
            // Example: 100 hit points lose 1 per tick while the level is below 0.5, which takes 48
            // ticks, then 2 per tick, so without water the building falls after about 74 ticks.
            FireLevel += 0.01f;

            if (BakedOnce)
            {
                HideBaker();
            }

            // Fraction of hit points left, used as the burn blend below.
            float burnLevel = HitPoints / (float)BuildingType.hitPoints;

            int diff = BuildingType.hitPoints - HitPoints;

            // Within the first 10 lost hit points the material blends from the current season
            // towards summer; beyond that it blends from summer to the burn texture by the
            // fraction lost.
            if (BakedOnce)
            {
                // Example: 6 hit points lost gives a _valLerp of 0.6 between season and summer.
                if (diff <= 10)
                {
                    foreach (BakerLODLevel lvl in CachedBakerLODs[0].lodLevels)
                    {
                        foreach (GameWeather.BlendItem item in lvl.blendItems)
                        {
                            if (item.burnTexture != null)
                            {
                                item.InstanceMaterial.SetTexture("_MainTex", item.GetTexture(GameWeather.Instance.season));
                                item.InstanceMaterial.SetTexture("_BlendTex", item.GetExplicitTexture(GameWeather.Season.Summer));
                                item.InstanceMaterial.SetFloat("_valLerp", diff / 10f);
                            }
                        }
                    }
                }
                else
                {
                    foreach (BakerLODLevel lvl in CachedBakerLODs[0].lodLevels)
                    {
                        foreach (GameWeather.BlendItem item in lvl.blendItems)
                        {
                            if (item.burnTexture != null)
                            {
                                item.InstanceMaterial.SetTexture("_MainTex", item.GetExplicitTexture(GameWeather.Season.Summer));
                                item.InstanceMaterial.SetTexture("_BlendTex", item.GetBurnTexture());
                                item.InstanceMaterial.SetFloat("_valLerp", (1f - burnLevel));
                            }
                        }
                    }
                }
            }

            // Fire lights show only at night.
            if (GameWeather.Instance.WeatherIsNight)
            {
                for (int i = 0; i < fireLights.Length; i++)
                {
                    if (!fireLights[i].activeInHierarchy)
                    {
                        fireLights[i].SetActive(true);
                    }
                }
            }
            else
            {
                for (int i = 0; i < fireLights.Length; i++)
                {
                    if (fireLights[i].activeInHierarchy)
                    {
                        fireLights[i].SetActive(false);
                    }
                }
            }

            // Fading fire (0.2 or less) shows large smoke and zero-size flames; at 0.1 or less the
            // flame systems stop entirely.
            if (FireLevel <= 0.2f)
            {
                for (int i = 0; i < fireSmoke.Length; i++)
                {
                    if (!fireSmoke[i].isPlaying)
                    {
                        fireSmoke[i].gameObject.SetActive(true);
                        fireSmoke[i].Play();
                    }

                    var sm = fireSmoke[i].main;
                    sm.startSize = new ParticleSystem.MinMaxCurve(30f, 40f);
                }

                for (int i = 0; i < fireTop.Length; i++)
                {
                    if (fireTop[i].isPlaying)
                    {
                        var fm = fireTop[i].main;
                        fm.startSize = new ParticleSystem.MinMaxCurve(0f, 0f);
                    }
                }

                if (FireLevel <= 0.1f)
                {
                    for (int i = 0; i < fireTop.Length; i++)
                    {
                        if (fireTop[i].isPlaying)
                        {
                            fireTop[i].gameObject.SetActive(false);
                            fireTop[i].Stop();
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < fireTop.Length; i++)
                {
                    if (!fireTop[i].isPlaying)
                    {
                        fireTop[i].gameObject.SetActive(true);
                        fireTop[i].Play();
                    }

                    var fm = fireTop[i].main;
                    fm.startSize = new ParticleSystem.MinMaxCurve(30f, 40f);
                }

                for (int i = 0; i < fireSmoke.Length; i++)
                {
                    if (fireSmoke[i].isPlaying)
                    {
                        var sm = fireSmoke[i].main;
                        sm.startSize = new ParticleSystem.MinMaxCurve(0f, 0f);
                    }
                }

                // Above 0.2 the smoke systems stop and only the flames show.
                if (FireLevel > 0.2f)
                {
                    for (int i = 0; i < fireSmoke.Length; i++)
                    {
                        if (fireSmoke[i].isPlaying)
                        {
                            fireSmoke[i].gameObject.SetActive(false);
                            fireSmoke[i].Stop();
                        }
                    }
                }
            }

            // A strongly burning building (above 0.7) has a 10 percent chance each tick to ignite
            // every attackable neighbour within radius 5 that is not burning yet; SetOnFire
            // ignores unfinished ones.
            if (BuildingType.spreadFire)
            {
                if (FireLevel > 0.7f)
                {
                    if (UnityEngine.Random.value < 0.1f)
                    {
                        Collider[] colls = Physics.OverlapSphere(CachedTransform.position, 5f, (1 << 10));
                        foreach (Collider coll in colls)
                        {
                            Building ownBuilding = coll.GetComponent<Building>();

                            if (ownBuilding != null)
                            {
                                if (!ownBuilding.BuildingType.canAttacked)
                                {
                                    continue;
                                }

                                if (!ownBuilding.IsOnFire)
                                {
                                    ownBuilding.SetOnFire();
                                }
                            }
                        }
                    }
                }
            }

            // If this drops hit points to zero the building is destroyed in the same tick.
            HitPoints -= (int)(2f * FireLevel) + 1;
            if (HitPoints <= 0)
            {
                DestroyBuilding();
            }

            // Marks that the fire ran, so its clean-up happens once it is out.
            wasOnFire = true;
        }
        else if (!IsOnFire && wasOnFire)
        {
            // Reached on the first tick after the level falls to 0 or below, for example through
            // water.
            StopFire();
        }

        // CHECK OCCUPIE POSITION
        for (int i = 0; i < occupiePositions.Length; i++)
        {
            // An occupied position is released when the human on it now points at a different
            // position, and its flag is cleared when no entity is recorded.
            if (occupiePositions[i].Occupied)
            {
                // check occupying human
                if (occupiePositions[i].OccupiedByEntity != null)
                {
                    if (occupiePositions[i].OccupiedByEntity is Human)
                    {
                        // The stale human is released through ResetOccupiePosition.
                        if (((Human)occupiePositions[i].OccupiedByEntity).occupiePosition != occupiePositions[i])
                        {
                            ResetOccupiePosition(occupiePositions[i].OccupiedByEntity);
                        }
                    }
                }
                else
                {
                    // A position marked occupied without an occupant is freed here.
                    occupiePositions[i].Occupied = false;
                }
            }
        }
    }

    /// <summary>
    /// Takes the building out of the shared baked mesh so it can be drawn on its own. Burnable
    /// blend items get their instance material, so the burn tint affects only this building; the
    /// other items are handed to the weather blending instead.
    /// </summary>
    public void HideBaker()
    {
        // Returns early without a cell object or baker, or when already hidden, so repeated calls
        // from LiveTick cost little.
        if (cellObject2 == null || CachedBakerLODs == null || CachedBakerLODs.Length == 0 || cellObject2.IsHidden(CachedBakerLODs[0]))
        {
            return;
        }

        // The renderer's sharedMaterials array is a copy, so it is edited and assigned back for
        // each level.
        foreach (BakerLODLevel lvl in CachedBakerLODs[0].lodLevels)
        {
            Material[] lvlSharedMaterials = lvl.renderer.sharedMaterials;

            foreach (GameWeather.BlendItem item in lvl.blendItems)
            {
                if (item.burnTexture != null)
                {
                    lvlSharedMaterials[item.index] = item.InstanceMaterial;

                    item.InstanceMaterial.SetTexture("_MainTex", item.GetTexture(GameWeather.Instance.season));
                }
                else
                {
                    GameWeather.Instance.AddBlendItem(item);
                }
            }

            lvl.renderer.sharedMaterials = lvlSharedMaterials;
        }
        // CheckLod refreshes the LOD after the hide.
        cellObject2.Hide();
        CachedBakerLODs[0].CheckLod();
    }

    /// <summary>
    /// Puts the building back into the baked mesh and hands the non-burnable blend items back from
    /// the weather list; Repair calls it once hit points are full.
    /// </summary>
    public void ShowBaker()
    {
        if (!cellObject2.IsHidden(CachedBakerLODs[0]))
        {
            return;
        }

        // Only the items registered by HideBaker are removed here; burnable items keep the
        // materials that ResetFireTextures restored.
        foreach (BakerLODLevel lvl in CachedBakerLODs[0].lodLevels)
        {
            foreach (GameWeather.BlendItem item in lvl.blendItems)
            {
                if (item.burnTexture == null)
                {
                    GameWeather.Instance.RemoveBlendItem(item);
                }
            }
        }
        cellObject2.Show(CachedBakerLODs[0]);
        CachedBakerLODs[0].CheckLod();
    }

    public virtual void Hit(Human from, int dmg, bool withFire = false)
    {
        dmg = 5;

        // Attack messages need a hall and two free cooldowns, this building's and the attacker's,
        // both set to 180 seconds, so one attacker produces at most one message per three minutes.
        if (GetHall() != null)
        {
            if (!GameMessages.OnCooldown("attackInfo" + EntityId.ToString()))
            {
                if (!GameMessages.OnCooldown("attackInfo" + from.EntityId.ToString()))
                {
                    GameMessages.AddMessage(string.Format(I2.Loc.ScriptLocalization.Get("buildings/messages/attacked"), GetHall().cityName), this, "icon_attack");
                    GameMessages.SetCooldown("attackInfo"+EntityId.ToString(), 180f);
                    GameMessages.SetCooldown("attackInfo"+from.EntityId.ToString(), 180f);

                    // With the attack-pause setting on and an attacker not marked hired, the
                    // camera moves here and the game pauses.
                    if (GameManager.GameStarted && PlayerPrefs.GetInt("settings.gameplay.attackpause") == 1 && !from.hired)
                    {
                        CameraController.GoTo(CachedTransform.position);
                        TopOverview.Instance.SpeedPause();
                    }
                }
            }
        }

        // A building already at zero takes no more damage and does not raise crime again.
        if (HitPoints == 0)
        {
            return;
        }

        HitPoints -= dmg;

        // Each hit raises the hall's Crime by 0.1.
        if(GetHall() != null)
        {
            GetHall().Crime += 0.1f;
        }

        // A hit with fire ignites a non-burning building with a 10 percent chance.
        if (withFire && !IsOnFire && UnityEngine.Random.value <= 0.1f)
        {
            SetOnFire();
        }

        // Destruction runs before the clamp; DestroyBuilding ignores repeated calls through
        // IsDestroyed.
        if (HitPoints <= 0)
        {
            DestroyBuilding();

            HitPoints = 0;
        }
    }

    /// <summary>
    /// Counts the humans whose onFireBuilding is this building; it scans all humans, so the cost
    /// grows with population.
    /// </summary>
    public int AmountOfHumansWithOnFireBuilding()
    {
        int count = 0;
        foreach (Human h in GameCreatures.Humans)
        {
            if (h.onFireBuilding != null)
            {
                if (h.onFireBuilding == this)
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Starts a fire at level 0.01; unfinished buildings cannot burn.
    /// </summary>
    public void SetOnFire()
    {
        if (Unfinished)
        {
            return;
        }

        // Birds may not land while it burns; StopFire allows it again.
        StopBirdLanding(true);

        EnableFireParticle();

        FireLevel = 0.01f;

        DarkTonic.MasterAudio.PlaySoundResult res = MasterAudio.PlaySound3DAtTransform("burninghouse", gameObject.transform);

        // The burning sound fades from silence to its normal volume over 10 seconds.
        if (res != null)
        {
            float variationVolume = res.ActingVariation.VarAudio.volume;
            res.ActingVariation.VarAudio.volume = 0;

            res.ActingVariation.FadeToVolume(variationVolume, 10);
        }

        // The burn blend starts at the fraction of hit points already lost.
        foreach (BakerLODLevel lvl in CachedBakerLODs[0].lodLevels)
        {
            foreach (GameWeather.BlendItem item in lvl.blendItems)
            {
                if (item.burnTexture != null)
                {
                    item.InstanceMaterial.SetTexture("_MainTex", item.GetTexture(GameWeather.Instance.season));
                    item.InstanceMaterial.SetTexture("_BlendTex", item.GetTexture(GameWeather.Season.Summer));

                    item.InstanceMaterial.SetFloat("_valLerp", (1f - HitPoints / (float)BuildingType.hitPoints));
                }
            }
        }

        HideBaker();

        // NPC buildings burn without a message; others post one on a 180 second cooldown.
        if (!BuildingType.isNPCBuilding)
        {
            if (!GameMessages.OnCooldown("buildingOnFire" + EntityId.ToString()))
            {
                GameMessages.AddMessage(string.Format(I2.Loc.ScriptLocalization.Get("buildings/messages/onfire"), GetHall().cityName), this, "icon_fire");
                GameMessages.SetCooldown("buildingOnFire" + EntityId.ToString(), 180f);
            }
        }
    }

    /// <summary>
    /// Gives the burnable blend slots their original materials back on every LOD level of the first
    /// baker.
    /// </summary>
    public void ResetFireTextures()
    {
        if (CachedBakerLODs == null || CachedBakerLODs.Length == 0)
        {
            return;
        }
        foreach (BakerLODLevel lvl in CachedBakerLODs[0].lodLevels)
        {
            Material[] lvlSharedMaterials = lvl.renderer.sharedMaterials;

            foreach (GameWeather.BlendItem item in lvl.blendItems)
            {
                if (item.burnTexture != null)
                {
                    lvlSharedMaterials[item.index] = item.material;
                }
            }
            lvl.renderer.sharedMaterials = lvlSharedMaterials;
        }
    }

    /// <summary>
    /// Ends the fire effects, sound and lights, and sets FireLevel to 0; a damaged building keeps
    /// its burn blend at the fraction lost until Repair restores it.
    /// </summary>
    public void StopFire()
    {
        StopBirdLanding(false);

        StopFireParticle();
        wasOnFire = false;

        MasterAudio.FadeOutSoundGroupOfTransform(CachedTransform, "burninghouse", 2.0f);

        // Example: 70 of 100 hit points leaves a _valLerp of 0.3 on the burn texture.
        if (HitPoints != BuildingType.hitPoints)
        {
            if (CachedBakerLODs.Length > 0)
            {
                foreach (BakerLODLevel lvl in CachedBakerLODs[0].lodLevels)
                {
                    foreach (GameWeather.BlendItem item in lvl.blendItems)
                    {
                        if (item.burnTexture != null)
                        {
                            item.InstanceMaterial.SetTexture("_MainTex", item.GetExplicitTexture(GameWeather.Season.Summer));
                            item.InstanceMaterial.SetTexture("_BlendTex", item.GetBurnTexture());
                            item.InstanceMaterial.SetFloat("_valLerp", (1f - HitPoints / (float)BuildingType.hitPoints));
                        }
                    }
                }
            }
        }
        FireLevel = 0;

        DisableLight();
    }

    /// <summary>
    /// Lightning is always drawn, but only a finished building that is not already burning catches
    /// fire.
    /// </summary>
    public void HitByLightning()
    {
        LightningController.Instance.CreateLightning(CachedTransform.position);

        if (!Unfinished && !IsOnFire)
        {
            SetOnFire();
        }
    }

    /// <summary>
    /// Stops the fire systems and lights but leaves the particle objects active;
    /// DisableFireParticle deactivates them.
    /// </summary>
    private void StopFireParticle()
    {
        for (int i = 0; i < fireLights.Length; i++)
        {
            if (fireLights[i].activeInHierarchy)
            {
                fireLights[i].SetActive(false);
            }
        }

        for (int i = 0; i < fireTop.Length; i++)
        {
            fireTop[i].Stop();
        }
        for (int i = 0; i < fireSmoke.Length; i++)
        {
            fireSmoke[i].Stop();
        }
    }

    /// <summary>
    /// Deactivates the particle objects; EnableFireParticle in SetOnFire turns them back on.
    /// </summary>
    private void DisableFireParticle()
    {
        for (int i = 0; i < fireTop.Length; i++)
        {
            fireTop[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < fireSmoke.Length; i++)
        {
            fireSmoke[i].gameObject.SetActive(false);
        }
    }

    private void EnableFireParticle()
    {
        for (int i = 0; i < fireTop.Length; i++)
        {
            fireTop[i].gameObject.SetActive(true);
        }
        for (int i = 0; i < fireSmoke.Length; i++)
        {
            fireSmoke[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The argument is assigned to noLanding, so true keeps birds away; it does nothing when there
    /// is no landing controller.
    /// </summary>
    private void StopBirdLanding(bool value)
    {
        if (LandingController == null)
        {
            return;
        }

        LandingController.noLanding = value;
    }

    #region Public Methods

    /// <summary>
    /// Called by Invoke five seconds after a new placement, and again from OnDespawned.
    /// </summary>
    private void HideBuildDust()
    {
        if (buildDustGo != null)
        {
            buildDustGo.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the construction stage matching the current progress, switches on mesh cuts and
    /// explode areas by threshold, and calls OnBuildFinished at 100 percent. Build calls it after
    /// every tick, so it returns at once after the first finish.
    /// </summary>
    public void RefreshBuildProgressView()
    {
        if (finishedOnce)
        {
            return;
        }

        buildProgress = BuildProgress;

        BuildProgressView viewToShow = null;

        // Every view is switched off first, so exactly one view, or none, is left active.
        foreach (BuildProgressView view in buildProgressViews)
        {
            // Example: thresholds 0, 30 and 70 at 50 percent pick the 30 view, which assumes the
            // array is ordered by threshold; at 100 percent no view is picked.
            if (buildProgress != 100 && buildProgress >= view.showAfterPercentage)
            {
                viewToShow = view;
            }

            view.ViewGameObject.SetActive(false);

            if (view.AdditionalGameObject != null)
            {
                if (view.AdditionalGameObject.activeSelf)
                {
                    view.AdditionalGameObject.SetActive(false);
                }
            }
        }

        if (viewToShow != null)
        {
            viewToShow.ViewGameObject.SetActive(true);

            if (viewToShow.AdditionalGameObject != null)
            {
                if (!viewToShow.AdditionalGameObject.activeSelf)
                {
                    viewToShow.AdditionalGameObject.SetActive(true);
                }
            }
        }

        // Each cut switches on once; activatedOnce is reset in OnDespawned.
        if (cuts != null && cuts.Length > 0)
        {
            for (int i = 0; i < cuts.Length; i++)
            {
                if (!cuts[i].activatedOnce && buildProgress >= cuts[i].activatePercentage)
                {
                    cuts[i].On();
                }
            }

        }

        // The explode areas appear from 40 percent.
        if (buildProgress >= 40 && explodeAreasRoot != null)
        {
            explodeAreasRoot.SetActive(true);
        }

        // At full progress the finished objects appear and the finish logic runs.
        if (buildProgress == 100)
        {
            if (buildingObjectsRoot != null)
            {
                buildingObjectsRoot.SetActive(true);
            }

            if (viewToShow != null)
            {
                if (!loaded)
                {
                    viewToShow.ViewGameObject.SetActive(false);
                }
            }

            OnBuildFinished();
        }
    }

    /// <summary>
    /// Sets progress to 100, runs one Build step, drops every transport to or from this building,
    /// and then triggers the finish through the progress refresh.
    /// </summary>
    public void InstantFinishBuilding()
    {
        BuildProgress = 100;
        Build();

        RemoveOrCancelAllTransports();

        RefreshBuildProgressView();
    }

    /// <summary>
    /// Runs the work that goes with a finished building. Putting it back into service happens only
    /// before the first finish; the guarded rest runs once per placement, and the BuildUpOnce
    /// checks stop loaded buildings from repeating first-build transports and spawns.
    /// </summary>
    public virtual void OnBuildFinished()
    {
        // A loaded building that was built before keeps its saved out-of-service state.
        if (!BuildUpOnce)
        {
            IsOutOfService = false;
        }

        if (finishedOnce)
        {
            return;
        }

        finishedOnce = true;

        // GameBuildings records the type as built, which makes later placements use
        // onSecondPlaceResources.
        GameBuildings.AddBuiltBuildingsType(BuildingType);

        if (onFinishedActivateGos != null)
        {
            for (int i = 0; i < onFinishedActivateGos.Length; i++)
            {
                onFinishedActivateGos[i].gameObject.SetActive(true);
            }
        }

        // The construction priority is cleared at the finish.
        priority = 0;

        if(CachedBakerLODs != null && CachedBakerLODs.Length > 0)
        {
            CachedBakerLODs[0].enabled = true;
            CachedBakerLODs[0].CheckLod();
        }

        if (upgradeScaffolding != null)
        {
            upgradeScaffolding.SetActive(false);
        }

        // A first build clears all storage, which holds the leftover build materials; an upgrade
        // clears only the build-up slots, so the goods handed over stay.
        if (!BuildUpOnce && !IsInUpgrade && storage.Count > 0)
        {
            EmptyStorage();
        } else if(IsInUpgrade)
        {
            EmptyBuildUpStorage();
        }

        // An upgraded building is painted onto the map again.
        if (IsInUpgrade)
        {
            MapController.BrushBuilding(this);
        }

        buildUpResLeftCheck = false;

        if (cellObject2 != null)
        {
            cellObject2.Bake();
        }

        // Only the first finish requests its one-unit delivery transports, each carrying the
        // configured priority.
        if (!BuildUpOnce && BuildingType.onBuildingFinishedTransports.Length > 0)
        {
            for (int i = 0; i < BuildingType.onBuildingFinishedTransports.Length; i++)
            {
                for (int n = 0; n < BuildingType.onBuildingFinishedTransports[i].resource.Amount; n++)
                {
                    GameTransport t = GameTransports.AddTransport("onBuildingFinishedTransport", linkedMainBuildingEntityId, 0, EntityId, BuildingType.onBuildingFinishedTransports[i].resource.ResourceType.entityType, 1, false, BuildingType.onBuildingFinishedTransports[i].slotType);
                    t.priority = BuildingType.onBuildingFinishedTransports[i].priority;
                }
            }
        }

        GameTransports.ResetCanSearch();

        // Entities spawned here are tracked as pooled wrappers in connectedEntities and placed
        // right away.
        if (onPlaceSpawnObjects.Length > 0)
        {
            for (int i = 0; i < onPlaceSpawnObjects.Length; i++)
            {
                // A loaded building respawns only the entries flagged onLoadPlace.
                if (BuildUpOnce && !onPlaceSpawnObjects[i].onLoadPlace)
                {
                    continue;
                }

                Transform spawnObj = PoolManager.Pools[onPlaceSpawnObjects[i].poolName].Spawn(onPlaceSpawnObjects[i].prefab, onPlaceSpawnObjects[i].position.position, onPlaceSpawnObjects[i].position.rotation);

                GameEntity ge = spawnObj.GetComponentInChildren<GameEntity>();
                if (ge != null)
                {
                    connectedEntities.Add(ListObjectPool<OccupiedGameEntity>.Claim().Initialize(ge.EntityId, ge));

                    ge.OnPlaced();
                }
            }
        }

        SteamManager.StatsAndAchievements.AddStat(SteamStat.stat_buildings_built, 1, true);

        // From here on, later finishes count as reloads.
        BuildUpOnce = true;

        // Production effectivity starts falling 60 seconds after the finish.
        InvokeRepeating("DecreaseProductionEffectivity", 60f, 60f);

        // Cleared last, because the storage clean-up and map paint above still read it.
        IsInUpgrade = false;
    }

    /// <summary>
    /// Example: 1.0 falls to 0 after 20 minutes unless input deliveries raise it again.
    /// </summary>
    private void DecreaseProductionEffectivity()
    {
        ProductionEffectivity -= 0.05f;
    }

    // called when a good has been produced in the building

    public virtual void OnWorkCycleComplete()
    {

    }

    // if building is an producing building it will check if it could produce the resources
    public virtual bool CanProduceResource(ResourceType type)
    {
        // Same blocking checks as CanProduce but for one resource type and without messages; it
        // uses the hall cached by CanProduce.
        if (IsOutOfService)
        {
            return false;
        }

        if (IsOnFire)
        {
            return false;
        }

        if (HitPoints <= BuildingType.hitPoints * 0.5f)
        {
            return false;
        }

        // A hall maximum of exactly 1000 skips the amount comparison.
        if (productionHall.GetMaxProductionAmount(type.entityType) != 1000 && productionHall.GetResourceAmount(type.entityType) >= productionHall.GetMaxProductionAmount(type.entityType))
        {
            return false;
        }

        return true;
    }

    // can a human enter the building?
    public virtual bool HumanCanEnter(Human human)
    {
        return true;
    }

    /// <summary>
    /// Counts the human as inside, and as a worker when it holds one of the jobs; a destroyed
    /// building puts the human straight back outside.
    /// </summary>
    public virtual void HumanEnterBuilding(Human human)
    {
        if (IsDestroyed)
        {
            human.SetOutside();
            return;
        }

        // Counters that drifted below zero are floored before incrementing.
        if (humansInside < 0)
        {
            humansInside = 0;
        }

        humansInside++;

        if (IsHumanWorker(human))
        {
            if (workersInside < 0)
            {
                workersInside = 0;
            }
            workersInside++;

            if (BuildingType.onWorkerInsideSounds.Length > 0)
            {
                foreach (SoundItem item in BuildingType.onWorkerInsideSounds)
                {
                    if (!MasterAudio.IsTransformPlayingSoundGroup(item.soundFile, CachedTransform))
                    {
                        MasterAudio.PlaySound3DAtTransformAndForget(item.soundFile, CachedTransform);
                    }
                }
            }

            // For types that hand out storage only while a worker is inside, the first worker
            // entering lets the transport search run again.
            if (BuildingType.onlyGetStorageWhileWorkerIsInside)
            {
                if (workersInside == 1)
                {
                    GameTransports.ResetCanSearch();
                }
            }
        }
    }

    /// <summary>
    /// Counters are decremented without a floor; HumanEnterBuilding floors them on the next entry.
    /// The worker sounds stop when the last worker leaves.
    /// </summary>
    public void HumanLeaveBuilding(Human human)
    {
        humansInside--;

        if (IsHumanWorker(human))
        {
            workersInside--;

            if (workersInside == 0)
            {
                if (BuildingType.onWorkerInsideSounds.Length > 0)
                {
                    foreach (SoundItem item in BuildingType.onWorkerInsideSounds)
                    {
                        MasterAudio.StopSoundGroupOfTransform(CachedTransform, item.soundFile);
                    }
                }
            }
        }
    }

    public void HumanOccupieInside(Human human)
    {
        humansInsideOccupied++;
    }

    /// <summary>
    /// Never goes below zero.
    /// </summary>
    public void HumanUnOccupieInside(Human human)
    {
        if (humansInsideOccupied <= 0)
        {
            humansInsideOccupied = 0;
        }
        else
        {
            humansInsideOccupied--;
        }

    }

    /// <summary>
    /// Chimney smoke follows occupancy: emission on while humansInside is positive.
    /// </summary>
    private void SmokeCheck()
    {
        if (humansInside > 0)
        {
            foreach (ParticleSystem ps in smokeParticles)
            {
                var em = ps.emission;

                em.enabled = true;
            }
        }
        else
        {
            foreach (ParticleSystem ps in smokeParticles)
            {
                var em = ps.emission;

                em.enabled = false;
            }
        }
    }

    /// <summary>
    /// Runs only in a started game on a fully built, undamaged building with a cell object. It
    /// turns the light LOD on at night while hidden and off by day while shown.
    /// </summary>
    private void LightCheck()
    {
        if (!GameManager.GameStarted)
        {
            return;
        }

        if(cellObject2 == null)
        {
            return;
        }

        // Damaged or unfinished buildings leave their lights as they are.
        if (BuildProgress != 100 || IsDamaged)
        {
            return;
        }

        if (!cellObject2.IsHidden(CachedLightLOD) && !WorldEventHandler.WeatherIsNight.Get())
        {
            DisableLight();
        }

        if (cellObject2.IsHidden(CachedLightLOD) && WorldEventHandler.WeatherIsNight.Get())
        {
            EnableLight();
        }
    }

    /// <summary>
    /// Disables the light LOD and hides it in the cell object; SetOnFire and StopFire depend on
    /// this through StopFire.
    /// </summary>
    public void DisableLight()
    {
        if (CachedLightLOD == null)
        {
            return;
        }

        lightsOn = false;

        CachedLightLOD.enabled = false;
        CachedLightLOD.CheckLod();

        if (cellObject2 != null)
        {
            cellObject2.Hide(CachedLightLOD);
        }
    }

    /// <summary>
    /// Destroyed buildings never light up.
    /// </summary>
    public void EnableLight()
    {
        if (CachedLightLOD == null)
        {
            return;
        }

        if (IsDestroyed)
        {
            return;
        }

        lightsOn = true;

        if (!CachedLightLOD.gameObject.activeInHierarchy)
        {
            CachedLightLOD.gameObject.SetActive(true);
        }

        CachedLightLOD.enabled = true;

        CachedLightLOD.CheckLod();

        // The light LOD is shown through cellObject2, which this path does not check for null.
        cellObject2.Show(CachedLightLOD);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    // if true this Entity could be deleted by Player OnDelete
    public virtual bool CanDelete()
    {
        // Subclasses may add more conditions on top of this flag.
        if (!canDelete)
        {
            return false;
        }

        return true;
    }

    // all the actions that should be made before a delete (e.g. resource drops, removing all transports, etc.)
    public virtual void OnDelete()
    {

    }

    /// <summary>
    /// Linear scan over all buildings by full 3D distance; returns null when no TrainStation
    /// exists.
    /// </summary>
    public virtual TrainStation GetNearestTrainStation()
    {
        Building[] buildings = WorldEventHandler.Buildings.Get().ToArray();

        TrainStation closestBuilding = null;
        float closestDist = -1f;

        // The first match is always taken, and later ones only when strictly closer.
        for (int n = 0; n < buildings.Length; n++)
        {
            if (buildings[n] is TrainStation)
            {
                float curDist = Vector3.Distance(buildings[n].CachedTransform.position, CachedTransform.position);

                if (closestBuilding == null || curDist < closestDist)
                {
                    closestBuilding = (TrainStation)buildings[n];
                    closestDist = curDist;
                }
            }
        }

        return closestBuilding;
    }

    /// <summary>
    /// Same scan as GetNearestTrainStation but matching entityType; it can return this building
    /// itself, at distance 0.
    /// </summary>
    public virtual Building GetNearestBuildingByEntityId(EntityType entityType)
    {
        Building[] buildings = WorldEventHandler.Buildings.Get().ToArray();

        Building closestBuilding = null;
        float closestDist = -1f;

        for (int n = 0; n < buildings.Length; n++)
        {
            if (buildings[n].entityType == entityType)
            {
                float curDist = Vector3.Distance(buildings[n].CachedTransform.position, CachedTransform.position);

                if (closestBuilding == null || curDist < closestDist)
                {
                    closestBuilding = buildings[n];
                    closestDist = curDist;
                }
            }
        }

        return closestBuilding;
    }
    #endregion Public Methods

    /// <summary>
    /// A null resource, a zero amount or a missing type all count as having no resource.
    /// </summary>
    public virtual Vector3 GetBuildingPosition(BuildingPositionAnkor position, Human human, GameResource resource = null)
    {
        if (resource == null || resource.Amount == 0 || resource.ResourceType == null)
        {
            return GetBuildingPosition(position, human, EntityType.None, 0);
        }
        else
        {
            return GetBuildingPosition(position, human, resource.ResourceType.entityType, resource.Amount);
        }
    }

    /// <summary>
    /// Same normalisation as the position overload before choosing a slot position.
    /// </summary>
    public virtual StorageSlotPosition GetSlotPosition(BuildingPositionAnkor position, Human human, GameResource resource)
    {
        if (resource == null || resource.Amount == 0 || resource.ResourceType == null)
        {
            return GetSlotPosition(position, human, EntityType.None, 0);
        }
        else
        {
            return GetSlotPosition(position, human, resource.ResourceType.entityType, resource.Amount);
        }
    }

    /// <summary>
    /// Chooses the storage slot position a human should use to take or drop goods, working through
    /// fallbacks from exact matches to any usable spot. Finished buildings without slot positions
    /// return null, and null also means nothing suitable was found.
    /// </summary>
    public virtual StorageSlotPosition GetSlotPosition(BuildingPositionAnkor position, Human human, EntityType resourceEntity, float resourceAmount)
    {
        if (Unfinished == false && slotPositions.Length == 0)
        {
            return null;
        }

        // Taking with an active transport: consumption chests come first for consumption
        // transports, then an explicit position for the resource, then a generic position of a
        // matching slot type, then any generic position, all skipping build-up positions.
        if (position == BuildingPositionAnkor.ResourceTake)
        {
            if (human.currentTransport != null && human.currentTransport.Amount != 0)
            {
                // resource drop chest
                if (human.currentTransport != null && human.currentTransport.transportType == SlotType.ForConsumption)
                {
                    // storages with transport resource entity
                    for (int i = 0; i < slotPositions.Length; i++)
                    {
                        if (slotPositions[i].slotType == SlotType.ForConsumption)
                        {
                            // check right entitytype
                            if (slotPositions[i].explicitEntity != EntityType.None)
                            {
                                if (slotPositions[i].explicitEntity == human.currentTransport.ResourceEntityType)
                                {
                                    return slotPositions[i];
                                }
                            }
                        }
                    }

                    // storages without set entity
                    for (int i = 0; i < slotPositions.Length; i++)
                    {
                        if (slotPositions[i].slotType == SlotType.ForConsumption)
                        {
                            // check right entitytype
                            if (slotPositions[i].explicitEntity == EntityType.None)
                            {
                                return slotPositions[i];
                            }
                        }
                    }
                }

                // set
                for (int i = 0; i < slotPositions.Length; i++)
                {
                    if (slotPositions[i].slotType != SlotType.ForBuildUp)
                    {
                        // check right entitytype
                        if (slotPositions[i].explicitEntity != EntityType.None)
                        {
                            if (slotPositions[i].explicitEntity == human.currentTransport.ResourceEntityType)
                            {
                                return slotPositions[i];
                            }
                        }
                    }
                }

                for (int i = 0; i < slotPositions.Length; i++)
                {
                    if (slotPositions[i].slotType != SlotType.ForBuildUp)
                    {
                        // check right entitytype
                        if (slotPositions[i].explicitEntity == EntityType.None)
                        {
                            if (GameManager.ContainsAny(human.currentTransport.transportType, slotPositions[i].slotType))
                            {
                                return slotPositions[i];
                            }
                        }
                    }
                }

                for (int i = 0; i < slotPositions.Length; i++)
                {
                    if (slotPositions[i].slotType != SlotType.ForBuildUp)
                    {
                        // check right entitytype
                        if (slotPositions[i].explicitEntity == EntityType.None)
                        {
                            return slotPositions[i];
                        }
                    }
                }
            }
            else
            {
                // Taking without a transport: an explicit position for the type, else the position
                // of a slot that holds at least the requested amount.
                if (resourceEntity != EntityType.None && resourceAmount != 0)
                {
                    // check for explicit
                    for (int i = 0; i < slotPositions.Length; i++)
                    {
                        if (slotPositions[i].explicitEntity != EntityType.None && slotPositions[i].explicitEntity == resourceEntity && slotPositions[i].slotType != SlotType.ForBuildUp)
                        {
                            return slotPositions[i];
                        }
                    }

                    // Example: asking for 4 iron with slots of 2 and 5 picks the slot holding 5.
                    for (int i = 0; i < storage.Count; i++)
                    {
                        if (storage[i].ResourceType.entityType == resourceEntity)
                        {
                            if (storage[i].Amount >= resourceAmount)
                            {
                                return slotPositions[storage[i].PositionIndex];
                            }
                        }
                    }
                }
            }
        }
        else if (position == BuildingPositionAnkor.ResourceDrop)
        {
            // Dropping at an unfinished building picks the nearest position of the best tier:
            // explicit build-up for the carried type, then generic build-up, then any generic
            // position, then any explicit match.
            if (Unfinished)
            {
                // check for explicit

                StorageSlotPosition pos = null;
                float cDist = -1;
                float dist = 0;

                // The distance test runs before the type test, and pos stays null between tiers
                // because each tier returns as soon as it found something.
                for (int i = 0; i < slotPositions.Length; i++)
                {
                    dist = Vector3.Distance(human.CachedTransform.position, slotPositions[i].positionTransform.position);

                    if (pos == null || dist < cDist)
                    {
                        // resource matches to explicit build up entity
                        if (slotPositions[i].slotType == SlotType.ForBuildUp && slotPositions[i].explicitEntity != EntityType.None && slotPositions[i].explicitEntity == human.carryResource.ResourceType.entityType)
                        {
                            pos = slotPositions[i];
                            cDist = dist;
                        }
                    }
                }

                if (pos != null)
                {
                    return pos;
                }
                // A human's carryResource must be set on this path, since the first and last tiers
                // read its type.
                for (int i = 0; i < slotPositions.Length; i++)
                {
                    dist = Vector3.Distance(human.CachedTransform.position, slotPositions[i].positionTransform.position);

                    if (pos == null || dist < cDist)
                    {
                        // resource matches to no build up entity
                        if (slotPositions[i].slotType == SlotType.ForBuildUp && slotPositions[i].explicitEntity == EntityType.None)
                        {
                            pos = slotPositions[i];
                            cDist = dist;
                        }
                    }
                }

                if (pos != null)
                {
                    return pos;
                }

                for (int i = 0; i < slotPositions.Length; i++)
                {
                    dist = Vector3.Distance(human.CachedTransform.position, slotPositions[i].positionTransform.position);

                    if (pos == null || dist < cDist)
                    {
                        // resource matches to no build up entity
                        if (slotPositions[i].explicitEntity == EntityType.None)
                        {
                            pos = slotPositions[i];
                            cDist = dist;
                        }
                    }
                }

                if (pos != null)
                {
                    return pos;
                }

                for (int i = 0; i < slotPositions.Length; i++)
                {
                    dist = Vector3.Distance(human.CachedTransform.position, slotPositions[i].positionTransform.position);

                    if (pos == null || dist < cDist)
                    {
                        // resource matches to no build up entity
                        if (slotPositions[i].explicitEntity != EntityType.None && slotPositions[i].explicitEntity == human.carryResource.ResourceType.entityType )
                        {
                            pos = slotPositions[i];
                            cDist = dist;
                        }
                    }
                }

                // Null when no tier matched.
                return pos;
            }
            else
            {
                // normal

                // select resource drop chest when needed
                if (human.currentTransport != null && human.currentTransport.transportType == SlotType.ForConsumption)
                {
                    // check for explicit
                    for (int i = 0; i < slotPositions.Length; i++)
                    {
                        // Finished buildings: consumption transports prefer a consumption chest
                        // for the type, then any generic consumption chest.
                        if (slotPositions[i].slotType == SlotType.ForConsumption)
                        {
                            // check right entitytype
                            if (slotPositions[i].explicitEntity != EntityType.None)
                            {
                                if (slotPositions[i].explicitEntity == human.carryResource.ResourceType.entityType)
                                {
                                    return slotPositions[i];
                                }
                            }
                        }
                    }

                    // check for explicit
                    for (int i = 0; i < slotPositions.Length; i++)
                    {
                        if (slotPositions[i].slotType == SlotType.ForConsumption)
                        {
                            // check right entitytype
                            if (slotPositions[i].explicitEntity == EntityType.None)
                            {
                                return slotPositions[i];
                            }
                        }
                    }
                }

                // check for explicit
                for (int i = 0; i < slotPositions.Length; i++)
                {
                    // Then the first explicit non-build-up position for the carried type, and last
                    // the first generic non-build-up position.
                    if (slotPositions[i].explicitEntity != EntityType.None)
                    {
                        if (slotPositions[i].explicitEntity == human.carryResource.ResourceType.entityType && slotPositions[i].slotType != SlotType.ForBuildUp)
                        {
                            return slotPositions[i];
                        }
                    }
                }

                for (int i = 0; i < slotPositions.Length; i++)
                {
                    if (slotPositions[i].explicitEntity == EntityType.None)
                    {
                        if (slotPositions[i].slotType != SlotType.ForBuildUp)
                        {
                            return slotPositions[i];
                        }
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Turns a chosen slot position into the world point to walk to: the slot itself when walkable,
    /// else the nearest take or drop point for the human; other anchors go straight to the slot
    /// transform.
    /// </summary>
    public virtual Vector3 GetPositionByStorageSlotPosition(BuildingPositionAnkor position, StorageSlotPosition slotPosition, Human human)
    {
        if (position == BuildingPositionAnkor.ResourceTake)
        {
            // selected transform
            if (slotPosition.isWalkable)
            {
                return slotPosition.positionTransform.position;
            }

            // front resource take
            if (resourceTakePositions.Length > 1)
            {
                // Nearest of several points by distance from the human.
                float cDist = 0.0f;
                Transform resTrans = null;
                for (int i = 0; i < resourceTakePositions.Length; i++)
                {
                    float d = Vector3.Distance(human.CachedTransform.position, resourceTakePositions[i].position);
                    if (cDist == 0.0f || d < cDist)
                    {
                        resTrans = resourceTakePositions[i];
                        cDist = d;
                    }
                }
                return resTrans.position;
            }
            else
            {
                // With one or no points this reads index 0, so the array needs at least one entry
                // on this path.
                return resourceTakePositions[0].position;
            }
        }
        else if (position == BuildingPositionAnkor.ResourceDrop)
        {
            // selected transform
            if (slotPosition.isWalkable)
            {
                return slotPosition.positionTransform.position;
            }

            // front resource drop
            if (resourceDropPositions.Length > 1)
            {
                float cDist = 0.0f;
                Transform resTrans = null;
                for (int i = 0; i < resourceDropPositions.Length; i++)
                {
                    float d = Vector3.Distance(human.CachedTransform.position, resourceDropPositions[i].position);
                    if (cDist == 0.0f || d < cDist)
                    {
                        resTrans = resourceDropPositions[i];
                        cDist = d;
                    }
                }
                return resTrans.position;
            }
            else
            {
                return resourceDropPositions[0].position;
            }
        }
        else
        {
            return slotPosition.positionTransform.position;
        }
    }

    // returns the position information
    public virtual Vector3 GetBuildingPosition(BuildingPositionAnkor position, Human human, EntityType resourceEntity, float resourceAmount)
    {
        // Unfinished buildings skip the take and drop branches and reach the final Vector3.zero.
        if (position == BuildingPositionAnkor.ResourceTake)
        {
            // Nearest take point, or the first one, or the building position when none are set up.
            if (!Unfinished)
            {
                if (resourceTakePositions.Length > 1)
                {
                    float cDist = 0.0f;
                    Transform resTrans = null;
                    for (int i = 0; i < resourceTakePositions.Length; i++)
                    {
                        float d = Vector3.Distance(human.CachedTransform.position, resourceTakePositions[i].position);
                        if (cDist == 0.0f || d < cDist)
                        {
                            resTrans = resourceTakePositions[i];
                            cDist = d;
                        }
                    }
                    return resTrans.position;
                }
                else
                {
                    if (resourceTakePositions.Length > 0)
                    {
                        return resourceTakePositions[0].position;
                    }
                    else
                    {
                        return CachedTransform.position;
                    }
                }
            }
        }
        else if (position == BuildingPositionAnkor.ResourceDrop)
        {
            if (!Unfinished)
            {
                if (resourceDropPositions.Length > 1)
                {
                    float cDist = 0.0f;
                    Transform resTrans = null;
                    for (int i = 0; i < resourceDropPositions.Length; i++)
                    {
                        float d = Vector3.Distance(human.CachedTransform.position, resourceDropPositions[i].position);
                        if (cDist == 0.0f || d < cDist)
                        {
                            resTrans = resourceDropPositions[i];
                            cDist = d;
                        }
                    }
                    return resTrans.position;
                }
                else
                {
                    if (resourceDropPositions.Length > 0)
                    {
                        return resourceDropPositions[0].position;
                    }
                    else
                    {
                        return CachedTransform.position;
                    }
                }
            }
        }
        else if (position == BuildingPositionAnkor.WaitingArea)
        {
            // A human already inside the waiting area stays where it is; otherwise a random free
            // point is chosen.
            Vector3 waitingPosition = human.CachedTransform.position;

            if (!PointIsInArea(waitingPosition, waitingAreaSize, waitingAreaCenter))
            {
                waitingPosition = GetRandomAreaPosition(waitingAreaSize, waitingAreaCenter);
            }

            return waitingPosition;
        }
        else if (position == BuildingPositionAnkor.FrontDoor)
        {
            return doorPosition.position;
        }
        else if (position == BuildingPositionAnkor.Inside)
        {
            return innerHousePosition.position;
        }
        // Also reached for unknown anchors.
        return Vector3.zero;
    }

    /// <summary>
    /// Tries up to five random points in the rotated waiting rectangle, and returns the first one
    /// with no collider on the masked layers within 0.4; if none is free, the last point tried.
    /// </summary>
    protected Vector3 GetRandomAreaPosition(Vector2 size, Vector2 center)
    {
        Vector3 point = Vector3.zero;
        for (int i = 0; i < 5; i++)
        {
            point.y = 10f;

            Vector3 area = new Vector3(size.x, 0f, size.y);
            // The centre offset is subtracted, matching PointIsInArea and the gizmo.
            Vector3 centerPos = CachedTransform.position - new Vector3(center.x, 0f, center.y);

            point.x = UnityEngine.Random.Range(-area.x / 2, area.x / 2) + centerPos.x;
            point.z = UnityEngine.Random.Range(-area.z / 2, area.z / 2) + centerPos.z;

            // The full euler rotation of the building is applied around its position, so the
            // rectangle turns with the building.
            point = RotatePointAroundPivot(point, CachedTransform.position, CachedTransform.eulerAngles);

            if (Physics.OverlapSphere(point, 0.4f, (1 << 10 | 1 << 12 | 1 << 15 | 1 << 16 | 1 << 28)).Length == 0)
            {
                return point;
            }
        }

        // The y of 10 set before rotation stays in the result, except for any tilt the rotation
        // adds.
        return point;
    }

    /// <summary>
    /// Tests whether a point lies in the rotated rectangle by summing the areas of the four
    /// triangles the point forms with the corners; inside, the sum equals the rectangle area, and
    /// outside it is larger.
    /// </summary>
    protected bool PointIsInArea(Vector3 point, Vector2 size, Vector2 center)
    {
        Vector3 Area = new Vector3(size.x, 0f, size.y);
        // Corners come from half the size around the centre, each rotated with the building.
        Vector3 centerPos = CachedTransform.position - new Vector3(center.x, 0f, center.y);

        Vector3 p1 = RotatePointAroundPivot((Area / 2) + centerPos, CachedTransform.position, CachedTransform.eulerAngles);
        Vector3 p2 = RotatePointAroundPivot((-Area / 2) + centerPos, CachedTransform.position, CachedTransform.eulerAngles);
        Vector3 p3 = RotatePointAroundPivot(((Area / 2) + centerPos) - new Vector3(Area.x, 0f, 0f), CachedTransform.position, CachedTransform.eulerAngles);
        Vector3 p4 = RotatePointAroundPivot(((Area / 2) + centerPos) - new Vector3(0f, 0f, Area.z), CachedTransform.position, CachedTransform.eulerAngles);

        // Example: a 4 by 2 area gives a total of 8 for any interior point, and more than 8 for
        // any point outside.
        float A1 = CalculateArea(p4, point, p1);
        float A2 = CalculateArea(p1, point, p3);
        float A3 = CalculateArea(p3, point, p2);
        float A4 = CalculateArea(point, p2, p4);

        // Rounding to two decimals absorbs float error, so points on the edge count as inside.
        float roundSum = Mathf.Round((A1 + A2 + A3 + A4) * 100) / 100;
        float rectArea = size.x * size.y;

        // Heights are not zeroed, so a point far above or below the rectangle can sum above the
        // area and read as outside.
        if (roundSum > rectArea)
        {
            return false;
        }
        else
            return true;
    }

    /// <summary>
    /// Raises the outgoing transports and every linked transport to priority 5.
    /// </summary>
    public void InstantPickup()
    {
        GameTransports.SetPriorityOnOutgoingTransports(this, 5);

        // Iterates over a copy so that ids of transports that no longer exist can be removed while
        // looping.
        foreach (int i in new List<int>(connectedTransports))
        {
            GameTransport t = GameTransports.GetTransportById(i);
            if (t != null)
            {
                t.priority = 5;
            }
            else
            {
                connectedTransports.Remove(i);
            }
        }
    }

    /// <summary>
    /// Zeroes each slot first, so SetupResourceItems returns its stack object to the pool before
    /// the list is cleared.
    /// </summary>
    public void EmptyStorage()
    {
        foreach (StorageSlot sl in storage)
        {
            sl.Amount = 0;
            SetupResourceItems(sl);
        }
        storage.Clear();
    }

    /// <summary>
    /// Removes build-up slots only, working on a copy because slots are removed during the loop.
    /// </summary>
    public void EmptyBuildUpStorage()
    {
        List<StorageSlot> cache = new List<StorageSlot>(storage);
        foreach (StorageSlot sl in cache)
        {
            if (sl.slotType != SlotType.ForBuildUp)
            {
                continue;
            }

            // A build-up slot sitting on a position of another type is kept.
            if(GameUtils.ArrayUtils.IsIndex(slotPositions, sl.PositionIndex) && slotPositions[sl.PositionIndex].slotType != SlotType.ForBuildUp)
            {
                continue;
            }

            sl.Amount = 0;
            SetupResourceItems(sl);
            storage.Remove(sl);
        }
    }

    public void AddProductionEffectivity(float value)
    {
        ProductionEffectivity += value;
    }

    /// <summary>
    /// Ignores duplicates, so each transport id appears at most once.
    /// </summary>
    public void AddConnectedTransport(GameTransport transport)
    {
        if (!connectedTransports.Contains(transport.TransportId))
        {
            connectedTransports.Add(transport.TransportId);
        }
    }

    /// <summary>
    /// Wraps the amount in a new GameResource; the overload below changes that object as it stores
    /// it.
    /// </summary>
    public virtual bool AddResource(Human human, EntityType type, float amount, SlotType slotType=SlotType.ForStorage, int slotIdx = -1)
    {
        GameResource res = new GameResource(type);
        res.Amount = amount;

        return AddResource(human, res, slotType, slotIdx);
    }

    /// <summary>
    /// Clears the slots of a finished building whose type is not listed as a non-build-up resource,
    /// freeing room for work goods. SlotIsFree calls it once per finish when a type asks for it.
    /// </summary>
    protected void CheckForLeftBuildupResources()
    {

        List<StorageSlot> cache = new List<StorageSlot>();

        foreach (StorageSlot sl in storage)
        {
            // The slots are collected first because storage cannot change while it is being
            // enumerated.
            if (!BuildingType.IsNoBuildUpResource(sl.ResourceType.entityType))
            {
                cache.Add(sl);
            }
        }

        foreach(StorageSlot sl in cache)
        {
            // Reset is used here rather than SetupResourceItems, and each slot is then removed
            // from the list.
            sl.Reset();

            storage.Remove(sl);
        }

        buildUpResLeftCheck = true;
    }

    /// <summary>
    /// Stores res by filling a matching slot that is not full, opening a new slot when allowed, and
    /// recursing until res.Amount reaches zero. It returns false when no slot is left; by then part
    /// of the amount may be stored already, and res holds only what is left over.
    /// </summary>
    public bool AddResource(Human human, GameResource res, SlotType slotType=SlotType.ForStorage, int slotIdx = -1)
    {
        // Example with a stack size of 10: a slot holding 7 plus 5 incoming fills to 10, leaves 2,
        // and the recursion opens a second slot for those 2.
        StorageSlot sl = GetFreeStorageSlot(res.ResourceType.entityType, slotType, slotIdx);

        if (sl != null)
        {
            // can all resource amoung added in the storage slot?
            if (sl.Amount + res.Amount <= GetMaximumStorageSlotAmount(sl.ResourceType))
            {
                // While unfinished, every unit that fits counts towards the build-up totals.
                if (Unfinished)
                {
                    if (!buildUpResources.ContainsKey(res.ResourceType.entityType))
                    {
                        buildUpResources.Add(res.ResourceType.entityType, 0);
                    }
                    buildUpResources[res.ResourceType.entityType] += res.Amount;
                }

                // An arriving input for the current production raises effectivity once per call,
                // not per unit.
                if (BuildingType.productionResults.Length > 0)
                {
                    for (int i = 0; i < BuildingType.productionResults[productionIdx].productionResources.Length; i++)
                    {
                        if (res.ResourceType.entityType == BuildingType.productionResults[productionIdx].productionResources[i].entityType)
                        {
                            AddProductionEffectivity(BuildingType.productionEffectivity);
                            break;
                        }
                    }

                }


                sl.Amount += res.Amount;

                // The whole resource fitted, so the caller's object is set to zero.
                res.Amount -= res.Amount;

                // cResScale compares stored with required amounts over the finish transports and
                // consumption goods. Example: 5 of 10 food gives 0.5, and with nothing required it
                // is 1.
                float reqResAmount = 0;
                float reqStoAmount = 0;

                for (int i = 0; i < BuildingType.onBuildingFinishedTransports.Length; i++)
                {
                    reqResAmount += BuildingType.onBuildingFinishedTransports[i].resource.Amount;
                    reqStoAmount += GetAmountOfStorageResource(BuildingType.onBuildingFinishedTransports[i].resource.ResourceType.entityType, BuildingType.onBuildingFinishedTransports[i].slotType);
                }

                for (int i = 0; i < BuildingType.consumptionGoods.Length; i++)
                {
                    reqResAmount += BuildingType.consumptionGoods[i].resource.Amount;
                    reqStoAmount += GetAmountOfStorageResource(BuildingType.consumptionGoods[i].resource.ResourceType.entityType, SlotType.ForConsumption);
                }

                if (reqResAmount != 0)
                {
                    cResScale = reqStoAmount / reqResAmount;
                }
                else
                {
                    cResScale = 1f;
                }

                // StorageScale keeps the best ratio, and the stored and required sums carry over
                // from one production result to the next.
                float prodResAmount = 0;
                float prodStoAmount = 0;
                StorageScale = 0f;

                for (int i = 0; i < BuildingType.productionResults.Length; i++)
                {
                    for (int k = 0; k < BuildingType.productionResults[i].productionResources.Length; k++)
                    {
                        prodResAmount += BuildingType.productionResults[i].productionResources[k].amount;
                        prodStoAmount += GetAmountOfStorageResource(BuildingType.productionResults[i].productionResources[k].entityType, (SlotType)GameManager.SlotTypeHighestBitMask);
                    }

                    float scale = prodStoAmount / prodResAmount;
                    if (scale > StorageScale)
                    {
                        StorageScale = scale;
                    }
                }
            }
            else // if not full do it again
            {
                // add resource that fits
                float oldAmount = GetMaximumStorageSlotAmount(sl.ResourceType) - sl.Amount;
                // The slot is filled to its maximum and only the part that fitted is taken from
                // res.
                sl.Amount = GetMaximumStorageSlotAmount(sl.ResourceType);

                // remove fitting resource amount
                res.Amount -= oldAmount;
            }

            // The visible stack is updated for every partial fill.
            SetupResourceItems(sl);

            // resource fully added
            if (res.Amount == 0)
            {
                // A Colt or Winchester stored in a storage building notifies every human of the
                // town.
                if (BuildingType.isStorage)
                {
                    if (res.ResourceType.entityType == EntityType.Colt || res.ResourceType.entityType == EntityType.Winchester)
                    {
                        List<Human> h = GameCreatures.gc.HumansByTownId(linkedMainBuildingEntityId, true);

                        for (int i = 0; i < h.Count; i++)
                        {
                            h[i].ResourceProducedNotice(res.ResourceType.entityType);
                        }
                    }
                }
                return true;
            }
            else // if not full do it again
            {
                // Any remainder goes through another round, which finds or opens another slot.
                return AddResource(human, res, slotType, slotIdx);
            }
        }
        else if (sl == null && SlotIsFree())
        {
            // Storage buildings file the resource under its default slot type; others use the slot
            // type asked for.
            if (!BuildingType.isStorage)
            {
                sl = new StorageSlot(res.ResourceType.entityType, slotType);
            }
            else
            {
                sl = new StorageSlot(res.ResourceType.entityType, res.ResourceType.defaultSlotType);
            }

            storage.Add(sl);

            // An explicit slot index is used as given; otherwise GetSlotPositionIndex chooses one,
            // which can also be an index past the end of slotPositions.
            sl.PositionIndex = slotIdx == -1 ? GetSlotPositionIndex(human, sl) : slotIdx;
            return AddResource(human, res, slotType, slotIdx);
        }

        return false;
    }

    public void AddLocalStorageFullMsg()
    {

    }

    /// <summary>
    /// Chooses the slot position index for a new storage slot: the nearest explicit match for the
    /// human while unfinished, then the first explicit match with a fitting type, then any explicit
    /// match, then the first generic position with a fitting type that is not in use.
    /// </summary>
    private int GetSlotPositionIndex(Human human, StorageSlot sl)
    {
        // While unfinished, the nearest explicit position for the type is preferred when a human
        // is given.
        if (Unfinished && human != null)
        {
            float cDist = 0f;
            StorageSlotPosition closestPos = null;
            for (int i = 0; i < slotPositions.Length; i++)
            {
                if (slotPositions[i].slotType == SlotType.ForBuildUp && Unfinished == false)
                {
                    continue;
                }
                else
                {
                    if (slotPositions[i].explicitEntity != EntityType.None && slotPositions[i].explicitEntity == sl.ResourceType.entityType && GameManager.ContainsAny(sl.slotType, slotPositions[i].slotType))
                    {
                        float d = Vector3.Distance(human.CachedTransform.position, slotPositions[i].positionTransform.position);

                        if (closestPos == null || d < cDist)
                        {
                            closestPos = slotPositions[i];
                            cDist = d;
                        }
                    }
                }
            }

            if (closestPos != null)
            {
                return Array.IndexOf(slotPositions, closestPos);
            }
        }

        // Explicit positions are returned without an in-use check, so several slots can share one.
        for (int i = 0; i < slotPositions.Length; i++)
        {
            if (slotPositions[i].slotType == SlotType.ForBuildUp && Unfinished == false)
            {
                continue;
            }
            else
            {
                if (slotPositions[i].explicitEntity != EntityType.None && slotPositions[i].explicitEntity == sl.ResourceType.entityType && GameManager.ContainsAny(sl.slotType, slotPositions[i].slotType))
                {
                    return Array.IndexOf(slotPositions, slotPositions[i]);
                }
            }
        }

        for (int i = 0; i < slotPositions.Length; i++)
        {
            if (slotPositions[i].slotType == SlotType.ForBuildUp && Unfinished == false)
            {
                continue;
            }
            else
            {
                if (slotPositions[i].explicitEntity != EntityType.None && slotPositions[i].explicitEntity == sl.ResourceType.entityType)
                {
                    return Array.IndexOf(slotPositions, slotPositions[i]);
                }
            }
        }

        // idx moves along with i, so each skipped or unfitting position still advances the index.
        int idx = 0;
        for (int i = 0; i < slotPositions.Length; i++)
        {
            if (slotPositions[i].slotType == SlotType.ForBuildUp && Unfinished == false)
            {
                idx++;
                continue;
            }

            if (slotPositions[i].explicitEntity == EntityType.None)
            {
                // Slot type 0 fits any resource; a position already used by a slot is passed over.
                if ((slotPositions[i].slotType == 0 || GameManager.ContainsAny(sl.slotType, slotPositions[i].slotType)) && (i <= slotPositions.Length - 1 && !StorageIndexInUse(idx)))
                {
                    break;
                }
            }

            idx++;
        }

        // Example: 3 positions, all in use, give 3; SetupResourceItems ignores that index and
        // DestroyBuilding logs it.
        return idx;
    }

    protected int GetAmountOfStorageSlotsByEntityType(EntityType type)
    {
        int count = 0;
        for (int i = 0; i < storage.Count; i++)
        {
            if (storage[i].ResourceType.entityType == type)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// A slot counts as full only at exactly the maximum for its type.
    /// </summary>
    protected int GetAmountOfFullStorageSlotsByEntityType(EntityType type)
    {
        int count = 0;
        for (int i = 0; i < storage.Count; i++)
        {
            if (storage[i].ResourceType.entityType == type)
            {
                if (storage[i].Amount == GetMaximumStorageSlotAmount(storage[i].ResourceType))
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Linear search through the slots for a PositionIndex.
    /// </summary>
    private bool StorageIndexInUse(int idx)
    {
        for (int i = 0; i < storage.Count; i++)
        {
            if (storage[i].PositionIndex == idx)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes at most one unoccupied transport, outgoing when from is true and incoming otherwise,
    /// whose type, overlapping slot type and exact amount match.
    /// </summary>
    public void RemoveTransportFromBuilding(EntityType type, float amount, SlotType slotType, bool from = true)
    {
        for (int i = 0; i < GameTransports.TransportList.Count; i++)
        {
            if (GameTransports.TransportList[i].Occupied == false)
            {
                if (from)
                {
                    if (GameTransports.TransportList[i].FromId == EntityId)
                    {
                        if (!GameManager.ContainsAny(GameTransports.TransportList[i].transportType, slotType))
                        {
                            continue;
                        }

                        // Amounts must match exactly. Example: a request to remove 5 planks leaves
                        // transports of 1 plank untouched.
                        if (GameTransports.TransportList[i].ResourceEntityType == type && GameTransports.TransportList[i].Amount == amount)
                        {
                            GameTransports.RemoveTransportById(GameTransports.TransportList[i].TransportId);
                            break;
                        }
                    }
                }
                else
                {
                    if (GameTransports.TransportList[i].ToEntityId == EntityId)
                    {
                        if (!GameManager.ContainsAny(GameTransports.TransportList[i].transportType, slotType))
                        {
                            continue;
                        }

                        if (GameTransports.TransportList[i].ResourceEntityType == type && GameTransports.TransportList[i].Amount == amount)
                        {
                            GameTransports.RemoveTransportById(GameTransports.TransportList[i].TransportId);
                            break;
                        }
                    }
                }
            }
        }
    }

    // if a delivery is canceled we might have an empty slot somewhere
    // if there is no transport departing / heading for this empty slot, we need to remove the slot
    // or else we have at least one free slot that will make the whole building system break down
    public void CheckForEmptyStorageSlots()
    {

        // Empty slots are collected into the reused buffer first, then removed from the list.
        tmpSlots.Clear();
        foreach (StorageSlot sl in storage)
        {
            if (sl.Amount <= 0)
            {
                tmpSlots.Add(sl);
            }
        }

        foreach (StorageSlot sl in tmpSlots)
        {
            storage.Remove(sl);
        }
    }

    /// <summary>
    /// Takes up to amount of a type, starting at the newest matching slot and moving on to older
    /// ones, and returns what could not be taken, 0 when everything was taken. Empty slots are
    /// cleared out first.
    /// </summary>
    public float TakeResource(EntityType type, float amount, SlotType slotType, int slotIdx = -1, bool isBuilder = false)
    {
        CheckForEmptyStorageSlots();

        // With slotIdx set, the slot at that position is used whatever type it holds.
        StorageSlot sl = GetExistingStorageSlot(type, slotType, slotIdx, isBuilder);

        if (sl != null)
        {
            // Only a strictly larger slot keeps its remainder; taking exactly its amount empties
            // and removes it.
            if (sl.Amount - amount > 0)
            {
                sl.Amount -= amount;
                amount = 0;
                SetupResourceItems(sl);
            }
            else
            {
                // Example: slots of 3 and then 4, taking 5: the newer 4 is emptied and removed,
                // and the recursion takes the last 1 from the 3.
                float remainingAmount = amount - sl.Amount;
                sl.Amount = 0;
                SetupResourceItems(sl);
                storage.Remove(sl);
                amount = remainingAmount;
            }

            if (amount <= 0)
            {
                return 0;
            }
            else
            {
                // The recursion passes slotIdx again but not isBuilder, so it runs with the
                // default false.
                return TakeResource(type, amount, slotType, slotIdx);
            }
        }

        // Returns the full amount when no matching slot exists.
        return amount;
    }

    /// <summary>
    /// A per-type override in storageSlotMaximum wins; otherwise the type's StackAmount applies.
    /// </summary>
    public float GetMaximumStorageSlotAmount(ResourceType resType)
    {
        float max = resType.StackAmount;
        if (BuildingType.storageSlotMaximum.Length == 0)
        {
            return max;
        }
        else
        {
            for (int i = 0; i < BuildingType.storageSlotMaximum.Length; i++)
            {
                if (BuildingType.storageSlotMaximum[i].ResourceType == resType)
                {
                    return BuildingType.storageSlotMaximum[i].Amount;
                }
            }
        }

        return max;
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Finds a slot with room for a type: with slotIdx only the slot on that position, otherwise a
    /// slot of that type that is not full. In storage buildings the slot type does not need to
    /// match, except during an upgrade, where the position's type must match.
    /// </summary>
    private StorageSlot GetFreeStorageSlot(EntityType type, SlotType slotType, int slotIdx)
    {
        foreach (StorageSlot sl in storage)
        {
            if (slotIdx != -1)
            {
                if (sl.PositionIndex == slotIdx && sl.Amount < GetMaximumStorageSlotAmount(sl.ResourceType))
                {
                    return sl;
                }
                continue;
            }

            if (slotIdx == -1)
            {
                // main storage or work storage with matching slot type
                if ((BuildingType.isStorage && (!IsInUpgrade || (IsInUpgrade && GameUtils.ArrayUtils.IsIndex(slotPositions, sl.PositionIndex) && slotPositions[sl.PositionIndex].slotType == slotType))) || sl.slotType == slotType)
                {
                    // explicit match
                    if (sl.ResourceType.entityType == type)
                    {
                        // in case the cache is not in sync try to find the correct one
                        if (sl.Amount < GetMaximumStorageSlotAmount(sl.ResourceType))
                        {
                            return sl;
                        }
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Searches from the newest slot backwards. With slotIdx set it returns the slot on that
    /// position at once, without checking type or amount. During an upgrade, build-up positions are
    /// left out unless the caller is a builder.
    /// </summary>
    private StorageSlot GetExistingStorageSlot(EntityType type, SlotType slotType, int slotIdx, bool isBuilder = false)
    {
        List<StorageSlot> reversedStorage = new List<StorageSlot>(storage);
        reversedStorage.Reverse();

        foreach (StorageSlot sl in reversedStorage)
        {
            if (slotIdx != -1 && sl.PositionIndex == slotIdx)
            {
                return sl;
            }
            else if (slotIdx == -1)
            {
                if (sl.ResourceType.entityType == type && GameManager.ContainsAny(sl.slotType, slotType))
                {
                    if (sl.Amount > 0)
                    {
                        if (!IsInUpgrade || (IsInUpgrade && isBuilder) || (IsInUpgrade && GameUtils.ArrayUtils.IsIndex(slotPositions, sl.PositionIndex) && slotPositions[sl.PositionIndex].slotType != SlotType.ForBuildUp))
                        {
                            return sl;
                        }
                    }
                }
            }
        }
        
        return null;
    }

    /// <summary>
    /// Newest slot, or null when storage is empty; Build takes its type to consume from.
    /// </summary>
    private StorageSlot GetNextStorageSlot()
    {
        List<StorageSlot> reversedStorage = new List<StorageSlot>(storage);
        reversedStorage.Reverse();

        if (reversedStorage.Count > 0)
        {
            return reversedStorage[0];
        }
        return null;
    }

    /// <summary>
    /// Null when no slot uses that index.
    /// </summary>
    public StorageSlot GetStorageSlotByIndex(int idx)
    {
        foreach (StorageSlot sl in storage)
        {
            if (sl.PositionIndex == idx)
            {
                return sl;
            }
        }
        return null;
    }

    /// <summary>
    /// Whether a new slot may be opened: an unfinished building is capped at buildStorageSlots,
    /// except while upgrading, and a finished one at workStorageSlots.
    /// </summary>
    private bool SlotIsFree()
    {
        // Example: with 2 build slots and 2 slots in use, no third slot opens; during an upgrade
        // this cap does not apply.
        if (Unfinished && !IsInUpgrade && storage.Count == buildStorageSlots)
        {
            Debug.LogWarning("Building " + gameObject.name + " has not enough free storage slots");
            return false;
        }
        // The caps compare with equality, so a list that is already over the cap still counts as
        // free here.
        if (!Unfinished && storage.Count == workStorageSlots)
        {
            Debug.LogWarning("Building " + gameObject.name + " has not enough free work storage slots");
            // When a finished building runs out of work slots, slots holding leftover build-up
            // resources are cleared to make room for later deliveries: once after it is finished,
            // and only for types that ask for the check.
            if (BuildingType.buildUpResLeftCheck && !buildUpResLeftCheck)
            {
                CheckForLeftBuildupResources();
            }
            return false;
        }

        return true;
    }

    // adds or removes the resource representations in the buildings
    public void SetupResourceItems(StorageSlot slot)
    {
        // Creates, updates or returns the stack object that shows a slot at its position. Slots
        // without positions, with an index past the array, or at positions that do not show
        // storage have nothing to draw.
        if (slotPositions.Length == 0)
        {
            return;
        }

        int idx = slot.PositionIndex;

        if (idx > slotPositions.Length - 1)
        {
            return;
        }

        StorageSlotPosition pos = slotPositions[idx];

        if (!pos.showStorage)
        {
            return;
        }

        Transform transform = pos.positionTransform;

        // The stack prefab is picked once, when the stack is created, from the position's stack
        // type for the building's state at that moment.
        if (slot.stackBaker == null)
        {
            GameObject stGo = null;
            if (Unfinished)
            {
                stGo = (pos.stackTypeUnfinished == SlotPositionStackType.StorageStack) ? ((ResourceTemplate)slot.ResourceType.Template).combinedStorageStackPrefab : ((ResourceTemplate)slot.ResourceType.Template).combinedWorkStackPrefab;
            }
            else
            {
                stGo = (pos.stackTypeFinished == SlotPositionStackType.StorageStack) ? ((ResourceTemplate)slot.ResourceType.Template).combinedStorageStackPrefab : ((ResourceTemplate)slot.ResourceType.Template).combinedWorkStackPrefab;
            }

            slot.stackBaker = PoolManager.Pools["ResourceStacks"].Spawn(stGo).GetComponent<ResourceStackBaker>();
            slot.stackBaker.CachedTransform.position = transform.position;
            // The stack is turned around the vertical axis by the position's yaw.
            slot.stackBaker.CachedTransform.RotateAround(transform.position, Vector3.up, transform.eulerAngles.y);
            // Stacks in storage buildings keep their collider disabled.
            if (!BuildingType.isStorage)
            {
                slot.stackBaker.CachedCollider.enabled = true;
            }
        }

        // An empty slot returns its stack to the pool; the next call with an amount spawns a new
        // one.
        if (slot.Amount <= 0)
        {
            PoolManager.Pools["ResourceStacks"].Despawn(slot.stackBaker.CachedTransform);
            slot.stackBaker = null;
        }
        else
        {
            slot.stackBaker.Set((int)slot.Amount);
            slot.stackBaker.id = EntityId;

            // The cut is switched off when the position sets no threshold (-1) or the amount is
            // below it.
            if (pos.addCutIfAmount == -1 || (int)(slot.Amount) < pos.addCutIfAmount)
            {
                slot.stackBaker.cut.Off();
            }
        }
    }

    public bool ResourceIsAvailable(GameResource res, SlotType slotType, bool ignoreTransports)
    {
        return ResourceIsAvailable(res.ResourceType.entityType, res.Amount, slotType, ignoreTransports);
    }

    /// <summary>
    /// Needs a positive available amount at least as large as the request.
    /// </summary>
    public bool ResourceIsAvailable(EntityType type, float amount, SlotType slotType, bool ignoreTransports = false)
    {
        float availability = ResourceAmountIsAvailable(type, slotType, ignoreTransports);
        if (availability <= 0)
        {
            return false;
        }
        if (availability < amount)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Sums the stored amount of the type across slots, skipping build-up positions during an
    /// upgrade. Unless told otherwise, it then subtracts outgoing transports of that type that are
    /// not yet being carried.
    /// </summary>
    public float ResourceAmountIsAvailable(EntityType type, SlotType slotType, bool ignoreTransports = false)
    {
        float resourceAvailability = 0;
        foreach (StorageSlot sl in storage)
        {
            if (IsInUpgrade && GameUtils.ArrayUtils.IsIndex(slotPositions, sl.PositionIndex) && slotPositions[sl.PositionIndex].slotType == SlotType.ForBuildUp)
            {
                continue;
            }

            if (sl.ResourceType.entityType == type)
            {
                resourceAvailability += sl.Amount;
            }
        }

        // Nothing stored returns 0 before the transport list is read.
        if (resourceAvailability <= 0)
        {
            return 0;
        }

        // Example: 10 stored and two outgoing transports of 3, one already in a human's hands,
        // gives 7.
        if (!ignoreTransports)
        {
            List<GameTransport> transports = GameTransports.GetTransportsByFromEntityId(EntityId);

            for (int i = 0; i < transports.Count; i++)
            {
                GameTransport transport = transports[i];

                // don't calc already carried off transports
                if (transport.Occupied && transport.OccupiedBy != null && ((Human)transport.OccupiedBy).IsCarryGoods())
                {
                    continue;
                }

                if (transport.ResourceEntityType == type)
                {
                    resourceAvailability -= transport.Amount;
                }
            }
        }

        return resourceAvailability;
    }

    // calculates how much of the resource is available in storage
    public float GetAmountOfStorageResource(EntityType type, SlotType slotType)
    {
        // Counts only slots whose slot type overlaps the requested one.
        float resourceCount = 0;
        foreach (StorageSlot sl in storage)
        {
            if (sl.ResourceType.entityType == type)
            {
                if (GameManager.ContainsAny(sl.slotType, slotType))
                {
                    resourceCount += sl.Amount;
                }
            }
        }
        return resourceCount;
    }

    /// <summary>
    /// Sums the room left in existing matching slots. Example: slots of 7 and 10 with a maximum of
    /// 10 give 3.
    /// </summary>
    public float GetFreeStorageOfResource(EntityType type, SlotType slotType)
    {
        float freeSlotsAmount = 0;

        foreach (StorageSlot sl in storage)
        {
            if (sl.ResourceType.entityType == type)
            {
                if (GameManager.ContainsAny(sl.slotType, slotType))
                {
                    if (sl.Amount < GetMaximumStorageSlotAmount(sl.ResourceType))
                    {
                        freeSlotsAmount += (GetMaximumStorageSlotAmount(sl.ResourceType) - sl.Amount);
                    }
                }
            }
        }
        return freeSlotsAmount;
    }

    /// <summary>
    /// True when SpaceAmountForResource is at least amount.
    /// </summary>
    public virtual bool SpaceForResource(EntityType type, int amount, SlotType slotType)
    {
        float spaceAmount = SpaceAmountForResource(type, slotType);
        if (spaceAmount >= amount)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Room left in existing slots minus what is already on the way here; never below 0.
    /// </summary>
    public virtual float FreeSpaceAmountForExistingStorageSlots(EntityType type, SlotType slotType)
    {
        var freeStorageAmount = GetFreeStorageOfResource(type, slotType);
        // check if already carried to this building transports are include:
        List<GameTransport> transports = GameTransports.GetTransportsByToEntityId(EntityId);

        foreach (GameTransport tr in transports)
        {
            if (tr.ResourceEntityType == type)
            {
                freeStorageAmount -= tr.Amount;
            }
        }

        // can have -1 when transport is in progress
        if (freeStorageAmount < 0)
        {
            // Clamped because incoming transports can exceed the room left in the slots.
            freeStorageAmount = 0;
        }

        return freeStorageAmount;
    }

    /// <summary>
    /// Estimates how much of a type still fits: room in existing slots after incoming transports,
    /// plus whole free slots, minus the slots that incoming goods of other types will need.
    /// </summary>
    public virtual float SpaceAmountForResource(EntityType type, SlotType slotType)
    {
        float freeStorageAmount = FreeSpaceAmountForExistingStorageSlots(type, slotType);
        transportStorage.Clear();

        // Incoming amounts are summed per resource type from toEntityTransports.
        foreach (GameTransport tr in toEntityTransports)
        {
            if (transportStorage.ContainsKey(tr.ResourceEntityType))
            {
                transportStorage[tr.ResourceEntityType] += tr.Amount;
            }
            else
            {
                transportStorage.Add(tr.ResourceEntityType, tr.Amount);
            }
        }

        // A type whose incoming amount exceeds the room in its slots reserves ceil(incoming / max)
        // free slots.
        int fullUpCount = 0;
        foreach (KeyValuePair<EntityType, int> tStorage in transportStorage)
        {
            float freeStorage = GetFreeStorageOfResource(tStorage.Key, slotType);
            freeStorage -= tStorage.Value;

            if (freeStorage <= 0)
            {
                // Example: 15 stone incoming, no stone slots and a maximum of 10 reserve 2 slots.
                fullUpCount += Mathf.CeilToInt(tStorage.Value / GetMaximumStorageSlotAmount(GameResources.GetResourceTypeByEntityType(tStorage.Key)));
            }
        }

        // Free slots left under the work cap.
        int freeStorageSlots = workStorageSlots - storage.Count;

        ResourceType type2 = GameResources.GetResourceTypeByEntityType(type);

        if (freeStorageSlots == 1 && transportStorage.ContainsKey(type))
        {
            freeStorageAmount += GetMaximumStorageSlotAmount(type2) - transportStorage[type];
        }

        // Example: 2 free slots with 2 reserved by incoming stone leave no extra room for wood;
        // with nothing reserved, 2 slots add 20.
        freeStorageAmount += ((freeStorageSlots - fullUpCount) * GetMaximumStorageSlotAmount(type2));

        return freeStorageAmount;
    }

    /// <summary>
    /// Null or empty input counts as not available; every entry must pass, and the loop checks all
    /// of them.
    /// </summary>
    public bool ResourceIsAvailable(GameResource[] resses, SlotType slotType, bool ignoreTransports)
    {
        if (resses == null || resses.Length == 0)
        {
            return false;
        }

        bool allAvailable = true;

        foreach (GameResource res in resses)
        {
            if (!ResourceIsAvailable(res, slotType, ignoreTransports))
            {
                allAvailable = false;
            }
        }

        return allAvailable;
    }

    /// <summary>
    /// Adds 10 hit points and returns true while the building is still damaged; once it is full
    /// again, the materials are restored and the baked mesh is shown, and it returns false.
    /// </summary>
    public bool Repair()
    {
        // Example: 85 of 100 becomes 95 and returns true; the next call reaches 100 and returns
        // false.
        HitPoints += 10;

        // While hidden from the baked mesh, the burn blend follows the new fraction lost.
        if (HiddenInBaker)
        {
            float burnLevel = 1f - (HitPoints / (float)BuildingType.hitPoints);

            foreach (BakerLODLevel lvl in CachedBakerLODs[0].lodLevels)
            {
                foreach (GameWeather.BlendItem item in lvl.blendItems)
                {
                    if (item.burnTexture != null)
                    {
                        item.InstanceMaterial.SetFloat("_valLerp", burnLevel);
                    }
                }
            }
        }

        // Only a fully repaired building leaves the damaged look.
        if (IsDamaged)
        {
            return true;
        }

        // REPAIR FIRE TEXTURES
        ResetFireTextures();

        ShowBaker();

        return false;
    }

    /// <summary>
    /// One construction tick. It needs a stored slot, or with no storage that all build-up totals
    /// are met; it returns false without progress otherwise.
    /// </summary>
    public bool Build()
    {
        StorageSlot sl = null;
        if (HasStorage)
        {
            sl = GetNextStorageSlot();
            if (sl == null)
            {
                return false;
            }
        }
        else
        {
            // Without storage the tick can only run if all build-up resources arrived exactly.
            if (BuildUpResourcesMissing)
            {
                return false;
            }
        }

        buildTicksDif++;
        buildTicksDone++;

        // Every buildTickPerResource ticks, one unit of the newest slot's type is taken from
        // build-up storage. Example: with 4, ticks 1 to 3 consume nothing and tick 4 takes one
        // unit.
        if (buildTicksDif >= BuildingType.buildTickPerResource)
        {
            if (sl != null)
            {
                // Passed as a builder, so build-up positions stay usable during an upgrade.
                TakeResource(sl.ResourceType.entityType, 1, SlotType.ForBuildUp, -1, true);
            }

            buildTicksDif -= BuildingType.buildTickPerResource;
        }

        RefreshBuildProgressView();

        // Progress visuals, and at 100 the finish, update after every successful tick.
        return true;
    }

    // called when the object needs to be unused
    public override void Despawn()
    {
        // LiveTick is left running here; OnDespawned cancels it with the other timers.
        CancelInvoke("LightCheck");
        CancelInvoke("SmokeCheck");

        // Buildings with a cell object unregister from it; others go straight back to their
        // template's pool.
        if(cellObject2 != null)
        {
            Unregister();

        } else
        {
            PoolManager.Pools[BuildingType.Template.PrefabPoolName].Despawn(RawCachedTransform);
        }
    }
    #endregion

    #region Public Methods

    // called when the object should be deleted from the stage
    public override void Delete()
    {
        // A pending destroy animation is removed before the building is returned.
        BuildingDestroyAnimation bda = CachedGameObject.GetComponent<BuildingDestroyAnimation>();

        if(bda != null)
        {
            Destroy(bda);
        }
        // Transports are cleared before despawning so none point at a reused object.
        RemoveOrCancelAllTransports();
        Despawn();
    }

    /// <summary>
    /// Ruins the building: fire and lights end, the baked mesh is left, a destroy animation and
    /// dust cloud play, and people, jobs, homes and transports are released. Stored goods drop to
    /// the ground, and Delete is scheduled for when the destroy curve ends.
    /// </summary>
    public virtual void DestroyBuilding(bool force = false)
    {
        // Repeated calls do nothing unless forced, as the load path in OnPlaced does.
        if (IsDestroyed && !force)
        {
            return;
        }

        // Set first so that hits arriving during teardown return early.
        IsDestroyed = true;

        StopFire();

        StopBirdLanding(true);

        WorldEventHandler.HideBuildingProfile.Start();

        DisableLight();

        HideBaker();

        CachedGameObject.AddComponent<BuildingDestroyAnimation>();

        MasterAudio.PlaySound3DAtVector3AndForget("demolishen", CachedTransform.position);

        // DestructionSmoke

        BoxCollider col = GetComponent<BoxCollider>();
        // The smoke cloud is spawned at height 12 and covers the box collider's scaled footprint.
        Vector3 smokeSpawnPos = CachedTransform.position + col.center;
        smokeSpawnPos.y = 12f;

        Transform smoke = PoolManager.Pools["Objects"].Spawn("BuildingDestroySmoke", smokeSpawnPos, CachedTransform.rotation);
        BuildingDestroySmoke bds = smoke.GetComponent<BuildingDestroySmoke>();
        bds.SetSmoke(new Vector3(col.size.x * CachedTransform.localScale.x, 1f, col.size.z * CachedTransform.localScale.z), 6f);

        RemoveOrCancelAllTransports();

        // Humans inside or at the front door are taken out; anyone above height 10 is lowered to
        // 10 first.
        List<Human> humansInside = GetHumansInside(true);
        for (int i = 0; i < humansInside.Count; i++)
        {
            Vector3 humansPos = humansInside[i].RawCachedTransform.position;

            if (humansPos.y > 10)
            {
                humansInside[i].RawCachedTransform.position = new Vector3(humansInside[i].RawCachedTransform.position.x, 10f, humansInside[i].RawCachedTransform.position.z);
            }

            // Prisoners are released as well, then set outside.
            humansInside[i].ReleaseFromPrison();
            humansInside[i].SetOutside();
        }


        // Inhabitants move out and employees are dismissed with the destroyed flag set.
        RemoveAllHumansFromInhabitant();
        RemoveAllHumansFromJob();

        if (freeJobIcon != null)
        {
            PoolManager.Pools["Icons"].Despawn(freeJobIcon);
            freeJobIcon = null;
        }

        if (outOfServiceIcon != null)
        {
            PoolManager.Pools["Icons"].Despawn(outOfServiceIcon);
            outOfServiceIcon = null;
        }

        for (int i = 0; i < storage.Count; i++)
        {
            // Round to avoid floating point amounts
            storage[i].Amount = Mathf.Round(storage[i].Amount);

            // Amounts are rounded first, and slots that are then empty drop nothing.
            if (storage[i].Amount <= 0)
            {
                continue;
            }

            // Goods from storage buildings are dropped without being marked for pickup.
            bool pickup = true;
            if (BuildingType.isStorage)
            {
                pickup = false;
            }

            Vector3 pos = CachedTransform.position;
            float randomRot = 0f;

            // A slot whose index is past the positions drops at the building's own position.
            if (storage[i].PositionIndex >= slotPositions.Length)
            {
                Debug.LogWarning("Slot problem in building " + ToString() + " with resource " + storage[i].ResourceType.entityType + "?");
            }
            else
            {
                pos = slotPositions[storage[i].PositionIndex].positionTransform.position;
                randomRot = slotPositions[storage[i].PositionIndex].positionTransform.eulerAngles.y;
            }

            pos.y = 10;
            GroundResources.Add(storage[i].ResourceType.entityType, linkedMainBuildingEntityId, storage[i].Amount, storage[i].ResourceType.defaultSlotType, pos, randomRot, pickup, 9);
        }

        EmptyStorage();

        // The delay equals the time of the destroy curve's last key, so Delete follows the
        // animation.
        Invoke("Delete", GameManager.Instance.buildingDestroyYCurve.keys[GameManager.Instance.buildingDestroyYCurve.keys.Length - 1].time);
    }

    /// <summary>
    /// Resets every work position.
    /// </summary>
    public virtual void ResetWorkPositions()
    {
        for (int i = 0; i < workPositions.Length; i++)
        {
            workPositions[i].Reset();
        }
    }

    /// <summary>
    /// Releases every entity on an occupation position after lifting it to height 10, using the
    /// release method of its type: Human or Horse.
    /// </summary>
    public void UnsetAllOccupiePositions()
    {
        for (int i = 0; i < occupiePositions.Length; i++)
        {
            if (occupiePositions[i].OccupiedByEntity != null)
            {
                Vector3 checkPos = occupiePositions[i].OccupiedByEntity.CachedTransform.position;

                checkPos.y = 10f;

                occupiePositions[i].OccupiedByEntity.CachedTransform.position = checkPos;

                if (occupiePositions[i].OccupiedByEntity is Human)
                {
                    ((Human)occupiePositions[i].OccupiedByEntity).UnOccupieOccupiePosition();
                }
                else if (occupiePositions[i].OccupiedByEntity is Horse)
                {
                    ((Horse)occupiePositions[i].OccupiedByEntity).UnOccupieStandPosition();
                }
            }
        }
    }

    /// <summary>
    /// Removes unclaimed transports to or from this building, and cancels claimed ones with the
    /// cancel type their situation calls for. Outgoing goods a human is already carrying are left
    /// alone.
    /// </summary>
    public void RemoveOrCancelAllTransports()
    {
        // Works on a copy because removal changes the underlying transport list.
        List<GameTransport> toBeRemoved = new List<GameTransport>(GameTransports.GetTransportsByToAndFromEntityId(EntityId));
        for (int i = 0; i < toBeRemoved.Count; i++)
        {
            if (toBeRemoved[i].ToEntityId == EntityId || toBeRemoved[i].FromId == EntityId)
            {
                // Unoccupied transports can simply be removed.
                if (!toBeRemoved[i].Occupied)
                {
                    GameTransports.RemoveTransportById(toBeRemoved[i].TransportId);
                }
                else if (toBeRemoved[i].Occupied)
                {
                    Human h = (Human)toBeRemoved[i].OccupiedBy;

                    // A human already carrying goods out of here keeps that transport.
                    if (h != null && h.HasCarryResource && toBeRemoved[i].FromId == EntityId)
                    {
                        continue;
                    }

                    // Everything else still claimed is marked canceled.
                    toBeRemoved[i].Canceled = true;

                    // An incoming carrier with goods keeps its default cancel type.
                    if(h != null && h.HasCarryResource)
                    {
                        continue;
                    }

                    // Merged transports whose own side, or whose partner's, is a pickup restore
                    // after cancel.
                    if (toBeRemoved[i].mergedTransport != null && toBeRemoved[i].isFromTransport)
                    {
                        toBeRemoved[i].CancelType = TransportCancelType.RestoreAfterCancel;
                    }
                    else if (toBeRemoved[i].mergedTransport != null && toBeRemoved[i].mergedTransport.isFromTransport)
                    {
                        toBeRemoved[i].CancelType = TransportCancelType.RestoreAfterCancel;
                    }
                    else if (toBeRemoved[i].mergedTransport == null && toBeRemoved[i].isFromTransport)
                    {
                        // An unmerged pickup is removed after cancel when either end is a
                        // Warehouse, and restored otherwise.
                        Building from = GameBuildings.ById(toBeRemoved[i].FromId);

                        if(from != null && from is Warehouse)
                        {
                            toBeRemoved[i].CancelType = TransportCancelType.RemoveAfterCancel;
                        } else
                        {
                            Building to = GameBuildings.ById(toBeRemoved[i].ToEntityId);

                            if(to != null && to is Warehouse)
                            {
                                toBeRemoved[i].CancelType = TransportCancelType.RemoveAfterCancel;
                            } 
                            else
                            {
                                toBeRemoved[i].CancelType = TransportCancelType.RestoreAfterCancel;
                            }
                        }

                    }
                    else
                    {
                        // All other claimed transports are removed after cancel.
                        toBeRemoved[i].CancelType = TransportCancelType.RemoveAfterCancel;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the building to a clean state for pool reuse: occupations, pooled wrappers, AI
    /// registration, fire, storage, construction progress, icons, timers, jobs and dedicated humans
    /// are reset. Last it leaves GameBuildings and the map before the base clean-up runs.
    /// </summary>
    protected override void OnDespawned()
    {
        IsInUpgrade = false;

        UnsetAllOccupiePositions();

        foreach(OccupiedGameEntity oge in connectedEntities)
        {
            ListObjectPool<OccupiedGameEntity>.Release(oge);
        }

        connectedEntities.Clear();

        if (behaviorTree != null)
        {
            AITickManager.RemoveTree(behaviorTree);
        }

        if (CachedBakerLODs != null && CachedBakerLODs.Length > 0)
        {
            foreach (BakerLODLevel lvl in CachedBakerLODs[0].lodLevels)
            {
                lvl.renderGO.SetActive(false);
            }
        }

        StopBirdLanding(false);

        connectedTransports.Clear();

        buildUpResLeftCheck = false;

        // The backing field is written directly so the transport search reset in the setter does
        // not run.
        outOfService = false;

        transportCheck = 0;

        // Together with buildTicksDone = 0 below, this makes the next placement start unbuilt.
        Unfinished = true;
        wasOnFire = false;
        FireLevel = 0.0f;
        ResetFireTextures();
        productionEffectivity = 0.0f;
        priority = 0;

        cResScale = 0f;
        StorageScale = 0f;

        buildUpResources.Clear();

        buildTicksDone = 0;

        BuildUpOnce = false;

        finishedOnce = false;

        freejobTime = 0f;

        workersInside = 0;
        humansInside = 0;
        humansInsideOccupied = 0;

        // Any inhabitants still assigned move out.
        RemoveAllHumansFromInhabitant();

        if (BuildingType.onWorkerInsideSounds.Length > 0)
        {
            foreach (SoundItem item in BuildingType.onWorkerInsideSounds)
            {
                MasterAudio.StopSoundGroupOfTransform(CachedTransform, item.soundFile);
            }
        }

        if (freeJobIcon != null)
        {
            PoolManager.Pools["Icons"].Despawn(freeJobIcon);
            freeJobIcon = null;
        }

        if (outOfServiceIcon != null)
        {
            PoolManager.Pools["Icons"].Despawn(outOfServiceIcon);
            outOfServiceIcon = null;
        }

        // Slot objects are reset before the list is cleared.
        for (int i = 0; i < storage.Count; i++)
        {
            storage[i].Reset();
        }
        storage.Clear();

        // Original materials go back on every LOD level; a blend index outside the materials array
        // is logged and skipped.
        if (CachedBakerLODs != null && CachedBakerLODs.Length > 0)
        {
            CachedBakerLODs[0].enabled = true;

            for (int i = 0; i < CachedBakerLODs[0].lodLevels.Length; i++)
            {
                Material[] lvlSharedMaterials = CachedBakerLODs[0].lodLevels[i].renderer.sharedMaterials;
                foreach (GameWeather.BlendItem item in CachedBakerLODs[0].lodLevels[i].blendItems)
                {
                    if (lvlSharedMaterials.Length <= item.index)
                    {
                        Debug.LogWarning("Blend Item Index Error for Building " + ToString() + " . Check blend items.");
                    }
                    else
                    {
                        lvlSharedMaterials[item.index] = item.material;
                    }
                }

                CachedBakerLODs[0].lodLevels[i].renderer.sharedMaterials = lvlSharedMaterials;
                CachedBakerLODs[0].lodLevels[i].renderer.enabled = true;
            }
        }

        if (CachedLightLOD != null)
        {
            CachedLightLOD.enabled = false;
        }

        // Every repeating and delayed call started by placement or the finish is cancelled.
        CancelInvoke("LiveTick");
        CancelInvoke("LightCheck");
        CancelInvoke("SmokeCheck");

        CancelInvoke("DecreaseProductionEffectivity");
        CancelInvoke("HideBuildDust");

        HideBuildDust();

        if (cuts != null && cuts.Length > 0)
        {
            for (int i = 0; i < cuts.Length; i++)
            {
                cuts[i].Off();
                cuts[i].activatedOnce = false;
            }
        }


        lightsOn = false;

        // The unemployment message cooldown for this building is lifted.
        GameMessages.RemoveCooldown("bunemployed" + EntityId.ToString());

        if (doorOpen)
        {
            CancelInvoke("CloseDoor");
        }

        for (int i = 0; i < buildingObjects.Length; i++)
        {
            buildingObjects[i].gameObject.SetActive(false);
        }

        ResetWorkPositions();

        // After the reset, the first job stays open, and every later job is locked with autoScan
        // off and no employee.
        bool employeeFound = false;
        // reset jobs
        foreach (HumanJob job in jobs)
        {
            if (employeeFound)
            {
                job.autoScan = false;
                job.locked = true;
            }

            job.employeeId = 0;

            job.relativePosition = Vector3.zero;

            employeeFound = true;
        }

        // Humans dedicated to this building are cleared.
        foreach (Human h in GameCreatures.Humans)
        {
            if (EntityId == h.dedicatedEntityId)
            {
                h.dedicatedEntityId = 0;
            }
        }


        // Registration is removed last, just before the base clean-up.
        GameBuildings.RemoveBuilding(this);
        MapController.UnBrushBuilding(this);

        base.OnDespawned();
    }

    /// <summary>
    /// True when the population lists this building's type among its religion buildings.
    /// </summary>
    public bool IsReligionBuilding(Population pop)
    {
        foreach (BuildingType bt in pop.religionBuildings)
        {
            if (BuildingType == bt)
            {
                return true;
            }
        }
        return false;
    }

    // if building has free job return true
    public bool HasFreeJob(JobType type)
    {
        // Ignores autoScan, unlike the overload without a type.
        for (int i = 0; i < jobs.Length; i++)
        {
            if (jobs[i].type == type)
            {
                if (jobs[i].employeeId == 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    // if building has free job return true
    public bool HasFreeJob()
    {
        // Only slots marked autoScan count, matching GetFreeJob.
        for (int i = 0; i < jobs.Length; i++)
        {
            if (jobs[i].employeeId == 0 && jobs[i].autoScan)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when any employed job reports an empty work area; CheckIssueIcon shows the question
    /// mark from it.
    /// </summary>
    public virtual bool WorkAreaEmpty()
    {
        for (int i = 0; i < jobs.Length; i++)
        {
            if (jobs[i].HasEmployee && jobs[i].empty)
            {
                return true;
            }
        }
        return false;
    }

    public HumanJob GetJobByHuman(Human h)
    {
        for (int i = 0; i < jobs.Length; i++)
        {
            if (jobs[i].employeeId == h.EntityId)
            {
                return jobs[i];
            }
        }
        return null;
    }

    // if building has free job return the free job
    public HumanJob GetFreeJob()
    {
        for (int i = 0; i < jobs.Length; i++)
        {
            if (jobs[i].employeeId == 0 && jobs[i].autoScan)
            {
                return jobs[i];
            }
        }
        return null;
    }

    /// <summary>
    /// False for buildings without jobs; true only when jobs exist and none has autoScan set, which
    /// BuildingBalance charges at the out-of-service rate.
    /// </summary>
    public bool HasNoAssignedJobSlot()
    {
        if (jobs.Length == 0)
        {
            return false;
        }

        bool noSlots = true;
        for (int i = 0; i < jobs.Length; i++)
        {
            if (jobs[i].autoScan)
            {
                noSlots = false;
                break;
            }
        }

        return noSlots;
    }

    /// <summary>
    /// Number of autoScan job slots, which scales the running costs.
    /// </summary>
    public int AmountOfAssignedJobSlots()
    {
        int amount = 0;
        for (int i = 0; i < jobs.Length; i++)
        {
            if (jobs[i].autoScan)
            {
                amount++;
            }
        }
        return amount;
    }

    // if building has free home slot return true
    public bool HasFreeHomeSlot()
    {
        // A humanId of 0 marks a free home slot.
        foreach (HomeSlot slot in inhabitants)
        {
            if (slot.humanId == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Example: 4 slots with 1 occupied give 3.
    /// </summary>
    public int FreeHomeSlots()
    {
        int freeSlots = 0;

        for (int i = 0; i < inhabitants.Length; i++)
        {
            if (inhabitants[i].humanId == 0)
            {
                freeSlots++;
            }
        }

        return freeSlots;
    }

    /// <summary>
    /// Counted as slots minus free slots.
    /// </summary>
    public int NumberOfInhabitants()
    {
        return (inhabitants.Length - FreeHomeSlots());
    }

    /// <summary>
    /// Places the human in the first free job of the given type, limited to the slot at slotIdx
    /// when one is given; returns null when that job is taken or of another type.
    /// </summary>
    public HumanJob AddHumanToJob(JobType type, int humanEntityId, int slotIdx)
    {
        int idx = -1;
        foreach (HumanJob job in jobs)
        {
            idx++;
            if (slotIdx != -1 && slotIdx != idx)
            {
                continue;
            }

            if (job.type == type)
            {
                if (job.employeeId == 0)
                {
                    job.employeeId = humanEntityId;
                    return job;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the first free slot and does nothing when the house is full.
    /// </summary>
    public void AddHumanToInhabitant(int humanEntityId)
    {
        foreach (HomeSlot slot in inhabitants)
        {
            if (slot.humanId == 0)
            {
                slot.humanId = humanEntityId;
                break;
            }
        }
    }

    /// <summary>
    /// Frees only the first job held by that id.
    /// </summary>
    public void RemoveHumanFromJob(int humanEntityId)
    {
        foreach (HumanJob job in jobs)
        {
            if (job.employeeId == humanEntityId)
            {
                job.employeeId = 0;
                break;
            }
        }
    }

    /// <summary>
    /// Each employee gets the destroyed flag and is fired, stopped and made to drop what it
    /// carries; the slot is cleared even when the human is gone.
    /// </summary>
    public void RemoveAllHumansFromJob(bool buildingDestroyed = true)
    {
        foreach (HumanJob job in jobs)
        {
            if (job.employeeId != 0)
            {
                Human h = GameCreatures.gc.HumansById(job.employeeId);

                if (h != null)
                {
                    // The flag is set before Fire so the firing logic can read it.
                    h.jobBuildingDestroyed = buildingDestroyed;
                    h.Fire(false, true);
                    h.StopMoving(false);
                    h.DropCarry(false);
                }

                job.employeeId = 0;
            }
        }
    }

    /// <summary>
    /// Checks job slots only, not home slots.
    /// </summary>
    public bool IsHumanWorker(Human human)
    {
        foreach (HumanJob job in jobs)
        {
            if (job.employeeId == human.EntityId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Frees the first home slot held by that id.
    /// </summary>
    public void RemoveHumanFromInhabitant(int humanEntityId)
    {
        foreach (HomeSlot slot in inhabitants)
        {
            if (slot.humanId == humanEntityId)
            {
                slot.humanId = 0;
                break;
            }
        }
    }

    /// <summary>
    /// Moves every living inhabitant out, then clears every slot.
    /// </summary>
    public void RemoveAllHumansFromInhabitant()
    {
        foreach (HomeSlot slot in inhabitants)
        {
            if (slot.humanId != 0)
            {
                Human h = GameCreatures.gc.HumansById(slot.humanId);

                if (h != null)
                {
                    h.MoveOut();
                }
            }

            slot.humanId = 0;
        }
    }

    /// <summary>
    /// A humanEntityId of 0 returns true whenever a home slot is free.
    /// </summary>
    public bool IsHumanInhabitant(int humanEntityId)
    {
        for (int i = 0; i < inhabitants.Length; i++)
        {
            if (inhabitants[i].humanId == humanEntityId)
            {
                return true;
            }
        }
        return false;
    }

    // removes some fire level
    public void FireWaterFromHuman(Human human)
    {
        // Each throw of water removes 0.15. Example: 0.25 becomes 0.10, then -0.05, after which
        // LiveTick sees the fire out and calls StopFire.
        FireLevel -= 0.15f;
    }

    /// <summary>
    /// Stops every configured building animation.
    /// </summary>
    public virtual void StopBuildingAnimations()
    {
        for (int i = 0; i < buildingAnimations.Length; i++)
        {
            buildingAnimations[i].animation.Stop();
        }
    }

    #region Public Methods
    /// <summary>
    /// Plays the open clip named "&lt;entityType&gt; - DoorOpen" when the animation has it, and
    /// schedules closing in 4 seconds.
    /// </summary>
    public void OpenDoor()
    {
        // An already open door only gets its close timer renewed, so constant traffic keeps it
        // open.
        if (!doorOpen && cachedAnimation)
        {
            AnimationClip clip = cachedAnimation.GetClip(entityType.ToString() + " - DoorOpen");
            if (clip != null)
            {
                MasterAudio.PlaySound3DAtTransformAndForget("door_open", doorPosition);
                cachedAnimation.Play(entityType.ToString() + " - DoorOpen");
            }
        }
        doorOpen = true;
        // Any pending close is cancelled before a new one is scheduled.
        CancelInvoke("CloseDoor");
        Invoke("CloseDoor", 4.0f);
    }

    /// <summary>
    /// Plays the matching DoorClose clip when present and marks the door closed; OnPlaced calls it
    /// when the door was left open.
    /// </summary>
    public void CloseDoor()
    {
        if (cachedAnimation)
        {
            AnimationClip clip = cachedAnimation.GetClip(entityType.ToString() + " - DoorClose");
            if (clip != null)
            {
                MasterAudio.PlaySound3DAtTransformAndForget("door_close", doorPosition);
                cachedAnimation.Play(entityType.ToString() + " - DoorClose");
            }
        }
        doorOpen = false;
    }
    #endregion

    /// <summary>
    /// True when at least one work position is not occupied.
    /// </summary>
    public bool HasFreeWorkPosition()
    {
        for (int i = 0; i < workPositions.Length; i++)
        {
            if (!workPositions[i].occupied)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasOccupiedWorkPosition()
    {
        for (int i = 0; i < workPositions.Length; i++)
        {
            if (workPositions[i].occupied)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// First free work position, or null.
    /// </summary>
    public BuildingWorkPosition GetFreeWorkPosition()
    {
        for (int i = 0; i < workPositions.Length; i++)
        {
            if (!workPositions[i].occupied)
            {
                return workPositions[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Free when at least one position of the type is unoccupied, and the building's restriction
    /// for that type, if any, is not yet at its maximum. The ignored position counts as free, so a
    /// caller can ask as if it had left.
    /// </summary>
    public override bool HasFreeOccupiePosition(OccupiedType type, OccupiePosition ignore = null)
    {
        OccupieRestriction restriction = null;

        // When several restrictions name the same type, the last one wins.
        for (int i = 0; i < BuildingType.occupieRestrictions.Length; i++)
        {
            if (BuildingType.occupieRestrictions[i].forType == type)
            {
                restriction = BuildingType.occupieRestrictions[i];
            }
        }

        int occupationAmount = 0;
        int freeOccupations = 0;

        for (int i = 0; i < occupiePositions.Length; i++)
        {
            if (occupiePositions[i].type == type)
            {
                if (occupiePositions[i].Occupied && (ignore == null || ignore != occupiePositions[i]))
                {
                    occupationAmount++;
                }
                else
                {
                    freeOccupations++;
                }
            }
        }

        // Example: maxOccupation 2 with 2 occupied returns false even if more positions exist.
        if (restriction != null && occupationAmount >= restriction.maxOccupation)
        {
            return false;
        }

        if (freeOccupations == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True when some animation's percentage range, bounds included, contains the current build
    /// progress.
    /// </summary>
    public bool HasSuitableOccupieAnimation(OccupiePosition position)
    {
        for (int i = 0; i < position.animations.Length; i++)
        {
            if (BuildProgress >= position.animations[i].showFromPercentage && BuildProgress <= position.animations[i].showTillPercentage)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only humans of this building's town are considered; with withFrontDoor, those standing at
    /// the front door are included too.
    /// </summary>
    public List<Human> GetHumansInside(bool withFrontDoor)
    {
        List<Human> humans = new List<Human>();
        List<Human> buildingHumans = GameCreatures.gc.HumansByTownId(linkedMainBuildingEntityId, false);

        for (int i = 0; i < buildingHumans.Count; i++)
        {
            if (buildingHumans[i].insideBuilding != null && buildingHumans[i].insideBuilding == this)
            {
                humans.Add(buildingHumans[i]);
            }
            else if (withFrontDoor && buildingHumans[i].insideFrontDoorBuilding != null && buildingHumans[i].insideFrontDoorBuilding == this)
            {
                humans.Add(buildingHumans[i]);
            }
        }

        return humans;
    }

    // called when the object has been clicked
    public override void Select()
    {
        // Selection tints the area background with the select colours and hides the stripes.
        base.Select();

        placeWarningBgRenderer.enabled = true;
        placeWarningStripesRenderer.enabled = false;

        placeWarningBgRenderer.material.SetColor("_Color", GameManager.Instance.areaBgSelectColor);
        placeWarningStripesRenderer.material.SetColor("_Color", GameManager.Instance.areaStripeSelectColor);
    }

    // called when the object has been deselected
    public override void DeSelect()
    {
        // Both area renderers are hidden on deselect.
        base.DeSelect();

        placeWarningBgRenderer.enabled = false;
        placeWarningStripesRenderer.enabled = false;
    }

    /// <summary>
    /// Shows background and stripes in the deny colours while placement is blocked.
    /// </summary>
    public virtual void ShowIsBlocking()
    {
        placeWarningBgRenderer.enabled = true;
        placeWarningStripesRenderer.enabled = true;

        placeWarningBgRenderer.material.SetColor("_Color", GameManager.Instance.areaBgDenyColor);
        placeWarningStripesRenderer.material.SetColor("_Color", GameManager.Instance.areaStripeDenyColor);
    }

    /// <summary>
    /// A selected building goes back to its selection look instead of being cleared.
    /// </summary>
    public virtual void HideIsBlocking()
    {
        if (WorldEventHandler.SelectedBuilding.Get() == this)
        {
            Select();
        }
        else
        {
            placeWarningBgRenderer.enabled = false;
            placeWarningStripesRenderer.enabled = false;
        }
    }
    #endregion

    /// <summary>
    /// Unfinished buildings force every baker to LOD -1 instead of taking the requested level.
    /// </summary>
    public override void SetLod(int idx)
    {
        if (Unfinished == false)
        {
            base.SetLod(idx);
        }
        else
        {
            for (int i = 0; i < CachedBakerLODs.Length; i++)
            {
                CachedBakerLODs[i].SetLod(-1);
            }
        }
    }

    /// <summary>
    /// GetHall casts whatever building has the linked id, so a building with that id that is not a
    /// Hall makes the cast throw.
    /// </summary>
    public Hall GetHall()
    {
        Building hall = GameBuildings.ById(linkedMainBuildingEntityId);

        if (hall != null)
        {
            return (Hall)hall;
        }
        return null;
    }

    /// <summary>
    /// True when the type's consumeAttributes contains the attribute.
    /// </summary>
    public bool HasConsumeAttribute(GameAttribute attr)
    {
        for (int i = 0; i < BuildingType.consumeAttributes.Length; i++)
        {
            if (attr == BuildingType.consumeAttributes[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when the type's consumeNeeds contains the need.
    /// </summary>
    public bool HasConsumeNeed(GameType need)
    {
        for (int i = 0; i < BuildingType.consumeNeeds.Length; i++)
        {
            if (need == BuildingType.consumeNeeds[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Draws the waiting area in local space with its centre negated, matching the subtraction in
    /// PointIsInArea.
    /// </summary>
    public virtual void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Matrix4x4 cubeTransform = CachedTransform.localToWorldMatrix;
        Gizmos.matrix = cubeTransform;
        Gizmos.DrawWireCube(new Vector3(waitingAreaCenter.x, 0, waitingAreaCenter.y) * -1, new Vector3(waitingAreaSize.x, 0, waitingAreaSize.y));
    }

    #region Private Methods

    protected Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
    {
        Vector3 dir = point - pivot; // get point direction relative to pivot
        dir = Quaternion.Euler(angles) * dir; // rotate it
        point = dir + pivot; // calculate rotated point
        return point;// return it
    }

    /// <summary>
    /// Triangle area as half the length of the cross product of two edges.
    /// </summary>
    private float CalculateArea(Vector3 p1, Vector3 p2, Vector3 p3)
    {
        return UnityEngine.Vector3.Cross(p1 - p2, p1 - p3).magnitude * 0.5f;
    }
    #endregion

    /// <summary>
    /// While hovering the enter action, the tooltip shows the localised enter text with the
    /// building title; otherwise it shows the title alone.
    /// </summary>
    public override void OnTooltip(bool show)
    {
        if (show)
        {
            if (InputController.HoverAction == PlayerAction.EnterBuilding)
            {
                GameTooltip.Show(gameObject, string.Format(I2.Loc.ScriptLocalization.Get("playeraction/" + InputController.HoverAction.ToString().ToLower()), BuildingType.TranslatedTitle), string.Empty);
            }
            else
            {
                GameTooltip.Show(gameObject, BuildingType.TranslatedTitle, string.Empty);
            }
        }
        else
        {
            GameTooltip.Hide();
        }
    }

    /// <summary>
    /// Refreshes the same tooltip text as OnTooltip while it stays visible.
    /// </summary>
    protected virtual void OnTooltipUpdate()
    {
        if (InputController.HoverAction == PlayerAction.EnterBuilding)
        {
            GameTooltip.Show(gameObject, string.Format(I2.Loc.ScriptLocalization.Get("playeraction/" + InputController.HoverAction.ToString().ToLower()), BuildingType.TranslatedTitle), string.Empty);
        }
        else
        {
            GameTooltip.Show(gameObject, BuildingType.TranslatedTitle, string.Empty);
        }
    }
}
