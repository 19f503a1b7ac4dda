/*
 * Stores player progress, currencies, tutorial flags, rating-dialog flags and settings in Unity
 * PlayerPrefs through static get/set accessors, each bound to a string key constant. Per-stage,
 * per-world or per-id values append the integer to the key, so StarRecord(3, 2) writes 2 under
 * "StarSave3". Getters return a fallback when the key was never written, so callers cannot tell
 * "never set" from a stored value equal to that fallback. No setter calls PlayerPrefs.Save, so
 * written values reach disk when Unity flushes preferences, for example on a normal quit.
 * ServerSave keeps a few server-supplied button settings in PlayerPrefs and the rating-dialog
 * settings only in static memory.
 */
#pragma warning disable 0414
using UnityEngine;

public class SaveData
{
    public const string MarketURL = "market://details?id=com.obveza.bubblecatworld";

    //
    //	保存データ
    //

    // ステージごとごとの獲得スター数
    private const string StarSave = "StarSave";
    /// <summary>
    /// The key is built by string concatenation, so stage 12 maps to "StarSave12" and a negative
    /// stage to "StarSave-1". Renaming any key constant in this class makes every value already
    /// saved under the old name unreachable.
    /// </summary>
    public static void StarRecord(int stageNum , int value)
    {
        PlayerPrefs.SetInt(StarSave + stageNum, value);
    }
    /// <summary>
    /// Returns 0 for a stage that was never recorded, the same value as a recorded zero.
    /// </summary>
    public static int StarLoad(int stageNum)
    {
        return PlayerPrefs.GetInt(StarSave + stageNum, 0);
    }

    // わーるどをクリアした数
    private const string BestStageNumSave = "BestStageNumSave";
    /// <summary>
    /// A single global counter, not indexed; it reads 0 on a fresh install.
    /// </summary>
    public static int BestStageNum
    {
        get { return PlayerPrefs.GetInt(BestStageNumSave, 0); }
        set { PlayerPrefs.SetInt(BestStageNumSave, value); }
    }

    // 進んでいる今のステージ数
    private const string NowStageSave = "NowStageSave";
    /// <summary>
    /// Indexed by world rather than by stage, so each world keeps its own current-stage entry.
    /// </summary>
    public static void NowStageRecord(int worldNum, int value)
    {
        PlayerPrefs.SetInt(NowStageSave + worldNum, value);
    }
    public static int NowStageLoad(int worldNum)
    {
        return PlayerPrefs.GetInt(NowStageSave + worldNum, 0);
    }

    // ステージごとのハイスコア
    private const string NormalBestScoreSave = "NormalBestScoreSave";
    /// <summary>
    /// Overwrites unconditionally; keeping a true best requires the caller to compare against
    /// NormalBestScoreLoad first, e.g. a stored 900 and a new 700 should not be written.
    /// </summary>
    public static void NormalBestScoreRecord(int stageNum, int value)
    {
        PlayerPrefs.SetInt(NormalBestScoreSave + stageNum, value);
    }
    public static int NormalBestScoreLoad(int stageNum)
    {
        return PlayerPrefs.GetInt(NormalBestScoreSave + stageNum, 0);
    }

    // ステージごとのデコ初クリア
    private const string DecoFirstSave = "DecoFirstSave";
    /// <summary>
    /// Stored as an int with default 0, so a caller-chosen nonzero value is the only way to mark a
    /// stage.
    /// </summary>
    public static void DecoFirstRecord(int stageNum, int value)
    {
        PlayerPrefs.SetInt(DecoFirstSave + stageNum, value);
    }
    public static int DecoFirstLoad(int stageNum)
    {
        return PlayerPrefs.GetInt(DecoFirstSave + stageNum, 0);
    }

    // 各ワールドの実績Clear
    private const string ClearAchieveSave = "ClearAchieveSave";
    /// <summary>
    /// One entry per world; ClearAchieve and AllClearAchieve use separate keys and are not tied to
    /// each other by this class.
    /// </summary>
    public static void ClearAchieveRecord(int worldNum, int value)
    {
        PlayerPrefs.SetInt(ClearAchieveSave + worldNum, value);
    }
    public static int ClearAchieveLoad(int worldNum)
    {
        return PlayerPrefs.GetInt(ClearAchieveSave + worldNum, 0);
    }

