/*
 * Sets the creature's animator bool parameters to false, skipping any name in the exclude list. It
 * resets the listed names, or every cached bool parameter when no list is given.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Reset the animations of creature.")]
public class CreatureResetAnimations : BasicActionTask
{
    public SharedObject creatureObject;
    public SharedString[] parameters;
    public SharedString[] excludeParameters;

    private Creature creature;

    public override void OnStart()
    {
        creature = (Creature)creatureObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (parameters != null && parameters.Length > 0)
        {
            for (int x = 0; x < parameters.Length; x++)
            {
                if (ExistInExludeParameters(parameters[x].Value)) continue;

                // Listed names are set as bools without checking their parameter type.
                creature.CachedAnimator.SetBool(parameters[x].Value, false);
            }
        }
        else
        {
            for (int x = 0; x < creature.CachedAnimatorParameter.Length; x++)
            {
                if (ExistInExludeParameters(creature.CachedAnimatorParameter[x].name)) continue;

                // Only bool parameters are reset here, and triggers, floats and ints keep their
                // values.
                if (creature.CachedAnimatorParameter[x].type == AnimatorControllerParameterType.Bool)
                    creature.CachedAnimator.SetBool(creature.CachedAnimatorParameter[x].name, false);
            }
        }

        return TaskStatus.Success;
    }

    private bool ExistInExludeParameters(string param)
    {

        // A null exclude list skips nothing, and otherwise names are matched exactly in a linear
        // search.
        if (excludeParameters == null) return false;

        for (int x = 0; x < excludeParameters.Length; x++)
        {
            if (param == excludeParameters[x].Value) return true;
        }

        return false;
    }
}
