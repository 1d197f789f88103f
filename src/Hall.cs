/*
 * Runs one town around its hall building. It keeps the town's territory polygon (BorderPoints):
 * OnPlaced creates it, ExpandTerritory grows it, and other members test points against it.
 * RefreshResourceAmountInCity scans the town's buildings and ground resources into resourceAmounts
 * and storageAmounts. GetResourceAmount, GetStorageResourceAmount and TakeAmountFromCityStorage
 * read those caches, so they are only current after a refresh. Other methods take resources and
 * livestock from the town, spawn bandit camps, aggressive animals and visitors near the hall, and
 * post throttled laborer and builder warnings from Update. OnPlaced registers the hall in
 * GameBuildings.halls and starts the clock; OnDespawned undoes both and resets the event timers.
 */
using System;
using System.Collections.Generic;
using GameUtils;
using PathologicalGames;
using UnityEngine;
using System.Linq;
using I2.Loc;

public class Hall : Building {
  public Transform traderPosition;
  /// <summary>
  /// Production cap per resource type. GetMaxProductionAmount creates any missing entry with a
  /// default of 1000, and OnPlaced fills it for every resource type when it is empty.
  /// </summary>
  public Dictionary<EntityType, int> maxProduction = new Dictionary<EntityType, int>();
  public List<Building> townBuildings = new List<Building>();
  public List<GameSendResource> sendResources = new List<GameSendResource>();
  public List<Building> storageBuildings = new List<Building>();
  public string cityName;
  /// <summary>
  /// Number of live bandit camps tied to this hall. SpawnBanditCamp increments it,
  /// BanditCampDestroyed decrements it, and CheckBanditCampSpawn stops once it reaches an event's
  /// maxCamps.
  /// </summary>
  public int banditCampsNearby = 0;
  /// <summary>
  /// lastBanditCampEvent plus banditCampCooldown is the in-game time before which
  /// CheckBanditCampSpawn does nothing.
  /// </summary>
  public float lastBanditCampEvent = 0f;
  public float banditCampCooldown = 0f;
  /// <summary>
  /// Same cooldown pair as the bandit fields, read by CheckAnimalSpawn.
  /// </summary>
  public float lastAnimalEvent = 0f;
  public float animalCooldown = 0f;
  public float lastGunslingerSpawned;
  /// <summary>
  /// Index into GameManager.Instance.territorySizes and territoryPrices. A new hall starts at 0.
  /// </summary>
  public int territorySizeIdx;
  public bool armResidents;
  float crime;
  public Transform hourClockHand;
  public Transform minuteClockHand;
  /// <summary>
  /// Degrees per clock unit: 12 hours at 30 degrees each and 60 minutes at 6 degrees each both make
  /// a full turn.
  /// </summary>
  float hoursToDegrees = 30f;
  float minutesToDegrees = 6f;
  public Transform wagonSpawn;
  /// <summary>
  /// Cached total of each resource the town holds in producers, storage buildings, the hall and on
  /// the ground. RefreshResourceAmountInCity rebuilds it.
  /// </summary>
  public Dictionary<EntityType, float> resourceAmounts = new Dictionary<EntityType, float>(new EntityTypeComparer());

  /// <summary>
  /// The setter clamps to 0..1, so 1.3 is stored as 1 and -0.2 as 0. It adds a crime warning
  /// whenever the clamped value is 0.7 or more, on every such set.
  /// </summary>
  public float Crime {
    get { return crime; }
    set {
      crime = value;
      if(crime < 0) { crime = 0f; }
      if(crime > 1f) { crime = 1f; }
      if(crime >= 0.7f) {
        WarningItemManager.AddCrimeWarning(GetHall());
      }
    }
  }

  /// <summary>
  /// Sum of the salaries of hired humans whose home town is this hall, returned as a negative
  /// number. For example, salaries of 10 and 15 give -25, and no hired humans give 0.
  /// </summary>
  public int PersonalSalary {
    get {
      int total = 0;
      for(int i = 0; i < WorldEventHandler.Instance.Humans.Get().Count; i++) {
        Human human = WorldEventHandler.Instance.Humans.Get()[i];
        if(human.homeTownEntityId != this.EntityId) { continue; }
        if(!human.hired) { continue; }
        total -= human.Salary;
      }
      return total;
    }
  }

  /// <summary>
  /// Totals held only in storage-type buildings and the hall. RefreshResourceAmountInCity rebuilds
  /// it, and GetStorageResourceAmount reads it.
  /// </summary>
  private Dictionary<EntityType, float> storageAmounts = new Dictionary<EntityType, float>(new EntityTypeComparer());
  /// <summary>
  /// Static scratch list shared by all halls for TakeAmountFromCityGround. It is cleared at the
  /// start of each call.
  /// </summary>
  private static List<GroundResource> ressesToRemove = new List<GroundResource>();

  /// <summary>
  /// Per-population counter that CheckUpgradeHumans resets and reuses on each call.
  /// </summary>
  Dictionary<PopulationType, int> upgradePop = new Dictionary<PopulationType, int>();
  Vector3 rotH;
  Vector3 rotM;

  protected override void Awake() {
    base.Awake();
  }

