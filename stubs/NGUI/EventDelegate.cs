// Stand-in for NGUI (EventDelegate): a callback or a target's method by name, called for real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>
	/// One argument of a method called by name: a value given, else the object.
	/// </summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		[NonSerialized]
		object mValue;

		public object value
		{
			get { return mValue ?? obj; }
			set { mValue = value; }
		}
	}

	// A callback on a script is kept as its target and method name, as a serialized delegate is, so that a clone calls its own copy.
	MonoBehaviour mTarget;
	string mMethodName;
	Parameter[] mParameters;
	[NonSerialized]
	Callback mCallback;
	[NonSerialized]
	MethodInfo mMethod;

	public EventDelegate()
	{
	}

	EventDelegate(Callback call)
	{
		mTarget = call.Target as MonoBehaviour;
		if (mTarget == null)
		{
			mCallback = call;
			return;
		}
		mMethod = call.Method;
		mMethodName = mMethod.Name;
		mParameters = new Parameter[0];
	}

	/// <summary>
	/// The arguments of the named method, one for each of its parameters; callers fill them in place.
	/// </summary>
	public Parameter[] parameters
	{
		get
		{
			Cache();
			return mParameters;
		}
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		mCallback = null;
		mTarget = target;
		mMethodName = methodName;
		mMethod = null;
		mParameters = null;
		Cache();
	}

	void Cache()
	{
		if (mMethod == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
		{
			for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
			{
				mMethod = t.GetMethod(mMethodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			}
			if (mMethod == null)
			{
				Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
			}
		}
		int count = mMethod != null ? mMethod.GetParameters().Length : 0;
		if (mParameters == null || mParameters.Length != count)
		{
			mParameters = new Parameter[count];
			for (int i = 0; i < count; i++)
			{
				mParameters[i] = new Parameter();
			}
		}
	}

	/// <summary>
	/// Calls the callback, or the target's method with the parameters' values; a method returning IEnumerator runs as a coroutine.
	/// </summary>
	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		Cache();
		if (mTarget == null || mMethod == null)
		{
			return false;
		}
		object[] args = new object[mParameters.Length];
		for (int i = 0; i < args.Length; i++)
		{
			args[i] = mParameters[i] != null ? mParameters[i].value : null;
		}
		IEnumerator routine = mMethod.Invoke(mTarget, args) as IEnumerator;
		if (routine != null)
		{
			mTarget.StartCoroutine(routine);
		}
		return true;
	}

	bool Matches(Callback call)
	{
		if (mCallback != null)
		{
			return mCallback.Equals(call);
		}
		return call != null && ReferenceEquals(mTarget, call.Target) && mMethodName == call.Method.Name;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] != null)
			{
				list[i].Execute();
			}
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return null;
		}
		foreach (EventDelegate del in list)
		{
			if (del != null && del.Matches(callback))
			{
				return del;
			}
		}
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return false;
		}
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] != null && list[i].Matches(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}

/// <summary>
/// Marks NGUI types that an obfuscator must leave alone; nothing reads it here.
/// </summary>
public class DoNotObfuscateNGUI : Attribute
{
}
