/*
 * Behaviour Designer action task that drops arriving train visitors as laborers into the town run
 * by the station's linked hall. OnStart resolves the station and hall, zeroes spawnedHumans and
 * gives every population a zero free-home entry. Each TaskUpdate then tallies jobs and free home
 * slots across the hall's finished buildings, spawns up to the remaining quota with a
 * crime-weighted chance, and may post a crime warning. spawnedHumans persists between updates and
 * is reset only in OnStart.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Drop Train visitors")]

public class TrainstationHumanSpawner : BasicActionTask
{
    /// <summary>
    /// Blackboard value holding the station; OnStart casts it directly, so a value of any other
    /// type throws InvalidCastException.
    /// </summary>
    public SharedObject stationObject;
    /// <summary>
    /// Upper bound on visitors dropped per task run; TaskUpdate attempts at most this value minus
    /// spawnedHumans.
    /// </summary>
    public SharedInt maxHumanSpawn;

    TrainStation station;
    Hall hall;

    int horseFreePositions;
    int spawnedHumans;

    Dictionary<JobType, int> freeJobs = new Dictionary<JobType, int>();
    Dictionary<JobType, int> joblessHumans = new Dictionary<JobType, int>();
    Dictionary<JobType, int> allJobs = new Dictionary<JobType, int>();
    /// <summary>
    /// Free home slots per population, keyed by every entry of GameCreatures.gc.populations in
    /// OnStart, so indexer lookups in TaskUpdate and SpawnRandomHuman find their key.
    /// </summary>
    Dictionary<Population, int> freeHomes = new Dictionary<Population, int>();

    List<Human> humansInTown = new List<Human>();

    public override void OnStart()
    {
        station = (TrainStation)stationObject.Value;
        // The hall is found through the station's linked main building id, and the cast requires
        // that building to be a Hall.
        hall = (Hall)GameBuildings.ById(station.linkedMainBuildingEntityId);

        spawnedHumans = 0;

        //populations
        freeHomes.Clear();
        // Every population gets a zero entry so later additions and decrements can use the indexer
        // directly.
        for (int i = 0; i < GameCreatures.gc.populations.Length; i++)
            freeHomes.Add(GameCreatures.gc.populations[i], 0);
    }

    public override TaskStatus TaskUpdate()
    {
        Vector3 dropPos = station.visitorDropPosition.position;
        // This is the hall's own entity id, and it is passed as the town id to
        // DropVisitor.
        int hallId = hall.EntityId;

        int bCount = 0;
        int freeSlots = 0;
        int houseCount = 0;

        //create a list of free jobs in this town
        freeJobs.Clear();
        allJobs.Clear();

        //find and get all jobs and free jobs
        List<Building> buildings = WorldEventHandler.Instance.Buildings.Get();
        // Only finished buildings that belong to this hall's town count toward jobs and homes.
        for (int bi = 0; bi < buildings.Count; bi++)
        {
            Building building = buildings[bi];
            if (building.linkedMainBuildingEntityId == hall.EntityId && !building.Unfinished)
            {
                bCount++;
                //get a list off all jobs in this city
                for (int j = 0; j < building.jobs.Length; j++)
                {
                    if (building.jobs[j].type == JobType.None)
                        continue;

                    //create list of all jobs to see how many are needed compared to host count
                    if (allJobs.ContainsKey(building.jobs[j].type))
                        allJobs[building.jobs[j].type]++;
                    else
                        allJobs.Add(building.jobs[j].type, 1);

                    //create list of free jobs
                    if (building.jobs[j].employeeId == 0)
                    {
                        // Reached only for jobs whose employeeId is 0, which marks an unfilled
                        // job.
                        if (freeJobs.ContainsKey(building.jobs[j].type))
                            freeJobs[building.jobs[j].type]++;
                        else
                            freeJobs.Add(building.jobs[j].type, 1);
                    }
                }
                int free = building.FreeHomeSlots();
                //create list with free homes
                if (free > 0)
                {
                    freeSlots += free;
                    for (int p = 0; p < GameCreatures.gc.populations.Length; p++)
                    {
                        // A building's free slots go to the first population, in array order,
                        // whose homeBuildings list its type; the break stops one building being
                        // counted for several populations, e.g. a house with 3 free slots listed
                        // by two populations adds 3 only to the earlier one.
                        if (IsInBuildingTypeArray(GameCreatures.gc.populations[p].homeBuildings, building.BuildingType))
                        {
                            freeHomes[GameCreatures.gc.populations[p]] = freeHomes[GameCreatures.gc.populations[p]] + free;
                            break;
                        }
                    }
                }
                //count houses
                if (building.inhabitants.Length > 0)
                    houseCount++;
            }
        }


        //spawn humans here
        if (hall.GetHomelessAmount() == 0 && freeHomes[GameCreatures.gc.populations[0]] > 0)
        {
            // Reached only when the hall reports no homeless and the first population has free
            // homes; e.g. a maximum of 5 with 2 already spawned gives 3 attempts.
            int toSpawn = maxHumanSpawn.Value - spawnedHumans;

            for (int i = 0; i < toSpawn; i++)
            {
                // Each attempt goes ahead with probability GetCrimeValue(): with hall.Crime 0.25
                // only a roll above 0.75 skips it, and skipped attempts are not retried in this
                // update.
                if (Random.value > GetCrimeValue())
                    continue;

                if (freeSlots > 0)
                {
                    Human dHuman = VisitorController.DropVisitor(EntityType.Laborer, station.GetDropOffPoint(), hallId);
                    // A drop is counted and uses up a slot only when DropVisitor returns a human;
                    // a null return leaves freeSlots and spawnedHumans unchanged.
                    if (dHuman != null)
                    {
                        dHuman.entersTown = true;
                        spawnedHumans++;
                        freeSlots--;
                    }
                }
                else
                {
                    // No free home slots remain, so the rest of the quota is abandoned for this
                    // update.
                    break;
                }

            }
        }

        // Both branches return Success; the else branch only adds the crime warning.
        if (spawnedHumans >= maxHumanSpawn.Value)
        {
            return TaskStatus.Success;
        }
        else
        {
            //homes are still free or nobody arrived
            if (freeSlots > 0 || spawnedHumans == 0)
            {
                // A value below 0.3 means hall.Crime above 0.7, e.g. Crime 0.8 gives 0.2 and posts
                // the warning.
                if (GetCrimeValue() < 0.3f)
                {
                    //display message about no spawning because of crimes here
                    if (!GameMessages.OnCooldown("cityCrimeNoSpawn" + hall.EntityId.ToString()))
                    {
                        GameMessages.AddMessage(string.Format(I2.Loc.ScriptLocalization.Get("messages/ingame/crime_nospawn", false), hall.cityName), hall, "res_icon_sheriff");
                        // The cooldown key includes the hall id, so each town's warning is
                        // throttled separately.
                        GameMessages.SetCooldown("cityCrimeNoSpawn" + hall.EntityId.ToString(), 600f);
                    }
                }
            }

            return TaskStatus.Success;
        }
    }

    /// <summary>
    /// True if any living human in the list holds the given job; dead humans are skipped, and an
    /// empty list gives false.
    /// </summary>
    private bool JobIsInHumanList(List<Human> humans, JobType type)
    {
        for (int i = 0; i < humans.Count; i++)
        {
            if (humans[i].IsDead)
                continue;

            if (humans[i].Job == type)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Spawn chance is 1 minus hall.Crime with a floor of 0.1, so Crime 0.95 yields 0.1 rather than
    /// 0.05.
    /// </summary>
    float GetCrimeValue()
    {
        float chance = 1 - hall.Crime;
        if (chance < 0.1f)
            return 0.1f;
        return chance;
    }

    /// <summary>
    /// Picks a job from a shuffle bag and drops one visitor of the matching type, reading allJobs
    /// and freeHomes as last filled by TaskUpdate.
    /// </summary>
    void SpawnRandomHuman()
    {
        //spawn a random human for the city who exists in the town already
        ShuffleBag<JobType> sBag = new ShuffleBag<JobType>();
        // Builder and Laborer always enter with weight 2, skipping the free-home and lock checks
        // that the town's job types below must pass to enter with weight 1.
        sBag.AddValue(JobType.Builder, 2);
        sBag.AddValue(JobType.Laborer, 2);
        foreach (KeyValuePair<JobType, int> item in allJobs)
        {
            VisitorType visitor = VisitorController.GetVisitorTypeByJobType(item.Key);
            if (freeHomes[visitor.humanType.population] == 0)
                continue;
            if (GameCreatures.IsPopulationLocked(visitor.humanType.population))
                continue;
            sBag.AddValue(item.Key, 1);
        }

        VisitorType vToSpawn = VisitorController.GetVisitorTypeByJobType(sBag.GetValue());
        // Skips spawning when the visitor type's current amount scaled by the crime chance floors
        // below 1: currentAmount 5 with chance 0.1 gives 0.5, so nothing drops.
        if (Mathf.FloorToInt(vToSpawn.currentAmount * GetCrimeValue()) < 1)
            return;

        // One home of the chosen population is reserved before the drop.
        freeHomes[vToSpawn.humanType.population]--;

        Human human = VisitorController.DropVisitor(vToSpawn.humanType.entityType, station.GetDropOffPoint(), hall.EntityId);
        human.entersTown = true;
        spawnedHumans++;
    }

    /// <summary>
    /// Linear search for the building type in a population's home-building array; an empty array
    /// gives false.
    /// </summary>
    bool IsInBuildingTypeArray(BuildingType[] array, BuildingType type)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] == type)
                return true;
        }
        return false;
    }

}
