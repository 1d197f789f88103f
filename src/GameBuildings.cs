/*
 * Keeps the game's building registry: a singleton set in Awake whose static lists and maps track
 * placed buildings, churches, halls and built types, with query helpers over them. AddBuilding and
 * RemoveBuilding update the id map, church list, hall town lists, hall storage lists and master
 * list together, so changes made through them stay consistent across those collections. Once the
 * game has started, Update refreshes build-menu glows, population counts and hall upgrades about
 * once a second. Many queries read WorldEventHandler.Buildings rather than the local list, and
 * several fill one shared scratch list that the next such call overwrites. SpawnBuilding takes a
 * prefab from a pool, configures it and places it through a pooled cell object.
 */
using System.Collections.Generic;
using GameUtils;
using ObjectPool = GameUtils.ObjectPool;
using PathologicalGames;
using UnityEngine;

public class GameBuildings : BaseClass
{
    /// <summary>
    /// Assigned in the inspector; Awake derives each type's buildTickPerResource from it, and
    /// lookups, glow checks and Reset all walk this array.
    /// </summary>
    public BuildingType[] buildingTypes;
    public CityNameList cityNameList;
    /// <summary>
    /// Scratch list reused by several queries: ByEntityType, AnimalFarmsInTown, ByTownId and
    /// OnMessage_GetBuildingsByMainBuilding return this same instance, so a caller holding one
    /// result sees it overwritten by the next such call on this component.
    /// </summary>
    List<Building> tmpBuildingList = new List<Building>();
    /// <summary>
    /// Maps entity id to building; AddBuilding inserts or replaces, and RemoveBuilding stores null
    /// instead of removing the key, so ById returns null both for unknown and for removed ids.
    /// </summary>
    public static Dictionary<int, Building> EntityIdToBuildingMap = new Dictionary <int, Building>();
    /// <summary>
    /// Only WoodenChurch instances are added, by AddBuilding; ChurchInTown scans this list instead
    /// of all buildings.
    /// </summary>
    public static List<Building> Churches = new List<Building>();
    /// <summary>
    /// Update asks each listed hall to upgrade humans, AddToHall, StorageBuildings and GetHallById
    /// search it by EntityId, and Reset empties it.
    /// </summary>
    public static List<Hall> halls = new List<Hall>();
    public static Hall CurrentCity = null;
  
    /// <summary>
    /// Holds each building type at most once, kept unique by AddBuiltBuildingsType and emptied by
    /// Reset and ResetBuiltBuildings.
    /// </summary>
    public static List<BuildingType> builtBuildingTypes = new List<BuildingType>();

    List<Building> m_Buildings;
    /// <summary>
    /// Seconds since Update last ran its periodic checks; starting at 1 makes the first update
    /// after the game starts run them at once.
    /// </summary>
    static float updateTimeGone=1f;


    public AnimationCurve wellWaterGroundCurve;

    public GameBuildings()
    {
    }

    protected virtual GameBuildings OnValue_GetBuildings { get { return this; } }

	protected virtual List<Building> OnValue_Buildings
	{
		get
		{
			if (m_Buildings == null)
			{
				m_Buildings = new List<Building>();
			}
			return m_Buildings;
		}
		set
		{
			m_Buildings = value;
		}
	}

	/// <summary>
	/// Reads the backing field directly rather than through the lazily creating OnValue_Buildings
	/// getter, so it returns whatever list that field currently holds.
	/// </summary>
	public static List<Building> Buildings { get { return gb.m_Buildings; } }
    public static GameBuildings gb;

    void Awake()
    {
        // Set first so the static helpers, which all go through gb, work for anything that runs
        // after this Awake.
        gb = this;

        foreach (BuildingType bt in gb.buildingTypes)
        {
            // Each Amount is cast to int before adding, so only whole-number parts are summed.
            int sumResourcesAmount = 0;
			foreach(GameResource res in bt.buildResources)
			{
				sumResourcesAmount += (int)res.Amount;
			}
            // Ticks to spread over the resources: one tick in debug mode, otherwise buildTicks
            // minus buildTicksOffset.
            int gdns = bt.debugMode ? 1 : bt.buildTicks - bt.buildTicksOffset;
            // Float division gives ticks per delivered resource unit; for example buildTicks 100,
            // offset 20 and resources of 40 wood plus 40 stone give 80 / 80 = 1, while debug mode
            // gives 1 / 80 = 0.0125.
            bt.buildTickPerResource = (float)gdns / sumResourcesAmount;
        }
    }

