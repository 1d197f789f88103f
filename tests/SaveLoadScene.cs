using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

// A test's own game folder (settings, PlayerPrefs, saves) from a fresh engine, and the errors that
// the game logs meanwhile; at the end the game is quit and the folder removed.
public sealed class GameDataScope : IDisposable
{
	readonly string previous = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
	readonly string dir = Path.Combine(Path.GetTempPath(), "game-data-" + Guid.NewGuid().ToString("N"));
	public readonly List<string> Errors = new List<string>();

	public GameDataScope()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		Application.logMessageReceived += Collect;
		Engine.Reset();
	}

	public static string SaveFile(string name)
	{
		return Path.Combine(Application.persistentDataPath, "SaveGames", name + ".sav");
	}

	// Frames until the game has started (a new map or a loaded save), as the host waits for it.
	public static void RunUntilStarted()
	{
		for (int i = 0; i < 10000 && !GameManager.GameStarted; i++)
		{
			Engine.RunFrame();
		}
	}

	public static void RunFrames(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			Engine.RunFrame();
		}
	}

	void Collect(string message, string stackTrace, LogType type)
	{
		if (type == LogType.Error || type == LogType.Exception)
		{
			Errors.Add(message + " " + stackTrace);
		}
	}

	public void Dispose()
	{
		Application.logMessageReceived -= Collect;
		if (GameManager.Instance != null)
		{
			Program.Quit();
		}
		Engine.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", previous);
		Directory.Delete(dir, true);
	}
}
