/*
 * Tracks light circles spawned from the Gui pool in one static list, so circles can be placed,
 * removed singly or removed all at once from anywhere without an instance.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

public class LightCircleManager : MonoBehaviour
{
    private static List<LightCircle> circles = new List<LightCircle>();

    static LightCircleManager Instance;

    void Awake()
    {
        Instance = this;
    }

    public static LightCircle AddCircle(Vector3 position, float radius, int number = 0, bool empty = false)
    {
        Transform o;
        o = PoolManager.Pools["Gui"].Spawn("LightCircle");
        o.position = position;

        LightCircle circle = o.GetComponent<LightCircle>();
        circle.SetRadius(radius, number, empty);

        // Only circles in this list can later be despawned by RemoveCircle or RemoveAll.
        circles.Add(circle);

        return circle;
    }
    public static void RemoveCircle(LightCircle circle)
    {
        // Circles not spawned here are ignored, so a second removal of the same circle does
        // nothing.
        if (!circles.Contains(circle))
            return;
        PoolManager.Pools["Gui"].Despawn(circle.transform);

        circles.Remove(circle);
    }

    public static void RemoveAll()
    {
        for (int i = 0; i < circles.Count; i++)
        {
            PoolManager.Pools["Gui"].Despawn(circles[i].transform);
        }

        circles.Clear();
    }
}
