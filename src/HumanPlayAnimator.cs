/*
 * Sets an animator bool on a human and keeps running until the animator reaches a chosen state. It
 * can also clear that bool again once the animation has started. OnStart caches the human, sets
 * the bool and hashes every state name once. TaskUpdate then compares those hashes each tick
 * against the current state or transition on the chosen layer. Success comes either when the
 * parameter state has played past finishAfterTime (only while unsetAfterStart is off), or when the
 * layer moves from the before-finish state into the finish state, detected through the state saved
 * on the previous tick.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using TooltipAttribute = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Play animation from human animator")]
public class HumanPlayAnimator : BasicActionTask
{
    public SharedObject humanObject;
    [Tooltip("The animator layer")]
    public SharedInt layer;
    [Tooltip("The bool parameter")]
    public SharedString parameter;
    [Tooltip("The state name of the parameter")]
    public SharedString parameterStateName;
    [Tooltip("The state name of the state befor the finish state")]
    public SharedString beforeFinishStateName;
    [Tooltip("The state name of the start state")]
    public SharedString startStateName;
    [Tooltip("The state name of the finish state")]
    public SharedString finishStateName;
    public SharedBool value;
    [Tooltip("Reset bool when current state is parameter")]
    public SharedBool unsetAfterStart;
    [Tooltip("Reset bool when is in transition from start to parameter value")]
    public SharedBool unsetWhenInTransition;
    [Tooltip("Finish task after normalized time (0 -1). Only works when unsetAfterStart is set")]
    public SharedFloat finishAfterTime;
    private Human human;
    private AnimatorStateInfo previousState;
    private int parameterState;
    private int finishState;
    private int beforeFinishState;
    private int startToParameterState;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
        human.CachedAnimator.SetBool(parameter.Value, value.Value);
        parameterState = Animator.StringToHash(parameterStateName.Value);
        finishState = Animator.StringToHash(finishStateName.Value);
        beforeFinishState = Animator.StringToHash(beforeFinishStateName.Value);
        // The hash is built from the text "start -> parameter", for example "Idle -> Sit", and is
        // compared against the transition's nameHash in TaskUpdate.
        startToParameterState = Animator.StringToHash(startStateName.Value + " -> " + parameterStateName.Value);
        // A default AnimatorStateInfo has shortNameHash 0, which the finish check treats as "no
        // earlier tick", so that check is skipped on the first update.
        previousState = new AnimatorStateInfo();
    }

    public override TaskStatus TaskUpdate()
    {
        // Only while the bool was set to true: the bool is cleared as soon as the layer is inside
        // the transition whose name hash matches the start-to-parameter hash.
        if (unsetWhenInTransition.Value && value.Value && human.CachedAnimator.IsInTransition(layer.Value))
        {
            var transitionInfo = human.CachedAnimator.GetAnimatorTransitionInfo(layer.Value);
            var hash = transitionInfo.nameHash;
            if (hash.Equals(startToParameterState))
            {
                human.CachedAnimator.SetBool(parameter.Value, false);
            }
        }

        if (unsetAfterStart.Value && value.Value && !human.CachedAnimator.IsInTransition(layer.Value))
        {
            var short2 = human.CachedAnimator.GetCurrentAnimatorStateInfo(layer.Value).shortNameHash;
            if (short2.Equals(parameterState))
            {
                // The bool is cleared only after the parameter state has played a tenth of its
                // length, outside any transition.
                if (human.CachedAnimator.GetCurrentAnimatorStateInfo(layer.Value).normalizedTime > 0.1f)
                {
                    human.CachedAnimator.SetBool(parameter.Value, false);
                }
            }
        }

        // For example, with finishAfterTime 0.8 the task succeeds once the parameter state reaches
        // 80% of its length. Values above 1 wait for later loops of the state.
        if (!unsetAfterStart.Value && value.Value && !human.CachedAnimator.IsInTransition(layer.Value))
        {
            var short2 = human.CachedAnimator.GetCurrentAnimatorStateInfo(layer.Value).shortNameHash;
            if (short2.Equals(parameterState))
            {
                var normalizedTime = human.CachedAnimator.GetCurrentAnimatorStateInfo(layer.Value).normalizedTime;
                if (normalizedTime >= finishAfterTime.Value)
                {
                    return TaskStatus.Success;
                }
            }
        }

        // previousState is saved at the end of every running tick, so this compares the last
        // tick's state with the current one. Success needs the previous state to be the
        // before-finish state and the current state to be the finish state.
        if (!human.CachedAnimator.IsInTransition(layer.Value) && previousState.shortNameHash != 0)
        {
            var shortHash = previousState.shortNameHash;
            if (shortHash.Equals(beforeFinishState))
            {
                if (human.CachedAnimator.GetCurrentAnimatorStateInfo(layer.Value).shortNameHash.Equals(finishState))
                {
                    return TaskStatus.Success;
                }
            }
        }
        previousState = human.CachedAnimator.GetCurrentAnimatorStateInfo(layer.Value);
        return TaskStatus.Running;
    }
}
