/*
 * Copies the length of the first clip playing on animator layer 1 into a shared float, failing
 * with a warning when no animator was given.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Get the length of the current animator clip")]
public class AnimatorGetCurrentClipLength : BasicActionTask
{
    public SharedObject animatorObject;
    public SharedFloat length;

    private Animator animator;

    public override void OnStart()
    {
        animator = (Animator) animatorObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (animator == null)
        {
            Debug.LogWarning("Animator is null");
            return TaskStatus.Failure;
        }

        // Layer index 1, not base layer 0; with no clip there, length keeps its old value and the
        // task still succeeds.
        AnimatorClipInfo[] myAnimatorClip = animator.GetCurrentAnimatorClipInfo(1);
        if (myAnimatorClip.Length > 0)
        {
            length.Value = myAnimatorClip[0].clip.length;
        }

        return TaskStatus.Success;
    }
}
