/*
 * Runs a bandit camp tied to a town hall through hallEntityId. OnPlaced registers the behavior
 * tree with AITickManager and fills a weighted ShuffleBag of bandit events; CheckBandits then
 * draws from that bag to send raiding groups out from the campfire, and SpawnProtection keeps up
 * to a configured number of defenders at the camp's bandit buildings. Both spawn paths refill the
 * shared banditList, make its first member the leader of the rest and give every member the list.
 * defendersSpawned tracks the defender count, and OnDefenderDied and OnDefenderDespawned lower it.
 * When the hall is gone the camp tears down its buildings and starts decomposing, and OnDespawned
 * unregisters the tree and tells the hall.
 */
using System.Collections.Generic;
using UnityEngine;

public class BanditCampfire : Campfire
{

    //Save Parameters
    public int campEventIdx = 0;
    /// <summary>
    /// Entity id of the town hall the raids belong to. CheckBandits destroys the camp once
    /// GameBuildings.ById no longer finds a live building for it, and raiders get it as
    /// homeTownEntityId.
    /// </summary>
    public int hallEntityId;
    /// <summary>
    /// Defenders currently counted against maxDefenders. SpawnProtection raises it once per spawn,
    /// and OnDefenderDied and OnDefenderDespawned lower it.
    /// </summary>
    public int defendersSpawned = 0;
    /// <summary>
    /// In-game time (GameManager.InGameTimeGone) of the last raid. The next raid waits until this
    /// value plus banditCooldown has passed.
    /// </summary>
    public float lastBanditEvent;
    /// <summary>
    /// In-game time of the last defender spawn. A value of 0 means no cooldown applies, which
    /// OnDefenderDespawned uses to let a replacement spawn at once.
    /// </summary>
    public float lastDefenderEvent;
    public float banditCooldown = 0;
    /// <summary>
    /// In-game time the camp was built. Camp age, which the firstApearsAfter thresholds are
    /// compared against, is InGameTimeGone minus this value.
    /// </summary>
    public float buildAtTime;
    public AdvancedBehaviorTree behaviorTree;
    /// <summary>
    /// Weighted bag of raid events, built once in OnPlaced and drawn from by CheckBandits.
    /// </summary>
    ShuffleBag<BanditEvent> banditBag;
    BanditEvent bEvent;
    /// <summary>
    /// Reused list holding the group spawned by one SpawnProtection or CheckBandits call; it is
    /// cleared before each spawn.
    /// </summary>
    List<Human> banditList = new List<Human>();
    List<BanditBuilding> tmpBuildings = new List<BanditBuilding>();

    /// <summary>
    /// Registers the behavior tree before the base placement runs, so AITickManager ticks it at low
    /// priority until OnDespawned removes it.
    /// </summary>
    public override void OnPlaced()
    {
        if (behaviorTree == null)
        {
            behaviorTree = GetComponent<AdvancedBehaviorTree>();
        }
        if (behaviorTree != null)
        {
            behaviorTree.StartWhenEnabled = true;
            behaviorTree.SetPriority(TickPriority.Low);
            AITickManager.AddTree(behaviorTree);
        }
        // The bag is filled only once per instance. Every bandit event except LookingForPerson is
        // added, weighted by its chance.
        if (banditBag == null)
        {
            banditBag = new ShuffleBag<BanditEvent>();
            banditBag.EmptyTheBag();
            foreach (var item in GameManager.Instance.banditEvents)
            {
                if (item.type != BanditEventType.LookingForPerson)
                {
                    banditBag.AddValue(item, item.chance);
                }
            }
        }
        // Base placement lights the fire and starts decomposing unless dontDecompose is set.
        base.OnPlaced();
    }