    // 各ワールドの実績AllClear
    private const string AllClearAchieveSave = "AllClearAchieveSave";
    public static void AllClearAchieveRecord(int worldNum, int value)
    {
        PlayerPrefs.SetInt(AllClearAchieveSave + worldNum, value);
    }
    public static int AllClearAchieveLoad(int worldNum)
    {
        return PlayerPrefs.GetInt(AllClearAchieveSave + worldNum, 0);
    }

    // CycleStageのプレイ回数
    private const string CyclePlayCountSave = "CyclePlayCountSave";
    /// <summary>
    /// An increment is a read followed by a write: CyclePlayCount++ on a fresh install reads the
    /// default 0 and writes 1.
    /// </summary>
    public static int CyclePlayCount
    {
        get { return PlayerPrefs.GetInt(CyclePlayCountSave, 0); }
        set { PlayerPrefs.SetInt(CyclePlayCountSave, value); }
    }

    // CycleStageのハイスコア
    private const string CycleBestScoreSave = "CycleBestScoreSave";
    /// <summary>
    /// Like NormalBestScoreRecord, the setter stores whatever it is given, with no comparison
    /// against the old score.
    /// </summary>
    public static int CycleBestScore
    {
        get { return PlayerPrefs.GetInt(CycleBestScoreSave, 0); }
        set { PlayerPrefs.SetInt(CycleBestScoreSave, value); }
    }

    // CycleStageのハイスコア時間
    private const string CycleBestScoreTimeSave = "CycleBestScoreTimeSave";
    /// <summary>
    /// GetString without a fallback returns an empty string when the key is absent, so code that
    /// parses this time must handle "".
    /// </summary>
    public static string CycleBestScoreTime
    {
        get { return PlayerPrefs.GetString(CycleBestScoreTimeSave); }
        set { PlayerPrefs.SetString(CycleBestScoreTimeSave, value); }
    }

    // バブル回復の残り個数
    private const string PotBubbleCountSave = "PotBubbleCountSave";
    /// <summary>
    /// Indexed by an arbitrary slot number; an unwritten slot reads 0.
    /// </summary>
    public static void PotBubbleCountRecord(int num, int value)
    {
        PlayerPrefs.SetInt(PotBubbleCountSave + num, value);
    }
    public static int PotBubbleCountLoad(int num)
    {
        return PlayerPrefs.GetInt(PotBubbleCountSave + num, 0);
    }

    // 育成の現在のレベル
    private const string PlantLevelSave = "PlantLevelSave";
    public static void PlantLevelRecord(int num, int value)
    {
        PlayerPrefs.SetInt(PlantLevelSave + num, value);
    }
    public static int PlantLevelLoad(int num)
    {
        return PlayerPrefs.GetInt(PlantLevelSave + num, 0);
    }

    // 育成の現在のアイテム
    private const string PlantItemSave = "PlantItemSave";
    public static void PlantItemRecord(int num, int value)
    {
        PlayerPrefs.SetInt(PlantItemSave + num, value);
    }
    /// <summary>
    /// Falls back to -1 rather than 0, so an unwritten slot is distinguishable from a stored item
    /// value 0.
    /// </summary>
    public static int PlantItemLoad(int num)
    {
        return PlayerPrefs.GetInt(PlantItemSave + num, -1);
    }

    // 育成のアイテム取得時刻
    private const string PlantTimeSave = "PlantTimeSave";
    public static void PlantTimeRecord(int num, string value)
    {
        PlayerPrefs.SetString(PlantTimeSave + num, value);
    }
    /// <summary>
    /// Returns string.Empty for an unwritten slot; any parsing of the stored time must handle that
    /// case.
    /// </summary>
    public static string PlantTimeLoad(int num)
    {
        return PlayerPrefs.GetString(PlantTimeSave + num, string.Empty);
    }

    // 育成で残りをためられるポイント数
    private const string PlantMaxPointSave = "PlantMaxPointSave";
    /// <summary>
    /// Defaults to 12 on a fresh install instead of 0.
    /// </summary>
    public static int PlantMaxPoint
    {
        get { return PlayerPrefs.GetInt(PlantMaxPointSave, 12); }
        set { PlayerPrefs.SetInt(PlantMaxPointSave, value); }
    }

    // 選択中のワールド数
    private const string SelectWorldSave = "SelectWorldSave";
    public static int SelectWorld
    {
        get { return PlayerPrefs.GetInt(SelectWorldSave, 0); }
        set { PlayerPrefs.SetInt(SelectWorldSave, value); }
    }

