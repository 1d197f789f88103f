using System.Linq;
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
		TestGame.End();
	}
}
