/*
 * Resizes a particle smoke emitter to a box and sends it back to the "Objects" pool after the time
 * given to SetSmoke.
 */
using UnityEngine;
using PathologicalGames;

public class BuildingDestroySmoke : MonoBehaviour
{
    public float despawnTime;

    public void SetSmoke(Vector3 box, float time)
    {
        var ps = transform.GetComponent<ParticleSystem>();
        var shape = ps.shape;
        // The shape scale sets the emission volume to the given box.
        shape.scale = box;
        despawnTime = time;
        Invoke("Despawn", despawnTime);
    }

    private void Despawn()
    {
        PoolManager.Pools["Objects"].Despawn(transform);
    }
}