    void Update()
    {
        // Nothing runs, and the timer does not advance, until GameManager reports that the game
        // has started.
        if (!GameManager.GameStarted)
        {
            return;
        }
        // Throttles the checks to about once per second of frame time; the timer is set back to 0
        // rather than reduced by 1, so any overshoot beyond a second is dropped.
        if (updateTimeGone >= 1f)
        {
            CheckBuildingTypes();
            GameCreatures.RecalculatePopulationCount();

            foreach (Hall hall in halls)
            {
                hall.CheckUpgradeHumans();
            }

            updateTimeGone = 0;
        }
        updateTimeGone += Time.deltaTime;
    }

    public static void AddToHall(Building b)
    {
        // A building joins every hall whose EntityId equals its linkedMainBuildingEntityId; with
        // no match it stays out of all town lists.
        foreach (Hall hall in halls)
        {
            if (hall.EntityId == b.linkedMainBuildingEntityId)
            {
                hall.townBuildings.Add(b);
            }
        }
    }

    public static void RemoveFromHalls(Building b)
    {
        // Removes from every hall without checking the link, so the removal holds even if the
        // building's town link changed after it was added.
        foreach (Hall hall in halls)
        {
            hall.townBuildings.Remove(b);
        }
    }

    public static void AddBuilding(Building b)
    {
        // Storage buildings also go into their hall's storage list when GetHall finds a hall.
        if (b.BuildingType.isStorage && b.GetHall() != null)
        {
            b.GetHall().storageBuildings.Add(b);
            // Keeps the storage list ordered by entityType from highest to lowest, since s2 is
            // compared with s1; StorageBuildings hands out this list as is.
            b.GetHall().storageBuildings.Sort((s1, s2) => s2.entityType.CompareTo(s1.entityType));

        }

        // Adds the id or replaces the existing entry, so registering an id again keeps only the
        // latest building.
        if (!EntityIdToBuildingMap.ContainsKey(b.EntityId))
        {
            EntityIdToBuildingMap.Add(b.EntityId, b);
        }
        else
        {
            EntityIdToBuildingMap[b.EntityId] = b;
        }
        
        if (b is WoodenChurch)
        {
            Churches.Add(b);
        }
        
        AddToHall(b);
        gb.m_Buildings.Add(b);
    }

    public static void RemoveBuilding(Building b)
    {
        if (b.BuildingType.isStorage && b.GetHall()!=null)
        {
            b.GetHall().storageBuildings.Remove(b);
        }
        // The indexer adds the key if absent and leaves a null value, so the map keeps the id and
        // ById yields null for it.
        EntityIdToBuildingMap[b.EntityId] = null;
        if (b is WoodenChurch)
		{
            Churches.Remove(b);
        }
        RemoveFromHalls(b);
        gb.m_Buildings.Remove(b);
    }

    /// <summary>
    /// Linear search by EntityId; returns null if no hall has that id.
    /// </summary>
    public static Hall GetHallById(int id)
    {
        foreach (Hall hall in halls)
        {
            if (hall.EntityId == id)
                return hall;
        }
        return null;
    }

    public static bool CityLeft()
    {
        // True while at least one hall is registered.
        return halls.Count>0 ? true : false;
    }

	public static string GenerateCityName()
	{
		// Random.Range with int bounds excludes the upper bound, so the index spans every entry of
		// cityNames.
		string cityName = gb.cityNameList.cityNames[UnityEngine.Random.Range(0, gb.cityNameList.cityNames.Length)].cityName;
		
		foreach (Hall hall in halls)
		{
			// A name already used by a hall starts a fresh random pick through recursion, so the
			// returned name differs from every current hall's name.
			if (hall.cityName == cityName)
				return GenerateCityName();
		}

		return cityName;
    }
    
	/// <summary>
	/// Clears built types, the glow flags on every building type, the church list and the hall
	/// list; the id map, master building list and CurrentCity are not touched here.
	/// </summary>
	public static void Reset()
	{
		ResetBuiltBuildings();

		for (int w = 0; w < gb.buildingTypes.Length; w++)
		{
			gb.buildingTypes[w].glowedOnce = false;
		}

        Churches.Clear();
        halls.Clear();
	}
	public static void ResetBuiltBuildings()
	{
       builtBuildingTypes.Clear();
	}


