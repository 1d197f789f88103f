/*
 * Spawns a prefab from a named PoolManager pool at one of the human's body-position transforms,
 * offset in that transform's local space, and schedules it to go back to the pool after
 * despawnTime. It succeeds in the same update.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using PathologicalGames;

[TaskCategory("HoW")]
[TaskDescription("spawn particle on human")]
public class HumanSpawnParticleAtBodyPosition : BasicActionTask
{
    public SharedObject humanObject;
    public SharedBodyPosition position;
    public SharedVector3 positionOffset;
    public SharedVector3 rotationOffset;
    public SharedString poolName;
    public SharedGameObject prefab;
    public SharedFloat despawnTime;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        var bodyT = human.GetBodyPositionTransform(position.Value);

        // The offset is rotated by the body rotation: with the body turned 90° about Y, an offset
        // of (0,0,1) lands at (1,0,0) in world space.
        Vector3 spawnPos = bodyT.position + bodyT.rotation * positionOffset.Value;
        // rotationOffset is in Euler degrees and is applied after the body rotation, so it acts in
        // the body's local frame.
        Quaternion spawnRot = bodyT.rotation * Quaternion.Euler(rotationOffset.Value);
        var t = PoolManager.Pools[poolName.Value].Spawn(prefab.Value, spawnPos, spawnRot);
        PoolManager.Pools[poolName.Value].Despawn(t, despawnTime.Value);

        return TaskStatus.Success;
    }
}