    // ステージごとに展開されたワールド数
    private const string OpenStarSave = "OpenStarSave";
    /// <summary>
    /// Per-stage entry with fallback 0.
    /// </summary>
    public static void OpenStarRecord(int stageNum, int value)
    {
        PlayerPrefs.SetInt(OpenStarSave + stageNum, value);
    }
    public static int OpenStarLoad(int stageNum)
    {
        return PlayerPrefs.GetInt(OpenStarSave + stageNum, 0);
    }

    // 解放したタイトル
    private const string WorldTitleShowSave = "WorldTitleShowSave";
    /// <summary>
    /// Per-world entry, written and read with the same world index.
    /// </summary>
    public static void WorldTitleShowRecord(int worldNum, int value)
    {
        PlayerPrefs.SetInt(WorldTitleShowSave + worldNum, value);
    }
    public static int WorldTitleShowLoad(int worldNum)
    {
        return PlayerPrefs.GetInt(WorldTitleShowSave + worldNum, 0);
    }

    // 言語キー
    private const string LanguageKeySave = "LanguageKeySave";
    /// <summary>
    /// Defaults to -1 so a language that was never chosen differs from any stored index 0 or above.
    /// </summary>
    public static int LanguageKey
    {
        get { return PlayerPrefs.GetInt(LanguageKeySave, -1); }
        set { PlayerPrefs.SetInt(LanguageKeySave, value); }
    }

    // ライフ値
    private const string LifeSave = "LifeSave";
    /// <summary>
    /// Life and LifeMax both default to 5 on a fresh install. Neither setter checks Life against
    /// LifeMax, so any int, including one above the maximum or below zero, is stored as given.
    /// </summary>
    public static int Life
    {
        get { return PlayerPrefs.GetInt(LifeSave, 5); }
        set { PlayerPrefs.SetInt(LifeSave, value); }
    }

    // ライフ最大値
    private const string LifeMaxSave = "LifeMaxSave";
    public static int LifeMax
    {
        get { return PlayerPrefs.GetInt(LifeMaxSave, 5); }
        set { PlayerPrefs.SetInt(LifeMaxSave, value); }
    }

    // ライフ使用時間
    private const string LifeUseTimeSave = "LifeUseTimeSave";
    /// <summary>
    /// Kept as a string; the format is whatever the caller writes, and an absent key reads as an
    /// empty string.
    /// </summary>
    public static string LifeUseTime
    {
        get { return PlayerPrefs.GetString(LifeUseTimeSave); }
        set { PlayerPrefs.SetString(LifeUseTimeSave, value); }
    }

    // チケット値
    private const string TicketSave = "TicketSave";
    /// <summary>
    /// Ticket and TicketMax both default to 5, and, as with Life, nothing here keeps Ticket within
    /// TicketMax.
    /// </summary>
    public static int Ticket
    {
        get { return PlayerPrefs.GetInt(TicketSave, 5); }
        set { PlayerPrefs.SetInt(TicketSave, value); }
    }

    // チケッツト最大値
    private const string TicketMaxSave = "TicketMaxSave";
    public static int TicketMax
    {
        get { return PlayerPrefs.GetInt(TicketMaxSave, 5); }
        set { PlayerPrefs.SetInt(TicketMaxSave, value); }
    }

    // チケット使用時間
    private const string TicketUseTimeSave = "TicketUseTimeSave";
    public static string TicketUseTime
    {
        get { return PlayerPrefs.GetString(TicketUseTimeSave); }
        set { PlayerPrefs.SetString(TicketUseTimeSave, value); }
    }

    // ダイヤ
    private const string DiamondSave = "DiamondSave";
    /// <summary>
    /// Both diamond counts default to 0 and accept any int, negative values included.
    /// </summary>
    public static int Diamond
    {
        get { return PlayerPrefs.GetInt(DiamondSave, 0); }
        set { PlayerPrefs.SetInt(DiamondSave, value); }
    }
    
    //ダイヤの破片
    private const string DiamondPiaceSave = "DiamondPiaceSave";
    public static int DiamondPiace
    {
        get { return PlayerPrefs.GetInt(DiamondPiaceSave, 0); }
        set { PlayerPrefs.SetInt(DiamondPiaceSave, value); }
    }

