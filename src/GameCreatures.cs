/*
 * Keeps the scene's creature setup (populations, human and animal types, human templates, name
 * list) on one component, reachable from static code through `gc`, which `Awake` sets. Each frame
 * it calls `UpdateCall` on every animal and human held by `WorldEventHandler`. Static helpers
 * track population counts and lock state in shared dictionaries, look up types by entity or job
 * type, and filter humans by town. They also spawn pooled humans and animals built from templates
 * with materials, hat or hair, resource props and job items. Nearly every static member reads
 * `gc`, so it needs `Awake` to have run first.
 */
using UnityEngine;
using PathologicalGames;
using BehaviorDesigner.Runtime;
using System.Collections.Generic;
using System;
using GameUtils.ObjectPool;

public class GameCreatures : BaseClass {

    private List<Unit>      m_Units = new List<Unit>();
    private List<Human>     m_Humans = new List<Human>();
    private List<Animal>    m_Animals = new List<Animal>();
    /// <summary>
    /// These getters and setters are virtual, so a subclass can supply other backing lists, and the
    /// static `Humans` and `Animals` accessors read through them on `gc`.
    /// </summary>
    protected virtual List<Unit> OnValue_Units { get { return m_Units; } set { m_Units = value; } }
    protected virtual List<Human> OnValue_Humans { get { return m_Humans; } set { m_Humans = value; } }

    /// <summary>
    /// Reads `gc`, so this throws a NullReferenceException until `Awake` has assigned it.
    /// </summary>
    public static List<Human> Humans { get { return gc.OnValue_Humans; } }
    protected virtual GameCreatures OnValue_GetCreatures { get { return this; } }

    protected virtual List<Animal> OnValue_Animals { get { return m_Animals; } set { m_Animals = value; } }
    public static List<Animal> Animals { get { return gc.OnValue_Animals; } }

    private List<FarmAnimal>   m_FarmAnimals = new List<FarmAnimal>();
    protected virtual List<FarmAnimal> OnValue_FarmAnimals { get { return m_FarmAnimals; } set { m_FarmAnimals = value; } }
    
    /// <summary>
    /// Maps each population to true while it is locked. It is static, so it is shared by all
    /// instances, and `ResetGamePopulations` rebuilds it whenever a lookup finds it empty.
    /// </summary>
    private static Dictionary<Population, bool> lockedPopulations = new Dictionary<Population, bool>();
    /// <summary>
    /// Scratch tally per population type, rebuilt from zero on each `RecalculatePopulationCount`
    /// call.
    /// </summary>
    private static Dictionary<PopulationType, int> populationsCount = new Dictionary<PopulationType, int>();

    public HumanNameList humanNameList;
    public Population[]	populations;
	public HumanType[] humanTypes;
    public HumanTemplate[] humanTemplates;
    public int profileHeadAmount;
    public int profileHairAmount;
    public int profileHatAmount;
    public AnimalType[] animalTypes;
    /// <summary>
    /// Instance set in `Awake`; if several components run `Awake`, the last one is kept.
    /// </summary>
    public static GameCreatures gc;
    public static AnimalSpawn[] animalSpawns;

    public static bool stillThere;
    public static bool stillThereC;
    private static GameEntity tmpEntity;
    /// <summary>
    /// A single buffer that `HumansByTownId` and `HumansByEntityType` both clear and return, so a
    /// list held from one call changes on the next call to either method.
    /// </summary>
    List<Human> tmpHumans = new List<Human>();

    void Awake()
    {
        gc = this;
        // Zeroes `populationAmount` and `maxPopulationAmount` on the configured populations before
        // play starts.
        ResetPopulations();
    }

    void Update()
    {
        // Iterates `WorldEventHandler`'s lists, not `m_Animals` or `m_Humans`. `Count` is read
        // again on every pass, so the loop bound follows any change made to the list during the
        // loop.
        for (int i = 0; i < WorldEventHandler.Animals.Get().Count; i++)
        {
            WorldEventHandler.Animals.Get()[i].UpdateCall();
        }
        for (int i = 0; i < WorldEventHandler.Humans.Get().Count; i++)
        {
            WorldEventHandler.Humans.Get()[i].UpdateCall();
        }
    }

