/*
 * Condition that scans the humans overlapping this one and picks the first match. A match must be
 * moving, must have overlapped for at least minTime, and must stand behind this human's facing.
 * The match is written to resultHumanObject, and the other human's overlap timer for this human is
 * reset.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW"), TaskDescription("Returns Success if the human is inside another human.")]
public class HumanIsInsideHuman : BasicConditionalTask
{
    public SharedObject humanObject;
    public SharedFloat minTime;
    public SharedObject resultHumanObject;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // The first qualifying entry wins and ends the scan. Any later qualifying entries are
        // ignored on this update.
        for (int a = 0; a < human.insideHumans.Count; a++)
        {
            if (human.insideHumans[a].human.status == HumanStatus.Moving)
            {
                // For example, with minTime 2, an entry at 2.5 seconds passes and one at 1.9 does
                // not.
                if (human.insideHumans[a].timeIntoHuman >= minTime.Value)
                {
                    // The vector points from the other human toward this one. For example, with
                    // this human at the origin facing +z and the other at z = -1, the vector is
                    // (0,0,1), the angle is 0, and the match succeeds.
                    Vector3 toDirection = human.CachedTransform.position - human.insideHumans[a].human.CachedTransform.position;

                    // Measures the angle from the human's facing;
                    // Vector3.Angle returns 0 to 180, so the >270 test never holds.
                    float angle = Vector3.Angle(human.CachedTransform.forward, toDirection);

                    if (Mathf.Abs(angle) < 90 || Mathf.Abs(angle) > 270)
                    {
                        resultHumanObject.Value = human.insideHumans[a].human;

                        // Finds this human in the other human's own overlap list and zeroes that
                        // timer. The other human must then overlap for minTime again before it can
                        // match this one.
                        for (int b = 0; b < human.insideHumans[a].human.insideHumans.Count; b++)
                        {
                            if (human.insideHumans[a].human.insideHumans[b].human == human)
                            {
                                human.insideHumans[a].human.insideHumans[b].timeIntoHuman = 0;
                                break;
                            }
                        }

                        return TaskStatus.Success;
                    }
                }
            }
        }

        return TaskStatus.Failure;
    }
}
