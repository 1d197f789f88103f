/*
 * Mine variant whose WorkerCarryOre looks for IronOre, so OnPlaced keeps load step 2 only while a
 * worker still holds iron ore.
 */
using UnityEngine;

public class Mineiron : MineBuilding
{
    protected override bool WorkerCarryOre()
    {
        foreach (HumanJob job in jobs)
        {
            if (job.Employee == null)
            {
                continue;
            }
            if (job.Employee.HasCarryResource && job.Employee.carryResource.ResourceType.entityType == EntityType.IronOre)
            {
                return true;
            }
        }
        return false;
    }
}
