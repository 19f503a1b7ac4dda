/*
 * Holds the bubble game's settings, scene references and per-play state, and drives one play from
 * setup to result. Start loads the stage and picks the stage type, then Initialize clears the
 * board and runs the setup steps in order. Update runs each frame: input only while no end state
 * or continue dialog is up, the shared checks, a cycle-mode or normal-stage branch, the display,
 * then GameEndCheck. GameEndCheck steps through the clear and game-over sequences, which end in
 * ClearResult, GameOverResult or, in cycle mode, CycleEnd, each recording the results.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR;

public partial class GameController : MonoBehaviour
{
	#region 共通（他クラスからも参照）
	/// <summary>
	/// Static, so it keeps its value across scene loads; Start overwrites it every play, using Fall
	/// whenever CycleMode is set.
	/// </summary>
	public static int StageType;
	/// <summary>
	/// Must be set before the scene's Start runs, since Start uses it to pick the stage type and to
	/// show the first-bubble parent, and Initialize and Update branch on it.
	/// </summary>
	public static bool CycleMode;
	/// <summary>
	/// Debug auto-clear results are written only when DebugMode and DebugAutoClearMode are both
	/// set, in both ClearResult and GameOverResult.
	/// </summary>
	public static bool DebugMode = false;
	public static bool DebugAutoClearMode;
	public static bool DebugAutoClearReduction;
	public static int DebugAutoClearLoopType;
	// ブーストリトライはシーンを読み直した次のプレイで使う
	static bool BoostRetryUseFlg;

	/// <summary>
	/// StageType stores these as integers, so Fall is 0 and Pazzle is 1.
	/// </summary>
	public enum StageName
	{
		Fall,	// 0.通常（天井から落ちてくる）
		Pazzle,	// 1.回転（天井固定）
	}

	enum GimmickType
	{
		None,
	}

	/// <summary>
	/// 周回の植物アイテム抽選（0～6、各GetRateの重み、合計getAllCount）
	/// </summary>
	public static int GetAllCountRandom
	{
		// Weighted draw: rand is uniform in 0 to getAllCount - 1 and each weight is subtracted in
		// turn until rand falls below one. With weights 3, 2, 0 and rand 4, 4 is not below 3 and
		// leaves 1, and 1 is below 2, so index 1 is returned; a zero weight cannot be picked by
		// the loop. If rand passes every weight, the last index, 6, is returned.
		get
		{
			// The index order matches itemGet as CycleEnd stores it: 0 almighty, 1 penetration, 2
			// colour change, 3 life, 4 ticket, 5 diamond, 6 diamond piece.
			int[] rates = { almightyGetRate, penetarationGetRate, colorChangeGetRate, lifeGetRate, ticketGetRate, diamondGetRate, diamondPieceGetRate };
			int rand = UnityEngine.Random.Range(0, getAllCount);
			for (int i = 0; i < rates.Length; i++)
			{
				if (rand < rates[i])
				{
					return i;
				}
				rand -= rates[i];
			}
			return rates.Length - 1;
		}
	}

	[NonSerialized] public GameObject yosokuBubble;
	[NonSerialized] public int clearDropNow, clearColorNow, clearRotateNow, clearGrowthNow;
	/// <summary>
	/// Set by CycleEnd only when the final score is strictly above the saved cycle best; public so
	/// other code can read it after the play ends.
	/// </summary>
	[NonSerialized] public bool CycleHighScore;
	#endregion

	#region 設定値
	const int ReflectMax = 10;
	const int CycleNotRayLayer = 11;
	const int cycleAddScore = 100;
	/// <summary>
	/// Serialized settings: the initializers are only defaults, and the values saved with the scene
	/// replace them when it loads.
	/// </summary>
	[SerializeField] float RangeX = 0.51f;
	[SerializeField] float RangeY = 0.45f;
	[SerializeField] float ShootChangeTime = 0.3f;
	[SerializeField] float StarGaugeMax;
	[SerializeField] int positionMax = 12;
	[SerializeField] float RotateUpLimit = 4.4f;
	[SerializeField] float RotateDownLimit = -4.4f;
	[SerializeField] float RotateRightLimit = 2.6f;
	[SerializeField] float eraseCoolTime = 0.05f;
	[SerializeField] float stage1FirstWaitTime = 1f;
	[SerializeField] float laserEmissionNum = 10f;
	[SerializeField] float laserShotLength = 3f;
	[SerializeField] float[] laserStartSize = new float[0];
	[SerializeField] float finishEffectPower = 1f;
	[SerializeField] float finishBubbleDropTime = 1.5f;
	[SerializeField] float clearScoreStartTime = 1f;
	[SerializeField] int almightyReleaseLevel = 8;
	[SerializeField] int penetarationReleaseLevel = 12;
	[SerializeField] int colorChangeReleaseLevel = 15;
	[SerializeField] float stageChackUpTime = 0.5f;
	[SerializeField] float stageChackUpPow = 5f;
	[SerializeField] float downSpd = 2f;
	// 周回
	[SerializeField] float cyclemoMoveSpeed = 1f;
	[SerializeField] float cycleAddTimeMax = 10f;
	[SerializeField] float cycleAddTimeMin = 4f;
	[SerializeField] float cycleAddTimeTime = 30f;
	[SerializeField] float cycleAddSplitCount = 3f;
	[SerializeField] float cycleAddBubbleShafulTime = 0.5f;
	[SerializeField] float cycleAddBubbleShafulSpeed = 1f;
	[SerializeField] float cycleAddBubbleShafulWight = 0.05f;
	[SerializeField] float cycleFirstBubbleCreatSpeedTime = 0.1f;
	[SerializeField] float cycleFirstBubbleCreatWaitTime = 1f;
	[SerializeField] int cycleContinueSubLine = 4;
	/// <summary>
	/// Initialize copies these three into addLineBreakScore, addAroundBreakScore and
	/// addColorChangeScore at the start of every cycle-mode play.
	/// </summary>
	[SerializeField] int lineBreakScore = 5000;
	[SerializeField] int aroundBreakScore = 3000;
	[SerializeField] int colorChangeScore = 2000;
	[SerializeField] int[] aroundBreakTypeRate = { 1, 2, 3 };
	[SerializeField] int cycleAllDeleteScore = 1000;
	[SerializeField] int pinchLineNum = 2;
	// デバッグオート評価点
	[SerializeField] int sameScore = 1, clearColorScore = 1, adhensionScore = 1, eraseScore = 1, clearGrowthScore = 1, breakSideAllScore = 1, breakRoundScore = 1, hitPointScore = 1;
	[SerializeField] float debugAutoClearRotateAngleCustom = 30f;
	[SerializeField] float debugAutoClearRotateSpeedCustom = 60f;
	#endregion

	#region シーン参照
	[SerializeField] Camera cam;
	[SerializeField] ShakeCamera shakeCamera;
	[SerializeField] Bubble bubble;
	[SerializeField] ShootBubble shootBubble;
	[SerializeField] EraseBubble eraseOriginal;
	[SerializeField] Bubble bubbleDebugAutoClearDummy;
	[SerializeField] GameObject moveParent, noneMoveObjectParent, topBubble, underLine, sideDummy, dummyShootBubble;
	[SerializeField] LaserManager laserManager;
	[SerializeField] GameObject laserParent, laserLine, yosokuObj;
	[SerializeField] SpriteRenderer shootLineSpriteRenderer;
	[SerializeField] SpriteRenderer shootBubbleSubSpriteRenderer, shootBubbleSub2SpriteRenderer;
	[SerializeField] SpriteRenderer shootChangeDummy1_2, shootChangeDummy2_1, shootChangeDummy3_2;
	[SerializeField] SpriteRenderer eraseSpriteRenderer, clearGrowthSpriteRenderer;
	[SerializeField] Animator cat1MotionAnimator, cat2MotionAnimator;
	[SerializeField] Animator itemPenetrationBtAnim, itemAlmightyNumBtAnim, itemColorChangeBtAnim;
	[SerializeField] Sprite itemPenetrationSprite, itemAlmightySprite;
	[SerializeField] Sprite clearRotateSprite, clearDropSprite, clearColorSprite, clearGrowthSprite;
	/// <summary>
	/// Each list is created with a fixed number of null entries, so it already has that length
	/// before the scene assigns its elements.
	/// </summary>
	[SerializeField] List<Sprite> bubbleSpriteList = new List<Sprite>(new Sprite[25]);
	[SerializeField] List<Sprite> bubbleSpriteHitBreakList = new List<Sprite>(new Sprite[3]);
	[SerializeField] List<Sprite> bubbleSpriteAllList = new List<Sprite>(new Sprite[3]);
	[SerializeField] List<Sprite> bubbleSpriteColorHp1List = new List<Sprite>(new Sprite[6]);
	[SerializeField] List<Sprite> bubbleSpriteColorHp2List = new List<Sprite>(new Sprite[6]);
	[SerializeField] List<Sprite> bubbleSpriteClearDropList = new List<Sprite>(new Sprite[3]);
	[SerializeField] List<Sprite> bubbleSpriteClearColorList = new List<Sprite>(new Sprite[6]);
	[SerializeField] List<Sprite> bubbleSpriteClearGrowthList = new List<Sprite>(new Sprite[6]);
	// エフェクト
	[SerializeField] List<GameObject> eraseEffectList = new List<GameObject>(new GameObject[16]);
	[SerializeField] List<GameObject> eraseEffectEnduranceColorList = new List<GameObject>(new GameObject[6]);
	[SerializeField] List<GameObject> eraseEffectEnduranceColorHp2List = new List<GameObject>(new GameObject[6]);
	[SerializeField] List<GameObject> eraseEffectClearColorList = new List<GameObject>(new GameObject[6]);
	[SerializeField] List<GameObject> normalEffectList = new List<GameObject>(new GameObject[11]);
	[SerializeField] List<GameObject> logoEffectList = new List<GameObject>(new GameObject[9]);
	[SerializeField] List<GameObject> shootBubbleEffectList = new List<GameObject>(new GameObject[6]);
	[SerializeField] List<GameObject> clearDropGameObjectList = new List<GameObject>(new GameObject[3]);
	[SerializeField] List<GameObject> clearDropEraseList = new List<GameObject>(new GameObject[3]);
	[SerializeField] List<GameObject> clearDropEffectList = new List<GameObject>(new GameObject[3]);
	[SerializeField] List<GameObject> particleDialogList = new List<GameObject>();
	[SerializeField] List<GameObject> particleObjectList = new List<GameObject>();
	[SerializeField] List<Collider> buttonColliderList = new List<Collider>();
	[SerializeField] GameObject dropEffect, invisibleEffect, rotateNormalEffect, rotateClearEffect, pointObject100, pointObject500;
	[SerializeField] GameObject adhesionMarkNormal, growthObject, growthEraseObject, clearGrowthEraseEffect, clearGrayObject, clearBreakRoundObject;
	[SerializeField] GameObject itemEffectRipple, itemColorChangeEffect, itemBombHitEffect, infectionApperEffect, needleHitGimmickEffect, needleHitBubbleEffect;
	[SerializeField] GameObject itemEffectNormal, itemEffectPenetration, itemEffectAlmighty, finishWallEffect, rotateThunder, comboObject;
	[SerializeField] SpecialEffectConnecter infectionApperSpecialEffectConnecter, hitBreakDamageEffect;
	[SerializeField] ChangeColorMyselfEffect changeColorMyselfEffectNormal, changeColorMyselfEffectChange;
	[SerializeField] FinishBubble finishBubble, finishEffect;
	[SerializeField] StarGetAnimation starGetAnim;
	[SerializeField] GameObject guideEffect, guideObject1, guideObject2;
	// UI
	[SerializeField] Text scoreText, movesText, finishMovesText, comboText, clearNumText, clearScoreText, plusBallPriceText;
	[SerializeField] Text itemPenetrationNumText, itemColorChangeNumText, itemAlmightyNumText;
	[SerializeField] Text itemPenetrationPriceText, itemColorChangePriceText, itemAlmightyPriceText;
	[SerializeField] Text itemPenetrationPriceBuyDialogText, itemColorChangePriceBuyDialogText, itemAlmightyPriceBuyDialogText;
	[SerializeField] Text itemPenetrationLockStageText, itemColorChangeLockStageText, itemAlmightyLockStageText;
	[SerializeField] Image clearImage, starGaugeImage, starGauge2Image, starGauge3Image, itemColorChangeImage1, itemColorChangeImage2;
	[SerializeField] GameObject starGaugeStar1Get, starGaugeStar2Get, starGaugeStar3Get, starGaugeStar2, starGaugeMaxEffect;
	[SerializeField] GameObject itemColorChangeText1, itemColorChangeText2, itemColorChangeSelectBack, itemIconColorChange, itemIconColorYesButtonGuard;
	[SerializeField] GameObject otherColorChange1, otherColorChange2, thisColorChange, releaseAlParent, releasePeParent, releaseCCParent;
	[SerializeField] GameObject plusBallIcon, guardObject, UIButtonCover, tutorialTradeObject, almightyLockObject, headerObject, upButton, upChackButtonGarde;
	[SerializeField] GameObject stage1FirstHole;
	[SerializeField] BoxCollider stage1FirstCollider;
	[SerializeField] List<GameObject> tutorialFirstList = new List<GameObject>(new GameObject[24]);
	[SerializeField] List<GameObject> tutorialSecondList = new List<GameObject>(new GameObject[7]);
	[SerializeField] GameObject adInterstitialNormal, adInterstitialCycle;
	[SerializeField] GameObject illustHeartAnimUse, illustHeartAnimUseBoost, illustHeartAnimUsePause;
	[SerializeField] GameObject illustTicketAnimUse, illustTicketAnimUseBoost, illustTicketAnimUsePause;
	// ダイアログ
	[SerializeField] GameObject startDialog, tutorialDialog, clearDialog, continueDialog, pauseDialog, pauseCycleDialog;
	[SerializeField] GameObject betweenClearDialog, betweenContinueDialog, betweenGameOverlearDialog;
	[SerializeField] GameObject plusBallDialog, shopDialog, noLifeDialog, noTicketDialog;
	[SerializeField] GameObject itemPenetrationDialog, itemAlmightyDialog, itemColorChangeDialog;
	[SerializeField] GameObject stage1FirstDialog, stage1First2Dialog, rateDialog, cycleFirstDialog;
	[SerializeField] SecondRateDialog secondRateDialog;
	[SerializeField] DialogOpenClose firstAlmightyDialog;
	[SerializeField] FirstAlmighty firstAlmighty;
	[SerializeField] BoostRetry boostRetryClear, boostRetryGameOver;
	// 周回
	[SerializeField] CycleScore cycleScore;
	[SerializeField] PotManager[] pots = new PotManager[5];
	[SerializeField] Bubble[] cycleFirstBubbleOriginals = new Bubble[1];
	[SerializeField] GameObject cycleFirstBubbleParent, allDeleteImage, pinchObj;
	[SerializeField] Animator pinchEffect;
	[SerializeField] CycleEndManager cycleEndManager;
	[SerializeField] RollText cycleEndScoreText;
	[SerializeField] CycleResultItem cycleResultItem;
	// デバッグ
	[SerializeField] InputField debugInputField, debugAutoClearIF;
	[SerializeField] Dropdown debugAutoClearDD, debugAutoClearDD2;
	[SerializeField] GameObject debugAutoCamera, debugAutoCanvas;
	#endregion

	#region 盤面
	/// <summary>
	/// Cleared by Initialize before MapGenerate runs, so calling Initialize again builds onto an
	/// empty board instead of the old one.
	/// </summary>
	List<List<Bubble>> bubbleList = new List<List<Bubble>>();
	List<string> mapData = new List<string>();
	int mapSizeX, mapSizeY;
	int positionCount, moveActivePosition;
	float positionMove;
	int generateX, generateY, xKeep, yKeep;
	int rotateBubbleX, rotateBubbleY;
	Bubble rotateParentBubble, rotateHitParentBubble, growthKeep;
	Vector3 rotateVecKeep;
	int clearDropIndex, clearGrowthIndex;
	List<List<Bubble>> clearDropBubbleSubList = new List<List<Bubble>>();
	List<List<Bubble>> clearGrowthBubbleSubList = new List<List<Bubble>>();
	List<Bubble> clearGrowthBubbleList = new List<Bubble>();
	List<Bubble> clearGrowthNextBubbleList = new List<Bubble>();
	List<Bubble> dropBubbleList = new List<Bubble>();
	List<EraseBubble> eraseBubbleList = new List<EraseBubble>();
	List<GameObject> eraseReliefObjectList = new List<GameObject>();
	int eraseReliefObjectCount, eraseReliefTextCount;
	float eraseCoolTimer;
	List<GameObject> turnGimmickEffectOriginalList = new List<GameObject>();
	List<GameObject> turnGimmickEffectEffectList = new List<GameObject>();
	float turnGimmickTimer;
	List<GameObject> grayObjectList = new List<GameObject>();
	List<GameObject> itemEffectRippleList = new List<GameObject>();
	List<GameObject> guideList = new List<GameObject>();
	float guideTimer;
	bool guidedFlg;
	#endregion

	#region 射撃
	ShootBubble shootBubbleTemp, shootBubbleTempNext;
	int shootColor, shootColorSub = -1, shootColorSub2 = -1, lastCreateType, itemOriginalShootType;
	List<int> typeIntList = new List<int>();
	List<int> bubbleRuleList = new List<int> { 5, 5, 5, 5, 5, 5 };
	List<int> chainIntList = new List<int> { 0, 0, 0, 0, 0, 0 };
	int moves;
	bool tapFlg, shootFlg, shootCheck, shootChangeFlg, threeChange, shootChangeThreeKeepFlg, itemThreeShootFlg;
	float shootChangeTimer;
	Vector3 mousePos, downPos;
	bool reflectFlg;
	float reflectTimer;
	int reflectCount, reflect;
	bool refFlg, refFlgInput, refFlgRot, seBeamPlayed, itemReflectionFlg;
	Vector3 refOldPoint, refPos;
	int nowLaserLineCount, overLineCount;
	List<GameObject> refLaserList = new List<GameObject>();
	List<SpriteRenderer> shootLineSpriteRendererList = new List<SpriteRenderer>();
	List<SpriteRenderer> shootLineDummyList = new List<SpriteRenderer>();
	List<SpriteRenderer> shootLineDummy1List = new List<SpriteRenderer>();
	List<SpriteRenderer> shootLineDummy2List = new List<SpriteRenderer>();
	List<SpriteRenderer> shootLineDummy3List = new List<SpriteRenderer>();
	List<SpriteRenderer> shootLineDummy4List = new List<SpriteRenderer>();
	List<SpriteRenderer> shootLineDummy5List = new List<SpriteRenderer>();
	Vector2Int yosokuPos = Vector2Int.minusone, yosokuBubblePos = Vector2Int.minusone;
	Vector3 yosokuVec;
	bool greenSkill, needleHitFlg, hitBreakDropFlg, addRunning;
	bool plusOrContinueBallUsing, itemIncentiveFlg, itemIncentiveSendFlg, boostColorChange;
	int itemColorChangeX, itemColorChangeY;
	Cat1Motion nowCat1Motion;
	Cat2Motion nowCat2Motion;
	int cat1MotionNumber, cat2MotionNumber;
	#endregion

	#region スコア・クリア
	/// <summary>
	/// The score that ClearResult checks against StageData.Star2 and Star3 and that every result
	/// path records.
	/// </summary>
	int score, scoreAdd, clearScoreNow;
	float clearScoreTimer;
	bool resultSeCalled;
	int sameCount, sameEraseCount, sameDropCount, sameEraseScore, sameDropScore, nonGimmickCt;
	int comboCount;
	int clearDropMax, clearDropCount, clearColorMax, clearColorCount, clearRotateMax, clearRotateCount, clearGrowthMax, clearGrowthCount;
	int achieveClearColorCount, achieveClearRotateCount, achieveDestroyCount;
	float starGauge, starGaugeNow;
	bool star2Got, star3Got, starGetAlphaEffect2, starGetAlphaEffect3;
	/// <summary>
	/// ClearFlg, GameOverFlg and EndFlg each block input in Update; GameEndCheck tests ClearFlg,
	/// then EndFlg, then gameOverDialogShown, so the first one set decides the frame.
	/// </summary>
	bool ClearFlg, GameOverFlg, EndFlg, EndlessFlg, plusBallFlg, gameOverDialogShown, resultClear;
	/// <summary>
	/// 0 for a clear and 1 for a game over or a cycle end, as the result methods set it before
	/// passing it on.
	/// </summary>
	int endType;
	float endStartTimer;
	/// <summary>
	/// ClearCheck keeps running the finish-effect steps while restFinishMoves is above 0, and
	/// ClearResult runs only once it is 0 or less.
	/// </summary>
	int generateFinishMoves, restFinishMoves, finishFrameCount;
	List<FinishBubble> finishBubbleList = new List<FinishBubble>();
	bool catClearPlayed, finishBubbleDropSeted, finishBubbleDropChacked;
	float finishBubbleDropTimer;
	float playTime;
	// 送信用
	int sendShootCount, sendComboCount, sendPenetrate, sendAlmighty, sendColorChange, sendRetry, sendBoostRetry;
	int continueCount, plusBallCount;
	#endregion

	#region 進行
	float moStartTime, moMoveTime, moMoveSpeed;
	Vector3 moNextPosition;
	bool moveUpFlg, firstFlg, tutorialFirstFlg, DebugTutorialFlg;
	bool stageChackFlg;
	float stageChackUpTimer;
	bool SceneChangeFlg, retryFlg, boostCheck, gameStartFlg;
	float gameStartTimer;
	bool boostGameOver, FirstAlmightyUseFlg;
	// 周回
	int cycleAddLine, cycleContinueLine;
	bool cycleAddStart, cycleAddFlag, isShaful, skipShaful;
	float cycleAddTime, cycleAddTimer, cycleAddTimeTimer, cycleAddBubbleShafulTimer, shafulCount, cyclePlayTime;
	Vector3 cycleAddBubbleParentPosition;
	int addLineBreakScore, addAroundBreakScore, addColorChangeScore, reflectInfiniteLineBreakInt;
	/// <summary>
	/// Cycle winnings by the index order of GetAllCountRandom; CycleEnd adds each slot to the
	/// matching saved stock and shows one result row per positive slot.
	/// </summary>
	int[] itemGet = new int[7];
	// デバッグ
	bool debugSlowFlg, debugAutoClearLaserOn, debugAutoClearMovingFlg, debugAutoClearHitEndFlg;
	bool debugAutoClearIsWaitingShootFlg, debugAutoClearThinkingFlg;
	List<DebugAutoClearData> debugAutoClearDataList = new List<DebugAutoClearData>();
	int yosokuCount;
	#endregion

	#region 開始
	void Start()
	{
		// ステージ情報（周回は通常幅の盤面）。鉢と植物は周回のみ
		StageData.StageSet(StageNumber);
		// StageSet must run first so StageData.StageType belongs to this stage; cycle mode ignores
		// it and always uses Fall.
		StageType = CycleMode ? (int)StageName.Fall : StageData.StageType;
		cycleFirstBubbleParent.SetActive(CycleMode);
		Initialize();
	}

	/// <summary>
	/// 盤面・射撃・ゲージを作り、開始状態にする
	/// </summary>
	public void Initialize()
	{
		// Resets the board lists, the rotate parent and the four clear targets so the setup steps
		// below start from nothing.
		bubbleList.Clear();
		clearDropBubbleSubList.Clear();
		clearGrowthBubbleSubList.Clear();
		clearGrowthBubbleList.Clear();
		clearDropMax = clearColorMax = clearRotateMax = clearGrowthMax = 0;
		rotateParentBubble = null;

		if (CycleMode)
		{
			// 周回は手数で終わらない（ゲームオーバーはラインのみ）
			StageData.DeathMoves = 0;
			moves = 9999;
			cycleAddTime = cycleAddTimeMax;
			addLineBreakScore = lineBreakScore;
			addAroundBreakScore = aroundBreakScore;
			addColorChangeScore = colorChangeScore;
		}
		else
		{
			// Normal play starts with the stage's full move allowance as StageSet in Start loaded
			// it.
			moves = StageData.DeathMoves;
		}

		AdInit();
		DebugInitialize();
		MapGenerate();
		// Derived from moveActivePosition as it stands after MapGenerate: 5 units per 30
		// positions, so 12 positions give 5 × 12 / 30 = 2.
		moMoveSpeed = 5f * moveActivePosition / 30f;
		MoveStart();
		CreateShoot(true);
		// Takes what CreateShoot(true) left in shootBubbleTempNext as the current shot, so it is
		// set before ShootLineGenerate draws the aim line.
		shootBubbleTemp = shootBubbleTempNext;
		ShootLineGenerate();
		StarGaugeSetFirst();
		FirstReliefGenerate();
		GuideReset();
		ItemButtonReflesh();
		// The lock shows only in normal play on stages below almightyReleaseLevel; with the
		// default 8, stage 7 shows it and stage 8 does not.
		almightyLockObject.SetActive(!CycleMode && StageNumber < almightyReleaseLevel);
		BoostRetryInitialize();
		CycleGameFirstServiceChack();
		DebugAutoClearSet();
	}

	/// <summary>
	/// 盤面のスクロールが終わったら開始ダイアログ（閉じるとTutorialSetFirst）
	/// </summary>
	void StartDialogSet()
	{
		startDialog.SetActive(true);
	}
	#endregion

	#region フレーム
	void Update()
	{
		// リトライ：演出のあとステージを読み直す
		if (gameStartFlg)
		{
			gameStartTimer -= Time.deltaTime;
			if (gameStartTimer <= 0)
			{
				gameStartFlg = false;
				SceneChange.FadeInOut(SceneName.Game.ToString());
			}
		}

		// False during a clear, game over, end or while the continue dialog is open; it gates only
		// TapCheck and GuideCheck, and the other checks still run every frame.
		bool playing = !ClearFlg && !GameOverFlg && !EndFlg && !continueDialog.activeSelf;
		if (playing)
		{
			TapCheck();
		}
		ShootLineCheck();
		FrameCheck();
		if (shootFlg)
		{
			RayCastDummy();
			RayCastCheck();
		}
		RotateCheck();
		ShootChangeCheck();
		EraseEffectCheck();
		DropEffectCheck();
		TurnEndGimmickCheck();
		ParticleDialogCheck();
		ButtonReliefColliderCheck();
		MoveObjectCheck();
		ItemEffectCheck();
		ShootBubbleEffect();
		Cat1AnimatorCheck();
		Cat2AnimatorCheck();
		if (playing)
		{
			GuideCheck();
		}

		if (CycleMode)
		{
			// The row adding, line-over and all-clear checks and cyclePlayTime stop once the play
			// has ended, the game-over dialog has shown or the continue dialog is open, while the
			// header still refreshes.
			if (!EndFlg && !gameOverDialogShown && !continueDialog.activeSelf)
			{
				CycleAddBubble();
				LineOverChack();
				CycleBubbleAllDeleteChack();
				CycleBubbleAddChack();
				cyclePlayTime += Time.deltaTime;
			}
			PrintCycleHeader();
		}
		else
		{
			TargetCount();
			StarGaugeCheck();
			UpBuutonActiveChack();
		}
		ScoreCount();
		// Written every frame, so a change to moves anywhere shows on the next frame.
		movesText.text = moves.ToString();
		ClearScoreCount();
		EscapeCheck();
		// playTime stops growing once EndFlg is set and is recorded by the result methods
		// truncated to whole seconds.
		if (!EndFlg)
		{
			playTime += Time.deltaTime;
		}
		// Runs after all other checks, so an end flag set by any of them this frame is acted on in
		// the same frame.
		GameEndCheck();
		DebugAutoClearCheck();
	}
	#endregion

	#region 終了
	/// <summary>
	/// クリア：待ち→残りバブル落下→残り手数ボーナス→結果
	/// ゲームオーバー：待ち→コンティニュー→（やめる）ゲームオーバー結果
	/// </summary>
	void GameEndCheck()
	{
		// After a clear each frame goes to ClearCheck until ClearResult sets resultClear, then
		// does nothing; returning here keeps the game-over branches from running after a clear.
		if (ClearFlg)
		{
			if (!resultClear)
			{
				ClearCheck();
			}
			return;
		}
		if (EndFlg)
		{
			return;
		}
		// Reached only while EndFlg is unset: CycleEnd sets both flags, so this branch is skipped
		// after it, and GameOverResult sets EndFlg, so it runs once.
		if (gameOverDialogShown)
		{
			endStartTimer -= Time.deltaTime;
			if (endStartTimer <= 0)
			{
				GameOverResult();
			}
			return;
		}
		// コンティニュー選択中はゲームオーバー状態を持ち越さない
		if (continueDialog.activeSelf)
		{
			GameOverFlg = false;
			return;
		}
		// A game over first waits for shootFlg to clear, then counts endStartTimer down and opens
		// the continue dialog; clearing GameOverFlg hands later frames to the continue-dialog
		// branch. Each wait uses whatever endStartTimer holds when its flag is set, and a value of
		// 0 or less means no wait.
		if (GameOverFlg && !shootFlg)
		{
			endStartTimer -= Time.deltaTime;
			if (endStartTimer <= 0)
			{
				continueDialog.SetActive(true);
				GameOverFlg = false;
			}
		}
	}

	void ClearCheck()
	{
		// Each step returns after acting, so the clear sequence moves on by at most one step per
		// frame: wait, drop, finish bonus, then result.
		if (endStartTimer > 0)
		{
			endStartTimer -= Time.deltaTime;
			return;
		}
		// 残ったバブルを落とす
		if (!finishBubbleDropChacked)
		{
			// Setting EndFlg stops playTime from here on; this block repeats every frame until
			// finishBubbleDropChacked turns true, which this method does not set itself.
			EndFlg = true;
			FinishBubbleDropChack();
			if (finishBubbleDropTimer > 0)
			{
				FinishBubbleDrop();
			}
			return;
		}
		// 残り手数をフィニッシュバブルにする
		if (restFinishMoves > 0)
		{
			FinishEffectGenerate();
			FinishEffectCheck();
			return;
		}
		ClearResult();
	}

	void ClearResult()
	{
		resultClear = true;
		endType = 0;
		// Star count from score: with Star2 at 1000 and Star3 at 2000, 1500 gives 2 and 2000 gives
		// 3, and any lower score still gets 1 because this runs only after a clear.
		int star = 1;
		if (score >= StageData.Star2)
		{
			star = 2;
		}
		if (score >= StageData.Star3)
		{
			star = 3;
		}
		// 記録は良い方を残す
		if (SaveData.StarLoad(StageNumber) < star)
		{
			SaveData.StarRecord(StageNumber, star);
		}
		if (SaveData.NormalBestScoreLoad(StageNumber) < score)
		{
			SaveData.NormalBestScoreRecord(StageNumber, score);
		}
		if (SaveData.BestStageNum < StageNumber)
		{
			SaveData.BestStageNum = StageNumber;
		}
		// For each group i, the stage counts when it lies above total and at most total plus that
		// group's size; it is stored as StageNumber - total, so total 30 and size 40 turn stage 45
		// into 15, written only if above the saved value.
		StageSelectData ssd = new StageSelectData();
		for (int i = 0; i < ssd.OrderIdMaxArrey.Length; i++)
		{
			int total = ssd.TotleOrderIdMax(i);
			if (StageNumber > total && StageNumber <= total + ssd.OrderIdMaxArrey[i] && SaveData.NowStageLoad(i) < StageNumber - total)
			{
				SaveData.NowStageRecord(i, StageNumber - total);
			}
		}
		// Writes the records to disk before the dialog, rate check and history calls run.
		PlayerPrefs.Save();

		clearScoreNow = 0;
		clearScoreTimer = clearScoreStartTime;
		resultSeCalled = false;
		clearDialog.SetActive(true);
		StartCoroutine(StarGetSoundRoutine());
		RateCheck(endType);
		BoostRetryResultJudge(false, star < 3);
		// A clear passes endType 0 and the earned stars; GameOverResult passes 1 and 0 stars with
		// the same statistics.
		GameHistory.InsertGameNormal(StageNumber, endType, score, star, sendShootCount, StageData.DeathMoves, (int)playTime, continueCount, plusBallCount, sendAlmighty, sendPenetrate, sendColorChange, sendComboCount, string.Empty);
		if (DebugMode && DebugAutoClearMode)
		{
			DebugAutoClearResult();
		}
	}

	void GameOverResult()
	{
		// Unlike ClearResult, this writes no SaveData records itself; only the boost-retry judge
		// and the history get the game over.
		EndFlg = true;
		endType = 1;
		BoostRetryResultJudge(true, false);
		GameHistory.InsertGameNormal(StageNumber, endType, score, 0, sendShootCount, StageData.DeathMoves, (int)playTime, continueCount, plusBallCount, sendAlmighty, sendPenetrate, sendColorChange, sendComboCount, string.Empty);
		if (DebugMode && DebugAutoClearMode)
		{
			DebugAutoClearResult();
		}
	}

	/// <summary>
	/// 周回終了：獲得アイテムを受け取り、週間ベストを更新して結果画面へ
	/// </summary>
	void CycleEnd()
	{
		// Setting EndFlg and gameOverDialogShown together makes GameEndCheck return at its EndFlg
		// test and stops the cycle-mode checks in Update.
		EndFlg = true;
		gameOverDialogShown = true;
		endType = 1;
		SaveData.ItemAlmightyHave += itemGet[0];
		SaveData.ItemPenetrationHave += itemGet[1];
		SaveData.ItemColorChangeHave += itemGet[2];
		SaveData.Life += itemGet[3];
		SaveData.Ticket += itemGet[4];
		SaveData.Diamond += itemGet[5];
		SaveData.DiamondPiace += itemGet[6];
		// Raised before the history insert, so the record carries the new play count.
		SaveData.CyclePlayCount++;
		// A tie is not a new best since the comparison is strict; the time stamp is the device's
		// local time, formatted by the current culture.
		CycleHighScore = score > SaveData.CycleBestScore;
		if (CycleHighScore)
		{
			SaveData.CycleBestScore = score;
			SaveData.CycleBestScoreTime = DateTime.Now.ToString();
		}
		PlayerPrefs.Save();
		CycleHistory.InsertGameCycle(score, SaveData.CyclePlayCount, continueCount, itemGet[0], itemGet[1], itemGet[2], itemGet[3], itemGet[4], itemGet[5], itemGet[6]);

		// RollTextは有効になった時のテキストを目標値にする
		cycleEndScoreText.text.text = score.ToString();
		// count numbers only the kinds with a positive amount and goes to SetInfo as a running
		// index, so winnings of 0, 2, 0, 1 give two rows with count 0 and 1.
		int count = 0;
		for (int i = 0; i < itemGet.Length; i++)
		{
			if (itemGet[i] <= 0)
			{
				continue;
			}
			CycleResultItem item = Instantiate(cycleResultItem);
			item.transform.SetParent(cycleResultItem.transform.parent);
			// SetParent by default keeps the world transform and may change the local scale, so
			// the template's localScale is copied back afterwards.
			item.transform.localScale = cycleResultItem.transform.localScale;
			item.SetInfo(i, itemGet[i], count);
			item.gameObject.SetActive(true);
			count++;
		}
		// Activated only after the score text and item rows are filled, so they are already in
		// place when it becomes active.
		cycleEndManager.gameObject.SetActive(true);
	}
	#endregion
}