  float lastTime;
  void Update() {
    if(!GameManager.GameStarted) { return; }
    // Checks run at most once per 300 seconds of Time.time. Because lastTime starts at 0, the
    // first check happens once Time.time reaches 300.
    if(Time.time < lastTime + 300f) { return; }
    lastTime = Time.time;

    //laborer
    if(!GameMessages.OnCooldown("laborerRatio" + this.EntityId.ToString())) {
      // Triggers when there are no unassigned laborers or the transports-per-laborer ratio exceeds
      // the message threshold. The player message obeys the settings toggle, but the job warning
      // depends only on the laborer count. The cooldown key includes EntityId, so each town is
      // throttled separately for 600 seconds.
      if(GameCreatures.CountUnassignedLaborersByTownId(EntityId) <= 0 || GetTransportsPerLaborer() > GameManager.Instance.laborerNeededMessageRatio) {
        if(PlayerPrefs.GetInt("settings.message_types.laborer_needed", 1) == 1) {
          GameMessages.AddMessage(string.Format(ScriptLocalization.Get("human/messages/laborer_ratio"), this.GetHall().cityName), this, "icon_laborer_sm");
        }
        if(GameCreatures.CountUnassignedLaborersByTownId(EntityId) <= 0) {
          WarningItemManager.AddJobWarning(this.GetHall(), EntityType.Laborer, "icon_laborer_sm", ScriptLocalization.Get("human/messages/laborer_ratio"));
        }
        GameMessages.SetCooldown("laborerRatio" + this.EntityId.ToString(), 600f);
      }
    }

    //builder
    if(!GameMessages.OnCooldown("buildersRatio" + this.EntityId.ToString())) {
      // Only a town with no builders triggers this. The message and the warning share one
      // 600-second cooldown per town.
      if(GameCreatures.CountHumanTypeByTownId(EntityType.Builder, EntityId, true) <= 0) {
        GameMessages.AddMessage(string.Format(ScriptLocalization.Get("human/messages/builder_ratio"), this.GetHall().cityName), this, "icon_builder_sm");
        GameMessages.SetCooldown("buildersRatio" + this.EntityId.ToString(), 600f);
        WarningItemManager.AddJobWarning(this.GetHall(), EntityType.Builder, "icon_builder_sm", ScriptLocalization.Get("human/messages/builder_ratio"));
      }
    }
  }

  /// <summary>
  /// A read of an unseen type also writes to maxProduction, inserting the default cap of 1000.
  /// </summary>
  public int GetMaxProductionAmount(EntityType type) {
    if(!maxProduction.ContainsKey(type)) {
      maxProduction.Add(type, 1000);
    }

    return maxProduction[type];
  }

  public void SetMaxProductionAmount(EntityType type, int amount) {
    this.maxProduction[type] = amount;
  }

  public bool CanExpandTerritory() {
    if(borderTool.SpaceToExpand(this.BorderPoints, this.EntityId)) {
      return true;
    }
    return false;
  }

  /// <summary>
  /// The index is raised first, so the border is regenerated at the new size and the price charged
  /// is the one for the new index; going from size 0 to 1 charges territoryPrices[1]. Precondition:
  /// the raised index must be valid in both territorySizes and territoryPrices.
  /// </summary>
  public void ExpandTerritory() {
    this.territorySizeIdx++;
    this.RefreshBorder();
    GameManager.Money -= GameManager.Instance.territoryPrices[this.territorySizeIdx];
    GameParties.PlayerTerritoryIncreased();
  }

  /// <summary>
  /// The polygon test uses only the X and Z coordinates, so height is ignored.
  /// </summary>
  public bool PointInTerritory(Vector3 point) {
    return GameUtils.PolygonUtils.IsPointInPolygon(point.ToVector2_XZ(), BorderPoints);
  }

  /// <summary>
  /// Counts this town's hired, living, non-despawned humans of the given population whose job is
  /// Laborer.
  /// </summary>
  public int GetLaborersAmount(PopulationType pop) {
    int total = 0;
    for(int i = 0; i < GameCreatures.Humans.Count; i++) {
      if(GameCreatures.Humans[i].homeTownEntityId != this.EntityId) { continue; }
      if(GameCreatures.Humans[i].PopulationType != pop) { continue; }
      if(GameCreatures.Humans[i].Job != JobType.Laborer) { continue; }
      if(GameCreatures.Humans[i].IsDead || !GameCreatures.Humans[i].hired || GameCreatures.Humans[i].IsDespawned) {
        continue;
      }
      total++;
    }
    return total;
  }

  /// <summary>
  /// Counts this town's hired, living, non-despawned homeless humans of one population type. The
  /// overload below counts them across all population types.
  /// </summary>
  public int GetHomelessAmount(PopulationType pop) {
    int total = 0;
    for(int i = 0; i < WorldEventHandler.Humans.Get().Count; i++) {
      if(WorldEventHandler.Humans.Get()[i].homeTownEntityId != this.EntityId) { continue; }
      if(WorldEventHandler.Humans.Get()[i].PopulationType != pop) { continue; }
      if(WorldEventHandler.Humans.Get()[i].IsDead || !WorldEventHandler.Humans.Get()[i].hired || WorldEventHandler.Humans.Get()[i].IsDespawned) {
        continue;
      }
      if(WorldEventHandler.Humans.Get()[i].IsHomeless) {
        total++;
      }
    }
    return total;
  }

  public int GetHomelessAmount() {
    int total = 0;
    for(int i = 0; i < WorldEventHandler.Humans.Get().Count; i++) {
      if(WorldEventHandler.Humans.Get()[i].homeTownEntityId != this.EntityId) { continue; }
      if(!WorldEventHandler.Humans.Get()[i].hired || WorldEventHandler.Humans.Get()[i].IsDead || WorldEventHandler.Humans.Get()[i].IsDespawned) {
        continue;
      }
      if(WorldEventHandler.Humans.Get()[i].IsHomeless) {
        total++;
      }
    }
    return total;
  }