    /// <summary>
    /// True when any collider on physics layer 10 lies within 8 units of the campfire.
    /// SpawnProtection and DestroyCamp look for BanditBuilding components on that same layer within
    /// 7 units.
    /// </summary>
    public bool CampIsActive()
    {
        if (!Physics.CheckSphere(CachedTransform.position, 8, 1 << 10))
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Returns the smallest firstApearsAfter over the event's amount tiers, which is the earliest
    /// camp age at which the event can fire. With tiers at 300 and 120 it returns 120. With no
    /// tiers it returns -1, which passes the age check in CheckBandits for any non-negative camp
    /// age.
    /// </summary>
    public float FirstAppearsAfter(BanditEvent bEvent)
    {
        float min = -1;
        for (int i = 0; i < bEvent.banditAmounts.Length; i++)
        {
            if (min == -1 || min > bEvent.banditAmounts[i].firstApearsAfter)
            {
                min = bEvent.banditAmounts[i].firstApearsAfter;
            }
        }
        return min;
    }

    /// <summary>
    /// Tops the camp's defenders up to maxDefenders, once defenderCooldown has passed since
    /// lastDefenderEvent, with at most one defender per BanditBuilding found within 7 units.
    /// Example: maxDefenders 3, defendersSpawned 1 and four buildings spawn two defenders, at the
    /// first two buildings.
    /// </summary>
    public void SpawnProtection()
    {
        // campEventIdx selects the entry of GameManager.Instance.banditCampEvents that sets this
        // camp's defender limit, cooldown and weapon chances.
        if (defendersSpawned >= GameManager.Instance.banditCampEvents[campEventIdx].maxDefenders)
        {
            return;
        }
        // A lastDefenderEvent of 0 skips the cooldown entirely.
        if (lastDefenderEvent != 0 && lastDefenderEvent + GameManager.Instance.banditCampEvents[campEventIdx].defenderCooldown > GameManager.InGameTimeGone)
        {
            return;
        }

        int newDefender = GameManager.Instance.banditCampEvents[campEventIdx].maxDefenders - defendersSpawned;
        if (newDefender <= 0)
        {
            return;
        }
        Collider[] hitColliders = Physics.OverlapSphere(CachedTransform.position, 7, 1 << 10);
        tmpBuildings.Clear();
        for (int i = 0; i < hitColliders.Length; i++)
        {
            BanditBuilding b = hitColliders[i].gameObject.GetComponent<BanditBuilding>();
            if (b != null)
            {
                tmpBuildings.Add(b);
            }
        }
        if (tmpBuildings.Count == 0)
        {
            return;
        }
        banditList.Clear();
        for (int i = 0; i < newDefender; i++)
        {
            // Runs out of buildings before reaching newDefender; stops spawning and goes on to the
            // leader linking below for those already spawned.
            if (tmpBuildings.Count <= i)
            {
                break;
            }
            Vector3 position = tmpBuildings[i].CachedTransform.position;
            banditList.Add(SpawnDefenderBandit(position));
            defendersSpawned++;
            // Each spawn stamps the time, so the cooldown runs from the last defender of this
            // batch.
            lastDefenderEvent = GameManager.InGameTimeGone;
        }
        if (banditList.Count > 0)
        {
            for (int i = 0; i < banditList.Count; i++)
            {
                // The first spawned bandit leads the group. Every other member points to it, and
                // all members receive the same banditList.
                if (banditList[i] != banditList[0])
                {
                    banditList[i].banditLeader = banditList[0];
                }
                banditList[i].SetBanditMembers(banditList);
            }
        }
    }
    /// <summary>
    /// Lowers the count without touching lastDefenderEvent, so a dead defender is replaced only
    /// after defenderCooldown.
    /// </summary>
    public void OnDefenderDied()
    {
        defendersSpawned--;
    }
    /// <summary>
    /// A despawn without death frees the slot and clears the cooldown, so SpawnProtection can
    /// refill it at once. With isDead true nothing changes here, and OnDefenderDied adjusts the
    /// count instead.
    /// </summary>
    public void OnDefenderDespawned(bool isDead = false)
    {
        if (!isDead)
        {
            defendersSpawned--;
            lastDefenderEvent = 0;
        }
    }

    /// <summary>
    /// Tries to start one raid. The hall must still exist, something must be on layer 10 near the
    /// campfire, it must be daytime and the raid cooldown must be over. It then draws an event,
    /// checks that the camp is old enough, spawns the group near the campfire and sets the next
    /// cooldown from the chosen tier.
    /// </summary>
    public void CheckBandits()
    {
        //Check if building exists
        Building h = GameBuildings.ById(hallEntityId);
        if (h == null || h.IsDespawned || h.IsDestroyed)
        {
            DestroyCamp();
            return;
        }
        if (!CampIsActive())
        {
            // dontDecompose guards StartDecompose here, so the repeating decompose check starts
            // only once after the camp becomes inactive.
            if (dontDecompose)
            {
                StartDecompose();
                dontDecompose = false;
            }
            return;
        }
        if (GameWeather.Instance.WeatherIsNight)
        {
            return;
        }
        if (lastBanditEvent + banditCooldown > GameManager.InGameTimeGone)
        {
            return;
        }
        // If the drawn event then fails the age or prisoner check, nothing spawns and the cooldown
        // stays unchanged, so another draw follows on a later call.
        bEvent = banditBag.GetValue();
        if (bEvent == null)
        {
            return;
        }
        // The event waits until the camp age reaches its earliest tier.
        if (FirstAppearsAfter(bEvent) > GameManager.InGameTimeGone - buildAtTime)
        {
            return;
        }
        Human prisoner = null;
        //check free bandit event
        if (bEvent.type == BanditEventType.FreeBandit)
        {
            List<Human> humansInTown = GameCreatures.gc.HumansByTownId(hallEntityId, false);
            for (int i = 0; i < humansInTown.Count; i++)
            {
                WantedLevel w = GameManager.Instance.wantedLevels[humansInTown[i].wantedLevel];
                // A FreeBandit raid needs a bandit of this town who is in prison, whose wanted
                // level allows freeing, and whose jailTime minus statusTime is at least 60 * 3 =
                // 180. The first such human becomes the raid's target.
                if (humansInTown[i].Job == JobType.Bandit && humansInTown[i].inPrison && w.freeableFromPrison && w.jailTime - humansInTown[i].statusTime >= 60 * 3)
                {
                    prisoner = humansInTown[i];
                    break;
                }
            }
            if (prisoner == null)
            {
                return;
            }
        }
        int amount = 0;
        BanditEventAmount amountData = null;
        // The loop does not break, so the tier used is the last one in array order whose threshold
        // the camp age has reached. With tiers at 0, 600 and 1200 and an age of 900, the 600 tier
        // sets amount and amountData.
        for (int i = 0; i < bEvent.banditAmounts.Length; i++)
        {
            if (bEvent.banditAmounts[i].firstApearsAfter <= GameManager.InGameTimeGone - buildAtTime)
            {
                // Integer Random.Range excludes its maximum, hence the + 1. For example,
                // banditsMin 2 and banditsMax 4 give 2, 3 or 4 bandits.
                amount = UnityEngine.Random.Range(bEvent.banditAmounts[i].banditsMin, bEvent.banditAmounts[i].banditsMax + 1);
                amountData = bEvent.banditAmounts[i];
            }
        }
        banditList.Clear();
        for (int i = 0; i < amount; i++)
        {
            banditList.Add(SpawnBandit(bEvent, amountData));
        }
        if (banditList.Count == 0)
        {
            return;
        }
        if (banditList.Count > 0)
        {
            for (int i = 0; i < banditList.Count; i++)
            {
                if (banditList[i] != banditList[0])
                {
                    banditList[i].banditLeader = banditList[0];
                }
                banditList[i].SetBanditMembers(banditList);
                // FreeBandit raiders are sent at the chosen prisoner and attack on sight.
                if (banditList[i].banditType == BanditEventType.FreeBandit)
                {
                    banditList[i].targetEntity = prisoner;
                    banditList[i].AttackOnSight = true;
                }
            }
            // The cooldown is set only after a group has actually spawned, using the tier chosen
            // above.
            lastBanditEvent = GameManager.InGameTimeGone;
            banditCooldown = amountData.banditCooldownAfter;
        }
    }

    /// <summary>
    /// Creates one raider within 3 units of the campfire, owned by the hall, with wanted level and
    /// weapons rolled from the tier. The hall adds a horse for it when the hall has a free horse
    /// position, except for Theft raids.
    /// </summary>
    Human SpawnBandit(BanditEvent bEvent, BanditEventAmount eAmount)
    {
        Vector3 position = GameUtils.RandomUtils.RandomPoint(CachedTransform.position, 3);
        position = ProceduralMap.NormalizePoint(position, 2, 0);

        Human human = GameCreatures.CreateHuman(EntityType.Bandit);
        Transform t = human.CachedTransform;
        t.position = position;
        human.homeTownEntityId = hallEntityId;
        human.hired = false;
        human.entersTown = true;
        human.wantedLevel = UnityEngine.Random.Range(eAmount.wantedLvLMin, eAmount.wantedLvLMax + 1);
        human.banditType = bEvent.type;
        human.banditEventTimer = bEvent.eventTime;
        human.HasRifle = eAmount.ChanceForRifle != 0 && UnityEngine.Random.value <= eAmount.ChanceForRifle;
        // The Colt is rolled only when no rifle was given, so a bandit carries at most one of the
        // two. A chance of 0 skips the roll.
        human.HasColt = !human.HasRifle && eAmount.ChanceForColt != 0 && UnityEngine.Random.value <= eAmount.ChanceForColt;
        int horsesAtTown = WorldEventHandler.Instance.GetBuildings.Get().CountFreeOccupiePosition(OccupiedType.Horse, human.GetHall().CachedTransform.position, true, hallEntityId);
        if (horsesAtTown > 0)
        {
            if (bEvent.type != BanditEventType.Theft)
            {
                human.GetHall().AddHorse(human);
            }
        }
        // The pooled CellObject2 is set up with the hall's position and biome, then takes over the
        // human through Place.
        CellObject2 newObj = GameUtils.ObjectPool.ListObjectPool<CellObject2>.Claim().Initialize(
                GameCreatures.GetHumanTypeByEntityType(EntityType.Bandit), 1, human.templateIndex,
                human.GetHall().CachedTransform.position, Quaternion.identity,
                ProceduralMap.Instance.GetBiomByPoint(human.GetHall().CachedTransform.position), true, false);
        newObj.Place(human);
        return human;
    }

    /// <summary>
    /// Creates a camp defender at the given building position. It belongs to no town
    /// (homeTownEntityId 0) but belongs to this camp through banditCampEntityId, and its weapons
    /// come from the camp event's defender chances.
    /// </summary>
    Human SpawnDefenderBandit(Vector3 position)
    {
        Human human = GameCreatures.CreateHuman(EntityType.Bandit);
        Transform t = human.CachedTransform;
        t.position = position;
        human.homeTownEntityId = 0;
        human.banditCampEntityId = EntityId;
        human.hired = false;
        human.wantedLevel = 0;
        human.banditType = BanditEventType.None;
        human.banditEventTimer = 20;
        BanditCampEvent bce = GameManager.Instance.banditCampEvents[campEventIdx];
        human.HasRifle = bce.DefenderChanceForRifle != 0 && UnityEngine.Random.value <= bce.DefenderChanceForRifle;
        human.HasColt = !human.HasRifle && bce.DefenderChanceForColt != 0 && UnityEngine.Random.value <= bce.DefenderChanceForColt;
        CellObject2 newObj = GameUtils.ObjectPool.ListObjectPool<CellObject2>.Claim().Initialize(
                GameCreatures.GetHumanTypeByEntityType(EntityType.Bandit), 1, human.templateIndex,
                position, Quaternion.identity,
                ProceduralMap.Instance.GetBiomByPoint(position), true, false);
        newObj.Place(human);
        return human;
    }

    /// <summary>
    /// Builds one waypoint per human in rings around forPosition. The first candidate is
    /// forPosition itself; after that, ring r is split into floor(2πr) angle steps, so 6 at radius
    /// 1 and 12 at radius 2. Each candidate is tested with WaypointValid for the human at the index
    /// equal to the number of waypoints found so far, and a rejected slot is passed over.
    /// </summary>
    List<Vector3> CalculateMovementOffsets(List<Human> forHumans, Vector3 forPosition)
    {
        List<Vector3> result = new List<Vector3>();
        float radius = 1;
        int firstInCircle = 0;
        int idx = 0;
        while (forHumans.Count != result.Count)
        {
            int numberOfItemsInCircle = firstInCircle == 0 ? 1 : Mathf.FloorToInt(2 * Mathf.PI * (radius / 1));
            if (idx > numberOfItemsInCircle)
            {
                radius += 1;
                idx = 0;
            }
            // angle is the fraction of a full turn. For example, slot 2 of 6 gives 1/3, which is
            // about 2.09 radians.
            float angle = idx * 1.0f / numberOfItemsInCircle;
            float radeangle = angle * (Mathf.PI * 2);
            float posX = Mathf.Sin(radeangle) * radius;
            float posZ = Mathf.Cos(radeangle) * radius;
            Vector3 newPosition = forPosition;
            if (firstInCircle != 0)
            {
                newPosition = new Vector3(posX, 0, posZ) + forPosition;
            }
            if (forHumans[result.Count].WaypointValid(newPosition, true))
            {
                result.Add(newPosition);
            }
            firstInCircle++;
            idx++;
        }
        return result;
    }

    /// <summary>
    /// Destroys every BanditBuilding on layer 10 within 7 units, then starts the decompose check.
    /// Clearing dontDecompose keeps CheckBandits from starting the check a second time.
    /// </summary>
    void DestroyCamp()
    {
        Collider[] hitColliders = Physics.OverlapSphere(CachedTransform.position, 7, 1 << 10);
        for (int i = 0; i < hitColliders.Length; i++)
        {
            BanditBuilding b = hitColliders[i].gameObject.GetComponent<BanditBuilding>();
            if (b != null)
            {
                b.DestroyBuilding(false);
            }
        }
        StartDecompose();
        dontDecompose = false;
    }

    /// <summary>
    /// Undoes OnPlaced: the tree stops being ticked and the hall is told its bandit camp is gone,
    /// before the base class frees positions and stops the fire.
    /// </summary>
    protected override void OnDespawned()
    {
        if (behaviorTree != null)
        {
            AITickManager.RemoveTree(behaviorTree);
        }
        Hall h = (Hall)GameBuildings.ById(hallEntityId);
        if (h != null)
        {
            h.BanditCampDestroyed();
        }
        base.OnDespawned();
    }
}
