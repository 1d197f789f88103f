using System;
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Xunit;

public class CrimeTests
{
	// A settler whose want (an attribute of his population that runs out, ticked by his life every
	// second) has lasted its crime time turns to its crime, as his tree's
	// HumanCheckCriminalActivity checks every second; the crime done raises his town's crime by
	// its weight.
	[Fact]
	public void ASettlerInWantLongEnoughTurnsCriminalAndHisCrimeRaisesTheTownsCrime()
	{
		CrimeScene.Start("1234");
		GameAttribute greed = new GameAttribute { key = "greed", name = "greed", startValue = 1f, substractTick = true, crime = CriminalActivity.Robbery, crimeAfterSeconds = 3f };
		greed.dTickValue.normal = 0.5f;
		Population pioneer = GameCreatures.GetPopulation(PopulationType.Pioneer);
		pioneer.attributes = pioneer.attributes.Concat(new[] { greed }).ToArray();
		Hall hall = TestGame.Hall(CrimeScene.Ground());
		Human settler = CrimeScene.Settler(hall);
		CrimeScene.Tree(settler, new HumanCheckCriminalActivity { humanObject = CrimeScene.HumanVariable(), tick = 1f });
		Engine.FrameStep = 0.25f;
		TestGame.FramesWhile(60, () => settler.criminalActivity == CriminalActivity.None);
		Assert.Equal(CriminalActivity.Robbery, settler.criminalActivity);
		Assert.Same(settler.attributes["greed"], settler.criminalValue);
		Assert.True(settler.criminalValue.BufferTime >= 3f);

		settler.SetCrimeDone(true);
		Assert.Equal(0.05f, hall.Crime, 4);
		TestGame.End();
	}

	// A bandit's wanted level rises with each crime (HumanIncrementWantedLevel, run by his tree)
	// up to the last level. Arrested (he gave up, the lawman took him into custody and gave him the
	// sheriff's cell), his own AI walks him into the cell, where the bounty of his level is paid
	// once, and lets him go when his level's jail time is over.
	[Fact]
	public void AnArrestedBanditServesHisWantedLevelsJailTimeAndHisBountyIsPaid()
	{
		CrimeScene.Start("1234", CrimeScene.WantedLevels);
		Hall hall = TestGame.Hall(CrimeScene.Ground());
		Sheriff sheriff = CrimeScene.Sheriff(hall, new Vector3(0f, 0f, 20f));
		CrimeScene.AddHumanType<Bandit>(EntityType.BanditNew, JobType.Bandit, t => { t.isNPC = true; t.hireAtStart = false; });
		Bandit bandit = CrimeScene.Human<Bandit>(EntityType.BanditNew, sheriff.CachedTransform.position + new Vector3(3f, 0f, 6f), 0);
		bandit.GaveUp = true;
		bandit.inCustody = true;
		bandit.OccupieWorkPosition(sheriff.workPositions[0]);
		CrimeScene.Tree(bandit, TestGame.Parent<Sequence>(new HumanIncrementWantedLevel { humanObject = CrimeScene.HumanVariable() },
			new HumanIncrementWantedLevel { humanObject = CrimeScene.HumanVariable() }, new HumanIncrementWantedLevel { humanObject = CrimeScene.HumanVariable() }));
		Engine.RunFrame();
		Assert.Equal(2, bandit.wantedLevel);
		int money = GameManager.Money;
		Engine.FrameStep = 0.25f;
		TestGame.FramesWhile(200, () => !bandit.inPrison);
		Assert.True(bandit.inPrison);
		Assert.Equal(money + 500, GameManager.Money);
		bandit.CollectBounty();
		Assert.Equal(money + 500, GameManager.Money);

		Time.timeScale = 10f;
		TestGame.FramesWhile(100, () => bandit.inPrison);
		Assert.False(bandit.inPrison);
		Assert.InRange(bandit.statusTime, 120f, 200f);
		Assert.True(bandit.leavesTown);
		TestGame.End();
	}