  /// <summary>
  /// Lets at most five humans per population type count as upgradeable in one call. Every known
  /// population's counter is reset to 0 and incremented for each human that CanUpgrade. Once a
  /// type's counter exceeds 4, every later human of that type, upgradeable or not, is told to
  /// WaitForUpgrade.
  /// </summary>
  public void CheckUpgradeHumans() {
    foreach(Population p in GameCreatures.gc.populations) {
      if(!upgradePop.ContainsKey(p.type)) {
        upgradePop.Add(p.type, 0);
      }

      upgradePop[p.type] = 0;
    }

    for(int i = 0; i < WorldEventHandler.Humans.Get().Count; i++) {
      if(WorldEventHandler.Humans.Get()[i].homeTownEntityId != this.EntityId) { continue; }
      if(upgradePop[WorldEventHandler.Humans.Get()[i].PopulationType] > 4) {
        WorldEventHandler.Humans.Get()[i].WaitForUpgrade();
      }
      else if(WorldEventHandler.Humans.Get()[i].CanUpgrade) {
        upgradePop[WorldEventHandler.Humans.Get()[i].PopulationType]++;
      }
    }
  }

  /// <summary>
  /// Takes a flat 5 when Money is 1000 or less. Above that it takes Money / 100 times
  /// maxMoneyRobberyPercentage, so 5000 money with a percentage of 2 takes 100. The amount moves
  /// from GameManager.Money into the human's cash.
  /// </summary>
  public int StealMoney(Human human) {
    int amount = 5;
    if(GameManager.Money > 1000) {
      amount = (int)(GameManager.Money / 100 * GameManager.Instance.maxMoneyRobberyPercentage);
    }
    GameManager.Money -= amount;
    human.cash += amount;
    return amount;
  }

  /// <summary>
  /// Compares against the spawn threshold, which is separate from the message threshold that Update
  /// uses.
  /// </summary>
  public bool LaborersWanted() {
    return GetTransportsPerLaborer() > GameManager.Instance.laborerNeededSpawnRatio;
  }

  /// <summary>
  /// Truncated integer ratio of this town's transports to its laborers. With no laborers the
  /// divisor becomes 1, so 7 transports and 0 laborers give 7, and 7 transports and 2 laborers give
  /// 3.
  /// </summary>
  public int GetTransportsPerLaborer() {
    float gAmount = GameTransports.CountTownTransports(EntityId);
    float cAmount = GameCreatures.CountHumanTypeByTownId(EntityType.Laborer, EntityId, true);
    int ratio = (int)(gAmount / (cAmount == 0 ? 1 : cAmount));
    return ratio;
  }

  /// <summary>
  /// OnPlaced invokes this every 0.1 s. It keeps each hand's x and y Euler angles and sets z from
  /// the weather system's time minus a fixed offset; hour 3 gives 90 - 24.82 = 65.18 degrees.
  /// </summary>
  private void UpdateClock() {
    rotH = hourClockHand.eulerAngles;
    rotH.z = WorldEventHandler.WeatherSystem.Get().Hour * hoursToDegrees - 24.82f;
    hourClockHand.rotation = Quaternion.Euler(rotH);

    rotM = minuteClockHand.eulerAngles;
    rotM.z = WorldEventHandler.WeatherSystem.Get().Minute * minutesToDegrees - 89.95f;
    minuteClockHand.rotation = Quaternion.Euler(rotM);
  }

  /// <summary>
  /// Regenerates the polygon from the hall's position at the size for territorySizeIdx, keeping the
  /// border tool's current color. It resets currentPosition to zero first and then flags the map to
  /// redraw borders.
  /// </summary>
  public void RefreshBorder() {
    borderTool.currentPosition = Vector3.zero;
    BorderPoints = borderTool.GenerateBorder(CachedTransform.position, GameManager.Instance.territorySizes[territorySizeIdx], EntityId, borderTool.color);
    MapController.RefreshBorder = true;
  }

  /// <summary>
  /// Returns the XZ distance from the hall to the first border point that BorderTool does not mark
  /// as an edge. Returns 0 when every point is an edge or the polygon is empty.
  /// </summary>
  public float GetBorderDistance() {
    foreach(Vector2 point in this.BorderPoints) {
      BorderPoint p = BorderTool.GetPoint(point.x, point.y);
      if(!p.isEdge) {
        return Vector2.Distance(point, this.CachedTransform.position.ToVector2_XZ());
      }
    }
    return 0f;
  }

  public override void OnPlaced() {

    // Seeds a cap of 1000 for every resource type only when no caps exist, so any caps already
    // present are kept.
    if(maxProduction.Count == 0) {
      maxProduction.Clear();
      foreach(ResourceType type in GameResources.GetAllTypes()) {
        maxProduction.Add(type.entityType, 1000);
      }
    }

    // A new hall gets a generated name, the smallest territory and a free color. A loaded hall
    // redraws its saved BorderPoints instead.
    if(!loaded) {
      cityName = GameBuildings.GenerateCityName();
      BorderPoints = borderTool.GenerateBorder(CachedTransform.position, GameManager.Instance.territorySizes[0], EntityId, GameManager.GetFreeTerritoryColor());
      territorySizeIdx = 0;
    }
    else {
      BorderPoints = borderTool.Draw(BorderPoints, EntityId, GameManager.GetFreeTerritoryColor());
    }

    // The hall counts as its own main building.
    linkedMainBuildingEntityId = EntityId;

    GameBuildings.halls.Add(this);

    priority = 4;

    // Crime is reset only for a new hall; a loaded hall keeps its value.
    if(!loaded) {
      Crime = 0f;
    }

    // Claims every ground resource whose position lies inside the polygon, overwriting any earlier
    // town id, and moves that resource's transports to this town as well.
    for(int i = 0; i < GroundResources.ResourcesList.Count; i++) {
      if(PointInTerritory(GroundResources.ResourcesList[i].groundPosition)) {
        GroundResources.ResourcesList[i].townId = EntityId;

        List<GameTransport> transports = GameTransports.GetTransportsByGroundId(GroundResources.ResourcesList[i].groundId);
        foreach(GameTransport t in transports) {
          t.TownId = EntityId;
        }
      }
    }

    base.OnPlaced();
    InvokeRepeating("UpdateClock", 0f, 0.1f);
  }

