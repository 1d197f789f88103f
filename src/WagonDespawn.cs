/*
 * Behavior tree action that returns the trader wagon's parent object to the Units pool and
 * succeeds. It bypasses Wagon.Despawn, so StopMoving and the sound stop are not run. The shared
 * object must be a TraderWagon, or the cast in OnAwake throws.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW/Wagon"), TaskDescription("Despawn Wagon")]
public class WagonDespawn : BasicActionTask {

    public SharedObject traderObject;

    private TraderWagon wagon;

    public WagonDespawn() : base() {
    }

    public override void OnAwake() {
        this.wagon = (TraderWagon)this.traderObject.Value;
    }

    public override TaskStatus TaskUpdate() {
        PathologicalGames.PoolManager.Pools["Units"].Despawn(this.wagon.CachedTransform.parent, string.Empty, true, true);
        return TaskStatus.Success;
    }
}