	// A criminal held in the sheriff's cell is sentenced: his tree finds the town's free gibbet
	// and plans the execution (GibbetFindFreeGibbet, GibbetSetExecution); the player's Hang button
	// (Gibbet.HangSomeone) hangs him, which lowers the town's crime by a half, and the crime warning
	// that the town's high crime raised goes once the crime is low again.
	[Fact]
	public void TheGibbetHangsTheJailedCriminalAndTheTownsCrimeFalls()
	{
		CrimeScene.Start("1234");
		Hall hall = TestGame.Hall(CrimeScene.Ground());
		Sheriff sheriff = CrimeScene.Sheriff(hall, new Vector3(0f, 0f, 20f));
		Gibbet gibbet = CrimeScene.Gibbet(hall, new Vector3(20f, 0f, 0f));
		Human criminal = CrimeScene.Settler(hall);
		criminal.criminalActivity = CriminalActivity.Murder;
		criminal.SetCrimeDone(true);
		criminal.OccupieWorkPosition(sheriff.workPositions[0]);
		criminal.CachedTransform.position = sheriff.workPositions[0].positionTransform.position;
		hall.Crime = 0.8f;
		Assert.Contains(WarningItemManager.warningItems, w => w is CrimeWarningItem && ((CrimeWarningItem)w).halls.Contains(hall));

		Sequence sentence = TestGame.Parent<Sequence>(new GibbetFindFreeGibbet { humanObject = CrimeScene.HumanVariable(), buildingResult = TestGame.Variable<SharedObject>("gibbet") },
			new GibbetSetExecution { gibbetObject = TestGame.Variable<SharedObject>("gibbet"), executionPlaned = true, executionInProgress = false, executionDone = false, hungHuman = new SharedObject() });
		CrimeScene.Tree(criminal, sentence, TestGame.Variable<SharedObject>("gibbet"));
		Engine.RunFrame();
		Assert.True(gibbet.executionPlanned);

		gibbet.HangSomeone();
		Engine.RunFrame();
		Assert.Same(criminal, gibbet.HungHuman);
		Assert.True(criminal.IsDead && criminal.Hang);
		Assert.Null(sheriff.workPositions[0].occupiedBy);
		Assert.Equal(0.3f, hall.Crime, 4);
		Engine.FrameStep = 1f / 3f;
		TestGame.Frames(20);
		Assert.False(gibbet.executionPlanned);
		Assert.Same(criminal, gibbet.HungHuman);
		Assert.DoesNotContain(WarningItemManager.warningItems, w => w is CrimeWarningItem);
		TestGame.End();
	}

	// Once a minute the GameParties check the gang events: the one that has come camps a gang of
	// its members on a ring 50 beyond the town's border, hostile and in a low mood, with a message
	// to the player; the event's cooldown starts, and no second gang comes past its maximum.
	[Fact]
	public void AGangCampsBesideTheTownWhenItsEventComes()
	{
		CrimeScene.Start("1234", roots => CrimeScene.Parties(roots, new GangEvent { cooldown = 60f, maxGangs = 1, maxMembers = 5 }, null));
		CrimeScene.Gangs();
		Hall hall = TestGame.Hall(CrimeScene.Ground());
		CrimeScene.RunUntilParties(1);
		GameParty gang = Assert.Single(GameParties.Parties);
		Assert.Equal("Dalton Gang", gang.partyName);
		Assert.Equal(GamePartyType.Gang, gang.type);
		Assert.Equal(PartyAttitude.Bad, gang.attitude);
		Assert.InRange(gang.Mood, 0f, 0.4f);
		Assert.Equal(60f, GameParties.gangEventCooldown);
		BanditCampfireNew camp = Assert.IsType<BanditCampfireNew>(gang.mainEntity);
		Assert.Same(camp, GameObjects.FindObjectById(camp.EntityId));
		Vector3 at = camp.CachedTransform.position;
		Assert.False(hall.PointInTerritory(at));
		Assert.InRange(Vector3.Distance(at, hall.CachedTransform.position), hall.GetBorderDistance() + 45f, hall.GetBorderDistance() + 55f);
		Human[] members = GameCreatures.Humans.Where(h => h.partyId == gang.id).ToArray();
		Assert.Equal(3, members.Length);
		Assert.All(members, h => Assert.True(h is Bandit && h.homeTownEntityId == camp.EntityId && !h.hired));
		Assert.Same(members[0], gang.Leader);
		Assert.Contains(GameMessages.messages, m => m.icon == "icon_bandit");

		TestGame.Frames(7);
		Assert.Single(GameParties.Parties);
		TestGame.End();
	}

