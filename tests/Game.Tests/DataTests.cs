using System.Linq;
using EngineHost;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
	[Fact]
	public void EveryStageMapLoadsIntoABoard()
	{
		for (int n = 1; n <= StageData.StageMax; n++)
		{
			GameController.StageNumber = n;
			GameController.CycleMode = false;
			Open("Game", 3);
			Assert.True(Loop.Errors.Count == 0, "stage " + n + ": " + string.Join("\n", Loop.Errors));
			int width = StageData.StageType == 0 ? 11 : 21;
			int cells = StageData.MapResource[n].Split(';').SelectMany((row, y) => row.Split('.').Take(y % 2 == 1 ? width - 1 : width)).Count(c => c != "0");
			Assert.True(cells == Registry.All<Bubble>().Count(b => b.gameObject.activeInHierarchy && b.name.EndsWith("(Clone)")), "stage " + n + ": " + cells + " cells");
		}
	}
}
