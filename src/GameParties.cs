/*
 * Keeps the static registry of gangs and Indian tribes (parties) and their pending requests, and
 * spawns new parties from timed events. Update polls on real time: every 60 seconds it tries one
 * gang event and one tribe event and expires requests, and every 10 seconds it removes a party
 * whose camp entity is gone. After a removal it refreshes the borders of all halls. A spawn finds
 * a ground point with RandomGroundPoint, clears objects around it, names and configures a new
 * GameParty, places its campfire as the party's main entity and posts a GameMessages notice. Event
 * cooldowns are measured in GameManager.InGameTimeGone, and Instance must be set in Awake before
 * the static methods that read its settings run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using I2.Loc;
using GameUtils;

public class GameParties : MonoBehaviour
{
	public PartyNameList partyNamesList;
	public GangEvent[] gangEvents;
	public IndianEvent[] indianEvents;
	/// <summary>
	/// lastGangEvent and gangEventCooldown together hold back gang spawns until InGameTimeGone
	/// reaches lastGangEvent + gangEventCooldown; the two Indian fields do the same for tribes.
	/// </summary>
	public static float lastGangEvent;
	public static float gangEventCooldown;
	public static float lastIndianEvent;
	public static float indianEventCooldown;
	//List of goods that will not be issued by parties as request
	public EntityType[] blacklistedGoods;

	//Colours of the party request texts
	public Color demandsPositiveColor;
	public Color demandsNegativeColor;

	public float partyDiedSpawnPause = 900f; //15 mins
	public float requestDuration = 600f; //10 mins
	public float requestCooldown = 900f; //15 mins

	/// <summary>
	/// Copies of the event arrays, ordered from the latest firstApearsAfter to the earliest and
	/// filled in Awake.
	/// </summary>
	private static GangEvent[] gangEventListSorted;
	private static IndianEvent[] indianEventsSorted;

	public static GameParties Instance;

	/// <summary>
	/// Counts current parties of type Gang; compared with an event's maxGangs before spawning.
	/// </summary>
	public static int GangAmount
	{
		get
		{
			int i = 0;
			foreach (GameParty p in Parties)
			{
				if (p.type == GamePartyType.Gang)
					i++;
			}
			return i;
		}
	}

	public static int TribeAmount
	{
		get
		{
			int i = 0;
			foreach (GameParty p in Parties)
			{
				if (p.type == GamePartyType.Indian)
					i++;
			}
			return i;
		}
	}

	private void Awake()
	{
		Instance = this;

		// The descending order lets the event checks take the most advanced event whose threshold
		// has passed as their first match.
		gangEventListSorted = gangEvents.OrderByDescending(x => x.firstApearsAfter).ToArray();
		indianEventsSorted = indianEvents.OrderByDescending(x => x.firstApearsAfter).ToArray();
	}

	public static List<GameParty> Parties = new List<GameParty>();
	public static List<GamePartyRequest> Requests = new List<GamePartyRequest>();
	/// <summary>
	/// Last id handed out; NextFreeId increments before returning, so the first party gets 2.
	/// </summary>
	public static int LastId = 1;
	
	/// <summary>
	/// Real-time stamps of the last 60-second and 10-second checks; both start at 0, so the first
	/// checks run once realtimeSinceStartup passes 60 and 10.
	/// </summary>
	private static float timer;
	private static float timer2;
	/// <summary>
	/// Set by RemoveParty, so hall borders are refreshed on the next Update rather than inside the
	/// removal.
	/// </summary>
	private static bool CheckBorders;

	private void Update()
	{
		if (CheckBorders)
		{
			RefreshBorders();
			CheckBorders = false;
		}

		// Timed on Time.realtimeSinceStartup, which timeScale does not affect, so these checks
		// keep their pace even when game time is slowed.
		if (timer + 60f < Time.realtimeSinceStartup)
		{
			timer = Time.realtimeSinceStartup;
			CheckGangEvents();
			CheckIndianEvents();
			CheckPartyTimeOuts();
		}
		if (timer2 + 10f < Time.realtimeSinceStartup)
		{
			timer2 = Time.realtimeSinceStartup;
			CheckPartyDeath();
		}
	}

	/// <summary>
	/// Clears parties, requests and both event cooldowns; LastId and the Update timers are left as
	/// they are.
	/// </summary>
	public static void Reset()
	{
		lastGangEvent = 0f;
		gangEventCooldown = 0f;
		lastIndianEvent = 0f;
		indianEventCooldown = 0f;
		Parties.Clear();
		Requests.Clear();
	}

	public static bool PartyInRange(Vector3 position)
	{
		foreach (GameParty p in Parties)
		{
			if (p.PartyInRange(position))
				return true;
		}
		return false;
	}

	public static bool PartyExists(GameParty party)
	{
		foreach (GameParty p in Parties)
		{
			if (p == party)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Expires at most one request per call: the first whose TimeLeft is exactly 0 stamps its
	/// party's lastRequestTime, is removed, and the requests window is refreshed. The break right
	/// after Remove is needed because changing the list inside foreach makes the enumerator throw.
	/// </summary>
	public static void CheckPartyTimeOuts()
	{
		Requests.RemoveAll(x => x == null);
		foreach (GamePartyRequest r in Requests)
		{
			if (r.TimeLeft == 0f)
			{
				r.fromParty.lastRequestTime = GameManager.InGameTimeGone;
				Requests.Remove(r);
				GUIWindows.Instance.TogglePartyRequests(true);
				break;
			}
		}
	}

	/// <summary>
	/// Sets every living, non-despawned member of the requesting party to attack on sight while
	/// mounted, with banditEventTimer set to 300.
	/// </summary>
	private static void AttackTown(GamePartyRequest request)
	{
		foreach (Human h in GameCreatures.Humans)
		{
			if (h.partyId != request.fromParty.id)
				continue;
			if (h.partyId == request.fromParty.id && !h.IsDead && !h.IsDespawned)
			{
				h.AttackOnSight = true;
				h.keepOnHorse = true;
				h.banditType = BanditEventType.SimpleAttack;
				h.banditEventTimer = 300f;
			}
		}
	}

	/// <summary>
	/// Removes one dead party per call: the last one in list order whose main entity is null or
	/// despawned. Any others wait for the next 10-second check.
	/// </summary>
	public static void CheckPartyDeath()
	{
		GameParty party = null;
		foreach (GameParty p in Parties)
		{
			if (p.mainEntity == null || p.mainEntity.IsDespawned)
			{
				party = p;
			}
		}

		if (party != null)
			RemoveParty(party);
	}

	/// <summary>
	/// Stamps the request with the current in-game time and opens it in the requests UI right away.
	/// </summary>
	public static void AddRequest(GameParty p, string msg)
	{
		GamePartyRequest req = new GamePartyRequest(p, GameManager.InGameTimeGone, msg);
		Requests.Add(req);
		GameRequestsUI.OpenRequest(req);
	}

	/// <summary>
	/// Checks only whether the party has a request in the list, whatever its time left.
	/// </summary>
	public static bool PartyHasRequest(GameParty p)
	{
		foreach (GamePartyRequest r in Requests)
		{
			if (r.fromParty == p)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Drops the party's first request, starts the death spawn pause for its type, despawns its
	/// camp if it is still present and schedules a border refresh.
	/// </summary>
	public static void RemoveParty(GameParty p)
	{
		//Remove party's request if any
		foreach (GamePartyRequest r in Requests)
		{
			if (r.fromParty == p)
			{
				Requests.Remove(r);
				break;
			}
		}

		// The pause only starts when no event cooldown is running, so a longer pending cooldown is
		// not cut short. For example, with the default 900, a gang dying at 5000 with no cooldown
		// blocks new gangs until 5900.
		if (p.type == GamePartyType.Gang && lastGangEvent + gangEventCooldown <= GameManager.InGameTimeGone)
		{
			gangEventCooldown = Instance.partyDiedSpawnPause;
			lastGangEvent = GameManager.InGameTimeGone;
		}
		if (p.type == GamePartyType.Indian && lastIndianEvent + indianEventCooldown <= GameManager.InGameTimeGone)
		{
			indianEventCooldown = Instance.partyDiedSpawnPause;
			lastIndianEvent = GameManager.InGameTimeGone;
		}

		// CheckPartyDeath also passes parties whose entity is already gone.
		if (p.mainEntity != null && !p.mainEntity.IsDespawned)
		{
			p.mainEntity.Despawn();
		}
		Parties.Remove(p);
		CheckBorders = true;
	}

	/// <summary>
	/// Calls RefreshBorder on every hall, finished or not.
	/// </summary>
	public static void RefreshBorders()
	{
		foreach (Hall h in GameBuildings.halls)
		{
			h.RefreshBorder();
		}
	}

	public static void CheckGangEvents()
	{
		if (!GameManager.Instance.Bandits)
			return;

		if (lastGangEvent + gangEventCooldown > GameManager.InGameTimeGone)
			return;

		if (!GameManager.GameStarted)
			return;

		// Among the events already unlocked, only the first in sorted order is tried. For example,
		// with thresholds 3600, 1800 and 0 at time 2000, the 1800 event is used. If its maxGangs
		// is already reached nothing spawns, and the cooldown restarts only when the spawn
		// succeeds.
		foreach (GangEvent gEvent in gangEventListSorted)
		{
			if (gEvent.firstApearsAfter > GameManager.InGameTimeGone)
				continue;

			if (GangAmount >= gEvent.maxGangs)
				return;

			if (SpawnGang(gEvent))
			{
				gangEventCooldown = gEvent.cooldown;
				lastGangEvent = GameManager.InGameTimeGone;
			}
			break;
		}
	}

	/// <summary>
	/// Uses the same selection as CheckGangEvents, with maxTribes and the Indians setting in place
	/// of the gang ones.
	/// </summary>
	public static void CheckIndianEvents()
	{
		if (!GameManager.GameStarted)
			return;

		if (!GameManager.Instance.Indians)
			return;

		if (lastIndianEvent + indianEventCooldown > GameManager.InGameTimeGone)
			return;

		foreach (IndianEvent indianEvent in indianEventsSorted)
		{
			if (indianEvent.firstApearsAfter > GameManager.InGameTimeGone)
				continue;

			if (TribeAmount >= indianEvent.maxTribes)
				return;

			if (SpawnIndian(indianEvent))
			{
				indianEventCooldown = indianEvent.cooldown;
				lastIndianEvent = GameManager.InGameTimeGone;
			}
			break;
		}
	}

	public static bool SpawnIndian(IndianEvent gEvent)
	{
		Vector3 center = ProceduralMap.Instance.Center;
		Vector3 point;
		Vector2 ts = ProceduralMap.Instance.TerrainSize;
		// Candidates lie on a circle around the map center with radius half the terrain width
		// minus 25, and a nextRadius of 0 keeps retries on that circle; for example, a terrain
		// 1000 wide gives 475. The spawn fails on the zero result, on ground sampled at or below
		// 9.98, or inside any finished hall's territory.
		point = RandomGroundPoint(center, (ts.x - 50) / 2, 0f, 10f, 20f, 10);

		if (point == Vector3.zero)
			return false;

		if (Terrain.activeTerrain.SampleHeight(point) <= 9.98f)
			return false;

		foreach (Hall h in GameBuildings.halls)
		{
			if (h.Unfinished)
				continue;

			float bR = h.GetBorderDistance();
			if (h.PointInTerritory(point))
			{
				return false;
			}
		}

		//Clear any blocking objects
		ClusterManager2.RemoveCellObjectsWithingRadius(point, 12.0f, 
			new EntityType[] 
			{
				EntityType.Tree,
				EntityType.StoneMine,
				EntityType.Bush,
				EntityType.Flower,
				EntityType.Cactus,
				EntityType.Grass,
				EntityType.StonePiece
			});

		//Remove animals around
		ClusterManager2.RemoveCellObjectsWithingRadius(point, 26f, new EntityType[]
		{
			EntityType.Wolf,
			EntityType.Bear
		});

		//Give a name to the party
		PartyName name = GetPartyName(GamePartyType.Indian, 99);
		GameParty p = AddParty(name.name, GamePartyType.Indian, gEvent.startMood);
		// A tribe spawned while no Bad tribe exists becomes Bad, with low tribute, faster mood
		// decay and mood 0.25. Otherwise the tribe is Neutral, with mood drawn between 0.4 and
		// 0.55.
		if (!AttitudeAlreadyExists(GamePartyType.Indian, PartyAttitude.Bad))
		{
			p.attitude = PartyAttitude.Bad;
			p.tributeMultiplier = 0.25f;
			p.moodReduceValue = 0.0003F;
			p.Mood = 0.25f;
		}
		else
		{
			p.attitude = PartyAttitude.Neutral;
			p.tributeMultiplier = 1f;
			p.moodReduceValue = 0.0001f;
			p.Mood = UnityEngine.Random.Range(0.4f, 0.55f);
		}
		//Create camp
		IndianCampfire cFire = (IndianCampfire)GameObjects.CreateObject(EntityType.IndianCampfire, point, Quaternion.identity, 1);
		cFire.dontDecompose = true;
		cFire.partyId = p.id;
		cFire.buildAtTime = GameManager.InGameTimeGone;
		p.mainEntity = cFire;
		cFire.OnPlaced();

		//Message
		GameMessages.AddMessage(ScriptLocalization.Get("events/indians/camp"), point, "icon_indian");

		return true;
	}

	public static bool AttitudeAlreadyExists(GamePartyType type, PartyAttitude attitude)
	{
		for (int i = 0; i < Parties.Count; i++)
		{
			if (Parties[i].type == type && Parties[i].attitude == attitude)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Tries finished halls in list order and takes the first that yields a point outside its
	/// territory and above height 9.98. A zero result from RandomGroundPoint ends the whole spawn
	/// instead of moving on to the next hall.
	/// </summary>
	public static bool SpawnGang(GangEvent gEvent)
	{
		//Get position
		Vector3 point = Vector3.zero;
		Hall selectedCamp = null;
		foreach (Hall hall in GameBuildings.halls)
		{
			if (hall.Unfinished)
				continue;

			float d = hall.GetBorderDistance();
			// The search starts 50 past the hall's border and widens by 0.25 per rejected
			// candidate; for example, a border distance of 60 gives 110, then 110.25, then 110.5.
			Vector3 pos = RandomGroundPoint(hall.CachedTransform.position, d + 50f, 0.25f, 10f, 15f, 10);
			if (pos == Vector3.zero)
				return false;

			if (hall.PointInTerritory(pos))
				continue;

			if (Terrain.activeTerrain.SampleHeight(pos) <= 9.98f)
				continue;

			point = pos;
			selectedCamp = hall;
			break;
		}

		if (point == Vector3.zero)
			return false;

		//Clear any blocking objects
		ClusterManager2.RemoveCellObjectsWithingRadius(point, 8.5f, 
			new EntityType[] 
			{
				EntityType.Tree,
				EntityType.StoneMine,
				EntityType.Bush,
				EntityType.Flower,
				EntityType.Cactus,
				EntityType.Grass,
				EntityType.StonePiece
			});

		//Remove animals around
		ClusterManager2.RemoveCellObjectsWithingRadius(point, 26f, new EntityType[]
			{
				EntityType.Wolf,
				EntityType.Bear
			});

		//Give a name to the party
		PartyName name = GetPartyName(GamePartyType.Gang, gEvent.maxMembers);
		GameParty p = AddParty(name.name, GamePartyType.Gang, gEvent.startMood);
		// Each request modifier is drawn from the event's min to max range.
		p.requestDeniedModifier = Random.Range(gEvent.requestDeniedModifierMin,gEvent.requestDeniedModifierMax);
		p.requestGrantedModifier = Random.Range(gEvent.requestGrantedModifierMin,gEvent.requestGrantedModifierMax);
		p.requestMoneyModifier = Random.Range(gEvent.requestMoneyModifierMin,gEvent.requestMoneyModifierMax);
		p.requestGoodsModifier = Random.Range(gEvent.requestGoodsModifierMin,gEvent.requestGoodsModifierMax);
		p.requestGoodAmountModifier = Random.Range(gEvent.requestGoodAmountModifierMin,gEvent.requestGoodAmountModifierMax);
		p.requestTimeModifier = Random.Range(gEvent.requestTimeModifierMin,gEvent.requestTimeModifierMax);
		// Gangs are always Bad, with a random tribute multiplier and the fastest mood decay of any
		// party set up in this class.
		p.attitude = PartyAttitude.Bad;
		p.tributeMultiplier = Random.Range(0.25f,1f);
		p.moodReduceValue = 0.0016f;
		p.Mood = Random.Range(0f, 0.4f);
		//Create camp
		BanditCampfireNew cFire = (BanditCampfireNew)GameObjects.CreateObject(EntityType.BanditCampfireNew, point, Quaternion.identity, 1);
		cFire.dontDecompose = true;
		cFire.partyId = p.id;
		cFire.buildAtTime = GameManager.InGameTimeGone;
		p.mainEntity = cFire;
		cFire.OnPlaced();

		//Message
		GameMessages.AddMessage(string.Format(ScriptLocalization.Get("events/bandits/camp"), selectedCamp.cityName), point, "icon_bandit");

		return true;
	}

	/// <summary>
	/// Keeps drawing random names of the given type, recursing on each rejected draw, until one has
	/// at most maxMember members and no current party uses it.
	/// </summary>
	public static PartyName GetPartyName(GamePartyType type, int maxMember)
	{
		PartyName[] names = Instance.partyNamesList.names.Where(n => n.type == type).ToArray();
		PartyName name = names[Random.Range(0, names.Length)];
		if (name.Members > maxMember)
		{
			return GetPartyName(type, maxMember);
		}
		foreach (GameParty p in Parties)
		{
			if (p.partyName == name.name)
				return GetPartyName(type, maxMember);
		}
		return name;
	}

	/// <summary>
	/// Returns a random first name from the matching entry's male list for Male and from its female
	/// list otherwise, or an empty string if no entry has that name.
	/// </summary>
	public static string GetTribeNameFromParty(string partyName, HumanSex gender)
	{
		foreach (PartyName name in Instance.partyNamesList.names)
		{
			if (name.name == partyName)
			{
				if (gender == HumanSex.Male)
				{
					return name.membersMale[Random.Range(0, name.membersMale.Length)].firstName;
				}
				return name.membersFemale[Random.Range(0, name.membersFemale.Length)].firstName;
			}
		}

		return string.Empty;
	}

	private static List<Human> banditList = new List<Human>();

	/// <summary>
	/// Creates a party with a fresh id and registers it; the overload below registers an existing
	/// party as given, id included.
	/// </summary>
	public static GameParty AddParty(string name, GamePartyType type, float startMood)
	{
		GameParty p = new GameParty(name, type, startMood);
		p.id = NextFreeId();
		return AddParty(p);
	}

	public static GameParty AddParty(GameParty party)
	{
		Parties.Add(party);
		return party;
	}

	public static GameParty GetPartyById(int id)
	{
		foreach (GameParty p in Parties)
		{
			if (p.id == id)
				return p;
		}
		return null;
	}

	private static int NextFreeId()
	{
		LastId++;
		return LastId;
	}

	/// <summary>
	/// Returns Vector3.zero once every try is used up, and callers treat that as failure; tries 10
	/// allows 11 candidates. Each candidate lies on the circle edge and is normalized from height
	/// 10. A rejected candidate leads to a retry with the radius grown by nextRadius.
	/// </summary>
	public static Vector3 RandomGroundPoint(Vector3 center, float radius, float nextRadius = -0.1f, float mountainRadius = 0.4f, float normPoint = 2f, int tries = 10)
	{
		if (tries < 0)
			return Vector3.zero;

		tries--;

		Vector3 point = RandomUtils.RandomPointOnEdge(center, radius);
		point.y = 10f;
		point = ProceduralMap.NormalizePoint(point, normPoint, normPoint);

		//Check near and far from parties
		for (int i = 0; i < Parties.Count; i++)
		{
			// A point within 100 of any party's main entity is rejected.
			if (Vector3.Distance(point, Parties[i].mainEntity.CachedTransform.position) < 100f)
			{
				return RandomGroundPoint(center, radius + nextRadius, nextRadius, mountainRadius, normPoint, tries);
			}
		}
		bool isMountain = false;
		// A mountain counts if a collider tagged Mountain lies within 20, or a Mountain entity is
		// registered within 20.
		Collider[] mountainColliders = Physics.OverlapSphere(point, 20f, int.MinValue);
		foreach (Collider col in mountainColliders)
		{
			if (col.gameObject.tag == "Mountain")
			{
				isMountain = true;
			}
		}
		if (!isMountain)
			isMountain = ClusterManager2.EntityTypeWithingRadius(point, 20f, EntityType.Mountain);

		// The point is also rejected if any collider of the masked layers lies within
		// mountainRadius, if nothing on layer 8 is hit within 100 below, or if any layer 13 or 16
		// collider lies within 40.
		int mClose = Physics.OverlapSphere(point, mountainRadius, 268538880).Length;
		bool hit = Physics.Raycast(point, -Vector3.up, 100f, 1 << 8);
		int bCloseA = Physics.OverlapSphere(point, 40f, 1 << 13).Length;
		int bCloseE = Physics.OverlapSphere(point, 40f, 1 << 16).Length;

		if (isMountain || mClose > 0 || !hit || bCloseA > 0 || bCloseE > 0)
		{
			return RandomGroundPoint(center, radius + nextRadius, nextRadius, mountainRadius, normPoint, tries);
		}

		// Only every fourth river point is tested, each with a radius of 20.
		for (int i = 0; i < RiverGenerator.instance.guo.points.Length; i+=4)
		{
			if (VectorUtils.PointInRadius(point, 20f, RiverGenerator.instance.guo.points[i]))
			{
				return RandomGroundPoint(center, radius + nextRadius, nextRadius, mountainRadius, normPoint, tries);
			}
		}

		return point;
	}

	/// <summary>
	/// Places a bandit within 3 of the campfire, ties it to the party and the camp, and registers a
	/// cell object so the cluster system can spawn and despawn it.
	/// </summary>
	private static Human SpawnGangMember(string name, int gangId, GangEvent gEvent, BanditCampfireNew cFire)
	{
		Vector3 point = RandomUtils.RandomPoint(cFire.CachedTransform.position, 3f);
		point = ProceduralMap.NormalizePoint(point, 5f, 0f);
		Human human = GameCreatures.CreateHuman(EntityType.BanditNew);
		Transform cTr = human.CachedTransform;
		cTr.position = point;
		human.stance = HumanStance.Offensive;
		human.partyId = gangId;
		human.banditCampEntityId = cFire.EntityId;
		human.homeTownEntityId = 0;
		human.hired = false;
		// The int overload excludes the upper bound, so wantedLevel is 0 or 1.
		human.wantedLevel = UnityEngine.Random.Range(0, 2);
		human.banditType = BanditEventType.None;
		human.banditEventTimer = 0f;
		// A zero chance short-circuits, so Random.value returning exactly 0 cannot grant a weapon,
		// and a colt is only possible without a rifle. For example, a rifle chance of 0.3 gives a
		// rifle when Random.value is at most 0.3.
		human.HasRifle = gEvent.MembersChanceForRifle != 0f && Random.value <= gEvent.MembersChanceForRifle;
		human.HasColt = !human.HasRifle && (gEvent.MembersChanceForColt != 0f && Random.value <= gEvent.MembersChanceForColt);
		human.humanName = name;

		//add cell object for spawn/despawn
		CellObject2 cObj = GameUtils.ObjectPool.ListObjectPool<CellObject2>.Claim().Initialize(
			GameCreatures.GetHumanTypeByEntityType(EntityType.Bandit), 
			1, 
			human.templateIndex,
			human.CachedTransform.position, 
			Quaternion.identity, 
			ProceduralMap.Instance.GetBiomByPoint(human.CachedTransform.position), 
			true,
			false);
		cObj.Place(human);
		if (gEvent.onHorse)
		{
			GameCreatures.AddHorse(human);
		}

		return human;
	}

	/// <summary>
	/// Forwards the territory change to every party.
	/// </summary>
	public static void PlayerTerritoryIncreased()
	{
		foreach (GameParty p in Parties)
		{
			p.PlayerTerritoryIncreased();
		}
	}
}
