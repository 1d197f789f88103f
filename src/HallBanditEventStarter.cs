/*
 * Starts a randomly drawn bandit event for a town hall. OnAwake fills a shuffle bag with the
 * configured bandit events, leaving out LookingForPerson ones. Each update checks the global
 * bandit switch and the hall's cooldown, draws an event, and rejects it when the town is too young
 * or the event's target requirement fails. When the event is accepted, it spawns a group at one
 * ground point near the hall door, spreads the group on rings around that point, makes the first
 * bandit leader and starts a new hall cooldown.
 */
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Start bandit event")]
public class HallBanditEventStarter : BasicActionTask 
{
    public SharedObject buildingObject;
    public float spawnRadius;

    Hall building;
    BanditEvent bEvent;
    /// <summary>
    /// Reused across updates; OnAwake empties it before refilling, so awakening again does not add
    /// duplicate entries.
    /// </summary>
    ShuffleBag<BanditEvent> banditBag = new ShuffleBag<BanditEvent>();
    List<Human> banditList = new List<Human>();

    public override void OnAwake()
    {
        banditBag.EmptyTheBag();
        foreach (var e in GameManager.Instance.banditEvents)
        {
            if(e.type == BanditEventType.LookingForPerson)
            {
                continue;
            }
            // Each event enters the bag with its own chance value.
            banditBag.AddValue(e, e.chance);
        }
    }

	public override void OnStart()
	{
        building = (Hall)buildingObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
        // With bandits turned off globally, the task reports Success without spawning anyone.
        if(!GameManager.Instance.Bandits)
        {
            return TaskStatus.Success;
        }

        // Example: a last event at 100 with a cooldown of 300 makes every update fail until
        // Time.time passes 400.
        if(building.lastBanditCampEvent + building.banditCampCooldown > Time.time)
        {
            return TaskStatus.Failure;
        }

        bEvent = banditBag.GetValue();
        if (bEvent == null)
        {
            return TaskStatus.Failure;
        }

        // Town age is measured from buildAtTime. An event whose earliest amount entry needs 600
        // fails while the hall is younger than that.
        if(FirstAppearsAfter(bEvent) > (Time.time - building.buildAtTime))
        {
            return TaskStatus.Failure;
        }

        Human targetHuman = null;
        // A FreeBandit event needs an imprisoned bandit from this town whose wanted level allows
        // release and whose wanted level jailTime minus statusTime is at least 180. The first such
        // bandit becomes the target; without one the event fails.
        if (bEvent.type == BanditEventType.FreeBandit)
        {
            var humansInCity = GameCreatures.gc.HumansByTownId(building.EntityId, false);
            for (int i = 0; i < humansInCity.Count; i++)
            {
                var wLvl = GameManager.Instance.wantedLevels[humansInCity[i].wantedLevel];
                if (humansInCity[i].Job == JobType.Bandit
                    && humansInCity[i].inPrison 
                    && wLvl.freeableFromPrison
                    && wLvl.jailTime - humansInCity[i].statusTime >= 180)
                {
                    targetHuman = humansInCity[i];
                    break;
                }
            }
            if (targetHuman == null)
            {
                return TaskStatus.Failure;
            }
        }

        if (bEvent.type == BanditEventType.MoneyTheft)
        {
            // A MoneyTheft event needs at least one bank in the town.
            var banks = GameBuildings.gb.ByEntityType(EntityType.Bank, building.EntityId, true);
            if(banks.Count == 0)
            {
                return TaskStatus.Failure;
            }
        }

        Vector3 spawnPos = building.doorPosition.position;
        // One start point is picked for the whole group.
        Vector3 startPointOutside = building.RandomGroundPoint(spawnPos, spawnRadius, -0.1f, 0.4f, 2);

        int banditsTospawn = 0;
        BanditEventAmount currentAmmount = null;
        // Entries are scanned in array order, and the last one whose threshold the town's age
        // meets wins; for example, thresholds 0, 300 and 900 at age 500 pick the 300 entry.
        // Random.Range excludes its integer upper bound, so the +1 makes banditsMax reachable.
        for (int i = 0; i < bEvent.banditAmounts.Length; i++)
        {
            if (bEvent.banditAmounts[i].firstApearsAfter <= (Time.time - building.buildAtTime))
            {
                banditsTospawn = Random.Range(bEvent.banditAmounts[i].banditsMin, bEvent.banditAmounts[i].banditsMax + 1);
                currentAmmount = bEvent.banditAmounts[i];
            }
        }

        banditList.Clear();
        for (int i = 0; i < banditsTospawn; i++)
        {
            banditList.Add(SpawnBandit(startPointOutside, bEvent, currentAmmount));
        }

        // A range of 0 to 0 spawns nobody; this still counts as Success and leaves the cooldown
        // unchanged.
        if(banditList.Count == 0)
        {
            return TaskStatus.Success;
        }

        if (banditList.Count > 0)
        {
            var offsets = CalculateMovementOffsets(banditList, startPointOutside);
            for (int i = 0; i < banditList.Count; i++)
            {
                // banditList[0] is the leader. Every member, the leader included, receives the
                // full member list, and offsets are applied by list index.
                if (banditList[i] != banditList[0])
                {
                    banditList[i].banditLeader = banditList[0];
                }
                banditList[i].SetBanditMembers(banditList);
                banditList[i].CachedTransform.position = offsets[i];
                // Only FreeBandit members get the prisoner as their target and attack on sight.
                if (banditList[i].banditType == BanditEventType.FreeBandit)
                {
                    banditList[i].targetEntity = targetHuman;
                    banditList[i].AttackOnSight = true;
                }
            }
            building.lastBanditCampEvent = Time.time;
            // The next cooldown comes from the same amount entry that set the group size.
            building.banditCampCooldown = currentAmmount.banditCooldownAfter;
        }

		return TaskStatus.Success;
	}

