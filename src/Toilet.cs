/*
 * Toilet that turns on its first building object for 60 seconds when ShitExplosion is called.
 */
using UnityEngine;

public class Toilet : Building
{
    private bool shitExplosion;

    public override void OnPlaced()
    {
        base.OnPlaced();
        // If the flag is already set at placement, the 60-second revert is scheduled again so the
        // effect still ends.
        if (shitExplosion)
        {
            Invoke("RevertShitExplosion", 60f);
        }
    }

    public void ShitExplosion()
    {
        shitExplosion = true;
        buildingObjects[0].SetActive(true);
        Invoke("RevertShitExplosion", 60f);
    }

    private void RevertShitExplosion()
    {
        buildingObjects[0].SetActive(false);
        shitExplosion = false;
    }
}
