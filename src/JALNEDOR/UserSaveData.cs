/*
 * Serializable snapshot of the player's saved progress that moves data between the static SaveData
 * store and JSON. Save copies every scalar from SaveData, taking GenerateId from MainManager, and
 * flattens each per-stage, per-world, per-plant and quest table into a string of values, each
 * followed by a comma. Load does the reverse, splitting those strings and writing each parsed
 * value back by index. ToJSON serializes the public fields with JsonUtility. FromJSON returns a
 * new instance rather than filling this one, so a restore is FromJSON and then Load on the result,
 * and a backup is Save and then ToJSON.
 */
using System.IO.Compression;
using UnityEngine;

namespace JALNEDOR
{
    [System.Serializable]
    public class UserSaveData
    {
        /// <summary>
        /// Copied from MainManager on Save but written into SaveData on Load.
        /// </summary>
        public string GenerateId;
        public int BestStageNum;
        public int CyclePlayCount;
        public int CycleBestScore;
        public string CycleBestScoreTime;
        public int PlantMaxPoint;
        public int SelectWorld;
        public int LanguageKey;
        public int Life;
        public int LifeMax;
        public string LifeUseTime;
        public int Ticket;
        public int TicketMax;
        public string TicketUseTime;
        public int Diamond;
        public int DiamondPiace;

        public int ItemThreeShootHave;
        public int ItemReflectShowHave;
        public int ItemPenetrationHave;
        public int ItemColorChangeHave;
        public int ItemAlmightyHave;
        public int TutorialStageSelect;
        public int TutorialCycle;
        public int TutorialNewMap;
        public int TutorialNormalArrow;
        public int TutorialNormalNextArrow;
        public int TutorialStageSelectExplan;
        public int TutorialCycleFirst;
        public int TutorialStageFirst;
        public int BoostVideoCount;
        public string UserName;
        public int AppRateFlg;
        public int AppRateCount;
        public int FirstAppRateFlg;
        public int SecondAppRateFlg;
        public int SecondAppRateCount;
        public int ConfigNotice;
        public int ConfigBGM;
        public int ConfigSE;
        public int NoticeReturn;
        public string LoginBonusGetDate;
        public int ContinuousLogin;
        public int TotalLogin;
        public int FirstLoginAction;
        public int ContinuousLoginSub;
        public int BoostRetryRest;
        public int BoostRetryMax;
        public int BoostRetryPercent;
        /// <summary>
        /// From here through TutorialSecond, each field holds one entry per stage, stage 1 first,
        /// with each value followed by a comma.
        /// </summary>
        public string Star;
        public string NormalBestScore;
        public string DecoFirst;
        public string OpenStar;
        public string TutorialFirst;
        public string TutorialSecond;
        /// <summary>
        /// These four fields hold four entries each, indexed from 0.
        /// </summary>
        public string NowStage;
        public string ClearAchieve;
        public string AllClearAchieve;
        public string WorldTitleShow;
        /// <summary>
        /// One entry per plant, indexed from 0; PlantTime holds raw strings instead of numbers.
        /// </summary>
        public string PotBubbleCount;
        public string PlantLevel;
        public string PlantItem;
        public string PlantTime;
        public int DiamondShopBonus1;
        /// <summary>
        /// Five entries indexed from 0, packed the same way.
        /// </summary>
        public string BeginnerQuest;
        public int BeginnerQuestItemUse;
        public string BeginnerQuestStartDate;

