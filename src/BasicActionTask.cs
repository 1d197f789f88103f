/*
 * Base for action tasks: OnUpdate runs the overridable TaskUpdate in a try block, and any
 * exception is logged with owner, task name, all tree variables and stack trace, then TryRepair
 * runs and the task fails.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;
using UnityEngine;

public class BasicActionTask : Action
{
    public int TaskId;

    /// <summary>
    /// The getter ignores names passed to the setter and rebuilds type name plus id each read, e.g.
    /// "DespawnEntity #7" for TaskId 7.
    /// </summary>
    public override string FriendlyName
    {
		set
		{
			base.FriendlyName = value;
		}
        get
        {
            return GetType().Name + " #" + TaskId;
        }
    }


    public override TaskStatus OnUpdate()
    {
        try
        {
            return TaskUpdate();
        }
        catch (System.Exception e)
        {
            Debug.LogError("Error in behavior tree: " + Owner.ToString() + " (" + FriendlyName + ")" + "\nAll vars:\n" + GetAllVars() + "\n Stacktrace:\n" + e.ToString());
            TryRepair();
            return TaskStatus.Failure;
        }
    }

    /// <summary>
    /// Despawns the Human held by each tree variable named "human", skipping null values.
    /// </summary>
    public virtual void TryRepair() 
	{
		List<SharedVariable> variables = Owner.GetAllVariables ();

		for (int i = 0; i < variables.Count; i++) {
			if (variables [i].Name == "human") {
				Human human = (Human) variables [i].GetValue ();

				if (human != null)
					human.Despawn ();
			}
		}
	}

    /// <summary>
    /// Default succeeds, so subclasses override only when they have per-tick work.
    /// </summary>
    public virtual TaskStatus TaskUpdate()
    {
        return TaskStatus.Success;
    }

    /// <summary>
    /// Error-log text with one "name: value" line per variable; a "human" entry is followed by its
    /// DebugString or "human: null".
    /// </summary>
    string GetAllVars()
    {
        string result = string.Empty;
        var vars = Owner.GetAllVariables();
        for (int i = 0; i < vars.Count; i++)
        {
            string value = vars[i].GetValue() != null ? vars[i].GetValue().ToString() : "null";

            result += vars[i].Name + ": " + value + "\n";
            if (vars[i].Name == "human")
            {
                if (vars[i].GetValue() == null)
                    result += "human: null";
                else
                    result += ((Human)vars[i].GetValue()).DebugString();
            }
        }

        return result;
    }
}
