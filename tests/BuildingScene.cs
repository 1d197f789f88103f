// The game data that the building tests give the scene: a sawmill type with its prefab and ghost,
// and the planks it is built of; and what the player does to place one.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class BuildingScene
{
	public static BuildingType Sawmill;
	public static ResourceType Plank;

	static WorldEventHandler Events
	{
		get { return WorldEventHandler.Instance; }
	}

	// A new game on the seed, with the sawmill and the planks in the scene's data, and the town
	// founded where the settler wagon stands; returns the town's hall.
	public static Hall Start(string seed)
	{
		TestGame.Start(seed, AddData);
		return TestGame.Settle();
	}

	// The pointer over a spot: the camera centred on it (CameraController.GoTo), the pointer resting
	// on the screen's centre over the ground, which NGUI reports as the hovered object. The camera
	// follows in a frame, the point under the pointer in the next, a ghost in the third.
	public static void PointAt(Vector3 position)
	{
		CameraController.GoTo(position);
		UICamera.hoveredObject = Terrain.activeTerrain.gameObject;
		TestGame.Frames(3);
	}

	// A right click as InputController.InputRightClick handles it: the press records the pointer
	// (InputCancelVector), the release ends choosing a building to place or to delete.
	public static void RightClick()
	{
		Events.InputCancelVector.Set(Events.InputScreenVector.Get());
		Events.ChooseEntity.TryStop();
		Events.ChooseDeleteBuilding.TryStop();
	}

	// The building's slot in the build menu, clicked.
	public static void ChooseInMenu(BuildingType type)
	{
		GUIManager.GetBuildingItemSlot(type).gameObject.SendMessage("OnClick");
		TestGame.Frames(1);
	}

	// A building site placed as the player places one: picked in the menu, pointed at, clicked, and
	// the choosing ended with a right click.
	public static Building Place(BuildingType type, Vector3 position)
	{
		ChooseInMenu(type);
		PointAt(position);
		TestGame.Click();
		RightClick();
		return (Building)Events.LastEntityBuilt.Get();
	}

	// The fast-forward button, and frames of a third of a second: a second of game time each.
	public static void Fast()
	{
		TopOverview.Instance.SpeedFaster();
		Engine.FrameStep = 1f / 3f;
	}

	// Every transport that the building ordered, brought by a carrier (HumanAddResourceToBuildingTask
	// adds the transport's goods to the building: called, no tree asset).
	public static void Deliver(Building building)
	{
		foreach (GameTransport t in GameTransports.TransportList.Where(t => t.ToEntityId == building.EntityId).ToList())
		{
			building.AddResource(null, t.ResourceEntityType, t.Amount, t.transportType, t.toSlotIdx);
		}
	}

	// A finished building of the town, of a type given now (SettlerScene.Building), at the offset
	// from its hall; its prefab's place for its wagon or cart is given to place (a fire station's,
	// an undertaker's yard's).
	public static T WithCart<T>(Hall hall, EntityType entityType, Vector3 offset, System.Action<T, Transform> place) where T : Building
	{
		BuildingType type = SettlerScene.Building<T>(entityType, 0);
		T prefab = type.Template.Prefab.GetComponent<T>();
		place(prefab, Program.Child(prefab.transform, "CartPlace").transform);
		SettlerScene.AddBuildingTypes(type);
		return TestGame.Spawn<T>(type, hall, offset);
	}

	static void AddData(List<GameObject> roots, Transform prefabs)
	{
		Plank = Program.Serialized(new ResourceType { entityType = EntityType.WoodenPlank, StackAmount = 10, defaultSlotType = SlotType.ForStorage });
		Plank.icon = ScriptableObject.CreateInstance<GameSprite>();
		Plank.icon.spriteName = "icon_plank";
		GameResources gr = TestGame.Scene<GameResources>(roots);
		gr.resourceTypes = gr.resourceTypes.Concat(new[] { Plank }).ToArray();

		// Costs 250 and two planks over four build ticks, so each plank lasts two ticks.
		Sawmill = Program.Serialized(new BuildingType { entityType = EntityType.Sawmill, costsforBuildUp = 250, buildTicks = 4, hitPoints = 300 });
		Sawmill.titleLocFile = ScriptableObject.CreateInstance<GameLocalisation>();
		Sawmill.titleLocFile.I18n = "buildings/sawmill";
		Sawmill.buildResources = new GameResource[] { new GameResource { ResourceType = Plank, Amount = 2 } };
		Sawmill.requiredPopulation = new BuildingPopulation { population = TestGame.Scene<GameCreatures>(roots).populations[0] };
		Sawmill.Tab = TestGame.Scene<GameBuildingTabs>(roots).buildingTabs[0];
		Sawmill.templates = new GameEntityTypeTemplate[] { Program.Serialized(new BuildingTemplate { PrefabPoolName = "Buildings", Prefab = SawmillPrefab(prefabs), GhostPrefabPoolName = "Ghosts", GhostPrefab = GhostPrefab(prefabs) }) };
		GameBuildings gb = TestGame.Scene<GameBuildings>(roots);
		gb.buildingTypes = gb.buildingTypes.Concat(new[] { Sawmill }).ToArray();
	}

	// The sawmill: its body on the buildings' layer, its build area, one place for the planks it
	// is built of, the area's highlight that selecting shows and the level of detail that fire
	// switches; the art is not there.
	static GameObject SawmillPrefab(Transform prefabs)
	{
		GameObject go = Program.Child(prefabs, "Sawmill");
		go.layer = 10;
		go.AddComponent<BoxCollider>().size = new Vector3(6f, 4f, 6f);
		Sawmill building = Program.Serialized(go.AddComponent<Sawmill>());
		building.entityType = EntityType.Sawmill;
		building.slotPositions = new StorageSlotPosition[] { new StorageSlotPosition { positionTransform = Program.Child(go.transform, "BuildUpSlot").transform, slotType = SlotType.ForBuildUp, showStorage = false } };
		Program.Serialized(go.AddComponent<BakerLOD>()).forResult = ScriptableObject.CreateInstance<MB2_TextureBakeResults>();
		Program.BuildingArea(go.transform, new Vector3(8f, 1f, 8f));
		return go;
	}

	// The sawmill's ghost: its build area.
	static GameObject GhostPrefab(Transform prefabs)
	{
		GameObject go = Program.Child(prefabs, "GhostSawmill");
		go.AddComponent<BoxCollider>().size = new Vector3(8f, 1f, 8f);
		Program.Serialized(go.AddComponent<GhostSawmill>()).entityType = EntityType.Sawmill;
		return go;
	}
}