        /// <summary>
        /// Fills this instance from the live game state; call it before ToJSON so the JSON reflects
        /// current progress.
        /// </summary>
        public void Save()
        {
            GenerateId = MainManager.GenerateId;
            BestStageNum = SaveData.BestStageNum;
            CyclePlayCount = SaveData.CyclePlayCount;
            CycleBestScore = SaveData.CycleBestScore;
            CycleBestScoreTime = SaveData.CycleBestScoreTime;
            PlantMaxPoint = SaveData.PlantMaxPoint;
            SelectWorld = SaveData.SelectWorld;
            LanguageKey = SaveData.LanguageKey;
            Life = SaveData.Life;
            LifeMax = SaveData.LifeMax;
            LifeUseTime = SaveData.LifeUseTime;
            Ticket = SaveData.Ticket;
            TicketMax = SaveData.TicketMax;
            TicketUseTime = SaveData.TicketUseTime;
            Diamond = SaveData.Diamond;
            DiamondPiace = SaveData.DiamondPiace;

            ItemThreeShootHave = SaveData.ItemThreeShootHave;
            ItemReflectShowHave = SaveData.ItemReflectShowHave;
            ItemPenetrationHave = SaveData.ItemPenetrationHave;
            ItemColorChangeHave = SaveData.ItemColorChangeHave;
            ItemAlmightyHave = SaveData.ItemAlmightyHave;
            TutorialStageSelect = SaveData.TutorialStageSelect;
            TutorialCycle = SaveData.TutorialCycle;
            TutorialNewMap = SaveData.TutorialNewMap;
            TutorialNormalArrow = SaveData.TutorialNormalArrow;
            TutorialNormalNextArrow = SaveData.TutorialNormalNextArrow;
            TutorialStageSelectExplan = SaveData.TutorialStageSelectExplan;
            TutorialCycleFirst = SaveData.TutorialCycleFirst;
            TutorialStageFirst = SaveData.TutorialStageFirst;
            BoostVideoCount = SaveData.BoostVideoCount;
            UserName = SaveData.UserName;
            AppRateFlg = SaveData.AppRateFlg;
            AppRateCount = SaveData.AppRateCount;
            FirstAppRateFlg = SaveData.FirstAppRateFlg;
            SecondAppRateFlg = SaveData.SecondAppRateFlg;
            SecondAppRateCount = SaveData.SecondAppRateCount;
            ConfigNotice = SaveData.ConfigNotice;
            ConfigBGM = SaveData.ConfigBGM;
            ConfigSE = SaveData.ConfigSE;
            NoticeReturn = SaveData.NoticeReturn;
            LoginBonusGetDate = SaveData.LoginBonusGetDate;
            ContinuousLogin = SaveData.ContinuousLogin;
            TotalLogin = SaveData.TotalLogin;
            FirstLoginAction = SaveData.FirstLoginAction;
            ContinuousLoginSub = SaveData.ContinuousLoginSub;
            BoostRetryRest = SaveData.BoostRetryRest;
            BoostRetryMax = SaveData.BoostRetryMax;
            BoostRetryPercent = SaveData.BoostRetryPercent;

            // Cleared first so that calling Save twice does not append a second copy of each list.
            Star = string.Empty;
            NormalBestScore = string.Empty;
            DecoFirst = string.Empty;
            OpenStar = string.Empty;
            TutorialFirst = string.Empty;
            TutorialSecond = string.Empty;
            // Stages are read from 1 to StageMax, while the world, plant and quest tables below
            // start from 0.
            for (int i = 0, iMax = StageData.StageMax; i < iMax; ++i)
            {
                // With StageMax 3 and stars 2, 0 and 3, Star becomes 2,0,3, with a comma after the
                // last value as well.
                Star = Star + SaveData.StarLoad(i + 1) + ",";
                NormalBestScore = NormalBestScore + SaveData.NormalBestScoreLoad(i + 1) + ",";
                DecoFirst = DecoFirst + SaveData.DecoFirstLoad(i + 1) + ",";
                OpenStar = OpenStar + SaveData.OpenStarLoad(i + 1) + ",";
                TutorialFirst = TutorialFirst + SaveData.TutorialFirstLoad(i + 1) + ",";
                TutorialSecond = TutorialSecond + SaveData.TutorialSecondLoad(i + 1) + ",";
            }

            NowStage = string.Empty;
            ClearAchieve = string.Empty;
            AllClearAchieve = string.Empty;
            WorldTitleShow = string.Empty;
            // The world tables use a fixed count of four, unlike the stage and plant loops, which
            // read their bounds.
            for (int i = 0, iMax = 4; i < iMax; ++i)
            {
                NowStage = NowStage + SaveData.NowStageLoad(i) + ",";
                ClearAchieve = ClearAchieve + SaveData.ClearAchieveLoad(i) + ",";
                AllClearAchieve = AllClearAchieve + SaveData.AllClearAchieveLoad(i) + ",";
                WorldTitleShow = WorldTitleShow + SaveData.WorldTitleShowLoad(i) + ",";
            }

            PotBubbleCount = string.Empty;
            PlantLevel = string.Empty;
            PlantItem = string.Empty;
            PlantTime = string.Empty;
            // Bounded by PlantManager.generateCount at the moment of saving.
            for (int i = 0, iMax = PlantManager.generateCount; i < iMax; ++i)
            {
                PotBubbleCount = PotBubbleCount + SaveData.PotBubbleCountLoad(i) + ",";
                PlantLevel = PlantLevel + SaveData.PlantLevelLoad(i) + ",";
                PlantItem = PlantItem + SaveData.PlantItemLoad(i) + ",";
                PlantTime = PlantTime + SaveData.PlantTimeLoad(i) + ",";
            }

            DiamondShopBonus1 = SaveData.DiamondShopBonus1;

            BeginnerQuest = string.Empty;
            // The quest table uses a fixed count of five.
            for (int i = 0, iMax = 5; i < iMax; ++i)
            {
                BeginnerQuest = BeginnerQuest + SaveData.BeginnerQuestLoad(i) + ",";
            }
            BeginnerQuestItemUse = SaveData.BeginnerQuestItemUse;
            BeginnerQuestStartDate = SaveData.BeginnerQuestStartDate;
        }

