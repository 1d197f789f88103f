/*
 * Builds an animator bool name from a prefix, a name and a suffix, and sets that bool on the
 * human's animator. With setOnce, a coroutine puts the previous value back one frame later.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using System.Collections;

[TaskCategory("HoW")]
[TaskDescription("Set the bool of the human animator.")]
public class HumanAnimatorSetBool : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedObject humanObject;
    public BehaviorDesigner.Runtime.SharedString parameter;
    public BehaviorDesigner.Runtime.SharedString prefixParameter;
    public BehaviorDesigner.Runtime.SharedString suffixParameter;
    public BehaviorDesigner.Runtime.SharedBool value;
    public BehaviorDesigner.Runtime.SharedBool setOnce;
    
    private Human human;
    private string clip;

    public override void OnStart()
	{
        human = (Human)humanObject.Value;
    }

    override public TaskStatus TaskUpdate()
	{
        // For example, prefix "is", parameter "Walk" and suffix "Fast" give the name "isWalkFast".
        clip = prefixParameter.Value + parameter.Value + suffixParameter.Value;

        // The old value is read before SetBool so that ResetValue can restore it.
        var origValue = human.CachedAnimator.GetBool(clip);
        human.CachedAnimator.SetBool(clip, value.Value);

        if (setOnce.Value) {
            StartCoroutine(ResetValue(origValue));
        }

        return TaskStatus.Success;
    }

    public IEnumerator ResetValue(bool origVale) {
        // yield return null resumes on the next frame, so the new value stays in place for one
        // frame before the old one is written back.
        yield return null;
        human.CachedAnimator.SetBool(clip, origVale);
    }
}
