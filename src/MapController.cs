/*
 * Keeps a minimap and two larger map overlays in step with the game world, all three showing one
 * shared 768x768 texture whose CPU copy is the static pixels buffer. Building footprints reach
 * that buffer through two queues that Update drains one building per frame. Update also places the
 * camera zoom sprite and the wagon and bandit-camp icons on the minimap, and rebuilds the
 * Vectrosity border polylines around halls and parties. While a big map is open it moves that
 * map's pooled markers at most once every 0.1 game seconds. ShowMarkers spawns markers for a map
 * type and ResetMarkers despawns them, both through static lists; Awake must run before any brush
 * or reset call, since it creates the textures and the buffer.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameUtils;
using PathologicalGames;
using System;
using Vectrosity;

public class MapController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the static methods reach the textures and the map type through this field.
	/// </summary>
	public static MapController Instance;

	public UILabel mapIdLabel;

	public Color32 buildingColor;
	public Color32 mountainColor;

	public UITexture minimapOverlay;
	public UITexture transportMapOverlay;
	public UITexture bigMapOverlay;

	/// <summary>
	/// Scratch texture in which one building footprint is drawn centred, rotated, then copied into
	/// pixels; BrushRectangle and UnBrushRectangle replace it with the rotated result on every
	/// call.
	/// </summary>
	public Texture2D cMapTexture;

	// the terrain's size
	public int terrainSize = 512;

	// the map texture will be terrainSize * shrinkFactor
	float shrinkFactor;

	// divideFactor converts map texture coordinates to terrain coordinates
	float divideFactor;

	Texture2D mapTexture;

	/// <summary>
	/// Big-map markers filled by AddMarkers and emptied by RemoveMarkers; Update and
	/// RepositionMarkers walk tPmarkers and wagonMarkers.
	/// </summary>
	static List<TradingPostMarker> tPmarkers = new List<TradingPostMarker>();
	static List<TransportWagonMarker> wagonMarkers = new List<TransportWagonMarker>();
	static List<Transform> cityMarkers = new List<Transform>();
	static List<Transform> campMarkers = new List<Transform>();

	/// <summary>
	/// Each unit or game object maps to its pooled minimap icon; the tmp copies let Update remove
	/// stale entries while iterating.
	/// </summary>
	static Dictionary<Unit, Transform> minimapWagons = new Dictionary<Unit, Transform>();
	static Dictionary<Unit, Transform> tmpMinimapWagons = new Dictionary<Unit, Transform>();

	static Dictionary<GameEntity, Transform> minimapObjects = new Dictionary<GameEntity, Transform>();
	static Dictionary<GameEntity, Transform> tmpMinimapObjects = new Dictionary<GameEntity, Transform>();

	/// <summary>
	/// One sprite per camera zoom band; Update shows only the band matching the current camera
	/// distance.
	/// </summary>
	public UISprite[] cameraRadiuses;

	[HideInInspector]
	public List<VectorLine> miniBorderLines = new List<VectorLine>();
	[HideInInspector]
	public List<VectorLine> bigBorderLines = new List<VectorLine>();

	/// <summary>
	/// Added to every minimap border point, but not to the big-map border points.
	/// </summary>
	public Vector2 borderOffset;

	/// <summary>
	/// RefreshBorderOverNextFrame feeds RefreshBorderNextFrame, which feeds RefreshBorder, one
	/// unpaused Update at a time; the minimap lines are rebuilt when RefreshBorder is seen, two
	/// unpaused frames after the first flag.
	/// </summary>
	public static bool RefreshBorder;
	public static bool RefreshBorderNextFrame;
	public static bool RefreshBorderOverNextFrame;

	/// <summary>
	/// Screen height over the UI root's minimum height when the screen is shorter, else 1; e.g. 540
	/// / 720 = 0.75, which multiplies every border point.
	/// </summary>
	float borderShrinkScale = 1.0f;

	// Use this for initialization
	void Awake()
	{
		Instance = this;
		// Field initializers run at construction, so textureWidth is already 768 here:
		// shrinkFactor = 768/512 = 1.5 map pixels per terrain unit, and divideFactor = 0.667 is
		// its inverse.
		shrinkFactor = textureWidth / (float)terrainSize;
		divideFactor = terrainSize / (float)textureWidth;

		// Point filtering keeps the rotated footprint's edges hard, so the alpha and magenta tests
		// later see exact colours.
		cMapTexture = new Texture2D(cMapSize, cMapSize, TextureFormat.ARGB32, false);
		cMapTexture.wrapMode = TextureWrapMode.Repeat;
		cMapTexture.filterMode = FilterMode.Point;

		mapTexture = new Texture2D(textureWidth, textureHeight, TextureFormat.ARGB32, false);
		mapTexture.wrapMode = TextureWrapMode.Repeat;
		mapTexture.filterMode = FilterMode.Point;
		// Starts fully transparent so only brushed buildings appear on the overlays.
		mapTexture.SetPixels(Enumerable.Repeat(Color.clear, textureWidth * textureHeight).ToArray());
		mapTexture.Apply();

		minimapOverlay.mainTexture = mapTexture;
		bigMapOverlay.mainTexture = mapTexture;
		transportMapOverlay.mainTexture = mapTexture;
		// The static buffer all brush methods write to; changes appear only after SetPixels32 and
		// Apply.
		pixels = mapTexture.GetPixels32();
	}

	int cMapSize = 64;

	int textureWidth = 768;
	int textureHeight = 768;

	float timer;

	MapType currentMapType;

	// Update is called once per frame
	void Update()
	{
		if (!GameManager.GameStarted)
			return;

		if (Screen.height < GUIManager.Instance.uiRoot.minimumHeight)
		{
			borderShrinkScale = Screen.height / (float)GUIManager.Instance.uiRoot.minimumHeight;
		}
		else
		{
			borderShrinkScale = 1.0f;
		}

		if (UIController.uiShown && !WorldEventHandler.Instance.PauseGame.Active && !RefreshBorderNextFrame)
		{
			// Rebuilt when flagged, or when the hall plus party count no longer equals the number
			// of minimap lines.
			if (RefreshBorder || GameBuildings.halls.Count + GameParties.Parties.Count != miniBorderLines.Count)
			{
				AddMiniBorderLines();
				RefreshBorder = false;
			}
		}

		// This block runs before the one below, so a flag set by the block below waits one more
		// Update to move on.
		if (!WorldEventHandler.Instance.PauseGame.Active && RefreshBorderNextFrame)
		{
			RefreshBorder = true;
			RefreshBorderNextFrame = false;
		}

		if (!WorldEventHandler.Instance.PauseGame.Active && RefreshBorderOverNextFrame)
		{
			RefreshBorderNextFrame = true;
			RefreshBorderOverNextFrame = false;
		}

		if (UIController.uiShown && !WorldEventHandler.Instance.PauseGame.Active && currentMapType != MapType.None)
		{
			// Big-map borders are destroyed and redrawn every frame while a map is open; every map
			// type other than Overview uses the transport overlay.
			UpdateBigBorderLines(currentMapType != MapType.Overview ? transportMapOverlay : bigMapOverlay);
		}

		mapIdLabel.text = ProceduralMap.Seed.ToString();

		// Only one queued building is processed per frame, brushes before unbrushes, and the early
		// returns skip all marker updates for that frame.
		if (brushBuildingQueue.Count > 0)
		{
			Building b = brushBuildingQueue.Dequeue();
			if (!b.BuildingType.paintOnMinimap)
				return;

			Instance.BrushRectangle(b, Instance.buildingColor);
			Instance.mapTexture.SetPixels32(pixels);
			Instance.mapTexture.Apply();
			return;
		}
		else if (unbrushBuildingQueue.Count > 0)
		{
			Building b = unbrushBuildingQueue.Dequeue();
			if (!b.BuildingType.paintOnMinimap)
				return;

			Instance.UnBrushRectangle(b);
			Instance.mapTexture.SetPixels32(pixels);
			Instance.mapTexture.Apply();
			return;
		}

		Vector3 size = Terrain.activeTerrain.terrainData.size;
		// Maps world x and z to overlay-local x and y; e.g. a 256-wide overlay on a 512-wide
		// terrain gives 0.5, so world x 200 becomes 100.
		Vector2 scaleFactor = new Vector2(minimapOverlay.localSize.x / size.x,
										  minimapOverlay.localSize.y / size.z);


		var mover = CameraController.GetMover();

		Vector3 cameraPos = mover.position;
		Vector3 markerPos = new Vector3(cameraPos.x * scaleFactor.x,
										  cameraPos.z * scaleFactor.y, 0);

		// Picks the last band whose threshold is at or below the camera distance; e.g. min 10, max
		// 50 and four sprites give thresholds 10, 20, 30, 40, and distance 25 picks sprite 1.
		UISprite activeMarker = null;
		float step = (CameraController.instance.distanceMax - CameraController.instance.distanceMin) / cameraRadiuses.Length;
		for (int i = 0; i < cameraRadiuses.Length; i++)
		{
			float distance = CameraController.instance.distanceMin + (step * i);
			if (CameraController.instance.distance < distance)
			{
				break;
			}
			activeMarker = cameraRadiuses[i];
		}

		for (int i = 0; i < cameraRadiuses.Length; i++)
		{
			cameraRadiuses[i].gameObject.SetActive(false);
		}

		activeMarker.gameObject.SetActive(true);
		activeMarker.transform.localPosition = markerPos.ToIntVector3();
		// The sprite's z rotation follows the mover's yaw, so the marker turns with the camera.
		activeMarker.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, mover.eulerAngles.y));

		var wagons = WorldEventHandler.Instance.Units.Get();

		// Icons are despawned for units missing from the current unit list; the copy lets
		// minimapWagons change inside the loop.
		tmpMinimapWagons = new Dictionary<Unit, Transform>(minimapWagons);
		foreach (var u in tmpMinimapWagons)
		{
			if (!wagons.Contains(u.Key))
			{
				PoolManager.Pools["Gui"].Despawn(u.Value, "", true, true);
				minimapWagons.Remove(u.Key);
			}
		}

		for (int i = 0; i < wagons.Count; i++)
		{
			if (!minimapWagons.ContainsKey(wagons[i]))
			{
				// A unit without an icon gets one, with the prefab chosen by whether it is a
				// SettlerWagon.
				var w = PoolManager.Pools["Gui"].Spawn(wagons[i] is SettlerWagon ? "MiniSettlerWagonMarker" : "MiniTransportWagonMarker", minimapOverlay.transform);
				w.localScale = Vector3.one;
				minimapWagons.Add(wagons[i], w);
			}

			Vector3 pos = wagons[i].CachedTransform.position;
			minimapWagons[wagons[i]].localPosition = new Vector3(pos.x * scaleFactor.x, pos.z * scaleFactor.y, 0);
			minimapWagons[wagons[i]].Round();
		}

		tmpMinimapObjects = new Dictionary<GameEntity, Transform>(minimapObjects);
		foreach (var u in tmpMinimapObjects)
		{
			// An entry is dropped when its entity id is gone or now maps to null.
			if (!GameObjects.Objects.ContainsKey(u.Key.EntityId) || GameObjects.Objects[u.Key.EntityId] == null)
			{
				PoolManager.Pools["Gui"].Despawn(u.Value, "", true, true);
				minimapObjects.Remove(u.Key);
			}
		}
	
		foreach (var o in GameObjects.Objects)
		{
			if (o.Value == null)
				continue;

			// Only GangCampfire objects get icons; any other object never enters minimapObjects,
			// so the check below skips it.
			if (!minimapObjects.ContainsKey(o.Value) && o.Value is GangCampfire)
			{
				var w = PoolManager.Pools["Gui"].Spawn("MiniBanditCampMarker", minimapOverlay.transform);
				w.localScale = Vector3.one;
				minimapObjects.Add(o.Value, w);
			}

			if (minimapObjects.ContainsKey(o.Value))
			{
				Vector3 pos = o.Value.CachedTransform.position;
				minimapObjects[o.Value].localPosition = new Vector3(pos.x * scaleFactor.x, pos.z * scaleFactor.y, 0);
				minimapObjects[o.Value].Round();
			}
		}
		if (currentMapType == MapType.None)
			return;

		// E.g. timer 5.00 and game time 5.08 return here; at 5.11 the markers move and timer
		// becomes 5.11.
		if (timer + 0.1f >= GameManager.GameTimeGone)
		{
			return;
		}
		timer = GameManager.GameTimeGone;

		var texture = currentMapType != MapType.Overview ? transportMapOverlay : bigMapOverlay;

		Vector2 scaleFactor2 = new Vector2(texture.localSize.x / size.x,
										  texture.localSize.y / size.z);

		for (int i = 0; i < wagonMarkers.Count; i++)
		{
			Vector3 pos = wagonMarkers[i].wagon.CachedTransform.position;
			wagonMarkers[i].transform.localPosition = new Vector3(pos.x * scaleFactor2.x, pos.z * scaleFactor2.y, 0);
			wagonMarkers[i].transform.Round();
		}
		for (int i = 0; i < tPmarkers.Count; i++)
		{
			Vector3 pos = tPmarkers[i].tradingPost.CachedTransform.position;
			tPmarkers[i].transform.localPosition = new Vector3(pos.x * scaleFactor2.x, pos.z * scaleFactor2.y, 0); ;
			tPmarkers[i].transform.Round();
		}
	}

	List<Vector2> newPoints = new List<Vector2>();

	public void RemoveBigBorderLines()
	{
		VectorLine.Destroy(bigBorderLines);
		bigBorderLines.Clear();
	}

	/// <summary>
	/// Points are scaled to the overlay, then shifted by the overlay's screen position plus a (2,
	/// -2) nudge, because Vectrosity draws 2D lines in screen space; the whole sum is then
	/// multiplied by borderShrinkScale.
	/// </summary>
	void UpdateBigBorderLines(UITexture texture)
	{
		RemoveBigBorderLines();
		Vector3 size = Terrain.activeTerrain.terrainData.size;

		Vector2 scaleFactor2 = new Vector2(texture.localSize.x / size.x,
										  texture.localSize.y / size.z);

		var pos = UICamera.mainCamera.WorldToScreenPoint(texture.transform.position);
		Vector2 offset = new Vector2(pos.x, pos.y);

		newPoints.Clear();
		Vector2 btmLeftOffset = new Vector2(2f, -2f);
		foreach (var hall in GameBuildings.halls)
		{
			VectorLine newLine = new VectorLine("borderBig" + hall.EntityId, emptyLineInfo, 2.0f, LineType.Continuous, Joins.Weld);
			newLine.layer = 0;

			newPoints.Clear();
			var first = Vector2.zero;
			bool isFirst = false;
			foreach (var v2 in hall.BorderPoints)
			{
				var point = new Vector2(v2.x * scaleFactor2.x, v2.y * scaleFactor2.y) + offset + btmLeftOffset;
				point = new Vector2(point.x * borderShrinkScale, point.y * borderShrinkScale);
				newPoints.Add(point);

				if (!isFirst)
				{
					first = point;
					isFirst = true;
				}
			}
			// Repeating the first point closes the outline into a loop.
			newPoints.Add(first);
			newLine.points2 = newPoints;
			// A hall without a borderTool keeps the line's default colour.
			if (hall.borderTool != null)
				newLine.color = hall.borderTool.color;

			newLine.Draw();
			bigBorderLines.Add(newLine);
		}

		foreach (var hall in GameParties.Parties)
		{
			// A party is drawn only if it has a main entity with border points.
			if (hall.mainEntity == null || hall.mainEntity.BorderPoints == null)
				continue;
			VectorLine newLine = new VectorLine("borderBigParty" + hall.id, emptyLineInfo, 2.0f, LineType.Continuous, Joins.Weld);
			newLine.layer = 0;

			newPoints.Clear();
			var first = Vector2.zero;
			bool isFirst = false;
			foreach (var v2 in hall.mainEntity.BorderPoints)
			{
				var point = new Vector2(v2.x * scaleFactor2.x, v2.y * scaleFactor2.y) + offset + btmLeftOffset;
				point = new Vector2(point.x * borderShrinkScale, point.y * borderShrinkScale);
				newPoints.Add(point);

				if (!isFirst)
				{
					first = point;
					isFirst = true;
				}
			}
			newPoints.Add(first);
			newLine.points2 = newPoints;
			newLine.color = hall.mainEntity.borderTool.color;

			newLine.Draw();
			bigBorderLines.Add(newLine);
		}
	}

	public void RemoveMiniBorderLines()
	{
		VectorLine.Destroy(miniBorderLines);
		miniBorderLines.Clear();
	}

	void AddMiniBorderLines()
	{
		// Old lines are destroyed before the terrain check, so a missing terrain leaves no stale
		// minimap borders.
		RemoveMiniBorderLines();
		if (Terrain.activeTerrain == null)
			return;

		newPoints.Clear();
		AddHalls();
		AddParties();
	}

	private void AddParties()
	{
		Vector3 size = Terrain.activeTerrain.terrainData.size;

		Vector2 scaleFactor = new Vector2(minimapOverlay.localSize.x / size.x,
										  minimapOverlay.localSize.y / size.z);
		newPoints.Clear();
		foreach (var g in GameParties.Parties)
		{
			if (g.mainEntity == null || g.mainEntity.BorderPoints == null)
				continue;

			VectorLine newLine = new VectorLine("borderParty" + g.id, emptyLineInfo, 1.0f, LineType.Continuous);
			newLine.layer = 0;

			newPoints.Clear();
			Vector2 first = Vector2.zero;
			bool isFirst = false;
			foreach (var v2 in g.mainEntity.BorderPoints)
			{
				// Minimap points get only borderOffset, not the overlay's screen position used on
				// the big maps.
				var point = new Vector2(v2.x * scaleFactor.x, v2.y * scaleFactor.y) + borderOffset;
				point = new Vector2(point.x * borderShrinkScale, point.y * borderShrinkScale);
				newPoints.Add(point);

				if (!isFirst)
				{
					first = point;
					isFirst = true;
				}
			}
			newPoints.Add(first);
			newLine.points2 = newPoints;
			newLine.color = g.mainEntity.borderTool.color;

			newLine.Draw();
			miniBorderLines.Add(newLine);
		}
	}

	private void AddHalls()
	{
		if (Terrain.activeTerrain == null)
			return;

		Vector3 size = Terrain.activeTerrain.terrainData.size;

		Vector2 scaleFactor = new Vector2(minimapOverlay.localSize.x / size.x,
										  minimapOverlay.localSize.y / size.z);
		newPoints.Clear();
		foreach (var hall in GameBuildings.halls)
		{
			VectorLine newLine = new VectorLine("border" + hall.EntityId, emptyLineInfo, 1.0f, LineType.Continuous);
			newLine.layer = 0;

			newPoints.Clear();
			Vector2 first = Vector2.zero;
			bool isFirst = false;
			foreach (var v2 in hall.BorderPoints)
			{
				var point = new Vector2(v2.x * scaleFactor.x, v2.y * scaleFactor.y) + borderOffset;
				point = new Vector2(point.x * borderShrinkScale, point.y * borderShrinkScale);
				newPoints.Add(point);

				if (!isFirst)
				{
					first = point;
					isFirst = true;
				}
			}
			newPoints.Add(first);
			newLine.points2 = newPoints;
			if (hall.borderTool != null)
				newLine.color = hall.borderTool.color;

			newLine.Draw();
			miniBorderLines.Add(newLine);
		}
	}

	/// <summary>
	/// Pending brush and unbrush requests are dropped and the shared texture is wiped and uploaded
	/// at once.
	/// </summary>
	public static void Reset()
	{
		brushBuildingQueue.Clear();
		unbrushBuildingQueue.Clear();
		pixels = AllToTransparent(pixels);
		Instance.mapTexture.SetPixels32(pixels);
		Instance.mapTexture.Apply();
	}

	public static void ShowMarkers(MapType type)
	{
		// Markers and big borders of an open map are cleared first; ResetMarkers sets the type to
		// None.
		if (Instance.currentMapType != MapType.None)
		{
			ResetMarkers();
		}
		// AddMarkers picks the overlay and marker kinds from currentMapType, so it is assigned
		// before RefreshRoutes.
		Instance.currentMapType = type;
		Instance.RefreshRoutes(type);
	}

	public void RefreshRoutes(MapType type)
	{
		if (GameManager.GameStarted)
			AddMarkers(type);
	}

	/// <summary>
	/// Transports adds trading post markers and Overview adds city and bandit-camp markers; wagon
	/// markers are added for every map type, all pooled under the chosen overlay and undone by
	/// RemoveMarkers.
	/// </summary>
	public void AddMarkers(MapType type)
	{
		Vector3 size = Terrain.activeTerrain.terrainData.size;

		var texture = currentMapType != MapType.Overview ? transportMapOverlay : bigMapOverlay;
		Vector2 scaleFactor = new Vector2(texture.localSize.x / size.x,
										  texture.localSize.y / size.z);
		if (currentMapType == MapType.Transports)
		{
			var tradingPosts = GameBuildings.gb.ByEntityType(EntityType.Tradingpost);
			for (int i = 0; i < tradingPosts.Count; i++)
			{
				Vector3 pos = tradingPosts[i].CachedTransform.position;
				Transform marker = PoolManager.Pools["Gui"].Spawn("TPMarker", texture.transform);
				marker.localPosition = new Vector3(pos.x * scaleFactor.x,
					pos.z * scaleFactor.y, 0);
				marker.localScale = Vector3.one;
				TradingPostMarker marker2 = marker.GetComponent<TradingPostMarker>();
				marker2.tradingPost = (Tradingpost)tradingPosts[i];
				marker2.ClearPositions();
				tPmarkers.Add(marker2);
				NGUITools.MakePixelPerfect(marker);
			}
		}
		if (currentMapType == MapType.Overview)
		{
			var halls = GameBuildings.gb.ByEntityType(EntityType.Hall);
			for (int i = 0; i < halls.Count; i++)
			{
				var hall = (Hall)halls[i];
				Vector3 pos = hall.CachedTransform.position;
				Transform m = PoolManager.Pools["Gui"].Spawn("CityMarker", texture.transform);
				// City markers sit one unit right and up of the scaled position; camp markers
				// below sit three right and three down.
				m.localPosition = new Vector3(pos.x * scaleFactor.x + 1,
					pos.z * scaleFactor.y + 1, 0);
				m.localScale = Vector3.one;
				CityMarker m2 = m.GetComponent<CityMarker>();
				m2.hall = hall;
				cityMarkers.Add(m);
				NGUITools.MakePixelPerfect(m);
			}

			foreach (var c in GameObjects.Objects)
			{
				if (c.Value == null)
					continue;

				if (c.Value is GangCampfire)
				{
					Vector3 pos = c.Value.CachedTransform.position;
					Transform m = PoolManager.Pools["Gui"].Spawn("BanditCampMarker", texture.transform);
					m.localPosition = new Vector3(pos.x * scaleFactor.x + 3,
						pos.z * scaleFactor.y - 3, 0);
					m.localScale = Vector3.one;
					campMarkers.Add(m);
					NGUITools.MakePixelPerfect(m);
				}
			}
		}

		var wagons = GameUnits.gu.ByEntityType(EntityType.TransportWagon);
		for (int i = 0; i < wagons.Count; i++)
		{
			Vector3 pos = wagons[i].CachedTransform.position;
			Transform marker = PoolManager.Pools["Gui"].Spawn("WagonMarker", texture.transform);
			marker.localPosition = new Vector3(pos.x * scaleFactor.x,
				pos.z * scaleFactor.y, 0);
			marker.localScale = Vector3.one;

			TransportWagonMarker marker2 = marker.GetComponent<TransportWagonMarker>();
			marker2.wagon = (TransportWagon)wagons[i];
			marker2.ClearPosition();
			wagonMarkers.Add(marker2);
		}
	}

	/// <summary>
	/// Setting None also stops Update's big-map border and marker work.
	/// </summary>
	public static void ResetMarkers()
	{
		Instance.RemoveMarkers();
		Instance.RemoveBigBorderLines();
		Instance.currentMapType = MapType.None;
	}

	void RemoveMarkers()
	{
		for (int i = 0; i < tPmarkers.Count; i++)
		{
			PoolManager.Pools["Gui"].Despawn(tPmarkers[i].transform, "", true, true);
		}
		tPmarkers.Clear();

		for (int i = 0; i < wagonMarkers.Count; i++)
		{
			PoolManager.Pools["Gui"].Despawn(wagonMarkers[i].transform, "", true, true);
		}
		wagonMarkers.Clear();

		for (int i = 0; i < cityMarkers.Count; i++)
		{
			PoolManager.Pools["Gui"].Despawn(cityMarkers[i], "", true, true);
		}
		cityMarkers.Clear();

		for (int i = 0; i < campMarkers.Count; i++)
		{
			PoolManager.Pools["Gui"].Despawn(campMarkers[i], "", true, true);
		}
		campMarkers.Clear();
	}

	/// <summary>
	/// Markers are numbered in route order: with posts [A, B] and markers listed [B, A], A's marker
	/// gets 1 and B's gets 2; a post matched by several markers takes consecutive numbers.
	/// </summary>
	public static void RepositionMarkers(RouteItem selectedRouteItem)
	{
		for (int i = 0; i < tPmarkers.Count; i++)
		{
			tPmarkers[i].ClearPositions();
		}

		for (int i = 0; i < wagonMarkers.Count; i++)
		{
			wagonMarkers[i].ClearPosition();
		}

		int position = 1;

		for (int j = 0; j < selectedRouteItem.route.posts.Count; j++)
		{
			for (int i = 0; i < tPmarkers.Count; i++)
			{
				if (selectedRouteItem.route.posts[j].tradingPost == tPmarkers[i].tradingPost)
				{
					tPmarkers[i].SetPosition(position);

					position++;
				}
			}
		}

		position = 1;

		for (int j = 0; j < selectedRouteItem.route.wagons.Count; j++)
		{
			for (int i = 0; i < wagonMarkers.Count; i++)
			{
				if (wagonMarkers[i].wagon == selectedRouteItem.route.wagons[j])
				{
					wagonMarkers[i].SetPosition(position);

					position++;
				}
			}
		}

		// Wagons with no route or on the selected route stay visible; every other wagon is hidden.
		for (int i = 0; i < wagonMarkers.Count; i++)
		{
			var route = TransportRoutes.GetTransportRouteByWagon(wagonMarkers[i].wagon);
			if (route == null || route == selectedRouteItem.route)
			{
				wagonMarkers[i].Show(true);
			}
			else
			{
				wagonMarkers[i].Show(false);
			}
		}
	}

	/// <summary>
	/// Sets a fixed depth of 13 on every trading post and wagon marker's sprite and label.
	/// </summary>
	public static void SetAllMarkersToBackground()
	{

		for (int i = 0; i < tPmarkers.Count; i++)
		{
			tPmarkers[i].btnSprite.depth = 13;
			tPmarkers[i].positionLabel.depth = 13;
		}

		for (int i = 0; i < wagonMarkers.Count; i++)
		{
			wagonMarkers[i].btnSprite.depth = 13;
			wagonMarkers[i].positionLabel.depth = 13;
		}
	}


	/// <summary>
	/// Row-major copy of mapTexture: the pixel at column c and row r is at r * 768 + c.
	/// </summary>
	static Color32[] pixels;

	/// <summary>
	/// Requests before the game starts or for types not painted on the minimap are ignored; Update
	/// paints queued buildings later.
	/// </summary>
	public static void BrushBuilding(Building b)
	{
		if (!GameManager.GameStarted)
			return;

		if (!b.BuildingType.paintOnMinimap)
			return;

		brushBuildingQueue.Enqueue(b);
	}

	public static void UnBrushBuilding(Building b)
	{
		if (!b.BuildingType.paintOnMinimap)
			return;

		unbrushBuildingQueue.Enqueue(b);
	}

	/// <summary>
	/// Paints every building at once and uploads the texture a single time, not through the queue.
	/// </summary>
	public static void BrushAll()
	{
		foreach (Building b in WorldEventHandler.Instance.Buildings.Get())
		{
			if(b.BuildingType.paintOnMinimap)
				Instance.BrushRectangle(b, Instance.buildingColor);
		}
		Instance.mapTexture.SetPixels32(pixels);
		Instance.mapTexture.Apply();
	}

	private void BrushRectangle(Building b, Color32 col)
	{
		// Footprint size in map pixels; e.g. a 20x10 area with scale 1 gives 30x15.
		int x = (int)(b.BuildingAreaSize.x * b.BuildingAreaCollider.transform.lossyScale.x * shrinkFactor);
		int z = (int)(b.BuildingAreaSize.z * b.BuildingAreaCollider.transform.lossyScale.z * shrinkFactor);


		// Centre in map pixels; e.g. terrain x 100 / 0.667 = 150.
		int xPos = Mathf.RoundToInt(b.BuildingAreaPosition.x / divideFactor);
		int zPos = Mathf.RoundToInt(b.BuildingAreaPosition.z / divideFactor);

		Color32[] buildingPixel = AllToTransparent(cMapTexture.GetPixels32());

		int bPx = x / 2;
		int bPz = z / 2;
		// tz runs over scratch columns and ty over rows; with x 30, bPx is 15, so columns 17 to 46
		// are filled around the centre 32, and an odd size loses one pixel.
		for (int tz = cMapSize / 2 - bPx; tz < cMapSize / 2 + bPx; tz++)
		{
			for (int ty = cMapSize / 2 - bPz; ty < cMapSize / 2 + bPz; ty++)
			{
				int index = ty * cMapSize + tz;
				buildingPixel[index] = col;
			}
		}
		cMapTexture.SetPixels32(buildingPixel);
		cMapTexture.Apply();

		// Rotated by the negative of the building's yaw so the footprint matches its facing on the
		// map.
		cMapTexture = ColorUtils.RotateImage(cMapTexture, -(int)b.BuildingAreaEulerAngles.y);

		buildingPixel = cMapTexture.GetPixels32();

		for (int ty = 0; ty < cMapSize; ty++)
		{
			for (int tz = 0; tz < cMapSize; tz++)
			{
				// Scratch column ty and row tz land at map column xPos - 32 + ty and row zPos - 32
				// + tz; transparent cells are skipped so neighbouring buildings stay intact.
				int index = (zPos - cMapSize / 2 + tz) * textureWidth + (xPos - cMapSize / 2 + ty);
				var color = buildingPixel[tz * cMapSize + ty];
				if (color.a != 0 && index >= 0 && index < pixels.Length)
					pixels[index] = color;
			}
		}
	}

	private void UnBrushRectangle(Building b)
	{
		// Size uses BuildingAreaSize and shrinkFactor only, without the collider scale applied in
		// BrushRectangle.
		int x = (int)(b.BuildingAreaSize.x * shrinkFactor);
		int z = (int)(b.BuildingAreaSize.z * shrinkFactor);


		int xPos = Mathf.RoundToInt(b.BuildingAreaPosition.x / divideFactor);
		int zPos = Mathf.RoundToInt(b.BuildingAreaPosition.z / divideFactor);

		Color32[] buildingPixel = AllToTransparent(cMapTexture.GetPixels32());

		int bPx = x / 2;
		int bPz = z / 2;
		for (int tz = cMapSize / 2 - bPx; tz < cMapSize / 2 + bPx; tz++)
		{
			for (int ty = cMapSize / 2 - bPz; ty < cMapSize / 2 + bPz; ty++)
			{
				int index = ty * cMapSize + tz;
				// Magenta marks footprint cells, so after rotation only those cells are cleared in
				// the map.
				buildingPixel[index] = (Color32)Color.magenta;
			}
		}
		cMapTexture.SetPixels32(buildingPixel);
		cMapTexture.Apply();

		cMapTexture = ColorUtils.RotateImage(cMapTexture, -(int)b.BuildingAreaEulerAngles.y);

		buildingPixel = cMapTexture.GetPixels32();

		for (int ty = 0; ty < cMapSize; ty++)
		{
			for (int tz = 0; tz < cMapSize; tz++)
			{
				int index = (zPos - cMapSize / 2 + tz) * textureWidth + (xPos - cMapSize / 2 + ty);
				var color = buildingPixel[tz * cMapSize + ty];
				if (color.Equals((Color32)Color.magenta) && index >= 0 && index < pixels.Length)
					pixels[index] = Color.clear;
			}
		}
	}

	/// <summary>
	/// Overwrites the given array in place and returns that same array.
	/// </summary>
	static Color32[] AllToTransparent(Color32[] tpixels)
	{
		for (int i = 0; i < tpixels.Length; i++)
		{
			tpixels[i] = Color.clear;
		}
		return tpixels;
	}

	/// <summary>
	/// Filled by BrushBuilding and UnBrushBuilding, drained by Update one item per frame, and
	/// cleared by Reset.
	/// </summary>
	static Queue<Building> brushBuildingQueue = new Queue<Building>();
	static Queue<Building> unbrushBuildingQueue = new Queue<Building>();
	/// <summary>
	/// Empty starting point list for each new VectorLine; the real points are set through points2
	/// afterwards.
	/// </summary>
	static List<Vector2> emptyLineInfo = new List<Vector2>();
}
