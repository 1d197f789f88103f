using System;
using System.IO;
using UnityEngine;

// A test's own game folder (settings, PlayerPrefs, saves), and the errors that the game logs
// meanwhile (TestGame.Errors); the test's games start on a fresh engine (TestGame.NewGame). At the
// end the game is quit and the folder removed.
public sealed class GameDataScope : IDisposable
{
	readonly string previous = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
	readonly string dir = Path.Combine(Path.GetTempPath(), "game-data-" + Guid.NewGuid().ToString("N"));

	public GameDataScope()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		TestGame.CollectErrors();
	}

	public static string SaveFile(string name)
	{
		return Path.Combine(Application.persistentDataPath, "SaveGames", name + ".sav");
	}

	public void Dispose()
	{
		TestGame.Quit();
		Engine.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", previous);
		Directory.Delete(dir, true);
	}
}
