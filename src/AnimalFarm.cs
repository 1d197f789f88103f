/*
 * Manages a farm's animals: it spawns pooled animals at random points inside its configured areas,
 * tracks them in a list with a matching counter, and removes them by death, by despawn, or by
 * returning them to their pools when the farm itself is despawned. Spawned animals get this farm
 * as their home building. The gate opens with an animation and a sound and closes itself four
 * seconds after the latest open request. How much food the farm needs depends on the season and on
 * ground quality.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using DarkTonic.MasterAudio;

public class AnimalFarm : Farm
{
    /// <summary>
    /// Rectangles in the building's local space: Center is negated wherever it is drawn or sampled,
    /// and Size.x and Size.y map to the X and Z extents.
    /// </summary>
    public BuildingArea[] animalAreas;

    public Transform gatePosition;

    public AnimalType farmAnimalType;

    /// <summary>
    /// Indices into farmAnimalType.templates; each spawn picks one entry of this array uniformly.
    /// </summary>
    public int[] farmAnimalTemplateIndex;

    public List<FarmAnimal> farmAnimals = new List<FarmAnimal>();

    /// <summary>
    /// SpawnAnimal and ReduceFarmAnimalCount keep this in step with farmAnimals, and OnDespawned
    /// resets it to zero.
    /// </summary>
    public int currentAnimals;

    public bool gateOpen;

    public int minAnimals = 2;
    public int maxAnimals = 8;

    public int RequiredFoodAmount
    {
        get
        {
            // In winter the requirement is always 10; otherwise it is 10 minus groundQuality,
            // clamped to 1..10, so quality 3 gives 7 and quality 12 gives 1.
            return GameWeather.Instance.season == GameWeather.Season.Winter ?
              10 : Mathf.Clamp(10 - groundQuality, 1, 10);
        }
    }

    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        Gizmos.color = Color.magenta;
        var localToWorldMatrix = CachedTransform.localToWorldMatrix;

        // Drawing in local space makes the cubes follow the building's position, rotation and
        // scale.
        Gizmos.matrix = localToWorldMatrix;

        if (animalAreas == null || animalAreas.Length == 0)
        {
            return;
        }

        for (var i = 0; i < animalAreas.Length; i++)
        {
            // The cube has zero height, so each area shows as a flat rectangle at the negated
            // center.
            Gizmos.DrawWireCube(animalAreas[i].Center * -1,
                new Vector3(animalAreas[i].Size.x, 0, animalAreas[i].Size.y));
        }
    }

    public Vector3 GetAnimalAreaPoint()
    {
        // Requires at least one area; each area is equally likely, whatever its size.
        var area = animalAreas[Random.Range(0, animalAreas.Length)];

        var pos = GetRandomAreaPosition(area.Size, new Vector2(area.Center.x, area.Center.z));
        // Height comes from the negated area center, because GetRandomAreaPosition only receives
        // the X/Z center.
        pos.y += (area.Center * -1).y;
        return pos;
    }

    public void OpenGate()
    {
        // The animation and sound play only when the gate goes from closed to open; calls made
        // while it is open only extend the timer.
        if (!gateOpen && cachedAnimation)
        {
            cachedAnimation.Play(entityType + " - GateOpen");
            if (gatePosition != null)
            {
                MasterAudio.PlaySound3DAtTransformAndForget("gate_open", gatePosition);
            }
        }

        gateOpen = true;
        // Cancelling before re-invoking restarts the timer, so the gate closes four seconds after
        // the latest OpenGate call.
        CancelInvoke("CloseGate");
        Invoke("CloseGate", 4.0f);
    }

    public void CloseGate()
    {
        // Plays the close animation even if gateOpen is already false.
        if (cachedAnimation)
        {
            cachedAnimation.Play(entityType + " - GateClose");
            if (gatePosition != null)
            {
                MasterAudio.PlaySound3DAtTransformAndForget("gate_close", gatePosition);
            }
        }

        gateOpen = false;
    }

    public void SpawnAnimal()
    {
        // An index into farmAnimalTemplateIndex, not directly into templates.
        var type = Random.Range(0, farmAnimalTemplateIndex.Length);

        // The pool is chosen by the template's PrefabPoolName; OnDespawned finds the same pool
        // again through animal.templateIndex.
        var tr =
            PoolManager.Pools[farmAnimalType.templates
                [farmAnimalTemplateIndex[type]].PrefabPoolName].Spawn(
                    farmAnimalType.templates[farmAnimalTemplateIndex[type]].Prefab,
                        GetAnimalAreaPoint(),
                            Quaternion.Euler(GameUtils.VectorUtils.RandomRotationYAxis()));


        var animal = tr.GetComponent<FarmAnimal>();

        // Stored so the animal can later be returned to the pool it came from.
        animal.templateIndex = farmAnimalTemplateIndex[type];
        animal.homeBuilding = this;
        animal.OnPlaced();

        farmAnimals.Add(animal);

        currentAnimals++;
    }

    /// <summary>
    /// Decrements the counter even if the animal was not in the list.
    /// </summary>
    public void ReduceFarmAnimalCount(FarmAnimal animal)
    {
        farmAnimals.Remove(animal);
        currentAnimals--;
    }

    //Kills random
    public void RandomDieAnimal()
    {
        FarmAnimal animal = null;
        // Takes the first animal in list order that is alive, not occupied and not following a
        // target; if none qualifies, nothing happens.
        for (var index = 0; index < farmAnimals.Count; index++)
        {
            if (farmAnimals[index].IsDead || farmAnimals[index].IsOccupied() ||
                farmAnimals[index].followTarget != null)
            {
                continue;
            }
            animal = farmAnimals[index];
            break;
        }

        if (animal != null)
        {
            animal.Death();
            ReduceFarmAnimalCount(animal);
        }
    }

    //Despawn random
    public bool RandomDespawnAnimal()
    {
        FarmAnimal animal = null;
        // Uses the same filter as RandomDieAnimal; returns true only when an animal was actually
        // despawned.
        for (var index = 0; index < farmAnimals.Count; index++)
        {
            if (farmAnimals[index].IsDead || farmAnimals[index].IsOccupied() ||
                farmAnimals[index].followTarget != null)
            {
                continue;
            }
            animal = farmAnimals[index];
            break;
        }

        if (animal != null)
        {
            animal.Despawn();
            ReduceFarmAnimalCount(animal);
            return true;
        }
        return false;
    }

    public override void DestroyBuilding(bool force = false)
    {
        base.DestroyBuilding(force);

        //kill all animals
        for (var index = 0; index < farmAnimals.Count; index++)
        {
            // Only calls Death here; neither the list nor the counter changes in this loop.
            farmAnimals[index].Death();
        }
    }

    protected override void OnDespawned()
    {
        foreach (var animal in farmAnimals)
        {
            // Each animal goes back to the pool of its own template before the list is cleared and
            // the counter zeroed.
            PoolManager.Pools[farmAnimalType.templates
                [animal.templateIndex].PrefabPoolName].Despawn(animal.RawCachedTransform);
        }

        farmAnimals.Clear();
        currentAnimals = 0;
        base.OnDespawned();
    }
}
