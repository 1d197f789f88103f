/*
 * Wraps an Animator as a shared behavior-tree variable, which a plain Animator converts to
 * implicitly.
 */
using System;
namespace BehaviorDesigner.Runtime
{
	[Serializable]
	public class SharedAnimator : SharedVariable<UnityEngine.Animator>
	{
		public override string ToString() { return mValue.ToString(); }

		public static implicit operator SharedAnimator(UnityEngine.Animator value) { return new SharedAnimator { mValue = value }; }
	}
}
