/*
 * Places a new tree at the shared position in one tick. It looks up the biome there, picks a
 * random rotation and template, claims a pooled cell object, stamps its creation time and sets its
 * grow time by biome.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Plant tree on spot.")]
public class HumanPlantTree : BasicActionTask
{
    public SharedObject humanObject;
    public SharedVector3 position;

    private Human human;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate ()
    {
        Biome biom = ProceduralMap.Instance.GetBiomByPoint (position.Value);
        NatureType natureType = GameNatures.GetNatureTypeByEntityType (EntityType.Tree);
        Vector3 angles = Vector3.zero;
        angles.y = UnityEngine.Random.Range (0f, 360f);
        // The int overload of Random.Range excludes its upper bound, so any template index of the
        // nature type can be rolled.
        int templateID = UnityEngine.Random.Range (0, natureType.templates.Length);
        // Outside forests, a roll of 0 or 3 becomes 1. In Bare or Desert the index is then forced
        // to 7 whatever was rolled, so those biomes always get that one template.
        if (biom != Biome.Forest) {
            if (templateID == 0 || templateID == 3) {
                templateID = 1;
            }
        }

        if (biom == Biome.Bare || biom == Biome.Desert) {
            templateID = 7;
        }

        CellObject2 co = GameUtils.ObjectPool.ListObjectPool<CellObject2>.Claim ().Initialize (natureType, 0, templateID, position.Value, Quaternion.Euler (angles), biom, false, false);
        co.CreationTime = GameManager.InGameTimeGone;
        // Bare, Desert and Snow use the bad-soil grow time. Every other biome uses the default
        // grow time.
        switch (biom) {
        case Biome.Bare:
        case Biome.Desert:
        case Biome.Snow:
            co.growTime = GameManager.Instance.badSoilTreeGrowTime;
            break;
        default:
            co.growTime = GameManager.Instance.defaultTreeGrowTime;
            break;
        }

        return TaskStatus.Success;
    }
}
