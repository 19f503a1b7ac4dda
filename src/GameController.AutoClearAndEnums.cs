/*
 * Runs a debug auto-player and holds static prices, drop rates and enums. The player turns the
 * shooter through an angle range while entries from DebugAutoClearYosokuSet collect in
 * debugAutoClearDataList. It scores each entry by placing bubbleDebugAutoClearDummy there and
 * flood-filling the hex grid. DebugAutoClearEvaluteArroundSub and DebugDeleteRangeCheck raise
 * flags in a DebugAutoClearEvaluteData and mark cells through autoClearEvaulted.
 * DebugAutoClearEvaluteArround turns those flags into points. One top-scoring entry is picked at
 * random, copied into the yosoku fields and shot.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public partial class GameController : MonoBehaviour
{
    /// <summary>
    /// Advances the auto-player by one step per call, cycling through waiting, sweeping and
    /// shooting by way of debugAutoClearIsWaitingShootFlg and debugAutoClearThinkingFlg. It does
    /// nothing unless DebugMode and DebugAutoClearMode are both on, and it pauses while the
    /// continue dialog is shown or the game is over or cleared.
    /// </summary>
    private void DebugAutoClearCheck()
    {
        if (!DebugMode)
        {
            return;
        }       

        if (!DebugAutoClearMode)
        {
            return;
        }

        // On StageType 0 nothing starts until firstFlg is set.
        if(StageType == 0)
        {
            if(firstFlg == false)
            {
                return;
            }
        }

        if (continueDialog.gameObject.activeSelf)
        {
            return;
        }

        if (GameOverFlg)
        {
            return;
        }

        if (ClearFlg)
        {
            return;
        }

        // A new sweep begins only when tapFlg and shootFlg are both clear and
        // debugAutoClearMovingFlg equals debugAutoClearHitEndFlg. The angle is then reset to
        // debugAutoClearRotateAngleCustom, and the entry list and yosokuCount start empty.
        if (debugAutoClearIsWaitingShootFlg)
        {
            if(tapFlg == false && shootFlg == false && debugAutoClearMovingFlg == debugAutoClearHitEndFlg)
            {
                debugAutoClearIsWaitingShootFlg = false;
                debugAutoClearThinkingFlg = true;
                shootBubble.transform.parent.transform.localEulerAngles = new Vector3(0f, 0f, debugAutoClearRotateAngleCustom);
                debugAutoClearDataList = new List<DebugAutoClearData>();
                yosokuCount = 0;
            }            
        }

        if (debugAutoClearThinkingFlg)
        {
            // Each sweep call sets tapFlg and shootCheck and lowers the parent's z angle by
            // debugAutoClearRotateSpeedCustom degrees per unscaled second.
            tapFlg = true;

            shootBubble.transform.parent.transform.Rotate(0f, 0f, - debugAutoClearRotateSpeedCustom * Time.unscaledDeltaTime);

            shootCheck = true;

            yosokuCount++;
            // The first sweep call only turns and returns, so the end test begins on the second
            // call.
            if(yosokuCount == 1)
            {
                return;
            }

            // Unity reads z back in the range 0 to 360, so the sweep ends only after z wraps past
            // 0 and falls to 360 minus the start angle. The 150 floor stops the early values below
            // the start angle from ending it. Example: a start of 70 turns down to 0, wraps near
            // 360, and ends at the first check at 290 or below.
            if (shootBubble.transform.parent.transform.localEulerAngles.z <= 360f - debugAutoClearRotateAngleCustom)
            {
                if (shootBubble.transform.parent.transform.localEulerAngles.z >= 150f)
                {
                    debugAutoClearThinkingFlg = false;

                    // On StageType 0 this flag makes the next sweep wait until
                    // debugAutoClearHitEndFlg matches it.
                    if (StageType == 0)
                    {
                        debugAutoClearMovingFlg = true;
                    }

                    debugAutoClearIsWaitingShootFlg = true;

                    shootChangeTimer = -1f;
                    shootChangeFlg = false;

                    // Each entry's fields are copied into the yosoku fields before scoring,
                    // because DebugAutoClearEvaluteArround reads yosokuBubble and yosokuBubblePos
                    // for its height bonus. The shot colour is scored first. When moves is above 1
                    // and shootColorSub differs, that colour is scored as well; it is kept only if
                    // strictly higher, and then isTrade is set.
                    DebugAutoClearData nosordDAC = null;
                    for (int j = 0; j < debugAutoClearDataList.Count; j++)
                    {
                        int Max = 0;
                        nosordDAC = debugAutoClearDataList[j];

                        yosokuBubble = nosordDAC.yosokuBubble;
                        yosokuBubblePos = nosordDAC.yosokuBubblePos;
                        yosokuPos = nosordDAC.yosokuPos;
                        yosokuVec = nosordDAC.yosokuVec;

                        int orignShootColor = 0;
                        int subShootColor = 0;

                        bubbleDebugAutoClearDummy.Initilize(null, shootColor, yosokuPos.x, yosokuPos.y);
                        DebugAutoClearEvaluteArround(ref orignShootColor, shootColor, bubbleDebugAutoClearDummy.PositionX,bubbleDebugAutoClearDummy.PositionY);
                        Max = orignShootColor;

                        if(moves > 1 && shootColor != shootColorSub)
                        {
                            bubbleDebugAutoClearDummy.Initilize(null, shootColorSub, yosokuPos.x, yosokuPos.y);
                            DebugAutoClearEvaluteArround(ref subShootColor, shootColorSub, bubbleDebugAutoClearDummy.PositionX, bubbleDebugAutoClearDummy.PositionY);

                            if (subShootColor > orignShootColor)
                            {
                                Max = subShootColor;
                                nosordDAC.isTrade = true;
                            }
                        }

                        nosordDAC.PointSet(Max);                        
                    }

                    // Swaps entries j and k whenever k's point is lower, which leaves the list in
                    // descending point order. Example: points 3,1,2 end up as 3,2,1.
                    for(int j = 0;j< debugAutoClearDataList.Count; j++)
                    {
                        for (int k = 0; k < debugAutoClearDataList.Count; k++)
                        {
                            if (debugAutoClearDataList[k].point < debugAutoClearDataList[j].point)
                            {
                                DebugAutoClearData copyDAC = debugAutoClearDataList[j];
                                debugAutoClearDataList[j] = debugAutoClearDataList[k];
                                debugAutoClearDataList[k] = copyDAC;
                            }
                        }
                    }

                    // After the descending sort the first entry sets pointJ to the top score, so
                    // listNode gathers exactly the entries tied for that score, provided it is at
                    // least -100. Example: points 40,40,25 give two entries.
                    int pointJ = -100;
                    List<DebugAutoClearData> listNode = new List<DebugAutoClearData>();
                    for (int j = 0; j < debugAutoClearDataList.Count; j++)
                    {
                        if(debugAutoClearDataList[j].point >= pointJ )
                        {
                            listNode.Add(debugAutoClearDataList[j]);
                            pointJ = debugAutoClearDataList[j].point;
                        }
                    }

                    // Random.Range with int bounds excludes the upper bound, so any tied entry can
                    // be chosen.
                    nosordDAC = listNode[UnityEngine.Random.Range(0, listNode.Count)];

                    yosokuBubble = nosordDAC.yosokuBubble;
                    yosokuBubblePos = nosordDAC.yosokuBubblePos;
                    yosokuPos = nosordDAC.yosokuPos;
                    yosokuVec = nosordDAC.yosokuVec;

                    // For an entry that scored higher with the sub colour, ShootChangeButton and
                    // ShootChangeEnd run before Shoot, with shootChangeTimer forced to -1 before
                    // each call.
                    if (nosordDAC.isTrade)
                    {
                        shootChangeTimer = -1f;
                        ShootChangeButton();
                        shootChangeTimer = -1f;
                        ShootChangeEnd();
                    }

                    Shoot();
                    yosokuObj.SetActive(false);
                    shootBubbleTemp.gameObject.SetActive(false);
                    HitBubbleYosoku(false);
                }

            }
        }
    }

    /// <summary>
    /// Wraps one entry's cell, bubble, vector and bubble position in a DebugAutoClearData and
    /// appends it to the list that is scored at the end of the sweep.
    /// </summary>
    private void DebugAutoClearYosokuSet(Vector2Int yosokuPos, GameObject yosokuBubble, Vector3 yosokuVec, Vector2Int yosokuBubblePos)
    {
        if (!DebugAutoClearMode)
        {
            return;
        }

        DebugAutoClearData dac = new DebugAutoClearData(yosokuPos, yosokuBubble, yosokuVec, yosokuBubblePos);
        debugAutoClearDataList.Add(dac);
    }

    /// <summary>
    /// Scores the dummy's colour at cell (x, y). It first clears autoClearEvaulted on every cell,
    /// then floods outward from the dummy and adds bonuses to point, which the shown callers start
    /// at 0.
    /// </summary>
    private void DebugAutoClearEvaluteArround(ref int point,int sb,int x, int y)
    {
        // Odd rows hold one cell fewer than even rows, so their last column is skipped. The flood
        // passes the same row widths as xMaxS.
        for (int i = 0, maxY = bubbleList.Count; i < maxY; i++)
        {
            for (int j = 0, maxX = mapSizeX; j < maxX; j++)
            {
                if (i % 2 == 1)
                {
                    if (j >= mapSizeX - 1)
                    {
                        continue;
                    }
                }
                bubbleList[i][j].autoClearEvaulted = false;
            }
        }

        DebugAutoClearEvaluteData dace = new DebugAutoClearEvaluteData();

        DebugAutoClearEvaluteArroundSub(ref point,this.bubbleDebugAutoClearDummy, sb,dace, x, y);

        // The clear-colour, adhesion and erase bonuses count only when a same-colour match was
        // found. The growth, break and hit-point bonuses count regardless.
        if (dace.isSame)
        {
            point += sameScore;

            if (dace.isClearColor)
            {
                point += clearColorScore;
            }

            if (dace.isAdhension)
            {
                point += adhensionScore;
            }

            if (dace.isErase)
            {
                point += eraseScore;

                // On StageType 0 with clearGrowthMax at or below 0, an erasing spot whose bubble
                // sits at world y 5.5 or lower gains the row count minus its row. Example: 12 rows
                // and row 3 add 9.
                if(StageType == 0 && clearGrowthMax <= 0)
                {
                    if ((5.5f) >= yosokuBubble.transform.position.y)
                    {
                        point += (bubbleList.Count - yosokuBubblePos.y);
                    }
                }
            }
        }

        if (dace.isClearGrowth)
        {
            point += clearGrowthScore;
        }

        if (dace.isBreakSideAll)
        {
            point += breakSideAllScore;
        }

        if (dace.isBreakRound)
        {
            point += breakRoundScore;
        }

        if (dace.isHitPoint)
        {
            point += hitPointScore;
        }

        // A needle touched directly from the dummy sets the whole score to 0, overriding every
        // bonus.
        if (dace.isNeedle)
        {
            point = 0;
        }
    }

    /// <summary>
    /// Flood-fills from (x, y) over an offset grid. An odd row's neighbours above and below are
    /// columns x and x+1, while an even row's are x-1 and x. Each recursive call passes the grid
    /// cell at the current (x, y) as the next oldBubble. point is never changed here.
    /// </summary>
    private void DebugAutoClearEvaluteArroundSub(ref int point, Bubble oldBubble,int sb, DebugAutoClearEvaluteData daceData,int x, int y)
    {
        // From an odd row, the even rows above and below are bounded by mapSizeX, and the row
        // itself by mapSizeX - 1.
        if (y % 2 == 1)
        {
            if (DebugDeleteRangeCheck(daceData, oldBubble, x, y, x, y - 1, mapSizeX))
            {
                DebugAutoClearEvaluteArroundSub(ref point, bubbleList[y][x],sb, daceData, x, y - 1);
            }
            if (DebugDeleteRangeCheck(daceData, oldBubble, x, y, x + 1, y - 1, mapSizeX))
            {
                try
                {
                    DebugAutoClearEvaluteArroundSub(ref point, bubbleList[y][x],sb, daceData, x + 1, y - 1);
                }
                catch (Exception)
                {
                    Debug.Log("");
                }
            }
            if (DebugDeleteRangeCheck(daceData, oldBubble, x, y, x + 1, y, mapSizeX - 1))
            {
                DebugAutoClearEvaluteArroundSub(ref point, bubbleList[y][x],sb, daceData, x + 1, y);
            }
            if (DebugDeleteRangeCheck(daceData, oldBubble, x, y, x + 1, y + 1, mapSizeX))
            {
                DebugAutoClearEvaluteArroundSub(ref point, bubbleList[y][x],sb, daceData, x + 1, y + 1);
            }
            if (DebugDeleteRangeCheck(daceData, oldBubble, x, y, x, y + 1, mapSizeX))
            {
                DebugAutoClearEvaluteArroundSub(ref point, bubbleList[y][x],sb, daceData, x, y + 1);
            }
            if (DebugDeleteRangeCheck(daceData, oldBubble, x, y, x - 1, y, mapSizeX - 1))
            {
                DebugAutoClearEvaluteArroundSub(ref point, bubbleList[y][x],sb, daceData, x - 1, y);
            }
        }
        else
        {
            // From an even row, the odd rows above and below are bounded by mapSizeX - 1, and the
            // row itself by mapSizeX.
            if (DebugDeleteRangeCheck(daceData, oldBubble, x, y, x - 1, y - 1, mapSizeX - 1))
            {
                DebugAutoClearEvaluteArroundSub(ref point, bubbleList[y][x],sb, daceData, x - 1, y - 1);
            }
            if (DebugDeleteRangeCheck(daceData, oldBubble, x, y, x, y - 1, mapSizeX - 1))
            {
                DebugAutoClearEvaluteArroundSub(ref point, bubbleList[y][x],sb, daceData, x, y - 1);
            }
            if (DebugDeleteRangeCheck(daceData, oldBubble, x, y, x + 1, y, mapSizeX))
            {
                DebugAutoClearEvaluteArroundSub(ref point, bubbleList[y][x],sb, daceData, x + 1, y);
            }
            if (DebugDeleteRangeCheck(daceData, oldBubble, x, y, x, y + 1, mapSizeX - 1))
            {
                DebugAutoClearEvaluteArroundSub(ref point, bubbleList[y][x],sb, daceData, x, y + 1);
            }
            if (DebugDeleteRangeCheck(daceData, oldBubble, x, y, x - 1, y + 1, mapSizeX - 1))
            {
                DebugAutoClearEvaluteArroundSub(ref point, bubbleList[y][x],sb, daceData, x - 1, y + 1);
            }
            if (DebugDeleteRangeCheck(daceData, oldBubble, x, y, x - 1, y, mapSizeX))
            {
                DebugAutoClearEvaluteArroundSub(ref point, bubbleList[y][x],sb, daceData, x - 1, y);
            }
        }
    }

    /// <summary>
    /// Tests one neighbour (x, y), records its effects in daceData, and returns true only when the
    /// flood should continue into it. While needleHitFlg is set, every test fails, so no flood
    /// happens.
    /// </summary>
    private bool DebugDeleteRangeCheck(DebugAutoClearEvaluteData daceData, Bubble oldBubble,int xO,int yO, int x,int y,int xMaxS)
    {
        if (needleHitFlg)
        {
            return false;
        }

        // xMaxS is the width of row y: mapSizeX for even rows and mapSizeX - 1 for odd rows.
        if (x >= 0 && y >= 0 && x < xMaxS && y < bubbleList.Count)
        {
            if (bubbleList[y][x].noneFlg == false)
            {
                if (bubbleList[y][x].autoClearEvaulted == false)
                {                    
                    // A non-empty cell is marked on its first visit whether or not it matches, so
                    // it is never tested again in this evaluation, and this is what ends the
                    // recursion.
                    bubbleList[y][x].autoClearEvaulted = true;

                    // A growth sub-cell finds its main growth bubble through clearGrowthIndex. It
                    // flags growth when that bubble's colorSubType equals the dummy's type.
                    if (bubbleList[y][x].clearGrowthSub == true)
                    {
                        int growX = clearGrowthBubbleList[bubbleList[y][x].clearGrowthIndex].PositionX;
                        int growY = clearGrowthBubbleList[bubbleList[y][x].clearGrowthIndex].PositionY;
                        if (bubbleList[growY][growX].colorSubType == (int)bubbleDebugAutoClearDummy.bubbleType)
                        {
                            daceData.isClearGrowth = true;
                        }                        
                    }

                    // The break and hit-point flags are raised for any visited non-empty
                    // neighbour, matching or not. The needle flag needs the dummy as oldBubble.
                    if (bubbleList[y][x].bubbleType == Bubble.BubbleType.BreakSideAll)
                    {
                        daceData.isBreakSideAll = true;
                    }

                    if (bubbleList[y][x].bubbleType == Bubble.BubbleType.BreakRound)
                    {
                        daceData.isBreakRound = true;
                    }

                    if (bubbleList[y][x].hitPoint > 0)
                    {
                        daceData.isHitPoint = true;
                    }

                    if (bubbleList[y][x].bubbleType == Bubble.BubbleType.Needle && oldBubble == bubbleDebugAutoClearDummy)
                    {
                        daceData.isNeedle = true;
                    }

                    // A match is any of three cases: both are normal bubbles of the same type;
                    // neither is Invisible and one's type equals the other's colorSubType; or
                    // neither is Invisible and both share a non-zero colorSubType. && binds
                    // tighter than ||, so each case is a whole conjunction.
                    if (oldBubble.bubbleType == bubbleList[y][x].bubbleType && bubbleList[y][x].NormalBubbleCheck() && oldBubble.NormalBubbleCheck() ||
                        (oldBubble.bubbleType != Bubble.BubbleType.Invisible && bubbleList[y][x].bubbleType != Bubble.BubbleType.Invisible && ((int)oldBubble.bubbleType == bubbleList[y][x].colorSubType || oldBubble.colorSubType == (int)bubbleList[y][x].bubbleType)) ||
                        (oldBubble.bubbleType != Bubble.BubbleType.Invisible && bubbleList[y][x].bubbleType != Bubble.BubbleType.Invisible && oldBubble.colorSubType != 0 && oldBubble.colorSubType == bubbleList[y][x].colorSubType))
                    {
                        // Only cells that pass BreakCheck count. The erase flag also needs
                        // GuideRayCastDoubleCheck to pass at this cell.
                        if (bubbleList[y][x].BreakCheck())
                        {
                            if (GuideRayCastDoubleCheck(x,y))
                            {
                                daceData.isErase = true;
                            }

                            if (bubbleList[y][x].bubbleType == Bubble.BubbleType.ClearColor)
                            {
                                daceData.isClearColor = true;
                            }

                            if (bubbleList[y][x].bubbleType == Bubble.BubbleType.Adhesion)
                            {
                                daceData.isAdhension = true;
                            }

                            daceData.isSame = true;

                            // The flood enters this cell only if oldBubble's own position lies
                            // within this row's width and the grid's row count.
                            if (oldBubble.PositionX >= 0 && oldBubble.PositionY >= 0 && oldBubble.PositionX < xMaxS && oldBubble.PositionY < bubbleList.Count)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

    public static int StageNumber = 1;

    public static int ItemPenetrationPrice = 15;
    public static int ItemColorChangePrice = 25;
    public static int ItemAlmightyPrice = 15;
    public static int ItemTriplePrice = 10;
    public static int ItemReflectPrice = 10;
    public static int RepairPrice = 10;
    public static int PlusBallPrice = 9;
    public static int ContinuePrice = 10;
    public static int ContinuePrice2 = 10;

    private static int CycleStageNum = -1;

    /// <summary>
    /// Enum members take values from 0 in declaration order, so inserting a member shifts every
    /// later value wherever the enum is cast to int.
    /// </summary>
    public enum Cat1Motion
    {
        Normal,
        Aim,
        Throw,
        Finish
    }
    public enum Cat2Motion
    {
        Normal,
        Trade
    }

    public enum EraseEffectName
    {
        Green,
        Yellow,
        Red,
        Purple,
        Blue,
        LightBlue,
        BreakRound,
        BreakSideAll,
        HitBreak,
        EnduranceAll,
        Infection,
        ChangeColorRound,
        Unrivaled,
        Almighty,
        Adhention,
        Needle,
    }

    public enum LogoEffectName
    {
        Good,
        Great,
        Excellent,
        FinishEffect,
        ClearColor,
        ClearDrop,
        ClearRotate,
        ClearGrowth,
        StarGet
    }

    public enum NormalEffectName
    {
        BreakRound,
        BreakSideAll,
        RotateRight,
        RotateLeft,
        Infection,
        Invisible,
        Unrivaled,
        HitBreak1,
        HitBreak2,
        ChangeColorRound,
        Needle,
    }

    public static class SplitChar
    {
        public const char Stage = ';';
        public const char Mass = '.';
    }

    public enum TutorialFirstName
    {
        Stage1,
        Stage2,
        Stage3,
        Stage4,
        Stage5,
        Stage7,
        Stage8,
        Stage10,
        Stage12,
        Stage15,
        Stage16,
        Stage18,
        Stage21,
        Stage29,
        Stage30,
        Stage42,
        Stage43,
        Stage48,
        Stage77,
        StageCycle,
        Stage163,
        Stage169,
        Stage271,
        Stage280,
    }

    public enum TutorialSecondName
    {
        Stage5,
        Stage7,
        Stage11,
        Stage14,
        Stage16,
        Stage20,
        StageCycle,
    }

    public static int getAllCount = 100;

    /// <summary>
    /// The seven rates sum to 100, the value of getAllCount: 2+2+1+7+6+10+72.
    /// </summary>
    public static int almightyGetRate = 2;
    public static int penetarationGetRate = 2;
    public static int colorChangeGetRate = 1;
    public static int lifeGetRate = 7;
    public static int ticketGetRate = 6;
    public static int diamondGetRate = 10;
    public static int diamondPieceGetRate = 72;

    private static int DebugAutoClearLoopMax = 10;

    private static int DebugAutoClearLoopNow = -10 ;
}
