/*
 * Advances a human's needs every tick and never finishes, always returning Running. Dead humans
 * only accumulate deathTime. Living ones age their inside humans' timers, track idle time, drain
 * hunger and take disease damage.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Calculate the human needs")]
public class HumanLive : BasicActionTask
{
    public SharedObject humanObject;

    private Human human;
    private AttributeValue hungerValue;
    private AttributeValue healthValue;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
        hungerValue = human.GetAttribute ("hunger");
        healthValue = human.GetAttribute ("health");
    }

    public override TaskStatus TaskUpdate ()
    {
        if (human.IsDead) {
            human.deathTime += Time.deltaTime;
            return TaskStatus.Running;
        }

        for (int i = 0; i < human.insideHumans.Count; i++) {
            human.insideHumans [i].timeIntoHuman += Time.deltaTime;
        }

        // statusTime measures continuous time spent not working. Any working tick resets it to
        // zero.
        if (human.isWorking) {
            human.statusTime = 0f;
        } else {
            human.statusTime += Time.deltaTime;
        }

        // Hunger drops by a fixed amount per tick, not per second, so its rate follows the frame
        // rate. Once hunger reaches zero, health is forced just below zero.
        hungerValue.Value -= human.HumanType.hungerTick;
        if (hungerValue.Value <= 0f) {
            healthValue.Value = -0.0001f;
        }

        if (human.disease != HumanDiseaseType.None) {
            // The health loss comes from the disease looked up by type in GameManager, and it too
            // is applied once per tick.
            healthValue.Value -= GameManager.Instance.GetDiseaseByType (human.disease).healthLoss;
        }

        return TaskStatus.Running;
    }
}