        /// <summary>
        /// Overwrites SaveData with this instance's values; packed entries that are empty or fail
        /// to parse leave the matching SaveData slot unchanged.
        /// </summary>
        public void Load()
        {
            // Each scalar is assigned as it stands, with no check, so whatever this instance holds
            // replaces the value in SaveData.
            SaveData.GenerateId = GenerateId;
            SaveData.BestStageNum = BestStageNum;
            SaveData.CyclePlayCount = CyclePlayCount;
            SaveData.CycleBestScore = CycleBestScore;
            SaveData.CycleBestScoreTime = CycleBestScoreTime;
            SaveData.PlantMaxPoint = PlantMaxPoint;
            SaveData.SelectWorld = SelectWorld;
            SaveData.LanguageKey = LanguageKey;
            SaveData.Life = Life;
            SaveData.LifeMax = LifeMax;
            SaveData.LifeUseTime = LifeUseTime;
            SaveData.Ticket = Ticket;
            SaveData.TicketMax = TicketMax;
            SaveData.TicketUseTime = TicketUseTime;
            SaveData.Diamond = Diamond;
            SaveData.DiamondPiace = DiamondPiace;
            SaveData.ItemThreeShootHave = ItemThreeShootHave;
            SaveData.ItemReflectShowHave = ItemReflectShowHave;
            SaveData.ItemPenetrationHave = ItemPenetrationHave;
            SaveData.ItemColorChangeHave = ItemColorChangeHave;
            SaveData.ItemAlmightyHave = ItemAlmightyHave;
            SaveData.TutorialStageSelect = TutorialStageSelect;
            SaveData.TutorialCycle = TutorialCycle;
            SaveData.TutorialNewMap = TutorialNewMap;
            SaveData.TutorialNormalArrow = TutorialNormalArrow;
            SaveData.TutorialNormalNextArrow = TutorialNormalNextArrow;
            SaveData.TutorialStageSelectExplan = TutorialStageSelectExplan;
            SaveData.TutorialCycleFirst = TutorialCycleFirst;
            SaveData.TutorialStageFirst = TutorialStageFirst;
            SaveData.BoostVideoCount = BoostVideoCount;
            SaveData.UserName = UserName;
            SaveData.AppRateFlg = AppRateFlg;
            SaveData.AppRateCount = AppRateCount;
            SaveData.FirstAppRateFlg = FirstAppRateFlg;
            SaveData.SecondAppRateFlg = SecondAppRateFlg;
            SaveData.SecondAppRateCount = SecondAppRateCount;
            SaveData.ConfigNotice = ConfigNotice;
            SaveData.ConfigBGM = ConfigBGM;
            SaveData.ConfigSE = ConfigSE;
            SaveData.NoticeReturn = NoticeReturn;
            SaveData.LoginBonusGetDate = LoginBonusGetDate;
            SaveData.ContinuousLogin = ContinuousLogin;
            SaveData.TotalLogin = TotalLogin;
            SaveData.FirstLoginAction = FirstLoginAction;
            SaveData.ContinuousLoginSub = ContinuousLoginSub;
            SaveData.BoostRetryRest = BoostRetryRest;
            SaveData.BoostRetryMax = BoostRetryMax;
            SaveData.BoostRetryPercent = BoostRetryPercent;

            // Split keeps the empty piece after the trailing comma: 2,0,3, gives four pieces, the
            // empty last one is skipped, and StarRecord gets (1,2), (2,0) and (3,3).
            string[] starArray = Star.Split(',');
            // The count comes from the string, not StageMax, so every stored entry is written back
            // even if StageMax has changed since saving.
            for (int i = 0, iMax = starArray.Length; i < iMax; ++i)
            {
                int iParse = 0;
                // A piece that does not parse as an int is skipped, and that stage keeps its
                // current SaveData value.
                if (starArray[i] != string.Empty && int.TryParse(starArray[i], out iParse))
                {
                    SaveData.StarRecord(i + 1, iParse);
                }
            }

            // The remaining stage tables follow the same pattern, each keyed from 1.
            string[] NormalBestScoreArray = NormalBestScore.Split(',');
            for (int i = 0, iMax = NormalBestScoreArray.Length; i < iMax; ++i)
            {
                int iParse = 0;
                if (NormalBestScoreArray[i] != string.Empty && int.TryParse(NormalBestScoreArray[i], out iParse))
                {
                    SaveData.NormalBestScoreRecord(i + 1, iParse);
                }
            }

            string[] DecoFirstArray = DecoFirst.Split(',');
            for (int i = 0, iMax = DecoFirstArray.Length; i < iMax; ++i)
            {
                int iParse = 0;
                if (DecoFirstArray[i] != string.Empty && int.TryParse(DecoFirstArray[i], out iParse))
                {
                    SaveData.DecoFirstRecord(i + 1, iParse);
                }
            }

            string[] OpenStarArray = OpenStar.Split(',');
            for (int i = 0, iMax = OpenStarArray.Length; i < iMax; ++i)
            {
                int iParse = 0;
                if (OpenStarArray[i] != string.Empty && int.TryParse(OpenStarArray[i], out iParse))
                {
                    SaveData.OpenStarRecord(i + 1, iParse);
                }
            }

            string[] TutorialFirstArray = TutorialFirst.Split(',');
            for (int i = 0, iMax = TutorialFirstArray.Length; i < iMax; ++i)
            {
                int iParse = 0;
                if (TutorialFirstArray[i] != string.Empty && int.TryParse(TutorialFirstArray[i], out iParse))
                {
                    SaveData.TutorialFirstRecord(i + 1, iParse);
                }
            }

            string[] TutorialSecondArray = TutorialSecond.Split(',');
            for (int i = 0, iMax = TutorialSecondArray.Length; i < iMax; ++i)
            {
                int iParse = 0;
                if (TutorialSecondArray[i] != string.Empty && int.TryParse(TutorialSecondArray[i], out iParse))
                {
                    SaveData.TutorialSecondRecord(i + 1, iParse);
                }
            }

            string[] NowStageArray = NowStage.Split(',');
            for (int i = 0, iMax = NowStageArray.Length; i < iMax; ++i)
            {
                int iParse = 0;
                if (NowStageArray[i] != string.Empty && int.TryParse(NowStageArray[i], out iParse))
                {
                    // World tables are written back from index 0, matching how Save read them.
                    SaveData.NowStageRecord(i, iParse);
                }
            }

            string[] ClearAchieveArray = ClearAchieve.Split(',');
            for (int i = 0, iMax = ClearAchieveArray.Length; i < iMax; ++i)
            {
                int iParse = 0;
                if (ClearAchieveArray[i] != string.Empty && int.TryParse(ClearAchieveArray[i], out iParse))
                {
                    SaveData.ClearAchieveRecord(i, iParse);
                }
            }

            string[] AllClearAchieveArray = AllClearAchieve.Split(',');
            for (int i = 0, iMax = AllClearAchieveArray.Length; i < iMax; ++i)
            {
                int iParse = 0;
                if (AllClearAchieveArray[i] != string.Empty && int.TryParse(AllClearAchieveArray[i], out iParse))
                {
                    SaveData.AllClearAchieveRecord(i, iParse);
                }
            }

            string[] WorldTitleShowArray = WorldTitleShow.Split(',');
            for (int i = 0, iMax = WorldTitleShowArray.Length; i < iMax; ++i)
            {
                int iParse = 0;
                if (WorldTitleShowArray[i] != string.Empty && int.TryParse(WorldTitleShowArray[i], out iParse))
                {
                    SaveData.WorldTitleShowRecord(i, iParse);
                }
            }

            // Plant tables parse the same way, keyed from 0.
            string[] PotBubbleCountArray = PotBubbleCount.Split(',');
            for (int i = 0, iMax = PotBubbleCountArray.Length; i < iMax; ++i)
            {
                int iParse = 0;
                if (PotBubbleCountArray[i] != string.Empty && int.TryParse(PotBubbleCountArray[i], out iParse))
                {
                    SaveData.PotBubbleCountRecord(i, iParse);
                }
            }

            string[] PlantLevelArray = PlantLevel.Split(',');
            for (int i = 0, iMax = PlantLevelArray.Length; i < iMax; ++i)
            {
                int iParse = 0;
                if (PlantLevelArray[i] != string.Empty && int.TryParse(PlantLevelArray[i], out iParse))
                {
                    SaveData.PlantLevelRecord(i, iParse);
                }
            }

            string[] PlantItemArray = PlantItem.Split(',');
            for (int i = 0, iMax = PlantItemArray.Length; i < iMax; ++i)
            {
                int iParse = 0;
                if (PlantItemArray[i] != string.Empty && int.TryParse(PlantItemArray[i], out iParse))
                {
                    SaveData.PlantItemRecord(i, iParse);
                }
            }

            string[] PlantTimeArray = PlantTime.Split(',');
            for (int i = 0, iMax = PlantTimeArray.Length; i < iMax; ++i)
            {
                // Plant times are passed on as the stored strings without parsing; a comma inside
                // one would have split it into two entries.
                if (PlantTimeArray[i] != string.Empty)
                {
                    SaveData.PlantTimeRecord(i, PlantTimeArray[i]);
                }
            }

            SaveData.DiamondShopBonus1 = DiamondShopBonus1;

            // Quest entries parse the same way, keyed from 0.
            string[] BeginnerQuestArray = BeginnerQuest.Split(',');
            for (int i = 0, iMax = BeginnerQuestArray.Length; i < iMax; ++i)
            {
                int iParse = 0;
                if (BeginnerQuestArray[i] != string.Empty && int.TryParse(BeginnerQuestArray[i], out iParse))
                {
                    SaveData.BeginnerQuestRecord(i, iParse);
                }
            }
            SaveData.BeginnerQuestItemUse = BeginnerQuestItemUse;
            SaveData.BeginnerQuestStartDate = BeginnerQuestStartDate;
        }

        /// <summary>
        /// Serializes the public fields of this instance with JsonUtility and logs the text before
        /// returning it.
        /// </summary>
        public string ToJSON () {
           string json = JsonUtility.ToJson(this);
           Debug.Log("ToJSON : \n" + json);
           return json;
        }

        /// <summary>
        /// Leaves this instance untouched and returns a new one, or null if JsonUtility throws on
        /// the input; the error is only logged, so callers must check for null before calling Load.
        /// </summary>
        public UserSaveData FromJSON (string json) {
           Debug.Log("FromJSON : \n" + json);
           UserSaveData save;
           try
           {
               save = JsonUtility.FromJson<UserSaveData>(json);
           }
           catch
           {
               save = null;
               Debug.Log("FromJSON : Failure");
           }
           return save;
        }
    }
}
