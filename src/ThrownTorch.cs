/*
 * Pooled torch projectile that follows the same quadratic Bezier flight as ThrownBottle: control
 * point at the midpoint raised to height, and about one second from startPoint to endPoint. Throw
 * records the thrower and restarts the curve. The first collision calls Hit with fromHuman and 25
 * on the nearest Building in the hit object's hierarchy, spawns the "bottle_impact" effect and
 * despawns, without an impact sound. Reaching curve time 1 without a hit despawns it silently.
 */
using GameUtils;
using UnityEngine;
using PathologicalGames;

public class ThrownTorch : MonoBehaviour
{
    public Vector3 startPoint;
    public Vector3 endPoint;
    public float height;

    public Human fromHuman;

    private float BezierTime;
    private Vector3 middlePoint;
    private bool exploded;

    void Update()
    {
        BezierTime += Time.deltaTime;
        // Once BezierTime reaches 1 the projectile is despawned, unless a collision has already
        // done so.
        if (BezierTime >= 1f && !exploded)
        {
            Despawn();
        }

        this.transform.position = BezierUtils.Bezier2(startPoint, middlePoint, endPoint, BezierTime);
    }

    public void Throw(Human human)
    {
        fromHuman = human;

        // Control point example: start (2,0,2), end (6,0,2) and height 3 give (4,3,2).
        middlePoint = ((endPoint - startPoint) * 0.5f) + startPoint;
        middlePoint.y = height;

        BezierTime = 0f;
        
        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3AndForget("throw", startPoint);
    }

    void OnCollisionEnter(Collision collision)
    {
        // Later collisions before the despawn completes are ignored.
        if (exploded)
        {
            return;
        }

        Building building = FindBuildingComponent(collision.gameObject.transform);
        if (building != null)
        {
            building.Hit(fromHuman, 25, true);
        }

        exploded = true;

        PoolManager.Pools["Objects"].Spawn("bottle_impact", collision.contacts[0].point, Quaternion.identity);

        Despawn();
    }

    void Despawn()
    {
        PoolManager.Pools["Objects"].Despawn(this.transform, string.Empty, true, true);
    }

    #region PoolingSystem
    /// <summary>
    /// Pool callbacks reset the per-flight state, so each spawn can collide and fly again.
    /// </summary>
    private void OnSpawned()
    {
        exploded = false;
    }

    private void OnDespawned()
    {
        BezierTime = 0f;
    }
    #endregion

    /// <summary>
    /// Recurses up the parents until a Building is found; reaching the root without one returns
    /// null.
    /// </summary>
    private Building FindBuildingComponent(Transform trans)
    {
        Building building = trans.GetComponent<Building>();
        if (building == null)
        {
            if (trans.parent == null)
            {
                return null;
            }

            return FindBuildingComponent(trans.parent);
        }
        else
        {
            return building;
        }
    }
}
