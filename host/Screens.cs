// The scene's in-game screens, as the scene file holds them: the building, human and unit profiles,
// the city overview, the population levels, the transport routes window, the overview map and the
// tooltip, with the widgets that their scripts reach (blank where they only show art), their buttons
// and toggles wired to the methods that they call, and the prefabs that they spawn from the Gui pool.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Program
{
	// The screens under the UI root, on the windows' anchors; returns the prefabs that they spawn
	// from the Gui pool.
	static GameObject[] Screens(GUIWindows windows, Transform ui, Transform prefabs, UIAtlas atlas)
	{
		BuildingProfile(windows, ui, atlas);
		HumanProfile(windows, atlas);
		UnitProfile(windows, atlas);
		Overviews(windows, ui, atlas);
		Routes(windows, ui, atlas);
		Map(windows, ui);
		// The tooltip that the hovered widgets show, placed by the UI's camera, its widgets under it.
		GameTooltip tooltip = Child(ui, "Tooltip").AddComponent<GameTooltip>();
		tooltip.uiCamera = ui.GetComponentInChildren<UICamera>(true).GetComponent<Camera>();
		tooltip.tooltipRoot = tooltip.gameObject;
		Blank(tooltip, atlas);
		return ScreenPrefabs(prefabs, atlas);
	}

	// The building profile on its panel's animation (selecting a building opens it): the hall's trade
	// panel, which the profile shows for a hall (a window of its own that stays active, as the
	// hall's window in GUIWindows slides rather than shuts), with four trade slots on the hall's
	// places 0 to 3; the warehouse panel (a slot on each of a warehouse's nine places, and on the
	// nine more of a big warehouse's) and its tabs (one radio group); the buttons: upgrade, the
	// loan's borrow and repay, the station's contracts, the wagons, the territory, the hotel, the
	// gibbet, the pickup, the stable, the cemetery and the pauses.
	static void BuildingProfile(GUIWindows windows, Transform ui, UIAtlas atlas)
	{
		Transform anchor = windows.buildingProfileAnchor.transform;
		windows.buildingProfileAnimation = anchor.gameObject.AddComponent<Animation>();
		BuildingProfileUI profile = anchor.gameObject.AddComponent<BuildingProfileUI>();
		HallUI hallUI = profile.hallTradingUI = Ui<HallUI>(ui, "HallTrading");
		profile.hallTradingUIGO = hallUI.gameObject;
		hallUI.slotGrid = Ui<UIGrid>(hallUI.transform, "Slots");
		hallUI.slotPositions = Places(hallUI.slotGrid.transform, 4);
		hallUI.storagePositions = new int[] { 0, 1, 2, 3 };
		profile.warehouseUI = Blank(Ui<WarehouseUI>(anchor, "WarehouseWares"), atlas);
		profile.warehouseUI.slotPositions = Places(profile.warehouseUI.normalWarehouse.transform, 9).Concat(Places(profile.warehouseUI.largeWarehouse.transform, 9)).ToArray();
		profile.warehouseUI.storagePositions = Enumerable.Range(0, 18).ToArray();
		profile.warehouseWaresUIGO = profile.warehouseUI.gameObject;
		Blank(profile, atlas);
		Tabs(2, profile, (profile.infoToggle, "SetInfoTab"), (profile.blackListToggle, "SetWarehouseBlacklistTab"), (profile.slotListToggle, "SetWarehouseSlotlistTab"));
		Buttons(profile, (profile.upgradeGO, "Upgrade"), (profile.increaseBorrowedMoneyBtn.gameObject, "BorrowMoney"), (profile.decreaseBorrowedMoneyBtn.gameObject, "RepayMoney"),
			(profile.settlerWagonBtn.gameObject, "BuySettlerWagon"), (profile.transportWagonBtn.gameObject, "BuyTransportWagon"), (profile.expandTerritoryBtn.gameObject, "ExpandTerritory"),
			(profile.hotelUpgradeSettlerBtn.gameObject, "HotelUpgrade"), (profile.hotelUpgradeMerchantsBtn.gameObject, "HotelUpgrade"), (profile.hangBtn.gameObject, "Hang"),
			(profile.instantPickupBtn, "InstantPickup"), (profile.sellHorsesBtn, "SellHorses"), (profile.digUpGraveyardBtn, "DigUpCemetery"));
		// The pause buttons of the production and of the building site: each shows the state (the
		// "unpause" one while running), and a click turns it over.
		Buttons(profile, (profile.productionUnPauseBtn, "PauseProduction"), (profile.productionPauseBtn, "UnpauseProduction"), (profile.csUnPauseBtn, "PauseProduction"),
			(profile.csPauseBtn, "UnpauseProduction"));
		Buttons(windows, (profile.contractsIcon, "ToggleContracts"));
	}

	// The human profile on its panel's animation (selecting a settler opens it): hire, fire,
	// upgrade, the work's start and stop, the horse and the patrol area.
	static void HumanProfile(GUIWindows windows, UIAtlas atlas)
	{
		windows.profileAnimation = windows.profileAnchor.AddComponent<Animation>();
		HumanProfile profile = Blank(windows.profileAnchor.AddComponent<HumanProfile>(), atlas);
		Buttons(profile, (profile.hireButton, "Hire"), (profile.fireButton, "Fire"), (profile.upgradeBtn, "Upgrade"), (profile.startMovingButton, "StartAI"),
			(profile.stopMovingButton, "StopAI"), (profile.hireUnmountHorse, "UnmountHorse"), (profile.patrolAreaBtn, "SetRadius"));
	}

	// The unit profile on its panel's animation (selecting a wagon opens it): the settler wagon's
	// settle button, a transport wagon's four load places and its route's play, pause and stop
	// buttons, a selection's start and stop of its work.
	static void UnitProfile(GUIWindows windows, UIAtlas atlas)
	{
		windows.unitAnimation = windows.unitAnchor.AddComponent<Animation>();
		UnitProfile profile = Blank(windows.unitAnchor.AddComponent<UnitProfile>(), atlas);
		profile.slotPositions = Places(profile.transportWagonUI.transform, 4);
		Buttons(profile, (Child(profile.settlerWagonUI.transform, "Settle"), "Settle"), (profile.wagonStopButton, "StopTransport"), (profile.startAIButton, "StartAI"),
			(profile.stopAIButton, "StopAI"), (profile.wagonPlayButton, "StartTransport"), (profile.wagonPauseButton, "PauseTransport"));
	}

	// The city overview (its tabs one radio group, the town's four trade slots as in the hall's
	// panel) and the population levels (a column of needs and heads for each level), shut; the bar's
	// toggles open them.
	static void Overviews(GUIWindows windows, Transform ui, UIAtlas atlas)
	{
		windows.cityOverviewAnchor = Child(ui, "CityOverview");
		windows.cityOverviewAnchor.SetActive(false);
		CityOverview overview = Blank(windows.cityOverviewAnchor.AddComponent<CityOverview>(), atlas);
		overview.slotPositions = Places(overview.slotGrid.transform, 4);
		overview.storagePositions = new int[] { 0, 1, 2, 3 };
		Tabs(3, overview, (overview.infoToggle, "SetInfoTab"), (overview.waresToggle, "SetWaresTab"), (overview.maxProductionToggle, "SetMaxProductionTab"),
			(overview.inhabitantsToggle, "SetInhabitantsTab"), (overview.imprisonedToggle, "SetImprisonedTab"));
		EventDelegate.Add(windows.cityOverviewToggleComp.onChange, () => windows.ToggleCityOverview());
		windows.popLevelsAnchor = Child(ui, "PopulationLevels");
		windows.popLevelsAnchor.SetActive(false);
		PopulationLevels levels = windows.popLevelsAnchor.AddComponent<PopulationLevels>();
		int count = Enum.GetValues(typeof(PopulationType)).Length;
		levels.needsGrids = new UIGrid[count];
		levels.headsActive = new GameObject[count];
		levels.headsInactive = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			levels.needsGrids[i] = Ui<UIGrid>(levels.transform, "Needs" + i);
			levels.headsActive[i] = Child(levels.transform, "HeadActive" + i);
			levels.headsInactive[i] = Child(levels.transform, "HeadInactive" + i);
		}
		EventDelegate.Add(windows.popLevelsToggleComp.onChange, () => windows.TogglePopulationLevels());
	}

	// The transport routes window (its script on the UI root, where the game finds its routes from
	// the start), shut, with the new-route button; the bar's toggle opens it.
	static void Routes(GUIWindows windows, Transform ui, UIAtlas atlas)
	{
		TransportRoutes routes = windows.routesUI = ui.GetComponent<TransportRoutes>();
		windows.routesAnchor = routes.uiRoot = Child(ui, "Routes");
		windows.routesAnchor.SetActive(false);
		Blank(routes, atlas, routes.uiRoot.transform);
		Buttons(routes, (Child(routes.uiRoot.transform, "NewRoute"), "AddRoute"));
		EventDelegate.Add(windows.routesToggleComp.onChange, () => windows.ToggleRoutes());
	}

	// The overview map, shut (its markers stand on MapController's big map overlay); the bar's
	// toggle opens it.
	static void Map(GUIWindows windows, Transform ui)
	{
		windows.mapAnchor = Child(ui, "Map");
		windows.mapAnchor.SetActive(false);
		EventDelegate.Add(windows.mapToggleComp.onChange, () => windows.ToggleMap());
	}

	// The prefabs that the screens spawn from the Gui pool by name: the profiles' rows and icons, the
	// overview's and the warehouse's slots, the routes' items (their remove buttons, a post's slots'
	// load and unload buttons that open the picker), the transport map's markers (a click adds the
	// post or the wagon to the route) and the overview map's markers (a town's, whose click goes to
	// it, and a bandit camp's).
	static GameObject[] ScreenPrefabs(Transform prefabs, UIAtlas atlas)
	{
		TradingPostItem post = Ui<TradingPostItem>(prefabs, "TradingPostItemSlot");
		// Two load and two unload slots.
		post.slotPositions = Places(post.transform, 4);
		RouteItem route = Ui<RouteItem>(prefabs, "RouteItemSlot");
		WagonItem wagon = Ui<WagonItem>(prefabs, "WagonItemSlot");
		TradingPostMarker postMarker = Ui<TradingPostMarker>(prefabs, "TPMarker");
		TransportWagonMarker wagonMarker = Ui<TransportWagonMarker>(prefabs, "WagonMarker");
		CityMarker cityMarker = Ui<CityMarker>(prefabs, "CityMarker");
		ProfileItem worker = Ui<ProfileItem>(prefabs, "ProfileItem");
		ImprisonedItem prisoner = Ui<ImprisonedItem>(prefabs, "ImprisonedItem");
		TransportSlotItem transportSlot = WoodenSlot<TransportSlotItem>(prefabs, "TransportSlotItem", atlas);
		Component[] parts =
		{
			worker, prisoner, Ui<InhabitantItem>(prefabs, "InhabitantItem"),
			Ui<UnemployedItem>(prefabs, "UnemployedItem"), Ui<NeedResourceMiniItem>(prefabs, "NeedResource_mini"),
			Ui<ProductionResourceItem>(prefabs, "WoodSlotProductionItem"), Ui<ConsumptionGoodItem>(prefabs, "WoodSlotConsumptionItem"),
			Ui<RoundButton>(prefabs, "RoundIcon"), Ui<MaxGoodSlotItem>(prefabs, "MaxGoodSlotItem"), Ui<GoodDistributionSlotItem>(prefabs, "GoodDistributionSlotItem"),
			Ui<WagonTransferSlotItem>(prefabs, "WagonTransferItem"), WoodenSlot<WareOverviewItem>(prefabs, "WareOverviewItemSlot", atlas),
			WoodenSlot<GroundStackItem>(prefabs, "GroundStackItem", atlas), WoodenSlot<WagonSlotItem>(prefabs, "WagonStorageSlotItem", atlas),
			transportSlot, WoodenSlot<WarehouseSlotItem>(prefabs, "WarehouseSlotItem", atlas),
			WoodenSlot<BlacklistSlotItem>(prefabs, "BlacklistSlotItem", atlas), WoodenSlot<TransferSlotItem>(prefabs, "TransferSlotItem", atlas),
			post, route, wagon, postMarker, wagonMarker, cityMarker, Child(prefabs, "BanditCampMarker").transform
		};
		foreach (Component part in parts)
		{
			Blank(part, atlas);
		}
		Buttons(worker, (worker.unlockBtn, "UnlockSlot"), (worker.zoneButton, "SetRadius"));
		Buttons(prisoner, (prisoner.gibbetButton, "Hang"));
		Buttons(route, (route.inactiveButton.gameObject, "SelectRoute"), (Child(route.transform, "Remove"), "Remove"));
		Buttons(post, (Child(post.transform, "Remove"), "Remove"));
		Buttons(transportSlot, (transportSlot.loadButton, "AddTake"), (transportSlot.unloadButton, "AddLeave"));
		Buttons(wagon, (wagon.startButton.gameObject, "StartRoute"), (wagon.stopButton.gameObject, "StopRoute"), (Child(wagon.transform, "Remove"), "Remove"));
		Buttons(postMarker, (postMarker.gameObject, "AddTradingPost"));
		Buttons(wagonMarker, (wagonMarker.gameObject, "AddWagonToRoute"));
		Buttons(cityMarker, (cityMarker.gameObject, "GoTo"));
		return parts.Select(p => p.gameObject).ToArray();
	}

	// A panel's places for the slots that it spawns, in order.
	static Transform[] Places(Transform parent, int count)
	{
		return Enumerable.Range(0, count).Select(i => Child(parent, "Slot" + i).transform).ToArray();
	}

	// A screen's buttons: each object's button (its own, or one added) calls the screen's method
	// when clicked.
	static void Buttons(MonoBehaviour screen, params (GameObject go, string method)[] buttons)
	{
		foreach ((GameObject go, string method) in buttons)
		{
			UIButton button = go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
			EventDelegate call = new EventDelegate();
			call.Set(screen, method);
			button.onClick.Add(call);
		}
	}

	// A screen's tabs: the toggles of one radio group, each a button that calls the screen's method
	// for its tab.
	static void Tabs(int group, MonoBehaviour screen, params (UIToggle toggle, string method)[] tabs)
	{
		foreach ((UIToggle toggle, string method) in tabs)
		{
			toggle.group = group;
			Buttons(screen, (toggle.gameObject, method));
		}
	}

	// What the screens are given at run time, never a blank: the entity that a screen shows, a
	// stack on the ground, a work area's circle.
	static readonly Type[] Given = { typeof(GameEntity), typeof(ResourceStackBaker), typeof(LightCircle) };

	// A screen's part as the scene file fills it, on the UI's layer: each of its widget and object
	// fields left unset holds a blank child of the field's type (under the given object, else the
	// part's own), named after the field and filled alike; a sprite's atlas is the scene's.
	static T Blank<T>(T part, UIAtlas atlas, Transform under = null) where T : Component
	{
		part.gameObject.layer = LayerMask.NameToLayer("UI");
		foreach (FieldInfo f in SerializedFields(part))
		{
			Type type = f.FieldType;
			if (!(type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) || (UnityEngine.Object)f.GetValue(part) != null || Given.Any(g => g.IsAssignableFrom(type)))
			{
				continue;
			}
			if (type == typeof(UIAtlas))
			{
				f.SetValue(part, atlas);
				continue;
			}
			GameObject go = Child(under ?? part.transform, f.Name);
			go.layer = part.gameObject.layer;
			f.SetValue(part, type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : (object)Blank(go.AddComponent(type), atlas));
		}
		return part;
	}
}
