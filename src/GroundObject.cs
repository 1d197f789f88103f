/*
 * A placeable entity that registers itself in GameObjects when placed and unregisters when
 * despawned. Delete and Despawn return it to the "Objects" pool before running the base logic.
 */
using UnityEngine;

public class GroundObject : GameEntity
{
    public override void OnPlaced()
    {
        base.OnPlaced();
        GameObjects.AddObject(this);
    }

    public override void Delete()
    {
        Despawn();
        base.Delete();
    }

    public override void Despawn()
    {
        PathologicalGames.PoolManager.Pools["Objects"].Despawn(transform, string.Empty, true, true);
        base.Despawn();
    }

    protected override void OnDespawned()
    {
        GameObjects.RemoveObject(this);
        base.OnDespawned();
    }
}
