// Stand-in for the Unity engine (UnityEngine): the player loop (RunFrame), the registry of live objects and the script messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		sealed class Messages
		{
			public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit;
		}

		sealed class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public double at;
			public float rate;
			public bool cancelled;
		}

		sealed class PendingDestroy
		{
			public Object target;
			public double at;
		}

		const float DefaultStep = 1f / 30f;
		static float s_FrameStep = DefaultStep;
		static bool s_QuitSent;
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
		static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();
		static readonly Dictionary<Type, Dictionary<string, List<MethodInfo>>> s_Methods = new Dictionary<Type, Dictionary<string, List<MethodInfo>>>();

		// Unscaled seconds that one frame lasts; Time.deltaTime is this times Time.timeScale.
		public static float FrameStep
		{
			get { return s_FrameStep; }
			set { s_FrameStep = value > 0f ? value : DefaultStep; }
		}

		// Set by Application.Quit: the host ends its loop.
		public static bool QuitRequested { get; internal set; }

		// Runs one frame of the player loop.
		public static void RunFrame()
		{
			// Each frame advances unscaled time by exactly FrameStep, whereas Unity measures the
			// real time between frames, so here deltaTime depends only on FrameStep,
			// MaximumDeltaTime and timeScale.
			Time.s_FrameCount++;
			Time.s_Unscaled += s_FrameStep;
			Time.s_DeltaTime = Math.Min(s_FrameStep, Time.MaximumDeltaTime) * Time.timeScale;
			Time.s_Time += Time.s_DeltaTime;

			RunStarts();
			float delta = Time.s_DeltaTime;
			for (int n = 0; Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-7; n++)
			{
				// Beyond the maximumDeltaTime clamp that Unity also applies, this loop stops after
				// 1000 fixed steps in one frame: the fixed clock jumps to the frame time and the
				// remaining steps are dropped. For example, a fixedDeltaTime of 0.00001 with a
				// 1/30 frame would need about 3333 steps, but only 1000 run.
				if (n >= 1000)
				{
					Time.s_FixedTime = Time.s_Time;
					break;
				}
				Time.s_FixedTime += Time.fixedDeltaTime;
				Time.s_DeltaTime = Time.fixedDeltaTime;
				RunMessage(m => m.FixedUpdate);
			}
			Time.s_DeltaTime = delta;
			RunMessage(m => m.Update);
			RunInvokes();
			RunCoroutines();
			RunMessage(m => m.LateUpdate);
			RunDestroys();
			if (QuitRequested && !s_QuitSent)
			{
				s_QuitSent = true;
				RunMessage(m => m.OnApplicationQuit);
			}
			s_Objects.RemoveAll(o => o.m_Destroyed);
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
		}

		// Destroys every object, with the log callbacks that they registered, and starts time from zero.
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
				{
					DestroyNow(go);
				}
			}
			s_Objects.Clear();
			Application.DropCallbacksOfDestroyedObjects();
			s_Behaviours.Clear();
			s_PendingStart.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			Time.Reset();
			s_FrameStep = DefaultStep;
			QuitRequested = false;
			s_QuitSent = false;
		}

		// ---- registry ----

		internal static void Register(GameObject go)
		{
			s_Objects.Add(go);
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			for (int i = 0; i < s_Objects.Count; i++)
			{
				if (!s_Objects[i].m_Destroyed)
				{
					yield return s_Objects[i];
				}
			}
		}

		// Active game objects, or the components of a type on them, in the order they were made.
		internal static IEnumerable<Object> FindLive(Type type)
		{
			bool objects = type.IsAssignableFrom(typeof(GameObject));
			for (int i = 0; i < s_Objects.Count; i++)
			{
				GameObject go = s_Objects[i];
				if (go.m_Destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (objects)
				{
					yield return go;
					continue;
				}
				for (int j = 0; j < go.m_Components.Count; j++)
				{
					Component c = go.m_Components[j];
					if (!c.m_Destroyed && type.IsInstanceOfType(c))
					{
						yield return c;
					}
				}
			}
		}

		// A component made for a game object: registered, and woken when the object is active.
		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				s_Behaviours.Add(mb);
				if (c.m_GameObject.activeInHierarchy)
				{
					Wake(mb);
				}
			}
		}

		// A cloned hierarchy: every object and script registered, then woken if it is active.
		internal static void RegisterClone(GameObject root)
		{
			RegisterTree(root);
			if (root.activeInHierarchy)
			{
				ActivationChanged(root, true);
			}
		}

		static void RegisterTree(GameObject go)
		{
			s_Objects.Add(go);
			foreach (Component c in go.m_Components)
			{
				if (c is MonoBehaviour)
				{
					s_Behaviours.Add((MonoBehaviour)c);
				}
			}
			foreach (Transform t in go.m_Transform.m_Children)
			{
				RegisterTree(t.m_GameObject);
			}
		}

		// ---- life cycle ----

		static Messages MessagesOf(Type type)
		{
			Messages m;
			if (!s_Messages.TryGetValue(type, out m))
			{
				m = new Messages();
				m.Awake = FindMethod(type, "Awake", null, false);
				m.OnEnable = FindMethod(type, "OnEnable", null, false);
				m.Start = FindMethod(type, "Start", null, false);
				m.Update = FindMethod(type, "Update", null, false);
				m.FixedUpdate = FindMethod(type, "FixedUpdate", null, false);
				m.LateUpdate = FindMethod(type, "LateUpdate", null, false);
				m.OnDisable = FindMethod(type, "OnDisable", null, false);
				m.OnDestroy = FindMethod(type, "OnDestroy", null, false);
				m.OnApplicationQuit = FindMethod(type, "OnApplicationQuit", null, false);
				s_Messages[type] = m;
			}
			return m;
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				s_PendingStart.Add(mb);
				Call(mb, MessagesOf(mb.GetType()).Awake, null);
			}
			if (!mb.m_Destroyed && mb.m_Enabled && !mb.m_OnEnableCalled && mb.m_GameObject.activeInHierarchy)
			{
				mb.m_OnEnableCalled = true;
				Call(mb, MessagesOf(mb.GetType()).OnEnable, null);
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				Call(mb, MessagesOf(mb.GetType()).OnDisable, null);
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy || !mb.m_Awoken)
			{
				return;
			}
			if (mb.m_Enabled)
			{
				Wake(mb);
			}
			else
			{
				Disable(mb);
			}
		}

		// The object's activeInHierarchy turned to 'active': wakes or disables its scripts and those below it.
		internal static void ActivationChanged(GameObject go, bool active)
		{
			if (go.m_Destroyed)
			{
				return;
			}
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed || go.activeInHierarchy != active)
				{
					continue;
				}
				if (active)
				{
					Wake(mb);
				}
				else
				{
					Disable(mb);
					StopCoroutines(mb);
				}
			}
			foreach (Transform t in go.m_Transform.m_Children.ToArray())
			{
				if (t.m_GameObject.m_ActiveSelf)
				{
					ActivationChanged(t.m_GameObject, active);
				}
			}
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10 && s_PendingStart.Count > 0; pass++)
			{
				MonoBehaviour[] pending = s_PendingStart.ToArray();
				s_PendingStart.Clear();
				bool started = false;
				foreach (MonoBehaviour mb in pending)
				{
					if (mb.m_Destroyed || mb.m_Started)
					{
						continue;
					}
					if (!mb.m_Enabled || !mb.m_GameObject.activeInHierarchy)
					{
						s_PendingStart.Add(mb);
						continue;
					}
					mb.m_Started = true;
					started = true;
					IEnumerator routine = Call(mb, MessagesOf(mb.GetType()).Start, null) as IEnumerator;
					if (routine != null)
					{
						StartCoroutine(mb, routine);
					}
				}
				if (!started)
				{
					break;
				}
			}
		}

		static void RunMessage(Func<Messages, MethodInfo> pick)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Destroyed || !mb.m_Started || !mb.m_Enabled || !mb.m_GameObject.activeInHierarchy)
				{
					continue;
				}
				MethodInfo m = pick(MessagesOf(mb.GetType()));
				if (m != null)
				{
					Call(mb, m, null);
				}
			}
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			PendingDestroy d = new PendingDestroy();
			d.target = obj;
			d.at = Time.s_Time + Math.Max(0f, t);
			s_Destroys.Add(d);
		}

		static void RunDestroys()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				List<Object> due = new List<Object>();
				s_Destroys.RemoveAll(d =>
				{
					if (d.at > Time.s_Time)
					{
						return false;
					}
					due.Add(d.target);
					return true;
				});
				if (due.Count == 0)
				{
					break;
				}
				foreach (Object o in due)
				{
					DestroyNow(o);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null)
			{
				DestroyTree(go);
				Transform p = go.m_Transform.m_Parent;
				if (p != null)
				{
					p.m_Children.Remove(go.m_Transform);
				}
			}
			else if (c is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
			}
			else if (c != null)
			{
				if (c.m_GameObject != null)
				{
					c.m_GameObject.m_Components.Remove(c);
				}
				DestroyComponent(c);
			}
			else
			{
				if (obj is ScriptableObject)
				{
					SendToAsset(obj, "OnDisable");
					SendToAsset(obj, "OnDestroy");
				}
				obj.m_Destroyed = true;
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				DestroyComponent(c);
			}
			foreach (Transform t in go.m_Transform.m_Children.ToArray())
			{
				DestroyTree(t.m_GameObject);
			}
			go.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed)
			{
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Disable(mb);
				if (mb.m_Awoken)
				{
					Call(mb, MessagesOf(mb.GetType()).OnDestroy, null);
				}
				StopCoroutines(mb);
				CancelInvokes(mb, null);
			}
			c.m_Destroyed = true;
		}

		// ---- messages by name ----

		// The instance method of that name on a script or asset type (or a base type), taking no argument or one that fits.
		static MethodInfo FindMethod(Type type, string name, object arg, bool withArg)
		{
			Dictionary<string, List<MethodInfo>> byName;
			if (!s_Methods.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, List<MethodInfo>>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
						{
							List<MethodInfo> list;
							if (!byName.TryGetValue(m.Name, out list))
							{
								byName[m.Name] = list = new List<MethodInfo>();
							}
							list.Add(m);
						}
					}
				}
				s_Methods[type] = byName;
			}
			List<MethodInfo> found;
			if (!byName.TryGetValue(name, out found))
			{
				return null;
			}
			if (withArg)
			{
				foreach (MethodInfo m in found)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
					{
						return m;
					}
				}
			}
			foreach (MethodInfo m in found)
			{
				if (m.GetParameters().Length == 0)
				{
					return m;
				}
			}
			return null;
		}

		// Calls a message; an exception is logged and the loop goes on.
		static object Call(Object target, MethodInfo m, object[] args)
		{
			if (m == null)
			{
				return null;
			}
			try
			{
				return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		static object[] Args(MethodInfo m, object arg)
		{
			return m.GetParameters().Length == 1 ? new object[] { arg } : null;
		}

		internal static void SendToAsset(Object obj, string name)
		{
			Call(obj, FindMethod(obj.GetType(), name, null, false), null);
		}

		// Sends a message to every script on the object; false when none has the method.
		internal static bool SendMessage(GameObject go, string name, object arg)
		{
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				// Only destroyed scripts are skipped, so scripts on an inactive game object still
				// receive the message, unlike Unity, which sends no messages to inactive objects.
				// Disabled scripts receive it both here and in Unity.
				if (c is MonoBehaviour && !c.m_Destroyed)
				{
					MethodInfo m = FindMethod(c.GetType(), name, arg, true);
					if (m != null)
					{
						received = true;
						Call(c, m, Args(m, arg));
					}
				}
			}
			return received;
		}

		// ---- invokes ----

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
		{
			if (FindMethod(mb.GetType(), method, null, false) == null)
			{
				Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called.");
				return;
			}
			InvokeEntry e = new InvokeEntry();
			e.target = mb;
			e.method = method;
			e.at = Time.s_Time + Math.Max(0f, time);
			e.rate = rate;
			s_Invokes.Add(e);
		}

		internal static void CancelInvokes(MonoBehaviour mb, string method)
		{
			foreach (InvokeEntry e in s_Invokes)
			{
				if (ReferenceEquals(e.target, mb) && (method == null || e.method == method))
				{
					e.cancelled = true;
				}
			}
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				for (int n = 0; n < 100 && !e.cancelled && e.at <= Time.s_Time; n++)
				{
					if (e.target.m_Destroyed)
					{
						e.cancelled = true;
						break;
					}
					if (e.rate < 0f)
					{
						e.cancelled = true;
					}
					else
					{
						e.at = e.rate > 0f ? e.at + e.rate : Time.s_Time + 1e-9;
					}
					Call(e.target, FindMethod(e.target.GetType(), e.method, null, false), null);
				}
			}
			s_Invokes.RemoveAll(e => e.cancelled);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("Coroutine couldn't be started: the routine is null.");
				return null;
			}
			if (mb.m_Destroyed || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = mb;
			co.m_Routine = routine;
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in s_Coroutines)
			{
				if (ReferenceEquals(c.m_Owner, mb))
				{
					c.m_Done = true;
				}
			}
		}

		// Runs the routine to its next yield; a nested routine is started and waited for.
		static void Step(Coroutine co)
		{
			while (!co.m_Done)
			{
				bool more;
				try
				{
					more = co.m_Routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
				}
				if (!more)
				{
					Finish(co);
					return;
				}
				object y = co.m_Routine.Current;
				co.m_Wait = y;
				co.m_YieldFrame = Time.s_FrameCount;
				co.m_Child = null;
				if (y is WaitForSeconds)
				{
					co.m_ResumeAt = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
				}
				else if (y is Coroutine)
				{
					co.m_Child = (Coroutine)y;
				}
				else if (y is IEnumerator && !(y is CustomYieldInstruction))
				{
					co.m_Child = StartCoroutine(co.m_Owner, (IEnumerator)y);
				}
				if (co.m_Child == null || !co.m_Child.m_Done)
				{
					return;
				}
			}
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			foreach (Coroutine waiting in s_Coroutines.ToArray())
			{
				if (waiting.m_Child == co && !waiting.m_Done)
				{
					Step(waiting);
				}
			}
		}

		// After Update.
		static void RunCoroutines()
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done)
				{
					continue;
				}
				if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy)
				{
					co.m_Done = true;
					continue;
				}
				if (Ready(co))
				{
					Step(co);
				}
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		static bool Ready(Coroutine co)
		{
			object y = co.m_Wait;
			if (co.m_Child != null)
			{
				return co.m_Child.m_Done;
			}
			if (co.m_YieldFrame >= Time.s_FrameCount)
			{
				return false;
			}
			if (y is WaitForSeconds)
			{
				return Time.s_Time >= co.m_ResumeAt;
			}
			CustomYieldInstruction custom = y as CustomYieldInstruction;
			if (custom != null)
			{
				try
				{
					return !custom.keepWaiting;
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.m_Done = true;
					return false;
				}
			}
			return true;
		}
	}
}
