using System.Collections.Generic;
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
		List<string> errors = new List<string>();
		Application.LogCallback collect = (message, stackTrace, type) =>
		{
			if (type == LogType.Error || type == LogType.Exception)
			{
				errors.Add(message);
			}
		};
		Application.logMessageReceived += collect;
		Engine.Reset();
		Program.Start("1234");
		string[] cells = ProceduralMap.MapCenters.Select(c => c.point + " " + c.biome).ToArray();
		int minutes = GameWeather.Instance.hourCounter * 60 + GameWeather.Instance.minuteCounter;
		for (int i = 0; i < 300; i++)
		{
			Engine.RunFrame();
		}
		Assert.True(GameManager.InGameTimeGone > 9f);
		Assert.True(GameWeather.Instance.hourCounter * 60 + GameWeather.Instance.minuteCounter > minutes);
		Assert.Single(WorldEventHandler.Instance.Units.Get());
		// Money spent in this game is not carried into the next: a new game starts with startMoney.
		GameManager.Money = 0;
		Program.Quit();

		Engine.Reset();
		Program.Start("1234");
		Assert.NotEmpty(cells);
		Assert.Equal(cells, ProceduralMap.MapCenters.Select(c => c.point + " " + c.biome).ToArray());
		Assert.Equal(GameManager.Instance.startMoney, GameManager.Money);
		Program.Quit();
		Application.logMessageReceived -= collect;
		Assert.Empty(errors);
	}
}
