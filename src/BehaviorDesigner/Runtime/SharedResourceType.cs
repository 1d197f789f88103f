/*
 * Wraps a ResourceType as a shared behavior-tree variable; a plain ResourceType converts to it
 * implicitly.
 */
using System;
namespace BehaviorDesigner.Runtime
{
    [Serializable]
    public class SharedResourceType : SharedVariable<ResourceType>
    {
        public override string ToString() { return mValue.ToString(); }

        public static implicit operator SharedResourceType(ResourceType value) { return new SharedResourceType { mValue = value }; }
    }
}
