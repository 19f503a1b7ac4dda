using System.Linq;
using EngineHost;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
	[Fact]
	public void WorldTablesCountStagesPerWorldAndFindTheWorldOfAStage()
	{
		new GameObject("CSVToStageData").AddComponent<CSVToStageData>();
		var ssd = new StageSelectData();
		Assert.Equal(new[] { 6, 5, 5, 5 }, ssd.OrderIdMaxArrey);
		Assert.Equal(0, ssd.TotleOrderIdMax(0));
		Assert.Equal(11, ssd.TotleOrderIdMax(2));
		Assert.Equal(21, ssd.TotleOrderIdMax(4));
		Assert.Equal(1, ssd.GetWorldNum(0));
		Assert.Equal(1, ssd.GetWorldNum(6));
		Assert.Equal(2, ssd.GetWorldNum(7));
		Assert.Equal(4, ssd.GetWorldNum(99));
		GameController.StageNumber = 12;
		Assert.Equal(3, StageSelectManager.WorldNumber);
		Assert.Equal(1, StageSelectManager.SubNumber);
		SaveData.StarRecord(6, 3);
		SaveData.StarRecord(7, 3);
		SaveData.StarRecord(8, 2);
		Assert.Equal(33, ssd.StageClearRate(1));
		Assert.Equal(16, ssd.StageClearRate(0));
		Assert.Equal(0, ssd.StageClearRate(3));
	}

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
