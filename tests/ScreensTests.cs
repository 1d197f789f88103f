using System.Linq;
using UnityEngine;
using Xunit;

// The in-game screens as the player opens them in a town founded from the start's wagon (the
// production tests' sawmill, trading post and transport wagon, a tent that upgrades to a shack and
// a bank): the profiles by selecting, the overviews and the routes window from the bar's toggles,
// their buttons, and the tooltips of hovered widgets.
public class ScreensTests
{
	[Fact]
	public void TheScreensShowTheGamesState()
	{
		ProductionScene.Start("5");
		Population pioneers = GameCreatures.gc.populations[0];
		ResourceType water = SettlerScene.Resource(EntityType.Water);
		water.icon = water.iconSmall = ScriptableObject.CreateInstance<GameSprite>();
		water.icon.spriteName = "res_icon_water";
		pioneers.needs = new GameType[] { water };
		SettlerScene.Resources(water);
		BuildingType shack = SettlerScene.Building<Building>(EntityType.Shack, 4);
		BuildingType tent = SettlerScene.Building<Building>(EntityType.Workertent, 4);
		tent.nextUpgradeBuilding = shack;
		tent.canInstantUpgrade = tent.isResidentialBuilding = shack.isResidentialBuilding = true;
		tent.dRentTenant = shack.dRentTenant = new DifficultyInt();
		BuildingType bank = SettlerScene.Building<Bank>(EntityType.Bank, 0);
		SettlerScene.AddBuildingTypes(tent, shack, bank);
		pioneers.homeBuildings = new BuildingType[] { tent };
		foreach (BuildingType type in new[] { tent, shack, bank, ProductionScene.SawmillType, ProductionScene.TradingpostType })
		{
			type.titleLocFile = ScriptableObject.CreateInstance<GameLocalisation>();
			type.titleLocFile.I18n = "buildings/" + type.entityType.ToString().ToLower();
			type.spritePictureFile = type.spriteIconSmallFile = ScriptableObject.CreateInstance<GameSprite>();
		}
		GUIWindows windows = GUIWindows.Instance;
		GameObject ui = windows.gameObject;

		// The start's wagon, then the town it founds.
		Select(WorldEventHandler.Instance.Units.Get()[0]);
		Assert.True(windows.unitAnchor.activeSelf);
		Assert.Equal("units/settlerwagon", UnitProfile.Instance.nameLabel.text);
		Assert.True(UnitProfile.Instance.settlerWagonUI.activeSelf);
		Hall hall = TestGame.Settle();
		Select(hall);
		BuildingProfileUI profile = BuildingProfileUI.Instance;
		Assert.True(windows.buildingProfileAnchor.activeSelf);
		Assert.Equal("BUILDINGS/HALL", profile.titleFinished.text);
		Assert.True(profile.hallTradingUIGO.activeSelf);
		Assert.Equal(4, HallUI.Instance.slotItems.Count);

		// The sawmill's worker, once a settler has taken its job; its work area may be moved.
		ProductionScene.SawmillType.cruisingRadius = 20f;
		ProductionScene.SawmillType.canChangeCruisingRadius = true;
		Building sawmill = TestGame.Spawn<Building>(ProductionScene.SawmillType, hall, new Vector3(12f, 0f, 0f));
		TestGame.FramesWhile(60, () => sawmill.jobs[0].employeeId == 0);
		Select(sawmill);
		Assert.Equal("menu/personal (1/1)", profile.personalLineLabel.text);
		ProfileItem worker = profile.personalTable.GetComponentInChildren<ProfileItem>();
		Assert.Equal(sawmill.jobs[0].employeeId, worker.human.EntityId);
		// Its work area: the zone button, left-clicked, shows the area's light circle, which follows
		// the pointer until a left click on the ground sets it there.
		UICamera.currentTouchID = -1;
		worker.zoneButton.SendMessage("OnClick");
		UICamera.currentTouchID = -100;
		Vector3 area = sawmill.CachedTransform.position + new Vector3(6f, 0f, 4f);
		BuildingScene.PointAt(area);
		Vector3 circle = Object.FindObjectOfType<LightCircle>().transform.position;
		Assert.True(Vector2.Distance(new Vector2(area.x, area.z), new Vector2(circle.x, circle.z)) < 0.01f);
		WorldEventHandler.Instance.SetCircle.TryStart();
		Assert.False(WorldEventHandler.Instance.MoveCircle.Active);
		Assert.True(Vector2.Distance(new Vector2(6f, 4f), new Vector2(sawmill.jobs[0].relativePosition.x, sawmill.jobs[0].relativePosition.z)) < 0.01f);
		// Its pause button (the one shown while it runs): out of service, its stop icon over it at
		// the second's tick; the button shown then unpauses it, and the icon goes.
		Assert.True(profile.productionUnPauseBtn.activeSelf);
		profile.productionUnPauseBtn.SendMessage("OnClick");
		TestGame.Frames(31);
		Assert.True(sawmill.IsOutOfService);
		Transform icon = Assert.Single(sawmill.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("buildingstop"));
		profile.productionPauseBtn.SendMessage("OnClick");
		TestGame.Frames(31);
		Assert.False(sawmill.IsOutOfService);
		Assert.False(icon.gameObject.activeSelf);

		// A settler: its name, its need and that it is homeless; the need's round icon's tooltip
		// shows after the delay.
		Human settler = GameCreatures.Humans.First(h => h.jobBuilding == null);
		Select(settler);
		HumanProfile human = windows.profileAnchor.GetComponent<HumanProfile>();
		Assert.Same(settler, human.human);
		Assert.StartsWith(settler.humanName, human.nameLabel.text);
		RoundButton[] icons = human.needsGrid.GetComponentsInChildren<RoundButton>();
		Assert.Equal(new[] { "00_Water", "10_homeless" }, icons.Select(b => b.name));
		RoundButton need = icons[0];
		GameTooltip tooltip = ui.GetComponentInChildren<GameTooltip>();
		Hover(need.gameObject);
		Assert.True(GameTooltip.isVisible);
		Assert.Equal("resources/water", tooltip.text.text);
		Assert.Equal((settler.GetNeed("Water").Value * 100f).ToString("F1") + "/100", tooltip.description.text);
		Hover(Terrain.activeTerrain.gameObject);
		Assert.False(GameTooltip.isVisible);
		// Its stop button: in the player's hands and standing, it shows the idle icon over its head.
		human.stopMovingButton.SendMessage("OnClick");
		TestGame.Frames(32);
		Assert.True(settler.HasIcon("Zzz"));

		// A tent's upgrade button: a shack in its place.
		Building tentInTown = TestGame.Spawn<Building>(tent, hall, new Vector3(-12f, 0f, 0f));
		Select(tentInTown);
		Assert.True(profile.upgradeGO.activeSelf);
		profile.upgradeGO.SendMessage("OnClick");
		Assert.Equal(EntityType.Shack, WorldEventHandler.Instance.SelectedBuilding.Get().entityType);
		Assert.True(tentInTown.IsDespawned);

		// The bank: a loan taken and repaid.
		int money = GameManager.Money;
		Select(TestGame.Spawn<Bank>(bank, hall, new Vector3(0f, 0f, -12f)));
		Assert.True(profile.bankUI.activeSelf);
		profile.increaseBorrowedMoneyBtn.SendMessage("OnClick");
		Assert.Equal(money + 2500, GameManager.Money);
		Assert.Equal("$2,500", profile.currentCreditLabel.text);
		Assert.Equal("$100", profile.currentInterestLabel.text);
		profile.decreaseBorrowedMoneyBtn.SendMessage("OnClick");
		Assert.Equal(money, GameManager.Money);
		Assert.Equal(0, GameManager.BorrowedMoney);

		// The trading post's wagon button, and the wagon bought.
		Tradingpost post = TestGame.Spawn<Tradingpost>(ProductionScene.TradingpostType, hall, new Vector3(0f, 0f, 12f));
		Select(post);
		profile.transportWagonBtn.SendMessage("OnClick");
		TransportWagon wagon = (TransportWagon)WorldEventHandler.Instance.Units.Get().Last();
		Select(wagon);
		Assert.Equal("units/wagon", UnitProfile.Instance.nameLabel.text);
		Assert.True(UnitProfile.Instance.transportWagonUI.activeSelf);
		Assert.Equal(4, UnitProfile.Instance.slotItems.Count);

		// The city overview: the town, and its inhabitants with their mood's tooltip.
		windows.cityOverviewToggleComp.SendMessage("OnClick");
		CityOverview overview = CityOverview.Instance;
		Assert.True(windows.cityOverviewAnchor.activeSelf);
		Assert.Equal(hall.cityName, overview.cityName.value);
		overview.inhabitantsToggle.SendMessage("OnClick");
		InhabitantItem[] inhabitants = overview.inhabitantsTable.GetComponentsInChildren<InhabitantItem>();
		Assert.Equal(GameCreatures.Humans.Count, inhabitants.Length);
		Hover(inhabitants[0].tooltip.gameObject);
		Assert.Equal("human/attributes/mood 100/100", tooltip.text.text);

		// The population levels: the pioneers unlocked, their need.
		windows.popLevelsToggleComp.SendMessage("OnClick");
		PopulationLevels levels = windows.popLevelsAnchor.GetComponent<PopulationLevels>();
		Assert.False(windows.cityOverviewAnchor.activeSelf);
		Assert.True(levels.headsActive[0].activeSelf);
		Assert.Equal("Water", Assert.Single(levels.needsGrids[0].GetComponentsInChildren<RoundButton>()).id);

		// The routes window: a new route, and the trading post's marker on the transport map.
		windows.routesToggleComp.SendMessage("OnClick");
		Assert.True(windows.routesAnchor.activeSelf);
		windows.routesAnchor.transform.Find("NewRoute").SendMessage("OnClick");
		TransportRoute route = Assert.Single(TransportRoutes.Instance.routes);
		MapController.Instance.transportMapOverlay.GetComponentInChildren<TradingPostMarker>().SendMessage("OnClick");
		Assert.Same(post, Assert.Single(route.posts).tradingPost);
		Assert.Equal(hall.cityName, TransportRoutes.Instance.postsGrid.GetComponentInChildren<TradingPostItem>().tradingPostNameLabel.text);
		TestGame.End();
	}