    /// <summary>
    /// Called from Update about once a second; glowedOnce is only read here, so an eligible type is
    /// glowed again on every pass while that flag stays false.
    /// </summary>
    public static void CheckBuildingTypes()
    {
        for (int i = 0; i < gb.buildingTypes.Length; i++)
        {
            // Types whose template is hidden from the build menu are skipped before the unlock
            // check.
            if (!gb.buildingTypes[i].Template.showInBuildMenu)
                continue;
            
            if (!gb.buildingTypes[i].glowedOnce && gb.buildingTypes[i].isUnlocked())
            {
                BuildBuildingItem buildingObject = GUIManager.GetBuildingItemSlot(gb.buildingTypes[i]);
                // GetBuildingItemSlot can yield null, in which case nothing glows for that type.
                if (buildingObject != null)
                {
                    buildingObject.Glow();
                }
            }
        }
    }

    /// <summary>
    /// The Contains check keeps the list free of duplicates.
    /// </summary>
    public static void AddBuiltBuildingsType(BuildingType type)
    {
        if (!builtBuildingTypes.Contains(type))
            builtBuildingTypes.Add(type);
    }

    public static bool BuildingAlreadyBuilt(BuildingType type)
    {
        for (int i = 0; i < builtBuildingTypes.Count; i++)
        {
            if (builtBuildingTypes[i] == type)
                return true;
        }
        return false;
    }

	/// <summary>
	/// Matches by the type's entityType instead of by reference, so any BuildingType sharing that
	/// entity type counts.
	/// </summary>
	public static bool BuildingAlreadyBuilt(EntityType type)
	{
		for (int i = 0; i < builtBuildingTypes.Count; i++)
		{
			if (builtBuildingTypes[i].entityType == type)
				return true;
		}
		return false;
	}

	/// <summary>
	/// townId is matched literally, so the default 0 counts only buildings linked to id 0, unlike
	/// ByEntityType where 0 means every town; unfinished buildings count only when onlyFinished is
	/// false.
	/// </summary>
	public static int CountBuildingTypeInTown(EntityType type, int townId = 0, bool onlyFinished = true)
    {
		int cnt = 0;
		foreach (Building b in gb.m_Buildings)
		{
            if (onlyFinished && b.Unfinished)
            {
                continue;
            }
            if (b.linkedMainBuildingEntityId == townId && b.entityType == type)
			{
				cnt++;
			}
		}
		return cnt;
	}

