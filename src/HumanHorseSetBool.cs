/*
 * Action that sets a bool parameter on the horse's animator, naming it by joining prefix,
 * parameter and suffix. With setOnce, it restores the previous value one frame later.
 */
using UnityEngine;
using System.Collections;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set the bool of the human horse animator.")]
public class HumanHorseSetBool : BasicActionTask
{
    public SharedObject humanObject;
    public SharedString parameter;
    public SharedString prefixParameter;
    public SharedString suffixParameter;
    public SharedBool value;
    public SharedBool setOnce;

    private Human human;

    private string clip;

    public override void OnStart()
    {
        this.human = (Human) this.humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (human.horse == null)
        {
            return TaskStatus.Failure;
        }

        // For example, prefix "Is", parameter "Run" and suffix "Fast" give the parameter name
        // "IsRunFast".
        clip = prefixParameter.Value + parameter.Value + suffixParameter.Value;

        // The old value is read before writing so the coroutine can put it back.
        bool origValue = human.horse.CachedAnimator.GetBool(clip);
        human.horse.CachedAnimator.SetBool(clip, value.Value);

        if (setOnce.Value)
        {
            StartCoroutine(ResetValue(origValue));
        }

        return TaskStatus.Success;
    }

    public IEnumerator ResetValue(bool origVale)
    {
        // Waiting one frame keeps the new value in effect for that frame. On resuming, the
        // coroutine uses the clip field as it stands at that moment.
        yield return null;

        human.horse.CachedAnimator.SetBool(clip, origVale);
    }
}
