using System.Linq;
using UnityEngine;
using Xunit;

// The engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
	// The game started as the host starts it: the map that a seed gives, the clock, the start money.
	[Fact]
	public void NewGameOnASeedStartsTheSameMapAndRunsTheClock()
	{
		TestGame.Start("1234");
		string[] cells = ProceduralMap.MapCenters.Select(c => c.point + " " + c.biome).ToArray();
		int minutes = GameWeather.Instance.hourCounter * 60 + GameWeather.Instance.minuteCounter;
		TestGame.Frames(300);
		Assert.True(GameManager.InGameTimeGone > 9f);
		Assert.True(GameWeather.Instance.hourCounter * 60 + GameWeather.Instance.minuteCounter > minutes);
		Assert.Single(WorldEventHandler.Instance.Units.Get());
		// Money spent in this game is not carried into the next: a new game starts with startMoney.
		GameManager.Money = 0;
		Program.Quit();

		TestGame.NewGame("1234");
		Assert.NotEmpty(cells);
		Assert.Equal(cells, ProceduralMap.MapCenters.Select(c => c.point + " " + c.biome).ToArray());
		Assert.Equal(GameManager.Instance.startMoney, GameManager.Money);
		Program.Quit();

		// A seed field that holds no number: play starts the map of the tick count, which the field
		// then shows.
		TestGame.NewGame("abc");
		Assert.Equal(ProceduralMap.Seed.ToString(), MenuManager.Instance.generateMapRoot.GetComponentInChildren<UIInput>(true).value);
		TestGame.End();
	}

	// With no seed the random-seed button picks one and previews its map; the map options keep the
	// game's values; the game is the map of the seed in the field.
	[Fact]
	public void TheRandomSeedButtonPreviewsTheMapThatThePlayButtonStarts()
	{
		TestGame.Start(null);
		Assert.Equal(int.Parse(MenuManager.Instance.generateMapRoot.GetComponentInChildren<UIInput>(true).value), ProceduralMap.Seed);
		Assert.NotNull(ProceduralMap.Instance.menuTexture.mainTexture);
		Assert.True(GUIManager.Instance.generateRandomMapBtn.isEnabled);
		Assert.True(GameManager.Instance.Bandits && GameManager.Instance.Indians && GameManager.Instance.AgressiveAnimals);
		Assert.Equal("menu/difficulty/normal", MenuManager.Instance.difficultyLabel.text);
		TestGame.End();
	}

	// The camera turns round its target while the rotate keys hold (the RotateCamera event hides the
	// cursor meanwhile), and GoTo beyond the terrain's far edge stays on the terrain.
	[Fact]
	public void TheCameraTurnsAndGoToStaysOnTheTerrain()
	{
		TestGame.Start("1234");
		WorldEventHandler events = WorldEventHandler.Instance;
		// The pointer over the world.
		UICamera.hoveredObject = Terrain.activeTerrain.gameObject;
		TestGame.Frames(1);
		Assert.True(events.RotateCamera.TryStart());
		Assert.False(Cursor.visible);
		events.RotateCamera.TryStop();
		Assert.True(Cursor.visible);
		events.AutoRotate.Set(true);
		events.AutoRotateVector.Set(new Vector2(-0.2f, 0f));
		TestGame.Frames(30);
		float yaw = CameraController.GetMover().eulerAngles.y;
		Assert.InRange(yaw, 180f, 359f);

		CameraController.GoTo(new Vector3(650f, 10f, 700f));
		TestGame.Frames(2);
		Assert.Equal(new Vector3(512f, 10f, 512f), CameraController.GetMover().position);
		TestGame.End();
	}
}