    /// <summary>
    /// Searches only the church list and ignores unfinished churches; the entity type must still
    /// match.
    /// </summary>
    public static bool ChurchInTown(EntityType type, int townId = 0)
    {
        foreach (Building b in GameBuildings.Churches)
        {
            if (b.Unfinished)
                continue;
            if (b.linkedMainBuildingEntityId == townId && b.entityType == type)
            {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// True when at least one finished building of the type is linked to townId.
	/// </summary>
	public static bool PresentInTown(EntityType type, int townId = 0)
	{
        return CountBuildingTypeInTown(type, townId, true) >0 ? true : false;
	}

	public static BuildingType GetBuildingTypeByEntityType(EntityType entityType)
	{
		// Returns null before Awake has set gb, so early callers get no type instead of a null
		// dereference.
		if (gb == null)
		{
			return null;
		}
		for (int i = 0; i < gb.buildingTypes.Length; i++)
		{
            if (gb.buildingTypes[i].entityType == entityType)
                return gb.buildingTypes[i];
        }
        return null;
    }

    public static BuildingType[] GetAllBuildings()
    {
        return gb.buildingTypes;
    }

    /// <summary>
    /// Returns the first building of the type in WorldEventHandler's list order; no distance is
    /// measured.
    /// </summary>
    protected virtual Building OnMessage_GetNearestBuildingByEntityType(EntityType entityType)
    {
		foreach (Building b in WorldEventHandler.Buildings.Get())
		{
		    if (b.entityType == entityType)
		    {
		        return b;
		    }
		}
		return null;
    }

    protected virtual Building OnMessage_GetNearestBuildingWithWaitingArea(Vector3 currentPosition)
    {
        // A nearestDistance of 0 marks that nothing has been chosen yet, so the first building
        // with a waiting area is always accepted and later ones replace it only when strictly
        // closer.
        float nearestDistance = 0;
        Building nearestBuilding = null;

		foreach (Building b in WorldEventHandler.Buildings.Get())
		{
            float distance = Vector3.Distance(currentPosition, b.CachedTransform.position);
            // A zero waitingAreaSize means the building has no waiting area, and such a building
            // is never chosen.
            if (b.waitingAreaSize != Vector2.zero)
            {
                if (nearestDistance == 0 || distance < nearestDistance)
                {
                    nearestBuilding = b;
                    nearestDistance = distance;
                }
            }
		}
        return nearestBuilding;
    }


    /// <summary>
    /// Counts free positions of occupieType across buildings; a homeTownEntityId of -1 turns the
    /// town filter off.
    /// </summary>
    public int CountFreeOccupiePosition(OccupiedType occupieType, Vector3 fromPosition, bool onlyFinishedBuildings, int homeTownEntityId)
    {
        int cnt = 0;

        List<Building> buildings = WorldEventHandler.Buildings.Get();
        for (int b=0; b<buildings.Count; b++)
        {
            Building building = buildings[b];

            if (onlyFinishedBuildings && building.Unfinished)
				{
					continue;
            }
            if (homeTownEntityId != -1 && building.linkedMainBuildingEntityId != homeTownEntityId)
            {
                continue;
            }


            if (building.occupiePositions.Length > 0)
			{
				for (int i = 0; i < building.occupiePositions.Length; i++)
				{
                    if (occupieType == building.occupiePositions[i].type && !building.occupiePositions[i].Occupied)
                        cnt++;
				}
			}
        }
        return cnt;
    }

    /// <summary>
    /// With insidePositionsFirst or insidePositionsOnly, the first pass skips outside spots. The second pass scans every
    /// spot only if that pass found nothing and insidePositionsOnly is false.
    /// </summary>
    public OccupiePosition FindNearestOccupiePosition(OccupiedType occupieType, Vector3 fromPosition, bool insidePositionsFirst, bool insidePositionsOnly, bool onlyFinishedBuildings,int homeTownEntityId)
    {
	    // 0 doubles as the no-candidate marker; it is still 0 when the first pass finds nothing,
	    // so the second pass starts fresh.
	    float nearestDistance = 0;
        OccupiePosition nearestOccupiePosition = null;
		
        // Example: with insidePositionsFirst true and no free inside spot of the type passing the
        // filters, this pass finds nothing and the second pass picks the nearest free spot, inside
        // or outside.
        if (insidePositionsFirst || insidePositionsOnly)
		{
            List<Building> buildings = WorldEventHandler.Buildings.Get();
            for (int b = 0; b < buildings.Count; b++)
            {
                Building building = buildings[b];
				if (onlyFinishedBuildings && building.Unfinished)
				{
					continue;
				}
                if (homeTownEntityId != -1 && building.linkedMainBuildingEntityId != homeTownEntityId)
				{
					continue;
				}

                if (building.occupiePositions.Length > 0)
                {
                    for (int i = 0; i < building.occupiePositions.Length; i++)
                    {
                        // Outside spots are skipped in this pass when either flag is set.
                        if ((insidePositionsFirst || insidePositionsOnly) && !building.occupiePositions[i].isInside)
                            continue;


                        // Distance is taken before the type and occupancy check, so the transform
                        // of every inside spot is read.
                        float distance = Vector3.Distance(fromPosition,building.occupiePositions[i].PositionTransform.position);
                        if (occupieType == building.occupiePositions[i].type && !building.occupiePositions[i].Occupied)
                        {
							if (nearestDistance == 0 || distance < nearestDistance)
							{
                                nearestOccupiePosition = building.occupiePositions[i];
								nearestDistance = distance;
							}
						}
                    }
                }
            }
		}
        if (nearestOccupiePosition != null)
        {
            return nearestOccupiePosition;
        }
        else
        {
            // With insidePositionsOnly the method returns null here instead of falling back to
            // outside spots.
            if (!insidePositionsOnly)
            {
				for (int b = 0; b < WorldEventHandler.Buildings.Get().Count; b++)
				{
                    Building building = WorldEventHandler.Buildings.Get()[b];
					if (onlyFinishedBuildings && building.Unfinished)
					{
						continue;
					}
					if (homeTownEntityId != -1 && building.linkedMainBuildingEntityId != homeTownEntityId)
					{
						continue;
					}

					if (building.occupiePositions.Length > 0)
					{
						for (int i = 0; i < building.occupiePositions.Length; i++)
						{
                            // Spots without a PositionTransform are skipped in this pass before
                            // their distance is read.
                            if (building.occupiePositions[i].PositionTransform==null)
                            {
                                continue;
                            }
							float distance = Vector3.Distance(fromPosition, building.occupiePositions[i].PositionTransform.position);
							if (occupieType == building.occupiePositions[i].type && !building.occupiePositions[i].Occupied)
							{
								if (nearestDistance == 0 || distance < nearestDistance)
								{
									nearestOccupiePosition = building.occupiePositions[i];
									nearestDistance = distance;
								}
							}
						}
					}
				}
			}
        }
        return nearestOccupiePosition;
    }

    /// <summary>
    /// forEntityId 0 searches all objects; any other value limits the search to the object with
    /// that key. The result comes from the first object, in dictionary order, that is within radius
    /// and has a free spot, so no random choice is made here.
    /// </summary>
    public static OccupiePosition FindRandomObjOccupiePosition(OccupiedType occupieType, Vector3 fromPosition, float radius,int forEntityId)
    {
        foreach (KeyValuePair<int,GameEntity> kvp in GameObjects.Objects)
        {
            if (forEntityId != 0 && kvp.Key!= forEntityId)
            {
                continue;
            }
            if (GameUtils.VectorUtils.PointInRadius(fromPosition, radius, kvp.Value.CachedTransform.position) )
            {
                // The HasFreeOccupiePosition check ensures GetFreeOccupiePosition is only asked
                // when a spot of the type is free.
                if (kvp.Value.HasFreeOccupiePosition(occupieType))
                    return kvp.Value.GetFreeOccupiePosition(occupieType);
            }
        }
        return null;
    }

	/// <summary>
	/// Gathers every free spot of the type from objects and buildings within radius and picks one
	/// uniformly, so a source with more free spots is more likely to supply the result.
	/// </summary>
	public static OccupiePosition FindRandomPartyOccupiePosition(OccupiedType occupieType, Vector3 fromPosition, float radius,int forEntityId)
	{
		List<OccupiePosition> freeOccupies = new List<OccupiePosition>();

        foreach (KeyValuePair<int, GameEntity> kvp in GameObjects.Objects)
        {
            if (forEntityId != 0 && kvp.Key != forEntityId)
            {
                continue;
            }
            if (GameUtils.VectorUtils.PointInRadius(fromPosition, radius, kvp.Value.CachedTransform.position))
			{
				foreach (OccupiePosition op in kvp.Value.occupiePositions)
				{
					// Freedom here is judged by OccupiedWithEntity rather than the Occupied flag
					// used by the nearest and count searches.
					if (op.type == occupieType && !op.OccupiedWithEntity)
                    {
                        freeOccupies.Add(op);
                    }
				}
			}
		}
		
        foreach (Building building in Buildings)
		{
            // For buildings, forEntityId is compared with the town link rather than the building's
            // own id, so a non-zero value keeps the buildings of that town.
            if (forEntityId != 0 && building.linkedMainBuildingEntityId != forEntityId)
			{
				continue;
			}
            if (GameUtils.VectorUtils.PointInRadius(fromPosition, radius, building.CachedTransform.position))
			{
				foreach (OccupiePosition op in building.occupiePositions)
				{
					if (op.type != occupieType)
						continue;
                    if (!op.OccupiedWithEntity)
                    {
                        freeOccupies.Add(op);
                    }
				}
			}
		}
        if (freeOccupies.Count==0)
        {
            return null;
        }
        // The int overload of Random.Range excludes the upper bound, so every collected spot can
        // be chosen; null was already returned when none were found.
        return freeOccupies[Random.Range(0, freeOccupies.Count)];
	}

    public OccupiePosition FindRandomOccupiePosition(OccupiedType occupieType, Vector3 fromPosition, float radius, bool buildingFinished)
    {
        tmpBuildingList.Clear();

        List<Building> buildings = WorldEventHandler.Buildings.Get();
        for (int b = 0; b < buildings.Count; b++)
        {
            Building building = buildings[b];
            // Keeps buildings whose finished state matches buildingFinished: true skips unfinished
            // ones and false skips finished ones; burning buildings and gibbets are skipped in
            // both cases.
            if ((building.Unfinished == buildingFinished) || building.IsOnFire || building.entityType== EntityType.Gibbet)
            {
                continue;
            }
            if (GameUtils.VectorUtils.PointInRadius(fromPosition, radius, building.CachedTransform.position))
            {
                if (building.HasFreeOccupiePosition(occupieType))
                    tmpBuildingList.Add(building);
            }
        }
        if (tmpBuildingList.Count == 0)
            return null;


        // The building is chosen uniformly among candidates and then asked for one of its free
        // spots, so the number of spots per building does not weight the choice.
        Building randomBuilding = tmpBuildingList[UnityEngine.Random.Range(0, tmpBuildingList.Count)];

        return randomBuilding.GetFreeOccupiePosition(occupieType);
    }

    /// <summary>
    /// Only finished gibbets within radius that have an execution planned and a free Chilling spot
    /// qualify; one of them is chosen at random.
    /// </summary>
    public OccupiePosition FindRandomGibbetOccupiePosition(Vector3 fromPosition, float radius)
    {
        tmpBuildingList.Clear();

        List<Building> buildings = WorldEventHandler.Buildings.Get();
        for (int b = 0; b < buildings.Count; b++)
        {
            Building building = buildings[b];
            if (building.entityType != EntityType.Gibbet || building.Unfinished)
            {
                continue;
            }
            if (GameUtils.VectorUtils.PointInRadius(fromPosition, radius, building.CachedTransform.position))
            {
                // The cast depends on every building with entityType Gibbet being a Gibbet
                // instance.
                Gibbet gibbet = (Gibbet)building;
                if (gibbet.executionPlanned && gibbet.HasFreeOccupiePosition(OccupiedType.Chilling))
                    tmpBuildingList.Add(building);
            }
        }

        if (tmpBuildingList.Count == 0)
            return null;


        Building randomBuilding = tmpBuildingList[UnityEngine.Random.Range(0, tmpBuildingList.Count)];

        return randomBuilding.GetFreeOccupiePosition(OccupiedType.Chilling);
    }

    protected virtual Building OnMessage_GetBuildingWithEmployeeId(Human human)
    {
        // Searches only the human's home town, through the message that returns that town's
        // buildings, and returns the first building whose jobs hold the human's EntityId.
        foreach (Building b in WorldEventHandler.GetBuildingsByMainBuilding.Send(human.homeTownEntityId))
        {
            foreach (HumanJob job in b.jobs)
            {
                if (job.employeeId == human.EntityId)
                {
                    return b;
                }
            }
        }
        return null;
    }

    protected virtual Building OnMessage_GetBuildingByEntityId(int Id)
    {
		foreach (Building b in WorldEventHandler.Buildings.Get())
		{
            if (b.EntityId == Id)
                return b;
		}
        return null;
    }
    /// <summary>
    /// Includes the buildings linked to Id and also the building whose own EntityId is Id; the
    /// result is the shared scratch list.
    /// </summary>
    protected virtual List<Building> OnMessage_GetBuildingsByMainBuilding(int Id)
    {
        tmpBuildingList.Clear();

		foreach (Building building in WorldEventHandler.Buildings.Get())
		{
            if (building.linkedMainBuildingEntityId == Id || building.EntityId == Id)
            {
                tmpBuildingList.Add(building);
            }
		}
		return tmpBuildingList;
    }

    /// <summary>
    /// homeId 0 means any town; unfinished matches are passed over only when onlyFinished is true,
    /// and the first remaining match in list order is returned.
    /// </summary>
    public Building FirstByEntityType(EntityType entityType, int homeId = 0, bool onlyFinished=false)
    {
        for (int i = 0; i < WorldEventHandler.Buildings.Get().Count; i++)
        {
            if (homeId == 0 || WorldEventHandler.Buildings.Get()[i].linkedMainBuildingEntityId == homeId)
            {
                if (WorldEventHandler.Buildings.Get()[i].entityType == entityType)
                {
                    if (onlyFinished && WorldEventHandler.Buildings.Get()[i].Unfinished)
                        continue;
                    return WorldEventHandler.Buildings.Get()[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same filters as FirstByEntityType but collects every match into the shared scratch
    /// list.
    /// </summary>
    public List<Building> ByEntityType(EntityType entityType, int homeId = 0, bool onlyFinished = false)
    {
        tmpBuildingList.Clear();

        for (int i = 0; i < WorldEventHandler.Buildings.Get().Count; i++)
        {
            if (homeId == 0 || WorldEventHandler.Buildings.Get()[i].linkedMainBuildingEntityId == homeId)
            {
                if (WorldEventHandler.Buildings.Get()[i].entityType == entityType)
                {
                    if (onlyFinished && WorldEventHandler.Buildings.Get()[i].Unfinished)
                        continue;
                    tmpBuildingList.Add(WorldEventHandler.Buildings.Get()[i]);

                }
            }
        }
        return tmpBuildingList;
    }

    /// <summary>
    /// Reads the static Buildings list instead of WorldEventHandler's and keeps buildings whose
    /// type is any of entityTypes.
    /// </summary>
    public List<Building> ByEntityType(int homeId, bool onlyFinished = false, params EntityType[] entityTypes)
    {
        tmpBuildingList.Clear();


        for (int i = 0; i < Buildings.Count; i++)
        {
            // found starts true and is cleared on the first match, so a true value means the type
            // is not listed and the building is skipped; an empty entityTypes skips every
            // building.
            bool found = true;
            for (int t=0; t<entityTypes.Length; t++)
            {
                if (Buildings[i].entityType == entityTypes[t])
                {
                    found = false;
                    break;
                }
            }
            if (found)
                continue;
            
            

            if (homeId == 0 || Buildings[i].linkedMainBuildingEntityId == homeId)
                {
                if (onlyFinished && Buildings[i].Unfinished)
                    continue;
                tmpBuildingList.Add(Buildings[i]);

                }
            
        }

        return tmpBuildingList;
    }

    /// <summary>
    /// Returns cattle and pig farms in the town, or in every town when homeId is 0, whether
    /// finished or not.
    /// </summary>
    public List<Building> AnimalFarmsInTown(int homeId = 0)
    {
        tmpBuildingList.Clear();

        for (int i = 0; i < WorldEventHandler.Buildings.Get().Count; i++)
        {
            if (homeId == 0 || WorldEventHandler.Buildings.Get()[i].linkedMainBuildingEntityId == homeId)
            {
                if (WorldEventHandler.Buildings.Get()[i].entityType == EntityType.Cattlefarm || WorldEventHandler.Buildings.Get()[i].entityType == EntityType.Pigfarm)
                {
                    tmpBuildingList.Add(WorldEventHandler.Buildings.Get()[i]);
                }
            }
        }
        return tmpBuildingList;
    }

    /// <summary>
    /// Returns the hall's own storage list, kept sorted by AddBuilding, so changes to it alter the
    /// hall; an unknown homeId yields a new empty list.
    /// </summary>
    public List<Building> StorageBuildings(int homeId = 0)
    {
        for (int i = 0; i < halls.Count; i++)
        {
            if (halls[i].EntityId == homeId)
            {
                return halls[i].storageBuildings;
            }
        }
        return new List<Building>();
    }

    public List<Building> ByTownId(int townId = 0)
    {
        // Town 0 returns the master Buildings list itself, not a copy; other ids get the matching
        // buildings in the scratch list.
        if (townId == 0)
        {
            return Buildings;
        }
        tmpBuildingList.Clear();

        for (int i = 0; i < Buildings.Count; i++)
            {
            if (townId == 0  || Buildings[i].linkedMainBuildingEntityId == townId)
            {
                tmpBuildingList.Add(Buildings[i]);
            }

            
        }

        return tmpBuildingList;
    }

    /// <summary>
    /// Id 0 is treated as no building. Unknown ids leave building null through TryGetValue, and
    /// removed ids hold null in the map, so both return null.
    /// </summary>
    public static Building ById(int bId)
    {
        if (bId == 0)
        {
            return null;
        }

        Building building;
        EntityIdToBuildingMap.TryGetValue(bId, out building);

        return building;
    }

    /// <summary>
    /// Returns the first building whose inhabitants include the given human id, or null.
    /// </summary>
    public Building ByInhabitantId(int iId)
    {
        for (int i = 0; i < WorldEventHandler.Buildings.Get().Count; i++)
        {
            for (int h = 0; h < WorldEventHandler.Buildings.Get()[i].inhabitants.Length; h++)
            {
                if (WorldEventHandler.Buildings.Get()[i].inhabitants[h].humanId == iId)
                    return WorldEventHandler.Buildings.Get()[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Searches every hall regardless of town, with 0 as the no-candidate marker so the first hall
    /// is always taken.
    /// </summary>
    public Hall NearestHall(Vector3 currentPosition)
    {
        float nearestDistance = 0;
        Hall nearestHall = null;
        for (int i = 0; i < halls.Count; i++)
        {
            float distance = Vector3.Distance(currentPosition, halls[i].CachedTransform.position);
            if (nearestDistance == 0 || nearestDistance > distance)
            {
                nearestHall = halls[i];
                nearestDistance = distance;
            }
        }
        return nearestHall;
    }

	/// <summary>
	/// townId is matched literally, so 0 selects only buildings linked to id 0.
	/// </summary>
	public Building NearestBuilding(Vector3 currentPosition, int townId)
	{
		float nearestDistance = 0;
		Building nearestBuilding = null;
		for (int i = 0; i < WorldEventHandler.Buildings.Get().Count; i++)
		{
			if (WorldEventHandler.Buildings.Get()[i].linkedMainBuildingEntityId != townId)
			{
				continue;
			}
			float distance = Vector3.Distance(currentPosition, WorldEventHandler.Buildings.Get()[i].CachedTransform.position);
			if (nearestDistance == 0 || nearestDistance > distance)
			{
				nearestBuilding = WorldEventHandler.Buildings.Get()[i];
				nearestDistance = distance;
			}
		}
		return nearestBuilding;
	}

	public Building NearestBuildingOnFire(Vector3 currentPosition, int townId, float fireLevel=0)
	{
		float nearestDistance = 0;
		Building nearestBuilding = null;
		for (int i = 0; i < WorldEventHandler.Buildings.Get().Count; i++)
		{
			if (WorldEventHandler.Buildings.Get()[i].linkedMainBuildingEntityId != townId)
			{
				continue;
			}
            if (!WorldEventHandler.Buildings.Get()[i].IsOnFire)
            {
                continue;
            }
            // The threshold is inclusive: with fireLevel 0.5 a building at 0.5 qualifies and one
            // at 0.4 is skipped; the default 0 admits any burning building in the town.
            if (WorldEventHandler.Buildings.Get()[i].FireLevel < fireLevel)
            {
                continue;
            }
			float distance = Vector3.Distance(currentPosition, WorldEventHandler.Buildings.Get()[i].CachedTransform.position);
			if (nearestDistance == 0 || nearestDistance > distance)
			{
				nearestBuilding = WorldEventHandler.Buildings.Get()[i];
				nearestDistance = distance;
			}
		}
		return nearestBuilding;
	}
    

	/// <summary>
	/// Spawns a building from its template's pool at the given pose and sets its template index,
	/// town link and build progress before placing it on the map through a pooled CellObject2.
	/// </summary>
	public static Building SpawnBuilding(BuildingType type, int templateIdx, Vector3 position, Quaternion rotation, int buildProgress = 100, int townId = 0, bool halfResources = false)
	{
        // The template at templateIdx supplies both the pool name and the prefab, so templateIdx
        // must be a valid index into type.templates.
        Transform t = PoolManager.Pools[type.templates[templateIdx].PrefabPoolName].
            Spawn(type.templates[templateIdx].Prefab, position, rotation);
        //Create Building
        Building building = (Building)t.GetComponent(typeof(Building));
        building.templateIndex = templateIdx;
        
       
        
        t.rotation = rotation;
        building.linkedMainBuildingEntityId = townId;
        building.BuildProgress = buildProgress;
		// Adds half of each build resource to buildUpResources, creating missing keys at 0 first;
		// Mathf.Round rounds halves to the even number, so an Amount of 10 adds 5 and an Amount of
		// 5 adds 2.
		if (halfResources)
		{
			for (int i = 0; i < building.BuildingType.buildResources.Length; i++)
			{
				if (!building.buildUpResources.ContainsKey(building.BuildingType.buildResources[i].ResourceType.entityType))
				{
					building.buildUpResources.Add(building.BuildingType.buildResources[i].ResourceType.entityType, 0);
				}
				building.buildUpResources[building.BuildingType.buildResources[i].ResourceType.entityType] += Mathf.Round(building.BuildingType.buildResources[i].Amount / 2f);
			}
		}

        // Claims a CellObject2 from the list pool, initializes it with the type, template index,
        // pose and the biome ProceduralMap reports at the position, and Place then hands it the
        // building.
        CellObject2 cellObject = ObjectPool.ListObjectPool<CellObject2>.Claim().Initialize(type, 1, templateIdx, position, rotation, ProceduralMap.Instance.GetBiomByPoint(position), true, false);
        cellObject.Place(building);
        return building;
    }



    /// <summary>
    /// Clears glowedOnce on every building type when the application quits, as Reset does.
    /// </summary>
    private void OnApplicationQuit()
    {
        for (int i = 0; i < gb.buildingTypes.Length; i++)
        {
            gb.buildingTypes[i].glowedOnce = false;
        }
    }
}
