/*
 * Wraps a GameResource as a shared behavior-tree variable; a plain GameResource converts to it
 * implicitly.
 */
using System;
namespace BehaviorDesigner.Runtime
{
    [Serializable]
    public class SharedGameResource : SharedVariable<GameResource>
    {
        public override string ToString() { return mValue.ToString(); }

        public static implicit operator SharedGameResource(GameResource value) { return new SharedGameResource { mValue = value }; }
    }
}
