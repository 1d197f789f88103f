/*
 * Behavior tree action that adds the game manager's theft malus to the crime value of the human's
 * hall, then posts a localized theft message about that hall and succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set the criminal malus for theft.")]
public class HumanSetCrimeTheft : BasicActionTask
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
        human.HumanHall.Crime += GameManager.Instance.crimeMalusTheft;

        // The localized template receives the hall's city name as its format argument.
        GameMessages.AddMessage(string.Format(I2.Loc.ScriptLocalization.Get("events/bandits/theft_success", false), human.HumanHall.cityName), human.HumanHall, "icon_bandit");
        
        return TaskStatus.Success;
    }
}
