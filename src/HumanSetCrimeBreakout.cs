using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set the criminal malus for breakout.")]
public class HumanSetCrimeBreakout : BasicActionTask
{
    public SharedObject humanObject;

    private Human human;

    // Use this for initialization
    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        // set crime
        human.HumanHall.Crime += GameManager.Instance.crimeMalusBreakout;

        return TaskStatus.Success;
    }
}
