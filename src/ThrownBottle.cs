/*
 * Pooled projectile that flies along a quadratic Bezier curve from startPoint to endPoint, with
 * its control point halfway between them at the given height. The curve parameter advances by
 * Time.deltaTime, so the flight lasts about one second. Callers set the points and height, then
 * call Throw. On its first collision it calls Hit with fromHuman and 25 on the nearest Building up
 * the hit object's hierarchy, spawns an impact effect, plays an impact sound and despawns. If
 * nothing is hit by curve time 1, it despawns without any effect.
 */
using GameUtils;
using UnityEngine;
using PathologicalGames;

public class ThrownBottle : MonoBehaviour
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
        // The exploded check prevents a second despawn after a collision; the position is still
        // set for this frame after Despawn.
        if (BezierTime >= 1f && !exploded)
        {
            Despawn();
        }

        this.transform.position = BezierUtils.Bezier2(startPoint, middlePoint, endPoint, BezierTime);
    }

    public void Throw(Human human)
    {
        fromHuman = human;

        // Example: start (0,0,0), end (10,0,4) and height 5 give the control point (5,5,2); height
        // is an absolute y, not an offset.
        middlePoint = ((endPoint - startPoint) * 0.5f) + startPoint;
        middlePoint.y = height;

        BezierTime = 0f;
        
        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3AndForget("throw", startPoint);
    }

    void OnCollisionEnter(Collision collision)
    {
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

        // The effect and the sound use the first contact point of the collision.
        PoolManager.Pools["Objects"].Spawn("bottle_impact", collision.contacts[0].point, Quaternion.identity);

        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3AndForget("molotov_impact", collision.contacts[0].point);

        Despawn();
    }

    private void Despawn()
    {
        PoolManager.Pools["Objects"].Despawn(this.transform, string.Empty, true, true);
    }

    #region PoolingSystem
    /// <summary>
    /// Pool callbacks: exploded is reset on spawn and the curve time on despawn, so a reused
    /// projectile starts fresh.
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
    /// Walks up the parents recursively and returns the first Building found, or null after the
    /// root.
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