    /// <summary>
    /// Returns the smallest firstApearsAfter among the event's amount entries; for example, 300,
    /// 120 and 600 give 120. An event with no entries returns -1.
    /// </summary>
    public float FirstAppearsAfter(BanditEvent bEvent)
    {
        float appearsAfter = -1;
        for (int i = 0; i < bEvent.banditAmounts.Length; i++)
        {
            if(appearsAfter == -1 || appearsAfter > bEvent.banditAmounts[i].firstApearsAfter)
            {
                appearsAfter = bEvent.banditAmounts[i].firstApearsAfter;
            }
        }
        return appearsAfter;
    }

    Human SpawnBandit(Vector3 position, BanditEvent bEvent, BanditEventAmount eAmount)
    {
        // Counts the free horse spots around the hall before the bandit is created.
        int horses = WorldEventHandler.Instance.GetBuildings.Get().CountFreeOccupiePosition(OccupiedType.Horse, building.CachedTransform.position, true, building.EntityId);

        Human human = GameCreatures.CreateHuman(EntityType.Bandit, false, -1, -1, -1, -1, -1, -1);
        Transform t = human.CachedTransform;
        t.position = position;
        human.homeTownEntityId = building.EntityId;
        human.hired = false;
        human.entersTown = true;
        // The wanted level is drawn between the entry's min and max, with both ends included.
        human.wantedLevel = Random.Range(eAmount.wantedLvLMin, eAmount.wantedLvLMax + 1);
        human.banditType = bEvent.type;
        human.banditEventTimer = bEvent.eventTime;

        // Random.value can return 0, so a chance of exactly 0 is checked on its own to keep it
        // from ever passing. A rifle also grants a colt; without a rifle the colt gets its own
        // roll.
        human.HasRifle = (eAmount.ChanceForRifle == 0 ? false : (Random.value <= eAmount.ChanceForRifle)) ? true : false;
        human.HasColt = (human.HasRifle ? true : (eAmount.ChanceForColt == 0 ? false : (Random.value <= eAmount.ChanceForColt))) ? true : false;

        // The target is a random hired, living human of the town. When there is none, the bandit
        // becomes a SimpleAttack bandit.
        if (bEvent.type == BanditEventType.LookingForPerson)
        {
            var humanInCity = GameCreatures.gc.HumansByTownId(building.EntityId, true);
            humanInCity.RemoveAll((Human h) => { return !h.hired || h.IsDead; });
            if(humanInCity.Count == 0)
            {
                human.banditType = BanditEventType.SimpleAttack;
            }
            else
            {
                human.targetEntity = humanInCity[Random.Range(0, humanInCity.Count)];
            }
        }

        if (horses != 0)
        {
            // A bandit gets a horse when any free horse spot exists, except bandits of a Theft
            // event.
            if (bEvent.type != BanditEventType.Theft)
            {
                building.AddHorse(human);
            }
        }

        // Claims a pooled CellObject2, initializes it at the hall's position with the biome found
        // there, and places the human into it.
        var insta = GameUtils.ObjectPool.ListObjectPool<CellObject2>.Claim().Initialize(GameCreatures.GetHumanTypeByEntityType(EntityType.Bandit), 1, human.templateIndex, building.CachedTransform.position, Quaternion.identity, ProceduralMap.Instance.GetBiomByPoint(building.CachedTransform.position), true, false);
        insta.Place(human);

        return human;
    }

    /// <summary>
    /// Lays out positions on rings around forPosition. The first candidate is the centre; later
    /// ones step around a ring starting at radius 1, and the ring grows by one unit once the step
    /// counter passes its slot count. Each candidate must pass the waypoint check of the human at
    /// the next result index; a rejected candidate is skipped and the next slot is tried for the
    /// same human.
    /// </summary>
    List<Vector3> CalculateMovementOffsets(List<Human> forHumans, Vector3 forPosition)
    {
        List<Vector3> result = new List<Vector3>();
        float radius = 1f;
        int index = 0;
        int secondIndex = 0;
        while (forHumans.Count != result.Count)
        {
            // A ring's slot count is floor(2π·radius), for example 6 at radius 1 and 12 at radius
            // 2; the centre step uses 1.
            int maxOitems = index == 0 ? 1 : Mathf.FloorToInt((2 * Mathf.PI) * (radius / 1f));
            if (secondIndex > maxOitems)
            {
                radius += 1;
                secondIndex = 0;
            }
            var arcPosition = (secondIndex * 1f) / maxOitems;
            var arcAngle = arcPosition * Mathf.PI * 2f;
            var arcSin = Mathf.Sin(arcAngle) * radius;
            var arcCos = Mathf.Cos(arcAngle) * radius;

            Vector3 finalPosition = forPosition;
            if (index != 0)
            {
                finalPosition = new Vector3(arcSin, 0, arcCos) + forPosition;
            }
            
            if (forHumans[result.Count].WaypointValid(finalPosition, true))
            {
                result.Add(finalPosition);
            }
            index++;
            secondIndex++;
        }
        return result;
    }
}