	// The tribes' events, checked every minute too, camp a tribe on a ring just inside the map's
	// edge: the first one hostile, with a low tribute's worth and a fast falling mood, a later one
	// neutral; each camp has its chief and its members, named after the tribe.
	[Fact]
	public void TheFirstTribeIsHostileAndTheNextNeutral()
	{
		CrimeScene.Start("1234", roots => CrimeScene.Parties(roots, null, new IndianEvent { maxTribes = 2, startMood = 0.5f }));
		CrimeScene.Tribes();
		CrimeScene.RunUntilParties(2);
		Assert.Equal(2, GameParties.TribeAmount);
		GameParty hostile = GameParties.Parties[0], neutral = GameParties.Parties[1];
		Assert.Equal(PartyAttitude.Bad, hostile.attitude);
		Assert.Equal(0.25f, hostile.tributeMultiplier);
		Assert.InRange(hostile.Mood, 0.24f, 0.25f);
		Assert.Equal(PartyAttitude.Neutral, neutral.attitude);
		Assert.Equal(1f, neutral.tributeMultiplier);
		Assert.InRange(neutral.Mood, 0.39f, 0.55f);
		Assert.NotEqual(hostile.partyName, neutral.partyName);
		foreach (GameParty tribe in GameParties.Parties)
		{
			IndianCampfire camp = Assert.IsType<IndianCampfire>(tribe.mainEntity);
			Vector3 fromCentre = camp.CachedTransform.position - ProceduralMap.Instance.Center;
			Assert.InRange(new Vector2(fromCentre.x, fromCentre.z).magnitude, 225f, 240f);
			Human[] members = GameCreatures.Humans.Where(h => h.partyId == tribe.id).ToArray();
			Assert.Equal(new[] { "Chief Red", "Morning", "Morning" }, members.Select(h => h.humanName).OrderBy(n => n));
		}
		TestGame.End();
	}

	// A tribe whose camp has died out (its people dead, the camp decomposes, the minute check
	// removes the party) pauses the tribes' events for a while; a new game starts without that
	// pause (GameParties.Reset, which the New Game button's ResetGame calls).
	[Fact]
	public void ADeadTribesPauseEndsWithItsGame()
	{
		Action<List<GameObject>> tribes = roots => CrimeScene.Parties(roots, null, new IndianEvent { maxTribes = 1 });
		CrimeScene.Start("1234", tribes);
		CrimeScene.Tribes();
		CrimeScene.RunUntilParties(1);
		GameParty tribe = Assert.Single(GameParties.Parties);
		foreach (Human member in GameCreatures.Humans.Where(h => h.partyId == tribe.id).ToArray())
		{
			member.Die();
		}
		Time.timeScale = 3f;
		TestGame.FramesWhile(100, () => GameParties.Parties.Count > 0);
		Assert.Empty(GameParties.Parties);
		Assert.True(tribe.mainEntity.IsDespawned);
		Assert.Equal(GameParties.Instance.partyDiedSpawnPause, GameParties.indianEventCooldown);
		// A party whose camp is gone (as a save without it loads it) is removed at the check too.
		GameParties.AddParty("Sioux", GamePartyType.Indian, 0.5f);
		TestGame.FramesWhile(400, () => GameParties.Parties.Count > 0);
		Assert.Empty(GameParties.Parties);
		Program.Quit();

		CrimeScene.Start("1234", tribes);
		CrimeScene.Tribes();
		CrimeScene.RunUntilParties(1);
		Assert.Single(GameParties.Parties);
		TestGame.End();
	}

