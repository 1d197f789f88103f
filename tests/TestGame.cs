// The game as a test runs it: started as the host starts it (with the test's scene data), the errors
// that it logs meanwhile, frames, the player's click, and the pieces that the scene helpers build
// alike (towns' buildings, small trees of the game's tasks).
using System;
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

public static class TestGame
{
	// What the game logged as errors or exceptions since the errors were last cleared.
	public static readonly List<string> Errors = new List<string>();

	// A new game on the seed, as the host starts it; data is the test's scene data (types, prefabs),
	// given the scene's root objects and the prefab root before they are switched on.
	public static void Start(string seed, Action<List<GameObject>, Transform> data = null)
	{
		// A game that a failed test left running is quit first, as the quit button does.
		if (GameManager.GameStarted && GameManager.Instance != null)
		{
			Program.Quit();
		}
		CollectErrors();
		NewGame(seed, data);
	}

	// The scene's component of the type, on one of its root objects (given to a test's scene data).
	public static T Scene<T>(List<GameObject> roots) where T : Component
	{
		return roots.Select(r => r.GetComponent<T>()).First(c => c != null);
	}

	// The errors and exceptions that the game logs from now on, none so far.
	public static void CollectErrors()
	{
		Errors.Clear();
		Application.logMessageReceived -= Collect;
		Application.logMessageReceived += Collect;
	}

	static void Collect(string message, string stackTrace, LogType type)
	{
		if (type == LogType.Error || type == LogType.Exception)
		{
			Errors.Add(message + "\n" + stackTrace);
		}
	}

	// The scene loaded anew with the scene data and a new game started on the seed, as the host
	// starts it; the errors collected so far are kept.
	public static void NewGame(string seed, Action<List<GameObject>, Transform> data = null)
	{
		Engine.Reset();
		Program.Start(seed, data);
	}

	// The quit button ends the game (if there is one); the errors are no longer collected.
	public static void Quit()
	{
		if (GameManager.Instance != null)
		{
			Program.Quit();
		}
		Application.logMessageReceived -= Collect;
	}

	// The test's end: the game quit, and it logged no error or exception.
	public static void End()
	{
		Quit();
		NoErrors();
	}

	public static void NoErrors()
	{
		Xunit.Assert.True(Errors.Count == 0, string.Join("\n", Errors.Distinct().Take(3)));
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.RunFrame();
		}
	}

	// Frames while the condition holds, at most the given number.
	public static void FramesWhile(int most, Func<bool> condition)
	{
		for (int i = 0; i < most && condition(); i++)
		{
			Engine.RunFrame();
		}
	}

	// A left click on the world as InputController.InputLeftClick handles it: the press records the
	// pointer (InputRotateTriggerVector), the release tries the delete tool and the build.
	public static void Click()
	{
		WorldEventHandler events = WorldEventHandler.Instance;
		events.InputRotateTriggerVector.Set(events.InputScreenVector.Get());
		events.DeleteBuilding.TryStart();
		events.Build.TryStart();
	}

	// The corners of a square site of the given side around the point, as the ghost hands them on.
	public static Vector2[] Corners(Vector3 center, float side)
	{
		float h = side / 2f;
		return new Vector2[] { new Vector2(center.x - h, center.z - h), new Vector2(center.x + h, center.z - h), new Vector2(center.x + h, center.z + h), new Vector2(center.x - h, center.z + h) };
	}

	// The start's settler wagon founds its town where it stands (as its settle order ends there);
	// returns the hall, with the settlers beside it.
	public static Hall Settle()
	{
		SettlerWagon wagon = (SettlerWagon)WorldEventHandler.Instance.Units.Get()[0];
		Vector3 p = wagon.CachedTransform.position;
		wagon.SettleHere(p, Quaternion.identity, Corners(p, 8f));
		wagon.Settle();
		Engine.RunFrame();
		return GameBuildings.halls[0];
	}

	// A town hall (the scene's hall type), spawned as the settler wagon's Settle spawns it.
	public static Hall Hall(Vector3 at)
	{
		return (Hall)GameBuildings.SpawnBuilding(GameBuildings.GetBuildingTypeByEntityType(EntityType.Hall), 0, at, Quaternion.identity);
	}

	// A building of the town, spawned as the game spawns buildings (finished unless a lower build
	// progress is given), at the offset from its hall.
	public static T Spawn<T>(BuildingType type, Hall town, Vector3 offset, int buildProgress = 100) where T : Building
	{
		return (T)GameBuildings.SpawnBuilding(type, 0, town.CachedTransform.position + offset, Quaternion.identity, buildProgress, town.EntityId);
	}

	// A task's field that the designer binds to the tree's variable of that name.
	public static T Variable<T>(string name) where T : SharedVariable, new()
	{
		return new T { Name = name, IsShared = true };
	}

	// A parent task (a sequence, a selector) of the game's tasks.
	public static T Parent<T>(params Task[] tasks) where T : ParentTask, new()
	{
		T parent = new T();
		foreach (Task task in tasks)
		{
			parent.AddChild(task);
		}
		return parent;
	}

	// Runs the game's tasks once as a tree on an object of its own, as the AITickManager ticks a
	// tree, with the tree's variables given; returns how the tree ended.
	public static TaskStatus Run(Task root, params SharedVariable[] variables)
	{
		AdvancedBehaviorTree behavior = Program.Tree(new GameObject("JobTree"), root, variables);
		behavior.StartWhenEnabled = false;
		behavior.EnableBehavior();
		AITickManager.Tick(behavior);
		TaskStatus status = behavior.ExecutionStatus;
		UnityEngine.Object.Destroy(behavior.gameObject);
		return status;
	}
}
