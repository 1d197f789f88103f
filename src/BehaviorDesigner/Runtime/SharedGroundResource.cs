/*
 * Wraps a GroundResource as a shared behavior-tree variable, which a plain GroundResource converts
 * to implicitly.
 */
using System;
namespace BehaviorDesigner.Runtime
{
    [Serializable]
    public class SharedGroundResource : SharedVariable<GroundResource>
    {
        public override string ToString() { return mValue.ToString(); }

        public static implicit operator SharedGroundResource(GroundResource value) { return new SharedGroundResource { mValue = value }; }
    }
}
