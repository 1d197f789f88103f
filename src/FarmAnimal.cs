/*
 * Moves a farm animal within its AnimalFarm home. Once it has been idle long enough, it walks to a
 * point taken from the farm's animal area. When it is placed after a load, it adds itself back to
 * the farm's list.
 */
using UnityEngine;
using System;

public class FarmAnimal : Animal
{
    public override void OnPlaced()
    {
        if (loaded)
        {
            if (homeBuilding != null)
                ((AnimalFarm)homeBuilding).farmAnimals.Add(this);
        }
        base.OnPlaced();
    }

    protected override void ExecuteAI()
    {
        if (IsDead) return;

        if (targetTransform == null)
        {
            targetTransform = new GameObject(name + "target").transform;
        }

        // The threshold is drawn anew from 15 to 20 on every call, so the wait before each move
        // varies.
        if (Status == AnimalStatus.Idle && waitTimer > UnityEngine.Random.Range(15f, 20f))
        {
            nextPosi = ((AnimalFarm)homeBuilding).GetAnimalAreaPoint();
            MoveTo(nextPosi, walkSpeed, walkAngularSpeed, 0.1f);

        }
    }

    public override void StopFollow()
    {
        base.StopFollow();

        if (!IsDead)
        {
            nextPosi = FindWaypoint();
            MoveTo(nextPosi, WalkSpeed, WalkAngularSpeed, 0.1f);
        }
    }
}
