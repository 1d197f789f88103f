/*
 * Shared behavior-tree variable that holds any object, read and written through Value or the
 * untyped accessors.
 */
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime {

    [Serializable]
    public class SharedSystemObject : SharedVariable {

        [SerializeField]
        private object mValue;
        public object Value {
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
        /// Stores the argument as given, with no cast, unlike the typed variables.
        /// </summary>
        public override void SetValue (object value) {
            mValue = value;
        }
    }
}
