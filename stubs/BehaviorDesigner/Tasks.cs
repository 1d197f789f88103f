// Stand-in for Behavior Designer (BehaviorDesigner.Runtime.Tasks): tasks and their life cycle, the composites, tree references and the task attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	public enum TaskStatus
	{
		Inactive,
		Failure,
		Success,
		Running
	}

	/// <summary>
	/// A node of a tree. Its owner calls OnAwake when the tree is enabled, OnStart when the task
	/// begins, OnUpdate each tick while it runs and OnEnd when it finishes or is stopped.
	/// </summary>
	public abstract class Task
	{
		protected GameObject gameObject;
		protected Transform transform;
		[SerializeField]
		private string friendlyName;
		private TaskStatus status;

		public Behavior Owner { get; set; }

		public virtual string FriendlyName
		{
			get { return string.IsNullOrEmpty(friendlyName) ? GetType().Name : friendlyName; }
			set { friendlyName = value; }
		}

		/// <summary>
		/// Running while the task runs; after that the status it ended with (Inactive when stopped).
		/// </summary>
		internal TaskStatus Status
		{
			get { return status; }
		}

		public virtual void OnAwake()
		{
		}

		public virtual void OnStart()
		{
		}

		public virtual TaskStatus OnUpdate()
		{
			return TaskStatus.Success;
		}

		public virtual void OnEnd()
		{
		}

		public virtual void OnReset()
		{
		}

		public virtual void OnDrawGizmos()
		{
		}

		/// <summary>
		/// Runs on the owner, so it stops when the owner is disabled or destroyed.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Owner.StartCoroutine(routine);
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		protected GameObject GetDefaultGameObject(GameObject go)
		{
			return go == null ? gameObject : go;
		}

		internal void Init(Behavior owner)
		{
			Owner = owner;
			gameObject = owner.gameObject;
			transform = owner.transform;
		}

		/// <summary>
		/// One step of this task within a tick: starts it if it isn't running, updates it, and ends
		/// it when the update returns anything but Running. A task stopped meanwhile (the tree was
		/// disabled) is left as it is.
		/// </summary>
		internal TaskStatus Step()
		{
			if (status != TaskStatus.Running)
			{
				status = TaskStatus.Running;
				OnStart();
				if (status != TaskStatus.Running)
				{
					return status;
				}
			}
			TaskStatus result = OnUpdate();
			if (status != TaskStatus.Running)
			{
				return status;
			}
			if (result != TaskStatus.Running)
			{
				status = result;
				OnEnd();
			}
			return result;
		}

		/// <summary>
		/// Stops a running task, its running children first, each with OnEnd.
		/// </summary>
		internal void Stop()
		{
			if (status != TaskStatus.Running)
			{
				return;
			}
			ParentTask parent = this as ParentTask;
			for (int i = parent == null ? -1 : parent.Children.Count - 1; i >= 0; i--)
			{
				parent.Children[i].Stop();
			}
			BehaviorReference reference = this as BehaviorReference;
			if (reference != null && reference.loaded != null)
			{
				reference.loaded.Stop();
			}
			status = TaskStatus.Inactive;
			OnEnd();
		}
	}

	public abstract class Action : Task
	{
	}

	public abstract class Conditional : Task
	{
	}

	/// <summary>
	/// A task with children, which it runs through their Step within its own update.
	/// </summary>
	public abstract class ParentTask : Task
	{
		[SerializeField]
		protected List<Task> children = new List<Task>();

		public List<Task> Children
		{
			get { return children; }
		}

		public void AddChild(Task child)
		{
			children.Add(child);
		}
	}

	/// <summary>
	/// Runs its children in order, within one tick as long as they finish at once, until one ends
	/// with EndsOn, which the composite then returns; when none does, it returns the other result.
	/// A running child resumes on the next tick.
	/// </summary>
	public abstract class Composite : ParentTask
	{
		private int current;

		protected abstract TaskStatus EndsOn { get; }

		public override void OnStart()
		{
			current = 0;
		}

		public override TaskStatus OnUpdate()
		{
			while (current < children.Count)
			{
				TaskStatus result = children[current].Step();
				if (result == TaskStatus.Running || Status != TaskStatus.Running)
				{
					return TaskStatus.Running;
				}
				if (result == EndsOn)
				{
					return EndsOn;
				}
				current++;
			}
			return EndsOn == TaskStatus.Failure ? TaskStatus.Success : TaskStatus.Failure;
		}
	}

	/// <summary>
	/// Fails as soon as a child fails; succeeds when all have succeeded.
	/// </summary>
	public class Sequence : Composite
	{
		protected override TaskStatus EndsOn { get { return TaskStatus.Failure; } }
	}

	/// <summary>
	/// Succeeds as soon as a child succeeds; fails when all have failed.
	/// </summary>
	public class Selector : Composite
	{
		protected override TaskStatus EndsOn { get { return TaskStatus.Success; } }
	}

	/// <summary>
	/// Runs the trees of GetExternalBehaviors in order, as a Sequence of them: each time its tree is
	/// enabled it loads new copies of them, whose variables join the tree's (same name, same variable).
	/// </summary>
	public abstract class BehaviorReference : Action
	{
		public ExternalBehavior[] externalBehaviors;
		internal Sequence loaded;

		public virtual ExternalBehavior[] GetExternalBehaviors()
		{
			return externalBehaviors;
		}

		public override TaskStatus OnUpdate()
		{
			return loaded == null ? TaskStatus.Success : loaded.Step();
		}
	}

	public class BehaviorTreeReference : BehaviorReference
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class TaskCategoryAttribute : Attribute
	{
		public TaskCategoryAttribute(string category)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class TaskDescriptionAttribute : Attribute
	{
		public TaskDescriptionAttribute(string description)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class TaskIconAttribute : Attribute
	{
		public TaskIconAttribute(string iconPath)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SharedRequiredAttribute : Attribute
	{
	}

	/// <summary>
	/// The base of attributes that choose how a field is drawn in the editor.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ObjectDrawerAttribute : Attribute
	{
	}
}
