/*
 * Wraps a BodyPosition as a shared behavior-tree variable; a plain BodyPosition converts to it
 * implicitly.
 */
using UnityEngine;
using System;
namespace BehaviorDesigner.Runtime
{
    [Serializable]
    public class SharedBodyPosition : SharedVariable<BodyPosition>
    {
        public override string ToString() { return mValue.ToString(); }

        public static implicit operator SharedBodyPosition(BodyPosition value) { return new SharedBodyPosition { mValue = value }; }
    }
}
