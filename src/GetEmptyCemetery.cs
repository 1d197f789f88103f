/*
 * Behavior tree action that looks for the nearest finished cemetery in the human's home town that
 * has a usable work position, then claims that position for the human. A position is usable when
 * it is free, or already held by this human, and its loadStep is at most 1. On success the
 * cemetery, the position and its one-based number go into shared variables; otherwise the task
 * fails.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Random = UnityEngine.Random;

[TaskCategory("HoW")]
[TaskDescription("Find the nearest empty cemetery.")]
public class GetEmptyCemetery : BasicActionTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;
    public BehaviorDesigner.Runtime.SharedVector3 fromPosition;
    public BehaviorDesigner.Runtime.SharedFloat radius;
    public BehaviorDesigner.Runtime.SharedObject cemetery;
    public BehaviorDesigner.Runtime.SharedSystemObject workPosition;
    public BehaviorDesigner.Runtime.SharedInt workPositionNumber;

    Human human;


    /// <summary>
    /// Caches the human from the shared object at each task start; TaskUpdate relies on it.
    /// </summary>
    public override void OnStart()
    {
        human = (Human)(humanObject.Value);
    }

    public override TaskStatus TaskUpdate()
    {
        Vector3 pos = fromPosition.Value;
        // A zero fromPosition means the search starts from the human's own position.
        if (pos == Vector3.zero)
            pos = human.RawCachedTransform.position;

        float nearestDistance = 0;
        cemetery.Value = null;

        //Get Cemeteries
        var cemeteries = WorldEventHandler.Instance.GetBuildings.Get().ByEntityType(EntityType.Cemetery, human.homeTownEntityId, false);
        // Unfinished cemeteries are fetched too and skipped inside this loop.
        for (int i = 0; i < cemeteries.Count; i++)
        {
            if (cemeteries[i].Unfinished)
            {
                continue;
            }
            float distance = Vector3.Distance(pos, cemeteries[i].CachedTransform.position);
            // A radius of 0 turns the distance limit off.
            if (radius.Value ==0 || (distance <= radius.Value))
            {
                if (nearestDistance == 0 || nearestDistance > distance)
                {
                    for (int w = 0; w < cemeteries[i].workPositions.Length; w++)
                    {
                        if (!cemeteries[i].workPositions[w].occupied ||
                                             (cemeteries[i].workPositions[w].occupied &&
                                              cemeteries[i].workPositions[w].occupiedBy==human))
                        {
                            if (cemeteries[i].workPositions[w].loadStep <= 1)
                            {
                                // The shared cemetery is cleared before the search, so only
                                // a cemetery matched here passes the check below.
                                cemetery.Value = cemeteries[i];
                                nearestDistance = distance;
                                // Leaves only this cemetery's work positions; the outer loop goes
                                // on looking for a nearer cemetery.
                                break;
                            }
                        }
                    }
                }
            }
        }

        // Once a cemetery is chosen, any work position the human holds is released, and the claim
        // loop runs only if occupieWorkPosition is then null or lacks a transform.
        if (cemetery.Value != null)
        {
            //Unocupie old work position
            if (human.HasOccupieWorkPosition)
            {
                human.UnOccupieWorkPosition();
            }

            //If he does not has a occupired worpos try to get one
            if (human.occupieWorkPosition == null || human.occupieWorkPosition.positionTransform == null)
            {
                // cnt rises before each test, so the stored number is one-based: taking the third
                // position stores 3.
                int cnt = 0;
                Building b = (Building)(cemetery.Value);
				for (int i = 0; i < b.workPositions.Length; i++)
				{
                    cnt++;
					if (!b.workPositions[i].occupied ||
					    (b.workPositions[i].occupied &&
					     b.workPositions[i].occupiedBy == human))
                    {
                        if (b.workPositions[i].loadStep <= 1)
                        {
                            workPosition.Value = b.workPositions[i];
                            human.OccupieWorkPosition(b.workPositions[i]);
                            workPositionNumber.Value = cnt;
                            return TaskStatus.Success;
                        }
                    }
                }
            }
        }

        // Reached when no cemetery qualified or no position could be claimed.
        return TaskStatus.Failure;
    }
}
