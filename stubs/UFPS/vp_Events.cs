// Stand-in for the UFPS event system: event handlers whose vp_Value, vp_Activity and vp_Message fields bind to methods of registered components.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A named event of a handler; Register binds it to the target's methods named after it.
/// </summary>
public abstract class vp_Event
{
    internal string name;

    internal abstract void Register(object target);

    internal abstract void Unregister(object target);

    private static Dictionary<Type, Dictionary<string, List<MethodInfo>>> methodsByType = new Dictionary<Type, Dictionary<string, List<MethodInfo>>>();

    /// <summary>
    /// A delegate to the target's method of that name and signature; the most derived declaration
    /// comes first, so a method that hides or overrides another wins.
    /// </summary>
    protected static D Find<D>(object target, string methodName) where D : class
    {
        Type type = target.GetType();
        Dictionary<string, List<MethodInfo>> methods;
        if (!methodsByType.TryGetValue(type, out methods))
        {
            methods = new Dictionary<string, List<MethodInfo>>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    List<MethodInfo> list;
                    if (!methods.TryGetValue(m.Name, out list))
                    {
                        methods[m.Name] = list = new List<MethodInfo>();
                    }
                    list.Add(m);
                }
            }
            methodsByType[type] = methods;
        }
        List<MethodInfo> found;
        if (methods.TryGetValue(methodName, out found))
        {
            foreach (MethodInfo m in found)
            {
                Delegate d = Delegate.CreateDelegate(typeof(D), target, m, false);
                if (d != null)
                {
                    return d as D;
                }
            }
        }
        return null;
    }
}

/// <summary>
/// A value read and written through the OnValue_Name property of the registered components (the
/// last one registered answers).
/// </summary>
public class vp_Value<V> : vp_Event
{
    private List<object> targets = new List<object>();
    private List<Func<V>> getters = new List<Func<V>>();
    private List<Action<V>> setters = new List<Action<V>>();

    /// <summary>
    /// Delegates, as the callers also write Get.Invoke().
    /// </summary>
    public readonly Func<V> Get;
    public readonly Action<V> Set;

    public vp_Value()
    {
        Get = GetValue;
        Set = SetValue;
    }

    private V GetValue()
    {
        for (int i = getters.Count - 1; i >= 0; i--)
        {
            if (getters[i] != null)
            {
                return getters[i]();
            }
        }
        return default(V);
    }

    private void SetValue(V value)
    {
        for (int i = setters.Count - 1; i >= 0; i--)
        {
            if (setters[i] != null)
            {
                setters[i](value);
                return;
            }
        }
    }

    internal override void Register(object target)
    {
        Func<V> get = Find<Func<V>>(target, "get_OnValue_" + name);
        Action<V> set = Find<Action<V>>(target, "set_OnValue_" + name);
        if (get != null || set != null)
        {
            targets.Add(target);
            getters.Add(get);
            setters.Add(set);
        }
    }

    internal override void Unregister(object target)
    {
        int i;
        while ((i = targets.IndexOf(target)) >= 0)
        {
            targets.RemoveAt(i);
            getters.RemoveAt(i);
            setters.RemoveAt(i);
        }
    }
}

/// <summary>
/// A state that starts and stops: TryStart asks every CanStart_Name, starting runs every
/// OnStart_Name; stopping likewise with CanStop_Name and OnStop_Name.
/// </summary>
public class vp_Activity : vp_Event
{
    /// <summary>
    /// Seconds after which a started activity stops by itself; 0 for never.
    /// </summary>
    public float AutoDuration;

    protected object m_Argument;
    private bool m_Active;
    private int runs;
    private List<Func<bool>> canStart = new List<Func<bool>>();
    private List<Func<bool>> canStop = new List<Func<bool>>();
    private List<Action> onStart = new List<Action>();
    private List<Action> onStop = new List<Action>();

    /// <summary>
    /// The argument of the current run, null once stopped.
    /// </summary>
    public object Argument
    {
        get { return m_Argument; }
    }

    /// <summary>
    /// Setting it starts or stops the activity without asking the conditions.
    /// </summary>
    public bool Active
    {
        get { return m_Active; }
        set
        {
            if (value == m_Active)
            {
                return;
            }
            m_Active = value;
            runs++;
            if (value)
            {
                Call(onStart);
                if (m_Active && AutoDuration > 0)
                {
                    StopAfter(AutoDuration);
                }
            }
            else
            {
                Call(onStop);
                if (!m_Active)
                {
                    m_Argument = null;
                }
            }
        }
    }

    /// <summary>
    /// Starts without asking the conditions; the callers force no duration.
    /// </summary>
    public void Start(float forcedActiveDuration = 0)
    {
        Active = true;
    }

    /// <summary>
    /// Stops without asking the conditions; the callers set no delay before the next start.
    /// </summary>
    public void Stop(float nextAllowedStartTimeDelay = 0)
    {
        Active = false;
    }

