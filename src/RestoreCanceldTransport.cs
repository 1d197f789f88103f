/*
 * Action task that casts humanObject to Human once in OnStart and calls its
 * RestoreCanceldTransport each update, returning Success whatever that call does.
 */
using UnityEngine;
using PathologicalGames;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Restore canceld transport from Human.")]
public class RestoreCanceldTransport : BasicActionTask
{ 
	public SharedObject humanObject;
    Human human;

	public override void OnStart()
    {
        human = (Human) humanObject.Value;
    }

    #region methods overrides

    public override TaskStatus TaskUpdate()
    {
        human.RestoreCanceldTransport();
		return TaskStatus.Success;
    }

    #endregion
}
