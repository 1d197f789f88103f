/*
 * Mine variant whose WorkerCarryOre looks for CopperOre, so OnPlaced keeps load step 2 only while
 * a worker still holds copper ore.
 */
using UnityEngine;

public class Minecopper : MineBuilding
{
    protected override bool WorkerCarryOre()
    {
        foreach (HumanJob job in jobs)
        {
            if (job.Employee == null)
            {
                continue;
            }
            if (job.Employee.HasCarryResource && job.Employee.carryResource.ResourceType.entityType == EntityType.CopperOre)
            {
                return true;
            }
        }
        return false;
    }
}
