/*
 * Schedules deactivating or activating its own GameObject after a delay in seconds through Invoke,
 * using the GameObject cached in Awake.
 */
using UnityEngine;

public class DisableGameObjectByTime : MonoBehaviour {

    GameObject cachedGameobject;

    void Awake()
    {
        cachedGameobject = gameObject;
    }

    public void DisableGameObject(float time)
    {
        Invoke("Disable", time);
    }

    void Disable()
    {
        cachedGameobject.SetActive(false);
    }


    public void ActivateGameObject(float time)
    {
        Invoke("Activate", time);
    }

    void Activate()
    {
        cachedGameobject.SetActive(true);
    }
}