	// A left click on the entity as InputController's release takes it, the pointer over the world
	// for a frame and the entity under it (as the camera's ray finds it): it becomes the selection (a
	// building, the selected building), then the windows' hide and show events; and two frames, in
	// which the screen's rows fill and its lines count them.
	static void Select(GameEntity entity)
	{
		WorldEventHandler events = WorldEventHandler.Instance;
		UICamera.hoveredObject = Terrain.activeTerrain.gameObject;
		Engine.RunFrame();
		InputController.SelectedEntities.Clear();
		if (!(entity is Building))
		{
			InputController.SelectedEntities.Add(entity);
		}
		events.SelectBuilding.TryStop();
		events.SelectBuilding.TryStart(entity as Building);
		GUIWindows.Instance.TryHideInfo();
		events.HideCreatureProfile.TryStart();
		events.HideUnitProfile.TryStart();
		events.HideBuildingProfile.TryStart();
		events.ShowCreatureProfile.TryStart();
		events.ShowUnitProfile.TryStart();
		events.ShowBuildingProfile.TryStart();
		TestGame.Frames(2);
	}

	// The pointer resting on the object for a little more than the tooltip's delay.
	static void Hover(GameObject go)
	{
		UICamera.hoveredObject = go;
		TestGame.Frames(32);
	}
}