  public void RefreshResourceAmountInCity() {
    // Both caches are zeroed for every known resource type before summing, so totals never carry
    // over between calls.
    foreach(ResourceType type in GameResources.GetAllTypes()) {
      if(!resourceAmounts.ContainsKey(type.entityType)) {
        resourceAmounts.Add(type.entityType, 0f);
      }

      resourceAmounts[type.entityType] = 0f;
    }

    foreach(ResourceType type in GameResources.GetAllTypes()) {
      if(!storageAmounts.ContainsKey(type.entityType)) {
        storageAmounts.Add(type.entityType, 0f);
      }

      storageAmounts[type.entityType] = 0f;
    }

    List<Building> townBuilings = GameBuildings.gb.ByTownId(EntityId);
    for(int i = 0; i < townBuilings.Count; i++) {
      if(!townBuilings[i].StorageAccessible) { continue; }
      // Residential buildings count only while unfinished; food shops and general stores never
      // count.
      if(townBuilings[i].BuildingType.isResidentialBuilding && !townBuilings[i].Unfinished) { continue; }
      if(townBuilings[i].entityType == EntityType.FoodShop || townBuilings[i].entityType == EntityType.GeneralStore) { continue; }
      for(int j = 0; j < townBuilings[i].storage.Count; j++) {
        //in upgrade
        if(townBuilings[i].IsInUpgrade) {
          // While a building is being upgraded, storage in ForBuildUp slots is left out of both
          // totals.
          if(townBuilings[i].slotPositions.IsIndex(townBuilings[i].storage[j].PositionIndex)) {
            if(townBuilings[i].slotPositions[townBuilings[i].storage[j].PositionIndex].slotType == SlotType.ForBuildUp) {
              continue;
            }
          }
        }

        //storage
        if(townBuilings[i].BuildingType.isStorage || townBuilings[i].entityType == EntityType.Hall) {
          if(!storageAmounts.ContainsKey(townBuilings[i].storage[j].ResourceType.entityType)) {
            storageAmounts.Add(townBuilings[i].storage[j].ResourceType.entityType, 0f);
          }

          storageAmounts[townBuilings[i].storage[j].ResourceType.entityType] += townBuilings[i].storage[j].Amount;
        }

        // For resourceAmounts, a building adds only the resources it produces, unless it is a
        // storage building or the hall. A producer holding an input it does not make adds nothing
        // for that input.
        if(!townBuilings[i].BuildingType.IsProducing(townBuilings[i].storage[j].ResourceType.entityType) && !townBuilings[i].BuildingType.isStorage && !(townBuilings[i] is Hall)) {
          //auﬂer hall nicht weiter machen
          continue;
        }

        if(!resourceAmounts.ContainsKey(townBuilings[i].storage[j].ResourceType.entityType)) {
          resourceAmounts.Add(townBuilings[i].storage[j].ResourceType.entityType, 0f);
        }

        resourceAmounts[townBuilings[i].storage[j].ResourceType.entityType] += townBuilings[i].storage[j].Amount;
      }
    }

    foreach(ResourceType type in GameResources.GetAllTypes()) {
      // Ground amounts are added only for types with showInPicker set.
      if(!type.showInPicker) {
        //noch nicht im spiel gewesen
        continue;
      }
      if(!resourceAmounts.ContainsKey(type.entityType)) {
        resourceAmounts.Add(type.entityType, 0f);
      }

      resourceAmounts[type.entityType] += GroundResources.GetAmountByTown(type.entityType, EntityId);
    }
  }

  /// <summary>
  /// Reads the cache filled by RefreshResourceAmountInCity, rounded to the nearest integer. Returns
  /// 0 for a type never seen.
  /// </summary>
  public int GetStorageResourceAmount(EntityType type) {
    if(!storageAmounts.ContainsKey(type)) {
      return 0;
    }

    return Mathf.RoundToInt(storageAmounts[type]);
  }

  public int GetResourceAmount(EntityType type) {
    if(!resourceAmounts.ContainsKey(type)) { //kein ressourcenWert in der stadt
      return 0;
    }
    return Mathf.RoundToInt(resourceAmounts[type]);
  }

  /// <summary>
  /// Events are tried from the latest firstApearsAfter downward, so only the newest event already
  /// unlocked for this hall's age (in-game time since buildAtTime) is used. If the camp count meets
  /// that event's maxCamps, nothing spawns. Otherwise one camp of minBuildings..maxBuildings tents
  /// is attempted, and the cooldown is set only if placement succeeds, so a failed attempt is
  /// retried on the next call.
  /// </summary>
  public void CheckBanditCampSpawn() {
    if(lastBanditCampEvent + banditCampCooldown > GameManager.InGameTimeGone) {
      return;
    }

    BanditCampEvent[] items = GameManager.Instance.banditCampEvents;
    BanditCampEvent[] bEvents = items.OrderByDescending(x => x.firstApearsAfter).ToArray();
    foreach(BanditCampEvent bEvent in bEvents) {
      if(bEvent.firstApearsAfter > GameManager.InGameTimeGone - buildAtTime) {
        continue;
      }
      if(banditCampsNearby >= bEvent.maxCamps) {
        return;
      }
      if(SpawnBanditCamp(UnityEngine.Random.Range(bEvent.minBuildings, bEvent.maxBuildings + 1), GetIndexOfCampEvent(bEvent))) {
        banditCampCooldown = bEvent.cooldown;
        lastBanditCampEvent = GameManager.InGameTimeGone;
      }
      break;
      //only one bandit camp per check
    }
    return;
  }

