/*
 * Gives static access to the flock controller list of whichever FlockCollector ran Awake last.
 * GetController takes a 1-based number, so GetController(1) returns the first element.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlockCollector : MonoBehaviour
{
    public static FlockCollector instance;
    public List<FlockController> flockControllers = new List<FlockController>();

    void Awake()
    {
        instance = this;
    }

    public static FlockController GetController(int i)
    {
        return instance.flockControllers[i - 1];
    }

    public static List<FlockController> AllControllers()
    {
        return instance.flockControllers;
    }
}
