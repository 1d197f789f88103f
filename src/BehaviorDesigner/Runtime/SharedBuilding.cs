/*
 * Wraps a Building as a shared behavior-tree variable, which a plain Building converts to
 * implicitly.
 */
using System;
namespace BehaviorDesigner.Runtime
{
    [Serializable]
    public class SharedBuilding : SharedVariable<Building>
	{
		public override string ToString() { return mValue.ToString(); }

        public static implicit operator SharedBuilding(Building value) { return new SharedBuilding { mValue = value }; }
	}
}