  /// <summary>
  /// Looks up the event's index in the unsorted array by reference, because the sorted copy in
  /// CheckBanditCampSpawn has different indices. Falls back to 0 if the event is not found.
  /// </summary>
  private int GetIndexOfCampEvent(BanditCampEvent bEvent) {
    for(int i = 0; i < GameManager.Instance.banditCampEvents.Length; i++) {
      if(GameManager.Instance.banditCampEvents[i] == bEvent) {
        return i;
      }
    }
    return 0;
  }

  /// <summary>
  /// Never takes the town's ground stock below minAmountInCity: with 30 on the ground, a minimum of
  /// 10 and a request of 25, only 20 is sought. Each matching ground resource yields at most its
  /// number of unoccupied transports. Amounts are collected in ressesToRemove first and removed
  /// afterwards, truncated to int. The amount returned can be less than requested.
  /// </summary>
  public float TakeAmountFromCityGround(float amount, float minAmountInCity, ResourceType resType) {
    float ressAmount = amount;
    float cityCount = GroundResources.GetAmountByTown(resType.entityType, EntityId);
    if(cityCount <= minAmountInCity) {
      return 0f;
    }

    if(cityCount - amount < minAmountInCity) {
      ressAmount = cityCount - minAmountInCity;
    }

    float count = 0f;

    ressesToRemove.Clear();
    for(int i = 0; i < GroundResources.ResourcesList.Count; i++) {
      if(GroundResources.ResourcesList[i].ResourceType.entityType == resType.entityType && GroundResources.ResourcesList[i].townId == this.EntityId) {
        int unOccupied = GameTransports.GetUnOccupiedTransportsByGroundId(GroundResources.ResourcesList[i].groundId);
        if(unOccupied <= 0) {
          continue;
        }
        if(unOccupied >= ressAmount) {
          GroundResource r = new GroundResource(resType.entityType);
          r.groundId = GroundResources.ResourcesList[i].groundId;
          r.Amount = ressAmount;
          ressesToRemove.Add(r);
          count += ressAmount;
          break;
        }
        else {
          GroundResource r = new GroundResource(resType.entityType);
          r.groundId = GroundResources.ResourcesList[i].groundId;
          r.Amount = unOccupied;
          ressesToRemove.Add(r);
          count += unOccupied;
          ressAmount -= unOccupied;
        }
      }
    }

    foreach(GroundResource r in ressesToRemove) {
      GroundResources.Instance.TakeResource(r.groundId, (int)r.Amount);
      GameTransports.RemoveTransportsByGroundId(r.groundId, (int)r.Amount);
    }

    return count;
  }

  /// <summary>
  /// Sells horses stable by stable until amount is reached. When SellRandomHorse fails, that stable
  /// is left and the next one is tried. Returns how many horses were taken, possibly fewer than
  /// amount.
  /// </summary>
  public int TakeHorseFromCityStables(int amount) {
    int count = 0;

    List<Building> stables = GameBuildings.gb.ByEntityType(EntityType.Stable, EntityId);
    for(int i = 0; i < stables.Count; i++) {
      if(!(stables[i] is Stable)) {
        continue;
      }
      for(int j = 0; j < amount; j++) {
        if(count >= amount) { return count; }

        if(((Stable)stables[i]).SellRandomHorse()) {
          count++;
        }
        else {
          break;
        }
      }
      if(count >= amount) { return count; }
    }

    return count;
  }

  /// <summary>
  /// Same pattern as TakeHorseFromCityStables, despawning animals from pig farms.
  /// </summary>
  public int TakePigsFromCity(int amount) {
    int count = 0;

    List<Building> stables = GameBuildings.gb.ByEntityType(EntityType.Pigfarm, EntityId);
    for(int i = 0; i < stables.Count; i++) {
      if(!(stables[i] is Pigfarm)) {
        continue;
      }
      for(int j = 0; j < amount; j++) {
        if(count >= amount) { return count; }

        if(((Pigfarm)stables[i]).RandomDespawnAnimal()) {
          count++;
        }
        else {
          break;
        }
      }
      if(count >= amount) { return count; }
    }

    return count;
  }

  /// <summary>
  /// Same pattern, despawning animals from sheep farms.
  /// </summary>
  public int TakeSheepFromCity(int amount) {
    int count = 0;

    List<Building> stables = GameBuildings.gb.ByEntityType(EntityType.Sheepfarm, EntityId);
    for(int i = 0; i < stables.Count; i++) {
      if(!(stables[i] is Sheepfarm)) {
        continue;
      }
      for(int j = 0; j < amount; j++) {
        if(count >= amount) { return count; }

        if(((Sheepfarm)stables[i]).RandomDespawnAnimal()) {
          count++;
        }
        else {
          break;
        }
      }
      if(count >= amount) { return count; }
    }

    return count;
  }