    // アイテム所持
    public const string ItemThreeShootHaveSave = "ItemThreeShootHaveSave";
    /// <summary>
    /// The item key constants are public, unlike most keys here, so other code can address the same
    /// PlayerPrefs entry by name. GetInt without a fallback reads 0 for an unwritten key.
    /// </summary>
    public static int ItemThreeShootHave
    {
        get { return PlayerPrefs.GetInt(ItemThreeShootHaveSave); }
        set { PlayerPrefs.SetInt(ItemThreeShootHaveSave, value); }
    }
    public const string ItemReflectShowHaveSave = "ItemReflectShowHaveSave";
    public static int ItemReflectShowHave
    {
        get { return PlayerPrefs.GetInt(ItemReflectShowHaveSave); }
        set { PlayerPrefs.SetInt(ItemReflectShowHaveSave, value); }
    }
    public const string ItemPenetrationHaveSave = "ItemPenetrationHaveSave";
    public static int ItemPenetrationHave
    {
        get { return PlayerPrefs.GetInt(ItemPenetrationHaveSave); }
        set { PlayerPrefs.SetInt(ItemPenetrationHaveSave, value); }
    }
    public const string ItemColorChangeHaveSave = "ItemColorChangeHaveSave";
    public static int ItemColorChangeHave
    {
        get { return PlayerPrefs.GetInt(ItemColorChangeHaveSave); }
        set { PlayerPrefs.SetInt(ItemColorChangeHaveSave, value); }
    }
    public const string ItemAlmightyHaveSave = "ItemAlmightyHaveSave";
    public static int ItemAlmightyHave
    {
        get { return PlayerPrefs.GetInt(ItemAlmightyHaveSave); }
        set { PlayerPrefs.SetInt(ItemAlmightyHaveSave, value); }
    }

    //
    //　チュートリアル消化データ
    //

    // ステージセレクトチュートリアル表示
    public const string TutorialStageSelectSave = "TutorialStageSelectSave";
    /// <summary>
    /// Its key constant is public, so the entry can be addressed from outside this class as well.
    /// </summary>
    public static int TutorialStageSelect
    {
        get { return PlayerPrefs.GetInt(TutorialStageSelectSave, 0); }
        set { PlayerPrefs.SetInt(TutorialStageSelectSave, value); }
    }

    /// <summary>
    /// Uses a local literal instead of a key constant, so the Record and Load methods must spell
    /// "TutorialFirstSave" identically or they would read and write different entries.
    /// </summary>
    public static void TutorialFirstRecord(int stageNum, int value)
    {
        string key = "TutorialFirstSave";
        PlayerPrefs.SetInt(key + stageNum, value);
    }
    /// <summary>
    /// No fallback is passed, so an unwritten stage reads 0.
    /// </summary>
    public static int TutorialFirstLoad(int stageNum)
    {
        string key = "TutorialFirstSave";
        return PlayerPrefs.GetInt(key + stageNum);
    }
    /// <summary>
    /// Same pattern as TutorialFirstRecord with its own literal; both methods of the pair must keep
    /// matching spellings.
    /// </summary>
    public static void TutorialSecondRecord(int stageNum, int value)
    {
        string key = "TutorialSecondSave";
        PlayerPrefs.SetInt(key + stageNum, value);
    }
    public static int TutorialSecondLoad(int stageNum)
    {
        string key = "TutorialSecondSave";
        return PlayerPrefs.GetInt(key + stageNum);
    }

    // サイクル
    private const string TutorialCycleSave = "TutorialCycleSave";
    public static int TutorialCycle
    {
        get { return PlayerPrefs.GetInt(TutorialCycleSave, 0); }
        set { PlayerPrefs.SetInt(TutorialCycleSave, value); }
    }

    // 新マップ紹介が開始されているか
    private const string TutorialNewMapSave = "TutorialNewMapSave";
    public static int TutorialNewMap
    {
        get { return PlayerPrefs.GetInt(TutorialNewMapSave, 0); }
        set { PlayerPrefs.SetInt(TutorialNewMapSave, value); }
    }

    // 誘導矢印
    private const string TutorialNormalArrowSave = "TutorialNormalArrowSave";
    /// <summary>
    /// Falls back to 10 rather than 0 when never written.
    /// </summary>
    public static int TutorialNormalArrow
    {
        get { return PlayerPrefs.GetInt(TutorialNormalArrowSave, 10); }
        set { PlayerPrefs.SetInt(TutorialNormalArrowSave, value); }
    }

    //次ステージへの誘導矢印
    private const string TutorialNormalNextArrowSave = "TutorialNormalNextArrowSave";
    /// <summary>
    /// Falls back to 3 rather than 0 when never written.
    /// </summary>
    public static int TutorialNormalNextArrow
    {
        get { return PlayerPrefs.GetInt(TutorialNormalNextArrowSave, 3); }
        set { PlayerPrefs.SetInt(TutorialNormalNextArrowSave, value); }
    }

