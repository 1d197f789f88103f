/*
 * Runs a party-owned bandit camp that grows through levels. OnPlaced spawns the buildings and
 * objects of levels 0 to campSize plus a full roster of members. Update checks once a second for a
 * level-up and runs CheckCamp, and every 60 seconds it decays mood and runs the decompose check.
 * CheckCamp respawns members while the camp's buildings stand, watches the territory border for
 * player humans, and sends fighters at the nearest town when the party's mood is low. Fighters are
 * found by querying humans whose town id is this camp's EntityId, and a set attackTarget or
 * keepOnHorse marks them as busy.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class BanditCampfireNew : Campfire
{
    /// <summary>
    /// Id of the GameParty that this camp and its members belong to; Party resolves it lazily.
    /// </summary>
    public int partyId;
    public float buildAtTime;
    /// <summary>
    /// Per-level data indexed by campSize. The entry at campSize must exist, and so must the next
    /// one while its timeToNextLevel is nonzero.
    /// </summary>
    public IndianCampLevel[] levels;
    /// <summary>
    /// Anchor transforms that the prefab entries in levels refer to by index.
    /// </summary>
    public Transform[] buildingPositions;

    /// <summary>
    /// Real-time (Time.time) stamps of the last 1-second and 60-second passes in Update.
    /// </summary>
    float lastUpdateTime;
    float lastUpdateTime60;
    /// <summary>
    /// Holds the Time.time from which the next respawn check runs; each check sets it 8 to 12
    /// minutes ahead.
    /// </summary>
    float lastSpawnTime;
    float lastIntruderCheckTime; // if an intruder is in town, kill him
    /// <summary>
    /// CheckCamp sets this to the in-game time plus 3600 to 5800. An attack then needs
    /// InGameTimeGone to pass this value plus 3600.
    /// </summary>
    [HideInInspector] public float lastTribeAttackTime = 0;


    /// <summary>
    /// Current level index into levels. It also sets the border radius, campSize * 6 + 18.
    /// </summary>
    public int campSize = 1;
    /// <summary>
    /// List overwritten by every member query; no method keeps its contents across calls.
    /// </summary>
    List<Human> foundFighters = new List<Human>();
    /// <summary>
    /// Buildings linked to this camp through linkedMainBuildingEntityId, checked by
    /// BuildingsDestroyed.
    /// </summary>
    List<Building> campBuildings = new List<Building>();

    GameParty _party;

    /// <summary>
    /// Caches the party after the first successful lookup. A null result is looked up again on the
    /// next access.
    /// </summary>
    protected GameParty Party
    {
        get
        {
            if (null == _party)
            {
                _party = GameParties.GetPartyById(partyId);
            }
            return _party;
        }
    }

    /// <summary>
    /// A fresh camp spawns the buildings and objects of every level up to campSize, plus
    /// maxTribeMembers members. A loaded camp only reactivates each level's objects. Both paths
    /// then draw the border and collect every building in GameBuildings that is linked to this
    /// camp.
    /// </summary>
    public override void OnPlaced()
    {
        if (!loaded)
        {
            for (int i = 0; i < campSize + 1; i++)
            {
                SetCampLevel(i);
            }
            for (int i = 0; i < levels[campSize].maxTribeMembers; i++)
            {
                SpawnMember();
            }
        }else
        {
            for (int i = 0; i < campSize + 1; i++)
            {
                SetObjects(i);
            }
        }
        UpdateBorder();
        for (int i = 0; i < GameBuildings.Buildings.Count; i++)
        {
            if (GameBuildings.Buildings[i].linkedMainBuildingEntityId == EntityId)
            {
                campBuildings.Add(GameBuildings.Buildings[i]);
            }
        }
        base.OnPlaced();
    }

    /// <summary>
    /// Sends the first free fighter at the attacker and drops the party mood to 0.1, below the 0.3
    /// at which CheckCamp considers a tribe attack.
    /// </summary>
    public void BuildingAttackedBy(Human h)
    {
        Human fighter = FindFreeFighter(h);
        if (fighter != null)
        {
            fighter.attackTarget = h;
            Party.Mood = .1f;
        }
    }

    void Update()
    {
        // Once a second of real time, a level-up happens when the camp age reaches the current
        // level's timeToNextLevel (0 means no further level) and at least one member is alive. The
        // new level's buildings spawn before campSize is raised, and the border is then redrawn
        // larger.
        if (lastUpdateTime + 1 <= Time.time)
        {
            //check level up
            if (levels[campSize].timeToNextLevel != 0 && levels[campSize].timeToNextLevel + buildAtTime <= GameManager.InGameTimeGone)
            {
                if (AmountOfAllMembersAlive() > 0)
                {
                    SetCampLevel(campSize + 1);
                    campSize++;
                    UpdateBorder();
                }
            }
            CheckCamp();
            lastUpdateTime = Time.time;
        }
        if (lastUpdateTime60 + 60 <= Time.time)
        {
            // Every 60 seconds of real time, the party mood drops by moodReduceValue, pushing it
            // toward the tribe-attack threshold.
            Party.Mood -= Party.moodReduceValue;
            lastUpdateTime60 = Time.time;
            // Also runs the base decompose check, which uses the CampfireEmpty override below.
            CheckDecompose();
        }
    }

    /// <summary>
    /// The camp is empty only when no member is alive and free (not dead, despawned, in prison or
    /// in custody) and every linked building is destroyed.
    /// </summary>
    protected override bool CampfireEmpty()
    {
        if (AmountOfAllMembersAlive() != 0)
        {
            return false;
        }
        if (!BuildingsDestroyed())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Buildings whose link now points elsewhere are ignored. An empty list counts as destroyed.
    /// </summary>
    bool BuildingsDestroyed()
    {
        for (int i = 0; i < campBuildings.Count; i++)
        {
            if (campBuildings[i].linkedMainBuildingEntityId == EntityId && !campBuildings[i].IsDestroyed)
            {
                return false;
            }
        }
        return true;
    }

    void CheckCamp()
    {
        // Respawns happen only while a building still stands, and the break lets at most one
        // member spawn per check. The next check comes 480 to 720 seconds later.
        if (lastSpawnTime <= Time.time)
        {
            if (!BuildingsDestroyed())
            {
                //respawn check
                int spawnAmount = levels[campSize].maxTribeMembers - MemberAmount();
                if (spawnAmount > 0)
                {
                    for (int i = 0; i < spawnAmount; i++)
                    {
                        SpawnMember();
                        break;
                    }
                }
            }
            lastSpawnTime = Time.time + Random.Range(60 * 8f, 60 * 12f);
        }
        // Every 10 seconds, an intruder inside the border raises a party request, unless the party
        // already has one. A message cooldown keyed by EntityId limits this to once per 300
        // seconds per camp.
        if (lastIntruderCheckTime <= Time.time)
        {
            // check for intruders
            if (CheckIntruder(borderTool.currentRadius) && !GameParties.PartyHasRequest(Party))
            {
                if (!GameMessages.OnCooldown("b_ter_entered" + EntityId.ToString()))
                {
                    GameMessages.SetCooldown("b_ter_entered" + EntityId.ToString(), 60 * 5);
                    GameParties.AddRequest(Party, "request/messages/territory_entered");
                }
            }
            lastIntruderCheckTime = Time.time + 10;
        }
        if (Party.Mood < .3f)
        {
            // A tribe attack needs mood below 0.3, a camp at least 3600 in-game seconds old, the
            // hold-off passed and daylight. Because the check adds 3600 to lastTribeAttackTime,
            // which is set to now plus 3600 to 5800, the next attack can come 7200 to 9400 seconds
            // later.
            if (buildAtTime + 60 * 60 <= GameManager.InGameTimeGone && lastTribeAttackTime + 60 * 60 <= GameManager.InGameTimeGone && !GameWeather.Instance.WeatherIsNight)
            {
                foundFighters = GameCreatures.gc.HumansByTownId(EntityId, false);
                int attackerAmount = GetAttackerAmount();
                Hall closestTown = GameBuildings.gb.NearestHall(CachedTransform.position);
                if (closestTown != null)
                {
                    List<Building> closestBuildings = GameBuildings.gb.ByTownId(closestTown.EntityId);
                    // Only finished buildings that can be attacked are kept as targets.
                    closestBuildings.RemoveAll(x => !x.BuildingType.canAttacked || x.Unfinished);

                    if (closestBuildings.Count > 0)
                    {
                        for (int i = 0; i < foundFighters.Count; i++)
                        {
                            // Fighters already busy or kept on horse are skipped. Each chosen
                            // fighter gets a random target building and keepOnHorse, which also
                            // keeps FindFreeFighter from picking it.
                            if (foundFighters[i].attackTarget != null)
                            {
                                continue;
                            }
                            if (foundFighters[i].keepOnHorse)
                            {
                                continue;
                            }
                            if (attackerAmount == 0)
                            {
                                break;
                            }
                            Building randomBuilding = closestBuildings[UnityEngine.Random.Range(0, closestBuildings.Count)];
                            foundFighters[i].keepOnHorse = true;
                            foundFighters[i].attackTarget = randomBuilding;
                            foundFighters[i].AttackOnSight = true;
                            attackerAmount--;
                        }
                    }
                }
                // The hold-off is reset even when no town or target building was found.
                lastTribeAttackTime = GameManager.InGameTimeGone + UnityEngine.Random.Range(60 * 60f, 5800f);
            }
        }
    }

    /// <summary>
    /// Integer Random.Range excludes its maximum: Hard gives 5 or 6 attackers, Normal gives 2 or 3,
    /// and any other difficulty gives 0 or 1.
    /// </summary>
    protected int GetAttackerAmount()
    {
        if (GameManager.Instance.Difficulty == DifficultyMode.Hard)
        {
            return UnityEngine.Random.Range(5, 7);
        }
        if (GameManager.Instance.Difficulty == DifficultyMode.Normal)
        {
            return UnityEngine.Random.Range(2, 4);
        }
        return UnityEngine.Random.Range(0, 2);
    }

    /// <summary>
    /// Scans physics layer 14 within range for hired humans that are alive, not entering or leaving
    /// town, not Bandit or Indian, and inside BorderPoints on the XZ plane. The Human is read from
    /// each collider's parent transform. With sendDefender, fighters are sent only when more than
    /// half of all members are free; for example, 5 members with 3 free send floor(5/2) = 2
    /// fighters at each intruder.
    /// </summary>
    bool CheckIntruder(float range, bool sendDefender = true)
    {
        if (BorderPoints == null)
        {
            return false;
        }
        Collider[] hitColliders = Physics.OverlapSphere(CachedTransform.position, range,1 << 14);
        bool intruderInTown = false;
        for (int i = 0; i < hitColliders.Length; i++)
        {
            var humanInTown = hitColliders[i].transform.parent.GetComponent<Human>();
            if (humanInTown == null)
            {
                continue;
            }
            if (humanInTown is Bandit)
            {
                continue;
            }
            if (humanInTown is Indian)
            {
                continue;
            }
            if (humanInTown.IsDead || humanInTown.IsDespawned || humanInTown.leavesTown || humanInTown.leavesTownRunning || humanInTown.entersTown || !humanInTown.hired)
            {
                continue;
            }
            if (GameUtils.PolygonUtils.IsPointInPolygon(GameUtils.VectorUtils.ToVector2_XZ(humanInTown.CachedTransform.position), BorderPoints))
            {
                if (sendDefender)
                {
                    int outsideFighterAmount = AmountOfAllMaleFighters();
                    int freeFighters = AmountOfFreeMaleFighters();
                    int fightersPlayer = (int)(outsideFighterAmount / 2f);
                    if (freeFighters > outsideFighterAmount / 2)
                    {
                        // Each FindFreeFighter call re-queries the members. Giving a fighter an
                        // attackTarget makes the next call return a different one, and a null
                        // result just means fewer fighters are sent.
                        for (int j = 0; j < fightersPlayer; j++)
                        {
                            Human fighter = FindFreeFighter(humanInTown);
                            if (fighter != null)
                            {
                                fighter.attackTarget = humanInTown;
                                fighter.AttackOnSight = true;
                            }
                        }
                    }
                }
                intruderInTown = true;
            }
        }
        return intruderInTown;
    }

    /// <summary>
    /// Returns the first member that is alive, not despawned, has no attackTarget and is not kept
    /// on horse, or null if there is none.
    /// </summary>
    Human FindFreeFighter(Human h)
    {
        foundFighters = GameCreatures.gc.HumansByTownId(EntityId, false);
        for (int i = 0; i < foundFighters.Count; i++)
        {
            if (foundFighters[i].IsDead || foundFighters[i].IsDespawned)
            {
                continue;
            }
            if (foundFighters[i].attackTarget != null)
            {
                continue;
            }
            if (foundFighters[i].keepOnHorse)
            {
                continue;
            }
            return foundFighters[i];
        }
        return null;
    }

    /// <summary>
    /// Counts living members without an attackTarget. Unlike FindFreeFighter, it does not exclude
    /// keepOnHorse, and neither count checks sex.
    /// </summary>
    int AmountOfFreeMaleFighters()
    {
        int amount = 0;
        foundFighters = GameCreatures.gc.HumansByTownId(EntityId, false);
        for (int i = 0; i < foundFighters.Count; i++)
        {
            if (foundFighters[i].attackTarget != null)
            {
                continue;
            }
            if (foundFighters[i].IsDead || foundFighters[i].IsDespawned)
            {
                continue;
            }
            amount++;
        }
        return amount;
    }
    int AmountOfAllMaleFighters()
    {
        int amount = 0;
        foundFighters = GameCreatures.gc.HumansByTownId(EntityId, false);
        for (int i = 0; i < foundFighters.Count; i++)
        {
            if (foundFighters[i].IsDead || foundFighters[i].IsDespawned)
            {
                continue;
            }
            amount++;
        }
        return amount;
    }

    /// <summary>
    /// Like AmountOfAllMaleFighters, but also leaves out members in prison or in custody. It is
    /// used for level-ups and for the emptiness check.
    /// </summary>
    int AmountOfAllMembersAlive()
    {
        int amount = 0;
        foundFighters = GameCreatures.gc.HumansByTownId(EntityId, false);
        for (int i = 0; i < foundFighters.Count; i++)
        {
            if (foundFighters[i].IsDead || foundFighters[i].IsDespawned || foundFighters[i].inPrison || foundFighters[i].inCustody)
            {
                continue;
            }
            amount++;
        }
        return amount;
    }

    /// <summary>
    /// Counts this camp's BanditNew humans; respawns compare this figure against maxTribeMembers.
    /// </summary>
    int MemberAmount()
    {
        return GameCreatures.CountHumanTypeByTownId(EntityType.BanditNew, EntityId, true);
    }

    /// <summary>
    /// Spawns each prefab of the level from the Buildings pool at its anchor, links it to this
    /// camp, places it and finishes it instantly. It also clears trees, stone mines, bushes,
    /// flowers, cacti, grass and stone pieces within 10 units of the anchor, then activates the
    /// level's objects.
    /// </summary>
    void SetCampLevel(int lvl)
    {
        foreach (var prefabMap in levels[lvl].prefabs)
        {
            Transform t = PoolManager.Pools["Buildings"].Spawn(prefabMap.prefab, buildingPositions[prefabMap.position].position, buildingPositions[prefabMap.position].rotation);
            Building building = t.GetComponent<Building>();
            building.linkedMainBuildingEntityId = EntityId;
            building.templateIndex = prefabMap.templateIdx;
            building.OnPlaced();
            building.InstantFinishBuilding();
            campBuildings.Add(building);
            ClusterManager2.RemoveCellObjectsWithingRadius(buildingPositions[prefabMap.position].position, 10, EntityType.Tree, EntityType.StoneMine, EntityType.Bush, 
                EntityType.Flower, EntityType.Cactus, EntityType.Grass, EntityType.StonePiece);
        }
        SetObjects(lvl);
    }

    void SetObjects(int lvl)
    {
        foreach (var levelObject in levels[lvl].objects)
        {
            levelObject.SetActive(true);
        }
    }

    /// <summary>
    /// Spawns one member at the first occupie position, with this camp as home and party, a male
    /// name, offensive stance, wanted level 0 or 1, and either a rifle or a Colt at even odds. A
    /// male member takes an ownerless horse standing at the camp, or else a new horse on a free
    /// horse position; with neither available, it gets no horse.
    /// </summary>
    void SpawnMember()
    {
        Human human = GameCreatures.CreateHuman(EntityType.BanditNew);
        Transform t = human.CachedTransform;
        t.position = occupiePositions[0].PositionTransform.position;
        human.homeTownEntityId = EntityId;
        human.partyId = partyId;
        human.humanName = GameCreatures.GenerateHumanName(HumanSex.Male);
        human.stance = HumanStance.Offensive;
        human.banditCampEntityId = EntityId;
        human.hired = false;
        human.wantedLevel = UnityEngine.Random.Range(0, 2);
        human.banditType = BanditEventType.None;
        human.banditEventTimer = 0;
        human.HasRifle = UnityEngine.Random.value <= .5f ? true : false;
        human.HasColt = !human.HasRifle;
        
        CellObject2 cellObject = GameUtils.ObjectPool.ListObjectPool<CellObject2>.Claim().Initialize(
                GameCreatures.GetHumanTypeByEntityType(EntityType.BanditNew), 1, human.templateIndex,
                CachedTransform.position, Quaternion.identity,
                ProceduralMap.Instance.GetBiomByPoint(CachedTransform.position), true, false);
        cellObject.Place(human);
        if (human.sex == HumanSex.Male)
        {
            Horse freeHorse = FindHorseWithNoOwner();
            if (freeHorse != null)
            {
                human.horse = freeHorse;
                freeHorse.owner = human;
            }
            else
            {
                OccupiePosition freeSp = GetFreeHorsePosition();
                if (freeSp != null)
                {
                    Horse horse = AddHorse(human);
                    human.horse = horse;
                    horse.CachedTransform.position = freeSp.PositionTransform.position;
                    horse.CachedTransform.rotation = freeSp.PositionTransform.rotation;
                    // The new horse claims the stand position, so GetFreeHorsePosition will not
                    // hand that position out again.
                    freeSp.Occupied = true;
                    freeSp.OccupiedByEntity = horse;
                    horse.standPosition = freeSp;
                }
            }
        }
    }

    /// <summary>
    /// Returns the first horse position occupied by a Horse that has no owner, or null.
    /// </summary>
    protected Horse FindHorseWithNoOwner()
    {
        for (int i = 0; i < occupiePositions.Length; i++)
        {
            if (occupiePositions[i].type != OccupiedType.Horse)
            {
                continue;
            }
            if (!occupiePositions[i].Occupied)
            {
                continue;
            }
            if (!(occupiePositions[i].OccupiedByEntity is Horse))
            {
                continue;
            }
            Horse horse = (Horse)occupiePositions[i].OccupiedByEntity;
            if (horse.owner != null)
            {
                continue;
            }
            return horse;
        }
        return null;
    }

    /// <summary>
    /// Creates a horse owned by the human and places it through a pooled CellObject2 at its spawn
    /// position; the caller moves it onto a stand position afterwards.
    /// </summary>
    Horse AddHorse(Human human)
    {
        Transform t = GameCreatures.CreateAnimal(EntityType.Horse, 0);
        Horse horse = t.GetComponent<Horse>();
        horse.owner = human;
        CellObject2 cellObject = GameUtils.ObjectPool.ListObjectPool<CellObject2>.Claim().Initialize(
                horse.animalType, 1, 0,
                t.position, Quaternion.identity,
                ProceduralMap.Instance.GetBiomByPoint(t.position), true, false);
        cellObject.Place(horse);
        return horse;
    }

    /// <summary>
    /// Regenerates the territory border with radius campSize * 6 + 18, for example 24 at size 1 and
    /// 30 at size 2. It stores the points that CheckIntruder tests against and flags the map to
    /// redraw borders.
    /// </summary>
    void UpdateBorder()
    {
        borderTool.currentPosition = Vector3.zero;
        BorderPoints = borderTool.GenerateBorder(CachedTransform.position, campSize * 6 + 18, EntityId, GameManager.Instance.banditTerritoryColor);
        MapController.RefreshBorder = true;
    }

    void ResetCamp()
    {
        foreach (var level in levels)
        {
            foreach (var levelObject in level.objects)
            {
                levelObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the first horse position that holds no entity, or null.
    /// </summary>
    OccupiePosition GetFreeHorsePosition()
    {
        foreach (var pos in occupiePositions)
        {
            if (pos.type != OccupiedType.Horse)
            {
                continue;
            }
            if (pos.OccupiedWithEntity)
            {
                continue;
            }
            return pos;
        }
        return null;
    }
}
