/*
 * Runs a tribal camp as a campfire entity: on placement it builds the level buildings, spawns a
 * chief and tribe members with horses, and draws a territory border. A per-second Update grows the
 * camp through its levels, refills members, restocks the warehouse, watches the border for
 * intruders, and turns the party's mood into trade requests or raids. A per-minute tick lowers the
 * mood and checks for decomposition. Many helpers re-query the town's humans into the shared
 * foundFighters list, so its contents reflect only the most recent query.
 */
using PathologicalGames;
using GameUtils;
using GameUtils.ObjectPool;
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IndianCampfire : Campfire
{
	/// <summary>
	/// Index of the highest built level. Levels 0 through campSize are all applied, so levels must
	/// have at least campSize + 1 entries.
	/// </summary>
	public int campSize = 1;

	public int partyId;

	/// <summary>
	/// In-game time at which the camp was founded; both level-up and raid timing are measured from
	/// it.
	/// </summary>
	public float buildAtTime;

	public IndianCampLevel[] levels;

	public Transform[] buildingPositions;

	/// <summary>
	/// Real-time stamps for the one-second and sixty-second ticks in Update.
	/// </summary>
	private float lastUpdateTime;

	private float lastUpdateTime60;

	/// <summary>
	/// These hold the next allowed times, not the last ones, for spawning, restocking and intruder
	/// checks; CheckCamp stores Time.time plus an interval in them.
	/// </summary>
	private float lastSpawnTime;

	private float lastGoodsChangedTime;

	private float lastIntruderCheckTime;

	/// <summary>
	/// In-game time before which no new raid starts; AttackCity pushes it forward after each raid
	/// attempt.
	/// </summary>
	[HideInInspector]
	public float lastTribeAttackTime;

	/// <summary>
	/// Scratch list that most helper methods overwrite with a fresh query of the town's humans.
	/// </summary>
	private List<Human> foundFighters = new List<Human>();

	/// <summary>
	/// Shared by all camps. It is filled once, on the first OnPlaced, with the resource types shown
	/// in the picker, and warehouse goods are drawn from it.
	/// </summary>
	private static ResourceType[] availableResourceTypes = new ResourceType[0];

	/// <summary>
	/// Buildings linked to this camp; the camp counts as empty only once each of them is destroyed.
	/// </summary>
	private List<Building> campBuildings = new List<Building>();

	/// <summary>
	/// Queried on every access: returns the first IndianWarehouse belonging to this camp's entity
	/// id, or null when there is none.
	/// </summary>
	public Warehouse Warehouse
	{
		get
		{
			Building building = GameBuildings.gb.FirstByEntityType(EntityType.IndianWarehouse, this.EntityId, true);
			if(building == null)
			{
				return null;
			}
			return (Warehouse)building;
		}
	}

	private GameParty _party;

	/// <summary>
	/// Looked up by partyId on first use and then cached, so a partyId changed afterwards is not
	/// picked up.
	/// </summary>
	private GameParty Party
	{
		get
		{
			if(this._party == null)
			{
				this._party = GameParties.GetPartyById(this.partyId);
			}
			return this._party;
		}
	}

	/// <summary>
	/// Set when a trade request goes out and cleared once mood drops below 0.66, so a request is
	/// not repeated while mood stays high.
	/// </summary>
	[HideInInspector]
	public bool tradeMsgSent;

	/// <summary>
	/// In-game time before which further trades do not raise mood.
	/// </summary>
	[HideInInspector]
	public float lastTradeDone;

	public override void OnPlaced()
	{
		if(availableResourceTypes.Length == 0)
		{
			ResourceType[] types = GameResources.gr.resourceTypes;
			availableResourceTypes = types.Where( (ResourceType x) =>
			{
				return x.showInPicker;
			}).ToArray();
		}
		
		// A fresh camp builds everything. A loaded camp only reactivates its level objects and
		// spawns no buildings or members here.
		if(!this.loaded)
		{
			for(int i = 0; i < this.campSize + 1; i++)
			{
				this.SetCampLevel(i);
			}

			Human chief = GameCreatures.CreateHuman(EntityType.IndianChief, false, -1, -1, -1, -1, -1, -1);
			Transform tChief = chief.CachedTransform;
			// The chief and all members start at the first occupie position, which must exist.
			tChief.position = this.occupiePositions[0].PositionTransform.position;
			chief.homeTownEntityId = this.EntityId;
			chief.partyId = this.partyId;
			chief.humanName = "Chief " + GameParties.GetTribeNameFromParty(this.Party.partyName, HumanSex.Male);
			CellObject2 chiefCellObject = ListObjectPool<CellObject2>.Claim().Initialize(GameCreatures.GetHumanTypeByEntityType(EntityType.IndianChief), 1, chief.templateIndex, this.CachedTransform.position, Quaternion.identity, ProceduralMap.Instance.GetBiomByPoint(this.CachedTransform.position), true, false);
			chiefCellObject.Place(chief);
			
			// The chief gets a horse only when a free horse slot exists; male members get one
			// whether or not a slot is free.
			OccupiePosition freeHorsePosition = this.GetFreeHorsePosition();
			if(freeHorsePosition != null)
			{
				Horse newHorse = this.AddHorse(chief);
				chief.horse = newHorse;
				newHorse.CachedTransform.position = freeHorsePosition.PositionTransform.position;
				newHorse.CachedTransform.rotation = freeHorsePosition.PositionTransform.rotation;
				freeHorsePosition.Occupied = true;
				freeHorsePosition.OccupiedByEntity = newHorse;
				newHorse.standPosition = freeHorsePosition;
			}

			// The current level's member quota is filled at once; later losses are refilled one
			// per spawn interval in CheckCamp.
			for(int i = 0; i < this.levels[this.campSize].maxTribeMembers; i++)
			{
				this.SpawnTribeMember();
			}
		}
		else
		{
			for(int i = 0; i < this.campSize + 1; i++)
			{
				this.SetObjects(i);
			}
		}
		this.UpdateBorder();

		// Existing buildings linked to this camp are collected here, which is how a loaded camp
		// learns which buildings BuildingsDestroyed must check.
		foreach(Building building in GameBuildings.Buildings)
		{
			if(building.linkedMainBuildingEntityId == EntityId)
			{
				campBuildings.Add(building);
			}
		}
		
		// Base placement runs last, after the border and the buildings are set up.
		base.OnPlaced();
	}

	public void TradeDone()
	{
		// Mood rises by 0.1 times the tribute multiplier at most once per 1200 units of in-game
		// time; with a multiplier of 2, a trade adds 0.2.
		if(this.lastTradeDone <= GameManager.InGameTimeGone)
		{
			this.Party.Mood = this.Party.Mood + 0.1f * this.Party.tributeMultiplier;
			this.lastTradeDone = GameManager.InGameTimeGone + 1200f;
		}
	}

	public void BuildingAttackedBy(Human h)
	{
		Human fighter = this.FindFreeFighter(h);
		if(fighter != null)
		{
			fighter.attackTarget = h;
			// Mood is set, not reduced, to 0.1. That is below both the 0.3 raid threshold and the
			// 0.33 intruder threshold, so raids and border defence become possible at once.
			this.Party.Mood = 0.1f;
		}
	}

	private void Update()
	{
		if(Time.time >= this.lastUpdateTime + 1f)
		{
			// The camp levels up when the current level has a nonzero time to the next, that time
			// has passed since founding, and at least one non-female member lives; a zero
			// timeToNextLevel marks the last level. The new level is built before campSize is
			// raised, because SetCampLevel spawns the level it is given.
			if(this.levels[this.campSize].timeToNextLevel != 0f && this.levels[this.campSize].timeToNextLevel + this.buildAtTime <= GameManager.InGameTimeGone && this.AmountOfAllMembersAlive() > 0)
			{
				this.SetCampLevel(this.campSize + 1);
				this.campSize++;
				this.UpdateBorder();
			}	
			this.CheckCamp();
			this.lastUpdateTime = Time.time;
		}
		// Every 60 seconds, mood decays by the party's moodReduceValue and the base class checks
		// whether the camp should decompose.
		if(Time.time >= this.lastUpdateTime60 + 60f)
		{
			this.Party.Mood = this.Party.Mood - this.Party.moodReduceValue;
			this.lastUpdateTime60 = Time.time;
			this.CheckDecompose();
		}
	}

	/// <summary>
	/// The camp is empty only when no non-female member is alive and every linked building is
	/// destroyed.
	/// </summary>
	protected override bool CampfireEmpty()
	{
		if(this.AmountOfAllMembersAlive() != 0)
		{
			return false;
		}
		if(!this.BuildingsDestroyed())
		{
			return false;
		}
		return true;
	}

	private bool BuildingsDestroyed()
	{
		for(int i = 0; i < this.campBuildings.Count; i++)
		{
			// The link is checked again, so only buildings still tied to this camp keep it
			// standing; an empty list counts as destroyed.
			if(this.campBuildings[i].linkedMainBuildingEntityId == EntityId && !this.campBuildings[i].IsDestroyed)
			{
				return false;
			}
		}
		return true;
	}
	
	protected override void Decompose()
	{
		// Every living human of this town is killed before the base class handles the camp.
		this.foundFighters = GameCreatures.gc.HumansByTownId(this.EntityId, false);
		for(int i = 0; i < this.foundFighters.Count; i++)
		{
			if(!this.foundFighters[i].IsDead)
			{
				this.foundFighters[i].Die();
			}
		}
		base.Decompose();
	}

	private void CheckCamp()
	{
		if(Time.time >= this.lastSpawnTime)
		{
			// Members are refilled only while at least one camp building stands.
			if(this.BuildingsDestroyed() == false)
			{
				int missingMembers = this.levels[this.campSize].maxTribeMembers - this.TribeMemberAmount();
				if(missingMembers > 0)
				{
					// The loop breaks after its first pass, so one member is spawned per spawn
					// interval of 480 to 720 seconds.
					for(int i = 0; i < missingMembers; i++)
					{
						this.SpawnTribeMember();
						break;
					}
				}
			}

			this.lastSpawnTime = Time.time + UnityEngine.Random.Range(480f, 720f);
		}
		if(Time.time >= this.lastGoodsChangedTime)
		{
			// Warehouse goods are rerolled every 1800 seconds of real time.
			this.SetWarehouseGoods();
			this.lastGoodsChangedTime = Time.time + 1800f;
		}
		if(Time.time >= this.lastIntruderCheckTime)
		{
			// This runs every 10 seconds. A request goes out only when the party has none pending,
			// and at most once per 300 seconds per camp, through a cooldown key built from the
			// entity id.
			if(this.CheckIntruder(this.borderTool.currentRadius, true))
			{
				bool hasRequest = GameParties.PartyHasRequest(this.Party);
				if(!hasRequest && !GameMessages.OnCooldown("i_ter_entered" + this.EntityId.ToString()))
				{
					GameMessages.SetCooldown("i_ter_entered" + this.EntityId.ToString(), 300f);
					GameParties.AddRequest(this.Party, "request/messages/territory_entered");
				}
			}
			this.lastIntruderCheckTime = Time.time + 10f;
		}
		// A raid needs mood below 0.3, the raid cooldown passed, the camp older than
		// indiansAttackAfter in in-game time, and daylight.
		if(this.Party.Mood < 0.3f && this.lastTribeAttackTime <= GameManager.InGameTimeGone && GameManager.InGameTimeGone - this.buildAtTime > GameManager.Instance.indiansAttackAfter && !GameWeather.Instance.WeatherIsNight)
		{
			this.AttackCity();
		}
		// A trade request is sent at mood 0.7 or more and is re-armed only after mood falls below
		// 0.66, so small swings around 0.7 do not send repeated requests.
		if(this.tradeMsgSent && this.Party.Mood < 0.66f)
		{
			this.tradeMsgSent = false;
		}
		if(!this.tradeMsgSent && this.Party.Mood >= 0.7f)
		{
			bool hasRequest = GameParties.PartyHasRequest(this.Party);
			if(!hasRequest && !GameMessages.OnCooldown("i_want_trade" + this.EntityId.ToString()))
			{
				GameMessages.SetCooldown("i_want_trade" + this.EntityId.ToString(), 300f);
				GameParties.AddRequest(this.Party, "request/messages/indian/want_trade");
				this.tradeMsgSent = true;
			}
		}
	}

	private void AttackCity()
	{
		foundFighters = GameCreatures.gc.HumansByTownId(this.EntityId, false);

		// The raider count is drawn before fighters are chosen; fighters are taken in list order
		// until the count reaches zero.
		int attackerAmount = GetAttackerAmount();
		Hall hall = GameBuildings.gb.NearestHall(this.CachedTransform.position);
		if(hall != null)
		{
			List<Building> buildings = GameBuildings.gb.ByTownId(hall.EntityId);
			// Targets are only those buildings of the nearest hall's town that can be attacked and
			// are finished.
			buildings.RemoveAll(x => { return x.BuildingType.canAttacked == false || x.Unfinished == true; });
			if(buildings.Count > 0)
			{	
				for(int i = 0; i < this.foundFighters.Count; i++)
				{
					if(this.foundFighters[i].attackTarget != null)
					{
						continue;
					}
					// keepOnHorse marks raiders. It is set below, so fighters already raiding are
					// passed over both here and in FindFreeFighter.
					if(this.foundFighters[i].keepOnHorse)
					{
						continue;
					}
					if(this.foundFighters[i].sex == HumanSex.Female)
					{
						continue;
					}
					if(this.foundFighters[i].entityType == EntityType.IndianChief)
					{
						continue;
					}
					if(attackerAmount == 0)
					{
						break;
					}

					Building building = buildings[UnityEngine.Random.Range(0, buildings.Count)];
					this.foundFighters[i].keepOnHorse = true;
					this.foundFighters[i].attackTarget = building;
					this.foundFighters[i].AttackOnSight = true;

					attackerAmount--;
				}
			}
		}
		// The next raid is scheduled even when no hall or target was found; with campSize 2, the
		// delay is drawn from 3600 to 8200 in-game units.
		this.lastTribeAttackTime = GameManager.InGameTimeGone + UnityEngine.Random.Range(3600f, 5800f + this.campSize * 1200f);
	}

	/// <summary>
	/// Integer Random.Range excludes its maximum: Hard yields 5 or 6 raiders, Normal 2 or 3, and
	/// any other difficulty 0 or 1.
	/// </summary>
	protected int GetAttackerAmount()
	{
		if(GameManager.Instance.Difficulty == DifficultyMode.Hard)
		{
			return UnityEngine.Random.Range(5, 7);
		}
		if(GameManager.Instance.Difficulty == DifficultyMode.Normal)
		{
			return UnityEngine.Random.Range(2, 4);
		}
		return UnityEngine.Random.Range(0, 2);
	}

	private bool CheckIntruder(float range, bool sendDefender = true)
	{
		// Above mood 0.33, no intruder is reported and no defender is sent.
		if(this.Party.Mood > 0.33f)
		{
			return false;
		}

		Collider[]colliders = Physics.OverlapSphere(this.CachedTransform.position, range, 16384);
		bool intruderFound = false;
		foreach(Collider collider in colliders)
		{
			// The Human component is read from each collider's parent object.
			Human intruder = collider.transform.parent.GetComponent<Human>();

			if(intruder == null)
			{
				continue;
			}
			if(intruder is Indian)
			{
				continue;
			}

			// Only hired humans who are present count; dead and despawned humans, and those
			// entering or leaving town, are ignored.
			if(intruder.IsDead || intruder.IsDespawned || intruder.leavesTown || intruder.leavesTownRunning || intruder.entersTown || !intruder.hired)
			{
				continue;
			}
			// Being inside the sphere is not enough: the position, flattened to XZ, must also lie
			// inside the border polygon.
			if(PolygonUtils.IsPointInPolygon(VectorUtils.ToVector2_XZ(intruder.CachedTransform.position), this.BorderPoints))
			{
				if(sendDefender)
				{
					int allMaleFighters = this.AmountOfAllMaleFighters();
					int freeFighters = this.AmountOfFreeMaleFighters();

					// Defenders are sent only while more than half the males are free. With 5
					// males and 3 free, 3 > 2 sends defenders; with 2 free, none go.
					if(freeFighters > allMaleFighters / 2)
					{
						// FindFreeFighter returns null once any member targets this intruder, so
						// one defender is assigned per intruder per check.
						for(int i = 0; i < freeFighters; i++)
						{
							Human fighter = this.FindFreeFighter(intruder);
							if(fighter != null)
							{
								fighter.attackTarget = intruder;
								fighter.AttackOnSight = true;
							}
						}
					}
				}
				intruderFound = true;
			}
		}
		return intruderFound;
	}

	/// <summary>
	/// Returns null if a living member already targets h, so one attacker is not answered twice.
	/// Otherwise it returns the first member in list order that has no target, is not raiding and
	/// is not female.
	/// </summary>
	private Human FindFreeFighter(Human h)
	{
		foundFighters = GameCreatures.gc.HumansByTownId(this.EntityId, false);
		for(int i = 0; i < foundFighters.Count; i++)
		{
			if(this.foundFighters[i].IsDead || this.foundFighters[i].IsDespawned)
			{
				continue;
			}
			if(this.foundFighters[i].attackTarget == h)
			{
				return null;
			}
		}
		for(int i = 0; i < foundFighters.Count; i++)
		{
			if(this.foundFighters[i].attackTarget != null)
			{
				continue;
			}
			if(this.foundFighters[i].keepOnHorse)
			{
				continue;
			}
			if(this.foundFighters[i].sex == HumanSex.Female)
			{
				continue;
			}
			return this.foundFighters[i];
		}
		return null;
	}

	/// <summary>
	/// Finds a horse parked in an occupied horse slot whose owner is null, so an ownerless parked
	/// horse is reused before a new one is created.
	/// </summary>
	protected Horse FindHorseWithNoOwner()
	{
		for(int i = 0; i < this.occupiePositions.Length; i++)
		{
			if(this.occupiePositions[i].type != OccupiedType.Horse)
			{
				continue;
			}
			if(!this.occupiePositions[i].Occupied)
			{
				continue;
			}
			if(!(this.occupiePositions[i].OccupiedByEntity is Horse))
			{
				continue;
			}
			Horse horse = (Horse)this.occupiePositions[i].OccupiedByEntity;
			if(horse.owner != null)
			{
				continue;
			}
			return horse;
		}
		return null;
	}

	/// <summary>
	/// Counts living, non-female members with no attack target; CheckIntruder compares this against
	/// AmountOfAllMaleFighters.
	/// </summary>
	private int AmountOfFreeMaleFighters()
	{
		int count = 0;
		foundFighters = GameCreatures.gc.HumansByTownId(this.EntityId, false);
		for(int i = 0; i < foundFighters.Count; i++)
		{
			if(this.foundFighters[i].attackTarget != null)
			{
				continue;
			}
			if(this.foundFighters[i].IsDead || this.foundFighters[i].IsDespawned)
			{
				continue;
			}
			if(this.foundFighters[i].sex == HumanSex.Female)
			{
				continue;
			}
			count++;
		}
		return count;
	}

	private int AmountOfAllMaleFighters()
	{
		int count = 0;
		foundFighters = GameCreatures.gc.HumansByTownId(this.EntityId, false);
		for(int i = 0; i < this.foundFighters.Count; i++)
		{
			if(this.foundFighters[i].sex == HumanSex.Female)
			{
				continue;
			}
			if(this.foundFighters[i].IsDead || this.foundFighters[i].IsDespawned)
			{
				continue;
			}
			count++;
		}
		return count;
	}

	/// <summary>
	/// Counts only living non-female members, like AmountOfAllMaleFighters; both level-up and
	/// CampfireEmpty rely on it.
	/// </summary>
	private int AmountOfAllMembersAlive()
	{
		int count = 0;
		foundFighters = GameCreatures.gc.HumansByTownId(this.EntityId, false);
		for(int i = 0; i < foundFighters.Count; i++)
		{
			if(this.foundFighters[i].IsDead || this.foundFighters[i].IsDespawned || this.foundFighters[i].sex == HumanSex.Female)
			{
				continue;
			}
			count++;
		}
		return count;
	}

	private int TribeMemberAmount()
	{
		return GameCreatures.CountHumanTypeByTownId(EntityType.Indian, this.EntityId, true);
	}

	private void SetWarehouseGoods()
	{
		Warehouse warehouse = this.Warehouse;
		if(warehouse == null)
		{
			return;
		}
		IndianWarehouse indianWareHouse = (IndianWarehouse)warehouse;
		indianWareHouse.EmptyStorage();
		
		// Integer Random.Range(0, 1) returns 0, so campSize stacks are added. Each stack holds 10
		// to 39 units of a random picker resource, and the same type may be drawn twice.
		for(int i = 0; i < this.campSize + UnityEngine.Random.Range(0, 1); i++)
		{
			indianWareHouse.AddResource(null, availableResourceTypes[UnityEngine.Random.Range(0, availableResourceTypes.Length)].entityType, UnityEngine.Random.Range(10, 40), SlotType.ForStorage, -1);
		}

		// The blacklist is rebuilt so that it lists every resource type the warehouse does not now
		// hold.
		indianWareHouse.blackList.Clear();
		bool addToBlacklist = true;
		foreach(ResourceType type in GameResources.GetAllTypes ())
		{
			addToBlacklist = true;
			for(int j = 0; j < indianWareHouse.storage.Count; j++)
			{
				if(indianWareHouse.storage[j].ResourceType.entityType == type.entityType)
				{
					addToBlacklist = false;
					break;
				}
			}
			if(addToBlacklist)
			{
				indianWareHouse.blackList.Add(type.entityType);
			}
		}
	}

	private void SetCampLevel(int lvl)
	{
		foreach(IndianPrefabMap prefabMap in this.levels[lvl].prefabs)
		{
			// Each prefab entry names a slot in buildingPositions, which supplies both position
			// and rotation.
			Transform trans = PoolManager.Pools["Buildings"].Spawn(prefabMap.prefab, this.buildingPositions[prefabMap.position].position, this.buildingPositions[prefabMap.position].rotation);
			Building building = trans.GetComponent<Building>();
			building.linkedMainBuildingEntityId = this.EntityId;
			building.OnPlaced();
			// Buildings are linked to the camp and finished instantly, so each level appears
			// complete.
			building.InstantFinishBuilding();

			campBuildings.Add(building);

			// Trees, rocks and plants within 10 units of each new building are removed.
			ClusterManager2.RemoveCellObjectsWithingRadius(this.buildingPositions[prefabMap.position].position, 10f, new EntityType[]{
				EntityType.Tree,
				EntityType.StoneMine,
				EntityType.Bush,
				EntityType.Flower,
				EntityType.Cactus,
				EntityType.Grass,
				EntityType.StonePiece
			});
		}
		this.SetObjects(lvl);
	}

	private void SetObjects(int lvl)
	{
		foreach(GameObject levelObject in this.levels[lvl].objects)
		{
			levelObject.SetActive(true);
		}
	}

	private void SpawnTribeMember()
	{
		int femaleMembers = this.CountFemaleTribeMembers();

		// Passes 29 while females number fewer than a third of the quota and 30 once they reach
		// it; with a quota of 9, the switch happens at 3 females.
		Human human = GameCreatures.CreateHuman(EntityType.Indian, false, !(femaleMembers >= this.levels[this.campSize].maxTribeMembers / 3f) ? 29 : 30, -1, -1, -1, -1, -1);
		Transform tHuman = human.CachedTransform;
		tHuman.position = this.occupiePositions[0].PositionTransform.position;
		human.homeTownEntityId = this.EntityId;
		human.partyId = this.partyId;
		human.humanName = GameParties.GetTribeNameFromParty(GameParties.GetPartyById(this.partyId).partyName, human.sex);
		// Stance 0 for females and 1 for everyone else.
		human.stance = (HumanStance)((human.sex != HumanSex.Female) ? 1 : 0);
		CellObject2 cellObject = ListObjectPool<CellObject2>.Claim().Initialize(GameCreatures.GetHumanTypeByEntityType(EntityType.Indian), 1, human.templateIndex, this.CachedTransform.position, Quaternion.identity, ProceduralMap.Instance.GetBiomByPoint(this.CachedTransform.position), true, false);
		cellObject.Place(human);
		
		// Males reuse an ownerless parked horse or else get a new one, placed in a free horse slot
		// or, when there is none, at the camp centre.
		if(human.sex == HumanSex.Male)
		{
			Horse horse = this.FindHorseWithNoOwner();
			if(horse != null)
			{	
				human.horse = horse;
				horse.owner = human;
			}
			else
			{
				OccupiePosition freeHorsePosition = this.GetFreeHorsePosition();
				Horse newHorse = this.AddHorse(human);
				human.horse = newHorse;
				if(freeHorsePosition != null)
				{
					newHorse.CachedTransform.position = freeHorsePosition.PositionTransform.position;
					newHorse.CachedTransform.rotation = freeHorsePosition.PositionTransform.rotation;
					freeHorsePosition.Occupied = true;
					freeHorsePosition.OccupiedByEntity = newHorse;
					newHorse.standPosition = freeHorsePosition;
				}
				else
				{
					newHorse.CachedTransform.position = this.CachedTransform.position;
				}
			}
		}
	}

	/// <summary>
	/// Creates a horse owned by human and places it on the map at its spawn position; callers move
	/// it afterwards.
	/// </summary>
	private Horse AddHorse(Human human)
	{
		Transform trans = GameCreatures.CreateAnimal(EntityType.Horse, 1);
		Horse horse = trans.GetComponent<Horse>();
		horse.owner = human;

		CellObject2 cellObject = ListObjectPool<CellObject2>.Claim().Initialize(horse.animalType, 1, 1, trans.position, Quaternion.identity, ProceduralMap.Instance.GetBiomByPoint(trans.position), true, false);
		cellObject.Place(horse);
		
		return horse;
	}

	private void UpdateBorder()
	{
		this.borderTool.currentPosition = Vector3.zero;
		// The radius grows by 18 per level: campSize 1 gives 36, campSize 2 gives 54.
		this.BorderPoints = this.borderTool.GenerateBorder(this.CachedTransform.position, this.campSize * 18 + 18, this.EntityId, GameManager.Instance.indianTerritoryColor);	
		MapController.RefreshBorder = true;
	}

	//Helper methodes
	private void ResetCamp()
	{
		// Deactivates the objects of every level, the reverse of what SetObjects does.
		foreach(IndianCampLevel lvl in this.levels)
		{
			foreach(GameObject levelObject in lvl.objects)
			{
				levelObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Scans all humans rather than the town query; every living, non-male human whose home is this
	/// camp counts, including despawned ones.
	/// </summary>
	private int CountFemaleTribeMembers()
	{
		int count = 0;
		foreach(Human creature in GameCreatures.Humans)
		{
			if(creature.IsDead)
			{
				continue;
			}
			if(creature.homeTownEntityId != this.EntityId)
			{
				continue;
			}
			if(creature.sex == HumanSex.Male)
			{
				continue;
			}
			count++;
		}
		return count;
	}

	/// <summary>
	/// Returns the first horse slot without an entity. It tests OccupiedWithEntity, while
	/// FindHorseWithNoOwner tests Occupied.
	/// </summary>
	private OccupiePosition GetFreeHorsePosition()
	{
		foreach(OccupiePosition current in this.occupiePositions)
		{
			if(current.type != OccupiedType.Horse)
			{
				continue;
			}
			if(current.OccupiedWithEntity)
			{
				continue;
			}
			return current;
		}
		return null;
	}
}
