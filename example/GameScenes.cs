// The host's part: what a Unity player would load from the scene files (which don't exist here).
// Each builder creates the root objects its scene holds and the few links, templates and values the
// wiring can't guess; the engine stand-in's wiring fills the rest.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EngineHost;
using UnityEngine;

public static class GameScenes
{
	static readonly Type[] gameTypes = Assembly.Load("Assembly-CSharp").GetTypes().Concat(typeof(GameObject).Assembly.GetTypes()).ToArray();
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>How many blanks a list gets ("Type.field n"), as the code indexes it.</summary>
	const string SizeTable = @"
		SettingManager.configBGMList 2  SettingManager.configSEList 2  SettingManager.configNoticeList 2  SettingManager.configLanguageList 2
		SettingManager.configLaserList 3  PauseDialog.configBGMList 2  PauseDialog.configSEList 2  PauseDialog.configLaserList 3
		LaserManager.laserTypes 7  LaserManager.lasers 7  SaveDataIDDialog.inputField 2  SaveDataIDDialog.inputLimit 2
		StageSelectNode.buttonSprites 3  StageSelectNode.starSprites 4  StageSelectKittenManager.outRanges 3
		LoginBonusManager.giftSpriteList 2  NormalStageDialog.missionIconSprite 4  NormalStageDialog.starImage 3
		NormalStageDialog.starImageSprite 2  NormalStageDialog.downObj 1  NormalStageItem.starSprite 4  NormalStageItem.backSprite 2
		CycleStageDialog.useItemSprites 2  TicketChackDialog.openDialog 2  TicketChackDialog.useIcon 1  TicketChackDialog.useItemSprites 2
		PlantItem.plantSprite 21  CycleGamePlantItem.plantSprite 21  PotManager.itemSprites 7  CycleResultItem.sprite 7
		WorldItem.worldItemSprite 4  WorldItem.backSprite 2  WorldMapDialog.playButtonSprite 2  StageSelectManager.worldIconSpreites 4
		StageSelectCat.catParent 2  StageSelectCatMovePos.catParent 2  CycleScore.numSprite 11  GiftIndex.presentSpriteList 8
		PurchaseShopManager.spriteList 7  RankingManager.rankingButton 2  CycleEndManager.useIcon 2  BeginnerQuestRewardItem.iconSprites 8
		HelpManager.helpHowToList 3  HelpManager.helpGimmickList 3  LocalizationImage.imageList 2  ShootBubble.shootParticleList 11
		ProductChangeWorldManager.child 2  AdLauncher._adViewList 1";

	/// <summary>In every scene of the game: screen analytics, local notices and progress on pause.</summary>
	static readonly string[] Everywhere = { "GoogleAnalyticsManager", "LocalNotificationController", "OutProgressSend" };

	/// <summary>Objects the code shows when their time comes ("Type: fields"): a scene starts with them hidden.</summary>
	const string ShownLater = @"
		BeginnerQuestItem: getButton notGetButton chackIcon  CycleEndManager: buttonParent highScoreObj diamondPiaceObj useIcon
		CycleStageDialog: ticketNotHaveDialog nameInputDialog tutorialCycle_2_1  DiamondExchangeManager: changeCheckDialog resultDialog
		ExitDialog: urlButton  GiftWinodw: newLabel newLabel2 newLabel3  IncentiveManager2: incentiveDialog  LifeSet: lifeBuyDialog
		LockObject: lockObj  LoginBonusManager: loginBonusDialog rewardGetDialog  MarketInduction: dialogObject closeButton
		NormalStageDialog: bottomBarButton lifeNotHaveDialog  PlantItem: timerTextParent  PotManager: efParent  PurchaseShop: saleParent
		PurchaseShopManager: success failure  RankingManager: nameInputDialogNoName rankingDialog loadObj myDatatextParent rankingButton
		SaveDataIDDialog: errerMessage buttonCover loadObj completeDialog  StageSelectCat: catParent  StageSelectCatMovePos: catParent
		StageSelectCatText: balloomObj  StageSelectManager: normalStage clearSkipButton inputCover tutorialCycleDialog tutorialCycle_1_2
		tutorialNewMapDialog tutorialNewMap_3_1 tutorialFirstDialog tutorialNormalArrow1_1 tutorialNormalArrow2_1
		tutorialStageSelectExplanDialog  TicketChackDialog: openDialog  TicketSet: ticketBuyDialog  WorldMapDialog: tutorialNewMap_4_1
		tutorialNewMap_5_1  GameController: laserParent laserLine yosokuObj logoEffectList shootBubbleEffectList particleObjectList
		itemEffectNormal itemEffectPenetration itemEffectAlmighty finishWallEffect rotateThunder comboObject starGaugeStar1Get
		starGaugeStar2Get starGaugeStar3Get starGaugeMaxEffect itemColorChangeText1 itemColorChangeText2 itemColorChangeSelectBack
		itemIconColorChange itemIconColorYesButtonGuard otherColorChange1 otherColorChange2 thisColorChange releaseAlParent
		releasePeParent releaseCCParent plusBallIcon guardObject UIButtonCover headerObject upButton tutorialFirstList tutorialSecondList
		adInterstitialNormal adInterstitialCycle illustHeartAnimUse illustHeartAnimUseBoost illustHeartAnimUsePause illustTicketAnimUse
		illustTicketAnimUseBoost illustTicketAnimUsePause pinchObj";

