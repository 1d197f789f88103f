using System.Linq;
using BehaviorDesigner.Runtime;
using UnityEngine;
using Xunit;

// The in-game screens as the player opens them in a town founded from the start's wagon (the
// production tests' sawmill, warehouse, trading post and transport wagon, a tent that upgrades to a
// shack and a bank; a second town's trading post for a route): the profiles by selecting, the
// overviews, the map and the routes window from the bar's toggles, their buttons, and the tooltips
// of hovered widgets.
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
		SettlerScene.Resources(water, ProductionScene.Log, ProductionScene.Plank);
		BuildingType shack = SettlerScene.Building<Building>(EntityType.Shack, 4);
		BuildingType tent = SettlerScene.Building<Building>(EntityType.Workertent, 4);
		tent.nextUpgradeBuilding = shack;
		tent.canInstantUpgrade = tent.isResidentialBuilding = shack.isResidentialBuilding = true;
		tent.dRentTenant = shack.dRentTenant = new DifficultyInt();
		BuildingType bank = SettlerScene.Building<Bank>(EntityType.Bank, 0);
		SettlerScene.AddBuildingTypes(tent, shack, bank);
		pioneers.homeBuildings = new BuildingType[] { tent };
		foreach (BuildingType type in new[] { tent, shack, bank, ProductionScene.SawmillType, ProductionScene.TradingpostType, ProductionScene.WarehouseType })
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
		Assert.Equal(settler.humanName + " (population/pioneer)", human.nameLabel.text);
		RoundButton[] icons = human.needsGrid.GetComponentsInChildren<RoundButton>();
		Assert.Equal(new[] { "00_Water", "10_homeless" }, icons.Select(b => b.name));
		RoundButton need = icons[0];
		GameTooltip tooltip = ui.GetComponentInChildren<GameTooltip>();
		Hover(need.gameObject);
		Assert.True(GameTooltip.isVisible);
		Assert.Equal("resources/water", tooltip.text.text);
		Assert.Equal((settler.GetNeed("Water").Value * 100f).ToString("F1") + "/100", tooltip.description.text);
		// The bar's count of the town's pioneers (its three settlers), and its tooltip with their
		// plural name.
		HumanCounter counter = ui.GetComponentInChildren<HumanCounter>();
		Assert.Equal("3", counter.humansLabel.text);
		Hover(counter.gameObject);
		Assert.Equal("population/pioneer_pl", tooltip.text.text);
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

		// The overview map from its toggle: the town's marker; pressed again, it shuts.
		windows.mapToggleComp.SendMessage("OnClick");
		TestGame.Frames(2);
		Assert.True(windows.mapAnchor.activeSelf);
		Assert.Same(hall, MapController.Instance.bigMapOverlay.GetComponentInChildren<CityMarker>().hall);
		windows.mapToggleComp.SendMessage("OnClick");
		Assert.False(windows.mapAnchor.activeSelf);
		Assert.Null(MapController.Instance.bigMapOverlay.GetComponentInChildren<CityMarker>());

		// A warehouse: its planks in its profile's slots; its blacklist tab, a row for each good.
		Warehouse warehouse = TestGame.Spawn<Warehouse>(ProductionScene.WarehouseType, hall, new Vector3(-12f, 0f, 12f));
		warehouse.AddResource(null, EntityType.WoodenPlank, 20f);
		Select(warehouse);
		Assert.Equal(new[] { "10", "10" }, profile.warehouseUI.slotItems.Where(s => s.slot != null).Select(s => s.amountLabel.text));
		profile.blackListToggle.SendMessage("OnClick");
		TestGame.Frames(1);
		Assert.True(profile.warehouseBlacklistUIGO.activeSelf);
		Assert.Equal(GameResources.GetAllTypes(), profile.warehouseUI.blacklistSlotItems.Select(b => b.resType));

		// The routes window: a new route; the trading posts' markers on the transport map, this
		// town's and a second town's; planks picked for a slot of each post, loaded here and
		// unloaded there, 20 at a stop on the slots' sliders; the wagon's marker adds and starts it,
		// and it carries the warehouse's planks to the second town's warehouse.
		Hall far = TestGame.Hall(hall.CachedTransform.position + new Vector3(-150f, 0f, 0f));
		Warehouse farWarehouse = TestGame.Spawn<Warehouse>(ProductionScene.WarehouseType, far, new Vector3(-12f, 0f, 0f));
		Tradingpost farPost = TestGame.Spawn<Tradingpost>(ProductionScene.TradingpostType, far, new Vector3(0f, 0f, 12f));
		windows.routesToggleComp.SendMessage("OnClick");
		Assert.True(windows.routesAnchor.activeSelf);
		windows.routesAnchor.transform.Find("NewRoute").SendMessage("OnClick");
		TransportRoute route = Assert.Single(TransportRoutes.Instance.routes);
		TradingPostMarker[] markers = MapController.Instance.transportMapOverlay.GetComponentsInChildren<TradingPostMarker>();
		markers.Single(m => m.tradingPost == post).SendMessage("OnClick");
		markers.Single(m => m.tradingPost == farPost).SendMessage("OnClick");
		Assert.Equal(new[] { post, farPost }, route.posts.Select(p => p.tradingPost));
		TradingPostItem[] posts = TransportRoutes.Instance.postsGrid.GetComponentsInChildren<TradingPostItem>();
		Assert.Equal(new[] { hall.cityName, far.cityName }, posts.Select(p => p.tradingPostNameLabel.text));
		Pick(posts[0].slotItems[0].loadButton, ProductionScene.Plank);
		Pick(posts[1].slotItems[0].unloadButton, ProductionScene.Plank);
		foreach (TradingPostItem item in posts)
		{
			item.slotItems[0].AmountSlider.value = 0.4f;
		}
		Assert.Equal(new[] { "+20", "-20" }, posts.Select(p => p.slotItems[0].amountLabel.text));
		MapController.Instance.transportMapOverlay.GetComponentInChildren<TransportWagonMarker>().SendMessage("OnClick");
		Assert.True(wagon.routeStarted);
		// A stop: the wagon's tasks (its tree is blank) at its post, then on to the next post.
		System.Action stop = () => ProductionScene.Run(null, wagon, new TransporterDoTransport { transporterObject = TestGame.Variable<SharedObject>("building") },
			new TransporterSetNextPost { transporterObject = TestGame.Variable<SharedObject>("building") });
		stop();
		Assert.Equal(20f, wagon.storage.Sum(s => s.Amount));
		stop();
		Assert.Empty(wagon.storage);
		Assert.Equal(20f, farWarehouse.storage.Sum(s => s.Amount));
		// The wagon's profile: pause shows while its route runs; paused, play shows.
		Select(wagon);
		TestGame.Frames(4);
		Assert.True(UnitProfile.Instance.wagonPauseButton.activeSelf && !UnitProfile.Instance.wagonPlayButton.activeSelf);
		UnitProfile.Instance.wagonPauseButton.SendMessage("OnClick");
		TestGame.Frames(4);
		Assert.False(wagon.routeStarted);
		Assert.True(UnitProfile.Instance.wagonPlayButton.activeSelf && !UnitProfile.Instance.wagonPauseButton.activeSelf);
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

	// A slot's load or unload button opens the resource picker, and the player clicks the good in it
	// (left clicks: NGUI's touch id -1 while it sends them).
	static void Pick(GameObject button, ResourceType good)
	{
		UICamera.currentTouchID = -1;
		button.SendMessage("OnClick");
		GUIManager.Instance.resourcePickerGrid.GetComponentsInChildren<ResourcePicker>(true).Single(p => p.resourceType == good).SendMessage("OnClick");
		UICamera.currentTouchID = -100;
	}

	// The pointer resting on the object for a little more than the tooltip's delay.
	internal static void Hover(GameObject go)
	{
		UICamera.hoveredObject = go;
		TestGame.Frames(32);
	}
}
