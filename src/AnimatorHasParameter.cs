using UnityEngine;

/// <summary>
/// Whether an animator's controller has a parameter, so that setting it cannot fail.
/// </summary>
public static class AnimatorHasParameter
{
    /// <summary>
    /// False for a missing animator.
    /// </summary>
    public static bool HasParameter(Animator animator, string paramName)
    {
        if (animator == null)
        {
            return false;
        }
        AnimatorControllerParameter[] parameters = animator.parameters;
        if (parameters == null)
        {
            return false;
        }
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i].name == paramName)
            {
                return true;
            }
        }
        return false;
    }
}
