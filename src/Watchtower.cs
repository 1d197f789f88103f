using UnityEngine;

/// <summary>
/// Building that humans can enter once finished and while it has room.
/// </summary>
public class Watchtower : Building
{
  
    public override bool HumanCanEnter(Human human)
    {

        if (!Unfinished && !IsFull)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A human with a job at another building is fired from it first, then takes a free job here
    /// with autoScan turned on, and undertakers are exempt from both steps.
    /// </summary>
    public override void HumanEnterBuilding(Human human)
    {
        if (human.jobBuilding != null && human.jobBuilding != this && human.Job != JobType.Undertaker)
        {

            // Every current worker of this watchtower is removed first, so the entering human takes
            // over its job; the human then leaves the old one.
            RemoveAllHumansFromJob(false);
            human.Fire(false);
        }

        if (HasFreeJob(JobType.None) && human.Job != JobType.Undertaker)
        {


            HumanJob job = human.AddToJob(this, JobType.None);

            if (job != null)
            {
               
                job.autoScan = true;
            }
        }

        base.HumanEnterBuilding(human);
    }
}
