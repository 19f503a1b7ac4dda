/*
 * Each test sets SaveData counters, opens the stage-select dialog or the Game scene, and acts
 * through Call, Fire and frame stepping. It then checks saved values, objects found by hierarchy
 * path, shown texts and the records the test server kept. Gc reaches a GameController child
 * through its "group" parent, Text reads the shown text at a path, and BoardCells counts the
 * board's cells. OpenGame waits for the start banner to appear and then close before a test acts.
 * Dispose resets CycleMode and fails the test if any frame logged an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Cycle mode (entry, timed rows, pots and plants, result screen, weekly best, retry), tutorials, rewarded
// videos and interstitials, the ad sample screen. The game keeps times as DateTime.ToString().
public class CycleTests : GameTest, IDisposable
{
	static GameObject Gc(string field) => Obj("GameController/" + field + " group/" + field);
	static bool Shown(string path) => Obj(path).activeInHierarchy;
	/// <summary>
	/// First throws when no active Text or TextMesh has this path, so a hidden label fails the test
	/// here.
	/// </summary>
	static string Text(string path) => Texts.All().First(t => t.Key == path).Value;
	static PotManager Pot(int i) => Obj("Cycle/Pot" + i).GetComponent<PotManager>();
	static int BoardCells() => Registry.All<Bubble>().Count(b => b.transform.parent != null && b.transform.parent.name == "moveParent"); // filled or not

	void IDisposable.Dispose()
	{
		GameController.CycleMode = false; // Play leaves this for the next scene; other tests play normal stages
		// The errors are read before the base Dispose runs, and asserted after it, so cleanup
		// still happens when the assert fails.
		string errors = string.Join("\n", Loop.Errors);
		Dispose();
		Assert.Equal("", errors);
	}

	static void OpenGame(int stage, bool cycle = false)
	{
		GameController.StageNumber = stage;
		GameController.CycleMode = cycle;
		Open("Game");
		Assert.True(RunUntil(() => Gc("startDialog").activeSelf, 3f)); // the start banner, then the tutorial check
		Assert.True(RunUntil(() => !Gc("startDialog").activeSelf, 3f));
		Frames(1);
	}

	static void OpenCycleDialog()
	{
		Open("StageSelect");
		// Call passes the argument as a string, here "True".
		Call("CycleStageDialog.SetActive", "True");
		Frames(2);
	}

	[Fact]
	public void CycleModeAsksForANameThenSpendsATicketAndOpensTheGame()
	{
		OpenCycleDialog();
		// With no user name, Play asks for one before spending anything, so the ticket count is
		// still 5.
		Call("CycleStageDialog.Play");
		Assert.True(Shown("CycleStageDialog/nameInputDialog"));
		Assert.Equal(5, SaveData.Ticket);
		Obj("CycleStageDialog/nameInputText").GetComponent<InputField>().text = "Tama";
		// After the name is entered, one ticket is spent (5 to 4) and lives stay at 5.
		Call("CycleStageDialog.InputNameOnlyButton");
		Assert.Equal("Tama", SaveData.UserName);
		Assert.Equal(4, SaveData.Ticket);
		Assert.Equal(5, SaveData.Life);
		Assert.True(RunUntil(() => Scenes.Current == "Game", 3f));
		Assert.True(GameController.CycleMode);
		Frames(1); // the board's start shows the pots
		Assert.True(Shown("Cycle/Pot0"));
		// The cycle BGM must start within a second of the scene opening.
		Assert.True(RunUntil(() => SoundManager.NowBgmName == "BGM_GameCycle", 1f));
	}

	[Fact]
	public void WithoutATicketCycleModeCostsTwoLivesAndWithoutThoseItIsRefused()
	{
		SaveData.UserName = "Tama";
		SaveData.Ticket = 0;
		SaveData.TicketUseTime = DateTime.Now.ToString();
		OpenCycleDialog();
		Call("CycleStageDialog.Play");
		// With no ticket, Play takes two lives instead: 5 becomes 3.
		Assert.Equal(3, SaveData.Life);
		Assert.True(RunUntil(() => Scenes.Current == "Game", 3f));

		// One life is fewer than the two needed, so Play is refused: the dialog shows, the life is
		// kept and the scene stays on StageSelect.
		SaveData.Life = 1;
		SaveData.LifeUseTime = DateTime.Now.ToString();
		OpenCycleDialog();
		Call("CycleStageDialog.Play");
		Assert.True(Shown("CycleStageDialog/ticketNotHaveDialog"));
		Assert.Equal(1, SaveData.Life);
		Frames(60);
		Assert.Equal("StageSelect", Scenes.Current);

		SaveData.Ticket = 5; // tickets come back: the ticket check's play asks about a ticket
		Call("TicketChackDialog.SetActive", "True");
		Call("TicketChackDialog.HasTicketSelectDialog");
		// The ticket check's play offers the ticket panel (openDialog0) rather than openDialog1.
		Assert.True(Shown("TicketChackDialog/openDialog0"));
		Assert.False(Shown("TicketChackDialog/openDialog1"));
	}

	[Fact]
	public void ACycleRunPushesRowsOnATimerEndsAtTheLineKeepsTheBestAndRetries()
	{
		SaveData.UserName = "Tama";
		SaveData.TutorialCycleFirst = 1; // not the first run: no gift; plants drawn when the dialog showed them
		// Every pot's plant gets item 6, then pot 1 is overwritten with item 0 at level 2 holding
		// 11 bubbles.
		for (int i = 0; i < 5; i++) SaveData.PlantItemRecord(i, 6);
		SaveData.PlantItemRecord(1, 0); // an almighty plant one bubble short of its item
		SaveData.PlantLevelRecord(1, 2);
		SaveData.PotBubbleCountRecord(1, 11);
		OpenGame(1, true);
		Assert.True(Gc("tutorialFirstList19").activeSelf); // the cycle tutorial, once
		// The cycle tutorial is recorded as seen under index -1.
		Assert.Equal(1, SaveData.TutorialFirstLoad(-1));
		int board = BoardCells();
		Frames(120);
		Assert.Equal(board, BoardCells()); // no rows before the first shot
		// Pot 1's twelfth bubble on its third level yields item 0, which is the almighty counted
		// later as ItemAlmightyHave 1.
		Pot(1).BubbleGet();
		float shot = Time.time;
		// Fire shoots towards screen point (360, 1000); the 59 frames after it let the shot land.
		Fire(new Vector2(360, 1000));
		Frames(59);
		board = BoardCells();
		Assert.True(RunUntil(() => BoardCells() != board, 11f));
		Assert.InRange(Time.time - shot, 10f, 11f); // 10 s, then the board shakes half a second
		Assert.Equal(board + 11 + 10, BoardCells()); // two rows, the odd one a cell shorter
		// Rows keep coming until the board reaches the line and the continue dialog opens, within
		// 45 seconds.
		Assert.True(RunUntil(() => Gc("continueDialog").activeSelf, 45f));

		// Declining to continue ends the run and shows the result screen.
		Call("GameController.ContinueNoButton");
		Assert.True(Shown("CycleEndManager"));
		int score = SaveData.CycleBestScore;
		// The pot bubble alone is worth 100, so the recorded best is at least that.
		Assert.True(score >= 100);
		Assert.Equal(1, SaveData.CyclePlayCount);
		Assert.Equal(1, SaveData.ItemAlmightyHave);
		Frames(1);
		// Skipping the score roll makes the result buttons appear at once.
		Call("RollText.Skip");
		Assert.True(RunUntil(() => Shown("CycleEndManager/buttonParent"), 0.1f));
		// The shown score uses "N0" formatting, e.g. 1234 as "1,234".
		Assert.Equal(score.ToString("N0"), Text("CycleEndManager/scoreText/text"));
		Assert.True(Shown("CycleEndManager/highScoreObj"));

		var gc = Find<GameController>();
		// The retry spends a ticket (5 to 4), reloads the Game scene with a new GameController,
		// and keeps cycle mode on.
		Call("GameController.CycleRetryButton");
		Assert.NotNull(Registry.Find<AdInterstitial>()); // the ticket goes once the interstitial has closed
		Assert.Equal(4, SaveData.Ticket);
		Assert.True(RunUntil(() => Find<GameController>() != gc && Find<GameController>() != null, 3f));
		Assert.True(GameController.CycleMode);
	}

	[Fact]
	public void ACycleRetryWithoutATicketCostsTwoLivesAndWithoutThoseItIsRefused()
	{
		SaveData.Ticket = 0;
		SaveData.TicketUseTime = SaveData.LifeUseTime = DateTime.Now.ToString(); // as stage select leaves them
		// Every plant is at item 6, so no pot yields an almighty in this test.
		for (int i = 0; i < 5; i++) SaveData.PlantItemRecord(i, 6);
		OpenGame(1, true);
		Call("GameController.ContinueNoButton");
		Frames(1);
		Assert.True(Shown("CycleEndManager/useIcon1")); // the retry shows its price: two lives
		Call("GameController.CycleRetryButton");
		// With no ticket, the retry takes two lives: 5 becomes 3.
		Assert.Equal(3, SaveData.Life);

		// With one life the retry is refused with noTicketDialog, and the life is kept.
		SaveData.Life = 1;
		OpenGame(1, true);
		Call("GameController.ContinueNoButton");
		Frames(1);
		Call("GameController.CycleRetryButton");
		Assert.True(Gc("noTicketDialog").activeSelf);
		Assert.Equal(1, SaveData.Life);
	}

	[Fact]
	public void PotsFillTwelveBubblesALevelAndYieldTheirItemOnTheThirdAndFifteenPiecesMakeADiamond()
	{
		// With 36 pieces, one more pushes the count over two diamonds' worth.
		SaveData.DiamondPiace = 36;
		OpenGame(1, true);
		// the first run's gift: plants set and filled by falling bubbles to one short of their items
		Assert.True(Gc("cycleFirstDialog").activeSelf);
		// CycleFirstBubbleCreate drops the gift bubbles; the wait ends when TutorialCycleFirst is
		// set to 1.
		Call("GameController.CycleFirstBubbleCreate");
		Assert.True(RunUntil(() => SaveData.TutorialCycleFirst == 1, 8f));
		Assert.Equal(new[] { 6, 0, 5, 3, 6 }, Enumerable.Range(0, 5).Select(SaveData.PlantItemLoad));
		Assert.All(Enumerable.Range(0, 5), i => Assert.Equal((2, 11), (SaveData.PlantLevelLoad(i), SaveData.PotBubbleCountLoad(i))));

		// Pot 0's twelfth bubble on level 2 yields its item and restarts the pot at level 0 with
		// no bubbles and no time, then draws a new item from 0 to 6.
		Pot(0).BubbleGet();
		Assert.Equal((0, 0, ""), (SaveData.PlantLevelLoad(0), SaveData.PotBubbleCountLoad(0), SaveData.PlantTimeLoad(0)));
		Assert.InRange(SaveData.PlantItemLoad(0), 0, 6);
		// Twelve more bubbles complete one level, reset the count to 0, and stamp the plant time
		// with now, within 2 seconds.
		for (int i = 0; i < 12; i++) Pot(0).BubbleGet();
		Assert.Equal((1, 0), (SaveData.PlantLevelLoad(0), SaveData.PotBubbleCountLoad(0)));
		Assert.InRange((DateTime.Now - DateTime.Parse(SaveData.PlantTimeLoad(0))).TotalSeconds, 0, 2);

		// The pots took 13 bubbles after the gift (1 + 12), and 13 × 100 makes the 1300 asserted
		// next.
		Call("GameController.ContinueNoButton");
		Assert.Equal(1300, SaveData.CycleBestScore); // 100 a bubble once the gift is over
		Assert.True(RunUntil(() => Server.Kept("CycleHistory/InsertGameCycleAddDiamondPiace").Any(), 5f));
		Assert.Equal("1300", Server.Kept("CycleHistory/InsertGameCycleAddDiamondPiace").Single()["score"]);
		// The run adds one piece: 36 becomes 37.
		Assert.Equal(37, SaveData.DiamondPiace);
		Assert.True(RunUntil(() => Obj("CycleEndManager/diaPiaceText").GetComponent<RollText>().enabled, 2f)); // the piece row rolls the count
		Obj("CycleEndManager/diaPiaceText").GetComponent<RollText>().Skip();
		Frames(2);
		// 37 pieces make two diamonds at 15 each and leave 7.
		Assert.Equal(2, SaveData.Diamond);
		Assert.Equal(7, SaveData.DiamondPiace);
		Assert.Equal("7", Text("CycleEndManager/diaPiaceText/text"));
		Assert.True(Shown("CycleEndManager/diamondPiaceObj"));
	}

	[Fact]
	public void TheWeeklyBestIsClearedOnceItsWeekIsOver()
	{
		// A best set one second after this week's Monday midnight is kept; one second before it
		// belongs to the past week, so the best and its time are cleared.
		DateTime monday = CycleStageDialog.GetNearestDayOfWeek(DateTime.Now, DayOfWeek.Monday).Date;
		SaveData.CycleBestScore = 12345;
		SaveData.CycleBestScoreTime = monday.AddSeconds(1).ToString();
		OpenCycleDialog();
		Assert.Equal(12345, SaveData.CycleBestScore);
		// The dialog shows the best with thousands separators.
		Assert.Equal("12,345", Text("CycleStageDialog/bestScoreText"));

		SaveData.CycleBestScoreTime = monday.AddSeconds(-1).ToString();
		OpenCycleDialog();
		Assert.Equal(0, SaveData.CycleBestScore);
		Assert.Equal("", SaveData.CycleBestScoreTime);
		Assert.Equal("0", Text("CycleStageDialog/bestScoreText"));
	}

	[Fact]
	public void APlantStartedMoreThanThirtyMinutesAgoStartsOver()
	{
		// Pots 0 and 1 get the same plant state and differ only in their start times.
		for (int i = 0; i < 2; i++)
		{
			SaveData.PlantItemRecord(i, 3);
			SaveData.PlantLevelRecord(i, 2);
			SaveData.PotBubbleCountRecord(i, 5);
		}
		// Pot 0 started 31 minutes ago, over the 30-minute limit, so it starts over; pot 1, at 29
		// minutes, is kept.
		SaveData.PlantTimeRecord(0, DateTime.Now.AddMinutes(-31).ToString());
		SaveData.PlantTimeRecord(1, DateTime.Now.AddMinutes(-29).ToString());
		OpenCycleDialog();
		Assert.Equal((0, 0, ""), (SaveData.PlantLevelLoad(0), SaveData.PotBubbleCountLoad(0), SaveData.PlantTimeLoad(0)));
		Assert.Equal((2, 5), (SaveData.PlantLevelLoad(1), SaveData.PotBubbleCountLoad(1)));
		// The only non-empty timer is pot 1's remaining time, 30 − 29 = 1 minute, shown as 01:00
		// or a few seconds lower depending on how long the test took.
		Assert.Matches("^あと 0(1:00|0:5[5-9])$", Texts.All().Single(t => t.Key.StartsWith("CycleStageDialog/") && t.Key.EndsWith("/timerText") && t.Value != "").Value);
	}

	[Fact]
	public void StageTutorialsShowOnTheFirstVisitOnly()
	{
		// On stage 5's first visit, the first tutorial panel shows and TutorialFirstSave5 is set
		// to 1.
		OpenGame(5);
		Assert.True(Gc("tutorialDialog").activeSelf);
		Assert.True(Gc("tutorialFirstList4").activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialFirstSave5"));
		Call("GameController.TutorialSetSecond"); // the panel's next button
		Assert.False(Gc("tutorialFirstList4").activeSelf);
		Assert.True(Gc("tutorialSecondList0").activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialSecondSave5"));

		// On the second visit no tutorial shows, and the next button doesn't bring up the second
		// panel.
		OpenGame(5);
		Assert.False(Gc("tutorialDialog").activeSelf);
		Call("GameController.TutorialSetSecond");
		Assert.False(Gc("tutorialSecondList0").activeSelf);
	}

	[Fact]
	public void StageEightsTutorialGivesOneFreeAlmightyOnlyOnce()
	{
		OpenGame(8);
		Assert.False(Shown("Cycle")); // the pots: cycle mode only
		Assert.True(Gc("tutorialFirstList6").activeSelf);
		// The tutorial's release panel comes with one almighty; a second visit leaves the count at
		// 1.
		Assert.True(Gc("releaseAlParent").activeSelf);
		Assert.Equal(1, SaveData.ItemAlmightyHave);
		OpenGame(8);
		Assert.Equal(1, SaveData.ItemAlmightyHave);
	}

	[Fact]
	public void TheAdSampleScreenLogsTheLoadAndShowEvents()
	{
		Open("Sample");
		// Load and Show each get one frame to answer before the log is read.
		Call("AdMainSample.Load");
		Frames(1);
		Call("AdMainSample.Show");
		Frames(1);
		// the load is reported when the SDK answers; the movie is not closed while it plays, and its end is the reward
		Assert.Equal(new[] { "ShowAd", "OnAdOpening", "OnAdRewarded", "LoadAd", "OnAdLoaded" }.Select(e => "AdfurikunMovieNativeAdView : " + e),
			Text("AdMainSample/_log").Split('\n', StringSplitOptions.RemoveEmptyEntries));

		// a launcher that opens on enable, with the sample among its inspector listeners: each event reaches it once
		Open("Sample");
		// Reflection turns on the non-public open-on-enable flag and adds the sample to the
		// launcher's event list.
		var launcher = Find<JALNEDOR.Ad.AdLauncher>();
		typeof(JALNEDOR.Ad.AdLauncher).GetField("_onEnableOpen", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(launcher, true);
		((List<JALNEDOR.Ad.AdEventBase>)typeof(JALNEDOR.Ad.AdLauncher).GetField("_adEventList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(launcher)).Add(Find<AdMainSample>());
		// Turning the object off and on again triggers its enable, which opens the ad.
		launcher.gameObject.SetActive(false);
		launcher.gameObject.SetActive(true);
		Frames(1);
		Assert.Equal(new[] { "OnAdLoaded", "OnAdOpening", "OnAdRewarded" }.Select(e => "AdfurikunMovieNativeAdView : " + e),
			Text("AdMainSample/_log").Split('\n', StringSplitOptions.RemoveEmptyEntries));
	}

	[Fact]
	public void BoostRetryAfterAGameOverPlaysAVideoThenRetriesWithOneMoreMove()
	{
		// A 100 percent chance and one use left make the game-over offer certain.
		SaveData.BoostRetryPercent = 100;
		SaveData.BoostRetryRest = 1;
		OpenGame(9);
		// The starting moves are read so the retry's extra move can be checked.
		int moves = int.Parse(Text("GameController/movesText group/movesText"));
		Assert.False(Gc("boostRetryGameOver").activeSelf);
		Call("GameController.ContinueNoButton");
		Assert.True(RunUntil(() => Gc("boostRetryGameOver").activeSelf, 3f)); // offered after the game-over banner
		Call("GameController.BoostRetryButton");
		Assert.Equal(1, SaveData.BoostRetryRest); // the reward comes on the frame after the video ends
		Frames(1);
		// The video's reward used the last boost retry.
		Assert.Equal(0, SaveData.BoostRetryRest);
		Assert.Equal(4, SaveData.Life); // the retry, after its interstitial
		var gc = Find<GameController>();
		Assert.True(RunUntil(() => Find<GameController>() != gc && Find<GameController>() != null, 3f));
		Frames(1);
		// The retried stage starts with one more move than before.
		Assert.Equal((moves + 1).ToString(), Text("GameController/movesText group/movesText"));
		Assert.True(RunUntil(() => Server.Kept("GameHistory/InsertVideo").Any(), 5f));
		// Type "1" marks a boost-retry video in the server's history.
		Assert.Equal("1", Server.Kept("GameHistory/InsertVideo").Single()["type_id"]);
	}

	[Fact]
	public void TheFreeAlmightyOfferGivesTheAlmightyShotAfterAVideo()
	{
		// A 100 percent chance makes the free almighty dialog appear at the start.
		SaveData.FirstAlmightyPercent = 100;
		SaveData.FirstAlmightyRest = 1;
		SaveData.ItemAlmightyHave = 2; // bought ones
		OpenGame(9);
		Assert.True(Gc("firstAlmightyDialog").activeSelf);
		Call("GameController.FirstAlmightyButton");
		Assert.Equal(1, SaveData.FirstAlmightyRest);
		Frames(1);
		// The reward arrives a frame after the video ends and uses the last free almighty.
		Assert.Equal(0, SaveData.FirstAlmightyRest);
		// Exactly one active shooter bubble carries the almighty flag.
		Assert.Single(Registry.All<ShootBubble>(), s => s.isActiveAndEnabled && s.almightyFlg);
		Assert.True(RunUntil(() => Server.Kept("GameHistory/InsertVideo").Any(), 5f));
		// Type "3" marks this offer's video, and play_level is the stage number.
		Assert.Equal(("3", "9"), (Server.Kept("GameHistory/InsertVideo").Single()["type_id"], Server.Kept("GameHistory/InsertVideo").Single()["play_level"]));
		Fire(new Vector2(360, 1000));
		Frames(59);
		Assert.Equal(2, SaveData.ItemAlmightyHave); // the free shot takes none of them
	}
}
