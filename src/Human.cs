/*
 * Simulates one resident or visitor: its needs and mood, disease, rage, jobs, weapons, carried
 * goods and transport tasks, horse riding, icons and player commands. OnPlaced sets the human up,
 * either rolling fresh attributes, needs, sleep hours and weapons, or restoring state from a
 * loaded save, and then wires the behavior-tree variables. UpdateCall moves a drowned body along
 * the river and runs HumanLiveTick at most once per real second; that tick decays attributes and
 * needs into mood, spreads disease and drives the rage cycle. Behavior-tree tasks and player input
 * call into the public methods, which share the global transport list, job slots, occupied
 * positions and pooled value objects. OnDespawned releases every pooled object and resets fields
 * so the pooled instance can be placed again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using BehaviorDesigner.Runtime;
using GameUtils;
using ObjectPool = GameUtils.ObjectPool;
using I2.Loc;
using Pathfinding.RVO;
using PathologicalGames;
using UnityEngine;
using Vectrosity;
using ZenFulcrum.Track;
using DarkTonic.MasterAudio;

public class Human : Creature
{
    /// <summary>
    /// Once the human is dead, callers that read a position (icons, trigger, death messages) get
    /// the spine item bone, which follows the fallen body. While alive they get the root transform,
    /// which is cached on first access.
    /// </summary>
    public override Transform CachedTransform {
        get {
            if (IsDead) {
                return spineItemBone;
            }

            if (m_Transform == null) {
                m_Transform = transform;
            }

            return m_Transform;
        }
    }

    /// <summary>
    /// In-game time stamp from which upgrade progress is measured. OnPlaced and ResetUpgrade set it
    /// to now, and WaitForUpgrade moves it back by half the upgrade time.
    /// </summary>
    public float upgradeTimer = 0f;
    public PopulationType populationType;
    private Population population;
    /// <summary>
    /// Reflection caches for DebugString. They are static, so every Human shares them; they are
    /// filled on the first call and never refreshed.
    /// </summary>
    private static FieldInfo[] fieldInfo = null;
    private static PropertyInfo[] propertyInfo = null;
    /// <summary>
    /// Mirror of Health, copied at the start of every UpdateCall so it can be read in the
    /// inspector.
    /// </summary>
    public float DebugHealth = 0f;
    private RVOController cachedRvoController;
    protected HumanType mHumanType;

    [HideInInspector]
    public bool lastFreeTime = false;
    public bool entersTown = false;
    public float timeInTown = 0f;
    public bool leavesTown = false;
    public bool leavesTownRunning = false;
    public bool toHorse = false;
    public bool keepOnHorse = false;
    public string humanName;
    public HumanSex sex;
    public HumanStatus status;
    public HumanStance stance;
    public bool IsRaging = false;
    public BanditEventType banditType;
    public Human banditLeader;
    [NonSerialized]
    public List<Human> banditMembers = new List<Human>();
    public float banditEventTimer = 0f;
    public int banditCampEntityId = 0;
    public Hall banditAttackTown; 
    /// <summary>
    /// A nonzero value means HasDedicatedEntity is true. That counts as having a job in HasJob and
    /// makes FindAJob return early. Die and OnDespawned clear it.
    /// </summary>
    public int dedicatedEntityId = 0;
    public int partyId = 0;
    private bool isGaveUp = false;
    public float GaveUpTime;
    public HumanDiseaseType disease;
    /// <summary>
    /// Countdown that drops by one per live tick. While it is above zero, neither the random flu
    /// roll nor contact infection in OnTriggerEnter can infect this human. HealDiseases sets it
    /// from the cured disease.
    /// </summary>
    public float diseaseImmunity = 0;
    public CriminalActivity criminalActivity = CriminalActivity.None;
    public ResourceType criminalResource;
    public ICriminalValue criminalValue;
    public bool crimeDone = false;
    public bool inCustody = false;
    private bool hang = false;
    public int gibbetEntityId = 0;
    /// <summary>
    /// Index into GameManager.Instance.wantedLevels; CollectBounty reads the bounty at that index.
    /// </summary>
    public int wantedLevel = 0;
    public bool bountyCollected = false;
    private float lastAccommodation = 0f;
    public bool HasColt = false;
    public GameObject coltGO;
    public bool HasRifle = false;
    public GameObject rifleGO;
    public bool IsLookingForColt = false;
    public bool IsLookingForRifle = false;
    public bool TryUnequip = false;
    /// <summary>
    /// Need values keyed by type name, built by CheckNeedList from the needs of every population.
    /// needsList holds the same pooled objects in insertion order for index loops. OnDespawned
    /// releases both to the pool.
    /// </summary>
    public Dictionary<string, NeedValue> needs = new Dictionary<string, NeedValue>();
    public List<NeedValue> needsList = new List<NeedValue>();
    public List<GameInfluence> influences = new List<GameInfluence>();
    /// <summary>
    /// Hired, living humans whose layer-14 collider entered this human's trigger. Each entry ages
    /// by one per live tick and is dropped at 15 ticks, or when the other human leaves the trigger.
    /// </summary>
    public List<HumanInside> insideHumans = new List<HumanInside>();
    /// <summary>
    /// Pooled records of the entities this human has claimed through OccupieEntity. Each entity
    /// holds a matching record in its occupiedFrom field that points back to this human.
    /// </summary>
    public List<OccupiedGameEntity> occupiedEntities = new List<OccupiedGameEntity>();
    /// <summary>
    /// Lazily fetched attribute objects behind the Religion, CoN, Mood, Hunger and Thirst
    /// properties. OnDespawned sets them to null because the pooled AttributeValue objects are
    /// released then.
    /// </summary>
    AttributeValue relValue;
    AttributeValue conValue;
    AttributeValue moodValue;
    AttributeValue hungerValue;
    AttributeValue thirstValue;
    bool inCover = false;
    public bool isInside = false;
    public bool isInsideFrontDoor = false;
    public Building insideBuilding;
    public Building insideFrontDoorBuilding;
    /// <summary>
    /// Time since death, grown by Time.timeScale per live tick. It is compared with the rot and
    /// corpse-cholera thresholds and with 4 for the death-animation check.
    /// </summary>
    public float deathTime = 0f;
    public bool deathAnimChecked = false;
    [Tooltip("time how long the player has the current status")]
    public float statusTime = 0;
    public bool isAttacked = false;
    public bool isWorking = false;
    public bool isInWaitingArea = false;
    public bool hired = false;
    /// <summary>
    /// GameTimeGone at the moment of a Fire call with cooldown. FindAJob refuses new jobs until 30
    /// units of game time have passed since then.
    /// </summary>
    public float firedAtTime = 0;
    /// <summary>
    /// Sleep window in whole hours, rolled in OnPlaced from the HumanType ranges. HumanMustSleep
    /// handles a window that wraps past midnight.
    /// </summary>
    public int SleepTimeStart = 0;
    public int SleepTimeEnd = 0;
    [HideInInspector]
    public int templateMatIndex = -1;
    [HideInInspector]
    public int hatIndex = -1;
    [HideInInspector]
    public int hatMatIndex = -1;
    [HideInInspector]
    public int hairIndex = -1;
    [HideInInspector]
    public int hairMatIndex = -1;
    [HideInInspector]
    public int headProfilePosition = 1;
    [HideInInspector]
    public int hatProfilePosition = -1;
    [HideInInspector]
    public int hairProfilePosition = 1;
    /// <summary>
    /// Gate for transport searching. HasFreeTime sets it back to true whenever free time starts or
    /// ends, and so does the GameTransports callback registered in OnPlaced.
    /// </summary>
    public bool canSearchTransports = true;
    [HideInInspector]
    public bool makingCampfire = false;
    public BuildingWorkPosition occupieWorkPosition;
    public OccupiePosition occupiePosition;
    public Building occupiedInsideBuilding;
    public int workPosition = 0;

    #region transport
    public GameResource carryResource;
    /// <summary>
    /// Money carried by this human. DropCash credits the whole amount to GameManager.Money and sets
    /// it to zero.
    /// </summary>
    public int cash;
    public GameTransport currentTransport;
    public Building homeBuilding;
    public Building onFireBuilding;
    public int homeTownEntityId = 0;
    public Horse horse;
    public bool isOnHorse = false;
    public Cart connectedCart;
    public Dictionary<EntityType, GameObject> resourceItems = new Dictionary<EntityType, GameObject>(); //Temp resources i.e. GameObjects (Axext, Gold, Logs)
    /// <summary>
    /// Job item visuals keyed by item. SetJobItem and UnsetJobItem toggle the GameObjects, and
    /// OnDespawned returns them to their pools.
    /// </summary>
    public Dictionary<JobItem, HumanJobItem> jobItems = new Dictionary<JobItem, HumanJobItem>();

    #region jobitems
    public JobType Job;
    /// <summary>
    /// Work position used when there is no job building; Vector3.zero means unset, as JobAreaIsSet
    /// checks.
    /// </summary>
    public Vector3 jobArea;
    public JobItem currentJobItem;
    Animation jobItemAnimation;
    [HideInInspector]
    public Building jobBuilding;
    public bool jobBuildingDestroyed;
    /// <summary>
    /// Grows by one per live tick while the human is hired, has no job building and its HumanType
    /// requires one. Action(EnterBuilding) sets it to zero.
    /// </summary>
    public float joblessTime = 0f;
    #endregion

    #endregion

    #region Bones
    [HideInInspector]
    public SkinnedMeshRenderer[] humanRenderer;
    public Transform hatBone;
    public Transform spineItemBone;
    public Transform rightHandBone;
    public Transform leftHandBone;
    public GameObject headGameobject;
    public GameObject flies;
    public Human chatPartner;
    [HideInInspector]
    public Transform iconsRoot;
    /// <summary>
    /// Local position of the icons root captured in Awake. ReArrangeIcons and OnDespawned put the
    /// root back there after a death moved it.
    /// </summary>
    private Vector3 iconsRootDefaultPosition;
    public GameObject selectCircle;
    public GameObject lawmanCircle;
    public GameObject gunslingerCircle;
    public GameObject banditCircle;
    public GameObject soldierCircle;
    public GameObject shineParticle;
    #endregion

    #region ReceiveEvents
    public Human stopCrimeHuman;
    public Building stopCrimeBuilding;
    public bool escortedToCell = false;
    public Human toGibbetHuman;
    public Building toGibbetBuilding;
    public bool escortedToGibbet = false;
    public bool isAtGibbet = false;  
    public bool escortingPrisoner = false;
    public Human arrestHuman;
    public Human arrestedFrom;
    public bool inPrison = false;
    public Creature fleeFrom;
    #endregion

    #region PlayerAction
    [HideInInspector]
    public bool isPlayerControlledSer = false;
    /// <summary>
    /// Shared behavior-tree variable bound in OnPlaced when the HumanType adds behavior AI. Many
    /// methods write .Value directly, so they rely on that binding having happened.
    /// </summary>
    public SharedBool isPlayerControlled;
    private SharedVector3 targetPositionPC;
    /// <summary>
    /// Serialized copy of the last MoveTo target. OnPlaced replays the move when actionToDo is
    /// Move.
    /// </summary>
    public Vector3 targetPositionPCSer;
    public GameEntity targetEntity;
    public PlayerAction actionToDo;
    public bool actionToDoDoubleClick;
    #endregion

    #region RageVars
    /// <summary>
    /// Threat this human keeps away from, set by FindEnemyInRange. The Scared icon shows while it
    /// is non-null, and rage, the offensive stance and death clear it.
    /// </summary>
    public GameEntity scaredEntity;
    private SharedFloat attackCooldown;    
    [HideInInspector]
    public float rageAttackDelay = 0f;
    [HideInInspector]
    public float rageAttackDelayTime = 0f;
    /// <summary>
    /// Time.time of the last FindEnemyInRange scan. Scans are at least 2 seconds apart, and
    /// OnPlaced sets a random offset so humans do not scan in the same frame.
    /// </summary>
    protected float lastEnemyCheck = 0f;
    #endregion

    ShuffleBag<bool> fluBag;
    public bool hitByLightning = false;
    /// <summary>
    /// Pooled skeleton shown for one second after a lightning strike, returned by
    /// DespawnLightningSkeleton.
    /// </summary>
    Transform lightningSkeleton = null;
	/// <summary>
	/// True while the baked cell object is hidden after a lightning strike. A second strike during
	/// that time disables the LOD renderers instead.
	/// </summary>
	bool hiddenInBaker = false;
	Transform vultureSpawn = null;
    /// <summary>
    /// State of a drowned body drifting down the river. SetupDeathInWater sets the track, the curve
    /// fraction and the lateral distance; UpdateCall advances them and follows NextTrack.
    /// </summary>
    private ZenFulcrum.Track.Track riverDeathTrack;
    private float riverDeathFraction;
    float riverDeathDistance = 0;
    private float riverDeathSpeed = 0;
    private float riverDeathMergeTime = 0;
    /// <summary>
    /// Live ticks since the last cough sound; a new cough is only possible once it reaches 5.
    /// </summary>
    float coughCooldown;

    /// <summary>
    /// Scratch array for the allocating overlap queries in FindRageTarget and WaypointValid.
    /// enemyColsInRange is a fixed buffer of 20 for the non-allocating enemy scan, so hits past 20
    /// are not seen.
    /// </summary>
    private Collider[] colsInRange;
    private Collider[] enemyColsInRange = new Collider[20];
    /// <summary>
    /// Real time of the last HumanLiveTick. It uses realtimeSinceStartup, so ticks keep a
    /// one-second rhythm at any game speed.
    /// </summary>
    private float lastLiveTick = 0f;
    private float lastGroundCheck = 0f;
    private HumanSymbolController symbolController;
    [HideInInspector]
    public List<AdvancedBehaviorTree> behaviorTrees = new List<AdvancedBehaviorTree>();
    public bool noMalus = true;

    /// <summary>
    /// Message and sound keys built once at the end of OnPlaced, so the live tick does not format
    /// strings each second. The keys depend on homeTownEntityId, EntityId and sex at that moment.
    /// </summary>
    private string homeTownIdString;
    private string coughSoundString;
    private string humanHomelessString;
    private string humanChurchNeededString;
    private string humanBadMoodControlledString;
    private string humanBadMoodString;
    private string humanInjuredCooldownString;
    private string humanDoctorMissingString;

    /// <summary>
    /// Subclasses can return false to stop this human from spawning footpath ground objects in
    /// HumanLiveTick.
    /// </summary>
    public virtual bool CanPlaceDirtObjects {
        get {
            return true;
        }
    }
    public bool CanUpgrade {
        get {
            return false;
        }
    }

    /// <summary>
    /// The getter works the tier out from the home building every time: none or unfinished gives
    /// Pioneer, a SimpleHouse or a level-1 Hotel gives Settler, a Cottage or a level-2 Hotel gives
    /// Merchant, and anything else gives Pioneer. The setter only stores the populationType and
    /// population fields.
    /// </summary>
    public PopulationType PopulationType {
        get {
            if (homeBuilding == null || homeBuilding.Unfinished) {
                return PopulationType.Pioneer;
            }

            if (homeBuilding.entityType == EntityType.SimpleHouse || (homeBuilding.entityType == EntityType.Hotel && ((Hotel)homeBuilding).upgradeLVL == 1)) {
                return PopulationType.Settler;
            }

            if (homeBuilding.entityType == EntityType.Cottage || (homeBuilding.entityType == EntityType.Hotel && ((Hotel)homeBuilding).upgradeLVL == 2)) {
                return PopulationType.Merchant;
            }

            return PopulationType.Pioneer;
        }
        set {
            populationType = value;
            Population = GameCreatures.GetPopulation(value);
        }
    }

    /// <summary>
    /// Same mapping as PopulationType, but it returns the Population definition from GameCreatures;
    /// the setter writes only the backing field.
    /// </summary>
    public Population Population {
        get {
            if (homeBuilding == null || homeBuilding.Unfinished) {
                return GameCreatures.GetPopulation(PopulationType.Pioneer);
            }

            if (homeBuilding.entityType == EntityType.SimpleHouse || (homeBuilding.entityType == EntityType.Hotel && ((Hotel)homeBuilding).upgradeLVL == 1)) {
                return GameCreatures.GetPopulation(PopulationType.Settler);
            }

            if (homeBuilding.entityType == EntityType.Cottage || (homeBuilding.entityType == EntityType.Hotel && ((Hotel)homeBuilding).upgradeLVL == 2)) {
                return GameCreatures.GetPopulation(PopulationType.Merchant);
            }

            return GameCreatures.GetPopulation(PopulationType.Pioneer);
        }
        set {
            population = value;
        }
    }

    /// <summary>
    /// Looks up the RVOController on first use and keeps it; OnDespawned resets its layers through
    /// this property.
    /// </summary>
    public RVOController CachedRVOController {
        get {
            if (cachedRvoController == null) {
                cachedRvoController = GetComponent<RVOController>();
            }

            return cachedRvoController;
        }
    }

    /// <summary>
    /// Resolved lazily from entityType. Fire, ChangeJob and OnDespawned set mHumanType to null, so
    /// the next access picks up the type that fits the new job.
    /// </summary>
    public HumanType HumanType {
        get {
            if (mHumanType == null) {
                mHumanType = GameCreatures.GetHumanTypeByEntityType(entityType);
            }
            return mHumanType;
        }
    }

    /// <summary>
    /// Indexes GameCreatures.gc.humanTemplates with templateIndex, so templateIndex must be a valid
    /// index for the template array.
    /// </summary>
    public HumanTemplate HumanTemplate {
        get {
            return GameCreatures.gc.humanTemplates[templateIndex];
        }
    }

    /// <summary>
    /// While mounted, and only if a horse is attached, the horse's speeds replace the human's own
    /// values. The other three speed getters follow the same rule.
    /// </summary>
    public override float WalkSpeed {
        get {
            if (isOnHorse == true && horse != null) {
                return horse.WalkSpeed;
            }
            return walkSpeed;
        }
    }
    public override float WalkAngularSpeed {
        get {
            if (isOnHorse == true && horse != null) {
                return horse.WalkAngularSpeed;
            }
            return walkAngularSpeed;
        }
    }
    public override float RunSpeed {
        get {
           
             if (isOnHorse == true && horse != null) {
                return horse.RunSpeed;
            }
            return runSpeed;
        }
    }
    public override float RunAngularSpeed {
        get {
            if (isOnHorse == true && horse != null) {
                return horse.RunAngularSpeed;
            }
            return runAngularSpeed;
        }
    }

    /// <summary>
    /// Handles windows that wrap past midnight. With start 22 and end 6, hour 23 and hour 3 both
    /// match the second clause, while hour 12 matches neither and returns false.
    /// </summary>
    public bool HumanMustSleep {
        get {
            int hour = WorldEventHandler.Instance.WeatherSystem.Get().hourCounter;
            if ((hour >= SleepTimeStart && hour < SleepTimeEnd) || (SleepTimeStart > SleepTimeEnd && (hour >= SleepTimeStart || hour < SleepTimeEnd))) {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Uses the same wrap-around test with the HumanType free-time window. As a side effect it
    /// records the result in lastFreeTime and re-enables transport search when free time starts or
    /// ends.
    /// </summary>
    public bool HasFreeTime {
        get {
            int hour = WorldEventHandler.Instance.WeatherSystem.Get().hourCounter;
            if ((hour >= HumanType.freeTimeStart && hour < HumanType.freeTimeEnd) || (HumanType.freeTimeStart > HumanType.freeTimeEnd && (hour >= HumanType.freeTimeStart || hour < HumanType.freeTimeEnd))) {
                if (!lastFreeTime) {
                    canSearchTransports = true;
                }

                lastFreeTime = true;
                return true;
            }

            if (lastFreeTime) {
                canSearchTransports = true;
            }

            lastFreeTime = false;
            return false;
        }
    }

    public bool HasDedicatedEntity {
        get {
            if (dedicatedEntityId != 0) {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Looks the party up by id on every access; partyId 0 means no party.
    /// </summary>
    public GameParty Party {
        get {
            if (partyId == 0) {
                return null;
            }

            return GameParties.GetPartyById(partyId);
        }
    }

    public bool IsInParty {
        get {
            if (partyId == 0) {
                return false;
            }

            return true;
        }
    }

    public int Salary {
        get {
            if (IsDead) {
                return 0;
            }
            return HumanType.defaultSalary;
        }
    }

    /// <summary>
    /// Giving up adds the handcuffs icon and ends attacking and rage. It sets mood to
    /// moodAfterRage, drops cash and weapon, and takes away the bandit role inside a party.
    /// Clearing the flag removes the icon and makes the human hittable again. Both directions reset
    /// GaveUpTime and stop movement.
    /// </summary>
    public bool GaveUp {
        get {
            return isGaveUp;
        }
        set {
            isGaveUp = value;
            GaveUpTime = 0f;
            if (value) {
                AddIcon("Handcuffs");
                AttackOnSight = false;                
                ResetAttackTarget();
                DisableAnimations("horse");
                IsRaging = false;
                rageAttackDelayTime = 0f;
                rageAttackDelay = 0f;
                RemoveIcon("BadMood");
                RemoveIcon("Rage");
                Mood = GameManager.Instance.moodAfterRage;
                banditEventTimer = 0f;
                getHit = false;
                DropCash();
                DropWeapon();

                if (IsInParty) {
                    banditType = BanditEventType.None;
                }
            }
            else {
                RemoveIcon("Handcuffs");
                getHit = true;
            }

            StopMoving();
        }
    }

    /// <summary>
    /// Counts the unarmed humans and all animals whose attack target is this human, by scanning
    /// every creature on each call. FindEnemyInRange uses it to cap melee crowds.
    /// </summary>
    public override int AmountOfMeleeAttackers {
        get {
            int c = 0;
            foreach (Human h in GameCreatures.Humans) {
                if (h.attackTarget != null && h.attackTarget == this && !h.IsArmed) {
                    c++;
                }
            }

            foreach (Animal a in GameCreatures.Animals) {
                if (a.attackTarget != null && a.attackTarget == this) {
                    c++;
                }
            }

            return c;
        }
    }

    public bool Hang {
        get {
            return hang;
        }
        set {
            hang = value;
        }
    }

    /// <summary>
    /// Multiplier on the flu infection chance in HumanLiveTick: 2 when homeless, 1.5 in a worker
    /// tent and 1 otherwise.
    /// </summary>
    public float Accommodation {
        get {
            if (homeBuilding == null) {
                return 2f;
            }
            if (homeBuilding.BuildingType.entityType == EntityType.Workertent) {
                return 1.5f;
            }
            return 1f;
        }
    }

    public virtual bool IsArmed {
        get {
            if (HasColt || HasRifle) {
                return true;
            }
            return false;
        }
    }

    public virtual bool IsHurt {
        get {
            if (Injured || IsBleeding || disease != HumanDiseaseType.None) {
                return true;
            }
            return false;
        }
    }

    public bool HasGunOut {
        get {
            if (currentJobItem == JobItem.Colt || currentJobItem == JobItem.Rifle) {
                return true;
            }
            return false;
        }
    }

    public virtual AttributeValue Religion {
        get {
            if (relValue == null) {
                relValue = GetAttribute("religion");
            }
            return relValue;
        }
    }

    public virtual AttributeValue CoN {
        get {
            if (conValue == null) {
                conValue = GetAttribute("con");
            }
            return conValue;
        }
    }

    /// <summary>
    /// The mood attribute is fetched on first get or set and cached; GaveUp and the live tick write
    /// it through this property.
    /// </summary>
    public virtual float Mood {
        get {
            if (moodValue == null) {
                moodValue = GetAttribute("mood");
            }
            return moodValue.Value;
        }
        set {
            if (moodValue == null) {
                moodValue = GetAttribute("mood");
            }
            moodValue.Value = value;
        }
    }

    public virtual float Hunger {
        get {
            if (hungerValue == null) {
                hungerValue = GetAttribute("hunger");
            }
            return hungerValue.Value;
        }
        set {
            if (hungerValue == null) {
                hungerValue = GetAttribute("hunger");
            }
            hungerValue.Value = value;
        }
    }

    /// <summary>
    /// BufferTime counts how long the hunger value has stayed at its limit; the live tick grows it
    /// and sets it back to zero.
    /// </summary>
    public virtual float HungerBufferTime {
        get {
            if (hungerValue == null) {
                hungerValue = GetAttribute("hunger");
            }
            return hungerValue.BufferTime;
        }
    }

    public virtual float Thirst {
        get {
            if (thirstValue == null) {
                thirstValue = GetAttribute("thirst");
            }
            return thirstValue.Value;
        }
        set {
            if (thirstValue == null) {
                thirstValue = GetAttribute("thirst");
            }
            thirstValue.Value = value;
        }
    }

    public virtual float ThirstBufferTime {
        get {
            if (thirstValue == null) {
                thirstValue = GetAttribute("thirst");
            }
            return thirstValue.BufferTime;
        }
    }

    public override bool CanFightBack {
        get {
            return true;
        }
    }

    /// <summary>
    /// Colt is checked first, then rifle, then the unarmed value. OnPlaced and ConsumeCarry give a
    /// human at most one gun, so only one branch applies in practice.
    /// </summary>
    public override float AttackDamage {
        get {
            if (HasColt) {
                return 0.4f;
            }
            if (HasRifle) {
                return 0.8f;
            }
            return 0.2f;
        }
    }

    public virtual bool PartyMemberIsAgressive {
        get {
            return false;
        }
    }

    public override AnimationCurve AnimalAttackAccuracyCurve {
        get {
            if (HasColt) {
                return HumanType.AnimalColtAccuracyCurve;
            }

            if (HasRifle) {
                return HumanType.AnimalRifleAccuracyCurve;
            }
            return base.AnimalAttackAccuracyCurve;
        }
    }
    public override AnimationCurve HumanAttackAccuracyCurve{
        get {
            if (HasColt) {
                return HumanType.HumanColtAccuracyCurve;
            }

            if (HasRifle) {
                return HumanType.HumanRifleAccuracyCurve;
            }
            return base.HumanAttackAccuracyCurve;
        }
    }

    public override float AttackAccuracy {
        get {
            if (HasColt) {
                return 0.8f;
            }
            if (HasRifle) {
                return 1f;
            }
            return 0.5f;
        }
    }

    /// <summary>
    /// A gun's base range grows by the additionalShootingRange of the building the human is inside.
    /// A Colt user inside a building with an extra 4 gets 8 + 4 = 12, and a rifle user gets 16.
    /// Unarmed humans use MeleeRange.
    /// </summary>
    public override float AttackRange {
        get {
            if (HasColt) {
                return 8f + ((!IsInside() || insideBuilding.BuildingType.additionalShootingRange == 0) ? 0 : insideBuilding.BuildingType.additionalShootingRange);
            }
            if (HasRifle) {
                return 12f + ((!IsInside() || insideBuilding.BuildingType.additionalShootingRange == 0) ? 0 : insideBuilding.BuildingType.additionalShootingRange);
            }
            return MeleeRange;
        }
    }

    public override float AttackRequestRange {
        get {
            if (IsArmed) {
                return 10f;
            }
            return 3f;
        }
    }

    public bool InCover {
        get {
            return inCover;
        }

        set {
            inCover = value;
        }
    }

    /// <summary>
    /// True only when a position is assigned whose entity and transform both still exist, so a
    /// destroyed building makes it false.
    /// </summary>
    public bool HasOccupieWorkPosition {
        get {
            if (occupieWorkPosition != null && occupieWorkPosition.entity != null && occupieWorkPosition.positionTransform != null) {
                return true;
            }
            return false;
        }
    }

    public bool HasOccupiePosition {
        get {
            if (occupiePosition != null && occupiePosition.entity != null && occupiePosition.PositionTransform != null) {
                return true;
            }
            return false;
        }
    }

    public bool HasOccupiePositionOnPoint {
        get {
            if (occupiePosition != null && occupiePosition.entity != null && occupiePosition.PositionTransform != null && occupiePosition.onPoint == true) {
                return true;
            }
            return false;
        }
    }

    public bool HasCarryResource {
        get {
            if (carryResource != null && carryResource.ResourceType != null) {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// A transport with TransportId -1 counts as no transport.
    /// </summary>
    public bool HasTransport {
        get {
            if (currentTransport != null && currentTransport.TransportId != -1) {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Direct cast of the home town building; unlike GetHall it does not check for null first.
    /// </summary>
    public Hall HumanHall {
        get {
            return (Hall)GameBuildings.ById(homeTownEntityId);
        }
    }

    public bool IsHomeless {
        get {
            if (homeBuilding == null) {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// True when the home town contains at least one of the religion buildings listed for the
    /// current population.
    /// </summary>
    public bool ReligionBuildingsPresent {
        get {
            foreach (BuildingType rB in Population.religionBuildings) {
                if (GameBuildings.ChurchInTown(rB.entityType, homeTownEntityId)) {
                    return true;
                }
            }

            return false;
        }
    }

    public bool HasJob {
        get {
            if (jobBuilding != null) {
                return true;
            }

            if (HasDedicatedEntity == true) {
                return true;
            }

            return false;
        }
    }
    public bool JobAreaIsSet {
        get {
            if (jobArea == Vector3.zero) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Finds the job slot whose employeeId equals this human's EntityId and returns its offset.
    /// Without a building or a matching slot it returns Vector3.zero.
    /// </summary>
    public Vector3 RelativeJobPosition {
        get {
            if (jobBuilding != null) {
                for (int i = 0; i < jobBuilding.jobs.Length; i++) {
                    if (jobBuilding.jobs[i].employeeId == EntityId) {
                        return jobBuilding.jobs[i].relativePosition;
                    }
                }
            }
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Falls back from the slot position, to the job building's own position, to jobArea. The
    /// setter stores an offset into the matching slot, or stores jobArea when there is no building;
    /// with a building but no matching slot, nothing is stored.
    /// </summary>
    public Vector3 JobPosition {
        get {
            if (jobBuilding != null) {
                for (int i = 0; i < jobBuilding.jobs.Length; i++) {
                    if (jobBuilding.jobs[i].employeeId == EntityId) {
                        return jobBuilding.CachedTransform.position + jobBuilding.jobs[i].relativePosition;
                    }
                }
            }

            if (jobBuilding != null) {
                return jobBuilding.CachedTransform.position;
            }

            return jobArea;
        }
        set {
            if (jobBuilding != null) {
                for (int i = 0; i < jobBuilding.jobs.Length; i++) {
                    if (jobBuilding.jobs[i].employeeId == EntityId && jobBuilding != null) {
                        jobBuilding.jobs[i].relativePosition = value - jobBuilding.CachedTransform.position;
                    }
                }
            }
            else {
                jobArea = value;
            }
        }
    }
    /// <summary>
    /// Toggles the highlight particle only when the state actually changes.
    /// </summary>
    public bool Shine {
        get {
            return shineParticle.activeSelf;
        }
        set {
            if (value && shineParticle.activeSelf == false) {
                shineParticle.SetActive(true);
            }
            else if (!value && shineParticle.activeSelf == true) {
                shineParticle.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Caches renderers, adjusts pathfinding and creates the icon root before anything else touches
    /// them.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        occupieWorkPosition = null;
        humanRenderer = RawCachedTransform.GetComponentsInChildren<SkinnedMeshRenderer>();
        Seeker seeker = GetComponent<Seeker>();
        // Gives tag index 1 a penalty on this Seeker, so paths through nodes with that tag cost
        // more.
        seeker.tagPenalties[1] = 9000;
        // Prefabs without an "Icons" child get one at a fixed offset above the head.
        iconsRoot = CachedTransform.Find("Icons");
        if (iconsRoot == null) {
            iconsRoot = new GameObject("Icons").transform;
            iconsRoot.parent = CachedTransform;
            iconsRoot.rotation = Quaternion.identity;
            iconsRoot.localPosition = new Vector3(0, 3.7f, 0);
            iconsRoot.localScale = Vector3.one;
        }
        // Recorded after the child is found or created, so OnDespawned and ReArrangeIcons can
        // restore it.
        iconsRootDefaultPosition = iconsRoot.localPosition;
        // Adds a HumanSymbolController to the icon root; HumanLiveTick calls its UpdateRotation.
        symbolController = iconsRoot.gameObject.AddComponent<HumanSymbolController>();
        selectCircle.transform.localPosition = new Vector3(0, 0.1f, 0);
    }

    protected override void Start() {
        base.Start();
    }

    /// <summary>
    /// Runs when the human enters the world, whether freshly spawned or loaded. It registers the
    /// human, resolves home and job, restores the horse, weapons, carry animation, job item and
    /// disease, then binds behavior-tree variables and builds the cached message keys.
    /// </summary>
    public override void OnPlaced() {
        base.OnPlaced();
        // Random offsets spread the 2-second enemy scan and the 1-second live tick across humans,
        // so they do not all run in the same frame.
        lastEnemyCheck = Time.time - UnityEngine.Random.Range(0f, 1f);
        lastLiveTick = Time.realtimeSinceStartup - UnityEngine.Random.Range(0f, 1f);
        Trigger.transform.localPosition = Vector3.zero;
        SetTriggerRadius(OriginalTriggerColliderRadius);
        WorldEventHandler.Humans.Get().Add(this);
        if (HumanType != null && HumanType.entityType == EntityType.Hunter) {
            CachedGameObject.tag = "Hunter";
        }
        // Both lookups search buildings by this EntityId. CheckDoubleHomeBuilding runs between
        // them so the human is listed in at most one home after loading.
        GetHomeBuilding();
        CheckDoubleHomeBuilding();
        GetJobBuilding();
        // Unsubscribed again in OnDespawned, so a pooled instance does not collect duplicate
        // handlers.
        GameTransports.Instance.canSearchCallback += ResetCanSearchTransport;
        DirtPainter.Register(this);
        // A saved mounted flag without a horse reference is dropped; otherwise the horse is
        // attached and the riding animation set.
        if (isOnHorse == true) {
            if (horse == null) {
                isOnHorse = false;
            }
            else {
                CachedAnimator.SetBool("horse", true);
                SetHorse(horse);
            }
        }

        // Fresh spawns get attributes from the current Population, needs from every population,
        // random sleep hours and a weapon roll. Loaded humans keep their saved values and only
        // gain needs that are missing.
        if (loaded == false) {
            upgradeTimer = GameManager.InGameTimeGone;
            //Add Attributes
            attributes.Clear();
            attributesList.Clear();
            for (int i = 0; i < Population.attributes.Length; i++) {
                // Each attribute value is a pooled object claimed here and released in
                // OnDespawned.
                attributes.Add(Population.attributes[i].key, ObjectPool.ListObjectPool<AttributeValue>.Claim().Initialize(Population.attributes[i].key, Population.attributes[i]));
                attributesList.Add(attributes[Population.attributes[i].key]);
            }
            needs.Clear();
            needsList.Clear();
            CheckNeedList();
            // Integer Random.Range excludes the maximum, so the +1 makes the end of the range
            // reachable: from 21 with end 23 gives 21, 22 or 23.
            SleepTimeStart = UnityEngine.Random.Range(HumanType.sleepTimeStartFrom, HumanType.sleepTimeStartEnd + 1);
            SleepTimeEnd = UnityEngine.Random.Range(HumanType.sleepTimeEndFrom, HumanType.sleepTimeEndEnd + 1);
            // Bandits and soldiers are skipped here, so their weapons are left as already set.
            if (Job != JobType.Bandit && Job != JobType.Soldier) {
                // The rifle is rolled first and the Colt only when no rifle was given, so a human
                // gets at most one. With ChanceForRifle 0.3 about 30% get a rifle; of the rest,
                // ChanceForColt decides.
                HasRifle = HumanType.ChanceForRifle != 0 && UnityEngine.Random.value <= HumanType.ChanceForRifle ? true : false;
                HasColt = HasRifle == false && HumanType.ChanceForColt != 0 && UnityEngine.Random.value <= HumanType.ChanceForColt ? true : false;
            }
        }
        else {
            CheckNeedList();
        }

        // Hides both gun models, then shows the one the human owns.
        HideWeapons();
        if (HasColt == true) {
            ShowColt(true);
        }
        else if (HasRifle == true) {
            ShowRifle(true);
        }
        if (IsArmed == true && GameCreatures.ShowArmedResidents == true) {
            Shine = true;
        }
        // Loaded carriers get the walk animation that fits their resource type and amount, then
        // the carried model is shown.
        if (HasCarryResource == true && loaded == true) {
            if (GameManager.ResourceIsLogwalk(carryResource.ResourceType.entityType, (int)carryResource.Amount)) {
                CachedAnimator.SetBool("pickup_logwalk", true);
            }
            else if (GameManager.ResourceIsTransportwalk(carryResource.ResourceType.entityType, (int)carryResource.Amount)) {
                CachedAnimator.SetBool("pickup_transportwalk", true);
            }
            else if (GameManager.ResourceIsBagwalk(carryResource.ResourceType.entityType, (int)carryResource.Amount)) {
                CachedAnimator.SetBool("pickup_bagwalk", true);
            }
            ShowCarryResource(true);
        }

        if (loaded == true && currentJobItem != JobItem.None) {
            SetJobItem(currentJobItem);
        }
        if (loaded == true && disease != HumanDiseaseType.None) {
            SetDisease(GameManager.Instance.GetDiseaseByType(disease));
        }
        if (loaded == true && IsBleeding == true) {
            SetBleeding();
        }

        // Only HumanTypes with behavior AI get tree variables. isPlayerControlled,
        // targetPositionPC and attackCooldown stay null for the others.
        if (HumanType.addBehaviorAI == true) {
            behaviorTree.gameEntity = this;
            behaviorTree.SetVariableValue("human", this);
            behaviorTree.SetVariableValue("animator", CachedAnimator);
            behaviorTree.SetVariableValue("thisGameobject", CachedGameObject);
            behaviorTree.SetVariableValue("walkSpeed", walkSpeed);
            behaviorTree.SetVariableValue("walkAngularSpeed", walkAngularSpeed);
            behaviorTree.SetVariableValue("runSpeed", runSpeed);
            behaviorTree.SetVariableValue("runAngularSpeed", runAngularSpeed);
            // Keeps references to the tree's shared variables so code can write them directly
            // later.
            targetPositionPC = (SharedVector3)behaviorTree.GetVariable("targetPositionPC");
            isPlayerControlled = (SharedBool)behaviorTree.GetVariable("isPlayerControlled");
            if (loaded == false) {
                isPlayerControlled.Value = false;
            }
            else {
                isPlayerControlled.Value = isPlayerControlledSer;
            }
            attackCooldown = (SharedFloat)behaviorTree.GetVariable("attackCooldown");
            // A move order saved before loading is replayed to the saved target.
            if (actionToDo == PlayerAction.Move) {
                MoveTo(targetPositionPCSer, actionToDoDoubleClick);
            }
            behaviorTree.enabled = true;
            behaviorTree.StartWhenEnabled = true;
            behaviorTree.RestartWhenComplete = true;
        }
        // Ground circles depend on Job, which may have been loaded, so they are set after the job
        // is known.
        CheckGroundCircle();
        if (IsRaging) {
            AddIcon("BadMood");
            AddIcon("Rage");
        }
        cellObject2.Bake();

        // Cooldown keys are per town or per entity, so messages are rate-limited per town or per
        // human; the cough key depends on sex.
        homeTownIdString = homeTownEntityId.ToString();
        coughSoundString = "cough_" + sex.ToString().ToLower();
        humanHomelessString = string.Format("humanHomeless{0}", homeTownIdString);
        humanChurchNeededString = string.Format("humanChurchNeeded{0}", homeTownIdString);
        humanBadMoodControlledString = string.Format("badMood_controlled{0}", EntityId.ToString());
        humanBadMoodString = string.Format("badMood{0}", EntityId.ToString());
        humanDoctorMissingString = string.Format("doctorMissing{0}", homeTownIdString);
    }

    /// <summary>
    /// Hides every role circle, then shows the one for the current job. The bandit circle starts
    /// hidden here; HumanLiveTick shows it once the bandit is in a party or attacks on sight.
    /// </summary>
    private void CheckGroundCircle() {
        gunslingerCircle.SetActive(false);
        lawmanCircle.SetActive(false);
        if (soldierCircle != null) {
            soldierCircle.SetActive(false);
        }

        if (Job == JobType.Bandit) {
            banditCircle.SetActive(false);
        }
        else if (Job == JobType.Gunslinger) {
            gunslingerCircle.SetActive(true);
        }
        else if (Job == JobType.Lawman) {
            lawmanCircle.SetActive(true);
        }
        else if (Job == JobType.Soldier && soldierCircle != null) {
            soldierCircle.SetActive(true);
        }
    }

    /// <summary>
    /// Moves to the next population tier after the current one.
    /// </summary>
    public void Upgrade() {
        UpgradeTo(GameCreatures.GetNextPopulation(Population));
    }

    /// <summary>
    /// Moving out is needed because the population getters derive the tier from the home building.
    /// CheckNeedList only adds needs that are still missing.
    /// </summary>
    public void UpgradeTo(Population pop) {
        PopulationType = pop.type;
        CheckNeedList();
        MoveOut();
        ResetUpgrade();
    }

    /// <summary>
    /// Used when one human replaces another, as in ConvertToSoldier. copyFrom must hold every
    /// attribute key this human has, or the dictionary lookup throws. Needs are copied only where
    /// the source has them.
    /// </summary>
    public void CopyValuesFromHuman(Human copyFrom) {
        humanName = copyFrom.humanName;
        homeTownEntityId = copyFrom.homeTownEntityId;
        for (int i = 0; i < attributesList.Count; i++) {
            attributesList[i].Value = copyFrom.attributes[attributesList[i].gameAttribute.key].Value;
        }

        for (int i = 0; i < Population.needs.Length; i++) {
            if (copyFrom.needs.ContainsKey(Population.needs[i].TypeName)) {
                needs[Population.needs[i].TypeName].Value = copyFrom.needs[Population.needs[i].TypeName].Value;
            }
        }
        homeBuilding = copyFrom.homeBuilding;
    }

    /// <summary>
    /// Adds needs from all populations, not just the current one, so changing tier never finds a
    /// missing key. A TypeName already present is skipped, so repeated calls add nothing twice.
    /// </summary>
    private void CheckNeedList() {
        for (int i = 0; i < GameCreatures.gc.populations.Length; i++) {
            for (int a = 0; a < GameCreatures.gc.populations[i].needs.Length; a++) {
                if (!needs.ContainsKey(GameCreatures.gc.populations[i].needs[a].TypeName)) {
                    needs.Add(GameCreatures.gc.populations[i].needs[a].TypeName, ObjectPool.ListObjectPool<NeedValue>.Claim().Initialize(GameCreatures.gc.populations[i].needs[a].TypeName, GameCreatures.gc.populations[i].needs[a]));
                    needsList.Add(needs[GameCreatures.gc.populations[i].needs[a].TypeName]);
                }
            }
        }
    }

    public void HideWeapons() {
        coltGO.SetActive(false);
        rifleGO.SetActive(false);
    }

    /// <summary>
    /// The two gun models are mutually exclusive: showing one always hides the other.
    /// </summary>
    public void ShowColt(bool show) {
        coltGO.SetActive(show);
        rifleGO.SetActive(false);
    }
    public void ShowRifle(bool show) {
        coltGO.SetActive(false);
        rifleGO.SetActive(show);
    }

    /// <summary>
    /// Called from outside rather than by Unity. It returns at once for despawned humans and at one
    /// exact time scale, moves a drowned body, runs the live tick at most once per real second and
    /// draws the path of a selected moving human.
    /// </summary>
    public virtual void UpdateCall() {

        if (IsDespawned == true) {
            return;
        }

        DebugHealth = Health;
        if (Time.timeScale == 0.0001f) {
            return;
        }

        if (riverDeathTrack != null) {
            // The curve point at the current fraction gives the left and right directions, and the
            // points at riverDeathDistance to each side are candidate drift lines.
            SimpleTransform localTrackPoint = riverDeathTrack.Curve.GetPointAt(riverDeathFraction);
            SimpleTransform genTerrainL = riverDeathTrack.Curve.GetPointAt(riverDeathFraction, localTrackPoint.left * riverDeathDistance);
            SimpleTransform genTerrainR = riverDeathTrack.Curve.GetPointAt(riverDeathFraction, localTrackPoint.right * riverDeathDistance);
            SimpleTransform terrainTrackPoint = null;
            // The body follows whichever side line is closer to it, so it stays on its own bank
            // side.
            if (Vector3.Distance((riverDeathTrack.transform * genTerrainL).position, CachedTransform.position) < Vector3.Distance((riverDeathTrack.transform * genTerrainR).position, CachedTransform.position)) {
                terrainTrackPoint = genTerrainL;
            }
            else {
                terrainTrackPoint = genTerrainR;
            }
            // riverDeathMergeTime grows by 0.001 per call, so the body reaches the chosen line
            // after 1000 calls. Height bobs between 9.7 and 10.0 via PingPong.
            Vector3 foo = Vector3.Lerp(RawCachedTransform.position, (riverDeathTrack.transform * terrainTrackPoint).position, riverDeathMergeTime);
            foo.y = Mathf.PingPong(Time.time * 0.2f, 0.3f) + 9.7f;
            RawCachedTransform.position = foo;

            // Speed rises by 0.01 per call up to 1, so after 100 calls the fraction advances
            // 0.0005 per call, which is about 2000 calls per track segment. The side distance
            // shrinks by 0.01 per call toward 4.
            riverDeathFraction += 0.0005f * riverDeathSpeed;
            riverDeathMergeTime += 0.001f;
            riverDeathSpeed += 0.01f;
            if (riverDeathSpeed > 1f) {
                riverDeathSpeed = 1f;
            }
            if (riverDeathDistance > 4f) {
                riverDeathDistance -= 0.01f;
            }

            // At the end of a segment the drift restarts on NextTrack; when there is none, the
            // body despawns.
            if (riverDeathFraction >= 1f) {
                riverDeathFraction = 0f;
                riverDeathSpeed = 0f;
                riverDeathMergeTime = 0f;
                riverDeathTrack = riverDeathTrack.NextTrack;
                if (riverDeathTrack == null) {
                    Despawn();
                }
            }
        }

        // The tick runs on real time, while the amounts it applies are scaled by Time.timeScale.
        if (lastLiveTick + 1 <= Time.realtimeSinceStartup) {
            HumanLiveTick();
            lastLiveTick = Time.realtimeSinceStartup;
        }

        // Draws the path only for a moving human in the current selection, and removes it
        // otherwise.
        if (status == HumanStatus.Moving && InputController.SelectedEntities.Count > 0 && InputController.SelectedEntities.Contains(this)) {
            DrawPath();
        }
        else {
            UndrawPath();
        }
    }

    /// <summary>
    /// Runs about once per real second. Dead humans only rot, spread corpse cholera and check their
    /// death animation. Living humans update job items, disease, timers, attribute and need decay
    /// into mood, icons, rage, weapon unequipping, the doctor warning, bleeding, tree priority and
    /// footpath objects.
    /// </summary>
    private void HumanLiveTick() {
        Vector3 position = CachedTransform.position;
        // A body that fell below height zero is despawned.
        if (position.y < 0) {
            Despawn();
            return;
        }

        // Icons are only turned to face the camera for humans of no town or of the current city.
        if (icons.Count > 0) {
            if (homeTownEntityId == 0 || (GameBuildings.CurrentCity != null && homeTownEntityId == GameBuildings.CurrentCity.EntityId)) {
                symbolController.UpdateRotation();
            }
        }


        // Unhired humans never stay player controlled. If one carries a transported load and is
        // not yet leaving, it drops the load and starts leaving town.
        if (hired == false) {
            isPlayerControlled.Value = false;
            if (leavesTown == false && HasTransport == true && HasCarryResource == true) {
                DropCarry();
                ResetAnimations();
                leavesTown = true;
            }
        }

        // Player move orders use a looser waypoint switch distance (1.5) than the default 0.25.
        if (actionToDo == PlayerAction.Move) {
            CachedAIPathAgent.pickNextWaypointDist = 1.5f;
        }
        else {
            CachedAIPathAgent.pickNextWaypointDist = 0.25f;
        }

        #region NegativeStatus

        if (UIController.uiShown == false) {
            DeSelect();
        }

        // For the dead, the held transport is restored, the trigger is put near the ground with
        // radius 1, and the body is despawned after humanRotAfter unless it is in water or
        // hanging. This branch returns, so nothing below it runs for a corpse.
        if (IsDead) {
            if (HasTransport) {
                RestoreCanceldTransport();
            }
            if (Shine == true) {
                Shine = false;
            }
            Trigger.transform.position = CachedTransform.position;
            Trigger.transform.localPosition = Trigger.transform.localPosition.ToY(-1);
            SetTriggerRadius(1);
            if (deathTime > GameManager.Instance.humanRotAfter && InWater == false && Hang == false) {
                Despawn();
                return;
            }

            // A body without cholera catches it after humanPlaqueByDeathAfter, once the cholera
            // infection delay has passed in game time, and starts the flies. A body that already
            // has cholera gets the icon and flies after 5 units of death time.
            if (disease != HumanDiseaseType.Cholera && deathTime > GameManager.Instance.humanPlaqueByDeathAfter && InWater == false) {
                HumanDisease cholera = GameManager.Instance.GetDiseaseByType(HumanDiseaseType.Cholera);
                if (cholera.infectionDelay <= GameManager.GameTimeGone) {
                    SetDisease(GameManager.Instance.GetDiseaseByType(HumanDiseaseType.Cholera));
                    flies.SetActive(true);
                    if (MasterAudio.IsTransformPlayingSoundGroup("flies", RawCachedTransform) == false) {
                        MasterAudio.PlaySound3DAtTransform("flies", RawCachedTransform);
                    }
                }
            }
            else if (disease == HumanDiseaseType.Cholera && deathTime >= 5 && HasIcon("Cholera") == false) {
                AddIcon("Cholera");
                flies.SetActive(true);
                if (MasterAudio.IsTransformPlayingSoundGroup("flies", RawCachedTransform) == false) {
                    MasterAudio.PlaySound3DAtTransform("flies", RawCachedTransform);
                }
            }
            // deathTime is counted in live ticks scaled by game speed. Once it reaches 4, a corpse
            // without any death animation bool set is given the punch death animation, checked
            // only once.
            deathTime += Time.timeScale * 1f;
            if (deathAnimChecked == false && deathTime >= 4) {
                bool hasDeathAnim = false;
                for (int i = 0; i < deathAnims.Length; i++) {
                    if (CachedAnimator.GetBool(deathAnims[i]) == true) {
                        hasDeathAnim = true;
                        break;
                    }
                }

                if (hasDeathAnim == false) {
                    CachedAnimator.SetBool("death_by_punch", true);
                }
                deathAnimChecked = true;
            }

            return;
        }
        #endregion

        #region GroundCircle
        // Bandits show their circle once in a party or attacking on sight; the circle is never
        // hidden here again.
        if (Job == JobType.Bandit && IsInParty) {
            banditCircle.SetActive(true);
        }
        else if (Job == JobType.Bandit && AttackOnSight) {
            banditCircle.SetActive(true);
        }
        #endregion

        #region JobLogic
        // Chilling humans put their item away, and so do laborers holding one while not fighting.
        if (status == HumanStatus.Chilling || (Job == JobType.Laborer && currentJobItem != JobItem.None && status != HumanStatus.Fighting)) {
            UnsetJobItem();
            isWorking = false;
        }
        #endregion

        #region DiseaseLogic
        if (diseaseImmunity > 0) {
            diseaseImmunity--;
        }

        // NPCs and doctors skip the flu roll and disease damage. Chance per tick is rate ×
        // Accommodation / 100000: a rate of 50 for a homeless human gives 50 × 2 / 100000 = 0.001.
        if (HumanType.isNPC == false && Job != JobType.Doctor) {
            if (disease == HumanDiseaseType.None) {
                HumanDisease flu = GameManager.Instance.GetDiseaseByType(HumanDiseaseType.Flu);
                if (flu.infectionDelay <= GameManager.GameTimeGone && diseaseImmunity <= 0 && UnityEngine.Random.value <= flu.GetInfectionRate() * Accommodation / 100000f) {
                    SetDisease(flu);
                }
            }
            else {
                // Each tick with a disease costs its healthLoss and marks disease as the death
                // reason.
                Health -= GameManager.Instance.GetDiseaseByType(disease).healthLoss;
                deathReason = DeathReason.Disease;
                // After at least 5 ticks since the last cough, each tick has a 2.5% chance to play
                // one.
                if (coughCooldown >= 5) {
                    if (UnityEngine.Random.value <= 0.025f) {
                        MasterAudio.PlaySound3DFollowTransformAndForget(coughSoundString, RawCachedTransform);
                        coughCooldown = 0;
                    }
                }
                coughCooldown++;

            }
        }

        // Contact entries age by one per tick and are dropped from the list after 15 ticks.
        for (int i = 0; i < insideHumans.Count; i++) {
            insideHumans[i].timeIntoHuman++;
        }

        insideHumans.RemoveAll(iH => iH.timeIntoHuman >= 15);
        #endregion

        #region JobLogic2
        if (jobBuilding == null && hired == true && HumanType.needJobBuilding) {
            joblessTime += 1;
        }

        // Tries to find work every tick while there is no job building; FindAJob itself returns
        // early for unhired, injured or recently fired humans.
        if (jobBuilding == null) {
            FindAJob();
        }
        #endregion

        #region NeedsLogic

        #region Timers
        if (isWorking) {
            statusTime = 0f;
        }
        else {
            // Idle time counts in game-speed-scaled ticks; working keeps it at zero.
            statusTime += 1f * Time.timeScale;
        }

        timeInTown += 1f * Time.timeScale;

        if (IsBleeding == true) {
            // Bleeding drains 0.002 health per tick, so a full-health human bleeds out in 500
            // ticks.
            Health -= 0.002f;
        }

        // Counts down by game speed and never stays below zero.
        if (banditEventTimer > 0) {
            banditEventTimer -= 1 * Time.timeScale;
        }
        else {
            banditEventTimer = 0;
        }
        #endregion

        #region Fractions
        // noMalus starts true and any penalty below clears it. Only hired humans outside prison
        // are affected; the section reads the mood attribute directly.
        noMalus = true;
        AttributeValue moodValue = GetAttribute("mood");
        if (inPrison == false && hired == true) {
            // Mood itself is skipped because it is what the others change.
            foreach (KeyValuePair<string, AttributeValue> kvp in attributes) {
                if (kvp.Key.Equals("mood")) {
                    continue;
                }
                // Religion only decays for populations that have religion buildings.
                if (kvp.Key.Equals("religion") && Population.religionBuildings.Length == 0) {
                    continue;
                }

                // Night-only attributes pause in daylight, and a building that provides an
                // attribute pauses its decay while the human is inside.
                if (kvp.Value.gameAttribute.consumeAtNight == true && GameWeather.Instance.WeatherIsNight == false) {
                    continue;
                }

                if (insideBuilding != null) {
                    if (insideBuilding.HasConsumeAttribute(kvp.Value.gameAttribute) == true) {
                        continue;
                    }
                }

                // Falling attributes lose dTickValue per tick; BufferTime counts ticks at zero or
                // below. Once the value is at or below criticalAfter, mood loses dTickMalus each
                // tick. Example: value 0.3, step 0.01, critical 0.2 means mood penalties start
                // after 10 ticks at normal speed.
                if (kvp.Value.gameAttribute.substractTick) {
                    kvp.Value.Value -= kvp.Value.gameAttribute.dTickValue.Get() * Time.timeScale;
                    if (kvp.Value.Value <= 0) {
                        kvp.Value.BufferTime += 1f * Time.timeScale;
                    }
                    else {
                        kvp.Value.BufferTime = 0;
                    }
                    if (kvp.Value.gameAttribute.tickMalus != 0 && kvp.Value.Value <= kvp.Value.gameAttribute.criticalAfter) {
                        moodValue.Value -= kvp.Value.gameAttribute.dTickMalus.Get() * Time.timeScale;
                        noMalus = false;
                    }
                }
                else {
                    // Rising attributes work the other way round: BufferTime counts ticks at 1 or
                    // above, and the penalty applies while the value is above criticalAfter.
                    // CantHoldShit reads this BufferTime.
                    kvp.Value.Value += kvp.Value.gameAttribute.dTickValue.Get() * Time.timeScale;
                    if (kvp.Value.Value >= 1) {
                        kvp.Value.BufferTime += 1f * Time.timeScale;
                    }
                    else {
                        kvp.Value.BufferTime = 0;
                    }
                    if (kvp.Value.gameAttribute.tickMalus != 0 && kvp.Value.Value > kvp.Value.gameAttribute.criticalAfter) {
                        moodValue.Value -= kvp.Value.gameAttribute.dTickMalus.Get() * Time.timeScale;
                        noMalus = false;
                    }
                }
            }

            // Only the current population's needs decay. The explicit cast means each entry there
            // must be a ResourceType.
            foreach (GameType type in Population.needs) {
                ResourceType resType = (ResourceType)type;

                NeedValue need = null;
                needs.TryGetValue(resType.TypeName, out need);

                if (need == null) {
                    continue;
                }

                // Needs for settled people pause while homeless, night needs pause by day, and
                // sleep needs pause while awake.
                if (need.gameType.onlyUseIfSettled == true && IsHomeless == true) {
                    continue;
                }

                if (need.gameType.consumeAtNight == true && GameWeather.Instance.WeatherIsNight == false) {
                    continue;
                }

                if (need.gameType.consumeAtSleep == true && status != HumanStatus.Sleeping) {
                    continue;
                }

                // Same decay and penalty rule as the attributes, except that tickMalus is not
                // required to be nonzero here.
                if (need.gameType.substractTick == true) {
                    need.Value -= need.gameType.dTickValue.Get() * Time.timeScale;
                    if (need.Value <= 0) {
                        need.BufferTime += 1f * Time.timeScale;
                    }
                    else {
                        need.BufferTime = 0;
                    }
                    if (need.Value <= need.gameType.criticalAfter) {
                        moodValue.Value -= need.gameType.dTickMalus.Get() * Time.timeScale;
                        noMalus = false;
				    }
                }
                else {
                    need.Value += need.gameType.dTickValue.Get() * Time.timeScale;
                    if (need.Value >= 1) {
                        need.BufferTime += 1f * Time.timeScale;
                    }
                    else {
                        need.BufferTime = 0;
                    }
                    if (need.Value > need.gameType.criticalAfter) {
                        moodValue.Value -= need.gameType.dTickMalus.Get() * Time.timeScale;
                        noMalus = false;
                    }
                }
            }

            // Positive influences raise mood; any negative one counts as a penalty.
            for (int i = 0; i < influences.Count; i++) {
                moodValue.Value += influences[i].bonusMalus * Time.timeScale;

                if (influences[i].bonusMalus < 0) {
                    noMalus = false;
                }
            }

            // Homeless hired humans that have finished entering town lose mood each tick. The
            // homeless message is posted at most every 300 seconds per town and only if the
            // setting allows it; the other branch just refreshes the cooldown.
            if (hired == true && IsHomeless == true && entersTown == false) {
                moodValue.Value -= GameManager.Instance.dHomelessMoodMalus.Get() * Time.timeScale;
                noMalus = false;
                if (GameMessages.OnCooldownOnce(humanHomelessString)) {
                    if (GameMessages.OnCooldown(humanHomelessString) == false) {
                        if (PlayerPrefs.GetInt("settings.message_types.resident_homeless", 1) == 1) {
                            GameMessages.AddMessage(string.Format(ScriptLocalization.Get("human/messages/homeless"), GetHall().cityName), this, "icon_homeless");
                        }
                        GameMessages.SetCooldown(humanHomelessString, 300f);
                    }
                }
                else {
                    GameMessages.SetCooldown(humanHomelessString, 300f);
                }
            }

            // A missing religion building costs mood each tick. The church message is posted only
            // once the religion value has fallen to consumeAfter, at most every 300 seconds per
            // town.
            if (ReligionBuildingsPresent == false && Population.religionBuildings.Length > 0) {
                moodValue.Value -= GameManager.Instance.dChurchMoodMalus.Get() * Time.timeScale;
                noMalus = false;
                if (Religion.Value <= Religion.gameAttribute.consumeAfter) {
                    if (GameMessages.OnCooldown(humanChurchNeededString) == false) {
                        GameMessages.AddMessage(string.Format(ScriptLocalization.Get("human/messages/religion"), GetHall().cityName), this, "icon_religion");
                        GameMessages.SetCooldown(humanChurchNeededString, 300f);
                    }
                }
            }

            // Town crime at or above crimeAffectsHumansAt costs mood.
            if (hired == true && HumanHall != null && HumanHall.Crime >= GameManager.Instance.crimeAffectsHumansAt) {
                moodValue.Value -= GameManager.Instance.dCrimeMoodMalus.Get() * Time.timeScale;
                noMalus = false;
            }


            if (hired == true && Hunger <= 0.2f) {
                // Hunger at or below 0.2 costs mood but leaves noMalus set.
                moodValue.Value -= GameManager.Instance.hungerMoodMalus.Get() * Time.timeScale;
            }

            // Disease costs mood, and injury costs mood only when there is no disease. Below 0.2
            // health an injured, player-controlled human is handed back to the AI, with cooldown
            // 100.
            if (disease != HumanDiseaseType.None) {
                moodValue.Value -= GameManager.Instance.dDiseaseMoodMalus.Get() * Time.timeScale;
                noMalus = false;
            }
            else if (Injured == true) {
                moodValue.Value -= GameManager.Instance.dInjuredMoodMalus.Get() * Time.timeScale;
                noMalus = false;
                if (Health < 0.2f) {
                    if (isPlayerControlled.Value == true) {
                        if (GameMessages.OnCooldown(humanInjuredCooldownString) == false) {
                            GameMessages.SetCooldown(humanInjuredCooldownString, 100);
                            SetPlayerControlled(false);
                        }
                    }
                }
            }

            // Only when no penalty applied this tick does mood get the bonus.
            if (noMalus == true) {
                moodValue.Value += GameManager.Instance.dNoMalusMoodBonus.Get() * Time.timeScale;
            }
        }
        #endregion

        #region ResetTree
        // Any mood below 0.98 restarts the upgrade countdown and removes level-up icons, so
        // upgrades need mood to stay at 0.98 or above.
        if (moodValue.Value < 0.98f) {
            ResetUpgrade();
        }
        #endregion
        #endregion
        #region Icons
        // The Zzz icon shows for a player-controlled human that neither moves nor attacks.
        if (isPlayerControlled.Value == true && status != HumanStatus.Moving && attackTarget == null) {
            AddIcon("Zzz");
        }
        else {
            if (HasIcon("Zzz") == true) {
                RemoveIcon("Zzz");
            }
        }

        if (scaredEntity != null) {
            AddIcon("Scared");
        }
        else {
            if (HasIcon("Scared") == true) {
                RemoveIcon("Scared");
            }
        }
        #endregion

        // Weapons marked for unequipping are dropped only once the human is outside a building.
        if (TryUnequip == true && IsInside() == false) {
            DropWeapon();
            TryUnequip = false;
        }

        #region RageLogic
        // The rage cycle. Mood at or below rageWhenMoodLess starts a pending rage with a random
        // delay. While it is pending, a bad-mood message repeats at half the delay. After the
        // delay FindRageTarget tries to start rage. Mood above stopRageWhenMoodOver cancels a
        // pending rage or ends rage once no target is left.
        FindEnemyInRange();
        // Rage with no target left ends once mood has recovered; the controlled bad-mood cooldown
        // is cleared too.
        if (IsRaging == true && attackTarget == null && Mood > GameManager.Instance.stopRageWhenMoodOver) {
            rageAttackDelayTime = 0f;
            rageAttackDelay = 0f;
            RemoveIcon("BadMood");
            RemoveIcon("Rage");
            IsRaging = false;
            GameMessages.RemoveCooldown(humanBadMoodControlledString);
        }
        else if (IsRaging == true && attackTarget == null) {
            // Still raging without a target: look for a new one and take control away from the
            // player.
            FindRageTarget();
            if (isPlayerControlled.Value == true) {
                SetPlayerControlled(false);
            }
        }
        else if (IsRaging == false && rageAttackDelayTime != 0f && Mood > GameManager.Instance.stopRageWhenMoodOver) {
            // Mood recovered before the rage started: cancel the pending countdown.
            rageAttackDelayTime = 0f;
            rageAttackDelay = 0f;
            RemoveIcon("BadMood");
        }
        else if(rageAttackDelayTime == 0f && Mood <= GameManager.Instance.rageWhenMoodLess) {
            // Starts the countdown. With a drawn delay of 200, the bad-mood message repeats at
            // most every 100, and rage is tried 200 in-game time units later.
            rageAttackDelayTime = GameManager.InGameTimeGone;
            rageAttackDelay = UnityEngine.Random.Range(GameManager.Instance.rageDelayMin, GameManager.Instance.rageDelayMax);
            if (HasIcon("BadMood") == false) {
                AddIcon("BadMood");
            }
        }
        else if (rageAttackDelayTime != 0f && IsRaging == false && GetHall() != null) {
            // Warning while rage is pending.
            if (GameMessages.OnCooldown(humanBadMoodString) == false) {
                GameMessages.AddMessage(string.Format(ScriptLocalization.Get("human/messages/bad_mood"), GetHall().cityName), this, "icon_bad_mood");
                GameMessages.SetCooldown(humanBadMoodString, rageAttackDelay/2);
                if (HasIcon("BadMood") == false) {
                    AddIcon("BadMood");
                }
            }

            // After 100 units of pending bad mood, a player-controlled human is handed back to the
            // AI, at most once per rageAttackDelay.
            if (GameManager.InGameTimeGone - rageAttackDelayTime >= 100f && isPlayerControlled.Value == true) {
                if (GameMessages.OnCooldown(humanBadMoodControlledString) == false) {
                    GameMessages.SetCooldown(humanBadMoodControlledString, rageAttackDelay);
                    SetPlayerControlled(false);
                }
            }
        }

        // When the delay has run out, a found target starts the rage, with message, icon and loss
        // of player control. With no target in range the check repeats every tick.
        if (IsRaging == false && rageAttackDelayTime != 0f && GameManager.InGameTimeGone - rageAttackDelayTime >= rageAttackDelay) {
            FindRageTarget();
            if (IsRaging) {
                GameMessages.AddMessage(string.Format(ScriptLocalization.Get("human/messages/raging"), GetHall().cityName), this, "icon_rage");
                if (HasIcon("Rage") == false) {
                    AddIcon("Rage");
                }
                if (isPlayerControlled.Value == true) {
                    SetPlayerControlled(false);
                }
            }
        }
        #endregion
        #region Gave Up
        if (GaveUp) {
            GaveUpTime += 1f * Time.timeScale;
        }
        // The tree's attack cooldown counts up with game speed.
        if (attackCooldown != null) {
            attackCooldown.Value += 1f * Time.timeScale;
        }
        #endregion

        #region HomelessIcon
        // The Homeless icon tracks homeBuilding for hired, living humans.
        if (IsDead == false && hired == true) {
            if (homeBuilding == null) {
                if (HasIcon("Homeless") == false) {
                    AddIcon("Homeless");
                }
            }
            else if (HasIcon("Homeless") == true) {
                RemoveIcon("Homeless");
            }
        }
        #endregion

        #region DiseasIcon
        // The Injured icon is added when health is below full and the human has no disease; a
        // disease icon takes its place.
        if (Health < 1 && disease == HumanDiseaseType.None && HasIcon("Injured") == false && IsDead == false) {
            AddIcon("Injured");
        }

        // Sick or hurt non-bandits trigger a missing-doctor warning when their home town has no
        // doctor building, at most every 180 seconds per town, if either message setting is on.
        if (Health < 1 || disease != HumanDiseaseType.None) {
            if (Job != JobType.Bandit) {
                Hall city = GetHall();
                if (city != null) {
                    List<Building> hospitals = GameBuildings.gb.ByEntityType(EntityType.DoctorBuilding, city.EntityId, false);
                    if (hospitals.Count == 0 && GameMessages.OnCooldown(humanDoctorMissingString) == false) {
                        if (PlayerPrefs.GetInt("settings.message_types.resident_injured", 1) == 1 || PlayerPrefs.GetInt("settings.message_types.resident_sick", 1) == 1) {
                            string musage = (disease != HumanDiseaseType.None ? GameManager.Instance.GetDiseaseByType(disease).icon : "icon_injured");
                            GameMessages.AddMessage(string.Format(ScriptLocalization.Get("human/messages/doc_missing"), city.cityName), this, musage);
                        }
                        GameMessages.SetCooldown(humanDoctorMissingString, 180f);
                    }
                }
            }
        }
        #endregion

        #region BleedingIcon
        // Bleeding effects pause while in water.
        if (IsBleeding) {
            if (InWater == false) {
                StartBleeding();
            }
            else {
                StopBleeding();
            }
        }
        #endregion

        #region BTTikcManger

        // Idle or chilling humans that nobody attacks drop to low tree priority after 30 ticks.
        if (behaviorTree != null) {
            if (status == HumanStatus.Idle || status == HumanStatus.Chilling) {
                if (attackedFrom.Count == 0 && statusTime >= 30) {
                    behaviorTree.SetPriority(TickPriority.Low);
                }
            }
        }
        #endregion;

        #region Idle Animations Time
        // A player-controlled human that has been idle for 10 ticks puts its job item away.
        if (status == HumanStatus.Idle || status == HumanStatus.Chilling) {
            if (statusTime >= 10 && currentJobItem != JobItem.None && isPlayerControlled.Value == true) {
                UnsetJobItem();
            }
        }
        #endregion;

        #region CheckFootpath
        // At most every 10 real seconds, a moving human on mud may leave a ground object, if
        // footpaths are enabled in the settings.
        if (CanPlaceDirtObjects == true &&
            PlayerPrefs.GetInt("settings.gameplay.hidefootpaths", 0) == 0 &&
            status == HumanStatus.Moving &&
            Time.realtimeSinceStartup - lastGroundCheck >= 10f && IsMudGround(RawCachedTransform)) {
            lastGroundCheck = Time.realtimeSinceStartup;

            // One ground object kind is picked at random, and objects with its tag on layer 28
            // within checkRadius are counted.
            GroundObjectEvent ev = GameObjects.Instance.groundObjects[UnityEngine.Random.Range(0, GameObjects.Instance.groundObjects.Length)];
            Collider[] cols = Physics.OverlapSphere(RawCachedTransform.position, ev.checkRadius, 1 << 28);
            int count = 0;

            foreach (Collider c in cols) {
                if (c.gameObject.CompareTag(ev.tag)) {
                    count++;
                }
            }

            // The object spawns only below its density limit, on terrain at least 9.99 high, and
            // with no colliders of layers 29 or 10 within buildingRadius.
            if (count < ev.maxAmountInRadius && Terrain.activeTerrain.SampleHeight(RawCachedTransform.position) >= 9.99f && !Physics.CheckSphere(RawCachedTransform.position, ev.buildingRadius, 1 << 29 | 1 << 10)) {
                //Spawn Objects
                Vector3 gorPosition = RawCachedTransform.position;
                gorPosition.y = 10f;
                GroundObject go = GameObjects.CreateObject(ev.type.entityType, gorPosition, RawCachedTransform.rotation, UnityEngine.Random.Range(0, ev.type.templates.Length));
                if (go != null) {
                    go.OnPlaced();
                }
            }
        }
        #endregion

        // A human at zero health stops moving, with the tree forced to stop.
        if (Health <= 0 && status == HumanStatus.Moving) {
            StopMoving(true);
        }
    }

    /// <summary>
    /// Drops the Colt if the human has one, otherwise the rifle, as one ground resource. The town
    /// id is the home town only when the drop point lies inside its territory, otherwise 0.
    /// </summary>
    public void DropWeapon() {
        if (HasColt == false && HasRifle == false) {
            return;
        }

        EntityType weapon = HasColt ? EntityType.Colt : EntityType.Winchester;
        Vector3 orgPosition = CachedTransform.position;
        orgPosition.y = 10f;
        int townId = GetHall() != null && GetHall().PointInTerritory(CachedTransform.position) ? homeTownEntityId : 0;
        GroundResources.Add(weapon, townId, 1, (SlotType)GameManager.SlotTypeHighestBitMask, orgPosition, CachedTransform.eulerAngles.y, true, 9);
        if (weapon == EntityType.Colt) {
            HasColt = false;
            ShowColt(false);
        }
        else if (weapon == EntityType.Winchester) {
            HasRifle = false;
            ShowRifle(false);
        }
        Shine = false;
    }

	/// <summary>
	/// Mud needs a dirt colour of at least 191 at the feet and at 0.5 ahead and behind, so a single
	/// dirty spot is not enough.
	/// </summary>
	bool IsMudGround (Transform humanTransform) {
		if (DirtPainter.GetColor (humanTransform.position) < 191f) {
			return false;
		}

		if (DirtPainter.GetColor (humanTransform.position + (humanTransform.forward * 0.5f)) < 191f) {
			return false;
		}

		if (DirtPainter.GetColor (humanTransform.position - (humanTransform.forward * 0.5f)) < 191f) {
			return false;
		}

		return true;
    }

    /// <summary>
    /// Restarts upgrade progress from now and removes any level-up icon of every population tier.
    /// </summary>
    public void ResetUpgrade() {
        upgradeTimer = GameManager.InGameTimeGone;
        foreach (Population pop in GameCreatures.gc.populations) {
            if (HasIcon("lvlUP" + pop.type) == true) {
                RemoveIcon("lvlUP" + pop.type);
            }
        }
    }

    /// <summary>
    /// Moves the start time back by half the upgrade time; with upgradeTimeToNextLevel 600 the
    /// timer starts 300 in the past.
    /// </summary>
    public void WaitForUpgrade() {
        upgradeTimer = GameManager.InGameTimeGone - (Population.upgradeTimeToNextLevel / 2);
    }

    /// <summary>
    /// Unlike HumanHall, it returns null when no building has homeTownEntityId, which is the case
    /// for id 0.
    /// </summary>
    public Hall GetHall() {
        Building hall = GameBuildings.ById(homeTownEntityId);
        if (hall != null) {
            return (Hall)hall;
        }

        return null;
    }

    /// <summary>
    /// Called when a resource is produced, so humans still looking for a gun try again as soon as a
    /// Colt or Winchester appears.
    /// </summary>
    public void ResourceProducedNotice(EntityType type) {
        if (IsLookingForColt == true && type == EntityType.Colt) {
            FindWeaponInTown(EntityType.Colt);
        }
        else if (IsLookingForRifle == true && type == EntityType.Winchester) {
            FindWeaponInTown(EntityType.Winchester);
        }
    }

    /// <summary>
    /// Stops both gun searches and cancels a running personal gun transport. The held gun itself is
    /// dropped later in the live tick, once the human is outside.
    /// </summary>
    public void UnequipWeapon() {
        FindColt(false);
        FindWinchester(false);
        if (HasTransport == true && currentTransport.personalConsume == true) {
            if (currentTransport.ResourceEntityType == EntityType.Colt || currentTransport.ResourceEntityType == EntityType.Winchester) {
                currentTransport.Cancel();
            }
        }
        if (HasColt == true || HasRifle == true) {
            TryUnequip = true;
        }
    }

    /// <summary>
    /// With armed residents enabled in the town, a rifle is tried first, then a Colt; otherwise
    /// only a search already flagged by FindColt or FindWinchester is retried. It returns false
    /// when a gun is already held.
    /// </summary>
    public bool LookForWeapons() {
        if (HasColt == true || HasRifle == true) {
            return false;
        }

        if (GetHall() != null && GetHall().armResidents == true) {
            bool res = FindWeaponInTown(EntityType.Winchester);
            if (res == false) {
                res = FindWeaponInTown(EntityType.Colt);
            }

            return res;
        }
        else {
            if (IsLookingForColt == true) {
                return FindWeaponInTown(EntityType.Colt);
            }
            else if (IsLookingForRifle == true) {
                return FindWeaponInTown(EntityType.Winchester);
            }
        }
        return false;
    }

    public void FindColt(bool find) {
        if (find == true) {
            IsLookingForColt = true;
            FindWeaponInTown(EntityType.Colt);
        }
        else {
            IsLookingForColt = false;
        }
    }

    public void FindWinchester(bool find) {
        if (find == true) {
            IsLookingForRifle = true;
            FindWeaponInTown(EntityType.Winchester);
        }
        else {
            IsLookingForRifle = false;
        }
    }

    /// <summary>
    /// No new gun searches while an unequip is pending, so the human does not pick up a gun it is
    /// about to drop.
    /// </summary>
    public bool FindWeaponInTown(EntityType type) {
        if (TryUnequip == true) {
            return false;
        }

        return FindConsumeResourceInTown(type);
    }

    /// <summary>
    /// Creates a personal transport that brings one unit of the resource to this human, taken from
    /// the nearest storage building or split from an open transport. It returns false while the
    /// human already has a transport or when the resource cannot be consumed from storage.
    /// </summary>
    public bool FindConsumeResourceInTown(EntityType type) {
        if (HasTransport == true) {
            return false;
        }
        if (GameResources.GetResourceTypeByEntityType(type).canConsumeFromStorage == false) {
            return false;
        }

        Building nearestResource = null;
        float nearestdistance = float.MaxValue;
        List<Building> buildingList = WorldEventHandler.Instance.GetBuildings.Get().ByTownId(homeTownEntityId);
        for (int i = 0; i < buildingList.Count; i++) {
            // Candidate buildings must be finished consume buildings with at least one unit free
            // for consumption.
            if (buildingList[i].Unfinished == false && buildingList[i].BuildingType.isConsumeBuilding && buildingList[i].ResourceIsAvailable(type, 1, SlotType.ForConsumption, false)) {
                float distance = Vector3.Distance(CachedTransform.position, buildingList[i].CachedTransform.position);
                if (distance < nearestdistance) {
                    nearestResource = buildingList[i];
                    nearestdistance = distance;
                }
            }
        }

        GameTransport nearestTransport = null;
        for (int i = 0; i < GameTransports.TransportList.Count; i++) {
            // Open transports in this town with a source but no destination, for the same
            // resource, compete on distance with the best building, because they share
            // nearestdistance; the closer option wins.
            if (GameTransports.TransportList[i].Occupied == false && GameTransports.TransportList[i].Canceled == false && GameTransports.TransportList[i].TownId == homeTownEntityId && GameTransports.TransportList[i].FromId != 0 && GameTransports.TransportList[i].ToEntityId == 0 && GameTransports.TransportList[i].ResourceEntityType == type) {
                float distance = GameTransports.TransportList[i].DistanceToHuman(this);
                if (distance < nearestdistance) {
                    nearestTransport = GameTransports.TransportList[i];
                    nearestdistance = distance;
                }
            }
        }

        if (nearestTransport != null) {
            AddConsumeGoodTransport(nearestTransport, type);
            return true;
        }

        if (nearestResource != null) {
            // The storage transport is claimed right away and removed entirely if cancelled.
            GameTransport newTransport = GameTransports.AddTransport("findConsumeGoodStorage", homeTownEntityId, nearestResource.EntityId, EntityId, type, 1, false, SlotType.ForConsumption);
            newTransport.personalConsume = true;
            newTransport.Occupied = true;
            newTransport.OccupiedBy = this;
            newTransport.CancelType = TransportCancelType.RemoveAfterCancel;
            currentTransport = newTransport;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds a new transport from the open transport's source to this human and keeps the original
    /// as mergedTransport. The original is removed from the global list, and cancelling the new one
    /// rebuilds it through RestoreToMergedTransport.
    /// </summary>
    private void AddConsumeGoodTransport(GameTransport nearestTransport, EntityType type) {
        GameTransport newTransport = GameTransports.AddTransport("findConsumeGoodTransport", homeTownEntityId, nearestTransport.FromId, EntityId, type, 1, false, SlotType.ForConsumption);
        newTransport.isFromTransport = false;
        newTransport.personalConsume = true;
        newTransport.Occupied = true;
        newTransport.OccupiedBy = this;
        newTransport.mergedTransport = nearestTransport;
        newTransport.fromGround = nearestTransport.fromGround;
        newTransport.CancelType = TransportCancelType.MergeAfterCancel;
        currentTransport = newTransport;
        GameTransports.RemoveTransportById(nearestTransport.TransportId);
    }

    private void FindFireInRange() {
        if (onFireBuilding == null && isOnHorse == false) {
            List<Building> buildings = GameBuildings.gb.ByTownId(homeTownEntityId);
            if (buildings.Count == 0) {
                return;
            }

            float dist = 0;
            Building onFire = null;
            for (int i = 0; i < buildings.Count; i++) {
                if (buildings[i].IsOnFire == false) {
                    continue;
                }

                if (buildings[i].IsDestroyed || buildings[i].IsDespawned) {
                    continue;
                }
                float temp = Vector3.Distance(buildings[i].CachedTransform.position, CachedTransform.position);
                if (dist == 0 || dist > temp) {
                    if (temp < 40f) {
                        if (buildings[i].AmountOfHumansWithOnFireBuilding() < 6) {
                            onFire = buildings[i];
                            dist = temp;
                        }
                    }
                }
            }

            if (onFire != null) {
                onFireBuilding = onFire;
                if (HasTransport == true && HasCarryResource == false) {
                    currentTransport.Canceled = true;
                }
            }
        }
    }

    /// <summary>
    /// Returns at once while inside. Otherwise it takes the first eligible target found within 10
    /// m, in collider order rather than by distance. Buildings qualify only on Hard difficulty and
    /// must be finished, attackable and not the one the human is inside; humans must be alive and
    /// outside.
    /// </summary>
    private void FindRageTarget() {
        if (IsInside()) {
            return;
        }
        colsInRange = Physics.OverlapSphere(CachedTransform.position, 10f, 1 << 10 | 1 << 14);
        for (int i = 0; i < colsInRange.Length; i++) {

            if (colsInRange[i].transform.transform.parent == CachedTransform) {
                continue;
            }

            if (colsInRange[i].gameObject.activeInHierarchy == false) {
                continue;
            }

            GameEntity gs = colsInRange[i].transform.GetComponent<GameEntity>();
            if (gs == null) {
                gs = colsInRange[i].transform.parent.GetComponent<GameEntity>(); 
            }
            if (GameManager.Instance.Difficulty == DifficultyMode.Hard && gs is Building) {
                Building b = (Building)gs;
                // && binds tighter than ||, so this skips unfinished buildings and the building
                // the human is inside.
                if (b.Unfinished == true || isInside && insideBuilding == b) {
                    continue;
                }
                else if (b.BuildingType.canAttacked == false) {
                    continue;
                }

                attackTarget = b;
                IsRaging = true;
                scaredEntity = null;
                return;
            }
            else if (gs is Human) {
                Human h = (Human)gs;
                if (h.IsDead || h.IsDespawned || h.IsInside()) {
                    continue;
                }
                IsRaging = true;
                scaredEntity = null;
                Attack(h, true);
                return;
            }
        }
    }

    /// <summary>
    /// Stores the group without this human, so leader and retaliation loops never reach it.
    /// </summary>
    public void SetBanditMembers(List<Human> members) {
        banditMembers.Clear();
        for (int i = 0; i < members.Count; i++) {
            if (members[i] != this) {
                banditMembers.Add(members[i]);
            }
        }
    }

    /// <summary>
    /// Looks for enemies within 15 m. A suitable target is attacked immediately; a threat that
    /// cannot be fought becomes the nearest scaredEntity. No scan happens while the human has a
    /// target, a player order, a job item, is entering or leaving town, or is inside a building
    /// that is not for defence.
    /// </summary>
    protected void FindEnemyInRange() {
        if (attackTarget != null) {
            return;
        }
        if (actionToDo == PlayerAction.Attack && attackTarget == null) {
            actionToDo = PlayerAction.None;
        }

        if (actionToDo != PlayerAction.None) {
            return;
        }

        if (currentJobItem != JobItem.None) {
            return;
        }

        if (entersTown == true || leavesTown == true || leavesTownRunning == true) {
            return;
        }

        if (IsInsideFrontDoor() || IsInside()) {
            if (insideBuilding != null && insideBuilding.BuildingType.isDefenseBuilding) {
            }
            else {
                return;
            }
        }

        // At most one scan every 2 seconds of game time.
        if (lastEnemyCheck + 2f > Time.time) {
            return;
        }

        lastEnemyCheck = Time.time;
        
        // Only the 20 slots of the buffer are filled, so count is at most 20.
        int count = Physics.OverlapSphereNonAlloc(CachedTransform.position, 15f, enemyColsInRange, 1<<14 | 1<<17);
        float foundDistance = float.MaxValue;
        GameEntity foundGE = null;
        if (count != 0) {
            for (int i = 0; i < count; i++) {
                if (enemyColsInRange[i] == null) {
                    continue;
                }

                if (enemyColsInRange[i].transform.parent == CachedTransform) {
                    continue;
                }

                if (enemyColsInRange[i].gameObject.activeInHierarchy == false) {
                    continue;
                }

                // The entity component is looked up on the parent first, then on the collider's
                // own transform.
                GameEntity e = enemyColsInRange[i].transform.parent.GetComponent<GameEntity>();

                if (e == null) {
                    e = enemyColsInRange[i].transform.GetComponent<GameEntity>();
                }

                // Hits out of sight or on attack cooldown are skipped before any further checks.
                if (InSight(e, 1 << 29, 1.5f) == false) {
                    continue;
                }

                if (e is Creature && IsOnAttackCooldown((Creature)e) == true) {
                    continue;
                }

                if (e is Animal) {
                    Animal tempAnimal = (Animal)e;
                    if (tempAnimal.IsDead) {
                        continue;
                    }
                    if (tempAnimal.IsAggressive) {
                        // && binds first: either the stance is Offensive, or the human is armed
                        // and the animal has no target. Unarmed fighters need the animal to be
                        // attacking on sight and to have no more than 5 melee attackers; armed
                        // fighters need it within AttackRange.
                        if (stance == HumanStance.Offensive || IsArmed && tempAnimal.attackTarget == null) {
                            //Do not Attack when The animal has melee attackers >= 5
                            if (tempAnimal.AmountOfMeleeAttackers > 5 && !IsArmed) {
                                continue;
                            }

                            float distance = Vector3.Distance(enemyColsInRange[i].transform.position, CachedTransform.position);
                            if (IsArmed == false && tempAnimal.AttackOnSight == false) {
                                continue;
                            }

                            if (IsArmed == true && distance >= AttackRange) {
                                continue;
                            }

                            if (status == HumanStatus.Moving) {
                                if (IsCarryGoods((GameResource)null) || attackTarget != tempAnimal) {
                                    StopMoving();
                                }
                            }

                            attackTarget = tempAnimal;
                            if (attackTarget.cellObject2 != null) {
                                attackTarget.cellObject2.disableDeactivation = true;
                            }
                            return;
                        }
                        else {
                            // Aggressive animals this human will not fight are candidates to
                            // avoid; the nearest one wins.
                            float distance = Vector3.Distance(enemyColsInRange[i].transform.position, CachedTransform.position);
                            if (distance < foundDistance) {
                                foundGE = tempAnimal;
                                foundDistance = distance;
                            }
                        }
                    }
                }
                else if (e is Human) {
                    Human tempHuman = (Human)e;
                    // Dead humans and humans who gave up are never targets.
                    if (tempHuman.IsDead || tempHuman.GaveUp) {
                        continue;
                    }

                    // Party members that are not aggressive never pick human targets.
                    if (IsInParty == true && PartyMemberIsAgressive == false) {
                        continue;
                    }

                    // Hostile means attacking on sight, or outside the party when this human is in
                    // one. Fellow bandits, fellow Indians, the same party and, for unhired NPCs,
                    // humans entering or leaving town are exempt.
                    if (tempHuman.AttackOnSight == true || (IsInParty == true && tempHuman.IsInParty == false)) {
                        if (Job == JobType.Bandit && tempHuman.Job == JobType.Bandit) {
                            continue;
                        }
                        if (this is Indian && tempHuman is Indian) {
                            continue;
                        }
                        if (HumanType.isNPC == true && hired == false && (tempHuman.entersTown == true || tempHuman.leavesTown == true)) {
                            continue;
                        }

                        if (IsInParty == true && partyId == tempHuman.partyId) {
                            continue;
                        }

                        // Offensive humans attack; defensive ones attack only when armed and the
                        // enemy targets a building. Unarmed attackers join only while the target
                        // has 5 or fewer melee attackers, and unarmed bandits in a party wait
                        // unless standing on their point.
                        if (
                            stance == HumanStance.Offensive ||
                            ((stance == HumanStance.Defensive && tempHuman.attackTarget is Building && IsArmed == true))
                        ) {
                            if (IsArmed == true || (IsArmed == false && tempHuman.AmountOfMeleeAttackers <= 5)) {
                                if (Job == JobType.Bandit && banditType == BanditEventType.None && IsArmed == false && IsInParty == true && HasOccupiePositionOnPoint == false) {
                                    continue;
                                }

                                float distance = Vector3.Distance(enemyColsInRange[i].transform.position, CachedTransform.position);

                                if (status == HumanStatus.Moving) {
                                    if (IsCarryGoods((GameResource)null) || attackTarget != tempHuman) {
                                        StopMoving();
                                    }
                                }

                                attackTarget = tempHuman;
                                return;
                            }
                        }

                        // Defensive Indians, and defensive unarmed humans facing an armed enemy,
                        // keep the nearest such enemy as someone to avoid.
                        if (stance == HumanStance.Defensive) {
                            if (tempHuman.IsDead) {
                                continue;
                            }

                            if (this is Indian || (tempHuman.IsArmed == true && IsArmed == false)) {
                                float distance = Vector3.Distance(enemyColsInRange[i].transform.position, CachedTransform.position);
                                if (distance < foundDistance) {
                                    foundGE = tempHuman;
                                    foundDistance = distance;
                                }
                            }
                        }
                    }
                }
            }
        }

        // An avoided threat raises tree priority and stops AI-driven movement so the tree can
        // react.
        if (foundGE != null) {
            if (behaviorTree) {
                behaviorTree.SetPriority(TickPriority.High);
            }

            if (status == HumanStatus.Moving && scaredEntity == null && isPlayerControlled.Value == false) {
                StopMoving();
            }

            scaredEntity = foundGE;
        }
        else if (this is Indian) {
            scaredEntity = null;
        }
    }

    private void CreateShuffleBags() {
        if (fluBag == null) {
            fluBag = new ShuffleBag<bool>();
        }
        else {
            fluBag.EmptyTheBag();
        }

        int accInt = (int)(GameManager.Instance.GetDiseaseByType(HumanDiseaseType.Flu).GetInfectionRate() * Accommodation);
        fluBag.AddValue(true, accInt);
        fluBag.AddValue(false, 20000 - accInt);
        lastAccommodation = Accommodation;
    }

    /// <summary>
    /// Consumption trips are blocked while working, following a player order, carrying goods,
    /// holding a job item, or driving an undertaker cart.
    /// </summary>
    public bool CanGoConsume() {
        if (isWorking) {
            return false;
        }

        if (actionToDo != PlayerAction.None) {
            return false;
        }

        if (IsCarryGoods((GameResource)null) == true) {
            return false;
        }

        if (currentJobItem != JobItem.None) {
            return false;
        }

        if (Job == JobType.Undertaker && connectedCart != null) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same as CanGoConsume, except that player orders and job items do not block a doctor visit.
    /// </summary>
    public bool CanGoToDoctor() {
        if (isWorking) {
            return false;
        }

        if (IsCarryGoods((GameResource)null) == true) {
            return false;
        }

        if (Job == JobType.Undertaker && connectedCart != null) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Grants the disease's immunity time and removes the icon named after the disease type, which
    /// is the name SetDisease used.
    /// </summary>
    public void HealDiseases() {
        if (disease == HumanDiseaseType.None) {
            return;
        }

        diseaseImmunity = GameManager.Instance.GetDiseaseByType(disease).immuneTimeAfterInfection;
        RemoveIcon(disease.ToString());
        disease = HumanDiseaseType.None;
        deathReason = DeathReason.None;
    }

    /// <summary>
    /// Restores full health and ends bleeding, returning the blood effect to its pool.
    /// </summary>
    public void HealUp() {
        Health = 1;
        RemoveIcon("Injured");
        IsBleeding = false;
        if (bleedingBlood != null) {
            PoolManager.Pools["Objects"].Despawn(bleedingBlood, PoolManager.Pools["Objects"].transform, string.Empty, true, true);
        }
        deathReason = DeathReason.None;
    }

    /// <summary>
    /// Ignored until the cell object has been baked once. It hides the body, restores it after 10
    /// seconds, shows a skeleton for the first second and stops movement. DespawnLightningSkeleton
    /// then applies the damage.
    /// </summary>
    public void HitByLightning() {
        if (cellObject2.bakedOnce == false) {
            return;
        }

        UnsetJobItem();
        hitByLightning = true;
        LightningController.Instance.CreateLightning(CachedTransform.position);
        // The first strike hides the baked cell object; a strike while it is still hidden disables
        // each LOD renderer instead.
        if (hiddenInBaker == false) {
            cellObject2.Hide();
            hiddenInBaker = true;
        }
        else {
            for (int lodL = 0; lodL < CachedBakerLODs.Length; lodL++) {
                for (int idx = 0; idx < CachedBakerLODs[lodL].lodLevels.Length; idx++) {
                    CachedBakerLODs[lodL].lodLevels[idx].renderer.enabled = false;
                }
            }
        }

        Invoke("RestoreLightningHit", 10f);

        StopMoving();

        lightningSkeleton = PoolManager.Pools["Objects"].Spawn("skeleton");
        lightningSkeleton.position = CachedTransform.position;
        lightningSkeleton.rotation = CachedTransform.rotation;

        Invoke("DespawnLightningSkeleton", 1f);
    }

    /// <summary>
    /// Runs one second after a strike: removes the skeleton, adds a burnt material, or a different
    /// one when inside a toilet, as second slot on each LOD renderer, shows only the current LOD,
    /// deals 0.5 damage and sends GetsHit to the tree.
    /// </summary>
    void DespawnLightningSkeleton() {
        if (lightningSkeleton != null) {
            PoolManager.Pools["Objects"].Despawn(lightningSkeleton, string.Empty, true, true);
            lightningSkeleton = null;
        }

        //change humans material
        Material useThis = (IsInside() && insideBuilding.entityType == EntityType.Toilet) ? GameManager.Instance.humanShitMaterial : GameManager.Instance.humanBurntMaterial;
        for (int lodL = 0; lodL < CachedBakerLODs.Length; lodL++) {
            Transform lastRenderer = null;
            for (int idx = 0; idx < CachedBakerLODs[lodL].lodLevels.Length; idx++) {
                // Consecutive LOD levels sharing a renderer transform are handled once, so the
                // material is not added twice.
                if (lastRenderer == CachedBakerLODs[lodL].lodLevels[idx].renderer.transform) {
                    continue;
                }

                lastRenderer = CachedBakerLODs[lodL].lodLevels[idx].renderer.transform;
                CachedBakerLODs[lodL].lodLevels[idx].renderer.sharedMaterials = new Material[2] { CachedBakerLODs[lodL].lodLevels[idx].renderer.sharedMaterials[0], useThis };
                if (ClusterManager2.currentLodIdx == idx) {
                    CachedBakerLODs[lodL].lodLevels[idx].renderer.enabled = true;
                }
                else {
                    CachedBakerLODs[lodL].lodLevels[idx].renderer.enabled = false;
                }
            }
        }

        Hit(null, 0.5f);
        hitByLightning = false;
        BehaviorTreeUtils.SendEventToTree(behaviorTree, "GetsHit");
    }

    /// <summary>
    /// Runs 10 seconds after a strike: shows the cell object again, keeps only the first material
    /// and disables the LOD renderers.
    /// </summary>
    void RestoreLightningHit() {
        cellObject2.Show();
        for (int lodL = 0; lodL < CachedBakerLODs.Length; lodL++) {
            Transform lastRenderer = null;
            for (int idx = 0; idx < CachedBakerLODs[lodL].lodLevels.Length; idx++) {
                if (lastRenderer == CachedBakerLODs[lodL].lodLevels[idx].renderer.transform) {
                    continue;
                }

                lastRenderer = CachedBakerLODs[lodL].lodLevels[idx].renderer.transform;
                CachedBakerLODs[lodL].lodLevels[idx].renderer.sharedMaterials = new Material[1] { CachedBakerLODs[lodL].lodLevels[idx].renderer.sharedMaterials[0] };
                CachedBakerLODs[lodL].lodLevels[idx].renderer.enabled = false;
            }
        }

        hiddenInBaker = false;
    }

    /// <summary>
    /// Uses up the carried resource. A gun replaces any held gun, which is dropped first, and ends
    /// that search. Other resources refill their need and their refill attribute to start values
    /// and play an eating or drinking sound.
    /// </summary>
    public void ConsumeCarry() {
        if (HasCarryResource == false) {
            return;
        }

        if (carryResource.ResourceType.entityType == EntityType.Colt) {
            DropWeapon();
            HasColt = true;
            ShowColt(true);
            IsLookingForColt = false;
            UnsetCarryResource();

            if (GameCreatures.ShowArmedResidents == true) {
                Shine = true;
            }

            return;
        }

        if (carryResource.ResourceType.entityType == EntityType.Winchester) {
            DropWeapon();
            HasRifle = true;
            ShowRifle(true);
            IsLookingForRifle = false;
            UnsetCarryResource();

            if (GameCreatures.ShowArmedResidents == true) {
                Shine = true;
            }

            return;
        }

        NeedValue need = GetNeed(carryResource.ResourceType.TypeName);
        if (need != null) {
            need.Value = need.gameType.startValue;
        }

        if (carryResource.ResourceType.consumptionRefillAttribute != null) {
            AttributeValue attribute = GetAttribute(carryResource.ResourceType.consumptionRefillAttribute.key);
            attribute.Value = attribute.gameAttribute.startValue;
        }
        if (carryResource.ResourceType.IsFood == true) {
            MasterAudio.PlaySound3DAtTransformAndForget("eating", CachedTransform, 1);
        }
        else if (carryResource.ResourceType.entityType == EntityType.Water) {
            MasterAudio.PlaySound3DAtTransformAndForget("drink", CachedTransform, 1);
        }

        UnsetCarryResource();
    }

    #region NeedsLogic
    /// <summary>
    /// Tries each attribute and then each need that the building provides, and uses the first one
    /// that is due. It returns the building's wait time, or 0 when nothing was consumed.
    /// </summary>
    public float ConsumeBuilding(Building b) {
        behaviorTree.SetPriority(TickPriority.High);

        // Some buildings serve only while a worker is inside.
        if (b.BuildingType.onlyConsumeWithWorkerInside == true && b.workersInside == 0) {
            return 0f;
        }

        for (int idx = 0; idx < b.BuildingType.consumeAttributes.Length; idx++) {
            AttributeValue consumeValue = GetAttribute(b.BuildingType.consumeAttributes[idx].key);
            if (consumeValue != null) {
                // Falling values are due below consumeAfter, and rising values at or above it.
                // Example: a falling attribute with consumeAfter 0.4 is served at 0.3 and skipped
                // at 0.5.
                if (consumeValue.gameAttribute.substractTick == true) {
                    if (consumeValue.Value >= consumeValue.gameAttribute.consumeAfter) {
                        continue;
                    }
                }
                else {
                    if (consumeValue.Value < consumeValue.gameAttribute.consumeAfter) {
                        continue;
                    }
                }

                if (consumeValue.gameAttribute.consumeAtNight == true && global::WorldEventHandler.Instance.WeatherIsNight.Get() == false) {
                    continue;
                }

                if (consumeValue.gameAttribute.consumeAtSleep == true && status != HumanStatus.Sleeping) {
                    continue;
                }
                
                // Attributes are reset to the building's configured start value, and only one is
                // served per call.
                consumeValue.Value = b.BuildingType.consumeAttributes[idx].startValue;
                return b.BuildingType.waitTimeAfterConsume;
            }
        }

        for (int idx = 0; idx < b.BuildingType.consumeNeeds.Length; idx++) {
            NeedValue consumeValue = GetNeed(b.BuildingType.consumeNeeds[idx].TypeName);
            if (consumeValue != null) {
                if (consumeValue.gameType.substractTick == true) {
                    if (consumeValue.Value >= consumeValue.gameType.consumeAfter) {
                        continue;
                    }
                }
                else {
                    if (consumeValue.Value < consumeValue.gameType.consumeAfter) {
                        continue;
                    }
                }

                if (consumeValue.gameType.consumeAtNight == true && global::WorldEventHandler.Instance.WeatherIsNight.Get() == false) {
                    continue;
                }

                if (consumeValue.gameType.consumeAtSleep == true && status != HumanStatus.Sleeping) {
                    continue;
                }

                if (b.BuildingType.consumeNeeds[idx] is ResourceType) {
                    ResourceType type = (ResourceType)b.BuildingType.consumeNeeds[idx];
                    // Food is skipped here. Other resources take one unit from consumption
                    // storage, or what is left if less, and set the need and its refill attribute
                    // to 1.
                    if (type.IsFood) {
                        continue;
                    }

                    if (b.BuildingType.onlyGetStorageWhileWorkerIsInside == true && b.workersInside == 0) {
                        continue;
                    }

                    float amount = b.GetAmountOfStorageResource(type.entityType, SlotType.ForConsumption);
                    float requestAmount = 1;
                    if (requestAmount <= 0.1f) {
                        continue;
                    }

                    if (amount < requestAmount) {
                        requestAmount = amount;
                    }

                    b.TakeResource(type.entityType, requestAmount, SlotType.ForConsumption);
                    consumeValue.Value = 1;
                    if (type.consumptionRefillAttribute != null) {
                        AttributeValue attribute = GetAttribute(type.consumptionRefillAttribute.key);
                        attribute.Value = 1;
                    }

                    return b.BuildingType.waitTimeAfterConsume;
                }
                else if (b.BuildingType.consumeNeeds[idx] is BuildingType) {
                    BuildingType type = (BuildingType)b.BuildingType.consumeNeeds[idx];
                    consumeValue.Value = 1;
                    return b.BuildingType.waitTimeAfterConsume;
                }
            }
        }
        return 0f;
    }
    #endregion

    /// <summary>
    /// Compares need types by reference across every need held, including those of other
    /// populations.
    /// </summary>
    public bool NeedsResource(ResourceType type) {
        for (int i = 0; i < needsList.Count; i++) {
            if (needsList[i].gameType == type) {
                return true;
            }
        }

        return false;
    }

    private void ResetCanSearchTransport() {
        canSearchTransports = true;
    }

    /// <summary>
    /// The job building is found by employee id, and the destroyed flag is cleared.
    /// </summary>
    public void GetJobBuilding() {
        jobBuilding = WorldEventHandler.GetBuildingWithEmployeeId.Send(this);
        jobBuildingDestroyed = false;
    }

    /// <summary>
    /// Leaving home also fixes duplicate inhabitant entries.
    /// </summary>
    public void MoveOut() {
        if (homeBuilding == null) {
            CheckDoubleHomeBuilding();
            return;
        }

        homeBuilding.RemoveHumanFromInhabitant(EntityId);
        homeBuilding = null;
        CheckDoubleHomeBuilding();
    }

    /// <summary>
    /// When more than one building lists this human as inhabitant, it is removed only from the
    /// first one found. The list is cleared afterwards, so it holds nothing between calls.
    /// </summary>
    private void CheckDoubleHomeBuilding() {
        homeBuildings.Clear();
        for (int i = 0; i < GameBuildings.Buildings.Count; i++) {
            if (GameBuildings.Buildings[i].IsHumanInhabitant(EntityId)) {
                homeBuildings.Add(GameBuildings.Buildings[i]);
            }
        }

        if (homeBuildings.Count > 1) {
            homeBuildings[0].RemoveHumanFromInhabitant(EntityId);
        }
        homeBuildings.Clear();
    }

    private List<Building> homeBuildings = new List<Building>();
    public void GetHomeBuilding() {
        homeBuilding = WorldEventHandler.GetBuildings.Get().ByInhabitantId(EntityId);
    }

    public NeedValue GetNeed(string key) {
        NeedValue val;
        if (needs.TryGetValue(key, out val)) {
            return val;
        }

        return null;
    }

    /// <summary>
    /// Searches every building of the given type in any town. nearDist -1 is only a placeholder
    /// until the first match.
    /// </summary>
    public virtual Building GetNearestBuildingByEntityId(EntityType entityType) {
        Building[] buildings = WorldEventHandler.Buildings.Get().ToArray();
        Building near = null;
        float nearDist = -1;
        foreach (Building b in buildings) {
            if (b.entityType == entityType) {
                float dist = Vector3.Distance(b.CachedTransform.position, CachedTransform.position);
                if (near == null || dist < nearDist) {
                    near = b;
                    nearDist = dist;
                }
            }
        }

        return near;
    }

    /// <summary>
    /// Returns the nearest building in any town with an unfilled slot of the job type; employeeId 0
    /// marks a free slot.
    /// </summary>
    public virtual Building GetNearestFreeJob(JobType type) {
        Building[] buildings = WorldEventHandler.Buildings.Get().ToArray();
        Building near = null;
        float nearDist = -1;
        foreach (Building b in buildings) {
            foreach (HumanJob job in b.jobs) {
                if (job.type == type && job.employeeId == 0) {
                    float dist = Vector3.Distance(b.CachedTransform.position, CachedTransform.position);
                    if (near == null || dist < nearDist) {
                        near = b;
                        nearDist = dist;
                    }
                }
            }
        }

        return near;
    }

    #region Transport and Resources
    /// <summary>
    /// Always creates a new GameResource, replacing any current load without dropping it.
    /// </summary>
    public void SetCarryResource(EntityType type, float amount, bool show = true) {
        GameResource res = new GameResource(type);
        res.Amount = amount;
        carryResource = res;
        ShowCarryResource(show);
    }

    /// <summary>
    /// Only makes the model visible; a false argument does nothing, and UnsetCarryResource does the
    /// hiding.
    /// </summary>
    public void ShowCarryResource(bool show) {
        if (HasCarryResource == false) {
            return;
        }

        if (show == true && resourceItems.ContainsKey(carryResource.ResourceType.entityType)) {
            GameObject custom = resourceItems[carryResource.ResourceType.entityType];
            custom.GetComponentInChildren<Renderer>().enabled = true;
            custom.SetActive(true);
        }
    }

    public void UnsetCarryResource() {
        if (HasCarryResource == false) {
            carryResource = null;
            return;
        }

        if (resourceItems.ContainsKey(carryResource.ResourceType.entityType)) {
            GameObject tempRes = resourceItems[carryResource.ResourceType.entityType];
            tempRes.SetActive(false);
        }
        else {
            Debug.LogWarning("Resource " + carryResource.ResourceType.entityType + " cannot unset. Human " + this + "(" + Job.ToString() + ")hasn't the right ResourceTemplate?");
        }

        carryResource = null;
    }

    /// <summary>
    /// Returns carried cash to the player's money and reports it as stolen money returned.
    /// </summary>
    public void DropCash() {
        if (cash == 0) {
            return;
        }

        GameManager.Money += cash;
        GameMessages.AddMessage(string.Format(ScriptLocalization.Get("events/bandits/theft_money_returned"), cash.ToString()), this, "icon_bandit");
        cash = 0;
    }

    /// <summary>
    /// Puts the held transport back according to its CancelType. RestoreBothAfterCancel re-adds the
    /// merged original too; RemoveAfterCancel deletes it.
    /// </summary>
    public void RestoreCanceldTransport() {
        if (HasTransport) {
            if (currentTransport.CancelType == TransportCancelType.RestoreAfterCancel) {
                RestoreTransport();
            }
            else if (currentTransport.CancelType == TransportCancelType.RestoreBothAfterCancel) {
                RestoreBothTransport();
            }
            else if (currentTransport.CancelType == TransportCancelType.MergeAfterCancel) {
                RestoreToMergedTransport();
            }
            else if (currentTransport.CancelType == TransportCancelType.RemoveAfterCancel) {
                GameTransports.RemoveTransportById(currentTransport.TransportId);
                currentTransport = null;
            }
        }
    }

    /// <summary>
    /// Stackable loads become a ground resource at the human's feet. The held transport is then
    /// restored, merged back, removed or reset depending on its state, and the carry model is
    /// hidden. removeTransport forces deletion of the transport.
    /// </summary>
    public void DropCarry(bool removeTransport = false) {
        if (HasCarryResource == false) {
            return;
        }

        if (carryResource.ResourceType.IsStackable) {
            Vector3 pos = CachedTransform.position;
            pos.y = 10f;
            GroundResource gr = GroundResources.Add(carryResource.ResourceType.entityType, homeTownEntityId, carryResource.Amount, (SlotType)GameManager.SlotTypeHighestBitMask, pos, CachedTransform.eulerAngles.y, true, 9);
            // The drop is marked as lying in a party area when a party is in range.
            gr.isInPartyArea = GameParties.PartyInRange(pos);
            // If the load came from another transport, the cancel type becomes restore; if it was
            // going to one, merge; if no merge happened, remove.
            if (HasTransport && currentTransport.mergedTransport != null && currentTransport.mergedTransport.isFromTransport == true) {
                //from Transport canceled
                currentTransport.mergedTransport = null;
                currentTransport.CancelType = TransportCancelType.RestoreAfterCancel;
            }
            else if (HasTransport && currentTransport.mergedTransport != null && currentTransport.isFromTransport == true) {
                //to Transport canceled
                currentTransport.CancelType = TransportCancelType.MergeAfterCancel;
            }
            else if (HasTransport && currentTransport.mergedTransport == null && currentTransport.isFromTransport == true) {
                //have not merged with another transport, cancel and remove
                currentTransport.CancelType = TransportCancelType.RemoveAfterCancel;
            }
        }

        if (HasTransport && currentTransport.Canceled) {
            if (currentTransport.CancelType == TransportCancelType.RestoreAfterCancel) {
                //if Building was destroyed, transport is useless.
                Building b  = GameBuildings.ById(currentTransport.ToEntityId);
                // A cancelled restore-type transport whose destination is gone is deleted rather
                // than restored.
                if (b == null || b.IsDestroyed == true || b.IsDespawned == true) {
                    GameTransports.RemoveTransportById(currentTransport.TransportId);
                    currentTransport = null;
                }
                else {
                    RestoreTransport();
                }

            }
            else if (currentTransport.CancelType == TransportCancelType.MergeAfterCancel) {
                RestoreToMergedTransport();
            }
            else if (currentTransport.CancelType == TransportCancelType.RemoveAfterCancel) {
                GameTransports.RemoveTransportById(currentTransport.TransportId);
                currentTransport = null;
            }
        }

        // Whatever transport is still held is then deleted or reopened.
        if (HasTransport && removeTransport == true) {
            GameTransports.RemoveTransportById(currentTransport.TransportId);
            currentTransport = null;
        }
        else if (HasTransport) {
            ResetTransport();
        }

        UnsetCarryResource();
    }
    
    /// <summary>
    /// Counts the production for stats, with guns counted separately, but only for humans that
    /// belong to a town.
    /// </summary>
    public void SetResourceProduced(ResourceType type) {
        Hall famillyHall = (Hall)GameBuildings.ById(homeTownEntityId);
        if (famillyHall == null) {
            return;
        }

        SteamManager.StatsAndAchievements.AddStat(SteamStat.stat_resources_produced, 1);
        if (type.entityType == EntityType.Colt || type.entityType == EntityType.Winchester) {
            SteamManager.StatsAndAchievements.AddStat(SteamStat.stat_guns_produced, 1);
        }

        GameResources.AddProducedResourceType(type);
    }
    #endregion

    #region JobItem
    /// <summary>
    /// Shows the item only if this human has a model for it. Holding a gun as job item hides the
    /// holstered model of that gun; any other item leaves the holstered gun visible.
    /// </summary>
    public void SetJobItem(JobItem jobItem) {
        if (jobItems.ContainsKey(jobItem) == true) {
            jobItems[jobItem].go.SetActive(true);
            currentJobItem = jobItem;
            if (currentJobItem == JobItem.Colt) {
                coltGO.SetActive (false);
            }
            else if (currentJobItem == JobItem.Rifle) {
                rifleGO.SetActive (false);
            }
            else if (HasColt == true) {
                coltGO.SetActive (true);
            }
            else if (HasRifle == true) {
                rifleGO.SetActive (true);
            }
        }
    }

    /// <summary>
    /// An item without a model is logged and left set, so currentJobItem keeps its value in that
    /// case.
    /// </summary>
    public void UnsetJobItem() {
        if (currentJobItem != JobItem.None) {
            if (jobItems.ContainsKey(currentJobItem) == false) {
                Debug.LogError(currentJobItem + " not found for human " + CachedTransform + " ("+Job.ToString()+")");
                return;
            }
            jobItems[currentJobItem].go.SetActive(false);
            currentJobItem = JobItem.None;
            if (HasColt == true) {
                coltGO.SetActive (true); 
            }
            else if (HasRifle == true) {
                rifleGO.SetActive (true);
            }
        }
    }

    /// <summary>
    /// A gun that is not the current item and is already hidden is left alone; otherwise it is
    /// hidden, cleared if current, and the holstered gun is shown again.
    /// </summary>
    public void UnsetJobItem(JobItem item) {
        if (jobItems.ContainsKey(item)) {
            if (currentJobItem == JobItem.None || currentJobItem != item) {
                if (jobItems[item].go.activeInHierarchy == false) {
                    return;
                }
            }
            jobItems[item].go.SetActive(false);
            if (currentJobItem == item) {
                currentJobItem = JobItem.None;
            }
            if (HasColt == true) {
                coltGO.SetActive (true); 
            }
            else if (HasRifle == true) {
                rifleGO.SetActive (true);
            }
        }
    }
    #endregion

    #region CrimeActivity
    /// <summary>
    /// Finishing a crime adds 0.1 for murder, 0.05 for robbery and 0.01 for a fight to town crime;
    /// HumanHall must exist in those cases.
    /// </summary>
    public void SetCrimeDone(bool value) {
        if (value) {
            if (criminalActivity == CriminalActivity.Murder) {
                HumanHall.Crime += 0.1f;
            }
            else if (criminalActivity == CriminalActivity.Robbery) {
                HumanHall.Crime += 0.05f;
            }
            else if (criminalActivity == CriminalActivity.Fight) {
                HumanHall.Crime += 0.01f;
            }
        }
        crimeDone = value;
    }
    #endregion
    
    /// <summary>
    /// Cancels the held transport; when asked, it also sends CancelTransport to the tree so the
    /// running task can react.
    /// </summary>
    public void AutoCancelTransport(bool sendEvent = false) {
        if (HasTransport == false) {
            return;
        }

        currentTransport.Cancel();
        if (sendEvent == true) {
            BehaviorTreeUtils.SendEventToTree(behaviorTree, "CancelTransport");
        }
    }

    /// <summary>
    /// Releases the transport but keeps it in the global list: it becomes unoccupied, its source is
    /// cleared and its merge link dropped, and transport searching is re-enabled for everyone.
    /// </summary>
    public void ResetTransport() {
        if (HasTransport == false) {
            return;
        }

        GameTransport trans = currentTransport;
        trans.createdBy += " ResetTransport";
        trans.Occupied = false;
        trans.OccupiedBy = null;
        if (trans.fromGround) {
            trans.fromGround = false;
        }
        trans.FromId = 0;
        trans.mergedTransport = null;
        currentTransport = null;
        GameTransports.ResetCanSearch();
    }

    public void RemoveTransport() {
        if (HasTransport == false) {
            return;
        }

        GameTransports.RemoveTransportById(currentTransport.TransportId);
        currentTransport = null;
    }

    /// <summary>
    /// Re-adds the merged original transport to the global list and reopens the held one on the
    /// side this human had filled, its destination when it came from a transport, otherwise its
    /// source.
    /// </summary>
    public void RestoreBothTransport() {
        if (HasTransport && currentTransport.mergedTransport != null) {
            GameTransport tempTransport = currentTransport.mergedTransport;
            tempTransport.createdBy += " RestoreBoth - MergedTransport";
            GameTransports.AddTransport(tempTransport, true);
            GameTransports.ResetCanSearch();
            currentTransport.mergedTransport = null;
            GameTransport currentTran = currentTransport;
            currentTran.createdBy += " RestoreBoth";
            currentTran.Occupied = false;
            currentTran.OccupiedBy = null;
            currentTran.Canceled = false;
            if (currentTran.isFromTransport) {
                currentTran.ToEntityId = 0;
            }
            else {
                currentTran.FromId = 0;
            }

            currentTransport = null;
        }
    }

    /// <summary>
    /// The held transport object takes over the merged original's id, endpoints, type and priority,
    /// and is no longer personal. The original's work is thus open again under its old id.
    /// </summary>
    public void RestoreToMergedTransport() {
        if (HasTransport && currentTransport.mergedTransport != null) {
            GameTransport currentTran = currentTransport;
            currentTran.createdBy += " RestoredByMerge";
            currentTran.TransportId = currentTransport.mergedTransport.TransportId;
            currentTran.fromGround = currentTransport.mergedTransport.fromGround;
            currentTran.isFromTransport = currentTransport.mergedTransport.isFromTransport;
            currentTran.Canceled = false;
            currentTran.FromId = currentTransport.mergedTransport.FromId;
            currentTran.ToEntityId = currentTransport.mergedTransport.ToEntityId;
            currentTran.Occupied = false;
            currentTran.OccupiedBy = null;
            currentTran.personalConsume = false;
            currentTran.transportType = currentTransport.mergedTransport.transportType;
            currentTran.priority = currentTransport.mergedTransport.priority;
            currentTran.mergedTransport = null;
            currentTransport = null;
        }
    }

    /// <summary>
    /// Reopens the held transport like RestoreBothTransport, but only when there is no merge link
    /// and it is not marked for removal.
    /// </summary>
    public void RestoreTransport() {
        if (HasTransport && currentTransport.mergedTransport == null && currentTransport.CancelType != TransportCancelType.RemoveAfterCancel) {
            GameTransport currentTran = currentTransport;
            currentTran.Occupied = false;
            currentTran.OccupiedBy = null;
            currentTran.Canceled = false;
            currentTran.createdBy += " RestoreTransport";
            if (currentTran.isFromTransport) {
                currentTran.ToEntityId = 0;
            }
            else {
                currentTran.FromId = 0;
            }
            currentTran.mergedTransport = null;
            currentTransport = null;
            GameTransports.ResetCanSearch();
        }
    }

    #region OccupiePositions
    /// <summary>
    /// Releases any previous work position first, then claims the new one.
    /// </summary>
    public void OccupieWorkPosition(BuildingWorkPosition position) {
        UnOccupieWorkPosition();
        occupieWorkPosition = position;
        position.occupied = true;
        position.occupiedBy = this;
    }

    /// <summary>
    /// The position's flags are cleared only if this human still owns it; the local reference is
    /// dropped in any case.
    /// </summary>
    public void UnOccupieWorkPosition() {
        if (occupieWorkPosition != null) {
            if (occupieWorkPosition.occupiedBy == this) {
                occupieWorkPosition.occupied = false;
                occupieWorkPosition.occupiedBy = null;
            }
            occupieWorkPosition = null;
        }
    }

    #region OccupieEntitiy
    /// <summary>
    /// Fails if another entity already occupies the target. On success, pooled records are linked
    /// both ways: this list gets the target, and the target's occupiedFrom gets this human.
    /// </summary>
    public bool OccupieEntity(GameEntity entity) {
        if (entity.occupiedFrom != null) {
            return false;
        }

        occupiedEntities.Add(ObjectPool.ListObjectPool<OccupiedGameEntity>.Claim().Initialize(entity.EntityId, entity));
        entity.occupiedFrom = ObjectPool.ListObjectPool<OccupiedGameEntity>.Claim().Initialize(EntityId, this);
        return true;
    }

    /// <summary>
    /// With no entity given it releases every claim. Each release returns both linked records to
    /// the pool and clears the target's occupiedFrom.
    /// </summary>
    public void RemoveOccupiedEntity(GameEntity entity = null) {
        for (int i = 0; i < occupiedEntities.Count; i++) {
            if (entity != null && entity != occupiedEntities[i].entity) {
                continue;
            }

            if (occupiedEntities[i].entity == null) {
                ObjectPool.ListObjectPool<OccupiedGameEntity>.Release(occupiedEntities[i]);
                occupiedEntities.Remove(occupiedEntities[i]);
                continue;
            }

            if (occupiedEntities[i].entity.occupiedFrom != null) {
                ObjectPool.ListObjectPool<OccupiedGameEntity>.Release(occupiedEntities[i].entity.occupiedFrom);
            }
            occupiedEntities[i].entity.occupiedFrom = null;
            ObjectPool.ListObjectPool<OccupiedGameEntity>.Release(occupiedEntities[i]);
            occupiedEntities.Remove(occupiedEntities[i]);

        }
    }

    /// <summary>
    /// Releases every claim, even those whose entity no longer exists, and empties the list.
    /// </summary>
    public void UnoccupieAllEntities() {
        for (int i = 0; i < occupiedEntities.Count; i++) {
            if (occupiedEntities[i].entity != null && occupiedEntities[i].entity.occupiedFrom != null) {
                ObjectPool.ListObjectPool<OccupiedGameEntity>.Release(occupiedEntities[i].entity.occupiedFrom);
            }

            if (occupiedEntities[i].entity != null) {
                occupiedEntities[i].entity.occupiedFrom = null;
            }

            ObjectPool.ListObjectPool<OccupiedGameEntity>.Release(occupiedEntities[i]);
        }
        occupiedEntities.Clear();
    }
    #endregion
    /// <summary>
    /// Leaves any previous position, marks the new one as reached later, and claims its entity.
    /// </summary>
    public void OccupieOccupiePosition(OccupiePosition op) {
        UnOccupieOccupiePosition();
        op.Occupied = true;
        op.OccupiedByEntity = this;
        op.onPoint = false;
        occupiePosition = op;
        if (op.entity) {
            OccupieEntity(op.entity);
        }
    }

    /// <summary>
    /// Like OccupieOccupiePosition, but the horse is recorded as occupier and no entity is claimed.
    /// </summary>
    public void OccupieHorsePosition(OccupiePosition op ) {
        UnOccupieOccupiePosition();
        occupiePosition = op;
        occupiePosition.Occupied = true;
        occupiePosition.OccupiedByEntity = horse;
    }

    /// <summary>
    /// Releases the entity claim, resets the position for the horse and the human, and frees the
    /// horse's stand position while mounted.
    /// </summary>
    public void UnOccupieOccupiePosition() {
        if (occupiePosition != null && occupiePosition.entity != null) {
            RemoveOccupiedEntity(occupiePosition.entity);
        }

        if (occupiePosition != null && occupiePosition.entity != null) {
            GameEntity ge = occupiePosition.entity;
            if (isOnHorse == true) {
                ge.ResetOccupiePosition(horse);
            }
            ge.ResetOccupiePosition(this);

        }

        if (isOnHorse == true) {
            horse.UnOccupieStandPosition();
        }

        occupiePosition = null;
    }

    /// <summary>
    /// Only one inside slot at a time; entering another building leaves the old one first.
    /// </summary>
    public void OccupieInsideBuilding(Building building) {
        if (occupiedInsideBuilding != null) {
            UnOccupieInsideBuilding();
        }

        building.HumanOccupieInside(this);
        occupiedInsideBuilding = building;
    }

    public void UnOccupieInsideBuilding() {
        if (occupiedInsideBuilding == null) {
            return;
        }

        occupiedInsideBuilding.HumanUnOccupieInside(this);
        occupiedInsideBuilding = null;
    }
    #endregion

    /// <summary>
    /// Returns false without changes for unhired or injured humans, when the HumanType cannot look
    /// for work, with a dedicated entity or existing job, and within 30 units of game time after
    /// being fired with cooldown.
    /// </summary>
    public bool FindAJob() {
        if (hired == false) {
            return false;
        }

        if (HumanType.canLookForAJob == false) {
            return false;
        }

        if (HasDedicatedEntity == true) {
            return false;
        }

        if (Injured == true) {
            return false;
        }

        if (jobBuilding != null) {
            return false;
        }

        if (firedAtTime != 0f && GameManager.GameTimeGone - firedAtTime < 30) {
            return false;
        }

        HumanJob job = FindNearestJob();
        if (job == null) {
            return false;
        }
        // A hunter job is refused while any other living laborer of the same town owns a rifle.
        if (job.type == JobType.Hunter && HasRifle == false) {
            for (int i = 0; i < GameCreatures.Humans.Count; i++) {
                if (GameCreatures.Humans[i].homeTownEntityId != homeTownEntityId) {
                    continue;
                }

                if (GameCreatures.Humans[i].Job != JobType.Laborer) {
                    continue;
                }

                if (GameCreatures.Humans[i] == this) {
                    continue;
                }

                if (GameCreatures.Humans[i].IsDead || GameCreatures.Humans[i].IsDespawned) {
                    continue;
                }

                if (GameCreatures.Humans[i].HasRifle) {
                    return false;
                }
            }
        }

        // ChangeJob runs only when the type differs, then the human is added to the slot.
        if (job.type != Job) {
            ChangeJob(job.type);
        }

        AddToJob(job.building, Job);

        if (Job == JobType.Lawman) {
            lawmanCircle.SetActive(true);
        }

        return true;
    }

    /// <summary>
    /// Lets the building choose or use the given slot, then re-reads jobBuilding from the employee
    /// ids.
    /// </summary>
    public HumanJob AddToJob(Building building, JobType type, int slotIdx = -1) {
        HumanJob job = building.AddHumanToJob(type, EntityId, slotIdx);
        GetJobBuilding();
        return job;
    }

    /// <summary>
    /// Nearest finished building of the home town with a free job. A non-laborer job is kept for an
    /// existing jobless human of that type, unless that human is this one. distance 0 marks no
    /// match yet.
    /// </summary>
    private HumanJob FindNearestJob() {
        float distance = 0;
        HumanJob freeJob = null;
        for (int i = 0; i < GameBuildings.Buildings.Count; i++) {
            Building b = GameBuildings.Buildings[i];

            if (b.IsDestroyed) {
                continue;
            }
            if (b.HasFreeJob() == false) {
                continue;
            }
            float distDelta = Vector3.Distance(CachedTransform.position, b.CachedTransform.position);
            if (b.linkedMainBuildingEntityId == homeTownEntityId && b.Unfinished == false) {
                if (distance == 0 || distDelta < distance) {
                    HumanJob job = b.GetFreeJob();
                    Human hasFreevalidJob = null;

                    if (job.type != JobType.Laborer) {
                        hasFreevalidJob = GameCreatures.GetJoblessHumanByTownId(job.type, homeTownEntityId);
                    }

                    if (hasFreevalidJob == null || hasFreevalidJob == this) {
                        freeJob = job;
                        distance = distDelta;
                    }
                }
            }
        }

        return freeJob;
    }

    /// <summary>
    /// Applies a hit from another creature. A hit from someone who gave up never lands. It picks a
    /// retaliation target, posts attack messages, rallies bandit members and, on a landed hit,
    /// stops the human working, sets injury and death reason and may make it give up. A killing
    /// blow inside town range also raises crime.
    /// </summary>
    public override bool Hit(Creature from) {
        if (behaviorTree) {
            behaviorTree.SetPriority(TickPriority.High);
        }
        bool success = (from is Human && ((Human)from).GaveUp) ? false : getHit && base.Hit(from);
        if (CanFightBack) {
            // Retaliates against animals, or against humans when this one is armed or the attacker
            // is not. A new target replaces the current one only if none is set or it cannot be
            // attacked.
            if (from is Animal || IsArmed || !((Human)from).IsArmed) {
                if (attackTarget == null) {
                    attackTarget = from;
                }
                else if (canAttackTarget == false) {
                    attackTarget = from;
                }
            }
        }

        if (GetHall() != null) {
            // One attack message per human every 180 seconds; a bandit attacker also puts its
            // whole group on cooldown, so a raid does not flood messages.
            if (GameMessages.OnCooldown("attackInfo" + EntityId.ToString()) == false) {
                if (GameMessages.OnCooldown("attackInfo" + EntityId.ToString()) == false && PlayerPrefs.GetInt("settings.message_types.resident_attacked", 1) == 1) {
                    GameMessages.AddMessage(string.Format(ScriptLocalization.Get("human/messages/attacked"), GetHall().cityName), this, "icon_attack");
                }
                GameMessages.SetCooldown("attackInfo" + EntityId.ToString(), 180f);

                if (from is Human && ((Human)from).hired == false) {
                    Human h = (Human)from;
                    foreach (Human banditFriend in h.banditMembers) {
                        GameMessages.SetCooldown("attackInfo" + banditFriend.EntityId.ToString(), 180f);
                    }
                }

                // With attack pause enabled, attacks from animals or unhired humans move the
                // camera here and pause the game.
                if (GameManager.GameStarted == true && PlayerPrefs.GetInt("settings.gameplay.attackpause") == 1) { //Pause is set in Preferences - Attackpause
                    if ((from is Animal || (from is Human && ((Human)from).hired == false))) { //from Animals or Bandit
                        CameraController.GoTo(CachedTransform.position);
                        TopOverview.Instance.SpeedPause();
                    }
                }
            }
        }

        // A bandit attacker becomes hostile on sight. A bandit being attacked sends free group
        // members within 15 m after the attacker.
        if (from is Human && ((Human)from).Job == JobType.Bandit) {
            from.AttackOnSight = true;
        }
        else if (Job == JobType.Bandit && attackTarget != null) {
            for (int i = 0; i < banditMembers.Count; i++) {
                if (banditMembers[i].attackTarget != null || banditMembers[i].GaveUp || banditMembers[i].IsDead || banditMembers[i].inPrison) {
                    continue;
                }
                float dist = Vector3.Distance(banditMembers[i].CachedTransform.position, CachedTransform.position);
                if (dist <= 15) {
                    banditMembers[i].attackTarget = from;
                    if (banditMembers[i].status == HumanStatus.Moving) {
                        banditMembers[i].StopMoving();
                    }
                }
            }
        }

        // A landed hit frees the inside slot and can stop the building's work animations. Animals
        // and armed humans cause blood and bleeding.
        if (success == true) {
            UnOccupieInsideBuilding();
            if (jobBuilding != null && jobBuilding.BuildingType.stopAnimsWorkerHit) {
                jobBuilding.StopBuildingAnimations();
            }
            from.PlayAttackSound();
            MasterAudio.PlaySound3DAtTransformAndForget("hit_" + sex.ToString().ToLower(), CachedTransform, 1f, null, 0.1f);

            if (from is Animal || (from is Human && ((Human)from).IsArmed == true)) {
                SpawnBloodSplash();
            }

            if (disease == HumanDiseaseType.None && IsDead == false) {
                AddIcon("Injured");
            }

            // Raging humans or bandits hit by humans give up with a 25% chance while health is in
            // (0, 0.5].
            if (GaveUp == false && (from is Animal) == false) {
                if (IsRaging || Job == JobType.Bandit) {
                    if (Health <= 0.5f && Health > 0 && UnityEngine.Random.value <= 0.25f) {
                        GaveUp = true;
                    }
                }
            }

            // Being hit cancels this human's own arrest attempt.
            ResetArrested();
            if (from is Animal) {
                deathReason = DeathReason.WildAnimal;
            }
            else if ((from is Human && ((Human)from).entityType == EntityType.Bandit)) {
                deathReason = DeathReason.Bandit;
            }
            else {
                deathReason = DeathReason.Murder;
            }
        }
        else if (from is Animal) {
            from.PlayAttackSound();
        }

        // Killing a human inside the home town's city range adds crimeMalusMurder.
        if (IsDespawned == false && IsDead == false && Health <= 0 && from is Human && GetHall() != null && GetHall().IsInCityRange(this)) {
            HumanHall.Crime += GameManager.Instance.crimeMalusMurder;
        }

        return success;
    }

    /// <summary>
    /// Frees the human being arrested, but only if this human is the one arresting it.
    /// </summary>
    public void ResetArrested(bool resetFrom = true) {
        if (arrestHuman != null) {
            if (resetFrom == true && arrestHuman.arrestedFrom == this) {
                arrestHuman.inCustody = false;
                arrestHuman.arrestedFrom = null;
            }
            arrestHuman = null;
        }
    }

    /// <summary>
    /// Damage from a source that may be null, such as lightning. It always returns true, whatever
    /// the base reports.
    /// </summary>
    public override bool Hit(Creature from, float dmg) {
        base.Hit(from, dmg);

        if (from != null) {
            from.PlayAttackSound();
        }
        MasterAudio.PlaySound3DAtTransformAndForget("hit_" + sex.ToString().ToLower(), CachedTransform, 1f, null, 0.1f);

        if (disease == HumanDiseaseType.None && IsDead == false) {
            AddIcon("Injured");
        }

        ResetArrested();

        return true;
    }

    /// <summary>
    /// Plays the punch sound only when no gun is out.
    /// </summary>
    public override void PlayAttackSound() {
        if (HasGunOut == false) {
            MasterAudio.PlaySound3DAtTransformAndForget("punch", CachedTransform, 1);
        }
    }

    private void DeathAnimationDone() {
        ReArrangeIcons();
    }

    /// <summary>
    /// Only the first animal found following this human is stopped.
    /// </summary>
    public void ResetFollowingAnimal() {
        foreach (Animal a in GameCreatures.Animals) {
            if (a.followTarget == this) {
                a.StopFollow();
                return;
            }
        }
    }

    /// <summary>
    /// Animator bools that count as a death animation in the live-tick check.
    /// </summary>
    private static readonly string[] deathAnims = {
        "death_in_water",
        "dyingwithoutshot",
        "death_by_punch",
        "isdeathbysleep",
        "isdeath_by_shot",
        "isdeath_by_shot_left",
        "isdeath_by_shot_right",
        "isdeath_by_shot_back",
        "isdeath_by_shot_forward"
    };

    /// <summary>
    /// Closes the profile of this human, then marks it dead and undoes everything that ties it to
    /// other objects: weapon, building, camp, cash, icons, bandit leadership, attackers, claims,
    /// transports, work position, job, home and horse. It also posts a death message and, in water,
    /// schedules the drift.
    /// </summary>
    public void Die() {
        if (GUIWindows.Instance.humanProfile != null && GUIWindows.Instance.humanProfile.human != null && GUIWindows.Instance.humanProfile.human == this) {
            WorldEventHandler.HideCreatureProfile.Start(0);
            WorldEventHandler.ChooseEntity.Stop(0f);
            if (InputController.SelectedEntities.Count == 1) {
                InputController.SelectedEntities.Clear();
            }
            else {
                InputController.SelectedEntities.Remove(this);
            }
        }

        // The death flags are set first, because helpers called below (DropWeapon, icons, GaveUp)
        // check IsDead.
        IsDead = true;
        IsRaging = false;
        rageAttackDelay = 0f;
        rageAttackDelayTime = 0f;
        GaveUp = false;
        StopBleeding();
        ResetArrested();
        dedicatedEntityId = 0;
        DropWeapon();

        if (insideBuilding != null) {
            insideBuilding.HumanLeaveBuilding(this);
        }

        #region RemoveGameTask
        // Bandit camp defenders notify their campfire.
        if (banditCampEntityId != 0) {
            GameEntity c = GameObjects.FindObjectById(banditCampEntityId);
            if (c != null && c is BanditCampfire) {
                BanditCampfire campfire = (BanditCampfire)c;
                campfire.OnDefenderDied();
            }
            banditCampEntityId = 0;
        }
        #endregion

        #region Bandits
        DropCash();

        // Cholera stays on the body so it can spread from the corpse.
        if (disease != HumanDiseaseType.Cholera) {
            disease = HumanDiseaseType.None;
        }

        ResetUpgrade();

        RemoveAllIcons();

        // A dead bandit leader hands leadership to the first member still alive and not given up,
        // and the others point to the new leader.
        if (Job == JobType.Bandit && banditLeader == null && banditMembers.Count > 0) {
            Human newLeader = null;
            for (int i = 0; i < banditMembers.Count; i++) {
                if (banditMembers[i].IsDead || banditMembers[i].GaveUp) {
                    continue;
                }

                newLeader = banditMembers[i];
                break;
            }

            if (newLeader != null) {
                newLeader.banditLeader = null;
                for (int i = 0; i < banditMembers.Count; i++) {
                    if (banditMembers[i] == newLeader) {
                        continue;
                    }

                    banditMembers[i].banditLeader = newLeader;
                }
            }
        }
        #endregion
        // A bounty is paid when a human attacker was involved, and attackers already doing crime
        // are upgraded to murder.
        if (AttackFromContainsHuman()) {
            CollectBounty();
        }

        ResetAttackTarget();
        CachedAIPathAgent.canMove = false;
        CachedAIPathAgent.canSearch = false;
        if (attackedFrom.Count != 0) {
            for (int i = 0; i < attackedFrom.Count; i++) {
                if (!(attackedFrom[i] is Human)) {
                    continue;
                }

                Human attacker = (Human)attackedFrom[i];
                if (attacker.criminalActivity != CriminalActivity.None) {
                    attacker.criminalActivity = CriminalActivity.Murder;
                }
            }
        }
        ResetAttackFrom();
        RemoveOccupiedEntity();
        stopCrimeHuman = null;
        stopCrimeBuilding = null;
        escortedToCell = false;
        escortingPrisoner = false;
        inCustody = false;
        scaredEntity = null;

        // A carried load is dropped with its transport handling; otherwise the held transport is
        // restored.
        if (HasCarryResource) {
            DropCarry();
        }
        else {
            RestoreCanceldTransport();
        }

        // Whoever occupied this human releases its claim; that occupier is assumed to be a Human.
        if (occupiedFrom != null) {
            Human occ = (Human)occupiedFrom.entity;
            occ.RemoveOccupiedEntity(this);
        }

        UnOccupieWorkPosition();

        if (hired == true) {
            SteamManager.StatsAndAchievements.AddStat(SteamStat.stat_residents_died, 1);
        }

        // Leaves the job without changing the job type, and moves out of home.
        Fire(false, true);
        MoveOut();
        UnsetJobItem();
        #region MessageCreation
        // Death messages need a home town and no water. The wording depends on whether an unhired
        // or raging human killed it inside or outside town range, whether it was a bandit in
        // range, or a plain death in range.
        if (!InWater && GetHall() != null) {
            bool hallInRange = GetHall().IsInCityRange(this);
            if (lastHitFrom != null && lastHitFrom is Human && (((Human)lastHitFrom).hired == false || ((Human)lastHitFrom).IsRaging == true)) {
                if (hallInRange == true) {
                    GameMessages.AddMessage(string.Format(ScriptLocalization.Get("human/murdered"), HumanHall.cityName), CachedTransform.position, "icon_deadbody");
                }
                else {
                    GameMessages.AddMessage(string.Format(ScriptLocalization.Get("human/murdered_outside"), HumanHall.cityName), CachedTransform.position, "icon_deadbody");
                }
            }
            else if (Job == JobType.Bandit && hallInRange == true) {
                GameMessages.AddMessage(string.Format(ScriptLocalization.Get("human/bandit_died"), HumanHall.cityName), CachedTransform.position, "icon_deadbody");
            }
            else if (hallInRange == true) {
                GameMessages.AddMessage(string.Format(ScriptLocalization.Get("human/died"), HumanHall.cityName), CachedTransform.position, "icon_deadbody");
            }
        }
        #endregion

        #region Death In Water
        // The river drift starts after a short delay: 1 second when mounted, otherwise 2.
        if (IsDead && InWater) {
            Invoke("SetupDeathInWater", (isOnHorse == true) ? 1f : 2f);
        }
        #endregion
        // The horse loses its lines and owner and stays in the world.
        keepOnHorse = false;
        if (horse != null) {
            horse.ResetLines();
        }
        UnmountHorse();
        if (horse != null) {
            horse.owner = null;
            horse = null;
        }
    }

    /// <summary>
    /// Replaces this human with a new soldier at the same place, carrying over weapons, inside
    /// state, tier, attributes, needs and home slot, then despawns this one.
    /// </summary>
    public void ConvertToSoldier(Building fromBuilding) {
        if (Job == JobType.Soldier) {
            return;
        }

        Human soldier = GameCreatures.CreateHuman(EntityType.Soldier, false);
        soldier.CachedTransform.position = CachedTransform.position;
        soldier.hired = true;
        soldier.isInside = isInside;
        soldier.isInsideFrontDoor = isInsideFrontDoor;
        soldier.insideBuilding = insideBuilding;
        soldier.HasColt = HasColt;
        soldier.HasRifle = HasRifle;
        soldier.UpgradeTo(Population);
        // An unarmed recruit takes a rifle, or else a Colt, from the building's consumption stock,
        // and a transport is queued to refill that unit.
        if (soldier.IsArmed == false) {
            if (fromBuilding.ResourceIsAvailable(EntityType.Winchester, 1, SlotType.ForConsumption, false)) {
                fromBuilding.TakeResource(EntityType.Winchester, 1, SlotType.ForConsumption);
                GameTransports.AddTransports("soldierAddTransportTask" + fromBuilding.ToString(), fromBuilding.linkedMainBuildingEntityId, 0, fromBuilding.EntityId, EntityType.Winchester, 1, false, SlotType.ForConsumption, 0);
                soldier.HasRifle = true;
            }
            else if (fromBuilding.ResourceIsAvailable(EntityType.Colt, 1, SlotType.ForConsumption, false)) {
                fromBuilding.TakeResource(EntityType.Colt, 1, SlotType.ForConsumption);
                GameTransports.AddTransports("soldierAddTransportTask" + fromBuilding.ToString(), fromBuilding.linkedMainBuildingEntityId, 0, fromBuilding.EntityId, EntityType.Colt, 1, false, SlotType.ForConsumption, 0);
                soldier.HasColt = true;
            }
        }

        // The soldier gets its own pooled cell object at this position and is placed through it.
        CellObject2 co = ObjectPool.ListObjectPool<CellObject2>.Claim().Initialize(GameCreatures.GetHumanTypeByEntityType(EntityType.Soldier), 1, soldier.templateIndex, CachedTransform.position, Quaternion.identity, ProceduralMap.Instance.GetBiomByPoint(CachedTransform.position), true, false);
        co.Place(soldier);
        soldier.CopyValuesFromHuman(this);

        // The home slot is rewritten to the soldier's id, so the soldier inherits the home.
        if (homeBuilding != null) {
            for (int a = 0; a < homeBuilding.inhabitants.Length; a++) {
                if (homeBuilding.inhabitants[a].humanId == EntityId) {
                    homeBuilding.inhabitants[a].humanId = soldier.EntityId;
                }
            }
        }

        Despawn();
    }

    /// <summary>
    /// Spawns a splash, picks the river track whose centroid is nearest, and records the curve
    /// fraction and lateral distance of the body so UpdateCall can drift it.
    /// </summary>
    void SetupDeathInWater() {
        Transform splash = PoolManager.Pools["Objects"].Spawn("WaterSplash", CachedTransform.position, Quaternion.Euler(new Vector3(-90f, 0f, 0f)));
        PoolManager.Pools["Objects"].Despawn(splash, 2f);
        MasterAudio.PlaySound3DAtTransformAndForget("water_splash", splash);
        ZenFulcrum.Track.Track dTrack = null;
        float dDistance = Mathf.Infinity;

        for (int i = 0; i < RiverGenerator.trackList.Count; i++) {
            float distance = Vector3.Distance(RiverGenerator.trackList[i].Centeroid, CachedTransform.position);
            if (distance < dDistance) {
                dTrack = RiverGenerator.trackList[i];
                dDistance = distance;
            }
        }

        Vector3 nearestTrackPoint = dTrack.NearestPointAbsolute(CachedTransform.position).position;
        Vector3 localTrackPoint = dTrack.transform.InverseTransformPoint(nearestTrackPoint);
        float fraction = dTrack.Curve.GetFraction(localTrackPoint);
        riverDeathTrack = dTrack;
        riverDeathFraction = fraction;

        SimpleTransform plt = riverDeathTrack.Curve.GetPointAt(riverDeathFraction);
        Vector3 htrkPnt = (riverDeathTrack.transform * plt).position;

        riverDeathDistance = Vector3.Distance(RawCachedTransform.position, htrkPnt);
    }

    /// <summary>
    /// Hiring starts the job search at once; the overload below binds a given slot instead.
    /// </summary>
    public void Hire() {
        if (IsArmed == true && GameCreatures.ShowArmedResidents == true) {
            Shine = true;
        }
        hired = true;
        FindAJob();
    }

    public void Hire(HumanJob job) {
        if (IsArmed == true && GameCreatures.ShowArmedResidents == true) {
            Shine = true;
        }
        hired = true;
        job.employeeId = EntityId;
        GetJobBuilding();
    }

    /// <summary>
    /// Sends the human out of town: it leaves its job, stops being player controlled, loses home
    /// and icons, and stops moving.
    /// </summary>
    public void FireOutOfTown() {
        Fire();
        hired = false;
        leavesTown = true;
        isPlayerControlled.Value = false;
        Shine = false;
        MoveOut();
        StopMoving();
        RemoveAllIcons();
    }

    /// <summary>
    /// Leaves the job building and any other slot listing this human. When resetJob is true the job
    /// type returns to Laborer and the job tree is cleared. withCooldown starts the 30-unit block
    /// in FindAJob.
    /// </summary>
    public void Fire(bool withCooldown = false, bool resetJob = true) {
        if (withCooldown) {
            firedAtTime = GameManager.GameTimeGone;
            StopMoving(true);
        }

        // A load that no transport owns is dropped here; a load under a transport keeps its
        // handling.
        if (HasCarryResource == true && HasTransport == false) {
            DropCarry();
        }

        if (jobBuilding != null) {
            if (IsInside(jobBuilding)) {
                jobBuilding.HumanLeaveBuilding(this);
            }
            jobBuilding.RemoveHumanFromJob(EntityId);
            jobBuilding = null;
            UnsetJobItem();
            StopMoving(true);

            if (IsDead == false) {
                ResetAnimations();
            }
        }

        if (resetJob) {
            Job = JobType.Laborer;
            RawCachedTransform.tag = "Untagged";
            ResetJobTree();
            mHumanType = null;
            CheckGroundCircle();
        }

        foreach (Building b in GameBuildings.Buildings) {
            b.RemoveHumanFromJob(EntityId);
        }

        ResetFollowingAnimal();
        UnoccupieAllEntities();
    }

    /// <summary>
    /// Fires first, and keeps the job type when switching to None. Otherwise it sets the new job
    /// and its entity type, reloads the job tree and HumanType, and updates the cell object's game
    /// type. Hunters and lawmen without a suitable gun start looking for a rifle.
    /// </summary>
    public void ChangeJob(JobType toType) {
        Fire(false, toType != JobType.None);
        if (toType == JobType.None) {
            return;
        }

        if (Job == JobType.Laborer) {
            dedicatedEntityId = 0;
        }

        Job = toType;
        entityType = GameCreatures.GetEntityTypeByJobType(Job);
        ResetJobTree();
        mHumanType = null;
        isWorking = false;
        if (status != HumanStatus.Moving) {
            ResetAnimations();
        }
        if (cellObject2 != null) {
            cellObject2.gameType = HumanType;
        }
        if (Job == JobType.Hunter) {
            RawCachedTransform.tag = "Hunter";
            if (HasRifle == false) {
                DropWeapon();
                IsLookingForRifle = true;
            }
        }
        else if (Job == JobType.Lawman && (HasRifle == false && HasColt == false)) {
            IsLookingForRifle = true;
        }
        CheckGroundCircle();
    }

    /// <summary>
    /// An empty array matches any load; otherwise any matching entry is enough.
    /// </summary>
    public bool IsCarryGoods(GameResource[] resses) {
        if (!HasCarryResource) {
            return false;
        }

        if (resses.Length == 0) {
            return true;
        }

        for (int i = 0; i < resses.Length; i++) {
            if (IsCarryGoods(resses[i])) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// With no argument it only asks whether something is carried. A resource filters by type, and
    /// a nonzero amount requires at least that much.
    /// </summary>
    public bool IsCarryGoods(GameResource res = null) {
        if (!HasCarryResource) {
            return false;
        }

        if (res != null && res.ResourceType != null && carryResource.ResourceType.entityType != res.ResourceType.entityType) {
            return false;
        }

        if (res != null && res.Amount != 0 && carryResource.Amount < res.Amount) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Both overloads compare against insideBuilding, so the front door check also uses the inside
    /// building.
    /// </summary>
    public bool IsInside(Building building = null) {
        if (building != null) {
            return isInside == true && building == insideBuilding;
        }

        return isInside == true && insideBuilding != null;
    }
    public bool IsInsideFrontDoor(Building building = null) {
        if (building != null) {
            return isInsideFrontDoor && building == insideBuilding;
        }
        return isInsideFrontDoor;
    }

    /// <summary>
    /// Clears every inside and front door reference at once.
    /// </summary>
    public void SetOutside() {
        insideBuilding = null;
        insideFrontDoorBuilding = null;
        isInside = false;
        isInsideFrontDoor = false;
    }

    public void OnPreMove(bool waitingArea, bool occuPosition) {
        if (occuPosition && occupiePosition != null) {
            UnOccupieOccupiePosition();
        }

        if (waitingArea) {
            isInWaitingArea = false;
        }
    }

    /// <summary>
    /// Armed humans cannot consume another gun.
    /// </summary>
    public bool CanConsume(EntityType type) {
        if (type == EntityType.Colt && IsArmed == true) {
            return false;
        }
        else if (type == EntityType.Winchester && IsArmed == true) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Handles a right-click command after the base class. Most branches raise tree priority, stop
    /// movement toward a different target, set targetEntity, hand control to the AI and record
    /// actionToDo for the tree to carry out.
    /// </summary>
    public override void Action(PlayerAction action, bool doubleClick, int index) {
        base.Action(action, doubleClick, index);

        // Any command leaves the inside slot first.
        UnOccupieInsideBuilding();

        if (action == PlayerAction.Grab) {
            Debug.Log("Action Grab");
            // Grab takes over an open transport of the clicked stack when the resource can be
            // grabbed and consumed. A load already held is dropped, or the held transport is
            // cancelled and removed, before the new transport is split off.
            if (InputController.RightClickedEntity is ResourceStackBaker) {
                ResourceStackBaker resourceStack = (ResourceStackBaker)InputController.RightClickedEntity;
                if (resourceStack.type.GrabbableForConsume == false || CanConsume(resourceStack.type.entityType) == false) {
                    return;
                }

                GameTransport transport = null;
                if (resourceStack.fromGround) {
                    transport = GameTransports.GetUnoccupiedTransportByGroundId(resourceStack.id);
                }
                else if (resourceStack.fromGround == false) {
                    transport = GameTransports.GetUnoccupiedTransportByFromId(resourceStack.id, resourceStack.type.entityType);
                }

                if (transport != null) {
                    // Clicking the stack already being fetched does nothing.
                    if (HasTransport && currentTransport.FromId == transport.FromId && currentTransport.fromGround == resourceStack.fromGround) {
                        return;
                    }

                    if (HasCarryResource) {
                        DropCarry(true);
                    }
                    else if (HasTransport) {
                        AutoCancelTransport();
                        RestoreCanceldTransport();
                        RemoveTransport();
                    }
                    AddConsumeGoodTransport(transport, resourceStack.type.entityType);
                    ResetAnimations();
                    StopMoving(true);
                }
            }
        }
        else if (action == PlayerAction.Attack) {
            Debug.Log("Action Attack");
            // Attacks on buildings or other creatures; an animal that attacks on sight is always
            // run at. Clicking oneself or anything else ends the command without recording it.
            if (InputController.RightClickedEntity is Building) {
                Attack((Building)InputController.RightClickedEntity, doubleClick);
                behaviorTree.SetVariableValue("playerAction", true);
            }
            else if (InputController.RightClickedEntity is Creature) {
                Creature c = ((Creature)InputController.RightClickedEntity);
                if (c != this) {
                    //Attack on sighted Animals OR DoubleClick
                    Attack(c, (c.AttackOnSight && c is Animal) ? true : doubleClick);
                    behaviorTree.SetVariableValue("playerAction", true);
                }
            }
            else {
                return;
            }
            actionToDo = action;
        }
        else if (action == PlayerAction.EnterBuilding) {
            // Entering needs a clicked building. A tree target from before is released first.
            if (InputController.RightClickedEntity == null) {
                Debug.Log("RCE is null");
                return;
            }

            if (!(InputController.RightClickedEntity is Building)) {
                Debug.Log("RCE is " + InputController.RightClickedEntity.GetType().ToString());
                return;
            }

            if (targetEntity != null && !(targetEntity is Building) && targetEntity is GameTree) {
                targetEntity.DeactivateEntity();
                targetEntity = null;
            }

            // A new enter order, or a change of target, resets movement and sets walk or run speed
            // on the main tree.
            if ((targetEntity == null || (targetEntity != null && targetEntity is Building && !IsInside(((Building)targetEntity)))) &&
                (targetEntity != InputController.RightClickedEntity || (targetEntity == InputController.RightClickedEntity && actionToDo != PlayerAction.EnterBuilding))) {
                behaviorTree.SetPriority(TickPriority.High);
                if (status == HumanStatus.Moving) {
                    if (targetEntity != InputController.RightClickedEntity || (targetEntity == InputController.RightClickedEntity && actionToDo != PlayerAction.EnterBuilding)) {
                        UnOccupieOccupiePosition();
                        StopMoving(true);
                    }
                }
                leavesTown = false;
                joblessTime = 0;
                targetEntity = (GameEntity)InputController.RightClickedEntity;
                if (doubleClick) {
                    behaviorTree.SetVariableValue("moveSpeed", RunSpeed);
                    behaviorTree.SetVariableValue("moveAngularSpeed", RunAngularSpeed);
                }
                else {
                    behaviorTree.SetVariableValue("moveSpeed", WalkSpeed);
                    behaviorTree.SetVariableValue("moveAngularSpeed", WalkAngularSpeed);
                }
                SetPlayerControlled(false);
                actionToDo = action;
            }
            else if (targetEntity == InputController.RightClickedEntity && actionToDo == PlayerAction.EnterBuilding) {
                AdvancedBehaviorTree tree = BehaviorTreeUtils.FindChildExecuteTreeById(behaviorTree, 100);
                if (tree != null && tree.isActiveAndEnabled) {
                    if (doubleClick) {
                        tree.SetVariableValue("orgMoveSpeed", RunSpeed);
                        tree.SetVariableValue("moveAngularSpeed", RunAngularSpeed);
                    }
                    else {
                        tree.SetVariableValue("orgMoveSpeed", WalkSpeed);
                        tree.SetVariableValue("moveAngularSpeed", WalkAngularSpeed);
                    }
                }
            }
        }
        else if (action == PlayerAction.Arrest) {
            Debug.Log("Action Arrest");
            if (!(InputController.RightClickedEntity is Human)) {
                return;
            }

            // Arrest starts only for a human not already in custody.
            Human toArrest = (Human)InputController.RightClickedEntity;
            behaviorTree.SetPriority(TickPriority.High);

            if (toArrest.inCustody == false) {
                if (status == HumanStatus.Moving && arrestHuman != toArrest) {
                    StopMoving();
                }

                arrestHuman = toArrest;
                SetPlayerControlled(false);
                actionToDo = action;
            }
        }
        else if (action == PlayerAction.GatherMeat) {
            Debug.Log("Action Gather MEat");
            behaviorTree.SetPriority(TickPriority.High);
            if (status == HumanStatus.Moving && targetEntity != InputController.RightClickedEntity) {
                StopMoving();
            }

            targetEntity = (GameEntity)InputController.RightClickedEntity;
            SetPlayerControlled(false);
            actionToDo = action;
        }
        else if (action == PlayerAction.CutLog || action == PlayerAction.GatherLog) {
            Debug.Log("Action CutLog");
            behaviorTree.SetPriority(TickPriority.High);
            if (status == HumanStatus.Moving && targetEntity != InputController.RightClickedEntity) {
                StopMoving();
            }

            targetEntity = (GameEntity)InputController.RightClickedEntity;
            SetPlayerControlled(false);
            actionToDo = action;
        }
        else if (action == PlayerAction.PickStone) {
            Debug.Log("Action Pick Stone");
            behaviorTree.SetPriority(TickPriority.High);
            if (status == HumanStatus.Moving && targetEntity != InputController.RightClickedEntity) {
                StopMoving();
            }

            // Stone and fish gathering also leave the occupied position.
            UnOccupieOccupiePosition();
            targetEntity = (GameEntity)InputController.RightClickedEntity;
            SetPlayerControlled(false);
            actionToDo = action;
        }
        else if (action == PlayerAction.GatherFish) {
            Debug.Log("Action GatherFish");
            behaviorTree.SetPriority(TickPriority.High);
            if (status == HumanStatus.Moving && targetEntity != InputController.RightClickedEntity) {
                StopMoving();
            }

            UnOccupieOccupiePosition();
            targetEntity = (GameEntity)InputController.RightClickedEntity;
            SetPlayerControlled(false);
            actionToDo = action;
        }
        else if (action == PlayerAction.MountHorse) {
            Debug.Log("Action Mount Horse");
            behaviorTree.SetPriority(TickPriority.High);
            // Mounting keeps player control while the human walks to the horse.
            SetPlayerControlled(true);
            MountHorseAction((GameEntity)InputController.RightClickedEntity, doubleClick);
            actionToDo = action;
        }
        else if (action == PlayerAction.UnmountHorse) {
            UnmountHorseAction(doubleClick);
            actionToDo = action;
        }
    }

    /// <summary>
    /// Only hired humans; it keeps player control and uses the human's own speeds rather than the
    /// horse's.
    /// </summary>
    public void UnmountHorseAction(bool doubleClick) {
        if (hired == false) {
            return;
        }
        behaviorTree.SetPriority(TickPriority.High);
        if (status == HumanStatus.Moving) {
            StopMoving();
        }
        isPlayerControlled.Value = true;
        targetEntity = (GameEntity)InputController.RightClickedEntity;
        if (doubleClick) {
            behaviorTree.SetVariableValue("moveSpeed", runSpeed);
            behaviorTree.SetVariableValue("moveAngularSpeed", runAngularSpeed);
        }
        else {
            behaviorTree.SetVariableValue("moveSpeed", walkSpeed);
            behaviorTree.SetVariableValue("moveAngularSpeed", walkAngularSpeed);
        }
    }

    /// <summary>
    /// Only hired humans. It drops positions and combat, then walks to the horse at its own walk or
    /// run speed.
    /// </summary>
    public void MountHorseAction(GameEntity horse, bool doubleClick) {
        if (hired == false) {
            return;
        }

        behaviorTree.SetPriority(TickPriority.High);

        if (targetEntity != horse) {
            StopMoving(true);
        }

        UnOccupieOccupiePosition();
        ResetAttackTarget();
        ResetAttackFrom();
        targetEntity = horse;
        if (doubleClick) {
            behaviorTree.SetVariableValue("moveSpeed", runSpeed);
            behaviorTree.SetVariableValue("moveAngularSpeed", runAngularSpeed);
        }
        else {
            behaviorTree.SetVariableValue("moveSpeed", walkSpeed);
            behaviorTree.SetVariableValue("moveAngularSpeed", walkAngularSpeed);
        }
        actionToDo = PlayerAction.MountHorse;
    }

    /// <summary>
    /// doubleClick is set to true at the start, so attacks always use run speeds. Positions, tree
    /// targets and fists are reset, and movement stops when the target changes, before the base
    /// attack.
    /// </summary>
    public override void Attack(GameEntity target, bool doubleClick) {
        doubleClick = true;
        // Child tree 4 is the running attack tree; if it is active, its speed is updated as well.
        AdvancedBehaviorTree tree = behaviorTree == null ? null : BehaviorTreeUtils.FindChildExecuteTreeById(behaviorTree, 4);

        UnOccupieOccupiePosition();
        if (!IsInside()) {
            isInsideFrontDoor = false;
        }

        if (targetEntity != null && targetEntity is GameTree) {
            targetEntity.DeactivateEntity();
        }

        targetEntity = null;
        SetFists(false);
        behaviorTree.SetPriority(TickPriority.High);
        if (tree != null && tree.isActiveAndEnabled) {
            if (doubleClick) {
                tree.SetVariableValue("orgMoveSpeed", RunSpeed);
                tree.SetVariableValue("moveAngularSpeed", RunAngularSpeed);
            }
            else {
                tree.SetVariableValue("orgMoveSpeed", WalkSpeed);
                tree.SetVariableValue("moveAngularSpeed", WalkAngularSpeed);
            }
        }

        if (attackTarget != target) {
            StopMoving(true);
        }
        ResetAttackTarget(false);

        if (target is Animal && target.cellObject2 != null) {
            target.cellObject2.disableDeactivation = true;
        }

        base.Attack(target, doubleClick);
        if (doubleClick) {
            behaviorTree.SetVariableValue("moveSpeed", RunSpeed);
            behaviorTree.SetVariableValue("moveAngularSpeed", RunAngularSpeed);
        }
        else {
            behaviorTree.SetVariableValue("moveSpeed", WalkSpeed);
            behaviorTree.SetVariableValue("moveAngularSpeed", WalkAngularSpeed);
        }
    }

    /// <summary>
    /// Taking control cancels a transport when nothing is carried; releasing control drops contact
    /// records and raises tree priority.
    /// </summary>
    public void SetPlayerControlled(bool value) {
        if (value) {
            isPlayerControlled.Value = true;
            UnOccupieOccupiePosition();

            if (!HasCarryResource) {
                AutoCancelTransport(true);
            }
        }
        else {
            ClearHumansInside();
            isPlayerControlled.Value = false;
            behaviorTree.SetPriority(TickPriority.High);
        }
    }

    public void SetStance(HumanStance newStance) {
        stance = newStance;
        if (stance == HumanStance.Offensive) {
            scaredEntity = null;
        }
    }

    /// <summary>
    /// Pays the bounty of the current wanted level once; later calls and a zero bounty do nothing.
    /// </summary>
    public void CollectBounty() {
        if (bountyCollected == true) {
            return;
        }

        WantedLevel wl = GameManager.Instance.wantedLevels[wantedLevel];
        if (wl.bounty == 0) {
            return;
        }

        GameManager.Money += wl.bounty;
        bountyCollected = true;
    }

    /// <summary>
    /// Clears the action and halts the path agent. The tree gets StopMoving when forced, or when
    /// the human is moving.
    /// </summary>
    public virtual void StopMoving(bool forceStopTree = false) {
        actionToDo = PlayerAction.None;
        CachedAIPathAgent.canMove = false;
        CachedAIPathAgent.canSearch = false;

        if (behaviorTree != null && (forceStopTree || status == HumanStatus.Moving)) {
            BehaviorTreeUtils.SendEventToTree(behaviorTree, "StopMoving");
        }
    }

    /// <summary>
    /// doubleClick is set to true at the start, so moves always run. The human takes player control
    /// and drops buildings, positions, targets and attackers before the target is set.
    /// </summary>
    public override void MoveTo(Vector3 position, bool doubleClick) {
        doubleClick = true;
        isPlayerControlled.Value = true;
        behaviorTree.SetPriority(TickPriority.High);
        if (!IsInside()) {
            isInsideFrontDoor = false;
        }
        ClearHumansInside();
        UnOccupieInsideBuilding();
        entersTown = false;
        isWorking = false;
        // Child tree 99 is the running move tree. If it is active it takes the new target
        // directly; otherwise movement stops and a Move action is recorded for the tree to pick
        // up.
        AdvancedBehaviorTree child4 = BehaviorTreeUtils.FindChildExecuteTreeById(behaviorTree, 99);

        if (Job == JobType.Fisher) {
            UnsetJobItem();
        }

        UnOccupieOccupiePosition();

        targetPositionPC.Value = position;
        targetPositionPCSer = position;
        if (targetEntity != null && targetEntity is GameTree) {
            targetEntity.DeactivateEntity();
        }
        targetEntity = null;
        ResetAttackTarget();
        ResetAttackFrom();
        if (child4 != null && child4.isActiveAndEnabled) {
            child4.SetVariableValue("targetPosition", targetPositionPC.Value);
            targetPositionPCSer = targetPositionPC.Value;
            if (doubleClick) {
                child4.SetVariableValue("orgMoveSpeed", RunSpeed);
                child4.SetVariableValue("moveAngularSpeed", RunAngularSpeed);
            }
            else {
                child4.SetVariableValue("orgMoveSpeed", WalkSpeed);
                child4.SetVariableValue("moveAngularSpeed", WalkAngularSpeed);
            }
        }
        else {
            // Fighters and armed job types force the tree to stop, so they break off at once.
            StopMoving(status == HumanStatus.Fighting || Job == JobType.Gunslinger || Job == JobType.Soldier || Job == JobType.Lawman);
            actionToDo = PlayerAction.Move;
        }

        if (doubleClick) {
            behaviorTree.SetVariableValue("moveSpeed", RunSpeed);
            behaviorTree.SetVariableValue("moveAngularSpeed", RunAngularSpeed);
        }
        else {
            behaviorTree.SetVariableValue("moveSpeed", WalkSpeed);
            behaviorTree.SetVariableValue("moveAngularSpeed", WalkAngularSpeed);
        }
        actionToDoDoubleClick = doubleClick;
    }

    /// <summary>
    /// All these random searches try tries + 1 points and return Vector3.zero when none is valid,
    /// so callers must treat zero as failure.
    /// </summary>
    public Vector3 FindRandomPositionInJobRadius(int tries) {
        if (jobBuilding == null) {
            return Vector3.zero;
        }

        for (int i = 0; i <= tries; i++) {
            Vector2 offset = UnityEngine.Random.insideUnitCircle * jobBuilding.BuildingType.cruisingRadius;
            Vector3 position = JobPosition + new Vector3(offset.x, 0f, offset.y);
            if (WaypointValid(position) == true) {
                return position;
            }
        }

        return Vector3.zero;
    }

    public Vector3 FindRandomPositionInJobAreaRadius(int tries) {
        for (int i = 0; i <= tries; i++) {
            // Samples around JobPosition within the HumanType's patrol radius.
            Vector2 offset = UnityEngine.Random.insideUnitCircle * HumanType.patrolRadius;
            Vector3 position = JobPosition + new Vector3(offset.x, 0f, offset.y);
            if (WaypointValid(position) == true) {
                return position;
            }
        }

        return Vector3.zero;
    }

    public Vector3 FindRandomPositionInTownRadius(int tries, float radius, bool ontoCircle = false) {
        for (int i = 0; i <= tries; i++) {
            Vector2 offset;
            // ontoCircle puts points on the circle edge at the full radius instead of inside it.
            if (ontoCircle) {
                Vector2 point = UnityEngine.Random.insideUnitCircle;
                offset = point.normalized * radius;
            }
            else {
                offset = UnityEngine.Random.insideUnitCircle * radius;
            }
            Vector3 position = HumanHall.CachedTransform.position + new Vector3(offset.x, 0f, offset.y);
            if (WaypointValid(position) == true) {
                return position;
            }
        }

        return Vector3.zero;
    }

    public Vector3 FindRandomPositionInRadius(int tries, float radius, bool ontoCircle = false) {
        for (int i = 0; i <= tries; i++) {
            Vector2 offset;
            if (ontoCircle) {
                Vector2 point = UnityEngine.Random.insideUnitCircle;
                offset = point.normalized * radius;
            }
            else {
                offset = UnityEngine.Random.insideUnitCircle * radius;
            }
            Vector3 position = CachedTransform.position + new Vector3(offset.x, 0f, offset.y);
            if (WaypointValid(position) == true) {
                return position;
            }
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Half of the larger side of the box around the town's buildings. Buildings from x 0 to 40 and
    /// z 10 to 30 give max(20, 40) / 2 = 20.
    /// </summary>
    public float GetCityDimensions(Hall town) {
        List<Building> buildings = GameBuildings.gb.ByTownId(town.EntityId);
        if (buildings.Count == 0) {
            return 0f;
        }
        float maxZ = buildings[0].CachedTransform.position.z;
        float minZ = buildings[0].CachedTransform.position.z;
        float maxX = buildings[0].CachedTransform.position.x;
        float minX = buildings[0].CachedTransform.position.x;
        for (int i = 0; i < buildings.Count; i++) {
            minZ = Mathf.Min(minZ, buildings[i].CachedTransform.position.z);
            maxZ = Mathf.Max(maxZ, buildings[i].CachedTransform.position.z);
            minX = Mathf.Min(minX, buildings[i].CachedTransform.position.x);
            maxX = Mathf.Max(maxX, buildings[i].CachedTransform.position.x);
        }

        float deltaZ = (maxZ - minZ);
        float deltaX = (maxX - minX);
        return (Mathf.Max(deltaZ, deltaX)) / 2;
    }

    /// <summary>
    /// One unchecked random point, with no validity test.
    /// </summary>
    public Vector3 FindRandomPositionInRadius(Vector3 center, float radius) {
        Vector2 offset = UnityEngine.Random.insideUnitCircle * radius;
        Vector3 position = center + new Vector3(offset.x, 0f, offset.y);
        return position;
    }

    public Vector3 FindRandomPositionInAttackTown(int tries, float radius) {
        return FindRandomPositionInTown(banditAttackTown, tries, radius);
    }

    public Vector3 FindRandomPositionInTownCenter(int tries, float radius) {
        return FindRandomPositionInTown(HumanHall, tries, radius);
    }

    /// <summary>
    /// Samples around the average position of all buildings of the given town.
    /// </summary>
    public Vector3 FindRandomPositionInTown(Hall town, int tries, float radius) {
        List<Building> buildings = GameBuildings.gb.ByTownId(town.EntityId);
        Vector3 sum = Vector3.zero;

        for (int i = 0; i < buildings.Count; i++) {
            sum += buildings[i].CachedTransform.position;
        }

        Vector3 average = sum / buildings.Count;
        for (int i = 0; i <= tries; i++) {
            Vector2 offset = UnityEngine.Random.insideUnitCircle * radius;
            Vector3 position = average + new Vector3(offset.x, 0f, offset.y);
            if (WaypointValid(position) == true) {
                return position;
            }
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Falls back to the current position, not zero, when the camp is missing or no point is valid.
    /// </summary>
    public Vector3 FindRandomPositionInCampCenter(int tries, float radius) {
        GameEntity campFire = GameObjects.FindObjectById(banditCampEntityId);
        if (campFire == null) {
            return CachedTransform.position;
        }

        Vector3 campFirePosition = campFire.CachedTransform.position;
        for (int i = 0; i <= tries; i++) {
            Vector2 offset = UnityEngine.Random.insideUnitCircle * radius;
            Vector3 position = campFirePosition + new Vector3(offset.x, 0f, offset.y);
            if (WaypointValid(position) == true) {
                return position;
            }
        }

        return CachedTransform.position;
    }

    /// <summary>
    /// Besides clearing the target, it unclenches the fists and by default puts away a drawn gun.
    /// </summary>
    public override void ResetAttackTarget(bool unsetWeapons = true) {
        SetFists(false);
        if (unsetWeapons) {
            UnsetJobItem(JobItem.Colt);
            UnsetJobItem(JobItem.Rifle);
        }
        base.ResetAttackTarget();
    }

    /// <summary>
    /// Frees the attacker's melee slot, but keeps it listed while this human has given up.
    /// </summary>
    public override void RemoveAttacker(Creature att) {
        if (!attackedFrom.Contains(att)) {
            return;
        }
        if (att.currentMeleePosition != -1) {
            meleePositions[att.currentMeleePosition] = false;
        }
        if (GaveUp == false) {
            attackedFrom.Remove(att);
        }
    }

    #region Horserider-Methods
    /// <summary>
    /// Attaches the horse as a child at the template's riding offset, without changing ownership.
    /// </summary>
    public void SetHorse(Horse h) {
        h.CachedTransform.position = CachedTransform.position;
        horse = h;
        isOnHorse = true;
        horse.SetLines(this);
        h.CachedTransform.parent = CachedTransform;
        h.CachedTransform.localRotation = Quaternion.identity;
        h.CachedTransform.localPosition = HumanTemplate.localHorsePosition;
    }

    /// <summary>
    /// Takes the horse from a previous owner and frees this human's old horse before attaching the
    /// new one.
    /// </summary>
    public void MountHorse(Horse h) {
        isOnHorse = true;
        if (h.owner != null && h.owner != this) {
            h.owner.horse = null;
            h.owner.keepOnHorse = false;
        }

        if (horse != null) {
            horse.owner = null;
        }

        horse = h;
        horse.owner = this;
        horse.SetLines(this);
        horse.CachedTransform.parent = CachedTransform;
        ReArrangeIcons();
        horse.CachedTransform.localPosition = HumanTemplate.localHorsePosition;
    }

    /// <summary>
    /// Frees the horse in place and returns the tree speeds to the human's own values. The horse
    /// reference stays set; UnsetHorse drops it.
    /// </summary>
    public void UnmountHorse() {
        if (isOnHorse == false) {
            return;
        }

        isOnHorse = false;
        if (horse == null) {
            return;
        }
        if (horse.isActiveAndEnabled == true) {
            horse.CachedAnimator.SetBool("walk", false);
            horse.CachedAnimator.SetBool("run", false);
        }
        horse.Status = AnimalStatus.Idle;
        horse.StopMoving();
        horse.CachedTransform.parent = RawCachedTransform.parent;
        horse.ResetLines();
        ReArrangeIcons();
        if (behaviorTree != null) {
            behaviorTree.SetVariableValue("walkSpeed", WalkSpeed);
            behaviorTree.SetVariableValue("walkAngularSpeed", WalkAngularSpeed);
            behaviorTree.SetVariableValue("runSpeed", RunSpeed);
            behaviorTree.SetVariableValue("runAngularSpeed", RunAngularSpeed);
        }
    }

    public void UnsetHorse() {
        UnmountHorse();
        if (horse != null) {
            horse.standPosition = null;
        }
        horse = null;
    }

    public void ConnectToCart(Cart cart) {
        DisconnectCart();
        connectedCart = cart;
        cart.Connect(this);
    }

    public void DisconnectCart() {
        if (connectedCart != null) {
            connectedCart.Disconnect(this);
        }
        connectedCart = null;
    }

    public bool IsConnectedToCart() {
        if (connectedCart != null) {
            return true;
        }
        return false;
    }

    #endregion

    /// <summary>
    /// True once the CoN attribute has sat at exactly 1 for a buffer time of at least 10.
    /// </summary>
    public bool CantHoldShit() {
        if (CoN.Value == 1f && CoN.BufferTime >= 10) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Spawns a decomposing object at ground height, empties CoN, and posts a message at most every
    /// 180 seconds per town.
    /// </summary>
    public void ShitOnGround() {
        Vector3 pos = spineItemBone.position;
        pos.y = 10f;
        Transform crap = PoolManager.Pools["Objects"].Spawn("Crap", pos, Quaternion.identity);
        Crap c = crap.GetComponent<Crap>();
        c.fromHuman = this;
        c.Decompose();
        MasterAudio.PlaySound3DAtTransformAndForget("poop", CachedTransform, 1);
        CoN.Value = 0;
        if (GameMessages.OnCooldown("humanPoop" + homeTownEntityId.ToString()) == false) {
            GameMessages.AddMessage(string.Format(ScriptLocalization.Get("events/human/defecate"), HumanHall.cityName), CachedTransform.position, "icon_poop");
            GameMessages.SetCooldown("humanPoop" + homeTownEntityId.ToString(), 180f);
        }
    }

    /// <summary>
    /// Blood pool appears 2 seconds later, never in water.
    /// </summary>
    public override void SpawnBlood() {
        if (InWater) {
            return;
        }
        Invoke("SetBlood", 2f);
    }

    void SetBlood() {
        Vector3 pos = spineItemBone.position;
        pos.y = 10f;
        deathBloodSpawn = PoolManager.Pools["Objects"].Spawn("Blood", pos, Quaternion.identity);
    }

    public void SpawnBloodSplash() {
        SetBleeding();
        Vector3 pos = spineItemBone.position;
        PoolManager.Pools["Objects"].Spawn("bloodsplash", pos, Quaternion.identity);
    }

    public void PlayJobItemSound() {
        if (currentJobItem == JobItem.None) {
            return;
        }

        HumanJobItemTemplate template = HumanType.GetJobItemTemplateByJobItem(currentJobItem);
        if (template != null && string.IsNullOrEmpty(template.sound) == false) {
            MasterAudio.PlaySound3DAtTransformAndForget(template.sound, CachedTransform, 1);
        }
    }

    /// <summary>
    /// The particle spawns at the template's body part, or at the root when that part is missing,
    /// with the template's offset and rotation; it is despawned after the template's time.
    /// </summary>
    public void SpawnJobItemParticle(int i = 0) {
        if (currentJobItem == JobItem.None) {
            return;
        }

        HumanJobItemTemplate template = HumanType.GetJobItemTemplateByJobItem(currentJobItem);
        if (template.particlePrefab != null) {
            Transform particle = PoolManager.Pools[template.particlePrefabPoolName].Spawn(template.particlePrefab);
            particle.gameObject.SetActive(true);
            Transform bodyPosition = CachedTransform;
            if (GetBodyPositionTransform(template.bodyPosition) != null) {
                bodyPosition = GetBodyPositionTransform(template.bodyPosition);
            }
            particle.position = bodyPosition.position + bodyPosition.rotation * template.particleSpawnPositionOffset;
            particle.rotation = bodyPosition.rotation * Quaternion.Euler(template.particleSpawnRotationOffset);
            PoolManager.Pools[template.particlePrefabPoolName].Despawn(particle, template.despawnParticleTime);
        }
    }

    public Transform GetBodyPositionTransform(BodyPosition position) {
        if (position == BodyPosition.LeftHand) {
            return leftHandBone;
        }
        else if (position == BodyPosition.RightHand) {
            return rightHandBone;
        }
        else if (position == BodyPosition.Spine) {
            return spineItemBone;
        }
        else if (position == BodyPosition.FullBody) {
            return CachedTransform;
        }

        return null;
    }

    public bool HasIcon(string iconName) {
        for (int i = 0; i < icons.Count; i++) {
            if (icons[i].name == iconName) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Icons are unique by name; adding an existing one returns it. New icons are spawned from the
    /// pool under the icon root and all icons are rearranged.
    /// </summary>
    public Transform AddIcon(string iconName) {
        for (int i = 0; i < icons.Count; i++) {
            if (icons[i].name == iconName) {
                return icons[i];
            }
        }

        Transform icon = PoolManager.Pools["Icons"].Spawn(iconName, iconsRoot);
        icon.name = iconName;
        icon.rotation = Quaternion.Euler(new Vector3(-90f, -101.911f, 0f));
        icon.localPosition = Vector3.zero;
        icons.Add(icon);
        ReArrangeIcons();
        return icon;
    }

    public void RemoveIcon(string iconName) {
        Transform icon = null;
        for (int i = 0; i < icons.Count; i++) {
            if (icons[i].name == iconName) {
                icon = icons[i];
                break;
            }
        }

        if (icon != null) {
            PoolManager.Pools["Icons"].Despawn(icon, PoolManager.Pools["Icons"].transform, string.Empty, true, true);
            icons.Remove(icon);
            ReArrangeIcons();
        }
    }

    public void RemoveIcon(Transform iconTransform) {
        Transform icon = null;
        for (int i = 0; i < icons.Count; i++) {
            if (icons[i] == iconTransform) {
                icon = icons[i];
                break;
            }
        }

        if (icon != null) {
            PoolManager.Pools["Icons"].Despawn(icon, PoolManager.Pools["Icons"].transform, string.Empty, true, true);
            icons.Remove(icon);
            ReArrangeIcons();
        }
    }

    /// <summary>
    /// Despawns every icon without rearranging, since none are left.
    /// </summary>
    public void RemoveAllIcons() {
        for (int i = 0; i < icons.Count; i++) {
            PoolManager.Pools["Icons"].Despawn(icons[i], PoolManager.Pools["Icons"].transform, string.Empty, true, true);
        }

        icons.Clear();
    }

    private List<Transform> icons = new List<Transform>();
    /// <summary>
    /// Sorts icons by name and spaces them iconRange apart along local z, centred and shifted by
    /// 0.25. With 3 icons and range 0.5, z is -0.5, 0 and 0.5. Mounted humans raise them by 1.
    /// </summary>
    private void ReArrangeIcons() {
        if (icons.Count == 0) {
            return;
        }

        float rangeDelta = 0;
        float startToRange = 0;
        if (icons.Count > 1) {
            rangeDelta = icons.Count * HumanTemplate.iconRange;
            startToRange = -rangeDelta / 2;
            startToRange += 0.25f;
        }

        icons = icons.OrderBy(tr => tr.name).ToList();
        for (int i = 0; i < icons.Count; i++) {
            // A dead human's icon root moves to its body position.
            if (IsDead == true) {
                iconsRoot.position = CachedTransform.position;
                Vector3 icol = icons[i].localPosition;
                icol.y = 1.5f;
                icol.z = startToRange + (i * HumanTemplate.iconRange);
            }
            else {
                iconsRoot.localPosition = iconsRootDefaultPosition;
                Vector3 icol = icons[i].localPosition;
                icol.y = isOnHorse == true ? 1f : 0;
                icol.z = startToRange + (i * HumanTemplate.iconRange);
                icons[i].localPosition = icol;
            }
            // Toggling the GameObject off and on restarts it at its new place.
            icons[i].gameObject.SetActive(false);
            icons[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Bandits and the dead are never part of a multi-selection.
    /// </summary>
    public override bool CanMultiSelect() {
        if (HumanType.entityType == EntityType.Bandit) {
            return false;
        }

        if (IsDead) {
            return false;
        }

        return true;
    }

    public override bool CanSelect() {
        if (HumanType.selectable == false) {
            return false;
        }

        if (IsDead) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Selection needs the UI shown and a living human.
    /// </summary>
    public override void Select() {
        if (UIController.uiShown == false) {
            return;
        }

        if (IsDead) {
            return;
        }

        selectCircle.SetActive(true);
        base.Select();
    }

    public override void DeSelect() {
        selectCircle.SetActive(false);
        base.DeSelect();
    }

    /// <summary>
    /// Reacts to what enters the trigger. Hired living humans are recorded as contacts and may
    /// catch this human's disease. Foliage is trampled after 5 contacts. Droppings may give
    /// cholera. A town trigger moves the human into that town.
    /// </summary>
    public override void OnTriggerEnter(Collider col) {
        if (col.gameObject.layer == 14) {
            Human h = col.transform.parent.GetComponent<Human>();
            if (h.IsDead || h.Hang || h.hired == false) {
                return;
            }
            // The other collider's parent must carry a Human component.
            insideHumans.Add(ObjectPool.ListObjectPool<HumanInside>.Claim().Initialize(h));

            #region DiseaseInfections
            // Contact infection skips immune humans, doctors, undertakers facing cholera and
            // humans inside a doctor building, and waits for the disease's infection delay.
            if (disease != HumanDiseaseType.None && h.disease == HumanDiseaseType.None && h.diseaseImmunity <= 0 && h.Job != JobType.Doctor) {
                if (h.Job == JobType.Undertaker && disease == HumanDiseaseType.Cholera) {
                    return;
                }

                if (h.insideBuilding != null && h.insideBuilding.entityType == EntityType.DoctorBuilding) {
                    return;
                }

                HumanDisease d = GameManager.Instance.GetDiseaseByType(disease);
                if (GameManager.GameTimeGone > d.infectionDelay) {
                    if (d.GetInfection() == true) {
                        h.SetDisease(d);
                        deathReason = DeathReason.Disease;
                    }
                }
            }
            #endregion
        }
        else if (col.gameObject.layer == 24) { //AnimalExtractable/Tree
            // Each entry counts; on the sixth the foliage object is replaced by debris and
            // unregistered.
            ClusterCell2 cell = ClusterManager2.Instance.GetCellContaining(col.transform.position);
            CellObject2 co = cell.FindObjectBySpawnInstance(col.transform);
            if (co != null) {
                if (co.destroyCount >= 5) {
                    PoolManager.Pools["Objects"].Spawn("foliageonground", co.SpawnPosition, co.SpawnRotation);
                    co.UnregisterObject();
                    co = null;
                }
                else {
                    co.destroyCount++;
                }
            }
        }
        else if (col.gameObject.layer == 25) {
            // A healthy human touching someone else's droppings gets cholera with a 10% chance,
            // except undertakers and doctors.
            if (disease == HumanDiseaseType.None) {
                Crap c = col.gameObject.GetComponent<Crap>();
                if (c.fromHuman == this) {
                    return;
                }

                HumanDisease d = GameManager.Instance.GetDiseaseByType(HumanDiseaseType.Cholera);
                if (GameManager.GameTimeGone > d.infectionDelay && UnityEngine.Random.value <= 0.10f) {
                    #region DiseaseInfectionsCrap
                    if (Job == JobType.Undertaker || Job == JobType.Doctor) {
                        return;
                    }
                    #endregion

                    SetDisease(d);
                }
            }
        }
        else if (col.gameObject.layer == 11) {
            // The trigger's parent building gives the town id.
            Building b = col.transform.parent.GetComponent<Building>();
            EnterTown(b.EntityId);
        }
    }

    /// <summary>
    /// Humans leaving town ignore town triggers. Entering a different town drops the job and home
    /// before the town id changes.
    /// </summary>
    public void EnterTown(int townId) {
        if (leavesTown) {
            return;
        }

        if (entersTown == false) {
            RemoveOccupiedEntity();
        }

        if (homeTownEntityId == townId) {
            return;
        }

        if (jobBuilding != null) {
            jobBuilding.RemoveHumanFromJob(EntityId);
            jobBuilding = null;
        }

        MoveOut();
        homeTownEntityId = townId;
    }

    /// <summary>
    /// The disease icon replaces the Injured icon; the dead get no icon.
    /// </summary>
    public void SetDisease(HumanDisease d) {
        if (Injured) {
            RemoveIcon("Injured");
        }
        if (IsDead == false) {
            AddIcon(d.type.ToString());
        }
        disease = d.type;
    }

    /// <summary>
    /// Freed prisoners lose custody and cell position; unhired ones leave town.
    /// </summary>
    public void ReleaseFromPrison() {
        inCustody = false;
        UnOccupieWorkPosition();
        inPrison = false;
        CachedAnimator.SetBool("handsup", false);
        if (hired == false) {
            leavesTown = true;
        }
    }

    public void ThrowWaterOnBuilding(Building building) {
        building.FireWaterFromHuman(this);
    }

    /// <summary>
    /// Checks diseases in array order and infects with the first roll that passes. Random.Range(0,
    /// 101) gives 0 to 100, so a rate of 10 passes for 11 of 101 values.
    /// </summary>
    public void CheckWakeUpOutsideResult() {
        int materialIndex = TerrainUtils.GetMainTexture(CachedTransform.position);
        for (int i = 0; i < GameManager.Instance.humanDiseases.Length; i++) {
            if (GameManager.Instance.humanDiseases[i].infectionDelay > GameManager.GameTimeGone) {
                continue;
            }

            int inf = GameWeather.Instance.weather == GameWeather.WeatherType.Clear ? GameManager.Instance.humanDiseases[i].GetSleepOutsideInfectionRate(materialIndex) : GameManager.Instance.humanDiseases[i].GetSleepOutsideInfectionRateWithRain(materialIndex);
            if (inf != 0 && UnityEngine.Random.Range(0, 101) <= inf) {
                SetDisease(GameManager.Instance.humanDiseases[i]);
                return;
            }
        }
    }

    /// <summary>
    /// Fists are shown by flattening the hand bones to half height.
    /// </summary>
    public void SetFists(bool fist) {
        if (fist) {
            leftHandBone.localScale = new Vector3(1f, 0.5f, 1f);
            rightHandBone.localScale = new Vector3(1f, 0.5f, 1f);
        }
        else {
            leftHandBone.localScale = new Vector3(1f, 1f, 1f);
            rightHandBone.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Influences are not added twice.
    /// </summary>
    public void AddInfluence(string key) {
        GameInfluence i = GameManager.GetInfluenceByKey(key);

        if (influences.Contains(i) == false) {
            influences.Add(i);
        }
    }

    public void RemoveInfluence(string key) {
        GameInfluence i = GameManager.GetInfluenceByKey(key);

        influences.Remove(i);
    }

    /// <summary>
    /// The Animation component is looked up on the first call and kept until OnDespawned clears it.
    /// </summary>
    public void PlayJobItemAnimation(string clipName) {
        if (currentJobItem != JobItem.None && jobItems.ContainsKey(currentJobItem)) {
            if (jobItemAnimation == null) {
                jobItemAnimation = jobItems[currentJobItem].go.GetComponent<Animation>();
            }

            if (jobItemAnimation == null) {
                return;
            }

            jobItemAnimation.Play(clipName);
        }
    }

    /// <summary>
    /// Leaving the trigger removes the contact entry and returns it to the pool.
    /// </summary>
    public override void OnTriggerExit(Collider col) {
        if (col.gameObject.layer == 14) {
            Human h = col.transform.parent.GetComponent<Human>();
            HumanInside insideHuman = GetInsideHuman(h);
            if (insideHuman != null) {
                insideHumans.Remove(insideHuman);
                ObjectPool.ListObjectPool<HumanInside>.Release(insideHuman);
            }
        }
    }

    private HumanInside GetInsideHuman(Human h) {
        for (int i = 0; i < insideHumans.Count; i++) {
            if (insideHumans[i].human == h) {
                return insideHumans[i];
            }
        }

        return null;
    }

    private void ClearHumansInside() {
        for (int i = 0; i < insideHumans.Count; i++) {
            ObjectPool.ListObjectPool<HumanInside>.Release(insideHumans[i]);
        }
        insideHumans.Clear();
    }

    /// <summary>
    /// A point is valid inside the map rectangle, above height 9.98 unless height is ignored, free
    /// of layer-10 colliders within 0.5, and not touching a collider tagged Mountain.
    /// </summary>
    public override bool WaypointValid(Vector3 targetPosition, bool ignoreHeight = false) {
        if (VectorUtils.PointInRectangle2D(new Vector2(targetPosition.x, targetPosition.z), ProceduralMap.Instance.Center2D, ProceduralMap.Instance.TerrainSize.x, ProceduralMap.Instance.TerrainSize.y) == false) {
            return false;
        }

        if (ignoreHeight == false) {
            if (Terrain.activeTerrain.SampleHeight(targetPosition) <= 9.98f) {
                return false;
            }
        }

        if (Physics.CheckSphere(targetPosition, 0.5f, 1 << 10)) {
            return false;
        }

        // int.MinValue sets only the top bit of the mask, so only that one layer is checked for
        // the Mountain tag.
        colsInRange = Physics.OverlapSphere(targetPosition, 0.5f, int.MinValue);
        for (int i = 0; i < colsInRange.Length; i++) {
            if (colsInRange[i].CompareTag("Mountain")) {
                return false;
            }
        }

        return true;
    }

    public override void ResetBehaviorTreePrio() {
        base.ResetBehaviorTreePrio();
        statusTime = 0f;
    }

    /// <summary>
    /// Disables, unregisters and despawns the job subtree found in each behavior tree, then drops
    /// the last one from the list.
    /// </summary>
    public void ResetJobTree() {
        if (behaviorTrees == null) {
            return;
        }
        AdvancedBehaviorTree tr = null;
        for (int t = 0; t < behaviorTrees.Count; t++) {
            ExecuteJobTree job = behaviorTrees[t].FindTask<ExecuteJobTree>();
            if (job != null) {
                tr = job.GetTree();
                job.ResetTree();
                if (tr != null) {
                    tr.DisableBehavior();
                    AITickManager.RemoveTree(tr);
                    PoolManager.Pools["BehaviorTrees"].Despawn(tr.transform, string.Empty, true, true);
                }
            }
        }
        if (tr != null) {
            behaviorTrees.Remove(tr);
        }
    }

    /// <summary>
    /// Closes the profile, deselects, then unregisters through the cell object or returns directly
    /// to the Humans pool.
    /// </summary>
    public override void Despawn() {
        if (GUIWindows.Instance.humanProfile != null && GUIWindows.Instance.humanProfile.human != null && GUIWindows.Instance.humanProfile.human == this) {
            WorldEventHandler.HideCreatureProfile.Start(0);
            WorldEventHandler.ChooseEntity.Stop(0f);
        }

        if (InputController.SelectedEntities.Count != 0 && InputController.SelectedEntities.Contains(this)) {
            InputController.SelectedEntities.Remove(this);
        }

        if (cellObject2 != null) {
            Unregister();
        }
        else {
            PoolManager.Pools["Humans"].Despawn(RawCachedTransform, string.Empty, true, true);
        }
    }

    public override void OnTooltip(bool show) {
        if (show) {
            string usedItem = ScriptLocalization.Get("weapons/none");
            if (HasRifle == true) {
                usedItem = ScriptLocalization.Get("weapons/rifle");
            }
            else if (HasColt == true) {
                usedItem = ScriptLocalization.Get("weapons/colt");
            }
            string description = ScriptLocalization.Get("human/professions/" + Job.ToString().ToLower());
            if (Job == JobType.Bandit) {
                if (banditType == BanditEventType.Theft || banditType == BanditEventType.MoneyTheft) {
                    description = ScriptLocalization.Get("human/professions/thief");
                }
            }

            if (InputController.HoverAction == PlayerAction.Arrest || InputController.HoverAction == PlayerAction.Attack) {
                GameTooltip.Show(gameObject, string.Format(ScriptLocalization.Get("playeraction/" + InputController.HoverAction.ToString().ToLower()), humanName, usedItem), description);
            }
            else if (IsDead) {
                string deathReasonDesc = ((deathReason != DeathReason.None) ? ScriptLocalization.Get("human/death_reason") + ": " + ScriptLocalization.Get("human/death_reason/" + deathReason.ToString().ToLower()) : description);
                GameTooltip.Show(gameObject, humanName, deathReasonDesc);
            }
            else {
                GameTooltip.Show(gameObject, humanName + " (" + usedItem + ")" + (IsRaging == false ? string.Empty : " [FF0000]" + ScriptLocalization.Get("human/is_raging") + "[-]"), description);
            }
        }
        else {
            GameTooltip.Hide();
        }
    }

    /// <summary>
    /// Resets everything before the object returns to its pool. Pending invokes are cancelled,
    /// pooled attributes, needs and contacts are released, trees and job items are despawned, and
    /// the human is removed from the registries. base.OnDespawned runs last.
    /// </summary>
    protected override void OnDespawned() {
        deathAnimChecked = false;

        iconsRoot.localPosition = iconsRootDefaultPosition;
        Trigger.transform.localPosition = Vector3.zero;
        SetTriggerRadius(OriginalTriggerColliderRadius);
        // Fire is called while the job building is still known, so job slots are freed.
        Fire();
        ResetUpgrade();
        if (soldierCircle != null) {
            soldierCircle.SetActive(false);
        }
        banditCircle.SetActive(false);
        gunslingerCircle.SetActive(false);
        lawmanCircle.SetActive(false);
        // Lightning invokes must not fire on a pooled object.
        CancelInvoke("HumanLiveTick");
        CancelInvoke("RestoreLightningHit");
        CancelInvoke("DespawnLightningSkeleton");

        GameEntity g;
        BanditCampfire cs;
        // A camp defender notifies its campfire whether it died or just despawned.
        if (banditCampEntityId != 0) {
            g = GameObjects.FindObjectById(banditCampEntityId);
            if (g != null && g is BanditCampfire) {
                cs = (BanditCampfire)g;
                cs.OnDefenderDespawned(IsDead);
            }
            banditCampEntityId = 0;
        }
        banditLeader = null;
        banditAttackTown = null;
        stopCrimeHuman = null;
        stopCrimeBuilding = null;
        escortedToCell = false;
        toGibbetHuman = null;
        toGibbetBuilding = null;
        escortedToGibbet = false;
        isAtGibbet = false;
        isPlayerControlledSer = false;
        dedicatedEntityId = 0;
        cash = 0;
        SetFists(false);
        escortingPrisoner = false;

        // Pending lightning effects are finished at once.
        if (hitByLightning) {
            RestoreLightningHit();
        }

        if (lightningSkeleton != null) {
            DespawnLightningSkeleton();
        }

        CachedGameObject.tag = "Untagged";
        loaded = false;
        mHumanType = null;
        jobItemAnimation = null;
        criminalActivity = CriminalActivity.None;
        criminalResource = null;
        criminalValue = null;
        crimeDone = false;
        inCustody = false;
        Hang = false;
        gibbetEntityId = 0;
        wantedLevel = 0;
        entersTown = false;
        leavesTown = false;
        leavesTownRunning = false;
        timeInTown = 0f;
        jobBuildingDestroyed = false;
        joblessTime = 0f;
        jobArea = Vector3.zero;
        partyId = 0;
        scaredEntity = null;
        IsRaging = false;
        rageAttackDelay = 0f;
        rageAttackDelayTime = 0f;
        GaveUp = false;
        IsBleeding = false;
        influences.Clear();
        UnoccupieAllEntities();
        // Cached attribute references are cleared before the values go back to the pool.
        moodValue = null;
        conValue = null;
        relValue = null;
        thirstValue = null;
        healthValue = null;
        hungerValue = null;

        if (MasterAudio.IsTransformPlayingSoundGroup("flies", RawCachedTransform)) {
            MasterAudio.StopSoundGroupOfTransform(RawCachedTransform, "flies");
        }

        foreach (KeyValuePair<string, AttributeValue> kvpa in attributes) {
            ObjectPool.ListObjectPool<AttributeValue>.Release(kvpa.Value);
        }
        attributes.Clear();
        attributesList.Clear();

        #region Clear Need Temp Vars Pool to Refresh
        foreach (KeyValuePair<string, NeedValue> kvp in needs) {
            ObjectPool.ListObjectPool<NeedValue>.Release(kvp.Value);
        }
        needs.Clear();
        needsList.Clear();
        #endregion

        #region Human Inside 
        for (int i = 0; i < insideHumans.Count; i++) {
            ObjectPool.ListObjectPool<HumanInside>.Release(insideHumans[i]);
        }
        insideHumans.Clear();
        SetOutside();
        #endregion

        #region BTResetData
        // Job trees first, then every tree: event tasks are reset, the tree is disabled and
        // unregistered, and its transform returned to the pool.
        if (behaviorTrees.Count != 0) {
            ResetJobTree();
            for (int i = 0; i < behaviorTrees.Count; i++) {
                List<HumanReceivedEvent> events = behaviorTrees[i].FindTasks<HumanReceivedEvent>();
                for (int j = 0; j < events.Count; j++) {
                    events[j].ResetTree();
                }
                behaviorTrees[i].DisableBehavior();
                AITickManager.RemoveTree(behaviorTrees[i]);

                PoolManager.Pools["BehaviorTrees"].Despawn(behaviorTrees[i].transform, string.Empty, true, true);
            }
            behaviorTrees.Clear();
        }
        #endregion

        UnsetCarryResource();

        #region Clear skinAttachedItems
        if (headGameobject != null) {
            PoolManager.Pools["HumanItems"].Despawn(headGameobject.transform, PoolManager.Pools["HumanItems"].transform, string.Empty, true, true);
            headGameobject = null;
        }
        #endregion

        #region Despawn ResourceItems
        // Carry models are returned to each template's pool and marked to bake again on next
        // spawn.
        if (resourceItems.Count != 0) {
            HumanType type = GameCreatures.GetHumanTypeByEntityType(entityType);
            foreach (HumanResourceTemplate template in type.resourceTemplates) {
                if (resourceItems.ContainsKey(template.entityType) == false) {
                    continue;
                }
                BakerLOD baker = resourceItems[template.entityType].transform.GetComponent<BakerLOD>();
                if (baker != null) {
                    baker.bakeAfterSpawn = true;
                }
                PoolManager.Pools[template.PoolName].Despawn(resourceItems[template.entityType].transform, PoolManager.Pools[template.PoolName].transform, string.Empty, true, true);
                resourceItems.Remove(template.entityType);
            }
        }
        #endregion

        currentJobItem = JobItem.None;
        foreach (KeyValuePair<JobItem, HumanJobItem> kvp in jobItems) {
            PoolManager.Pools[kvp.Value.itemTemplate.PoolName].Despawn(kvp.Value.go.transform, PoolManager.Pools[kvp.Value.itemTemplate.PoolName].transform, string.Empty, true, true);
        }
        jobItems.Clear();
        RemoveAllIcons();
        if (vultureSpawn != null) {
            PoolManager.Pools["Objects"].Despawn(vultureSpawn, string.Empty, true, true);
            vultureSpawn = null;
        }

        IsLookingForColt = false;
        IsLookingForRifle = false;
        TryUnequip = false;
        UnOccupieOccupiePosition();
        UnOccupieWorkPosition();
        // A mounted human takes its horse with it into the pool.
        if (isOnHorse) {
            UnmountHorse();
            horse.Despawn();
        }
        horse = null;
        isOnHorse = false;
        keepOnHorse = false;
        status = HumanStatus.Idle;
        statusTime = 0;
        IsDead = false;
        deathReason = DeathReason.None;
        deathTime = 0f;
        disease = HumanDiseaseType.None;
        flies.SetActive(false);
        occupiePosition = null;
        occupiedInsideBuilding = null;
        isInWaitingArea = false;
        chatPartner = null;
        connectedCart = null;
        if (targetEntity != null && targetEntity is GameTree) {
            targetEntity.DeactivateEntity();
        }
        targetEntity = null;
        if (CachedRVOController != null) {
            CachedRVOController.collidesWith = RVOLayer.DefaultAgent;
            CachedRVOController.layer = RVOLayer.DefaultAgent;
        }
        currentTransport = null;
        ResetCanSearchTransport();
        // Matches the subscription in OnPlaced.
        GameTransports.Instance.canSearchCallback -= ResetCanSearchTransport;
        DirtPainter.UnRegister(this);
        RawCachedTransform.position = Vector3.zero;
        RawCachedTransform.rotation = Quaternion.identity;
        WorldEventHandler.Humans.Get().Remove(this);
        base.OnDespawned();
    }

    /// <summary>
    /// Lists property and field values as text, with "(null)" for missing values.
    /// </summary>
    public string DebugString() {
        if (fieldInfo == null) {
            fieldInfo = this.GetType().GetFields();
        }
        if (propertyInfo == null) {
            propertyInfo = this.GetType().GetProperties(BindingFlags.DeclaredOnly);

        }
        StringBuilder retVal = new StringBuilder();
        retVal.AppendLine("[");
        foreach (PropertyInfo field in propertyInfo) {
            object fieldVal = field.GetValue(this, null) ?? "(null)";
            retVal.AppendLine(field.Name + ": " + fieldVal.ToString());
        }
        foreach (FieldInfo field in fieldInfo) {
            object val = field.GetValue(this) ?? "(null)";
            retVal.AppendLine(field.Name + ": " + val.ToString());
        }
        retVal.AppendLine("]");
        return retVal.ToString();
    }

    /// <summary>
    /// Returns the first living laborer of the town that owns a rifle and has neither a dedicated
    /// entity nor a job building.
    /// </summary>
    public static Human GetUnassignedLaborerWithRifle(int townId) {
        foreach (Human h in GameCreatures.Humans) {
            if (h.HasRifle == false) {
                continue;
            }
            if (h.IsDead || h.IsDespawned) {
                continue;
            }
            if (h.Job == JobType.Laborer && h.homeTownEntityId == townId && h.HasDedicatedEntity == false && h.jobBuilding == null) {
                return h;
            }
        }

        return null;
    }

    /// <summary>
    /// Like the rifle lookup, but any gun qualifies when withWeapon is set, and no gun is needed
    /// otherwise.
    /// </summary>
    public static Human GetUnassignedLaborer(int townId, bool withWeapon = false) {
        foreach (Human h in GameCreatures.Humans) {
            if (withWeapon == true && h.IsArmed == false) {
                continue;
            }
            if (h.IsDead || h.IsDespawned) {
                continue;
            }
            if (h.Job == JobType.Laborer && h.homeTownEntityId == townId && h.HasDedicatedEntity == false && h.jobBuilding == null) {
                return h;
            }
        }

        return null;
    }

    /// <summary>
    /// Finds the human bound to a given entity through dedicatedEntityId.
    /// </summary>
    public static Human GetAssignedLaborer(int entityId) {
        foreach (Human h in GameCreatures.Humans) {
            if (h.HasDedicatedEntity && h.dedicatedEntityId == entityId) {
                return h;
            }
        }

        return null;
    }
}