  /// <summary>
  /// Same pattern, despawning animals from cattle farms.
  /// </summary>
  public int TakeCattleFromCity(int amount) {
    int count = 0;

    List<Building> stables = GameBuildings.gb.ByEntityType(EntityType.Cattlefarm, EntityId);
    for(int i = 0; i < stables.Count; i++) {
      if(!(stables[i] is Cattlefarm)) {
        continue;
      }
      for(int j = 0; j < amount; j++) {
        if(count >= amount) { return count; }

        if(((Cattlefarm)stables[i]).RandomDespawnAnimal()) {
          count++;
        }
        else {
          break;
        }
      }
      if(count >= amount) { return count; }
    }

    return count;
  }

  /// <summary>
  /// Takes from storage first, then from the ground for the remainder, and each source applies
  /// minAmountInCity on its own. Asking for 50 when storage yields 30 requests 20 from the ground.
  /// </summary>
  public float TakeAmountFromCity(float amount, float minAmountInCity, ResourceType resType) {
    float ret = TakeAmountFromCityStorage(amount, minAmountInCity, resType);
    if(ret == amount) { return ret; } //we are done

    ret += TakeAmountFromCityGround(amount - ret, minAmountInCity, resType);

    return ret;
  }

  /// <summary>
  /// Caps the request so the cached storage total stays at or above minAmountInCity, so the result
  /// depends on a recent RefreshResourceAmountInCity. Unfinished buildings are skipped unless they
  /// are being upgraded.
  /// </summary>
  public float TakeAmountFromCityStorage(float amount, float minAmountInCity, ResourceType resType) {
    float ressAmount = amount;
    float cityCount = GetStorageResourceAmount(resType.entityType);
    if(cityCount <= minAmountInCity) {
      return 0f;
    }

    if(cityCount - amount < minAmountInCity) {
      ressAmount = cityCount - minAmountInCity;
    }

    float count = 0f;

    //take amount from hall first.
    List<Building> townBuilings = GameBuildings.gb.ByEntityType(EntityId, false, EntityType.Hall, EntityType.Storage, EntityType.StorageBig, EntityType.Silo);
    for(int i = 0; i < townBuilings.Count; i++) {
      if(townBuilings[i].Unfinished && !townBuilings[i].IsInUpgrade) {
        continue;
      }

      float take = townBuilings[i].ResourceAmountIsAvailable(resType.entityType, resType.defaultSlotType, false);

      // When a building reports nothing available, each unoccupied outgoing transport for the
      // resource counts as one unit and is removed, up to the still-needed amount. That count is
      // then taken from the building.
      if(take <= 0) {
        List<GameTransport> transports = GameTransports.GetTransportsByFromEntityId(resType.entityType, townBuilings[i].EntityId, 0);
        foreach(var transport in transports) {
          if(take >= ressAmount) { break; }
          if(!transport.Occupied) {
            take += 1f;
            GameTransports.RemoveTransportById(transport.TransportId);
          }
        }
      }

      if(take <= 0) { continue; } //nothing here

      if(take >= ressAmount) {
        count += ressAmount;
        townBuilings[i].TakeResource(resType.entityType, ressAmount, resType.defaultSlotType);
        ressAmount = 0;
        break;
      }
      else {
        count += take;
        townBuilings[i].TakeResource(resType.entityType, take, resType.defaultSlotType);
        ressAmount -= take;
      }
    }

    return count;
  }

  /// <summary>
  /// Does nothing unless aggressive animals are enabled and the cooldown has passed. Unlocked
  /// events are tried from the latest firstApearsAfter downward, and each rolls 0..100, which must
  /// not exceed percentChance; 25 passes on 26 of the 101 outcomes. The first event that passes
  /// spawns and sets the cooldown, and a failed roll falls through to the next older event.
  /// </summary>
  public void CheckAnimalSpawn() {
    if(!GameManager.Instance.AgressiveAnimals) { return; }
    if(lastAnimalEvent + animalCooldown > GameManager.InGameTimeGone) {
      return;
    }

    AnimalEvent[] items = GameManager.Instance.animalEvents;
    AnimalEvent[] aEvents = items.OrderByDescending(x => x.firstApearsAfter).ToArray();
    foreach(AnimalEvent aEvent in aEvents) {
      if(aEvent.firstApearsAfter > GameManager.InGameTimeGone - buildAtTime) {
        continue;
      }
      if(UnityEngine.Random.Range(0, 101) > aEvent.percentChance) {
        continue;
      }
      SpawnAnimal(aEvent);
      animalCooldown = aEvent.cooldownAfter;
      lastAnimalEvent = GameManager.InGameTimeGone;
      break;
      //only one animal event per check
    }
  }

  /// <summary>
  /// Picks one anchor point within 100 of the hall, then spawns a random number of animals between
  /// spawnMin and spawnMax.
  /// </summary>
  public void SpawnAnimal(AnimalEvent animalEvent) {
    Vector3 anchor = this.RandomGroundPoint(CachedTransform.position, 100);
    for(int i = 0; i < UnityEngine.Random.Range(animalEvent.spawnMin, animalEvent.spawnMax + 1); i++) {
      Transform spawned = PoolManager.Pools[animalEvent.type.Template.PrefabPoolName].Spawn(animalEvent.type.Template.Prefab);
      spawned.position = CachedTransform.position;
      Animal spawnedMonster = spawned.GetComponent<Animal>();
      spawnedMonster.dontFindLeader = true;

      var spawnedBiome = ProceduralMap.Instance.GetBiomByPoint(anchor);
      var cObject = GameUtils.ObjectPool.ListObjectPool<CellObject2>.Claim().Initialize(animalEvent.type, 2, 0, CachedTransform.position, Quaternion.identity, spawnedBiome, false, true);
      cObject.disableDeactivation = true;
      // Meat and leather amounts default to 2 and 1 and are overwritten by any biome entry for the
      // same animal type. When several biomes match, the last one wins.
      cObject.fillAmounts = new[] {
        2, //meat
        1  //leather
      };
      foreach(Biom b in ProceduralMap.Instance.bioms) {
        foreach(AnimalMapEntry animal in b.animals) {
          if(animal.type.entityType == animalEvent.type.entityType) {
            cObject.fillAmounts[0] = animal.amountOfMeat;
            cObject.fillAmounts[1] = animal.amountOfLeather;
            break;
          }
        }
      }
      cObject.Place(spawnedMonster);

      spawned.position = anchor + Vector3.forward * 2f * i;
      spawnedMonster.MoveTo(CachedTransform.position, spawnedMonster.WalkSpeed, spawnedMonster.WalkAngularSpeed);
    }
  }