    // ステージセレクトの説明表示
    private const string TutorialStageSelectExplanSave = "TutorialStageSelectExplanSave";
    public static int TutorialStageSelectExplan
    {
        get { return PlayerPrefs.GetInt(TutorialStageSelectExplanSave, 0); }
        set { PlayerPrefs.SetInt(TutorialStageSelectExplanSave, value); }
    }
    // サイクル冒頭
    private const string TutorialCycleFirstSave = "TutorialCycleFirstSave";
    public static int TutorialCycleFirst
    {
        get { return PlayerPrefs.GetInt(TutorialCycleFirstSave, 0); }
        set { PlayerPrefs.SetInt(TutorialCycleFirstSave, value); }
    }
    // ステージ共通冒頭
    private const string TutorialStageFirstSave = "TutorialStageFirstSave";
    public static int TutorialStageFirst
    {
        get { return PlayerPrefs.GetInt(TutorialStageFirstSave, 0); }
        set { PlayerPrefs.SetInt(TutorialStageFirstSave, value); }
    }

    // リトライアップビデオ回数
    public const string BoostVideoCounteSave = "BoostVideoCounteSave";
    /// <summary>
    /// The key spelling "Counte" is part of the stored name; correcting it would orphan counts
    /// already saved.
    /// </summary>
    public static int BoostVideoCount
    {
        get { return PlayerPrefs.GetInt(BoostVideoCounteSave); }
        set { PlayerPrefs.SetInt(BoostVideoCounteSave, value); }
    }

    //ユーザー名
    private const string UserNameSave = "UserNameSave";
    /// <summary>
    /// Returns string.Empty until a name is stored.
    /// </summary>
    public static string UserName
    {
        get { return PlayerPrefs.GetString(UserNameSave, string.Empty); }
        set { PlayerPrefs.SetString(UserNameSave, value); }
    }

    //アプリ評価ダイアログ表示フラグ
    public const string AppRateFlgSave = "AppRateFlgSave";
    /// <summary>
    /// AppRateFlg and AppRateCount use GetInt without a fallback, so both read 0 until written.
    /// </summary>
    public static int AppRateFlg
    {
        get { return PlayerPrefs.GetInt(AppRateFlgSave); }
        set { PlayerPrefs.SetInt(AppRateFlgSave, value); }
    }

    //アプリ評価ダイアログ表示数
    public const string AppRateCountSave = "AppRateCountSave";
    public static int AppRateCount
    {
        get { return PlayerPrefs.GetInt(AppRateCountSave); }
        set { PlayerPrefs.SetInt(AppRateCountSave, value); }
    }

    // 最初のアプリ評価ダイアログ表示済みフラグ
    public const string FirstAppRateFlgSave = "FirstAppRateFlgSave";
    /// <summary>
    /// The first and second rating flags and the second count are separate keys, each reading 0
    /// until written.
    /// </summary>
    public static int FirstAppRateFlg
    {
        get { return PlayerPrefs.GetInt(FirstAppRateFlgSave, 0); }
        set { PlayerPrefs.SetInt(FirstAppRateFlgSave, value); }
    }

    // 2回目のアプリ評価ダイアログ表示済みフラグ
    public const string SecondAppRateFlgSave = "SecondAppRateFlgSave";
    public static int SecondAppRateFlg
    {
        get { return PlayerPrefs.GetInt(SecondAppRateFlgSave, 0); }
        set { PlayerPrefs.SetInt(SecondAppRateFlgSave, value); }
    }
    public const string SecondAppRateCountSave = "SecondAppRateCountSave";
    public static int SecondAppRateCount
    {
        get { return PlayerPrefs.GetInt(SecondAppRateCountSave, 0); }
        set { PlayerPrefs.SetInt(SecondAppRateCountSave, value); }
    }

    //
    //	コンフィグ
    //

    // 通知オン/オフ
    private const string ConfigNoticeSave = "ConfigNoticeSave";
    /// <summary>
    /// All three settings default to 1, so they read as on until the player turns them off and 0 is
    /// written.
    /// </summary>
    public static int ConfigNotice
    {
        get { return PlayerPrefs.GetInt(ConfigNoticeSave, 1); }
        set { PlayerPrefs.SetInt(ConfigNoticeSave, value); }
    }

