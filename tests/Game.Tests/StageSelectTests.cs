using System.Collections.Generic;
using System.Linq;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StageSelectTests : GameTest
{
	/// <summary>
	/// xUnit builds a new instance for each test, so these shared statics are reset before every
	/// test.
	/// </summary>
	public StageSelectTests()
	{
		Language.NowLanguage = Language.LANGUAGE.Japanese;
		GameController.StageNumber = 1;
	}

	static string Text(string path) => Texts.All().FirstOrDefault(t => t.Key.EndsWith(path)).Value;
	/// <summary>
	/// A missing child fails with a null reference instead of returning null.
	/// </summary>
	static GameObject Part(Component owner, string name) => owner.transform.Find(name).gameObject;
	static string SpriteOf(Component owner, string name) => Part(owner, name).GetComponent<Image>().sprite.name;

	/// <summary>The scroll map's buttons in stage order (the map moves them to one zone in that order).</summary>
	static List<StageSelectNode> Nodes() => Registry.All<StageSelectNode>().First(n => n.gameObject.activeInHierarchy).transform.parent
		.Cast<Transform>().Select(t => t.GetComponent<StageSelectNode>()).Where(n => n != null).ToList();

	[Fact]
	public void ScrollMapShowsButtonsFromSavedStarsAndOpensTheStageDialog()
	{
		SaveData.BestStageNum = 3;
		SaveData.StarRecord(1, 3);
		SaveData.StarRecord(2, 1);
		SaveData.StarRecord(3, 2);
		Random.InitState(26); // the map cat's spots, the same each run
		Open("StageSelect");
		List<StageSelectNode> nodes = Nodes();
		Assert.Equal(StageData.ReleaseStageMax, nodes.Count);
		// With BestStageNum 3, stages 1 to 3 are cleared (sprite 2 with their stars), stage 4 is
		// the next one (sprite 1, no stars) and stage 5 is locked (sprite 0, no button).
		Assert.Equal("buttonSprites2", SpriteOf(nodes[0], "buttonImage"));
		Assert.Equal("starSprites3", SpriteOf(nodes[0], "starImage"));
		Assert.Equal("starSprites2", SpriteOf(nodes[2], "starImage"));
		Assert.Equal("buttonSprites1", SpriteOf(nodes[3], "buttonImage"));
		Assert.False(Part(nodes[3], "starImage").activeSelf);
		Assert.Equal("buttonSprites0", SpriteOf(nodes[4], "buttonImage"));
		Assert.False(Part(nodes[4], "button").activeSelf);
		// Showing the map records stage 4's button as having been loaded.
		Assert.Equal(1, SaveData.StageSelectButtonFirstLoad(4));
		// the map's cat walks from spot to spot, never bouncing back and forth about one
		RectTransform walker = Find<StageSelectCatMovePos>().GetComponent<RectTransform>();
		List<Vector2> at = new List<Vector2>();
		for (int i = 0; i < 1200; i++) { at.Add(walker.anchoredPosition); Frames(1); }
		// This flags the pattern A, B, A, B, A, where the cat turns around about one spot. A cat
		// standing still has at[i] equal to at[i + 1], so it is not flagged.
		Assert.DoesNotContain(Enumerable.Range(0, at.Count - 4), i => Vector2.Distance(at[i], at[i + 2]) < 0.01f && Vector2.Distance(at[i + 2], at[i + 4]) < 0.01f && at[i] != at[i + 1]);

		// nodes[3] is stage 4.
		nodes[3].Open();
		Frames(2);
		Assert.True(Find<NormalStageDialog>().gameObject.activeSelf);
		Assert.Equal("STAGE4", Text("NormalStageDialog/titleText"));

		SaveData.BestStageNum = 100; // past the released stages: still only the released stages' buttons
		Open("StageSelect");
		Assert.Equal(StageData.ReleaseStageMax, Registry.All<StageSelectNode>().Count(n => n.gameObject.activeInHierarchy));
	}

	[Fact]
	public void StageDialogShowsTheStageAndPlaySpendsALifeAndOpensGame()
	{
		SaveData.StarRecord(6, 2);
		Open("StageSelect");
		GameController.StageNumber = 6;
		Find<NormalStageDialog>().gameObject.SetActive(true);
		Frames(2);
		Assert.Equal("STAGE6", Text("NormalStageDialog/titleText"));
		Assert.Equal("おばけを退治しよう", Text("NormalStageDialog/missionText"));
		// Two stars for stage 6 give two filled star sprites and one empty one.
		Assert.Equal(new[] { "starImageSprite1", "starImageSprite1", "starImageSprite0" },
			Find<NormalStageDialog>().GetComponentsInChildren<Image>().Where(i => i.name.StartsWith("starImage")).Select(i => i.sprite.name));

		Call("NormalStageDialog.Play");
		Assert.True(RunUntil(() => Scenes.Current == "Game"));
		// Lives start at 5, so Play spends one and leaves 4.
		Assert.Equal(4, PlayerPrefs.GetInt("LifeSave"));
		Assert.Equal(6, GameController.StageNumber);
		Assert.False(GameController.CycleMode);
	}

	[Fact]
	public void StageListOfTheSelectedWorldShowsClearedStagesAndTheNextWithGlobalNumbers()
	{
		SaveData.SelectWorld = 1;
		// World 1 begins at stage 7, after world 0's six stages, so its items carry the global
		// numbers 7, 8 and 9.
		SaveData.NowStageRecord(1, 2);
		Open("StageSelect");
		GameController.StageNumber = 8;
		Find<NormalStageDialog>().gameObject.SetActive(true);
		Frames(5);
		Assert.Equal("STAGE8", Text("NormalStageDialog/titleText"));
		List<NormalStageItem> items = Registry.All<NormalStageItem>().Where(i => i.gameObject.activeInHierarchy).ToList();
		Assert.Equal(new[] { "7", "8", "9" }, items.Select(i => Part(i, "numText").GetComponent<Text>().text));
		// The frame sits on stage 9, not on stage 8, which the dialog shows.
		Assert.True(Part(items[2], "selectFrameObj").activeSelf);

		items[0].PrintDialog();
		Assert.Equal("STAGE7", Text("NormalStageDialog/titleText"));
		Call("NormalStageDialog.Play");
		Assert.Equal(7, GameController.StageNumber);
	}

	[Fact]
	public void PlayWithoutALifeShowsTheNoLifeDialogAndStays()
	{
		SaveData.Life = 0;
		// A use time of now means no recovery time has passed, so Life stays 0 while the test
		// runs.
		SaveData.LifeUseTime = System.DateTime.Now.ToString();
		Open("StageSelect");
		Find<NormalStageDialog>().gameObject.SetActive(true);
		Call("NormalStageDialog.Play");
		Frames(30);
		Assert.Equal("StageSelect", Scenes.Current);
		Assert.Equal(0, SaveData.Life);
		Assert.True(Part(Find<NormalStageDialog>(), "lifeNotHaveDialog").activeSelf);
	}

	static GameObject Cover() => Part(Find<StageSelectManager>(), "inputCover");
	static List<StageBlock> Blocks() => Part(Find<StageSelectManager>(), "blockParent").transform.Cast<Transform>().Select(t => t.GetComponent<StageBlock>()).ToList();

	[Fact]
	public void WorldChangeBuildsTheWorldsBlocksWithDecorationsFromStarsAndKeepsTheMapWorking()
	{
		SaveData.TutorialStageSelect = 1;
		SaveData.BestStageNum = 10;
		SaveData.StarRecord(7, 3);
		SaveData.StarRecord(9, 3);
		SaveData.StarRecord(10, 2);
		Open("StageSelect");
		Color before = Part(Find<StageSelectBGColerChange>(), "mainBG").GetComponent<Image>().color;
		SaveData.SelectWorld = 1;
		Call("StageSelectManager.ChangeWorld");
		Frames(2);
		// The cover blocks input while the world is rebuilt, so wait until it is gone.
		Assert.True(RunUntil(() => !Cover().activeSelf));
		Frames(1);
		GameObject title = Part(Find<StageSelectManager>(), "worldTitle");
		Assert.True(title.activeSelf);
		List<StageBlock> blocks = Blocks();
		Assert.Equal(7 * 7, blocks.Count);
		// The world's grid is 7 by 7, and only 44 of its blocks are active. The editor's re-import
		// below gives the same count.
		Assert.Equal(44, blocks.Count(b => b.gameObject.activeSelf));
		Assert.True(Part(blocks[1], "decorationParent").activeSelf);
		Assert.False(Part(blocks[8], "decorationParent").activeSelf);
		Assert.False(Part(blocks[15], "decorationParent").activeSelf);
		Assert.Equal("53%", Text("StageSelectManager/releseRateText"));
		Assert.NotEqual(before, Part(Find<StageSelectBGColerChange>(), "mainBG").GetComponent<Image>().color);
		StageSelectCat cat = Registry.All<StageSelectCat>().Single(c => c.gameObject.activeInHierarchy);
		Vector3 catAt = cat.transform.position;
		Assert.True(RunUntil(() => cat.transform.position != catAt), "the cat walks the map");
		// The balloon shows only lines from world 1's set.
		Assert.True(RunUntil(() => StageSelectCatSerifData.Data.Where(d => d.worldnum == 1).Select(d => d.text).Contains(Text("(Clone)/stageSelectCatText/balloomText"))));
		Assert.Contains("When you are watching the clouds, time is too fast.", StageSelectCatSerifData.Data.Select(d => d.textEn)); // an English line, commas and all
		// the world title has come and gone, the map still shows; a standard world zooms out to 4.7 from the camera's place
		Assert.True(RunUntil(() => !title.activeSelf));
		Assert.Equal("53%", Text("StageSelectManager/releseRateText"));
		Camera cam = Find<Camera>();
		Assert.Equal(4.7f, cam.orthographicSize, 3);
		Assert.Equal(new Vector3(0, 0, -10), cam.transform.position);
		Press(KeyCode.Escape);
		Assert.True(RunUntil(() => Scenes.Current == "Title"));
		// Nothing was logged as an error through the whole run.
		Assert.Empty(Loop.Errors);
	}

	[Fact]
	public void ReturnFromAThreeStarClearRaisesTheBlockAndOpensItsDecorationOnce()
	{
		SaveData.TutorialStageSelect = 1;
		SaveData.TutorialStageSelectExplan = 1;
		SaveData.BestStageNum = 2;
		SaveData.StarRecord(1, 3);
		SaveData.StarRecord(2, 3);
		GameController.StageNumber = 2;
		// This stands in for returning from a clear of stage 2.
		StageSelectManager.NextFlg = true;
		Open("StageSelect");
		// The cover holds input while the block is raised.
		Assert.True(Cover().activeSelf);
		StageBlock block = Blocks()[1];
		Assert.NotEqual(Color.white, block.GetComponent<SpriteRenderer>().color);
		Assert.False(Part(block, "decorationParent").activeSelf);
		// the end of the cat's open clip
		Assert.True(RunUntil(() => SaveData.OpenStarLoad(2) == 3));
		Assert.Equal(Color.white, block.GetComponent<SpriteRenderer>().color);
		Assert.True(Part(block, "decorationParent").activeSelf);
		// The decoration is recorded as opened, so later visits skip the presentation.
		Assert.Equal(1, SaveData.DecoFirstLoad(2));
		Assert.True(RunUntil(() => Find<NormalStageDialog>().gameObject.activeSelf));
		Assert.False(Cover().activeSelf);

		Open("StageSelect"); // the next visit: no presentation again
		Assert.False(Cover().activeSelf);
		Assert.True(Part(Blocks()[1], "decorationParent").activeSelf);
		// On the second visit the cat's open clip never played.
		Assert.False(Registry.All<StageSelectCat>().First(c => c.gameObject.activeInHierarchy).openAnimEnd);
		Assert.Empty(Loop.Errors);
	}

	[Fact]
	public void WorldMapListsUnlockedWorldsAndSwitchesToThePickedOne()
	{
		// Stage 6 is the last of world 0, so the second world is listed.
		SaveData.BestStageNum = 6;
		SaveData.StarRecord(1, 3);
		Open("StageSelect");
		Find<WorldMapDialog>().gameObject.SetActive(true);
		Frames(2);
		List<WorldItem> cards = Registry.All<WorldItem>().Where(w => w.gameObject.activeInHierarchy).ToList();
		Assert.Equal(new[] { "はじまりの丘", "きのこの森" }, cards.Select(c => Part(c, "worldItemText").GetComponent<Text>().text));
		// World 0 has 6 stages at 3 stars each, so one 3-star clear shows 3/18.
		Assert.Equal("3/18", Part(cards[0], "worldItemStarText").GetComponent<Text>().text);

		cards[1].SelectWorld();
		Call("WorldMapDialog.ChangeWorld");
		Frames(2);
		Assert.True(RunUntil(() => !Cover().activeSelf));
		Assert.Equal(1, PlayerPrefs.GetInt("SelectWorldSave"));
		Assert.Equal(7 * 7, Blocks().Count);
		Assert.Equal("きのこの森", Text("StageSelectManager/worldTitleText"));
	}

	[Fact]
	public void PinchZoomsWithinLimitsAndDragPansOnlyAsFarAsTheZoomAllows()
	{
		Open("StageSelect");
		Camera cam = Find<Camera>();
		Pointer.Down(Find<StageSelectControlArea>().gameObject, new Vector2(360, 640));
		InputState.TouchDown(0, new Vector2(300, 600));
		InputState.TouchDown(1, new Vector2(420, 680));
		Frames(1);
		InputState.TouchMove(1, new Vector2(700, 1200));
		Frames(2);
		// Spreading the fingers stops at the smallest size, 2.5.
		Assert.Equal(2.5f, cam.orthographicSize);
		InputState.TouchUp(1);
		Frames(2);
		InputState.TouchMove(0, new Vector2(-2000, -2000));
		Frames(2);
		// The camera moves against the finger, and at this zoom it is held to 4 on each axis.
		Assert.Equal(new Vector3(4, 4, cam.transform.localPosition.z), cam.transform.localPosition);
		InputState.TouchUp(0);
		Frames(1);
		InputState.TouchDown(0, new Vector2(100, 100));
		InputState.TouchDown(1, new Vector2(700, 1200));
		Frames(1);
		InputState.TouchMove(1, new Vector2(110, 110));
		Frames(2);
		Assert.Equal(4.7f, cam.orthographicSize, 3); // the world's limit from the start, as after a world change
		// Fully zoomed out, there is no room to pan, so the camera is back at the centre.
		Assert.Equal(new Vector3(0, 0, cam.transform.localPosition.z), cam.transform.localPosition);
	}

	/// <summary>
	/// The key is held for a frame and released in the next, so the down and up are seen
	/// separately.
	/// </summary>
	static void Press(KeyCode key)
	{
		InputState.Key(key, true);
		Frames(1);
		InputState.Key(key, false);
		Frames(1);
	}

	[Fact]
	public void BackKeyClosesTheOpenDialogFirstThenGoesToTitle()
	{
		SaveData.TutorialStageSelect = 1; // past the first visit's tutorial, which holds the key
		Open("StageSelect");
		Find<NormalStageDialog>().gameObject.SetActive(true);
		Press(KeyCode.Escape);
		// The first Escape only closes the dialog.
		Assert.False(Find<NormalStageDialog>().gameObject.activeSelf);
		Assert.Equal("StageSelect", Scenes.Current);
		Press(KeyCode.Escape);
		Assert.True(RunUntil(() => Scenes.Current == "Title"));
	}

	[Fact]
	public void HelpPagesWrapAroundAndTabsSwitchThePageSet()
	{
		Open("StageSelect");
		Transform help = Find<HelpManager>().transform;
		string Shown() => string.Join(",", help.Cast<Transform>().Where(t => t.name.StartsWith("help") && t.gameObject.activeSelf).Select(t => t.name));
		Assert.Equal("1/3", Text("HelpManager/pageText"));
		// Going back from page 1 wraps to page 3. Two steps forward from there go 3 to 1 to 2.
		Call("HelpManager.HelpCountChange", "-1");
		Assert.Equal("3/3", Text("HelpManager/pageText"));
		Assert.Equal("helpHowToList2", Shown());
		Call("HelpManager.HelpCountChange", "1");
		Call("HelpManager.HelpCountChange", "1");
		Assert.Equal("2/3", Text("HelpManager/pageText"));
		Call("HelpManager.ChangeTab", "1");
		// A new tab starts again at page 1.
		Assert.Equal("1/3", Text("HelpManager/pageText"));
		Assert.Equal("helpGimmickList0", Shown());
	}

	[Fact]
	public void WorldEditorImportsGrowsExportsAndReadsBackAWorld()
	{
		Open("CreateWorldData");
		CreateWorldDataManager editor = Find<CreateWorldDataManager>();
		Transform parent = Part(editor, "blockParent").transform;
		// An empty editor starts at 9 by 9.
		Assert.Equal(9 * 9, parent.childCount);
		Part(editor, "worldNum").GetComponent<InputField>().text = "2";
		Call("CreateWorldDataManager.Import");
		Frames(1);
		// The world number is one-based: "2" loads stageData[1], a 7 by 7 world.
		Assert.Equal(7 * 7, parent.childCount);
		Part(editor, "AddLineNum").GetComponent<InputField>().text = "1";
		Call("CreateWorldDataManager.AddLine");
		Call("CreateWorldDataManager.DebugResize"); // at the size AddLine left: nothing moves
		Frames(1);
		Assert.Equal(8 * 8, parent.childCount);
		Call("CreateWorldDataManager.Export");

		string folder = System.IO.Path.Combine(Application.dataPath, "Resources", "CSV");
		string[] world = System.IO.File.ReadAllLines(System.IO.Path.Combine(folder, "WorldData2.csv"));
		string[] deco = System.IO.File.ReadAllLines(System.IO.Path.Combine(folder, "DecoData2.csv"));
		string[] source = StageSelectData.stageData[1], sourceDeco = StageSelectData.openStageData[1];
		// The header holds the new width and height.
		Assert.StartsWith("8,8,", world[0]);
		Assert.Equal(8 * 8, deco.Length);
		for (int i = 0; i < 49; i++)
		{
			// A 7-wide index moves down one row and right one column in the 8-wide grid. For
			// example, i = 0 goes to 9 and i = 8 goes to 18. The world file's header line adds one
			// more.
			int moved = (i / 7 + 1) * 8 + i % 7 + 1;
			Assert.Equal(source[i + 1], world[moved + 1]);
			Assert.Equal(sourceDeco[i], deco[moved]);
		}
		// The added top row is empty in both files.
		Assert.All(world.Skip(1).Take(8).Concat(deco.Take(8)), line => Assert.StartsWith("0", line));

		try
		{
			// The exported files are swapped in to read them back. The finally block restores the
			// shared static data for the other tests.
			StageSelectData.stageData[1] = world;
			StageSelectData.openStageData[1] = deco;
			Call("CreateWorldDataManager.Import");
			Frames(1);
			Assert.Equal(8 * 8, parent.childCount);
			Assert.Equal(44, parent.Cast<Transform>().Count(t => t.gameObject.activeSelf));
		}
		finally
		{
			StageSelectData.stageData[1] = source;
			StageSelectData.openStageData[1] = sourceDeco;
		}
		// the size set in the editor's inspector, narrower and taller: the cut column goes, a new row comes
		JsonUtility.FromJsonOverwrite("{\"mapSize\":{\"x\":7,\"y\":9}}", editor);
		Call("CreateWorldDataManager.DebugResize");
		Frames(1);
		Assert.Equal(7 * 9, parent.childCount);
	}

	[Fact]
	public void DebugPanelStaysHiddenAndItsKeysDoNothingWithoutDebugMode()
	{
		Open("Title");
		Assert.False(Part(Find<TitleManager>(), "debugObject").activeInHierarchy);
		Open("StageSelect");
		Assert.False(Part(Find<StageSelectManager>(), "debugObj").activeInHierarchy);
		// In this mode the debug texts are never created.
		Assert.DoesNotContain(Texts.All(), t => t.Key.Contains("starCountText") || t.Key.Contains("scoreCountText") || t.Key.Contains("debugText"));
		Press(KeyCode.RightArrow);
		Press(KeyCode.DownArrow);
		// Both counts are still at their starting value of 5.
		Assert.Equal(5, SaveData.Life);
		Assert.Equal(5, SaveData.Ticket);
	}

	[Fact]
	public void AutoPlayButtonDoesNotShootWithoutDebugMode()
	{
		GameController.StageNumber = 3;
		GameController.CycleMode = false;
		Open("Game", 60);
		Call("GameController.DebugAutoClearButton");
		try
		{
			Frames(120);
			// The moves text still shows StageData.DeathMoves, so no shot was taken.
			Assert.Equal(StageData.DeathMoves.ToString(), Text("movesText"));
		}
		finally
		{
			// This static flag would otherwise carry into later tests.
			GameController.DebugAutoClearMode = false;
		}
	}

	[Fact]
	public void NewMapTutorialNamesTheNextWorldOnce()
	{
		SaveData.BestStageNum = 80;
		Open("StageSelect");
		Call("StageSelectManager.CloseStageSelectExplanDialog"); // the one way to the tutorial check in this build
		Frames(2);
		Assert.True(Find<TutorialNewMapText>().gameObject.activeSelf);
		// The name is the third field of world 1's header line.
		Assert.Equal(StageSelectData.stageData[1][0].Split(',')[2] + "が開放されました", Text("tutorialNewMapDialog/text"));
		// The saved flag makes this show only once.
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialNewMapSave"));
		Open("StageSelect");
		Call("StageSelectManager.CloseStageSelectExplanDialog");
		Frames(2);
		Assert.False(Find<TutorialNewMapText>().gameObject.activeSelf); // the second visit shows the short hint instead
		// Asset objects are skipped so that only the scene's instance is checked.
		Assert.True(Registry.Objects.First(o => o.name == "tutorialNewMap_3_1" && !Assets.IsAsset(o)).activeSelf);
	}
}