	// The player widens the town's territory (the expand button): the tribes take it badly, their
	// mood falls and they send a request, which opens the request window and shows its icon; while
	// the request is open a second widening asks nothing more. Unanswered, the request runs out
	// after its duration (the minute check), the window shuts and the tribe's request cooldown runs.
	[Fact]
	public void WideningTheTerritoryAngersTheTribeWhoseRequestRunsOut()
	{
		CrimeScene.Start("1234", roots => { CrimeScene.Territories(roots); CrimeScene.Parties(roots, null, new IndianEvent { maxTribes = 1, startMood = 0.5f }); });
		CrimeScene.Tribes();
		Hall hall = TestGame.Hall(CrimeScene.Ground());
		CrimeScene.RunUntilParties(1);
		GameParty tribe = GameParties.Parties[0];
		float mood = tribe.Mood;
		int money = GameManager.Money;
		hall.ExpandTerritory();
		Assert.Equal(money - 500, GameManager.Money);
		Assert.Equal(mood - 0.1f, tribe.Mood, 4);
		GamePartyRequest request = Assert.Single(GameParties.Requests);
		Assert.Same(tribe, request.fromParty);
		Assert.True(GUIWindows.Instance.requestUiGO.activeSelf);
		Assert.Equal(tribe.partyName, GUIWindows.Instance.requestUI.requestTitleLabel.text);
		mood = tribe.Mood;
		hall.ExpandTerritory();
		Assert.Single(GameParties.Requests);
		Assert.Equal(mood - 0.1f, tribe.Mood, 4);
		Engine.RunFrame();
		Assert.Same(request, Assert.Single(GameRequestsUI.requestItems).request);

		Time.timeScale = 3f;
		TestGame.FramesWhile(200, () => GameParties.Requests.Count > 0);
		Assert.Empty(GameParties.Requests);
		Assert.InRange(tribe.lastRequestTime, request.requestedAtTime + GameParties.Instance.requestDuration, GameManager.InGameTimeGone);
		Assert.False(GUIWindows.Instance.requestUiGO.activeSelf);
		Engine.RunFrame();
		Assert.Empty(GameRequestsUI.requestItems);
		TestGame.End();
	}

	// The player opens the diplomacy window (its toggle): a card for each party; the card's tribute
	// button costs 1000 and raises the party's mood by a tenth of its tribute's worth, and the card
	// shows the party's message and its new mood.
	[Fact]
	public void ATributeRaisesTheGangsMoodByItsWorth()
	{
		CrimeScene.Start("1234", roots => CrimeScene.Parties(roots, new GangEvent { maxGangs = 1, maxMembers = 5 }, null));
		CrimeScene.Gangs();
		TestGame.Hall(CrimeScene.Ground());
		CrimeScene.RunUntilParties(1);
		GameParty gang = GameParties.Parties[0];
		GUIWindows.Instance.diplomacyToggleComp.SendMessage("OnClick");
		Assert.True(GUIWindows.Instance.diplomacyAnchor.activeSelf);
		DiplomacyCard card = Assert.Single(GUIWindows.Instance.diplomacyAnchor.GetComponent<DiplomacyUI>().cards);
		Assert.Same(gang, card.party);
		Assert.Equal(gang.partyName, card.partyNameLabel.text);
		Assert.False(card.tradeGO.activeSelf);
		float mood = gang.Mood;
		int money = GameManager.Money;
		card.Tribute();
		Assert.Equal(money - 1000, GameManager.Money);
		Assert.Equal(mood + 0.1f * gang.tributeMultiplier, gang.Mood, 4);
		Engine.RunFrame();
		Assert.Equal(gang.Mood, card.moodScrollbar.value);
		Assert.True(card.messageLabel.gameObject.activeSelf);
		TestGame.End();
	}

	// A gang in a bad mood whose camp is an hour old raids the nearest town by day: its camp sends
	// two or three of its fighters (a normal game) against the town's finished buildings, never
	// against one still being built, and waits an hour or more before the next raid.
	[Fact]
	public void AGangInABadMoodRaidsTheNearestTownsFinishedBuildings()
	{
		CrimeScene.Start("1234", roots => CrimeScene.Parties(roots, new GangEvent { maxGangs = 1, maxMembers = 5 }, null));
		CrimeScene.Gangs();
		Hall hall = TestGame.Hall(CrimeScene.Ground());
		CrimeScene.Sheriff(hall, new Vector3(0f, 0f, 20f), 0);
		CrimeScene.RunUntilParties(1);
		GameParty gang = GameParties.Parties[0];
		BanditCampfireNew camp = (BanditCampfireNew)gang.mainEntity;
		Engine.RunFrame();
		Assert.Equal(0f, camp.lastTribeAttackTime);
		// The gang's mood has fallen; an hour of the game goes by (the game's clock, as a save an
		// hour later would set it: running it frame by frame would take minutes).
		gang.Mood = 0.1f;
		GameManager.InGameTimeGone += 3600f;
		TestGame.FramesWhile(10, () => camp.lastTribeAttackTime == 0f);
		Assert.InRange(camp.lastTribeAttackTime, GameManager.InGameTimeGone + 3599f, GameManager.InGameTimeGone + 5800f);
		Human[] raiders = GameCreatures.Humans.Where(h => h.partyId == gang.id && h.attackTarget != null).ToArray();
		Assert.InRange(raiders.Length, 2, 3);
		Assert.All(raiders, h => Assert.True(h.attackTarget == hall && h.keepOnHorse && h.AttackOnSight));
		TestGame.End();
	}

