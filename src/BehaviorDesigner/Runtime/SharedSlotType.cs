/*
 * Shared behavior-tree variable holding a SlotType in its own serialized field, which is marked
 * with EnumFlags and is exposed through Value and the untyped accessors.
 */
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime {

    [Serializable]
    public class SharedSlotType : SharedVariable {

        [SerializeField]
        [EnumFlags]
        private SlotType mValue;

        public SlotType Value {
            get {
                return mValue;
            }
            set {
                mValue = value;
            }
        }

        public override object GetValue () {
            return mValue;
        }

        /// <summary>
        /// The cast throws InvalidCastException when the object is not a boxed SlotType.
        /// </summary>
        public override void SetValue (object value) {
            mValue = (SlotType)value;
        }

        public override string ToString () {
            return mValue.ToString();
        }

        public static implicit operator SharedSlotType (SlotType value) {
            var o = new SharedSlotType();
            o.SetValue(value);
            return o;
        }
    }
}