	/// <summary>Types whose animators the code shows and hides: those get objects of their own (the wiring would put them on the owner).</summary>
	static readonly string[] OwnParts = { "StageSelectManager", "StageSelectCat", "CycleResultItem" };

	static readonly Dictionary<string, Component> roots = new Dictionary<string, Component>();

	/// <summary>Registers every scene of the build: Main 0, Title 1, Game 2, StageSelect 3, CreateWorldData 4, Sample 5;
	/// and gives the store the shop's price list, as the store's console holds it.</summary>
	public static void RegisterAll()
	{
		for (int i = 0; i < PurchaseShopManager.ProductName.Length; i++) Store.Prices[PurchaseShopManager.ProductName[i]] = PurchaseShopManager.PriceArray[i];
		string[] w = SizeTable.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i + 1 < w.Length; i += 2) Wiring.Sizes[w[i]] = int.Parse(w[i + 1]);
		UnityEngine.SceneManagement.SceneManager.sceneLoaded -= PutLater;
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += PutLater;
		Scenes.Register("Main", 0, () => Roots("MainManager"));
		Scenes.Register("Title", 1, Title);
		Scenes.Register("Game", 2, Game);
		Scenes.Register("StageSelect", 3, StageSelect);
		Scenes.Register("CreateWorldData", 4, CreateWorldData);
		Scenes.Register("Sample", 5, Sample);
	}

	/// <summary>The test screens: the ad sample (Load, Show, its event log) with its launcher and ad view, and the login send test.</summary>
	static void Sample()
	{
		Roots("AdMainSample", "AdLauncher", "AdfurikunMovieNativeAdView", "LoginSendTest");
		new GameObject("AdfurikunMovieNativeAdViewUtility").AddComponent<AdfurikunMovieNativeAdViewUtility>(); // the ad plug-in's object
		Wire();
	}

	static void Title()
	{
		Roots("TitleManager", "EscapeManager", "-ExitDialog", "SettingManager", "SaveDataDialogManager", "ChackUidReturn", "ContactManager", "GotoStageSelect");
		Link("TitleManager.GameEscapeDialog", "ExitDialog");
		foreach (string f in new[] { "saveDialog", "saveChangeDialog" })
		{
			// the ID and password fields, each with its length check
			GameObject dialog = Holding(f, "SaveDataDialogManager", "SaveDataIDDialog", false);
			Set("SaveDataDialogManager." + f, dialog);
			Transform[] inputs = { Child(dialog.transform, "ID", "RectTransform", "InputField", "InputLimit"), Child(dialog.transform, "Password", "RectTransform", "InputField", "InputLimit") };
			foreach (Transform t in inputs) Set(t.GetComponent("InputLimit"), "inputField", t.GetComponent("InputField"));
			Set(dialog.GetComponent("SaveDataIDDialog"), "inputField", inputs.Select(t => (object)t.GetComponent("InputField")).ToArray());
			Set(dialog.GetComponent("SaveDataIDDialog"), "inputLimit", inputs.Select(t => (object)t.GetComponent("InputLimit")).ToArray());
		}
		Labels(R("TitleManager"), "TapToStart", "Setting", "BGM", "SE", "Notice", "Language", "Laser", "TakeOver", "Contact");
		Labels(R("ExitDialog"), "Exit", "Yes", "No");
		Wire();
	}

	static void StageSelect()
	{
		Roots("CSVToStageData", "StageSelectManager", "StageSelectKittenManager", "-WorldMapDialog", "-NormalStageDialog", "-CycleStageDialog",
			"LifeManager", "TicketManager", "LoginBonusManager", "-GiftWinodw", "-PurchaseShopManager", "-DiamondExchangeManager",
			"-BeginnerQuestDialog", "BeginnerQuestTimer", "RankingManager", "HelpManager", "IncentiveManager2", "MarketInduction", "LifeSet", "TicketSet",
			"DiamondSet", "-TicketChackDialog", "StageSelectControlArea", "ClearAnimSkipArea", "TutorialScendOpenChack");
		Link("StageSelectManager.normalStage", "NormalStageDialog");
		Block(roots["StageSelectManager"]);
		// the camera stands at local zero (where the code puts it back) under a parent that places it
		Transform cam = Camera(4.7f).transform, rig = Child(null, "Camera Parent");
		rig.position = cam.position;
		cam.SetParent(rig, true);
		// a block steps 0.625 across, so that a standard 7x7 world spans the 7.5 units the zoom limit is figured from
		Values("StageSelectManager", "{'offset':{'x':0.625,'y':0.3125},'flickMax':{'x':4,'y':4},'flickMin':{'x':-4,'y':-4}}");
		// the control area takes presses anywhere on the map (the whole screen)
		roots["StageSelectControlArea"].gameObject.AddComponent(GameType("RectTransform"));
		Size(roots["StageSelectControlArea"].gameObject, 720, 1280);
		Link("StageSelectManager.escapeTargetDialogList", "WorldMapDialog", "NormalStageDialog", "CycleStageDialog", "GiftWinodw", "PurchaseShopManager", "BeginnerQuestDialog");
		// the tutorial dialogs' parts: the first one closes itself and shows the arrow, the others name the next world and the plants' reset time
		Component ssm = roots["StageSelectManager"];
		Component first = Child(ssm.transform, "tutorialFirstDialog", "TutorialFirstDialog", "DialogOpenClose").GetComponent("TutorialFirstDialog");
		Set(ssm, "tutorialFirstDialog", first.gameObject);
		Set(first, "dialogOpenClose", first.GetComponent("DialogOpenClose"));
		foreach (var (f, type) in new[] { ("tutorialNewMapDialog", "TutorialNewMapText"), ("tutorialCycleDialog", "TutorialTimeText") })
			Set(ssm, f, Child(ssm.transform, f, type).gameObject);
		// the map's cat (the template the code clones)
		Component cat = Child(ssm.transform, "cat", "StageSelectCat").GetComponent("StageSelectCat");
		Set(ssm, "cat", cat);
		// the diamond exchange: a buy dialog each for lives and tickets with its manager; one confirm and one result dialog for both
		Component life = roots["DiamondExchangeManager"], ticket = Holding("ticketBuyDialog", "TicketSet", "DiamondExchangeManager", false).GetComponent("DiamondExchangeManager");
		JsonUtility.FromJsonOverwrite("{\"exchangeType\":1}", ticket);
		Transform exchange = Child(null, "DiamondExchange"), check = Inactive(Child(exchange, "changeCheckDialog"));
		object[] shared = { check.gameObject, Child(check, "changeCheckButton", "RectTransform", "Button").GetComponent("Button"), Inactive(Child(exchange, "resultDialog")).gameObject };
		foreach (Component m in new[] { life, ticket })
		{
			Set(m, "dialog", m.gameObject);
			Set(m, "changeCheckDialog", shared[0]);
			Set(m, "changeCheckButton", shared[1]);
			Set(m, "resultDialog", shared[2]);
		}
		Set(R("LifeSet"), "lifeBuyDialog", life.gameObject);
		Set(R("TicketSet"), "ticketBuyDialog", ticket.gameObject);

		// the scroll map: four page templates of 25 stage buttons each
		Component kitten = roots["StageSelectKittenManager"];
		Transform pageParent = Child(kitten.transform, "stagePagePerent", "RectTransform");
		var pages = new GameObject[4];
		for (int p = 0; p < pages.Length; p++)
		{
			pages[p] = Child(pageParent, "Page" + p, "RectTransform", "Image").gameObject;
			Size(pages[p], 450, 800);
			for (int i = 0; i < 25; i++)
			{
				Component node = Child(pages[p].transform, "Stage" + i, "RectTransform", "StageSelectNode").GetComponent("StageSelectNode");
				Set(node, "normalStageDialog", roots["NormalStageDialog"].gameObject);
				Set(node, "cycleScore", Child(node.transform, "cycleScore", "RectTransform", "CycleScore").GetComponent("CycleScore"));
			}
		}
		Set(kitten, "stagePages", pages);
		Labels(R("NormalStageDialog"), "Mission", "Play", "Close");
		Labels(R("CycleStageDialog"), "CycleMode", "Play", "Close");
		Set(kitten, "outRanges", Enumerable.Range(0, 3).Select(i => (object)Child(kitten.transform, "outRange" + i, "RectTransform", "Image")).ToArray());
		Set(kitten, "stagePagePerent", pageParent);
		// the scroll map's cat: walks about the shown part of the map
		Transform walk = Child(kitten.transform, "catMovePos", "RectTransform", "StageSelectCatMovePos");
		Set(kitten, "catMovePos", walk);
		Set(walk.GetComponent("StageSelectCatMovePos"), "m_rectTransform", walk);
		Set(walk.GetComponent("StageSelectCatMovePos"), "scrollContent", pageParent);
		Values("StageSelectCatMovePos", "{'moveSpeed':2,'randMinRange':{'x':-150,'y':0},'randMaxRange':{'x':150,'y':400}}");
		Wire();
		Set(first, "arrow", Field(ssm, "tutorialNormalArrow1_1"));
		// the cat's test tube plays the open clip, whose end event the forwarder hands on to the cat
		var tube = (Animator)Field(cat, "sikenkanAnim");
		Inactive(tube.transform);
		Set(tube.gameObject.AddComponent(GameType("CallCatStageMethod")), "cat", cat);
		foreach (string clip in new[] { "Test tube Green", "Test tube Blue", "Test tube Rainbow" }) ClipEvents.Add(tube, clip, 1f, "OpenBlock");
		Wrap((Component)Field(roots["PurchaseShopManager"], "purchaseShopButtonOriginal"));
		Values("StageSelectBGColerChange", "{'mainBGColors':[" + Colors(4) + "],'gradationBGColors':[" + Colors(4) + "]}");
		Values("WorldItem", "{'gaugeColor':[" + Colors(4) + "]}");
		Values("ProductChangeWorld", "{'speed':30}");
		// the debug panel's parts sit on the debug panel, which shows only in debug mode
		foreach (string f in new[] { "starCountText", "scoreCountText", "stargeNumInput", "debugText", "debugStageMax" })
			((Component)Field(roots["StageSelectManager"], f)).transform.SetParent(((GameObject)Field(roots["StageSelectManager"], "debugObj")).transform, false);
		// the present row template shows an icon
		Component gift = (Component)Field(R("GiftWinodw"), "indexOriginal");
		if (gift != null) Set(Field(gift, "icon"), "sprite", Blank("Sprite", "present"));
	}

	static void CreateWorldData()
	{
		Roots("CSVToStageData", "CreateWorldDataManager");
		Block(roots["CreateWorldDataManager"]);
		Camera(4.7f);
		Component m = roots["CreateWorldDataManager"];
		Values("CreateWorldDataManager", "{'offset':{'x':0.5,'y':0.25},'flickMax':{'x':4,'y':4},'flickMin':{'x':-4,'y':-4}}");
		// the editor's fields start with world 1
		foreach (var (f, text) in new[] { ("worldNum", "1"), ("worldName", "World"), ("worldEnName", "World"), ("worldIconNo", "1"), ("AddLineNum", "1") })
		{
			Transform t = Child(m.transform, f, "RectTransform", "InputField");
			Set(t.GetComponent("InputField"), "text", text);
			Set(m, f, t.GetComponent("InputField"));
		}
	}

	/// <summary>The map tile template: its three decoration templates, each with its animator on a child
	/// (the decoration hides the animator's object while it waits to open).</summary>
	static void Block(Component owner)
	{
		Component block = Inactive(Child(owner.transform, "blockOrigin", "StageBlock", "SpriteRenderer")).GetComponent("StageBlock");
		Set(block, "blockRenderer", block.GetComponent("SpriteRenderer"));
		var decos = new object[3];
		for (int i = 0; i < decos.Length; i++)
		{
			Transform deco = Inactive(Child(block.transform, "decoration" + (i + 1), "DecoAnimManager"));
			Set(decos[i] = deco.GetComponent("DecoAnimManager"), "animator", Child(deco, "animation", "Animator", "SpriteRenderer").GetComponent("Animator"));
		}
		Set(block, "decorations", decos);
		Set(owner, "blockOrigin", block);
	}

	/// <summary>The scene's camera, orthographic, looking at the plane z = 0.</summary>
	static Component Camera(float size)
	{
		Transform cam = Child(null, "Main Camera", "Camera");
		cam.position = new Vector3(0, 0, -10);
		Set(cam.GetComponent("Camera"), "orthographicSize", size);
		return cam.GetComponent("Camera");
	}

	static void Game()
	{
		Roots("GameController", "-CycleEndManager", "-PauseDialog", "FirstAlmighty", "LaserManager", "-PurchaseShopManager");
		Component gc = roots["GameController"];
		// the camera 7 in front of the board (the code maps the finger at depth 7), 5 high: the walls at +-2.75 in view
		Transform cam = Camera(5f).transform;
		cam.position = new Vector3(0, 0, -7);
		cam.gameObject.AddComponent(GameType("ShakeCamera"));
		Set(gc, "cam", cam.GetComponent("Camera"));
		Set(gc, "shakeCamera", cam.GetComponent("ShakeCamera"));
		foreach (int x in new[] { -1, 1 })
			Collider(Child(null, "GuideSide", "BoxCollider"), "GuideSide", 0, new Vector3(3.25f * x, 0), new Vector3(0.5f, 20, 1));
		Collider(Child(null, "Floor", "BoxCollider"), "Floor", 0, new Vector3(0, -7), new Vector3(10, 0.5f, 1));

		// the board: a scrolling parent, the bubble template at the top-left cell, the ceiling row
		Transform board = Child(gc.transform, "moveParent");
		Set(gc, "moveParent", board.gameObject);
		Transform bubble = Sprite(Later(Child(null, "bubble", "Bubble", "SphereCollider", "Animator"), board), gc);
		Collider(bubble, "Bubble", 5, new Vector3(-2.55f, 4.2f), new Vector3(0.25f, 0, 0));
		Set(gc, "bubble", bubble.GetComponent("Bubble"));
		Transform top = Child(board, "topBubble");
		top.localPosition = new Vector3(0, 4.65f);
		for (int i = 0; i < 11; i++)
			Set(Collider(Child(top, "TopBubble" + i, "DummyBubble", "SphereCollider"), "TopBubble", 0, new Vector3(-2.55f + 0.51f * i, 0), new Vector3(0.25f, 0, 0))
				.GetComponent("DummyBubble"), "num", i);
		Set(gc, "topBubble", top.gameObject);
		Transform side = Collider(Child(gc.transform, "sideDummy", "SphereCollider"), "GuideSide", 0, Vector3.zero, new Vector3(0.25f, 0, 0));
		side.gameObject.SetActive(false);
		Set(gc, "sideDummy", side.gameObject);
		// the line a cycle-mode row must not cross, above the launcher
		Transform line = Child(gc.transform, "underLine");
		line.localPosition = new Vector3(0, -2.7f);
		Set(gc, "underLine", line.gameObject);

		// the launcher: a pivot that turns toward the finger, the shot template and the guide dots on it
		Transform pivot = Child(gc.transform, "launcher");
		pivot.localPosition = new Vector3(0, -3.6f);
		Transform shot = Sprite(Later(Child(null, "shootBubble", "ShootBubble", "SphereCollider", "Rigidbody", "Animator"), pivot), gc);
		Collider(shot, "Untagged", 2, Vector3.zero, new Vector3(0.22f, 0, 0));
		Set(shot.GetComponent("Rigidbody"), "useGravity", false);
		// the trail of a shot: index 0 for a colour, Special - 1 for the pierce (meteor) shot, Special for almighty
		Set(shot.GetComponent("ShootBubble"), "shootParticleList", Enumerable.Range(0, 11).Select(i => (object)Inactive(Child(shot, "particle" + i, "ParticleSystem")).GetComponent("ParticleSystem")).ToArray());
		Set(gc, "shootBubble", shot.GetComponent("ShootBubble"));
		Transform dot = Sprite(Collider(Child(pivot, "shootLine", "SpriteRenderer", "ShootLine", "SphereCollider", "Rigidbody"), "Untagged", 2, new Vector3(0, 0.5f), new Vector3(0.05f, 0, 0)), null);
		Set(dot.GetComponent("SphereCollider"), "isTrigger", true);
		Set(dot.GetComponent("Rigidbody"), "isKinematic", true);
		Set(dot.GetComponent("ShootLine"), "spriteRenderer", dot.GetComponent("SpriteRenderer"));
		Set(gc, "shootLineSpriteRenderer", Inactive(dot).GetComponent("SpriteRenderer"));
		Set(gc, "dummyShootBubble", Child(pivot, "dummyShootBubble").gameObject);
		PhysicsIgnore(2, 8);
		PhysicsIgnore(2, 11);

		// templates the code clones: each with what the code reads from the clone
		Template(gc, "eraseOriginal", "EraseBubble");
		foreach (string f in new[] { "finishBubble", "finishEffect" }) Template(gc, f, "FinishBubble", "SpriteRenderer", "Rigidbody");
		Template(gc, "starGetAnim", "StarGetAnimation");
		// each colour effect has its colour sprite and its ball sprite; the change effect fades one colour into the next
		Own(Template(gc, "changeColorMyselfEffectNormal", "ChangeColorMyselfEffect"));
		Component change = Template(gc, "changeColorMyselfEffectChange", "ChangeColorMyselfEffect");
		Own(change);
		JsonUtility.FromJsonOverwrite("{\"effectType\":1}", change);
		foreach (string f in new[] { "infectionApperSpecialEffectConnecter", "hitBreakDamageEffect" }) Template(gc, f, "SpecialEffectConnecter", "SpriteRenderer");
		// the goal counter's image; each goal effect (a colour goal, a drop goal, a growth goal) flies to it and counts one
		Transform goal = Child(gc.transform, "clearImage", "RectTransform", "Image");
		goal.localPosition = new Vector3(-2f, 4.8f);
		Set(gc, "clearImage", goal.GetComponent("Image"));
		object GoalEffect(string name)
		{
			Component e = Inactive(Child(gc.transform, name, "ClearGimmickEffect")).GetComponent("ClearGimmickEffect");
			Set(e, "gameController", gc);
			Set(e, "targetObject", goal.gameObject);
			return e.gameObject;
		}
		Set(gc, "eraseEffectClearColorList", Enumerable.Range(0, 6).Select(i => GoalEffect("eraseEffectClearColor" + i)).ToArray());
		Set(gc, "clearDropEraseList", Enumerable.Range(0, 3).Select(i => GoalEffect("clearDropErase" + i)).ToArray());
		Set(gc, "clearGrowthEraseEffect", GoalEffect("clearGrowthEraseEffect"));
		// the idle hint sweeps from the launcher, starting at the upper left; its mark is a template
		Transform guide = Child(gc.transform, "guideObject1");
		guide.localPosition = pivot.localPosition;
		Transform aim = Child(guide, "guideObject2");
		aim.localPosition = new Vector3(-0.92f, 0.39f);
		Set(gc, "guideObject1", guide.gameObject);
		Set(gc, "guideObject2", aim.gameObject);
		Set(gc, "guideEffect", Inactive(Child(gc.transform, "guideEffect")).gameObject);
		// the music of each mode plays on the object the game shows in that mode
		foreach (var (f, bgm) in new[] { ("adInterstitialNormal", "BGM_GameNormal"), ("adInterstitialCycle", "BGM_GameCycle") })
		{
			Transform t = Child(gc.transform, f, "PlaySound");
			JsonUtility.FromJsonOverwrite(("{'_onEnable':true,'_bgm':'" + bgm + "'}").Replace('\'', '"'), t.GetComponent("PlaySound"));
			Set(gc, f, t.gameObject);
		}
		// the diamond shop opens when an item or a continue costs more than the player has
		Set(gc, "shopDialog", roots["PurchaseShopManager"].gameObject);
		Own(gc);
		// the first stage's touch area: shown by Stage1FirstChack only, and no stop for the aim ray
		Transform touch = ((Component)Field(gc, "stage1FirstCollider")).transform;
		touch.gameObject.layer = 2;
		Inactive(touch);
		Component laser = roots["LaserManager"];
		// one laser per aim colour: shot colour - 1, then almighty 5 and pierce 6
		Set(laser, "lasers", Enumerable.Range(0, 7).Select(i => (object)Inactive(Child(laser.transform, "laser" + i, "ParticleSystem")).gameObject).ToArray());
		Set(gc, "laserManager", laser);
		Set(gc, "laserParent", Child(gc.transform, "laserParent").gameObject);
		Set(laser, "laserParent", Field(gc, "laserParent"));

		// the start banner plays its animation, hides itself and then starts the first-play tutorial
		Transform start = Inactive(Child(gc.transform, "startDialog", "Animator", "AnimEndInActive"));
		Set(gc, "startDialog", start.gameObject);
		Listen(start.GetComponent("AnimEndInActive"), "m_events", gc, "TutorialSetFirst");

		// dialogs that are roots of their own; two boost-retry offers
		Set(gc, "pauseDialog", roots["PauseDialog"].gameObject);
		GameObject rate = Holding("rateDialog", "GameController", "RateDialog", false);
		Set(gc, "rateDialog", rate);
		Set(Field(gc, "secondRateDialog") ?? Holding("secondRateDialog", "GameController", "SecondRateDialog", true).GetComponent("SecondRateDialog"), "rateDialog", rate);
		Set(gc, "cycleEndManager", roots["CycleEndManager"]);
		Set(gc, "boostRetryClear", Holding("boostRetryClear", "GameController", "BoostRetry", false).GetComponent("BoostRetry"));
		Set(gc, "boostRetryGameOver", Holding("boostRetryGameOver", "GameController", "BoostRetry", false).GetComponent("BoostRetry"));
		Component end = roots["CycleEndManager"];
		Set(end, "scoreText", Child(end.transform, "scoreText", "RollText").GetComponent("RollText"));
		Transform piece = Child(end.transform, "diamondPiaceObj");
		Set(end, "diamondPiaceObj", piece.gameObject);
		Set(end, "diaPiaceText", Child(end.transform, "diaPiaceText", "RollText").GetComponent("RollText")); // rolls before the exchange shows
		Set(gc, "cycleEndScoreText", Field(end, "scoreText"));
		Component item = Inactive(Child(end.transform, "cycleResultItem", "CycleResultItem")).GetComponent("CycleResultItem");
		Set(item, "diamondPiaceText", Field(end, "diaPiaceText"));
		Set(gc, "cycleResultItem", item);

		Labels(gc, "Score", "Moves");
		Labels(R("PauseDialog"), "Pause", "BGM", "SE", "Laser", "Retry", "StageSelect");

		// the pots and plants of cycle mode: the game shows them in cycle mode
		Transform cycle = Inactive(Child(null, "Cycle", "PlantManager", "PotSoundManager"));
		var pots = new object[5];
		var gifts = new object[5];
		for (int i = 0; i < pots.Length; i++)
		{
			Transform pot = Child(cycle, "Pot" + i, "PotManager");
			pot.localPosition = new Vector3(-2.2f + 1.1f * i, -4.6f);
			Set(pots[i] = pot.GetComponent("PotManager"), "num", i);
			Set(pot.GetComponent("PotManager"), "gameController", gc);
			Set(Collider(Child(pot, "PotCollider", "PotCollider", "BoxCollider"), "Untagged", 0, Vector3.zero, new Vector3(1, 0.4f, 1)).GetComponent("PotCollider"), "manager", pot.GetComponent("PotManager"));
			// the first-play gift: a bubble template above each pot, cloned under the same parent to fall in
			Transform gift = Sprite(Later(Child(null, "cycleFirstBubble" + i, "Bubble", "SphereCollider", "Rigidbody", "Animator"), cycle), gc);
			gifts[i] = Collider(gift, "Bubble", 8, new Vector3(pot.localPosition.x, -4f), new Vector3(0.25f, 0, 0)).GetComponent("Bubble");
		}
		Set(gc, "pots", pots);
		Set(gc, "cycleFirstBubbleOriginals", gifts);
		Set(gc, "cycleFirstBubbleParent", cycle.gameObject);
		Set(cycle.GetComponent("PotSoundManager"), "pot", pots);

		// the aim ray: its effects sit two levels under the ray object that the tutorial shows
		Transform ray = Inactive(Child(gc.transform, "shootRay"));
		Transform effects = Child(ray, "effects");
		Set(gc, "shootBubbleEffectList", Enumerable.Range(0, 6).Select(i => (object)Child(effects, "shootBubbleEffect" + i).gameObject).ToArray());
		Wire();
		Wrap(gc);
		Wrap((Component)Field(roots["PurchaseShopManager"], "purchaseShopButtonOriginal"));
		// the satisfaction prompt's words stand on its first page
		Component second = (Component)Field(gc, "secondRateDialog");
		foreach (string f in new[] { "secondRateMeesageText", "secondRateButtonYText", "secondRateButtonNoText" })
			((Component)Field(second, f)).transform.SetParent(((GameObject)Field(second, "dialog1")).transform, false);
		// each first-play panel is titled with its number
		var panels = (List<GameObject>)Field(gc, "tutorialFirstList");
		for (int i = 0; i < panels.Count; i++) Set(Child(panels[i].transform, "title", "RectTransform", "TutorialText").GetComponent("TutorialText"), "num", i + 1);
		// the result screen: the piece count (its text) rolls once the piece row shows it
		Set(item, "diamondPiaceNumText", Field(Field(end, "diaPiaceText"), "text"));
		((Behaviour)Field(end, "diaPiaceText")).enabled = false;
	}

	// ---- helpers ----

	static Type GameType(string name) => gameTypes.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));

	/// <summary>One root object per component type; a leading '-' makes it start inactive (a closed dialog).</summary>
	static void Roots(params string[] names)
	{
		roots.Clear();
		foreach (string n in names.Concat(Scenes.Current == "CreateWorldData" || Scenes.Current == "Sample" ? new string[0] : Everywhere))
		{
			string name = n.TrimStart('-');
			Type t = GameType(name);
			if (t == null) { Debug.LogWarning("host: no type " + name + " in this build"); continue; }
			var go = new GameObject(name);
			roots[name] = go.AddComponent(t);
			if (n.StartsWith("-")) go.SetActive(false);
		}
	}

	/// <summary>Wires the scene now, so that the builder can set values on what the wiring made.</summary>
	static void Wire()
	{
		foreach (Component c in Registry.All<Component>().Where(c => OwnParts.Contains(c.GetType().Name) && !Assets.IsAsset(c.gameObject)).ToList()) Own(c);
		Wiring.Wire(Registry.Objects.Where(o => o.scene.name != "DontDestroyOnLoad" && !Assets.IsAsset(o)).ToList());
		// what the code shows when its time comes starts hidden
		string[] w = ShownLater.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string type = null;
		foreach (string word in w)
		{
			if (word.EndsWith(":")) { type = word.TrimEnd(':'); continue; }
			foreach (Component c in Registry.All<Component>().Where(c => c.GetType().Name == type && !Assets.IsAsset(c.gameObject)).ToList())
				foreach (object o in Field(c, word) is System.Collections.IEnumerable list ? list.Cast<object>() : new[] { Field(c, word) })
					if (o is GameObject g && Under(g.transform, c.transform)) g.SetActive(false);
		}
		// a dialog that animates open and shut has its frame and back filter
		foreach (Component d in Registry.All<Component>().Where(c => c.GetType().Name == "DialogOpenClose" && !Assets.IsAsset(c.gameObject)).ToList())
			foreach (string part in new[] { "Frame", "Back Filter" })
				if (d.transform.Find(part) == null) Child(d.transform, part, "Animator");
	}

	/// <summary>A child object carrying the named components.</summary>
	static Transform Child(Transform parent, string name, params string[] types)
	{
		var go = new GameObject(name);
		foreach (string t in types) if (GameType(t) != null) go.AddComponent(GameType(t));
		if (parent != null) go.transform.SetParent(parent, false);
		return go.transform;
	}

	/// <summary>A child of a root that holds a component of ours (a dialog with its script).</summary>
	static GameObject Holding(string name, string root, string type, bool active)
	{
		if (!roots.ContainsKey(root)) return null;
		GameObject go = Child(roots[root].transform, name, type).gameObject;
		go.SetActive(active);
		return go;
	}

	/// <summary>Places a collider: tag, layer, position; size.x is a sphere's radius, else a box's size.</summary>
	static Transform Collider(Transform t, string tag, int layer, Vector3 pos, Vector3 size)
	{
		t.gameObject.tag = tag;
		t.gameObject.layer = layer;
		t.localPosition = pos;
		Component c = t.GetComponent("SphereCollider");
		if (c != null) Set(c, "radius", size.x);
		else Set(t.GetComponent("BoxCollider"), "size", size);
		return t;
	}

	static Transform Inactive(Transform t)
	{
		t.gameObject.SetActive(false);
		return t;
	}

	/// <summary>A template the code clones: an inactive child of the owner with the given components.</summary>
	static Component Template(Component owner, string field, params string[] types)
	{
		Transform t = Inactive(Child(owner.transform, field, types));
		Component c = t.GetComponent(types[0]);
		Set(owner, field, c);
		return c;
	}

	/// <summary>Gives each still-empty sprite renderer, animator and collider field of the owner an object of its own
	/// (the wiring would put them all on the owner).</summary>
	static void Own(Component owner)
	{
		foreach (FieldInfo f in owner.GetType().GetFields(Fields))
			if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(owner) == null && new[] { "SpriteRenderer", "Animator", "BoxCollider", "SphereCollider", "Collider" }.Contains(f.FieldType.Name))
				f.SetValue(owner, Child(owner.transform, f.Name, f.FieldType.Name == "Collider" ? "BoxCollider" : f.FieldType.Name).GetComponent(f.FieldType));
	}

	/// <summary>An engine asset (a sprite, a clip ...) of that name, as a scene file would name one.</summary>
	static object Blank(string type, string name)
	{
		var o = (UnityEngine.Object)Activator.CreateInstance(gameTypes.First(t => t.Name == type && typeof(UnityEngine.Object).IsAssignableFrom(t)), true);
		o.name = name;
		return o;
	}

	static Component R(string root) => roots.TryGetValue(root, out Component c) ? c : null;

	/// <summary>Fixed captions: a Text with its localisation key each, under the owner.</summary>
	static void Labels(Component owner, params string[] keys)
	{
		if (owner == null) return;
		foreach (string key in keys)
		{
			Transform t = Child(owner.transform, "label " + key, "RectTransform", "Text", "LocalizationUGUI");
			Set(t.GetComponent("LocalizationUGUI"), "text", t.GetComponent("Text"));
			Set(t.GetComponent("LocalizationUGUI"), "key", key);
		}
	}

	static bool Under(Transform t, Transform owner)
	{
		for (t = t.parent; t != null; t = t.parent) if (t == owner) return true;
		return false;
	}

	/// <summary>Puts each child of the owner in a group of its own: the code shows and hides a part's parent
	/// (a price tag, a button row), which must not be the owner itself.</summary>
	static void Wrap(Component owner)
	{
		foreach (Transform t in owner.transform.Cast<Transform>().ToArray())
		{
			Transform group = Child(owner.transform, t.name + " group");
			group.localPosition = t.localPosition;
			t.SetParent(group, true);
		}
	}

	/// <summary>Adds a persistent listener (what the inspector would hold): target.method on a UnityEvent field.</summary>
	static void Listen(Component owner, string field, object target, string method)
	{
		object ev = Field(owner, field);
		MethodInfo add = ev.GetType().GetMethod("AddListener");
		add.Invoke(ev, new object[] { Delegate.CreateDelegate(add.GetParameters()[0].ParameterType, target, method) });
	}

	static object Field(object owner, string field)
	{
		if (owner == null) return null;
		for (Type t = owner.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
			if (f != null) return f.GetValue(owner);
		}
		return null;
	}

	/// <summary>Fills a template's own references by hand: its sprite renderer, collider, body, animator and controller.</summary>
	static Transform Sprite(Transform t, Component gc)
	{
		if (t.GetComponent("SpriteRenderer") == null) t.gameObject.AddComponent(GameType("SpriteRenderer"));
		foreach (Component c in t.GetComponents<Component>())
			foreach (FieldInfo f in c.GetType().GetFields(Fields))
			{
				if (f.FieldType.Name == "GameController" && gc != null) f.SetValue(c, gc);
				else if (typeof(Component).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null && (f.Name.EndsWith("Renderer") || f.Name == "rigidBody" || f.Name == "sphereCollider" || f.Name == "animator"))
					f.SetValue(c, t.GetComponent(f.FieldType));
			}
		return t;
	}

	static readonly List<(Transform t, Transform parent)> later = new List<(Transform, Transform)>();

	/// <summary>An object the wiring must leave alone (its empty references are empty in the scene file too):
	/// kept among the assets while the scene is wired, then put in place, inactive.</summary>
	static Transform Later(Transform t, Transform parent)
	{
		t.SetParent(Assets.Holder, false);
		t.gameObject.SetActive(false);
		later.Add((t, parent));
		return t;
	}

	static void PutLater(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
	{
		foreach (var (t, parent) in later) t.SetParent(parent, false);
		later.Clear();
	}

	static void PhysicsIgnore(int a, int b) => gameTypes.First(t => t.Name == "PhysicsSettings").GetMethod("IgnoreLayerCollision").Invoke(null, new object[] { a, b, true });

	static void Size(GameObject go, float w, float h) => Set(go.GetComponent("RectTransform"), "sizeDelta", new Vector2(w, h));

	/// <summary>Sets a field or property (private too) of a component.</summary>
	static void Set(object owner, string field, object value)
	{
		for (Type t = owner.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(owner, Convert(value, f.FieldType)); return; }
			PropertyInfo p = t.GetProperty(field, Fields | BindingFlags.DeclaredOnly);
			if (p != null) { p.SetValue(owner, Convert(value, p.PropertyType)); return; }
		}
		Debug.LogWarning("host: no field " + owner.GetType().Name + "." + field);
	}

	static void Set(string typeField, object value)
	{
		int dot = typeField.IndexOf('.');
		if (roots.ContainsKey(typeField.Substring(0, dot))) Set(roots[typeField.Substring(0, dot)], typeField.Substring(dot + 1), value);
	}

	/// <summary>Points a field at other roots of the scene (the object or its component, as the field's type needs).</summary>
	static void Link(string typeField, params string[] targets) => Set(typeField, targets.Where(roots.ContainsKey).Select(r => (object)roots[r]).ToArray());

	static object Convert(object value, Type to)
	{
		if (value is object[] many && !to.IsArray && !typeof(System.Collections.IList).IsAssignableFrom(to)) value = many[0];
		if (value is Component c && to == typeof(GameObject)) return c.gameObject;
		if (value is GameObject g && typeof(Component).IsAssignableFrom(to)) return g.GetComponent(to);
		if (value is Array a && (to.IsArray || typeof(System.Collections.IList).IsAssignableFrom(to)) && !to.IsInstanceOfType(value))
		{
			Type item = to.IsArray ? to.GetElementType() : to.GetGenericArguments()[0];
			var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
			foreach (object o in a) list.Add(Convert(o, item));
			if (!to.IsArray) return list;
			Array arr = Array.CreateInstance(item, list.Count);
			list.CopyTo(arr, 0);
			return arr;
		}
		return value;
	}

	/// <summary>Sets value fields from JSON (JsonUtility rules) on the root of that type.</summary>
	static void Values(string root, string json)
	{
		if (roots.TryGetValue(root, out Component c)) JsonUtility.FromJsonOverwrite(json.Replace('\'', '"'), c);
		else foreach (Component x in Registry.All<Component>().Where(x => x.GetType().Name == root && !Assets.IsAsset(x.gameObject)))
			JsonUtility.FromJsonOverwrite(json.Replace('\'', '"'), x);
	}

	/// <summary>n distinct opaque colours as JSON.</summary>
	static string Colors(int n) => string.Join(",", Enumerable.Range(0, n).Select(i => "{'r':" + (i + 1) / (float)n + ",'g':0.5,'b':" + (n - i) / (float)n + ",'a':1}"));
}