    // BGMオン/オフ
    private const string ConfigBGMSave = "ConfigBGMSave";
    public static int ConfigBGM
    {
        get { return PlayerPrefs.GetInt(ConfigBGMSave, 1); }
        set { PlayerPrefs.SetInt(ConfigBGMSave, value); }
    }

    // SEオン/オフ
    private const string ConfigSESave = "ConfigSESave";
    public static int ConfigSE
    {
        get { return PlayerPrefs.GetInt(ConfigSESave, 1); }
        set { PlayerPrefs.SetInt(ConfigSESave, value); }
    }

    // いいねの復帰 / 1:使用 , 0:不使用
    private const string NoticeReturnSave = "NoticeReturnSave";
    /// <summary>
    /// Defaults to 1, matching the "use" value noted above.
    /// </summary>
    public static int NoticeReturn
    {
        get { return PlayerPrefs.GetInt(NoticeReturnSave, 1); }
        set { PlayerPrefs.SetInt(NoticeReturnSave, value); }
    }

    //	ログイン報酬
    public const int NoticeReturnTime = 432000;

    // ログインボーナス取得日
    private const string LoginBonusGetDateSave = "LoginBonusGetDateSave";
    /// <summary>
    /// Stored as text; an absent key reads as an empty string, which date parsing by callers must
    /// allow for.
    /// </summary>
    public static string LoginBonusGetDate
    {
        get { return PlayerPrefs.GetString(LoginBonusGetDateSave); }
        set { PlayerPrefs.SetString(LoginBonusGetDateSave, value); }
    }

    // 連続ログイン日数
    private const string ContinuousLoginSave = "ContinuousLoginSave";
    /// <summary>
    /// The login counters pass no fallback to GetInt and read 0 on a fresh install.
    /// </summary>
    public static int ContinuousLogin
    {
        get { return PlayerPrefs.GetInt(ContinuousLoginSave); }
        set { PlayerPrefs.SetInt(ContinuousLoginSave, value); }
    }

    // トータルログイン日数
    private const string TotalLoginSave = "TotalLoginSave";
    public static int TotalLogin
    {
        get { return PlayerPrefs.GetInt(TotalLoginSave); }
        set { PlayerPrefs.SetInt(TotalLoginSave, value); }
    }

    // ゲーム開始から最初にやったアクション
    private const string FirstLoginActionSave = "FirstLoginActionSave";
    public static int FirstLoginAction
    {
        get { return PlayerPrefs.GetInt(FirstLoginActionSave); }
        set { PlayerPrefs.SetInt(FirstLoginActionSave, value); }
    }

    // 連続ログイン日数サブ
    private const string ContinuousLoginSubSave = "ContinuousLoginSubSave";
    public static int ContinuousLoginSub
    {
        get { return PlayerPrefs.GetInt(ContinuousLoginSubSave); }
        set { PlayerPrefs.SetInt(ContinuousLoginSubSave, value); }
    }

    //リトライあっぷ残り回数
    private const string BoostRetryRestSave = "BoostRetryRestSave";
    /// <summary>
    /// The retry-boost trio defaults to 5 remaining, 5 maximum and 50 percent; nothing here keeps
    /// Rest within Max or Percent within 0 to 100.
    /// </summary>
    public static int BoostRetryRest
    {
        get { return PlayerPrefs.GetInt(BoostRetryRestSave, 5); }
        set { PlayerPrefs.SetInt(BoostRetryRestSave, value); }
    }
    //リトライあっぷ最大回数
    private const string BoostRetryMaxSave = "BoostRetryMaxSave";
    public static int BoostRetryMax
    {
        get { return PlayerPrefs.GetInt(BoostRetryMaxSave, 5); }
        set { PlayerPrefs.SetInt(BoostRetryMaxSave, value); }
    }

    //リトライあっぷ達成率
    private const string BoostRetryPercentSave = "BoostRetryPercentSave";
    public static int BoostRetryPercent
    {
        get { return PlayerPrefs.GetInt(BoostRetryPercentSave, 50); }
        set { PlayerPrefs.SetInt(BoostRetryPercentSave, value); }
    }

    // シリアルコード
    public const string GenerateIdSave = "GenerateIdSave";
    /// <summary>
    /// Reads as an empty string until an id has been stored.
    /// </summary>
    public static string GenerateId
    {
        get { return PlayerPrefs.GetString(GenerateIdSave); }
        set { PlayerPrefs.SetString(GenerateIdSave, value); }
    }


