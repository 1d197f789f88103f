// Stand-in for Behavior Designer (BehaviorDesigner.Runtime): the BehaviorTree component that runs a tree, external trees and their copying.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
	/// <summary>
	/// A tree as data: its root task and its variables, as the designer drew it.
	/// </summary>
	[Serializable]
	public class BehaviorSource
	{
		public string behaviorName = "Behavior";
		[SerializeField]
		private Task mRootTask;
		[SerializeField]
		private List<SharedVariable> mVariables = new List<SharedVariable>();

		public Task RootTask
		{
			get { return mRootTask; }
			set { mRootTask = value; }
		}

		public List<SharedVariable> Variables
		{
			get { return mVariables; }
		}
	}

	/// <summary>
	/// A tree kept as an asset; a BehaviorTree or a tree reference that uses it runs its own copy.
	/// </summary>
	public abstract class ExternalBehavior : ScriptableObject
	{
		[SerializeField]
		private BehaviorSource mBehaviorSource = new BehaviorSource();

		public BehaviorSource BehaviorSource
		{
			get { return mBehaviorSource; }
		}
	}

	public class ExternalBehaviorTree : ExternalBehavior
	{
	}

	/// <summary>
	/// Runs a copy of its ExternalBehavior. Enabled (EnableBehavior, or Start and OnEnable when
	/// StartWhenEnabled) it ticks each frame on the player loop, unless TickManually is set, when the
	/// game calls Tick itself. When the root task ends the tree ends, or starts again on the next
	/// tick when RestartWhenComplete.
	/// </summary>
	public abstract class Behavior : MonoBehaviour
	{
		public delegate void BehaviorHandler(Behavior behavior);

		/// <summary>
		/// Set when the game ticks every tree itself (the AITickManager does): then no tree ticks
		/// on the player loop.
		/// </summary>
		public static bool TickManually;

		[SerializeField]
		private bool startWhenEnabled = true;
		[SerializeField]
		private bool restartWhenComplete;
		[SerializeField]
		private ExternalBehavior externalBehavior;
		// The running copy; [NonSerialized], so a component cloned by Instantiate makes its own.
		[NonSerialized]
		private TreeRuntime runtime;

		public bool StartWhenEnabled
		{
			get { return startWhenEnabled; }
			set { startWhenEnabled = value; }
		}

		public bool RestartWhenComplete
		{
			get { return restartWhenComplete; }
			set { restartWhenComplete = value; }
		}

		/// <summary>
		/// Setting it loads a copy of the tree and its variables (a running tree is restarted on it).
		/// </summary>
		public ExternalBehavior ExternalBehavior
		{
			get { return externalBehavior; }
			set
			{
				TreeRuntime old = Tree;
				bool wasRunning = old.running;
				DisableBehavior();
				externalBehavior = value;
				runtime = null;
				Tree.unityStarted = old.unityStarted;
				if (wasRunning)
				{
					EnableBehavior();
				}
			}
		}

		/// <summary>
		/// Inactive before the tree starts and after it is disabled, Running while it runs, and the
		/// root's Success or Failure once it has ended.
		/// </summary>
		public TaskStatus ExecutionStatus
		{
			get { return Tree.status; }
		}

		public event BehaviorHandler OnBehaviorEnd
		{
			add { Tree.onEnd += value; }
			remove { Tree.onEnd -= value; }
		}

		private TreeRuntime Tree
		{
			get
			{
				if (runtime == null)
				{
					runtime = new TreeRuntime(this, externalBehavior);
				}
				return runtime;
			}
		}

		/// <summary>
		/// This component's own copy of the tree while it runs, else null (without loading a copy).
		/// </summary>
		private TreeRuntime RunningTree
		{
			get { return runtime != null && runtime.running ? runtime : null; }
		}

		public void Start()
		{
			Tree.unityStarted = true;
			if (startWhenEnabled)
			{
				EnableBehavior();
			}
		}

		public void OnEnable()
		{
			if (startWhenEnabled && Tree.unityStarted)
			{
				EnableBehavior();
			}
		}

		public void OnDisable()
		{
			DisableBehavior();
		}

		public void Update()
		{
			if (!TickManually)
			{
				Tick();
			}
		}

		/// <summary>
		/// Loads the tree copy now, as the first use would (the game does it for pooled trees ahead).
		/// </summary>
		public void CheckForSerialization()
		{
			runtime = Tree;
		}

		/// <summary>
		/// Starts the tree unless it runs: each tree reference loads new copies of its trees, every
		/// task gets OnAwake, and the root begins on the next tick. A tree without tasks doesn't start.
		/// </summary>
		public void EnableBehavior()
		{
			TreeRuntime rt = Tree;
			if (rt.running)
			{
				return;
			}
			rt.LoadReferences(rt.root, 0);
			if (rt.root == null)
			{
				return;
			}
			rt.running = true;
			rt.status = TaskStatus.Running;
			rt.generation++;
			List<Task> tasks = rt.AllTasks();
			for (int i = 0; i < tasks.Count; i++)
			{
				tasks[i].Init(this);
				tasks[i].OnAwake();
			}
		}

		/// <summary>
		/// Stops a running tree: each running task gets OnEnd, the status goes back to Inactive and
		/// OnBehaviorEnd is raised.
		/// </summary>
		public void DisableBehavior()
		{
			TreeRuntime rt = RunningTree;
			if (rt == null)
			{
				return;
			}
			rt.running = false;
			rt.generation++;
			rt.root.Stop();
			rt.status = TaskStatus.Inactive;
			if (rt.onEnd != null)
			{
				rt.onEnd(this);
			}
		}

		/// <summary>
		/// Runs the tree once: the running tasks go on, finished ones let the next begin, within this
		/// one call as long as tasks finish at once.
		/// </summary>
		public void Tick()
		{
			TreeRuntime rt = RunningTree;
			if (rt == null || rt.ticking)
			{
				return;
			}
			int generation = rt.generation;
			TaskStatus result;
			rt.ticking = true;
			try
			{
				result = rt.root.Step();
			}
			finally
			{
				rt.ticking = false;
			}
			if (result == TaskStatus.Running || !rt.running || rt.generation != generation || restartWhenComplete)
			{
				return;
			}
			rt.running = false;
			rt.status = result;
			if (rt.onEnd != null)
			{
				rt.onEnd(this);
			}
		}

		public SharedVariable GetVariable(string name)
		{
			List<SharedVariable> variables = Tree.variables;
			for (int i = 0; i < variables.Count; i++)
			{
				if (variables[i].Name == name)
				{
					return variables[i];
				}
			}
			return null;
		}

		/// <summary>
		/// The tree's variables themselves (the list the tree uses).
		/// </summary>
		public List<SharedVariable> GetAllVariables()
		{
			return Tree.variables;
		}

		/// <summary>
		/// Gives the variable of that name item's value (tasks bound to it see it); without a
		/// variable of item's kind there, item becomes the tree's variable of that name and the
		/// tasks' shared fields of that name are bound to it.
		/// </summary>
		public void SetVariable(string name, SharedVariable item)
		{
			SharedVariable old = GetVariable(name);
			if (old != null && old.GetType() == item.GetType())
			{
				old.SetValue(item.GetValue());
				return;
			}
			TreeRuntime rt = Tree;
			item.Name = name;
			item.IsShared = true;
			if (old != null)
			{
				rt.variables[rt.variables.IndexOf(old)] = item;
			}
			else
			{
				rt.variables.Add(item);
			}
			rt.Rebind(item);
		}

		/// <summary>
		/// Sets the value of the variable of that name (a SharedVariable gives its value); a missing
		/// variable is reported.
		/// </summary>
		public void SetVariableValue(string name, object value)
		{
			SharedVariable variable = GetVariable(name);
			if (variable == null)
			{
				Debug.LogWarning(name + ": no such variable in the tree of " + this.name);
				return;
			}
			SharedVariable shared = value as SharedVariable;
			variable.SetValue(shared != null ? shared.GetValue() : value);
		}

		/// <summary>
		/// The first task of type T in the tree (depth first), or null.
		/// </summary>
		public T FindTask<T>() where T : Task
		{
			List<T> found = FindTasks<T>();
			return found.Count > 0 ? found[0] : null;
		}

		public List<T> FindTasks<T>() where T : Task
		{
			List<T> found = new List<T>();
			List<Task> tasks = Tree.AllTasks();
			for (int i = 0; i < tasks.Count; i++)
			{
				if (tasks[i] is T)
				{
					found.Add((T)tasks[i]);
				}
			}
			return found;
		}

		/// <summary>
		/// The running tasks, parents before their children; null when the tree isn't running.
		/// </summary>
		public List<Task> GetActiveTasks()
		{
			TreeRuntime rt = RunningTree;
			if (rt == null)
			{
				return null;
			}
			List<Task> active = rt.AllTasks();
			active.RemoveAll(t => t.Status != TaskStatus.Running);
			return active;
		}

		public void RegisterEvent(string name, System.Action handler)
		{
			Tree.Handlers(name, typeof(System.Action)).Add(handler);
		}

		public void RegisterEvent<T>(string name, System.Action<T> handler)
		{
			Tree.Handlers(name, typeof(System.Action<T>)).Add(handler);
		}

		public void RegisterEvent<T, U>(string name, System.Action<T, U> handler)
		{
			Tree.Handlers(name, typeof(System.Action<T, U>)).Add(handler);
		}

		public void RegisterEvent<T, U, V>(string name, System.Action<T, U, V> handler)
		{
			Tree.Handlers(name, typeof(System.Action<T, U, V>)).Add(handler);
		}

		/// <summary>
		/// Calls at once the handlers registered for this name with no argument.
		/// </summary>
		public void SendEvent(string name)
		{
			foreach (Delegate handler in Tree.Handlers(name, typeof(System.Action)).ToArray())
			{
				((System.Action)handler)();
			}
		}

		/// <summary>
		/// Calls the handlers registered for this name with arguments of these types.
		/// </summary>
		public void SendEvent<T>(string name, T arg1)
		{
			foreach (Delegate handler in Tree.Handlers(name, typeof(System.Action<T>)).ToArray())
			{
				((System.Action<T>)handler)(arg1);
			}
		}

		public void SendEvent<T, U>(string name, T arg1, U arg2)
		{
			foreach (Delegate handler in Tree.Handlers(name, typeof(System.Action<T, U>)).ToArray())
			{
				((System.Action<T, U>)handler)(arg1, arg2);
			}
		}

		public void SendEvent<T, U, V>(string name, T arg1, U arg2, V arg3)
		{
			foreach (Delegate handler in Tree.Handlers(name, typeof(System.Action<T, U, V>)).ToArray())
			{
				((System.Action<T, U, V>)handler)(arg1, arg2, arg3);
			}
		}
	}

	public class BehaviorTree : Behavior
	{
	}

	/// <summary>
	/// One Behavior's running copy of its tree: the tasks, the variables, the event handlers and the
	/// run state.
	/// </summary>
	internal sealed class TreeRuntime
	{
		internal readonly Behavior owner;
		internal Task root;
		internal readonly List<SharedVariable> variables = new List<SharedVariable>();
		internal readonly Dictionary<string, List<Delegate>> events = new Dictionary<string, List<Delegate>>();
		internal Behavior.BehaviorHandler onEnd;
		internal TaskStatus status;
		internal bool running;
		internal bool ticking;
		internal bool unityStarted;
		internal int generation;

		internal TreeRuntime(Behavior owner, ExternalBehavior source)
		{
			this.owner = owner;
			if (source == null || source.BehaviorSource == null)
			{
				return;
			}
			AddVariables(source.BehaviorSource);
			root = (Task)new TreeCopier(variables).Copy(source.BehaviorSource.RootTask, typeof(Task));
		}

		internal List<Delegate> Handlers(string name, Type kind)
		{
			string key = name + "\n" + kind.FullName;
			List<Delegate> list;
			if (!events.TryGetValue(key, out list))
			{
				list = new List<Delegate>();
				events[key] = list;
			}
			return list;
		}

		/// <summary>
		/// The tasks of the tree, parents before their children.
		/// </summary>
		internal List<Task> AllTasks()
		{
			List<Task> tasks = new List<Task>();
			Collect(root, tasks);
			return tasks;
		}

		private static void Collect(Task task, List<Task> tasks)
		{
			if (task == null)
			{
				return;
			}
			tasks.Add(task);
			ParentTask parent = task as ParentTask;
			for (int i = 0; parent != null && i < parent.Children.Count; i++)
			{
				Collect(parent.Children[i], tasks);
			}
			BehaviorReference reference = task as BehaviorReference;
			if (reference != null)
			{
				Collect(reference.loaded, tasks);
			}
		}

		/// <summary>
		/// Copies the source's variables that the tree doesn't have yet; a name it has keeps the
		/// tree's variable.
		/// </summary>
		private void AddVariables(BehaviorSource source)
		{
			for (int i = 0; i < source.Variables.Count; i++)
			{
				SharedVariable variable = source.Variables[i];
				if (variable == null || variables.Exists(v => v.Name == variable.Name))
				{
					continue;
				}
				SharedVariable copy = (SharedVariable)new TreeCopier(null).Copy(variable, typeof(SharedVariable));
				copy.IsShared = true;
				variables.Add(copy);
			}
		}

		/// <summary>
		/// Gives each tree reference under task new copies of its trees (GetExternalBehaviors, asked
		/// with the owner set), nested references too; their variables join the tree's.
		/// </summary>
		internal void LoadReferences(Task task, int depth)
		{
			ParentTask parent = task as ParentTask;
			for (int i = 0; parent != null && i < parent.Children.Count; i++)
			{
				LoadReferences(parent.Children[i], depth);
			}
			BehaviorReference reference = task as BehaviorReference;
			if (reference == null || depth >= 16)
			{
				return;
			}
			reference.Init(owner);
			reference.loaded = new Sequence();
			ExternalBehavior[] externals = reference.GetExternalBehaviors();
			for (int j = 0; externals != null && j < externals.Length; j++)
			{
				if (externals[j] != null && externals[j].BehaviorSource != null)
				{
					AddVariables(externals[j].BehaviorSource);
					Task copy = (Task)new TreeCopier(variables).Copy(externals[j].BehaviorSource.RootTask, typeof(Task));
					if (copy != null)
					{
						reference.loaded.AddChild(copy);
					}
				}
			}
			LoadReferences(reference.loaded, depth + 1);
		}

		/// <summary>
		/// Binds to the variable the tasks' shared fields (and elements of their arrays and lists)
		/// that bear its name and can hold it.
		/// </summary>
		internal void Rebind(SharedVariable variable)
		{
			List<Task> tasks = AllTasks();
			for (int i = 0; i < tasks.Count; i++)
			{
				foreach (FieldInfo field in TreeCopier.Fields(tasks[i].GetType()))
				{
					object value = field.GetValue(tasks[i]);
					if (Matches(value, variable) && field.FieldType.IsInstanceOfType(variable))
					{
						field.SetValue(tasks[i], variable);
					}
					IList list = value as IList;
					Type element = TreeCopier.ElementType(field.FieldType);
					for (int j = 0; list != null && element != null && element.IsInstanceOfType(variable) && j < list.Count; j++)
					{
						if (Matches(list[j], variable))
						{
							list[j] = variable;
						}
					}
				}
			}
		}

		private static bool Matches(object value, SharedVariable variable)
		{
			SharedVariable shared = value as SharedVariable;
			return shared != null && shared != variable && shared.IsShared && shared.Name == variable.Name;
		}
	}

	/// <summary>
	/// Deep-copies tasks and shared variables as Unity serializes them (public and [SerializeField]
	/// fields; arrays and lists get new ones), filling unset shared variables, arrays and lists as the
	/// editor does. A shared variable named after a tree variable becomes that variable.
	/// </summary>
	internal sealed class TreeCopier
	{
		private static readonly Dictionary<Type, List<FieldInfo>> fieldsByType = new Dictionary<Type, List<FieldInfo>>();
		private readonly List<SharedVariable> treeVariables;
		private readonly Dictionary<object, object> copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

		internal TreeCopier(List<SharedVariable> treeVariables)
		{
			this.treeVariables = treeVariables;
		}

		internal object Copy(object value, Type slot)
		{
			if (value == null)
			{
				return null;
			}
			object copy;
			if (copies.TryGetValue(value, out copy))
			{
				return copy;
			}
			Type type = value.GetType();
			SharedVariable shared = value as SharedVariable;
			if (shared != null)
			{
				if (treeVariables != null && shared.IsShared && !string.IsNullOrEmpty(shared.Name))
				{
					SharedVariable bound = treeVariables.Find(v => v.Name == shared.Name);
					if (bound != null && slot.IsInstanceOfType(bound))
					{
						return bound;
					}
				}
				SharedVariable variable = (SharedVariable)Activator.CreateInstance(type, true);
				copies[value] = variable;
				variable.Name = shared.Name;
				variable.IsShared = shared.IsShared;
				variable.SetValue(Copy(shared.GetValue(), typeof(object)));
				return variable;
			}
			if (value is Task || value is NamedVariable)
			{
				copy = Activator.CreateInstance(type, true);
				copies[value] = copy;
				foreach (FieldInfo field in Fields(type))
				{
					field.SetValue(copy, Copy(field.GetValue(value), field.FieldType) ?? Default(field.FieldType));
				}
				return copy;
			}
			Type element = ElementType(type);
			if (element == null)
			{
				return value;
			}
			IList source = (IList)value;
			IList list = type.IsArray ? Array.CreateInstance(element, source.Count) : (IList)Activator.CreateInstance(type);
			copies[value] = list;
			for (int i = 0; i < source.Count; i++)
			{
				object item = Copy(source[i], element);
				if (type.IsArray)
				{
					list[i] = item;
				}
				else
				{
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// The fields Unity would serialize: public or [SerializeField], not [NonSerialized] or
		/// readonly, through the class hierarchy.
		/// </summary>
		internal static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> fields;
			if (fieldsByType.TryGetValue(type, out fields))
			{
				return fields;
			}
			fields = new List<FieldInfo>();
			fieldsByType[type] = fields;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsDefined(typeof(NonSerializedAttribute), false) && !field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
					{
						fields.Add(field);
					}
				}
			}
			return fields;
		}

		/// <summary>
		/// The element type of an array or List&lt;T&gt;, or null.
		/// </summary>
		internal static Type ElementType(Type type)
		{
			if (type.IsArray)
			{
				return type.GetElementType();
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return type.GetGenericArguments()[0];
			}
			return null;
		}

		private static object Default(Type type)
		{
			if (typeof(SharedVariable).IsAssignableFrom(type) && !type.IsAbstract)
			{
				return Activator.CreateInstance(type, true);
			}
			Type element = ElementType(type);
			if (element == null)
			{
				return null;
			}
			return type.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(type);
		}
	}
}