  /// <summary>
  /// Fills finished storage, big storage and silo buildings in list order, each up to its free
  /// space for the resource; the hall itself is not a target. Putting 40 into buildings with 25 and
  /// 30 free places 25, then 15, and returns 40. Any leftover is not added anywhere.
  /// </summary>
  public float AddAmountToCityStorage(float amount, ResourceType resType) {
    float ret = 0f;
    List<Building> storageBuildings = GameBuildings.gb.ByEntityType(EntityId, false, new EntityType[] { EntityType.Storage, EntityType.StorageBig, EntityType.Silo });
    for(int i = 0; i < storageBuildings.Count; i++) {
      if(storageBuildings[i].Unfinished) { continue; }
      float take = storageBuildings[i].SpaceAmountForResource(resType.entityType, resType.defaultSlotType);
      if(take <= 0) { continue; }
      if(take >= amount) {
        ret += amount;
        storageBuildings[i].AddResource(null, resType.entityType, amount, resType.defaultSlotType, -1);
        amount = 0;
        break;
      }
      else {
        ret += take;
        storageBuildings[i].AddResource(null, resType.entityType, take, resType.defaultSlotType, -1);
        amount -= take;
      }
    }

    return ret;
  }

  /// <summary>
  /// Tents sit on a circle of radius 6 around the anchor, one fifth of a turn (72 degrees) apart.
  /// Tent 0 is at +6 z and tent 1 at about (5.71, 0, 1.85), and a sixth tent would reuse tent 0's
  /// spot. Every spot must be above terrain height 9.98, inside the map and free of colliders on
  /// the 65536 mask within 4 units. Otherwise false is returned and nothing is created.
  /// </summary>
  public bool SpawnBanditCamp(int buildings, int campEventIdx) {
    Vector3 anchor = this.RandomGroundPoint(CachedTransform.position, 120, 0.25f, 10f, 10f);

    if(Terrain.activeTerrain.SampleHeight(anchor) <= 9.98f) { return false; }

    for(int i = 0; i < buildings; i++) {
      float dir = i * 1.0f / (5f);
      float angle = dir * Mathf.PI * 2;
      float x = Mathf.Sin(angle) * 6;
      float z = Mathf.Cos(angle) * 6;

      Vector3 position = new Vector3(x, 0, z) + anchor;
      if(Terrain.activeTerrain.SampleHeight(position) <= 9.98f) { return false; }
      if(!ProceduralMap.IsInsideMapBoundaries(position)) { return false; }
      if(Physics.CheckSphere(position, 4f, 65536)) { return false; }
    }

    // Trees, stone mines and bushes within 8.5 of the anchor are cleared before the campfire and
    // tents are created.
    ClusterManager2.RemoveCellObjectsWithingRadius(anchor, 8.5f, EntityType.Tree, EntityType.StoneMine, EntityType.Bush);

    BanditCampfire campfire = (BanditCampfire)GameObjects.CreateObject(EntityType.BanditCampfire, anchor, Quaternion.identity, 1);
    campfire.dontDecompose = true;
    campfire.campEventIdx = campEventIdx;
    campfire.hallEntityId = EntityId;
    campfire.buildAtTime = GameManager.GameTimeGone;
    campfire.OnPlaced();

    for(int i = 0; i < buildings; i++) {
      float dir = i * 1.0f / (5f);
      float angle = dir * Mathf.PI * 2;
      float x = Mathf.Sin(angle) * 6;
      float z = Mathf.Cos(angle) * 6;

      Vector3 position = new Vector3(x, 0, z) + anchor;

      Bandittent tent = (Bandittent)GameBuildings.SpawnBuilding(GameBuildings.GetBuildingTypeByEntityType(EntityType.Bandittent), 0, position, Quaternion.identity, 100, 0, false);
      tent.CachedTransform.LookAt(anchor);
    }
    GameMessages.AddMessage(string.Format(ScriptLocalization.Get("events/bandits/camp"), cityName), anchor, "icon_bandit");
    banditCampsNearby++;
    return true;
  }

  /// <summary>
  /// A horse is created and attached only when DropVisitor returns a human. A null result is passed
  /// back to the caller unchanged.
  /// </summary>
  public Human SpawnVisitor(EntityType type, Vector3 spawnCenter, float spawnRadius) {
    Vector3 point = RandomGroundPoint(spawnCenter, spawnRadius, -0.1f, 0.4f, 2f);

    var visitor = VisitorController.DropVisitor(type, point, EntityId);
    if(visitor != null) {
      AddHorse(visitor);
    }

    return visitor;
  }