    /// <summary>ダイヤ購入基本ボーナス値</summary>
    private const string DiamondShopBonus1Save = "DiamondShopBonus1Save";
    /// <summary>
    /// Single global value with fallback 0.
    /// </summary>
    public static int DiamondShopBonus1
    {
        get { return PlayerPrefs.GetInt(DiamondShopBonus1Save, 0); }
        set { PlayerPrefs.SetInt(DiamondShopBonus1Save, value); }
    }


    //ビギナークエスト
    private const string BeginnerQuestSave = "BeginnerQuestSave";
    /// <summary>
    /// Per-quest entry keyed by id, so id 4 maps to "BeginnerQuestSave4".
    /// </summary>
    public static void BeginnerQuestRecord(int id, int value)
    {
        PlayerPrefs.SetInt(BeginnerQuestSave + id, value);
    }
    public static int BeginnerQuestLoad(int id)
    {
        return PlayerPrefs.GetInt(BeginnerQuestSave + id, 0);
    }

    private const string BeginnerQuestItemUseSave = "BeginnerQuestItemUseSave";
    /// <summary>
    /// Single global value with fallback 0, not indexed by quest.
    /// </summary>
    public static int BeginnerQuestItemUse
    {
        get { return PlayerPrefs.GetInt(BeginnerQuestItemUseSave, 0); }
        set { PlayerPrefs.SetInt(BeginnerQuestItemUseSave, value); }
    }

    private const string BeginnerQuestStartDateSave = "BeginnerQuestStartDateSave";
    /// <summary>
    /// Returns string.Empty when no start date has been stored.
    /// </summary>
    public static string BeginnerQuestStartDate
    {
        get { return PlayerPrefs.GetString(BeginnerQuestStartDateSave, string.Empty); }
        set { PlayerPrefs.SetString(BeginnerQuestStartDateSave, value); }
    }

    private const string IsRegisterSave = "IsRegisterSave";
    /// <summary>
    /// Stored as an int with fallback 0.
    /// </summary>
    public static int IsRegister
    {
        get { return PlayerPrefs.GetInt(IsRegisterSave, 0); }
        set { PlayerPrefs.SetInt(IsRegisterSave, value); }
    }

    private const string OutProgressSave = "OutProgressSave";
    /// <summary>
    /// Stored as an int with fallback 0.
    /// </summary>
    public static int OutProgress
    {
        get { return PlayerPrefs.GetInt(OutProgressSave, 0); }
        set { PlayerPrefs.SetInt(OutProgressSave, value); }
    }

    //最初の1回限りのリトライアップ

    //リトライあっぷ残り回数
    private const string FirstAlmightyRestSave = "FirstAlmightyRestSave";
    /// <summary>
    /// Uses the same defaults as the BoostRetry trio (5, 5, 50) but separate keys, so changing one
    /// trio leaves the other untouched.
    /// </summary>
    public static int FirstAlmightyRest
    {
        get { return PlayerPrefs.GetInt(FirstAlmightyRestSave, 5); }
        set { PlayerPrefs.SetInt(FirstAlmightyRestSave, value); }
    }

    //リトライあっぷ最大回数
    private const string FirstAlmightyMaxSave = "FirstAlmightyMaxSave";
    public static int FirstAlmightyMax
    {
        get { return PlayerPrefs.GetInt(FirstAlmightyMaxSave, 5); }
        set { PlayerPrefs.SetInt(FirstAlmightyMaxSave, value); }
    }

    //リトライあっぷ達成率
    private const string FirstAlmightyPercentSave = "FirstAlmightyPercentSave";
    public static int FirstAlmightyPercent
    {
        get { return PlayerPrefs.GetInt(FirstAlmightyPercentSave, 50); }
        set { PlayerPrefs.SetInt(FirstAlmightyPercentSave, value); }
    }

    //レーザーの太さを変える
    //0:initポップアップしたことあり（選択後）
    //1:普通
    //2:太い
    //3:細い
    private const string LaserTypeSave = "LaserTypeSave";
    /// <summary>
    /// Reads 0 both when never written and when 0 was stored, since the fallback equals that listed
    /// value.
    /// </summary>
    public static int LaserType
    {
        get { return PlayerPrefs.GetInt(LaserTypeSave, 0); }
        set { PlayerPrefs.SetInt(LaserTypeSave, value); }
    }

