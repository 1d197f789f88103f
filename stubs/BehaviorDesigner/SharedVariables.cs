// Stand-in for Behavior Designer (BehaviorDesigner.Runtime): shared variables, the values that a tree's tasks pass by name.
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
	/// <summary>
	/// A value that tasks can share: a task's field that is shared (IsShared) and named after a tree
	/// variable is bound to that variable when the tree is loaded. A shared one without a name is None.
	/// </summary>
	[Serializable]
	public abstract class SharedVariable
	{
		[SerializeField]
		private string mName;
		[SerializeField]
		private bool mIsShared;

		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}

		public bool IsShared
		{
			get { return mIsShared; }
			set { mIsShared = value; }
		}

		public bool IsNone
		{
			get { return mIsShared && string.IsNullOrEmpty(mName); }
		}

		public abstract object GetValue();

		public abstract void SetValue(object value);
	}

	[Serializable]
	public abstract class SharedVariable<T> : SharedVariable
	{
		[SerializeField]
		protected T mValue;

		public virtual T Value
		{
			get { return mValue; }
			set { mValue = value; }
		}

		public override object GetValue()
		{
			return Value;
		}

		/// <summary>
		/// Takes a T, null (the default value) or a number of another kind, converted (an int for a
		/// SharedFloat); anything else throws InvalidCastException.
		/// </summary>
		public override void SetValue(object value)
		{
			if (value is T)
			{
				mValue = (T)value;
			}
			else if (value == null)
			{
				mValue = default(T);
			}
			else
			{
				mValue = (T)Convert.ChangeType(value, typeof(T));
			}
		}

		public override string ToString()
		{
			return mValue == null ? "null" : mValue.ToString();
		}
	}

	[Serializable]
	public class SharedInt : SharedVariable<int>
	{
		public static implicit operator SharedInt(int value) { return new SharedInt { mValue = value }; }
	}

	[Serializable]
	public class SharedFloat : SharedVariable<float>
	{
		public static implicit operator SharedFloat(float value) { return new SharedFloat { mValue = value }; }
	}

	[Serializable]
	public class SharedBool : SharedVariable<bool>
	{
		public static implicit operator SharedBool(bool value) { return new SharedBool { mValue = value }; }
	}

	[Serializable]
	public class SharedString : SharedVariable<string>
	{
		public static implicit operator SharedString(string value) { return new SharedString { mValue = value }; }
	}

	[Serializable]
	public class SharedVector3 : SharedVariable<Vector3>
	{
		public static implicit operator SharedVector3(Vector3 value) { return new SharedVector3 { mValue = value }; }
	}

	[Serializable]
	public class SharedQuaternion : SharedVariable<Quaternion>
	{
	}

	[Serializable]
	public class SharedGameObject : SharedVariable<GameObject>
	{
	}

	[Serializable]
	public class SharedTransform : SharedVariable<Transform>
	{
	}

	/// <summary>
	/// Holds any engine object; the game keeps its entities (MonoBehaviours) here and casts them back.
	/// </summary>
	[Serializable]
	public class SharedObject : SharedVariable<UnityEngine.Object>
	{
	}

	/// <summary>
	/// A name and a value, e.g. for pushing values into the variables of that name in another tree.
	/// </summary>
	[Serializable]
	public class NamedVariable
	{
		public string name = "";
		public SharedVariable value;
	}

	[Serializable]
	public class SharedNamedVariable : SharedVariable<NamedVariable>
	{
		public SharedNamedVariable()
		{
			mValue = new NamedVariable();
		}
	}
}