	// The hall's tree asks for a bandit camp (HallCampSpawner): when the town's camp event has come
	// a camp of its tents is set up on a ring around its fire, away from the town, and the event's
	// cooldown starts; a tent that is hit calls the camp's defenders out, one at each tent, no more
	// than the event's number.
	[Fact]
	public void ACampOfBanditsSetsUpNearTheTownAndItsDefendersComeOutWhenATentIsHit()
	{
		CrimeScene.Start("42", CrimeScene.BanditCamps);
		CrimeScene.BanditCampTypes();
		Hall hall = TestGame.Hall(CrimeScene.Ground());
		CrimeScene.Tree(hall, new HallCampSpawner { buildingObject = TestGame.Variable<SharedObject>("building") }).RestartWhenComplete = true;
		TestGame.FramesWhile(10, () => hall.banditCampsNearby == 0);
		BanditCampfire camp = Assert.Single(GameObjects.Objects.Values.OfType<BanditCampfire>());
		Assert.Equal(hall.EntityId, camp.hallEntityId);
		Assert.Equal(1, hall.banditCampsNearby);
		Assert.Equal(600f, hall.banditCampCooldown);
		Bandittent[] tents = GameBuildings.Buildings.OfType<Bandittent>().ToArray();
		Assert.Equal(2, tents.Length);
		Assert.All(tents, t => Assert.Equal(6f, Vector3.Distance(t.CachedTransform.position, camp.CachedTransform.position), 3));
		Assert.Contains(GameMessages.messages, m => m.icon == "icon_bandit");

		Human settler = CrimeScene.Settler(hall);
		tents[0].Hit(settler, 5);
		tents[1].Hit(settler, 5);
		Human[] defenders = GameCreatures.Humans.Where(h => h.banditCampEntityId == camp.EntityId).ToArray();
		Assert.Equal(2, defenders.Length);
		Assert.Equal(2, camp.defendersSpawned);
		Assert.Same(defenders[0], defenders[1].banditLeader);
		TestGame.End();
	}

	// A fight: an armed pioneer of the town and a gang's bandit hit each other (the game's
	// CreatureHit task, as their trees run it): both are wounded, the bandit's shot leaves the
	// pioneer bleeding, and the pioneer fights back at the one who shot him.
	[Fact]
	public void AnArmedPioneerAndABanditWoundEachOther()
	{
		CrimeScene.Start("1234", roots => CrimeScene.Parties(roots, new GangEvent { maxGangs = 1, maxMembers = 5 }, null));
		CrimeScene.Gangs();
		TestGame.Settle();
		Human pioneer = WorldEventHandler.Instance.Humans.Get()[0];
		CrimeScene.RunUntilParties(1);
		Bandit bandit = GameCreatures.Humans.OfType<Bandit>().First();
		pioneer.HasColt = bandit.HasColt = true;
		for (int i = 0; i < 20 && (pioneer.Health == 1f || bandit.Health == 1f); i++)
		{
			TestGame.Run(new CreatureHit { fromCreatureObject = new SharedObject { Value = bandit }, targetCreatureObject = new SharedObject { Value = pioneer } });
			TestGame.Run(new CreatureHit { fromCreatureObject = new SharedObject { Value = pioneer }, targetCreatureObject = new SharedObject { Value = bandit } });
		}
		Assert.True(pioneer.Health < 1f && bandit.Health < 1f);
		Assert.True(pioneer.IsBleeding);
		Assert.Same(bandit, pioneer.attackTarget);
		TestGame.Frames(2);
		TestGame.End();
	}
}