    // 新マップ開始ダイアログを表示したか
    private const string ShownNewMapDialogSave = "ShownNewMapDialogSave";
    /// <summary>
    /// Per-world entry; each world index has its own key and reads 0 until written.
    /// </summary>
    public static void ShownNewMapDialogRecord(int worldNum, int value)
    {
        PlayerPrefs.SetInt(ShownNewMapDialogSave + worldNum, value);
    }
    public static int ShownNewMapDialogLoad(int worldNum)
    {
        return PlayerPrefs.GetInt(ShownNewMapDialogSave + worldNum, 0);
    }

    // 新マップダイアログ一回だけ開始チェック
    private const string OneNewMapDialogChackSave = "OneNewMapDialogChackSave";
    /// <summary>
    /// A single global value, unlike the per-world ShownNewMapDialog entries.
    /// </summary>
    public static int OneNewMapDialogChack
    {
        get { return PlayerPrefs.GetInt(OneNewMapDialogChackSave, 0); }
        set { PlayerPrefs.SetInt(OneNewMapDialogChackSave, value); }
    }

	// ステージセレクトボタン
	private const string StageSelectButtonFirstSave = "StageSelectButtonFirstSave";
	/// <summary>
	/// Per-stage entry with fallback 0, built the same way as StarRecord's keys.
	/// </summary>
	public static void StageSelectButtonFirstRecord(int stageNum , int value)
	{
		PlayerPrefs.SetInt(StageSelectButtonFirstSave + stageNum, value);
	}
	public static int StageSelectButtonFirstLoad(int stageNum)
	{
		return PlayerPrefs.GetInt(StageSelectButtonFirstSave + stageNum, 0);
    }
}

/// <summary>
/// The button settings below persist in PlayerPrefs, while the rating-dialog fields are plain
/// statics that start at their initializers each run and keep assigned values only in memory.
/// </summary>
public class ServerSave
{
    // ButtonURL 使用可能
    private const string ServerUrlButtonUse2Save = "ServerUrlButtonUse2Save";
    /// <summary>
    /// Defaults to 0 until a value is stored.
    /// </summary>
    public static int ServerUrlButtonUse2
    {
        get { return PlayerPrefs.GetInt(ServerUrlButtonUse2Save, 0); }
        set { PlayerPrefs.SetInt(ServerUrlButtonUse2Save, value); }
    }

    // Buttonタイトル
    private const string ServerButtonTitleString2Save = "ServerButtonTitleString2Save";
    /// <summary>
    /// The JP-style default and the EN2 title are separate keys; both read empty until written.
    /// </summary>
    public static string ServerButtonTitleString2
    {
        get { return PlayerPrefs.GetString(ServerButtonTitleString2Save, string.Empty); }
        set { PlayerPrefs.SetString(ServerButtonTitleString2Save, value); }
    }
    private const string ServerButtonTitleStringEN2Save = "ServerButtonTitleStringEN2Save";
    public static string ServerButtonTitleStringEN2
    {
        get { return PlayerPrefs.GetString(ServerButtonTitleStringEN2Save, string.Empty); }
        set { PlayerPrefs.SetString(ServerButtonTitleStringEN2Save, value); }
    }

    // Buttonリンク先
    private const string ServerButtonUrlString2Save = "ServerButtonUrlString2Save";
    /// <summary>
    /// Reads an empty string until a link is stored, so callers must handle an empty value before
    /// using it.
    /// </summary>
    public static string ServerButtonUrlString2
    {
        get { return PlayerPrefs.GetString(ServerButtonUrlString2Save, string.Empty); }
        set { PlayerPrefs.SetString(ServerButtonUrlString2Save, value); }
    }

    // アプリ評価ダイアログ使用
    public static int RateDialogUse;

    // アプリ評価ダイアログ表示回数
    public static int RateDialogShowCount = 3;

    // アプリ評価ダイアログを表示する間隔
    public static int RateDialogInterval = 3;

    // アプリ評価 タイトル
    public static string RateDialogTitleJP = string.Empty;
    /// <summary>
    /// Like the other rating-dialog texts, this starts as an empty string and is never written to
    /// PlayerPrefs, so assigned text lasts only for the current run.
    /// </summary>
    public static string RateDialogTitleUS = string.Empty;

    // アプリ評価 メッセージ
    public static string RateDialogMessageJP = string.Empty;
    public static string RateDialogMessageUS = string.Empty;

    // アプリ評価 評価ボタンメッセージ
    public static string RateDialogRateButtonJP = string.Empty;
    /// <summary>
    /// The rate-button texts follow the same JP/US pairing as the title and message fields.
    /// </summary>
    public static string RateDialogRateButtonUS = string.Empty;
}
