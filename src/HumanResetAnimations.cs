/*
 * Sets animator bools on the human to false and succeeds in one update. If parameters holds names,
 * only those bools are cleared. A null or empty array instead clears every Bool-typed parameter in
 * the human's cached parameter list. Triggers, ints and floats are left as they are.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Reset the animations of human.")]
public class HumanResetAnimations : BasicActionTask
{
    public SharedObject humanObject;
    public SharedString[] parameters;
    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if(parameters != null && parameters.Length > 0)
        {
            for(int i = 0; i < parameters.Length; i++)
            {
                human.CachedAnimator.SetBool(parameters[i].Value, false);
            }
        }else
        {
            for(int i = 0; i < human.CachedAnimatorParameter.Length; i++)
            {
                if(human.CachedAnimatorParameter[i].type == AnimatorControllerParameterType.Bool)
                {
                    human.CachedAnimator.SetBool(human.CachedAnimatorParameter[i].name, false);
                }
            }
        }
        return TaskStatus.Success;
    }
}
