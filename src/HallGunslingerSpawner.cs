/*
 * Spawns an unhired gunslinger near a town hall once enough in-game time has passed, the hall's
 * gunslinger cooldown has run out, and the town has fewer unhired gunslingers than the global cap.
 * The newcomer starts at a ground point near the door and gets a horse if a free horse spot
 * exists. A localized message naming the city is then posted. The spawn time is stored on the hall
 * to drive the next cooldown.
 */
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Start gunslinger spawn")]
public class HallGunslingerSpawner : BasicActionTask
{
    public SharedObject buildingObject;
    public float spawnRadius;

    Hall building;

    public override void OnStart()
    {
        building = (Hall)buildingObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (GameManager.InGameTimeGone < GameManager.Instance.gunslingerSpawnTime)
        {
            return TaskStatus.Failure;
        }

        // A lastGunslingerSpawned of 0 means none has spawned yet, so the cooldown is skipped.
        // Example: a spawn at 1000 with a cooldown of 500 blocks further spawns until
        // InGameTimeGone reaches 1500.
        if (building.lastGunslingerSpawned != 0 && building.lastGunslingerSpawned + GameManager.Instance.gunslingerCooldown > GameManager.InGameTimeGone)
        {
            return TaskStatus.Failure;
        }

        int count = 0;
        var humansInCity = GameCreatures.gc.HumansByTownId(building.EntityId, false);
        // Only unhired gunslingers count toward the cap; hired ones do not block new spawns.
        for (int i = 0; i < humansInCity.Count; i++)
        {
            if (!humansInCity[i].hired)
            {
                if(humansInCity[i].Job == JobType.Gunslinger)
                {
                    count++;
                }
            }
        }
        if (count >= GameManager.Instance.maxUnhiredGunslingerInCity)
        {
            return TaskStatus.Failure;
        }

        Vector3 spawnPos = building.doorPosition.position;
        Vector3 startPointOutside = building.RandomGroundPoint(spawnPos, spawnRadius, -0.1f, 0.4f, 2);
        var human = SpawnGunslinger(startPointOutside);

        // Records in-game time, the same clock the checks above compare against.
        building.lastGunslingerSpawned = GameManager.InGameTimeGone;

        // The localized "events/gunslinger" text takes the city name as its format argument, and
        // the message is tied to the spawned human.
        GameMessages.AddMessage(string.Format(I2.Loc.ScriptLocalization.Get("events/gunslinger", false), building.cityName), human, "icon_cowboy2");

        return TaskStatus.Success;
    }

    Human SpawnGunslinger(Vector3 position)
    {
        // Any nonzero count of free horse spots near the hall gives the gunslinger a horse.
        int horses = WorldEventHandler.Instance.GetBuildings.Get().CountFreeOccupiePosition(OccupiedType.Horse, building.CachedTransform.position, true, building.EntityId);

        Human human = GameCreatures.CreateHuman(EntityType.Gunslinger, false, -1, -1, -1, -1, -1, -1);
        Transform t = human.CachedTransform;
        t.position = position;
        human.homeTownEntityId = building.EntityId;
        human.hired = false;
        human.entersTown = true;

        if (horses != 0)
        {
            building.AddHorse(human);
        }

        // Initializes a pooled CellObject2 at the hall's position with the local biome and places
        // the human into it.
        var insta = GameUtils.ObjectPool.ListObjectPool<CellObject2>.Claim().Initialize(GameCreatures.GetHumanTypeByEntityType(EntityType.Gunslinger), 1, human.templateIndex, building.CachedTransform.position, Quaternion.identity, ProceduralMap.Instance.GetBiomByPoint(building.CachedTransform.position), true, false);
        insta.Place(human);

        return human;
    }

    /// <summary>
    /// Ring layout around forPosition that starts at the centre and adds one unit of radius each
    /// time the ring's floor(2π·radius) slots are used up. Each position must pass the waypoint
    /// check of the human at that index.
    /// </summary>
    List<Vector3> CalculateMovementOffsets(List<Human> forHumans, Vector3 forPosition)
    {
        List<Vector3> result = new List<Vector3>();
        float radius = 1f;
        int index = 0;
        int secondIndex = 0;
        while (forHumans.Count != result.Count)
        {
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
