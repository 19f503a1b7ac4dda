/*
 * Grows and polices the cycle-mode board and hosts the reward-video offers, stage-preview scroll,
 * pause key, ads and debug controls. CycleAddBubbleCoroutine shakes the board, then, when
 * cycleContinueLine is zero and cycleAddLine is even, puts two new rows in front of bubbleList,
 * seeds one special bubble chosen by score thresholds, and renumbers every bubble's
 * PositionX/PositionY from its list indices. LineOverChack, CycleBubbleAllDeleteChack and
 * CycleBubbleAddChack scan that same bubbleList to raise game over or the pinch warning, grant the
 * all-clear bonus, or set cycleAddTimer to cycleAddTime. The boost-retry and first-almighty offers
 * roll a SaveData percentage, spend a SaveData allowance on confirm, and log the video to
 * GameHistory. The remaining methods ease moveParent along a sigmoid curve, toggle the pause
 * dialog on Escape, pick the interstitial object by mode, and run the debug auto-clear loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JALNEDOR;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class GameController : MonoBehaviour
{
    IEnumerator CycleAddBubbleCoroutine(Action endAction)
    {
        // The shake runs until the summed Time.deltaTime reaches cycleAddBubbleShafulTime, so its
        // length is in seconds regardless of frame rate.
        float time = cycleAddBubbleShafulTime;
        float timer = 0;
        // The parent's starting position is kept so each frame's offset is relative to it and the
        // board can be put back exactly once the shake ends.
        Vector3 parentPosition = bubble.transform.parent.transform.localPosition;
        // Sine phase. It grows by a fixed step per frame rather than per second, so the shake
        // frequency follows the frame rate.
        float count = 0;
        while(true)
        {
            timer += Time.deltaTime;
            if(timer >= time)
            {
                break;
            }
            count += cycleAddBubbleShafulSpeed;
            // Only x moves, by up to cycleAddBubbleShafulWight either way. For example, with a
            // step of 0.5, after three frames the phase is 1.5 and sin(1.5) is about 0.997, so the
            // board sits almost at full amplitude.
            bubble.transform.parent.transform.localPosition = new Vector3(parentPosition.x + Mathf.Sin(count) * cycleAddBubbleShafulWight, parentPosition.y, parentPosition.z);
            yield return null;
        }
        bubble.transform.parent.transform.localPosition = parentPosition;
        
        // A half-second pause separates the end of the shake from the row insertion.
        yield return new WaitForSeconds(0.5f);

        if (cycleContinueLine <= 0)
        {
            // Adding 2 leaves the parity of cycleAddLine unchanged, so whether the even test below
            // passes depends on the value cycleAddLine already had.
            cycleAddLine += 2;
        }

        // Rows are inserted only when no continue rows remain to be used up.
        if (cycleAddLine % 2 == 0 && cycleContinueLine == 0)
        {
            // This is the same list object as bubbleList. Its rows are appended after the new ones
            // further down, and its first bubble anchors every new bubble's position, so it must
            // hold at least one row with one bubble.
            var nExistingLine = bubbleList;
            var nAddLine = new List<List<Bubble>>();

            // Each insertion makes two rows. Row 0 gets 11 bubbles and row 1 gets 10, shifted by
            // 0.255 so the rows stagger.
            var nAddMax = 2;
            var nBreakFlg = false;
            var nBreakIndex = 0;
            var nBreakColumn = 0;

            // Each special kind has its own score threshold, which is raised by its step when it
            // fires, so one insertion can trigger each kind at most once. The later checks require
            // the earlier flags to be false, so at most one kind is placed per insertion, in the
            // priority order break, around-break, color change.
            if (score >= addLineBreakScore)
            {
                addLineBreakScore += lineBreakScore;
                nBreakFlg = true;

                // Odd rows hold 10 bubbles and even rows hold 11, so the
                // column range depends on which of the two new rows was picked.
                nBreakIndex = UnityEngine.Random.Range(0, nAddMax);
                int nRowWidth = (nBreakIndex % 2 == 1) ? 10 : 11;
                nBreakColumn = UnityEngine.Random.Range(0, nRowWidth);
            }

            var nAroundBreakFlg = false;
            var nAroundBreakType = 0;
            if (score >= addAroundBreakScore && !nBreakFlg)
            {
                addAroundBreakScore += aroundBreakScore;
                nAroundBreakFlg = true;
                // aroundBreakTypeRate holds cumulative bounds, and its last entry is the exclusive
                // top of the integer roll. With bounds {50, 80, 100}, rolls 0–49 give type 1,
                // 50–79 give type 2, and 80–99 give type 3.
                int nAroundRate = UnityEngine.Random.Range(0, aroundBreakTypeRate[aroundBreakTypeRate.Length - 1]);
                if (0 <= nAroundRate && nAroundRate < aroundBreakTypeRate[0])
                {
                    nAroundBreakType = 1;
                }else if (aroundBreakTypeRate[0] <= nAroundRate && nAroundRate < aroundBreakTypeRate[1])
                {
                    nAroundBreakType = 2;
                }
                else
                {
                    nAroundBreakType = 3;
                }
            }
            var nAroundBreakIndex = 0;
            var nAroundBreakColumn = 0;
            var nAroundRowWidth = 0;
            // Type 1 picks one cell. Type 2 picks a column no higher than width minus 2, so the
            // pair column and column+1 stays inside the row. Type 3 fixes the 10-wide row 1 and
            // also marks row 0 at column+1, which fits because row 0 is 11 wide.
            switch (nAroundBreakType)
            {
                case 1:
                    nAroundBreakIndex = UnityEngine.Random.Range(0, nAddMax);
                    nAroundRowWidth = (nAroundBreakIndex % 2 == 1) ? 10 : 11;
                    nAroundBreakColumn = UnityEngine.Random.Range(0, nAroundRowWidth);
                    break;
                case 2:
                    nAroundBreakIndex = UnityEngine.Random.Range(0, nAddMax);
                    nAroundRowWidth = (nAroundBreakIndex % 2 == 1) ? 10 : 11;
                    nAroundBreakColumn = UnityEngine.Random.Range(0, nAroundRowWidth-1);
                    break;
                case 3:
                    nAroundBreakIndex = 1;
                    nAroundRowWidth = (nAroundBreakIndex % 2 == 1) ? 10 : 11;
                    nAroundBreakColumn = UnityEngine.Random.Range(0, nAroundRowWidth-1);
                    break;
                default:
                    break;
            }         

            var nColorChangeFlg = false;
            var nColorChangeIndex = 0;
            var nColorChangeColumn = 0;
            if (score >= addColorChangeScore && !nBreakFlg && !nAroundBreakFlg)
            {
                addColorChangeScore += colorChangeScore;
                nColorChangeFlg = true;

                nColorChangeIndex = UnityEngine.Random.Range(0, nAddMax);
                int nRowWidth = (nColorChangeIndex % 2 == 1) ? 10 : 11;
                nColorChangeColumn = UnityEngine.Random.Range(0, nRowWidth);
            }

            // The new rows sit above the current top row: row 0 at two RangeY spacings and row 1
            // at one spacing. Both start at the x of the existing first bubble.
            for (int i = 0, iMax = nAddMax; i < iMax; i++)
            {

            int nRowWidth = (i % 2 == 1) ? 10 : 11;

            float nRowShiftX = (i % 2 == 1) ? 0.255f : 0;

                var nLine = new List<Bubble>();

                for (int j = 0, jMax = nRowWidth; j < jMax; j++)
                {
                    Bubble nBubble = Instantiate(bubble);
                    nBubble.transform.SetParent(bubble.transform.parent);
                    nBubble.transform.localScale = bubble.transform.localScale;
                    nBubble.transform.localPosition
                        = new Vector3(nExistingLine[0][0].transform.localPosition.x + j * RangeX + nRowShiftX,
                        nExistingLine[0][0].transform.localPosition.y + ((iMax - i) * RangeY),
                        nExistingLine[0][0].transform.localPosition.z);

                    // Every new bubble first receives type "&". A special type, if its cell
                    // matches, then overwrites the returned type number.
                    var nType = "&";
                    var nTypeNum = BubbleTypeSet(nBubble, nType, j, i);

                    #region 飛散ボールのブレイク
                    if (nAroundBreakFlg)
                    {
                        switch (nAroundBreakType)
                        {
                            case 1:
                                if (i == nAroundBreakIndex && j == nAroundBreakColumn)
                                {
                                    nTypeNum = BubbleTypeSet(nBubble, "7", j, i);
                                }
                                break;
                            case 2:
                                // The condition marks two neighbouring cells in the chosen row:
                                // column and column+1.
                                if (i == nAroundBreakIndex && j == nAroundBreakColumn || i == nAroundBreakIndex && j == nAroundBreakColumn + 1)
                                {
                                    nTypeNum = BubbleTypeSet(nBubble, "7", j, i);
                                }
                                break;
                            case 3:
                                // The condition marks the same pair, plus the cell at column+1 in
                                // the row above (index 0).
                                if (i == nAroundBreakIndex && j == nAroundBreakColumn || i == nAroundBreakIndex && j == nAroundBreakColumn + 1 || i == nAroundBreakIndex - 1 && j == nAroundBreakColumn + 1)
                                {
                                    nTypeNum = BubbleTypeSet(nBubble, "7", j, i);
                                }
                                break;
                        }
                    }
                    #endregion
                    // The break bubble, type "8", is placed at the single cell chosen when its
                    // score threshold fired.
                    if (nBreakFlg && i == nBreakIndex && j == nBreakColumn)
                    {
                        nTypeNum = BubbleTypeSet(nBubble, "8", j, i);
                    }
                    if (nColorChangeFlg && i == nColorChangeIndex && j == nColorChangeColumn)
                    {
                        nTypeNum = BubbleTypeSet(nBubble, "9", j, i);
                    }

                    // Bubbles are activated only after their type is final, so they never appear
                    // with the interim "&" type.
                    nBubble.gameObject.SetActive(true);

                    nLine.Add(nBubble);

                    #region RegionReflect
                    // In 10-wide rows, each edge bubble (column 0 or 9) gets a sideDummy child
                    // offset one RangeX outward and a kinematic, gravity-free Rigidbody. Both
                    // steps are skipped when the clone already carries a Rigidbody.
                    if (i % 2 == 1)
                    {
                        if(j == 0 || j == 9)
                        {
                            Rigidbody nRigidbody = nBubble.GetComponent<Rigidbody>();
                            if (nRigidbody == null)
                            {
                                GameObject nDummy = Instantiate(sideDummy);
                                nDummy.transform.SetParent(nBubble.transform);
                                nDummy.transform.localScale = sideDummy.transform.localScale;
                                // The dummy is first placed at the bubble's world position, so the
                                // following local offset is measured from the bubble's centre.
                                nDummy.transform.position = nBubble.transform.position;
                                Vector3 nDummyPos = nDummy.transform.localPosition;
                                if (j == 0)
                                {
                                    nDummy.transform.localPosition = new Vector3(nDummyPos.x - RangeX, nDummyPos.y, nDummyPos.z);
                                }
                                else
                                {
                                    nDummy.transform.localPosition = new Vector3(nDummyPos.x + RangeX, nDummyPos.y, nDummyPos.z);
                                }
                                nDummy.gameObject.SetActive(true);

                                // The new component is stored on the bubble's rigidBody field and
                                // then fetched again so it can be configured.
                                nBubble.rigidBody = nBubble.gameObject.AddComponent<Rigidbody>();
                                nRigidbody = nBubble.GetComponent<Rigidbody>();
                                nRigidbody.useGravity = false;
                                nRigidbody.isKinematic = true;
                            }
                        }
                    }
                    #endregion
                }

                nAddLine.Add(nLine);
            }
            #region Add List Dummy
            // The old rows follow the two new ones, so each old row's index grows by 2.
            for (int i = 0, iMax = nExistingLine.Count; i < iMax; i++)
            {
                nAddLine.Add(nExistingLine[i]);
            }
            #endregion
            #region リスト更新
            bubbleList = nAddLine;
            #region 位置の更新
            // Indices are the source of truth for grid coordinates. After an insertion every old
            // bubble's PositionY is 2 higher, and its PositionX equals its column in the list.
            for (int i = 0, iMax = bubbleList.Count; i < iMax; i++)
            {
                for (int j = 0, jMax = bubbleList[i].Count; j < jMax; j++)
                {
                    bubbleList[i][j].PositionX = j;
                    bubbleList[i][j].PositionY = i;
                }
            }
            #endregion
            #endregion
            #region 存在リストに配置するだけで実体のないGo連携リストの整理
            RecreateBubblrList();
            #endregion
        }

        // Pending continue rows are used up two per call and clamped at zero. For example, 3
        // becomes 1, then -1, which is clamped to 0.
        if (cycleContinueLine > 0)
        {
            cycleContinueLine -= 2;
            if (cycleContinueLine < 0)
            {
                cycleContinueLine = 0;
            }
        }

        yield return null;

        // The callback runs one frame after the board work and is called without a null check.
        endAction();
    }

    void RecreateBubblrList()
    {
        for (int i = 0, iMax = bubbleList.Count; i < iMax; i++)
        {
            for (int j = 0, jMax = bubbleList[i].Count; j < jMax; j++)
            {
                if(bubbleList[i][j].deleteCheckFlg && bubbleList[i][j].dropCheckFlg && bubbleList[i][j].noneFlg)
                {
                }
            }
        }
    }

    public void LineOverChack()
    {
        // The scan is skipped while a shot is in flight.
        if (shootFlg)
        {
            return;
        }
        // 1000 is a sentinel for "no active bubble". Both tests below ignore it, so an empty board
        // raises neither game over nor pinch.
        float nOverLine = 1000;
        for (int i = 0, iMax = bubbleList.Count; i < iMax; i++)
        {
            for (int j = 0, jMax = bubbleList[i].Count; j < jMax; j++)
            {
                if (bubbleList[i][j].gameObject.activeSelf)
                {
                    if (bubbleList[i][j].transform.position.y < nOverLine)
                    {
                        nOverLine = bubbleList[i][j].transform.position.y;
                    }
                }
            }
        }

        // Game over fires when the lowest active bubble in world y drops below underLine. The
        // gameOverDialogShown test stops this from firing again once the dialog is up.
        if (nOverLine < underLine.transform.position.y && nOverLine != 1000 && !gameOverDialogShown)
        {
            GameOverFlg = true;
            cycleAddFlag = false;
            tapFlg = false;
        }
        // The pinch band reaches pinchLineNum row spacings above underLine. Entering it starts the
        // pinch animation (speed 1), and leaving it pauses the animation (speed 0).
        if (nOverLine < underLine.transform.position.y + pinchLineNum * RangeY && nOverLine != 1000 && !gameOverDialogShown)
        {
            pinchObj.SetActive(true);
            pinchEffect.speed = 1;
        }
        else
        {
            pinchObj.SetActive(false);
            pinchEffect.speed = 0;
        }
    }

    void PrintCycleHeader()
    {
        // The "#,0" format groups thousands with no decimals, so 12345 is shown as "12,345" under
        // a comma-separator culture.
        cycleScore.SetTextSprite(scoreAdd.ToString("#,0"));

        int nHour = Mathf.FloorToInt((cyclePlayTime / 60 / 60) % 60);
        int nMinute = Mathf.FloorToInt((cyclePlayTime / 60) % 60);
        int nSec = Mathf.FloorToInt((cyclePlayTime) % 60);
    }

    public void CycleItemAdd(int num)
    {
        // num is turned into an itemGet index by SaveData.PlantItemLoad, and that count is
        // incremented.
        itemGet[SaveData.PlantItemLoad(num)]++;
    }

    public void CycleItemScoreAdd()
    {
        score += cycleAddScore;
    }

    void CycleBubbleAllDeleteChack()
    {
        // The board counts as cleared until any active bubble is found.
        bool nAllBubbleDeleFlg = true;
        for (int i = 0, iMax = bubbleList.Count; i < iMax; i++)
        {
            for (int j = 0, jMax = bubbleList[i].Count; j < jMax; j++)
            {
                if (bubbleList[i][j].gameObject.activeSelf)
                {
                    nAllBubbleDeleFlg = false;
                }
            }
        }
        // The bonus is held back while rows are being added (addRunning), because the new rows may
        // still be hidden at that moment.
        if (nAllBubbleDeleFlg && !addRunning)
        {
            score += cycleAllDeleteScore;
            // This writes the same value that CycleBubbleAddChack writes to cycleAddTimer.
            cycleAddTimer = cycleAddTime;
            Debug.Log("All");
            // The template image is hidden and a clone is made under the same parent with its
            // local position and scale. Each clear therefore shows a fresh copy.
            allDeleteImage.SetActive(false);
            GameObject _obj = Instantiate(allDeleteImage);
            _obj.transform.SetParent(allDeleteImage.transform.parent);
            _obj.transform.localPosition = allDeleteImage.transform.localPosition;
            _obj.transform.localScale = allDeleteImage.transform.localScale;
            _obj.SetActive(true);
            SoundManager.PlaySe(SoundName.Se.ME_HighScore);
            skipShaful = true;
        }
    }

    void CycleBubbleAddChack()
    {
        if (addRunning)
        {
            return;
        }
        bool nLineOverFlg = false;
        int nTouchLine = 1;
        int nMinLine = 0;
        bool nNoneOnly = true;
        // The scan starts from the top-left bubble's local y, so bubbleList[0][0] must exist.
        float nUnderPos = bubbleList[0][0].gameObject.transform.localPosition.y;
        for (int i = 0, iMax = bubbleList.Count; i < iMax; i++)
        {
            for (int j = 0, jMax = bubbleList[i].Count; j < jMax; j++)
            {
                if (bubbleList[i][j].gameObject.activeSelf)
                {
                    if (nUnderPos > bubbleList[i][j].gameObject.transform.localPosition.y)
                    {
                        nUnderPos = bubbleList[i][j].gameObject.transform.localPosition.y;
                    }
                }
                if (bubbleList[i][j].gameObject.activeSelf && nMinLine > bubbleList[i][j].PositionY)
                {
                    nMinLine = bubbleList[i][j].PositionY;
                }
                // If every slot has noneFlg set, nNoneOnly stays true and the method returns
                // without acting.
                if (!bubbleList[i][j].noneFlg)
                {
                    nNoneOnly = false;
                }
            }
        }
        if (nNoneOnly)
        {
            return;
        }
        // This counts whole row spacings from the top row down to the lowest active bubble. For
        // example, with the top at 5.0, the lowest at 4.6 and RangeY 0.45, the result is 0.88,
        // truncated to 0. That is below nTouchLine, so the board counts as short.
        int nLineCount = (int)((bubbleList[0][0].gameObject.transform.localPosition.y - nUnderPos) / RangeY);
        if (nLineCount < nTouchLine)
        {
            nLineOverFlg = true;
        }
        // The test cycleAddTimer != cycleAddTime keeps the timer write and the log from repeating
        // on every call once they have happened.
        if (nLineOverFlg && cycleContinueLine == 0 && !addRunning && cycleAddTimer != cycleAddTime)
        {
            cycleAddTimer = cycleAddTime;
            Debug.Log("Add");
        }
    }

    public void CycleGameFirstServiceChack()
    {
        if(!CycleMode)
        {
            return;
        }
        // TutorialCycleFirst is set to 1 only at the end of CycleFirstBubbleCreateCol. Until that
        // coroutine finishes, this grant can run again.
        if(SaveData.TutorialCycleFirst != 0)
        {
            return;
        }

        // Fixed starting values are written into plant item slots 0 to 4. Every pot then reloads
        // so it shows them.
        SaveData.PlantItemRecord(0, 6);
        SaveData.PlantItemRecord(1, 0);
        SaveData.PlantItemRecord(2, 5);
        SaveData.PlantItemRecord(3, 3);
        SaveData.PlantItemRecord(4, 6);
        for(int i = 0,iMax = pots.Length; i < iMax; i++)
        {
            pots[i].Relode();
        }
        cycleFirstDialog.SetActive(true);
    }

    public void CycleFirstBubbleCreate()
    {
        StartCoroutine(CycleFirstBubbleCreateCol());
    }

    IEnumerator CycleFirstBubbleCreateCol()
    {
        // guardObject stays active for the whole spawn and is hidden only after the final wait.
        guardObject.SetActive(true);
        // Waves = PlantMaxPoint * 3 - 1. With PlantMaxPoint 5 there are 14 waves, and each wave
        // clones every entry of cycleFirstBubbleOriginals and then waits
        // cycleFirstBubbleCreatSpeedTime.
        for (int i = 0, iMax = (SaveData.PlantMaxPoint * 3) - 1; i < iMax; ++i)
        {
            for (int j = 0, jMax = cycleFirstBubbleOriginals.Length; j < jMax; j++)
            {
                Bubble nBubble = Instantiate(cycleFirstBubbleOriginals[j]);
                nBubble.gameObject.transform.SetParent(cycleFirstBubbleParent.transform);
                nBubble.gameObject.transform.localPosition = cycleFirstBubbleOriginals[j].transform.localPosition;
                nBubble.gameObject.transform.localScale = cycleFirstBubbleOriginals[j].transform.localScale;
                var nType = "&";
                var nTypeNum = BubbleTypeSet(nBubble, nType, 1, 1);

                // The roll has 20 outcomes. Values 0, 1 and 2 each have a 1/20 chance and turn the
                // bubble into type "7", "8" or "9" with its gimmick set. The other 17/20 stay "&".
                int nCycleRule = UnityEngine.Random.Range(0, 20);
                switch(nCycleRule)
                {
                    case 0:
                    case 1:
                    case 2:
                        {
                            if(nCycleRule == 0)
                            {
                                nType = "7";
                            }
                            if(nCycleRule == 1)
                            {
                                nType = "8";
                            }
                            if(nCycleRule == 2)
                            {
                                nType = "9";
                            }
                            nTypeNum = BubbleTypeSet(nBubble, nType, 1, 1);
                            GimmickTypeSet(nBubble, nType);
                        }

                        break;
                    default:
                        break;
                }

                nBubble.gameObject.SetActive(true);
            }
            yield return new WaitForSeconds(cycleFirstBubbleCreatSpeedTime);
        }

        yield return new WaitForSeconds(cycleFirstBubbleCreatWaitTime);
        // The first-run flag is saved only after the last wait, so leaving earlier leaves it at 0.
        SaveData.TutorialCycleFirst = 1;
        guardObject.SetActive(false);

        yield return null;
    }

    bool RateCheck(int result)
    {
        // Both counters go up on every call, before any check, whether or not a dialog opens.
        SaveData.AppRateCount++;
        SaveData.SecondAppRateCount++;

        // The first dialog needs the server switch (RateDialogUse == 1), no earlier rating, and a
        // count at the server threshold. Otherwise, while FirstAppRateFlg is 0, the second
        // dialog's Initialize decides using result and supplies the return value.
        if (ServerSave.RateDialogUse == 1 && SaveData.AppRateFlg == 0 && SaveData.AppRateCount >= ServerSave.RateDialogShowCount)
        {
            rateDialog.SetActive(true);
            return true;
        }
        else if (SaveData.FirstAppRateFlg == 0)
        {
            return secondRateDialog.Initialize(result);
        }
        return false;
    }

    /// <summary>
    /// Random.Range(0, 100) is compared with BoostRetryPercent, so the chance is percent / 100.
    /// The offer is also never shown in cycle mode.
    /// </summary>
    void BoostRetryResultJudge(bool isGameOver, bool isStarRest)
    {
        bool nShowFlg = false;
        // This is stored so BoostRetryButton can choose which of the two video objects to play.
        boostGameOver = isGameOver;

        var nWinPercent = SaveData.BoostRetryPercent;
        var nRand = UnityEngine.Random.Range(0, 100);
        bool nWinFlg = false;
        if(nRand < nWinPercent)
        {
            nWinFlg = true;
        }

        // Besides the roll, an offer needs a remaining allowance and either a game over or
        // isStarRest.
        if(nWinFlg && SaveData.BoostRetryRest > 0)
        {
            if (isGameOver || isStarRest)
            {
                nShowFlg = true;
            }
        }
        if (CycleMode)
        {
            nShowFlg = false;
        }
        // Both offer objects are given the same visibility.
        boostRetryClear.gameObject.SetActive(nShowFlg);
        boostRetryGameOver.gameObject.SetActive(nShowFlg);
    }

    public void BoostRetryButton()
    {
        // A second press is ignored once the retry has been confirmed.
        if(BoostRetryUseFlg)
        {
            return;
        }
        // Without a life, no video plays. boostCheck is cleared and the no-life dialog opens.
        if(!LifeManager.IsLifeHave())
        {
            boostCheck = false;
            noLifeDialog.SetActive(true);
            return;
        }

        if (boostGameOver)
        {
            boostRetryGameOver.VideoShow();
        }else
        {
            boostRetryClear.VideoShow();
        }
    }

    public void BoostRetryConfirm()
    {
        // BoostRetryInitialize reads this flag, adds one move, and clears it.
        BoostRetryUseFlg = true;

        // The decrement is guarded so the allowance stops at zero.
        if(SaveData.BoostRetryRest > 0)
        {
            SaveData.BoostRetryRest--;
        }

        // Any failure while logging history is swallowed, so the retry still runs. VideoTitleArray
        // is indexed by the enum value minus one.
        try{
            GameHistory.VideoType videoType = GameHistory.VideoType.BoostRetry;
            GameHistory.InsertVideo(GameHistory.VideoTitleArray[(int) videoType - 1], (int) videoType, 0, 1, StageNumber, moves, 0, string.Empty);
        }catch{
        }

        RetryButton();
    }

    void BoostRetryInitialize()
    {
        if(CycleMode)
        {
            return;
        }
		
        if(BoostRetryUseFlg)
        {
            // One extra move is granted. Clearing the flag makes the bonus apply once per
            // confirmed retry.
            moves++;
            BoostRetryUseFlg = false;
        }
    }

    public void StageChackFlgChange(bool value)
    {
        // Changes are ignored while moveParent sits below moNextPosition.y.
        if (moveParent.transform.localPosition.y < moNextPosition.y)
        {
            return;
        }

        stageChackFlg = value;
        upChackButtonGarde.SetActive(stageChackFlg);
    }

    public void StageChackUp()
    {
        if (!stageChackFlg)
        {
            return;
        }
        // The preview target is 2.25 units below moNextPosition.y, and both ends are clamped at 0.
        // For example, 1.5 gives a target of 0 (clamped from -0.75) and a distance of 1.5. A y of
        // 0 gives a distance of 0, and the method returns early.
        float nNextPos = moNextPosition.y;
        float nTobe = (moNextPosition.y - 2.25f);
        if (nTobe < 0)
        {
            nTobe = 0;
        }
        if (nNextPos < 0)
        {
            nNextPos = 0;
        }
        float nDistance = nNextPos - nTobe;
        if (nDistance == 0)
        {
            return;
        }

        // The timer grows by Time.deltaTime on each call and is capped at stageChackUpTime, which
        // keeps the rate between 0 and 1.
        stageChackUpTimer += Time.deltaTime;
        if (stageChackUpTimer > stageChackUpTime)
        {
            stageChackUpTimer = stageChackUpTime;
        }
        float nRate = stageChackUpTimer / stageChackUpTime;

        float posRate = 0;
        posRate = SigmoidRate(stageChackUpPow, nRate);

        // The board moves from nNextPos toward nTobe by the eased fraction of the distance.
        moveParent.transform.localPosition = new Vector3(moveParent.transform.localPosition.x, nNextPos - (nDistance * posRate), moveParent.transform.localPosition.z);
        Debug.Log("posRate : " + posRate);
    }

    public void StageChackDown()
    {
        if (!stageChackFlg)
        {
            return;
        }
        float nNextPos = moNextPosition.y;
        float nTobe = (moNextPosition.y - 2.25f);
        if (nTobe < 0)
        {
            nTobe = 0;
        }
        if (nNextPos < 0)
        {
            nNextPos = 0;
        }
        float nDistance = nNextPos - nTobe;

        // The timer unwinds downSpd times faster than it grew, and the same easing curve is
        // applied in reverse.
        stageChackUpTimer -= Time.deltaTime * downSpd;
        if (stageChackUpTimer <= 0)
        {
            stageChackUpTimer = 0;

        }
        float nRate = stageChackUpTimer / stageChackUpTime;

        float posRate = 0;
        posRate = SigmoidRate(stageChackUpPow, nRate);
        if (posRate <= 0)
        {
            posRate = 0;
        }
        moveParent.transform.localPosition = new Vector3(moveParent.transform.localPosition.x, nNextPos - (nDistance * posRate), moveParent.transform.localPosition.z);
        Debug.Log("posRateDown : " + posRate);
        // Once the timer reaches 0, StageChackClose snaps the board back and clears the flag.
        if (stageChackUpTimer <= 0)
        {
            StageChackClose();
        }
    }

    public void StageChackClose()
    {
        stageChackFlg = false;

        float nNextPos = moNextPosition.y;
        if(nNextPos < 0)
        {
            nNextPos = 0;
        }

        // The board is snapped to moNextPosition.y, clamped at 0, the same rest position used as
        // the scroll's start.
        moveParent.transform.localPosition = new Vector3(moveParent.transform.localPosition.x, nNextPos, moveParent.transform.localPosition.z);

        upChackButtonGarde.SetActive(false);
    }

    private float SigmoidRate(float a, float x)
    {
        var e = 2.718281828f;
        // This equals 0.5 * (1 + tanh(a(2x−1)/2) / tanh(a/2)). It maps x = 0 to 0, x = 0.5 to 0.5
        // and x = 1 to 1, and a larger a gives a steeper middle. Example: a = 4, x = 0.25 gives
        // 0.5 * (1 − 0.762/0.964), about 0.105. An a of 0 makes the last factor divide by zero.
        var y = 0.5f * (1 + (1 - Mathf.Pow(e, (-a * (2 * x) + a))) / (1 + Mathf.Pow(e, (-a * (2 * x) + a))) * (1 + Mathf.Pow(e, (-a))) / (1 - Mathf.Pow(e, (-a))));
        return y;
    }

    void UpBuutonActiveChack()
    {
        // The button is hidden when there is nowhere to scroll (y ≤ 0). It is shown only for
        // StageType 0 outside cycle mode; otherwise its current state is left alone.
        float _pos = moNextPosition.y;
        if(_pos <= 0)
        {
            upButton.SetActive(false);
        }
        else if(StageType == 0 && !CycleMode)
        {
            upButton.SetActive(true);
        }
    }

    void FirstAlmightyInitialize()
    {
        if(DebugAutoClearMode)
        {
            return;
        }

        // The dialog is closed first, so it stays hidden whenever the offer does not apply.
        if (firstAlmightyDialog != null)
        {
            firstAlmightyDialog.gameObject.SetActive(false);
        }
        if (StageType != 0 || CycleMode)
        {
            return;
        }
        // The offer opens with probability FirstAlmightyPercent/100, only if an allowance remains,
        // the almighty lock and the tutorial dialog are both hidden, and the dialog exists.
        var nWinPercent = SaveData.FirstAlmightyPercent;
        var nRand = UnityEngine.Random.Range(0, 100);
        if (nRand < nWinPercent && SaveData.FirstAlmightyRest > 0 && 
            !almightyLockObject.activeSelf && !tutorialDialog.gameObject.activeSelf && firstAlmightyDialog != null)
        {   
            firstAlmightyDialog.Open();
        }
    }

    public void FirstAlmightyButton()
    {
        if(firstAlmighty != null)
        {
            firstAlmighty.VideoShow();
        }
    }

    public void FirstAlmightyConfirm()
    {
        // The allowance is spent, the video is logged, and the almighty shot is armed. As with the
        // retry, a logging failure does not block the item.
        FirstAlmightyUseFlg = true;

        if(SaveData.FirstAlmightyRest > 0)
        {
            SaveData.FirstAlmightyRest--;
        }

        try{
            GameHistory.VideoType videoType = GameHistory.VideoType.FirstAlmighty;
            GameHistory.InsertVideo(GameHistory.VideoTitleArray[(int) videoType - 1], (int) videoType, 0, 1, StageNumber, 0, 0, string.Empty);
        }catch{
        }

        FirstAlmighty();
    }

    void FirstAlmighty()
    {
        // The current shot type is saved for later only when no penetration item is active. If one
        // is active, penetration is switched off and the previously saved type is kept.
        if (!shootBubbleTemp.penetrateFlg)
        {
            itemOriginalShootType = shootBubbleTemp.intShootType;
        } else //貫通アイテムを使っているのならば、
        {
            shootBubbleTemp.penetrateFlg = false; //一旦解除して
        }

        shootBubbleTemp.almightyFlg = true;
        // The collider becomes solid (not a trigger), so the almighty shot collides instead of
        // passing through.
        shootBubbleTemp.sphereCollider.isTrigger = false;
        shootBubbleTemp.Initilize(itemAlmightySprite, 11);
        itemAlmightyNumBtAnim.enabled = true;
        // The penetration button's animation is stopped and its scale reset to 1, because
        // disabling the animator leaves the last scale it set.
        itemPenetrationBtAnim.enabled = false;
        itemPenetrationBtAnim.transform.localScale = new Vector3(1, 1, 1);

        SoundManager.PlaySe(SoundName.Se.SE_ItemSelect);
        UIButtonCover.SetActive(true);
    }

    void DebugInitialize()
    {
        // The catch logs instead of throwing when the debug input field is not assigned.
        try
        {
            debugInputField.text = StageNumber.ToString();
        }
        catch
        {
            Debug.Log("デバッグが空");
        }
    }

    public void EndlessButton()
    {
        EndlessFlg = !EndlessFlg;
    }

    public void ResetButton()
    {
        // Sound effects are stopped, then the active scene is reloaded by name through the fade.
        SoundManager.StopSe();
        SceneChange.FadeInOut(SceneManager.GetActiveScene().name.ToString());
    }

    //ステージナンバーを変更するメソッド
    public void DebugStageNumberChange()
    {
        // int.Parse throws on non-numeric text, and no range check is made here, unlike
        // DebugNextStageButton.
        StageNumber = int.Parse(debugInputField.text);
    }

    //ライフスタミナ回復メソッド
    public void DebugLifeRepair()
    {
        SaveData.Life = SaveData.LifeMax;
    }

    public void DebugDiamondPlus()
    {
        SaveData.Diamond += 100;
    }

    public void PlantReset()
    {
        // Each of the PlantManager.generateCount plant levels is reset to 0.
        for (int i = 0, iMax = PlantManager.generateCount; i < iMax; i++)
        {
            SaveData.PlantLevelRecord(i, 0);
        }
    }

    public void DebugItemPlus()
    {
        SaveData.ItemPenetrationHave++;
        SaveData.ItemColorChangeHave++;
        SaveData.ItemAlmightyHave++;
    }

    //ステージナンバーを＋ー１するメソッド
    public void DebugNextStageButton(int upNum)
    {
        if(CycleMode)
        {
            return;
        }
        // The new stage must stay within 1..StageData.StageMax. An upNum of 0 reloads the current
        // stage.
        if (StageNumber + upNum <= 0)
        {
            return;
        }
        if (StageNumber + upNum > StageData.StageMax)
        {
            return;
        }
        StageNumber += upNum;
        // Outside auto-clear the current level reloads at once. In auto-clear the Game scene is
        // loaded through the fade.
        if (!DebugAutoClearMode)
        {

            Application.LoadLevel(Application.loadedLevelName);
        }
        else
        { 
            SceneChange.FadeInOut(SceneName.Game.ToString());
        }
    }

    void DebugBubbleListChack()
    {
        for (int i = 0, iMax = bubbleList.Count; i < iMax; i++)
        {
            for (int j = 0, jMax = bubbleList[i].Count; j < jMax; j++)
            {
                // Slots flagged noneFlg whose sprite is still visible are painted black so they
                // stand out.
                if (bubbleList[i][j].noneFlg && bubbleList[i][j].spriteRenderer.gameObject.activeSelf)
                {
                    bubbleList[i][j].spriteRenderer.color = Color.black;
                }
            }
        }
    }

    public void DebugSlowShot()
    {
        debugSlowFlg = !debugSlowFlg;
    }

    public void DebugLaserType()
    {
        var nLaserType = SaveData.LaserType;
        // 0 becomes 1, and any other value becomes 0.
        if(nLaserType == 0)
        {
            SaveData.LaserType = 1;
        }
        else
        {
            SaveData.LaserType = 0;
        }
    }

    public void SetLayerRecursively(GameObject self, int layer)
    {
        // The layer is set on this object, then depth-first on every descendant.
        self.layer = layer;
        foreach (Transform n in self.transform)
        {
            SetLayerRecursively(n.gameObject, layer);
        }
    }
    bool IsEscape
    {
        get
        {
            bool _result = true;
            // Escape is blocked while any listed dialog is open, and also until tutorialFirstFlg
            // is set.
            if (startDialog.activeSelf || tutorialDialog.activeSelf || continueDialog.activeSelf
                || itemPenetrationDialog.activeSelf || itemAlmightyDialog.activeSelf || itemColorChangeDialog.activeSelf ||
                betweenClearDialog.activeSelf || betweenContinueDialog.activeSelf || betweenGameOverlearDialog.activeSelf
                || !tutorialFirstFlg)
            {
                _result = false;
            }

            return _result;
        }
    }

    void EscapeCheck()
    {
        // Once the game has ended, cleared or failed, the pause dialog is forced closed and Escape
        // does nothing.
        if (EndFlg || ClearFlg || GameOverFlg)
        {
            pauseDialog.gameObject.SetActive(false);
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!IsEscape)
            {
                return;
            }
            GameObject _target = null;
            // Cycle mode has no pause target, so the key only logs an error.
            if (!CycleMode)
            {
                _target = pauseDialog;
            }
            else
            {
                _target = null;
                Debug.LogError("サイクルモードのポーズのオンオフ");
            }
            if (_target != null)
            {
                // With a DialogOpenClose component, its Open/Close is used and the header is shown
                // while paused. Without one, the dialog is toggled directly and the header mirrors
                // its state.
                var _dlg = _target.GetComponent<DialogOpenClose>();
                if (_dlg != null)
                {
                    if (_target.gameObject.activeSelf)
                    {
                        _dlg.Close();
                        headerObject.gameObject.SetActive(false);
                    }
                    else
                    {
                        _dlg.Open();
                        headerObject.gameObject.SetActive(true);
                    }
                }
                else
                {
                    _target.gameObject.SetActive(!_target.gameObject.activeSelf);
                    headerObject.gameObject.SetActive(_target.gameObject.activeSelf);
                }
            }
        }
    }

    void AdInit()
    {
        // Exactly one of the two interstitial objects is active, chosen by mode.
        if (!CycleMode)
        {
            adInterstitialNormal.gameObject.SetActive(true);
            adInterstitialCycle.gameObject.SetActive(false);
        }
        else
        {
            adInterstitialNormal.gameObject.SetActive(false);
            adInterstitialCycle.gameObject.SetActive(true);
        }
    }
    void AdShow(Action endAction)
    {
        // The callback passed to the interstitial runs endAction only when it is not null.
        AdInterstitial.Instance.Show(delegate()
        {
            if(endAction != null)
            {
                endAction();
            }
        });
    }

    void OnApplicationQuit()
    {
        // OutProgress is raised to at least 6 on stage 1 and 10 on stage 2. A higher stored value
        // is never lowered.
        if (StageNumber == 1)
        {
            if (SaveData.OutProgress < 6)
            {
                SaveData.OutProgress = 6;
            }
        }
        else if (StageNumber == 2)
        {
            if (SaveData.OutProgress < 10)
            {
                SaveData.OutProgress = 10;
            }
        }
    }

    void DebugAutoClearInitialize()
    {
        // Without the auto-clear input field, nothing is initialised.
        if (debugAutoClearIF == null)
        {
            return;
        }
        // A negative counter restarts the countdown from DebugAutoClearLoopMax.
        if (DebugAutoClearLoopNow < 0)
        {
            DebugAutoClearLoopNow = DebugAutoClearLoopMax;
        }
        debugAutoClearIF.text = DebugAutoClearLoopNow.ToString();
        debugAutoClearDD.value = DebugAutoClearLoopType;
        debugAutoClearDD2.value = (DebugAutoClearReduction) ? 1 : 0 ;

        // In reduction mode the camera and canvas are each moved 50 units along x.
        if (DebugAutoClearMode && DebugAutoClearReduction)
        {
            debugAutoCamera.transform.position = new Vector3(debugAutoCamera.transform.position.x + 50, debugAutoCamera.transform.position.y, debugAutoCamera.transform.position.z);
            debugAutoCanvas.transform.position = new Vector3(debugAutoCanvas.transform.position.x + 50, debugAutoCanvas.transform.position.y, debugAutoCanvas.transform.position.z);

        }
    }

    private void DebugAutoClearResult()
    {
        // A game over (endType 1) replays the same stage without spending a loop. A clear counts
        // down, and when the count reaches 0 it is refilled and the next stage loads. With a max
        // of 3, the third clear advances the stage.
        if (DebugAutoClearLoopType == 0) //ステージ固定タイプ
        {
            if (endType == 1) //しかしゲームオーバータイプ
            {
                DebugNextStageButton(0);
            }
            else
            {
                DebugAutoClearLoopNow--;
                if (DebugAutoClearLoopNow <= 0)
                {
                    DebugAutoClearLoopNow = DebugAutoClearLoopMax;
                    DebugNextStageButton(1);
                }
                else
                {
                    DebugNextStageButton(0);
                }
            }
        }
        else if (DebugAutoClearLoopType == 1)
        {
            if (endType == 1) //しかしゲームオーバータイプ
            {
                DebugNextStageButton(0);
            }
            else
            {
                DebugAutoClearLoopNow--;
                if (DebugAutoClearLoopNow <= 0)
                {
                    DebugAutoClearLoopNow = DebugAutoClearLoopMax;
                    DebugNextStageButton(1);
                }
                else
                {
                    DebugNextStageButton(0);
                }
            }
        }
        else
        {

        }
    }

    /// <summary>
    /// 以降、デバッグ用オート
    /// </summary>

    public void DebugAutoClearSettingChange(int type)
    {
        // Type 0 parses the loop count from the input field and restarts the countdown. Type 1
        // copies the loop type from the first dropdown. Type 2 enables reduction for any nonzero
        // index in the second dropdown.
        if(type == 0)
        {
            DebugAutoClearLoopMax = int.Parse(debugAutoClearIF.text);
            DebugAutoClearLoopNow = DebugAutoClearLoopMax;
        }
        if(type == 1)
        {
            DebugAutoClearLoopType = debugAutoClearDD.value;
        }
        if (type == 2)
            {
            DebugAutoClearReduction = (debugAutoClearDD2.value == 0) ? false : true;
        }
    }

    public void DebugAutoClearButton()
    {
        // The toggled mode is applied at once through DebugAutoClearSet.
        DebugAutoClearMode = !DebugAutoClearMode;
        DebugAutoClearSet();
    }

    void DebugAutoClearSet()
    {
        // Nothing happens outside DebugMode.
        if (!DebugMode)
        {
            return;
        }
        DebugAutoClearInitialize();
        // Turning auto-clear on disables tapping and shooting, marks it as waiting to shoot, and
        // keeps the screen from sleeping.
        if (DebugAutoClearMode)
        {
            tapFlg = false;

            shootCheck = false;
            debugAutoClearIsWaitingShootFlg = true;

            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }		
    }
}
