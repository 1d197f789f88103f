/*
 * Wagon that founds a new town. SettleHere records the chosen spot, drives there and shows a
 * pooled hall icon. Settle then spawns the hall, drops the starting people behind the wagon and
 * despawns it. MoveTo and Settle both clear settleDown and remove the icon, so only the latest
 * chosen spot can be settled.
 */
using System;
using GameUtils;
using GameUtils.ObjectPool;
using I2.Loc;
using UnityEngine;
using Object = UnityEngine.Object;

public class SettlerWagon : Wagon {

	public Transform	peopleDropTransform;
	/// <summary>
	/// True between SettleHere and either Settle or a new MoveTo.
	/// </summary>
	public bool			settleDown = false;

	public Vector3		settlePosition;
	public Quaternion	settleRotation;
	/// <summary>
	/// Footprint corners of the planned hall; Settle refuses to build if any of them lies inside an
	/// existing hall's border.
	/// </summary>
	public Vector2[] 	settleCorners;

	/// <summary>
	/// Pooled hall icon marking the planned spot; null when none is shown.
	/// </summary>
	private Transform	hallCircle;
    
	public void SettleHere(Vector3 position, Quaternion rot, Vector2[] corners) {
		WorldEventHandler.ChooseEntity.Stop();
        settlePosition = position;
		settleRotation = rot;
		settleCorners = corners;
		// Calls base.MoveTo rather than the override, because the override would remove the icon
		// and clear settleDown.
		base.MoveTo(position);
		// Returns any earlier icon to the pool before spawning a new one, so each wagon shows at
		// most one icon.
		if (hallCircle != null) {
			PathologicalGames.PoolManager.Pools["Icons"].Despawn(hallCircle);
			hallCircle = null;
		}
        
		hallCircle = PathologicalGames.PoolManager.Pools["Icons"].Spawn("HallIcon");
		hallCircle.transform.position = position;
		hallCircle.transform.rotation = rot;
		settleDown = true;
    }

	public void Settle() {
        RemoveHallIcon();
		StopMoving();
		settleDown = false;
        // Deselection happens before the overlap check, so the UI drops this wagon even when
        // settling is refused.
        if (InputController.FirstSelectedEntity == this) {
            InputController.SelectedEntities.Clear();
            WorldEventHandler.HideUnitProfile.Start();
        }
        // When any corner overlaps another hall's territory the wagon stays stopped in place, and
        // since settleDown is already false SettlerIsSettleDown now fails.
        if (HallInOtherTerritories(settleCorners))
            return;
        GhostBuilding.ResetBorder = true;
        CachedAIPathAgent.enabled = false;

        // Asked before the new hall is built (a finished hall counts as built at once).
        bool afterStart = GameBuildings.BuildingAlreadyBuilt(EntityType.Hall);
        // spawn hall
        Building hall = GameBuildings.SpawnBuilding(GameBuildings.GetBuildingTypeByEntityType(EntityType.Hall), 0, settlePosition, settleRotation);
        // clear grass and crops
        PlaceHelper.ClearGroundArea(hall.cellObject2, hall.CachedTransform.position, hall.BuildAreaCorners);

        // get biome for ground color
        Biome biome = ProceduralMap.Instance.GetBiomByPoint(peopleDropTransform.position);

        // spawn people
        int offset = 0;
		// Each human type spawns spawnAtStart people for the first hall, spawnAfterStart for later ones.
		for (int i = 0; i < GameCreatures.gc.humanTypes.Length; i++)
		{
		    int amount = afterStart ? GameCreatures.gc.humanTypes[i].spawnAfterStart : GameCreatures.gc.humanTypes[i].spawnAtStart;
            for (int x = 0; x < amount; x++) {
                Human human = GameCreatures.CreateHuman(GameCreatures.gc.humanTypes[i].entityType);
		        Transform t = human.CachedTransform;
                Vector3 pos = peopleDropTransform.position;
				// offset keeps counting across human types, so with 2 and 3 people of two types
				// the five stand 0 to 4 units behind the drop point, opposite the wagon's facing.
				pos += -wagonGameObject.transform.forward * offset;
                t.position = pos;
                // Ties every new person to the hall that was just spawned.
                human.homeTownEntityId = hall.EntityId;

				human.hired = human.HumanType.hireAtStart;
				if(human.Job == JobType.Hunter)
					human.timeInTown = -3600;
                
		        // A pooled CellObject2 is claimed for each person and placed with them at the same
		        // position, using the drop point's biome.
		        CellObject2 cellObject = ListObjectPool<CellObject2>.Claim().Initialize(GameCreatures.GetHumanTypeByEntityType(GameCreatures.gc.humanTypes[i].entityType),
                    1, human.templateIndex, pos, Quaternion.identity, biome);
                cellObject.Place(human);
				offset++;
            }
		}
        
        // Counted only when a hall was actually spawned, because the overlap check returns
        // earlier.
        SteamManager.StatsAndAchievements.AddStat(SteamStat.stat_cities_built, 1);
        
        // despawn wagon
        Despawn();
		GUIWindows.Instance.ToggleBuildings(false);
    }

    /// <summary>
    /// True if any corner lies inside any existing hall's border polygon; an empty array gives
    /// false, and settleCorners must have been set by SettleHere first.
    /// </summary>
    private bool HallInOtherTerritories(Vector2[] corners) {
        for (int i = 0; i < corners.Length; i++) { 
            foreach (Hall halllObject in GameBuildings.halls) {
                if (PolygonUtils.IsPointInPolygon(corners[i], halllObject.BorderPoints))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A new move order cancels a pending settle: the icon goes, settleDown clears and entity
    /// choosing stops before the normal move.
    /// </summary>
    public override void MoveTo(Vector3 position) {
        RemoveHallIcon();
        settleDown = false;
        WorldEventHandler.ChooseEntity.Stop();
		base.MoveTo(position);
    }

    /// <summary>
    /// Does nothing when no icon is shown.
    /// </summary>
    private void RemoveHallIcon() {
        if (hallCircle == null)
            return;
        PathologicalGames.PoolManager.Pools["Icons"].Despawn(hallCircle);
        hallCircle = null;
    }
}