    /// <summary>
    /// Whether the activity, now inactive, may start; starts it if so and startIfAllowed.
    /// </summary>
    public bool TryStart(bool startIfAllowed = true)
    {
        if (m_Active || !Ask(canStart))
        {
            return false;
        }
        if (startIfAllowed)
        {
            Active = true;
        }
        return true;
    }

    /// <summary>
    /// Whether the activity, now active, may stop; stops it if so and stopIfAllowed.
    /// </summary>
    public bool TryStop(bool stopIfAllowed = true)
    {
        if (!m_Active || !Ask(canStop))
        {
            return false;
        }
        if (stopIfAllowed)
        {
            Stop();
        }
        return true;
    }

    private void StopAfter(float seconds)
    {
        int run = runs;
        vp_Timer.In(seconds, delegate ()
        {
            if (run == runs)
            {
                Stop();
            }
        });
    }

    private static bool Ask(List<Func<bool>> conditions)
    {
        foreach (Func<bool> condition in conditions.ToArray())
        {
            if (!condition())
            {
                return false;
            }
        }
        return true;
    }

    private static void Call(List<Action> callbacks)
    {
        foreach (Action callback in callbacks.ToArray())
        {
            callback();
        }
    }

    internal override void Register(object target)
    {
        Func<bool> cStart = Find<Func<bool>>(target, "CanStart_" + name);
        Func<bool> cStop = Find<Func<bool>>(target, "CanStop_" + name);
        Action oStart = Find<Action>(target, "OnStart_" + name);
        Action oStop = Find<Action>(target, "OnStop_" + name);
        Bind(canStart, cStart);
        Bind(canStop, cStop);
        Bind(onStart, oStart);
        Bind(onStop, oStop);
    }

    private static void Bind<D>(List<D> list, D d) where D : Delegate
    {
        if (d != null)
        {
            list.Add(d);
        }
    }

    internal override void Unregister(object target)
    {
        canStart.RemoveAll(d => d.Target == target);
        canStop.RemoveAll(d => d.Target == target);
        onStart.RemoveAll(d => d.Target == target);
        onStop.RemoveAll(d => d.Target == target);
    }
}

/// <summary>
/// An activity that starts with an argument, which its conditions and callbacks read as Argument.
/// </summary>
public class vp_Activity<V> : vp_Activity
{
    public bool TryStart<T>(T argument)
    {
        if (Active)
        {
            return false;
        }
        m_Argument = argument;
        if (base.TryStart(true))
        {
            return true;
        }
        m_Argument = null;
        return false;
    }
}

/// <summary>
/// A message sent to every bound OnMessage_Name method; Send returns the answer of the last one.
/// </summary>
public class vp_Message<V, R> : vp_Event
{
    private List<Func<V, R>> receivers = new List<Func<V, R>>();

    /// <summary>
    /// A delegate, as the callers also write Send.Invoke(value).
    /// </summary>
    public readonly Func<V, R> Send;

    public vp_Message()
    {
        Send = SendValue;
    }

    private R SendValue(V value)
    {
        R result = default(R);
        foreach (Func<V, R> receiver in receivers.ToArray())
        {
            result = receiver(value);
        }
        return result;
    }

    internal override void Register(object target)
    {
        Func<V, R> receiver = Find<Func<V, R>>(target, "OnMessage_" + name);
        if (receiver != null)
        {
            receivers.Add(receiver);
        }
    }

    internal override void Unregister(object target)
    {
        receivers.RemoveAll(d => d.Target == target);
    }
}

/// <summary>
/// Holds the events declared as public fields of the handler; a field left null gets an event
/// named after it.
/// </summary>
public abstract class vp_EventHandler : MonoBehaviour
{
    private List<vp_Event> events;

    protected virtual void Awake()
    {
        CreateEvents();
    }

    public void Register(object target)
    {
        CreateEvents();
        if (target == null)
        {
            return;
        }
        Unregister(target);
        foreach (vp_Event e in events)
        {
            e.Register(target);
        }
    }

    public void Unregister(object target)
    {
        CreateEvents();
        foreach (vp_Event e in events)
        {
            e.Unregister(target);
        }
    }

    private void CreateEvents()
    {
        if (events != null)
        {
            return;
        }
        events = new List<vp_Event>();
        foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (!typeof(vp_Event).IsAssignableFrom(field.FieldType))
            {
                continue;
            }
            vp_Event e = (vp_Event)field.GetValue(this);
            if (e == null)
            {
                e = (vp_Event)Activator.CreateInstance(field.FieldType);
                field.SetValue(this, e);
            }
            e.name = field.Name;
            events.Add(e);
        }
    }
}

public abstract class vp_StateEventHandler : vp_EventHandler
{
}