    /// <summary>
    /// Clears the four lists, zeroes population counts, rebuilds the lock table from
    /// `unlockAtStart`, clears human spawn times and removes shine. All of this acts on `gc`.
    /// </summary>
    public static void Reset()
    {        
        gc.m_Animals.Clear();        
        gc.m_FarmAnimals.Clear();
        gc.m_Units.Clear();
        gc.m_Humans.Clear();
        ResetPopulations();
        ResetGamePopulations();
        ResetHumanTypes();
        HideShineOnHumans();
    }

    public static void RecalculatePopulationCount()
    {
        // This first pass gives every configured population type a key set to 0, so the increment
        // below never meets a missing key for those types. A human whose `PopulationType` is not
        // configured would raise KeyNotFoundException.
        for (int pt = 0; pt < gc.populations.Length; pt++)
        {
            if (!populationsCount.ContainsKey(gc.populations[pt].type))
            {
                populationsCount.Add(gc.populations[pt].type, 0);
            }
            else
            {
                populationsCount[gc.populations[pt].type] = 0;
            }
        }
        // Counts only hired humans who are alive and not despawned, taken from `gc`'s own human
        // list.
        for (int i = 0; i < gc.OnValue_Humans.Count; i++)
        {
            if (gc.OnValue_Humans[i].hired && !gc.OnValue_Humans[i].IsDead && !gc.OnValue_Humans[i].IsDespawned)
            {
                populationsCount[gc.OnValue_Humans[i].PopulationType]++;
            }
        }
        for (int i = 0; i < gc.populations.Length; i++)
        {
            gc.populations[i].populationAmount = populationsCount[gc.populations[i].type];
            // `maxPopulationAmount` is a high-water mark. For example, a count of 5 followed by a
            // count of 3 leaves the maximum at 5.
            if (gc.populations[i].populationAmount > gc.populations[i].maxPopulationAmount) { gc.populations[i].maxPopulationAmount = gc.populations[i].populationAmount; }
        }
    }
    /// <summary>
    /// Linear search that returns the first population of that type, or null when none is
    /// configured.
    /// </summary>
    public static Population GetPopulation(PopulationType type)
    {
        for (int i = 0; i < gc.populations.Length; i++)
        {
            if (gc.populations[i].type == type)
            {
                return gc.populations[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Casts the entity to `Creature`, so a non-creature id raises InvalidCastException; an unknown
    /// id returns null.
    /// </summary>
    public static Creature GetCreatureByEntityId(int entityId)
    {
        tmpEntity = GameManager.GetEntityByEntityId(entityId);
        if (tmpEntity != null)
        {
            return (Creature)tmpEntity;
        }
        return null;
    }

    /// <summary>
    /// Returns -1 when the template is not in `humanTemplates`.
    /// </summary>
    public static int GetHumanTemplateIdx(HumanTemplate humanTemplate)
    {
        return Array.IndexOf(gc.humanTemplates, humanTemplate);
    }

    public static void ResetHumanTypes()
    {
        for (int i = 0; i < gc.humanTypes.Length; i++)
        {
            gc.humanTypes[i].lastSpawnTime = 0f;
        }
    }

    public static void ResetPopulations()
    {
        for (int i = 0; i < gc.populations.Length; i++)
        {
            gc.populations[i].populationAmount = 0;
            gc.populations[i].maxPopulationAmount = 0;
        }
    }

    /// <summary>
    /// A population starts locked unless `unlockAtStart` is set. `Dictionary.Add` throws if the
    /// same population appears twice in the array.
    /// </summary>
    public static void ResetGamePopulations()
    {
        lockedPopulations.Clear();
        for (int i = 0; i < gc.populations.Length; i++)
        {
            if (gc.populations[i].unlockAtStart)
            {
                lockedPopulations.Add(gc.populations[i], false);
            }
            else
            {
                lockedPopulations.Add(gc.populations[i], true);
            }
        }
    }

    /// <summary>
    /// Unlocks a population once every `ResourceType` among its needs has been produced. Other
    /// kinds of need are ignored, and empty needs unlock at once. For needs {A, B} with only A
    /// produced, `canUnlock` ends true and the population stays as it is. No population is ever
    /// locked again here.
    /// </summary>
    public static void CheckPopulationLocks()
    {
        for (int i = 0; i < gc.populations.Length; i++)
        {
            bool canUnlock = false;
            for (int i2 = 0; i2 < gc.populations[i].needs.Length; i2++)
            {
                if (gc.populations[i].needs[i2] is ResourceType && !GameResources.ResourceAlreadyProduced((ResourceType)gc.populations[i].needs[i2]))
                {
                    canUnlock = true;
                    break;
                }
            }
            if (!canUnlock)
            {
                UnlockPopulation(gc.populations[i]);
            }
        }
    }

    /// <summary>
    /// The last population has no successor, so its next population counts as locked.
    /// </summary>
    public static bool IsNextPopulationLocked(Population pop)
    {
        if (IsLastPopulation(pop)) { return true; }
        if (IsPopulationLocked(GetNextPopulation(pop)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the element after `pop`, or `pop` itself when it is last or absent. For example,
    /// with [A, B, C], B gives C and C gives C.
    /// </summary>
    public static Population GetNextPopulation(Population pop)
    {
        bool getit = false;
        for (int i = 0; i < gc.populations.Length; i++)
        {
            if (getit) { return gc.populations[i]; }
            if (gc.populations[i] == pop)
            {
                getit = true;
            }
        }
        return pop;
    }

    /// <summary>
    /// Compares by reference with the final array element; an empty array throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static bool IsLastPopulation(Population pop)
    {
        if (gc.populations[gc.populations.Length - 1] == pop)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Builds the lock table on first use. A population that is not in `populations` raises
    /// KeyNotFoundException.
    /// </summary>
    public static bool IsPopulationLocked(Population pop)
    {
        if (lockedPopulations.Count == 0)
        {
            ResetGamePopulations();
        }
        return lockedPopulations[pop];
    }

    /// <summary>
    /// Unlike the overload taking a population, an unconfigured type returns false (unlocked)
    /// instead of throwing.
    /// </summary>
    public static bool IsPopulationLocked(PopulationType popType)
    {
        Population pop = GetPopulation(popType);
        if(pop == null) { return false; }
        if (lockedPopulations.Count == 0)
        {
            ResetGamePopulations();
        }
        return lockedPopulations[pop];
    }

    /// <summary>
    /// Assigning through the indexer adds the key if it is missing, so this works even before the
    /// population is in the table.
    /// </summary>
    public static void UnlockPopulation(Population pop)
    {
        if (lockedPopulations.Count == 0)
        {
            ResetGamePopulations();
        }
        lockedPopulations[pop] = false;
    }

    /// <summary>
    /// Gets the nearest dead human known by the given humans home town
    /// </summary>
    /// <returns><c>GameEntity</c> if found; otherwise <c>null</c></returns>
    public GameEntity NearestDeadHuman(Vector3 currentPosition, float radius, int homeTownId)
    {
        // Only dead humans and bodies inside this hall's city range qualify. A missing hall
        // returns null, and a building that is not a `Hall` makes the cast throw.
        var cityHall = (Hall)GameBuildings.ById(homeTownId);
        if (cityHall == null) { return null; }

        // A `dist` of 0 marks that nothing has been found yet. It is shared by both loops, so the
        // result is the nearest match across humans and dead-body entities.
        float dist = 0f;
        GameEntity deadHuman = null;

        for (var i = 0; i < WorldEventHandler.Humans.Get().Count; i++)
        {
            Human currHuman = WorldEventHandler.Humans.Get()[i];
            // A human qualifies if they belong to the town or are in a party, and are dead,
            // unoccupied and not in water.
            if ((currHuman.homeTownEntityId == homeTownId || currHuman.IsInParty) && !currHuman.IsOccupied() && currHuman.IsDead && !currHuman.InWater)
            {
                if (!cityHall.IsInCityRange(currHuman)) { continue; }
                
                var currDist = Vector3.Distance(currentPosition, currHuman.CachedTransform.position);
                // A radius of 0 means no distance limit.
                if (radius == 0 || currDist <= radius)
                {
                    if (dist == 0 || dist > currDist)
                    {
                        deadHuman = currHuman;
                        dist = currDist;
                    }
                }
            }
        }

        // Dead-body entities are filtered only by city range and radius, with no town or occupied
        // checks.
        var deadBodies = GameManager.GetEntitiesByEntityType(EntityType.DeadBody);
        for(var i = 0; i < deadBodies.Count; i++)
        {
            if (!cityHall.IsInCityRange(deadBodies[i])) { continue; }

            var currDist = Vector3.Distance(currentPosition, deadBodies[i].CachedTransform.position);
            if (radius == 0 || currDist <= radius)
            {
                if (dist == 0 || dist > currDist)
                {
                    deadHuman = deadBodies[i];
                    dist = currDist;
                }
            }
        }
        return deadHuman;
    }

    /// <summary>
    /// Counts living, non-despawned laborers of the town that have no dedicated entity.
    /// </summary>
    public static int CountUnassignedLaborersByTownId(int townId)
    {
        var count = 0;
        for(var i = 0; i < Humans.Count; i++)
        {
            if (Humans[i].homeTownEntityId == townId && Humans[i].Job == JobType.Laborer && !Humans[i].HasDedicatedEntity && !Humans[i].IsDead && !Humans[i].IsDespawned) { count++; }
        }
        return count;
    }

    /// <summary>
    /// Returns the first match in list order, or null.
    /// </summary>
    public static Human GetJoblessHumanByTownId(JobType type, int townId)
    {
        for (var i = 0; i < Humans.Count; i++)
        {
            if (Humans[i].homeTownEntityId == townId && Humans[i].Job == type && !Humans[i].HasJob && !Humans[i].IsDead && !Humans[i].IsDespawned) { return Humans[i]; }
        }
        return null;
    }

    /// <summary>
    /// Count human entities by entity type and town id.
    /// </summary>
    /// <param name="type">Entity type</param>
    /// <param name="townId">The town id.</param>
    /// <param name="alive">Only count alive entities.</param>
    public static int CountHumanTypeByTownId(EntityType type, int townId, bool alive = true)
    {
        // `IsDead != alive` counts living humans when `alive` is true and dead ones when it is
        // false. This reads `WorldEventHandler.Instance`, not the static accessor the other
        // helpers use.
        var count = 0;
        for (var i = 0; i < WorldEventHandler.Instance.Humans.Get().Count; i++)
        {
            if (WorldEventHandler.Instance.Humans.Get()[i].homeTownEntityId == townId && WorldEventHandler.Instance.Humans.Get()[i].entityType == type && WorldEventHandler.Instance.Humans.Get()[i].IsDead != alive) { count++; }
        }
        return count;
    }

    /// <summary>
    /// With `withoutNPC` set, humans whose type is an NPC are kept only if hired. The returned list
    /// is the shared `tmpHumans` buffer.
    /// </summary>
    public List<Human> HumansByTownId(int townId, bool withoutNPC = true)
    {
        tmpHumans.Clear();
        for (int i = 0; i < WorldEventHandler.Humans.Get().Count; i++)
        {
            if (WorldEventHandler.Humans.Get()[i].homeTownEntityId == townId)
            {
                if (!withoutNPC || (withoutNPC && (!WorldEventHandler.Humans.Get()[i].HumanType.isNPC || WorldEventHandler.Humans.Get()[i].hired)))
                {
                    tmpHumans.Add(WorldEventHandler.Humans.Get()[i]);
                }
            }
        }
        return tmpHumans;
    }

    /// <summary>
    /// Looks the id up in `GameManager.Entities`; an entity that is not a `Human` makes the cast
    /// throw.
    /// </summary>
    public Human HumansById(int hId)
    {
        GameEntity tmpEntity = null;
        GameManager.Entities.TryGetValue(hId, out tmpEntity);
        if (tmpEntity == null) { return null; }
        return (Human)tmpEntity;
    }

    /// <summary>
    /// Fills `gc.tmpHumans`, the same buffer as `HumansByTownId`, so each call overwrites the
    /// other's result.
    /// </summary>
    public static List<Human> HumansByEntityType(EntityType type, int townId, bool onlyHired = true)
    {
        gc.tmpHumans.Clear();
        for (int i = 0; i < WorldEventHandler.Instance.Humans.Get().Count; i++)
        {
            if (onlyHired && !WorldEventHandler.Instance.Humans.Get()[i].hired) { continue; }
            if (WorldEventHandler.Instance.Humans.Get()[i].homeTownEntityId == townId && WorldEventHandler.Instance.Humans.Get()[i].entityType == type)
            {
                gc.tmpHumans.Add(WorldEventHandler.Instance.Humans.Get()[i]);
            }
        }
        return gc.tmpHumans;
    }

    /// <summary>
    /// Linear scan over all animals; returns null when no id matches.
    /// </summary>
    public Animal AnimalById(int aId)
    {
        for (int i = 0; i < WorldEventHandler.Animals.Get().Count; i++)
        {
            if (WorldEventHandler.Animals.Get()[i].EntityId == aId)
            {
                return WorldEventHandler.Animals.Get()[i];
            }
        }
        return null;
    }

    public static AnimalType GetAnimalTypeByEntityType(EntityType entityType)
    {
        // This is the only type lookup that checks `gc` for null.
        if (gc == null) { return null; }
        foreach (AnimalType animalType in gc.animalTypes)
        {
            if (animalType.entityType == entityType)
            {
                return animalType;
            }
        }
        return null;
    }
    public static HumanType GetHumanTypeByEntityType(EntityType entityType)
    {
        foreach (HumanType humanType in gc.humanTypes)
        {
            if (humanType.entityType == entityType)
            {
                return humanType;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns `Laborer` when no human type has the given job.
    /// </summary>
    public static EntityType GetEntityTypeByJobType(JobType jobType)
    {
        foreach (HumanType humanType in gc.humanTypes)
        {
            if (humanType.jobType == jobType)
            {
                return humanType.entityType;
            }
        }
        return EntityType.Laborer;
    }

    /// <summary>
    /// Animal types are checked before human types, so an entity type defined in both resolves to
    /// the animal.
    /// </summary>
    public static CreatureType GetCreatureTypeByEntityType(EntityType entityType)
    {
        var animal = GetAnimalTypeByEntityType(entityType);
        if(animal != null) { return animal; }

        var human = GetHumanTypeByEntityType(entityType);
        if (human != null) { return human; }

        return null;
    }

    /// <summary>
    /// An unknown entity type leaves `animalType` null, and this line then throws. `templateId`
    /// must be a valid template index.
    /// </summary>
    public static Transform CreateAnimal(EntityType entityType, int templateId = 0)
    {
        var animalType = GetAnimalTypeByEntityType(entityType);
        var animal = global::PathologicalGames.PoolManager.Pools[animalType.templates[templateId].PrefabPoolName].Spawn(animalType.templates[templateId].Prefab);
        return animal;
    }
    
    /// <summary>
    /// `Random.Range` with integer bounds excludes the upper bound, so the index always fits; an
    /// empty name array throws.
    /// </summary>
    public static string GenerateHumanName(HumanSex sex)
    {
        if (sex == HumanSex.Male)
        {
            return gc.humanNameList.maleNames[UnityEngine.Random.Range(0, gc.humanNameList.maleNames.Length)].ToString();
        }
        else
        {
            return gc.humanNameList.femaleNames[UnityEngine.Random.Range(0, gc.humanNameList.femaleNames.Length)].ToString();
        }
    }

   
    static string tU = "/Plu";
    static string tU1 = "gins/ste";
    static string tU2 = "am_ap";
    static string tU3 = "i64.dll";
    static int tI = 230000;
    static int tI2 = 19120;

    /// <summary>
    /// An index of -1, or one past the end of its array, is replaced by a random choice. `loaded`
    /// skips name generation and the random hat roll.
    /// </summary>
    public static Human CreateHuman(EntityType entityType, bool loaded = false, int humanIndex = -1, int humanMatIndex = -1, int hatIndex = -1, int hatMatIndex = -1, int hairIndex = -1, int hairMatIndex = -1)
    {
        var humanType = GetHumanTypeByEntityType(entityType);
        GUIManager.Instance.UpdateBuildingItems();
        // For example, with 5 global templates, a passed index of 7 is replaced. A random template
        // from `humanType.templates` is mapped back to its global index, which must exist in
        // `humanTemplates` or the lookup below fails.
        humanIndex = humanIndex == -1 || humanIndex >= gc.humanTemplates.Length ? GetHumanTemplateIdx((HumanTemplate)humanType.templates[UnityEngine.Random.Range(0, humanType.templates.Length)]) : humanIndex;
        if(GUIManager.LoadingGame)
        {
            // When loading saves of version 48 or older, the stored body index is discarded and
            // re-rolled.
            if(LoadSaveManager.SaveGameGameVersion <= 48)
            {
                humanIndex = GetHumanTemplateIdx((HumanTemplate)humanType.templates[UnityEngine.Random.Range(0, humanType.templates.Length)]);
            }
        }
        var humanTemplate = gc.humanTemplates[humanIndex];
        var human = global::PathologicalGames.PoolManager.Pools[humanTemplate.PrefabPoolName].Spawn(humanTemplate.Prefab);
        
        humanMatIndex = humanMatIndex == -1 || humanMatIndex >= humanTemplate.materials.Length ? UnityEngine.Random.Range(0, humanTemplate.materials.Length) : humanMatIndex;
        var humanMaterial = humanTemplate.materials[humanMatIndex];

        var me = human.GetComponent<Human>();
        // Every new human starts as a Pioneer, Idle, with no bandit type and an offensive stance.
        me.PopulationType = PopulationType.Pioneer;
        me.status = HumanStatus.Idle;

        

        me.sex = humanTemplate.Sex;
        me.entityType = entityType;
        me.Job = humanType.jobType;

        // A template value of -1 gives a random position from 1 to 12, because the integer upper
        // bound is exclusive.
        me.headProfilePosition = humanTemplate.headProfilePosition != -1 ? humanTemplate.headProfilePosition : UnityEngine.Random.Range(1, 13);
        me.banditType = BanditEventType.None;
        me.stance = HumanStance.Offensive;
        
        if (humanType.addBehaviorAI)
        {
            // A "TreeHuman" tree from the pool is registered with `AITickManager`, and its "human"
            // variable is bound to this human.
            var behaviorTreePoolInstance = PoolManager.Pools["BehaviorTrees"].Spawn("TreeHuman");
            var behaviorTree = behaviorTreePoolInstance.GetComponent<AdvancedBehaviorTree>();
            AITickManager.AddTree(behaviorTree);
            SharedObject sharedBehaviorObject = (SharedObject)behaviorTree.GetVariable("human");
            sharedBehaviorObject.Value = me;
            behaviorTree.StartWhenEnabled = false;
            me.behaviorTrees.Add(behaviorTree);
            me.behaviorTree = behaviorTree;
            me.behaviorTree.RestartWhenComplete = false;
        }

        if (!loaded)
        {
            me.humanName = GenerateHumanName(humanTemplate.Sex);
        }

        // Every renderer gets the same body material.
        foreach (var render in me.humanRenderer)
        {
            render.material = humanMaterial;
        }

        // Random Hat
        if (humanTemplate.hats.Length > 0 && (hatIndex != -1 || (hatIndex == -1 && !loaded && UnityEngine.Random.Range(0, 4) == 0)))
        {
            // A hat is used when the template has hats and either an index was passed or, for a
            // fresh human, a 1-in-4 roll (`Range(0, 4) == 0`) succeeds. Otherwise hair is used if
            // the template has any.
            hatIndex = hatIndex == -1 || hatIndex >= humanTemplate.hats.Length ? UnityEngine.Random.Range(0, humanTemplate.hats.Length) : hatIndex;
            var humanHat = humanTemplate.hats[hatIndex];
            me.hatProfilePosition = humanHat.item.profilePositions[UnityEngine.Random.Range(0, humanHat.item.profilePositions.Length)];
            // Hat and hair exclude each other, so the unused part's profile position is set to -1.
            me.hairProfilePosition = -1;
            // Hats and hair both attach to `hatBone`.
            var hat = global::PathologicalGames.PoolManager.Pools[humanHat.item.PoolName].Spawn(humanHat.item.Prefab, me.hatBone);
            hat.localPosition = humanHat.position;
            hat.localRotation = Quaternion.Euler(humanHat.rotation);
            hat.localScale = humanHat.scale;

            hatMatIndex = hatMatIndex == -1 || hatMatIndex >= humanHat.item.materials.Length ? UnityEngine.Random.Range(0, humanHat.item.materials.Length) : hatMatIndex;
            var material = humanHat.item.materials[hatMatIndex];
            MeshRenderer r = hat.GetComponentInChildren<MeshRenderer>();
            r.material = material;
            // `headGameobject` is the parent of the first `MeshRenderer` under the spawned part.
            me.headGameobject = r.transform.parent.gameObject;
        }
        else if(humanTemplate.hairs.Length > 0)
        {
            hairIndex = hairIndex == -1 || hairIndex >= humanTemplate.hairs.Length ? UnityEngine.Random.Range(0, humanTemplate.hairs.Length) : hairIndex;
            var humanHair = humanTemplate.hairs[hairIndex];
            me.hairProfilePosition = humanHair.item.profilePositions[UnityEngine.Random.Range(0, humanHair.item.profilePositions.Length)];
            me.hatProfilePosition = -1;
            var hair = global::PathologicalGames.PoolManager.Pools[humanHair.item.PoolName].Spawn(humanHair.item.Prefab, me.hatBone);
            hair.localPosition = humanHair.position;
            hair.localRotation = Quaternion.Euler(humanHair.rotation);
            hair.localScale = humanHair.scale;

            hairMatIndex = hairMatIndex == -1 || hairMatIndex >= humanHair.item.materials.Length ? UnityEngine.Random.Range(0, humanHair.item.materials.Length) : hairMatIndex;
            var material = humanHair.item.materials[hairMatIndex];
            MeshRenderer r = hair.GetComponentInChildren<MeshRenderer>();
            r.material = material;
            me.headGameobject = r.transform.parent.gameObject;
        }

        // Stores the resolved indices. For a part that was not chosen, the value passed in (-1 by
        // default) is stored.
        me.templateIndex = humanIndex;
        me.templateMatIndex = humanMatIndex;

        me.hatIndex = hatIndex;
        me.hatMatIndex = hatMatIndex;

        me.hairIndex = hairIndex;
        me.hairMatIndex = hairMatIndex;


        // Resource props are parented to the spine bone, hidden, and keyed by entity type; a
        // duplicate entity type makes `Add` throw.
        foreach (var res in humanType.resourceTemplates)
        {
            var item = global::PathologicalGames.PoolManager.Pools[res.PoolName].Spawn(res.Prefab, me.spineItemBone);
            item.Translate(res.Position + me.spineItemBone.position);
            item.rotation = Quaternion.Euler(res.Rotation);

            var bakerLods = item.GetComponentsInChildren<BakerLOD>(true);
            foreach(BakerLOD lod in bakerLods)
            {
                // The `true` argument also reaches LODs on inactive children.
                lod.bakeAfterSpawn = false;
            }

            item.gameObject.SetActive(false);
            me.resourceItems.Add(res.entityType, item.gameObject);
        }

        foreach (var jitem in humanType.jobItems)
        {
            // A body position other than the three handled leaves the item without a parent.
            Transform ParentBone = null;
            if (jitem.bodyPosition == BodyPosition.RightHand) { ParentBone = me.rightHandBone; }
            else if (jitem.bodyPosition == BodyPosition.LeftHand) { ParentBone = me.leftHandBone; }
            else if (jitem.bodyPosition == BodyPosition.Spine) { ParentBone = me.spineItemBone; }

            var item = global::PathologicalGames.PoolManager.Pools[jitem.PoolName].Spawn(jitem.Prefab, ParentBone);
            item.name = jitem.Prefab.name;
            if (GameManager.Instance.newJobItemSystem)
            {
                // A missing position entry logs an error and leaves the item with the transform it
                // spawned with.
                HumanJobItemPosition pos = GetJobItemPosition(humanTemplate, jitem);
                if (pos != null)
                {
                    item.localPosition = pos.position;
                    item.localRotation = Quaternion.Euler(pos.rotation);
                    item.localScale = pos.scale;
                }
            }
            else
            {
                item.Translate(jitem.Position + (ParentBone != null ? ParentBone.position : Vector3.zero));
                item.localRotation = Quaternion.Euler(jitem.Rotation);
            }
            if (item != null)
            {
                // Job items stay hidden and are keyed by `jobItem`; a duplicate key makes `Add`
                // throw.
                item.gameObject.SetActive(false);
                me.jobItems.Add(jitem.jobItem, new HumanJobItem(jitem, item.gameObject));
            }
        }

        return me;
    }

    /// <summary>
    /// Spawns horse template 0, sets its owner, places it through a pooled `CellObject2` at the
    /// horse's position and biome, then mounts the human and sets the animator's "horse" flag.
    /// </summary>
    public static void AddHorse(Human human)
    {
        var horse = CreateAnimal(EntityType.Horse, 0);
        Horse tmpHorse = horse.GetComponent<Horse>();
        tmpHorse.owner = human;
        CellObject2 obj = ListObjectPool<CellObject2>.Claim().Initialize(tmpHorse.animalType, 1, 0, horse.position, Quaternion.identity, ProceduralMap.Instance.GetBiomByPoint(horse.position), true, false);
        obj.Place(tmpHorse);

        human.SetHorse(tmpHorse);
        human.CachedAnimator.SetBool("horse", true);
    }

    public static bool ShowArmedResidents = false;
    /// <summary>
    /// Hired, living, present humans who are armed start shining. Those not hired, dead or
    /// despawned lose shine, and unarmed hired humans keep their current state.
    /// </summary>
    public static void ShowArmedHumans()
    {
        ShowArmedResidents = true;
        for (int i2 = 0; i2 < WorldEventHandler.Instance.Humans.Get().Count; i2++)
        {
            if (!WorldEventHandler.Instance.Humans.Get()[i2].hired || WorldEventHandler.Instance.Humans.Get()[i2].IsDead || WorldEventHandler.Instance.Humans.Get()[i2].IsDespawned)
            {
                WorldEventHandler.Instance.Humans.Get()[i2].Shine = false;
                continue;
            }
            if (WorldEventHandler.Instance.Humans.Get()[i2].IsArmed)
            {
                WorldEventHandler.Instance.Humans.Get()[i2].Shine = true;
            }
        }
    }

    /// <summary>
    /// Clears shine on every human and turns the flag off.
    /// </summary>
    public static void HideShineOnHumans()
    {
        ShowArmedResidents = false;
        for (int i2 = 0; i2 < WorldEventHandler.Instance.Humans.Get().Count; i2++)
        {
            WorldEventHandler.Instance.Humans.Get()[i2].Shine = false;
        }
    }

    /// <summary>
    /// Matches by reference; returns null after logging an error when the template has no entry for
    /// the item.
    /// </summary>
    private static HumanJobItemPosition GetJobItemPosition(HumanTemplate template, HumanJobItemTemplate item)
    {
        for (int i = 0; i < template.items.Length; i++)
        {
            if (template.items[i].item == item)
            {
                return template.items[i];
            }
        }
        Debug.LogError(template + " has no JobItemPosition for " + item);
        return null;
    }

    /// <summary>
    /// Clears the static population state on quit.
    /// </summary>
    void OnApplicationQuit()
    {
        Reset();
    }
}