  /// <summary>
  /// Creates a horse and registers it with a cell object at its own position. It then links horse
  /// and human both ways (owner on the horse, SetHorse on the human) and sets the human's "horse"
  /// animator flag.
  /// </summary>
  public void AddHorse(Human human) {
    Transform horseTr = GameCreatures.CreateAnimal(EntityType.Horse, 0);
    Horse horse = horseTr.GetComponent<Horse>();
    horse.owner = human;

    var cobj = GameUtils.ObjectPool.ListObjectPool<CellObject2>.Claim().Initialize(horse.animalType, 1, 0, horseTr.position, Quaternion.identity, ProceduralMap.Instance.GetBiomByPoint(horseTr.position), true, false);
    cobj.Place(horse);

    human.SetHorse(horse);
    human.CachedAnimator.SetBool("horse", true);
  }

  /// <summary>
  /// Picks a random point and keeps retrying with the radius grown by nextRadius until the point is
  /// on ground, away from mountains and other buildings. If a shrinking radius would reach zero,
  /// the last point is returned unchecked. The normPoint argument is not passed on, so retries use the
  /// default of 2.
  /// </summary>
  public Vector3 RandomGroundPoint(Vector3 center, float radius, float nextRadius = -0.1f, float mountainRadius = 0.4f, float normPoint = 2f) {
    Vector3 point = RandomUtils.RandomPoint(center, radius);
    point = ProceduralMap.NormalizePoint(point, normPoint);

    bool radiusMountain = false;
    Collider[] colliders = Physics.OverlapSphere(point, 4f, int.MinValue);
    foreach(var collider in colliders) {
      if(collider.gameObject.tag == "Mountain") {
        radiusMountain = true;
      }
    }

    if(!radiusMountain) {
      radiusMountain = ClusterManager2.EntityTypeWithingRadius(point, 20f, EntityType.Mountain);
    }

    int mountains = Physics.OverlapSphere(point, mountainRadius, 268538880).Length;
    bool isOnGround = Physics.Raycast(point, -Vector3.up, 100f, 256);
    int nonUnits = Physics.OverlapSphere(point, 20, 65536).Length;
    bool isInMap = true;

    // Retries when any check fails. With the default nextRadius of -0.1, a starting radius of 100
    // shrinks on each retry and allows about 1000 recursive calls before the point is returned
    // unchecked.
    if(radiusMountain || mountains > 0 || !isOnGround || !isInMap || nonUnits > 0) {
      if(radius + nextRadius <= 0f) { return point; }
      return RandomGroundPoint(center, radius + nextRadius, nextRadius, mountainRadius);
    }

    return point;
  }

  /// <summary>
  /// Also restarts the cooldown window from now, so a new camp cannot appear until
  /// banditCampCooldown has passed again.
  /// </summary>
  public void BanditCampDestroyed() {
    banditCampsNearby--;
    lastBanditCampEvent = GameManager.InGameTimeGone;
  }

  /// <summary>
  /// Steps run in this order. The border is hidden, the town's humans are unhired and set to leave,
  /// every other building of the town is destroyed, then the hall itself. Finally, ground resources
  /// owned by this town are released to town id 0.
  /// </summary>
  public override void DestroyBuilding(bool force = false) {
    borderTool.HideBorder();

    List<Human> hs = GameCreatures.gc.HumansByTownId(EntityId, false);
    for(int i = 0; i < hs.Count; i++) {
      hs[i].hired = false;
      hs[i].leavesTown = true;
      hs[i].entersTown = false;
    }

    List<Building> b = GameBuildings.gb.ByTownId(this.EntityId);
    for(int i = 0; i < b.Count; i++) {
      if(b[i].EntityId != EntityId) {
        b[i].DestroyBuilding();
      }
    }

    base.DestroyBuilding(force);

    for(int i = 0; i < GroundResources.ResourcesList.Count; i++) {
      if(GroundResources.ResourcesList[i].townId == EntityId) {
        GroundResources.ResourcesList[i].townId = 0;
      }
    }
  }

  /// <summary>
  /// Spawns the wagon from its pool at wagonSpawn, calls its OnPlaced, then deducts
  /// settlerWagonCosts from GameManager.Money.
  /// </summary>
  public void BuySettlerWagon() {
    UnitType unitType = GameUnits.GetUnitTypeByEntityType(EntityType.SettlerWagon);
    var unit = PoolManager.Pools[unitType.Template.PrefabPoolName].Spawn(unitType.Template.Prefab, wagonSpawn.position, wagonSpawn.rotation);
    var gameObject = unit.gameObject;

    gameObject.transform.position = wagonSpawn.position;
    Unit unitComponent = gameObject.GetComponentInChildren<Unit>();
    unitComponent.OnPlaced();

    GameManager.Money -= GameManager.Instance.settlerWagonCosts;
  }

  /// <summary>
  /// Same XZ polygon test as PointInTerritory, applied to the entity's position.
  /// </summary>
  public bool IsInCityRange(GameEntity entity) {
    if(GameUtils.PolygonUtils.IsPointInPolygon(entity.CachedTransform.position.ToVector2_XZ(), BorderPoints)) {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Resets the camp and animal timers, the camp count and the territory size, stops the clock
  /// invoke and removes the hall from GameBuildings.halls. Crime, cityName and the resource caches
  /// are left unchanged.
  /// </summary>
  protected override void OnDespawned() {
    banditCampsNearby = 0;
    lastGunslingerSpawned = 0f;
    lastBanditCampEvent = 0f;
    banditCampCooldown = 0f;
    lastAnimalEvent = 0f;
    animalCooldown = 0f;
    territorySizeIdx = 0;

    CancelInvoke("UpdateClock");
    sendResources.Clear();
    GameBuildings.halls.Remove(this);
    storageBuildings.Clear();
    townBuildings.Clear();

    base.OnDespawned();
  }
}
