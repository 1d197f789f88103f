/*
 * Conditional counterpart of BasicActionTask: OnUpdate calls TaskUpdate inside a try block, and on
 * an exception logs owner, task name, every variable and the stack trace, runs TryRepair and
 * reports Failure.
 */
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

public class BasicConditionalTask : Conditional
{
    public int TaskId;

    /// <summary>
    /// Rebuilt from class name and TaskId on each read, e.g. "CheckSphereAtPosition #3"; a value
    /// passed to the setter reaches only the base property.
    /// </summary>
    public override string FriendlyName
    {
        get
        {
            return GetType().Name + " #" + TaskId;
        }
        set
        {
            base.FriendlyName = value;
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
    /// Repair step: any non-null Human stored under a variable named "human" is despawned, so an
    /// exception in a check also removes that human.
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
    /// Without an override the condition always passes.
    /// </summary>
    public virtual TaskStatus TaskUpdate()
    {
        return TaskStatus.Success;
    }

    /// <summary>
    /// A null value prints "null"; a "human" variable gets its DebugString or "human: null"
    /// appended after its line.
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
