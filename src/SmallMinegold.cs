/*
 * Small mine whose WorkerCarryOre looks for GoldOre, so OnPlaced keeps load step 2 only while a
 * worker still holds gold ore.
 */
using UnityEngine;

public class SmallMinegold : MineBuilding
{
    protected override bool WorkerCarryOre()
    {
        foreach (HumanJob job in jobs)
        {
            if (job.Employee == null)
            {
                continue;
            }
            if (job.Employee.HasCarryResource && job.Employee.carryResource.ResourceType.entityType == EntityType.GoldOre)
            {
                return true;
            }
        }
        return false;
    }
}
