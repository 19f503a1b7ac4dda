/*
 * Spreads clear-growth bubbles across the staggered bubble grid, runs neighbour checks used by
 * deletion, gimmick and rotate logic, starts the board scroll, and builds and updates the aiming
 * laser with its landing marker. The grid is bubbleList, indexed [row][column]; odd rows hold one
 * column fewer (mapSizeX - 1) and sit shifted right, so every six-neighbour scan here uses
 * different offsets and column limits for odd and even rows. Growth runs in two phases inside
 * ClearGrowthNext: reservations queued in clearGrowthNextBubbleList are applied first, then each
 * eligible growth bubble reserves a new target through ClearGrowthNextSub, which reads growthKeep
 * to record the source. ShootLineGenerate clones the dot sprites into the line lists that
 * ShootLineCheck later walks and reads by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class GameController : MonoBehaviour
{
	//**************************** 成長泡消滅
    private void ClearGrowthNext()
    {
        // Phase one applies every growth reserved by an earlier call. The count is taken up front,
        // and served entries are set to null rather than removed, so the list keeps its length and
        // later passes skip those slots through the null check.
        int length = clearGrowthNextBubbleList.Count;
        for (int i = 0; i < length; i++)
        {
            if (clearGrowthNextBubbleList[i] == null)
            {
                continue;
            }

            // A reservation only takes effect while its source growth bubble is still on the
            // board; otherwise it is just discarded by the cleanup at the end of the loop body.
            if (!clearGrowthNextBubbleList[i].originalGrowth.noneFlg)
            {
                Bubble nowBubble = bubbleList[clearGrowthNextBubbleList[i].PositionY][clearGrowthNextBubbleList[i].PositionX];
                // Because && binds tighter than ||, this reads as: (not marked by either delete
                // check and a type below Non) or the object is inactive. An inactive bubble is
                // therefore converted even if it is flagged.
                if (!nowBubble.deleteCheckFlg && !nowBubble.gimmickDeleteCheckFlg && nowBubble.bubbleType < Bubble.BubbleType.Non || !nowBubble.gameObject.activeSelf)
                {
                    if (!nowBubble.noneFlg)
                    {
                        // The old type is captured before Initilize overwrites bubbleType, and is
                        // handed to InitializeGimmick as its last argument.
                        int bubbleType = (int)nowBubble.bubbleType;
                        // The occupied cell becomes a type 11 bubble in place, keeping its grid
                        // coordinates.
                        nowBubble.Initilize(bubbleSpriteList[11], 11, nowBubble.PositionX, nowBubble.PositionY);
                        nowBubble.InitializeGimmick(bubbleSpriteList[11], (int)GimmickType.None, bubbleType);
                    }
                    else
                    {
                        // The slot is empty, so a fresh clone of the bubble template is given the
                        // slot's parent, local position and rotation, and replaces the entry in
                        // bubbleList.
                        int x = clearGrowthNextBubbleList[i].PositionX;
                        int y = clearGrowthNextBubbleList[i].PositionY;
                        Bubble iceTemp = Instantiate<Bubble>(bubble);
                        iceTemp.transform.SetParent(bubbleList[y][x].transform.parent);
                        iceTemp.transform.localScale = bubble.transform.localScale;
                        iceTemp.transform.localPosition = bubbleList[y][x].transform.localPosition;
                        iceTemp.transform.eulerAngles = bubbleList[y][x].transform.eulerAngles;
                        iceTemp.Initilize(bubbleSpriteList[11], 11, x, y);
                        // The remembered type comes from the current shot. Shot types 10, 11 and
                        // 100 are mapped to 1, so a shot of type 100 leaves a type 1 value.
                        int bubbleType = shootBubbleTemp.intShootType;
                        if (shootBubbleTemp.intShootType == 10 || shootBubbleTemp.intShootType == 11 || shootBubbleTemp.intShootType == 100)
                        {
                            bubbleType = 1;
                        }
                        iceTemp.InitializeGimmick(bubbleSpriteList[11], (int)GimmickType.None, bubbleType);
                        iceTemp.gameObject.SetActive(true);
                        bubbleList[y][x] = iceTemp;
                        // In the empty-slot case the source growth bubble is hidden as well.
                        clearGrowthNextBubbleList[i].originalGrowth.gameObject.SetActive(false);
                    }
                    // The erase effect uses nowBubble's transform, which in the empty-slot case is
                    // the replaced empty cell at the same position.
                    GameObject effect = GameObject.Instantiate(growthEraseObject);
                    effect.transform.SetParent(nowBubble.transform.parent);
                    effect.transform.localScale = bubble.transform.localScale;
                    effect.transform.localPosition = nowBubble.transform.localPosition;
                    effect.transform.eulerAngles = nowBubble.transform.eulerAngles;
                    effect.gameObject.SetActive(true);

                    NormalEffectSet(nowBubble);
                }
            }

            // This runs for every non-null entry, whether or not it was applied. The reservation
            // flag is cleared and its marker destroyed, so the target can be reserved again.
            clearGrowthNextBubbleList[i].nextGrowthFlg = false;
            GameObject.Destroy(clearGrowthNextBubbleList[i].growthObject);
            clearGrowthNextBubbleList[i] = null;
        }

        // Phase two scans every real cell for a growth bubble that may spread.
        int yLength = bubbleList.Count;
        for (int y = 0; y < yLength; y++)
        {
            for (int x = 0, xLength = mapSizeX; x < xLength; x++)
            {
                // Odd rows are one column shorter, so their last index is skipped.
                if ((y % 2 == 1) && (x >= mapSizeX - 1))
                {
                    continue;
                }
                if (bubbleList[y][x].noneFlg)
                {
                    continue;
                }
                // Only ClearGrowth bubbles that a gimmick deletion has not already caught can
                // spread.
                if (bubbleList[y][x].bubbleType != Bubble.BubbleType.ClearGrowth || bubbleList[y][x].gimmickDeleteCheckFlg)
                {
                    continue;
                }
                // Growth bubbles at or above RotateUpLimit in world y do not spread.
                if (bubbleList[y][x].transform.position.y >= RotateUpLimit)
                {
                    continue;
                }

                List<Bubble> nextButtleListTemp = new List<Bubble>();
                // Stored for ClearGrowthNextSub, which links each reservation back to this source
                // bubble.
                growthKeep = bubbleList[y][x];

                // Odd-row neighbours are up (x, y-1) and (x+1, y-1), then right, down (x+1, y+1)
                // and (x, y+1), and left. For x = 3, y = 1 that gives (3,0), (4,0), (4,1), (4,2),
                // (3,2) and (2,1). Same-row checks use the shorter odd-row limit.
                if (y % 2 == 1)
                {
                    if (RangeCheck(x, y - 1, mapSizeX))
                    {
                        nextButtleListTemp.Add(bubbleList[y - 1][x]);
                    }
                    if (RangeCheck(x + 1, y - 1, mapSizeX))
                    {
                        nextButtleListTemp.Add(bubbleList[y - 1][x + 1]);
                    }
                    if (RangeCheck(x + 1, y, mapSizeX - 1))
                    {
                        nextButtleListTemp.Add(bubbleList[y][x + 1]);
                    }
                    if (RangeCheck(x + 1, y + 1, mapSizeX))
                    {
                        nextButtleListTemp.Add(bubbleList[y + 1][x + 1]);
                    }
                    if (RangeCheck(x, y + 1, mapSizeX))
                    {
                        nextButtleListTemp.Add(bubbleList[y + 1][x]);
                    }
                    if (RangeCheck(x - 1, y, mapSizeX - 1))
                    {
                        nextButtleListTemp.Add(bubbleList[y][x - 1]);
                    }
                }
                else
                {
                    // Even-row neighbours are up (x-1, y-1) and (x, y-1), then right, down (x,
                    // y+1) and (x-1, y+1), and left. The rows above and below are odd, so those
                    // checks use the limit mapSizeX - 1.
                    if (RangeCheck(x - 1, y - 1, mapSizeX - 1))
                    {
                        nextButtleListTemp.Add(bubbleList[y - 1][x - 1]);
                    }
                    if (RangeCheck(x, y - 1, mapSizeX - 1))
                    {
                        nextButtleListTemp.Add(bubbleList[y - 1][x]);
                    }
                    if (RangeCheck(x + 1, y, mapSizeX))
                    {
                        nextButtleListTemp.Add(bubbleList[y][x + 1]);
                    }
                    if (RangeCheck(x, y + 1, mapSizeX - 1))
                    {
                        nextButtleListTemp.Add(bubbleList[y + 1][x]);
                    }
                    if (RangeCheck(x - 1, y + 1, mapSizeX - 1))
                    {
                        nextButtleListTemp.Add(bubbleList[y + 1][x - 1]);
                    }
                    if (RangeCheck(x - 1, y, mapSizeX))
                    {
                        nextButtleListTemp.Add(bubbleList[y][x - 1]);
                    }
                }

                // RangeCheck only admits occupied cells, so a growth bubble with no occupied
                // neighbour does not spread.
                if (nextButtleListTemp.Count <= 0)
                {
                    continue;
                }

                // A random occupied neighbour is chosen, and the actual target is then picked
                // among that neighbour's own neighbours rather than the neighbour itself.
                Bubble nextBubble = nextButtleListTemp[UnityEngine.Random.Range(0, nextButtleListTemp.Count)];
                // rate is 1 once a reservation was made. It is 0 when nothing was eligible or the
                // pick was already reserved.
                int rate = ClearGrowthNextSub(nextBubble.PositionX, nextBubble.PositionY);
                if (rate != 0)
                {
                    continue;
                }

                // Up to 20 further random tries are made. After a success the remaining iterations
                // do nothing, so each source bubble reserves at most one target per call.
                for (int i = 0; i < 20; i++)
                {
                    if (rate == 1)
                    {
                        continue;
                    }

                    Bubble nextBubbleTemp = nextButtleListTemp[UnityEngine.Random.Range(0, nextButtleListTemp.Count)];
                    rate = ClearGrowthNextSub(nextBubbleTemp.PositionX, nextBubbleTemp.PositionY);
                }
            }
        }
    }

    /// <summary>
    /// 受け取ったバブルの周りのバブルリストを作成
    /// </summary>
    /// <param name="x">bubbleList参照のX</param>
    /// <param name="y">bubbleList参照のy</param>
    private int ClearGrowthNextSub(int x, int y)
    {
        // Picks and reserves one growth target around (x, y) and returns 1, or returns 0 when none
        // can be reserved. Candidates must first pass RangeAndNormalCheck, using the same odd/even
        // six-neighbour offsets as ClearGrowthNext.
        List<Bubble> list = new List<Bubble>();

        if (y % 2 == 1)
        {
            if (RangeAndNormalCheck(x, y - 1, mapSizeX))
            {
                list.Add(bubbleList[y - 1][x]);
            }
            if (RangeAndNormalCheck(x + 1, y - 1, mapSizeX))
            {
                list.Add(bubbleList[y - 1][x + 1]);
            }
            if (RangeAndNormalCheck(x + 1, y, mapSizeX - 1))
            {
                list.Add(bubbleList[y][x + 1]);
            }
            if (RangeAndNormalCheck(x + 1, y + 1, mapSizeX))
            {
                list.Add(bubbleList[y + 1][x + 1]);
            }
            if (RangeAndNormalCheck(x, y + 1, mapSizeX))
            {
                list.Add(bubbleList[y + 1][x]);
            }
            if (RangeAndNormalCheck(x - 1, y, mapSizeX - 1))
            {
                list.Add(bubbleList[y][x - 1]);
            }
        }
        else
        {
            if (RangeAndNormalCheck(x - 1, y - 1, mapSizeX - 1))
            {
                list.Add(bubbleList[y - 1][x - 1]);
            }
            if (RangeAndNormalCheck(x, y - 1, mapSizeX - 1))
            {
                list.Add(bubbleList[y - 1][x]);
            }
            if (RangeAndNormalCheck(x + 1, y, mapSizeX))
            {
                list.Add(bubbleList[y][x + 1]);
            }
            if (RangeAndNormalCheck(x, y + 1, mapSizeX - 1))
            {
                list.Add(bubbleList[y + 1][x]);
            }
            if (RangeAndNormalCheck(x - 1, y + 1, mapSizeX - 1))
            {
                list.Add(bubbleList[y + 1][x - 1]);
            }
            if (RangeAndNormalCheck(x - 1, y, mapSizeX))
            {
                list.Add(bubbleList[y][x - 1]);
            }
        }

        // RangeAndNormalCheck also accepts empty cells. They are dropped here, so only occupied
        // normal bubbles can be reserved.
        if (list.Count > 0)
        {
            List<Bubble> occupiedList = new List<Bubble>();

            for (int i = 0; i < list.Count; i++)
            {
                if (!list[i].noneFlg)
                {
                    occupiedList.Add(list[i]);
                }
            }

            list = occupiedList;
        }

        if (list.Count <= 0)
        {
            return 0;
        }

        Bubble nextGrowthBubble = list[UnityEngine.Random.Range(0, list.Count)];

        if (nextGrowthBubble.nextGrowthFlg) //すでに成長予約が入っている
        {
            return 0;
        }

        // Reserving sets the flag and queues the bubble for a later ClearGrowthNext pass. It also
        // spawns a marker under moveParent so it moves with the board, and records growthKeep as
        // the source whose presence phase one checks.
        nextGrowthBubble.nextGrowthFlg = true;
        clearGrowthNextBubbleList.Add(nextGrowthBubble);

        GameObject effect = GameObject.Instantiate(growthObject);
        effect.transform.SetParent(moveParent.transform);
        effect.transform.localScale = growthObject.transform.localScale;
        effect.transform.position = nextGrowthBubble.transform.position;
        effect.gameObject.SetActive(true);

        nextGrowthBubble.growthObject = effect;
        nextGrowthBubble.originalGrowth = growthKeep;

        return 1;
    }

    /// <summary>
    /// A plain bounds test: the column must be below xMaxS and the row inside bubbleList. The
    /// cell's contents are not checked.
    /// </summary>
    private bool RangeNoneActiveCheck(int x, int y, int xMaxS)
    {
        if (x >= 0 && y >= 0 && x < xMaxS && y < bubbleList.Count)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 縮小や成長を加味せずギミックチェックをする。（とりあえず重くなるので）
    /// </summary>
    private void GimmickCheckHitNew(int x, int y)
    {
        // Runs InvisibleCheck on each of the six neighbours that RangeOnlyCheck admits, using the
        // odd/even offsets. Each direction passes the column limit of the row it looks into,
        // mapSizeX for even rows and mapSizeX - 1 for odd ones.
        if (y % 2 == 1)
        {
            //左上
            if (RangeOnlyCheck(x, y - 1, mapSizeX))
            {
                InvisibleCheck(x, y - 1);
            }
            //右上
            if (RangeOnlyCheck(x + 1, y - 1, mapSizeX))
            {
                InvisibleCheck(x + 1, y - 1);
            }
            //右
            if (RangeOnlyCheck(x + 1, y, mapSizeX - 1))
            {
                InvisibleCheck(x + 1, y);
            }
            //右下
            if (RangeOnlyCheck(x + 1, y + 1, mapSizeX))
            {
                InvisibleCheck(x + 1, y + 1);
            }
            //左下
            if (RangeOnlyCheck(x, y + 1, mapSizeX))
            {
                InvisibleCheck(x, y + 1);
            }
            //左
            if (RangeOnlyCheck(x - 1, y, mapSizeX - 1))
            {
                InvisibleCheck(x - 1, y);
            }
        }
        else
        {
            //左上
            if (RangeOnlyCheck(x - 1, y - 1, mapSizeX - 1))
            {
                InvisibleCheck(x - 1, y - 1);
            }
            //右上
            if (RangeOnlyCheck(x, y - 1, mapSizeX - 1))
            {
                InvisibleCheck(x, y - 1);
            }
            //右
            if (RangeOnlyCheck(x + 1, y, mapSizeX))
            {
                InvisibleCheck(x + 1, y);
            }
            //右下
            if (RangeOnlyCheck(x, y + 1, mapSizeX - 1))
            {
                InvisibleCheck(x, y + 1);
            }
            //左下
            if (RangeOnlyCheck(x - 1, y + 1, mapSizeX - 1))
            {
                InvisibleCheck(x - 1, y + 1);
            }
            //左
            if (RangeOnlyCheck(x - 1, y, mapSizeX))
            {
                InvisibleCheck(x - 1, y);
            }
        }
    }

    /// <summary>
    /// True only for an in-range, occupied cell. The bounds tests come first, so bubbleList is not
    /// indexed when they fail.
    /// </summary>
    private bool RangeCheck(int x, int y, int xMaxS)
    {
        if (x >= 0 && y >= 0 && x < xMaxS && y < bubbleList.Count && !bubbleList[y][x].noneFlg)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// 成長泡消滅用
    /// </summary>
    private bool RangeAndNormalCheck(int x, int y, int xMaxS)
    {
        // True when the cell is in range and either empty, or an ordinary bubble (type below Non
        // and not Invisible). An ordinary bubble must also not be a clear-growth or clear-drop sub
        // bubble and must have no pending growth reservation.
        if (x >= 0 && y >= 0 && x < xMaxS && y < bubbleList.Count)
        {
            if ((bubbleList[y][x].bubbleType < Bubble.BubbleType.Non
                && !bubbleList[y][x].clearGrowthSub
                && !bubbleList[y][x].clearDropSub
                && !bubbleList[y][x].nextGrowthFlg
                && bubbleList[y][x].bubbleType != Bubble.BubbleType.Invisible)
                || bubbleList[y][x].noneFlg)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Breaks an occupied in-range cell when BreakCheckBreakRound agrees and it is not already
    /// marked by both checks, then chains the break checks around it. Returns true only when this
    /// call broke the cell.
    /// </summary>
    private bool DeleteRangeCheck2(int x, int y, int xMaxS)
    {
        if (x >= 0 && y >= 0 && x < xMaxS && y < bubbleList.Count && !bubbleList[y][x].noneFlg)
        {
            // Proceeds unless both flags are already set. Setting both below makes any later call
            // for this cell fall through to false.
            if (!bubbleList[y][x].deleteCheckFlg || !bubbleList[y][x].gimmickDeleteCheckFlg)
            {
                if (bubbleList[y][x].BreakCheckBreakRound())
                {
                    bubbleList[y][x].deleteCheckFlg = true;
                    bubbleList[y][x].gimmickDeleteCheckFlg = true;
                    // The erase animation is a clone of eraseOriginal, given the cell's type,
                    // colour subtype and world position, and tracked in eraseBubbleList.
                    EraseBubble temp = Instantiate(eraseOriginal);
                    temp.transform.SetParent(eraseOriginal.transform.parent);
                    temp.transform.localScale = eraseOriginal.transform.localScale;
                    temp.transform.position = eraseOriginal.transform.position;

                    temp.Initialize(x, y, (int)bubbleList[y][x].bubbleType, bubbleList[y][x].colorSubType, bubbleList[y][x].transform.position);
                    eraseBubbleList.Add(temp);

                    // The neighbour checks run after the flags are set, so if they lead back to
                    // this cell through this method it returns false.
                    RoundBreakCheck(x, y);
                    BreakSideAllCheck(x, y);
                    return true;
                }
            }
        }
        return false;
    }


    /// <summary>
    /// True only when (x, y) holds a Rotate bubble and none of its six neighbours is occupied, as
    /// counted with RangeCheck. Any other type returns false at once.
    /// </summary>
    private bool ClearRotateCheckSub(int x, int y)
    {
        if (bubbleList[y][x].bubbleType != Bubble.BubbleType.Rotate)
        {
            return false;
        }

        int num = 0;

        if (y % 2 == 1)
        {
            if (RangeCheck(x, y - 1, mapSizeX))
            {
                num += 1;
            }
            if (RangeCheck(x + 1, y - 1, mapSizeX))
            {
                num += 1;
            }
            if (RangeCheck(x + 1, y, mapSizeX - 1))
            {
                num += 1;
            }
            if (RangeCheck(x + 1, y + 1, mapSizeX))
            {
                num += 1;
            }
            if (RangeCheck(x, y + 1, mapSizeX))
            {
                num += 1;
            }
            if (RangeCheck(x - 1, y, mapSizeX - 1))
            {
                num += 1;
            }
        }
        else
        {
            if (RangeCheck(x - 1, y - 1, mapSizeX - 1))
            {
                num += 1;
            }
            if (RangeCheck(x, y - 1, mapSizeX - 1))
            {
                num += 1;
            }
            if (RangeCheck(x + 1, y, mapSizeX))
            {
                num += 1;
            }
            if (RangeCheck(x, y + 1, mapSizeX - 1))
            {
                num += 1;
            }
            if (RangeCheck(x - 1, y + 1, mapSizeX - 1))
            {
                num += 1;
            }
            if (RangeCheck(x - 1, y, mapSizeX))
            {
                num += 1;
            }
        }
        if (num == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 移動（スクロール）開始
    /// </summary>
    private void MoveStart()
    {
        // The target height is RangeY times (positionCount - positionMax); for example, RangeY
        // 0.5, positionCount 3 and positionMax 5 give -1.0. Only y changes, x and z of
        // moNextPosition are kept, and moMoveTime restarts the move.
        positionMove = RangeY * (positionCount - positionMax);
        moNextPosition = new Vector3(moNextPosition.x, positionMove, moNextPosition.z);
        moMoveTime = 0f;

        // Within 0.01 of the target there is nothing to move. The debug auto-clear moving flag is
        // released and moveUpFlg keeps its old value.
        if (Vector3.Distance(moveParent.transform.localPosition, moNextPosition) < 0.01f)
        {
            debugAutoClearMovingFlg = false;
            return;
        }

        // Sets the direction of the move. Equal heights, with the distance coming only from x or
        // z, leave moveUpFlg unchanged.
        if (moveParent.transform.localPosition.y < moNextPosition.y)
        {
            moveUpFlg = true;
        }
        else if (moveParent.transform.localPosition.y > moNextPosition.y)
        {
            moveUpFlg = false;
        }
    }
    #region 射撃予測
    /// <summary>
    /// With the reflection item, six hidden dummy lists are built plus the visible main list;
    /// without it, only dummy list 5 and the main list. ShootLineCheck walks the same set of lists
    /// under the same flag.
    /// </summary>
    private void ShootLineGenerate()
    {
        if (itemReflectionFlg)
        {
            ShootLineGenerateSub(shootLineDummyList, false);
            ShootLineGenerateSub(shootLineDummy1List, false);
            ShootLineGenerateSub(shootLineDummy2List, false);
            ShootLineGenerateSub(shootLineDummy3List, false);
            ShootLineGenerateSub(shootLineDummy4List, false);
            ShootLineGenerateSub(shootLineDummy5List, false);
            ShootLineGenerateSub(shootLineSpriteRendererList, true);
        }
        else
        {
            ShootLineGenerateSub(shootLineDummy5List, false);
            ShootLineGenerateSub(shootLineSpriteRendererList, true);
        }
    }

    private void ShootLineGenerateSub(List<SpriteRenderer> list, bool check)
    {
        // Each list gets 18 dots, or 120 with the reflection item.
        int maxLine = 18;

        if (itemReflectionFlg)
        {
            maxLine = 120;
        }

        for (int b = 0; b < maxLine; b++)
        {
            SpriteRenderer shootDummyLineTemp = Instantiate(shootLineSpriteRenderer);
            shootDummyLineTemp.transform.SetParent(shootLineSpriteRenderer.transform.parent);
            shootDummyLineTemp.transform.localScale = shootLineSpriteRenderer.transform.localScale;

            Vector3 temp = shootLineSpriteRenderer.transform.localPosition;
            // Dots are stacked 0.4 units apart up the template's local y: dot 17 sits 6.8 above
            // the template and dot 119 sits 47.6 above.
            shootDummyLineTemp.transform.localPosition = new Vector3(temp.x, temp.y + 0.4f * b, temp.z);
            shootDummyLineTemp.transform.localEulerAngles = shootLineSpriteRenderer.transform.localEulerAngles;
            // Only the main list is shown; the dummy lists stay inactive.
            shootDummyLineTemp.gameObject.SetActive(check);
            list.Add(shootDummyLineTemp);
        }
    }

    /// <summary>
    /// When the player is tapping, this rebuilds the aim prediction. It chooses the laser colour,
    /// enables bubble colliders and traces the dot lists. It then cuts the laser segments in
    /// refLaserList at the first bubble or top slot they hit, which sets yosokuPos, yosokuBubble
    /// and the landing marker yosokuObj.
    /// </summary>
    private void ShootLineCheck()
    {
        if (!DebugAutoClearMode && !laserParent.activeSelf)
        {
            yosokuObj.SetActive(false);
        }

        // Without a tap nothing further is updated.
        if (!tapFlg)
        {
            return;
        }

        // The marker is hidden until a hit further down places it again.
        yosokuObj.SetActive(false);

        refOldPoint = shootBubble.transform.position;
        nowLaserLineCount = 0;
        overLineCount = 0;

        // The laser type is shootColor - 1, replaced by 5 for an almighty shot and by 6 for a
        // penetrating one. Penetrate wins if both flags are set.
        int type = 0;
        type = shootColor - 1;
        if (shootBubbleTemp.almightyFlg)
        {
            type = 5;
        }

        if (shootBubbleTemp.penetrateFlg)
        {
            type = 6;
        }

        // refLaserList is cleared whenever ChangeLaserType returns true.
        if (laserManager.ChangeLaserType(type))
        {
            refLaserList.Clear();
        }


        //raycast可能にする
        for (int y = 0, yNum = bubbleList.Count; y < yNum; y++)
        {
            for (int x = 0, xNum = mapSizeX; x < xNum; x++)
            {
                if ((y % 2 == 1) && (x >= mapSizeX - 1))
                {
                    continue;
                }

                // Every real cell's collider is enabled so the sphere casts below can hit it.
                bubbleList[y][x].sphereCollider.enabled = true;

            }
        }

        // The dot lists are processed from dummy list 5 toward the main list, and each call is
        // given the list handled just before it. The visible main list comes last, with true.
        reflect = 0;

        if (itemReflectionFlg)
        {
            ShootLineCheckSub(shootLineDummy5List, null, false);
            ShootLineCheckSub(shootLineDummy4List, shootLineDummy5List, false);
            ShootLineCheckSub(shootLineDummy3List, shootLineDummy4List, false);
            ShootLineCheckSub(shootLineDummy2List, shootLineDummy3List, false);
            ShootLineCheckSub(shootLineDummy1List, shootLineDummy2List, false);
            ShootLineCheckSub(shootLineDummyList, shootLineDummy1List, false);
            ShootLineCheckSub(shootLineSpriteRendererList, shootLineDummyList, true);
        }
        else
        {
            ShootLineCheckSub(shootLineDummy5List, null, false);
            ShootLineCheckSub(shootLineSpriteRendererList, shootLineDummy5List, true);
        }

        // This is a debug pass only: it draws each laser segment in red for 0.1 seconds and
        // changes no state. In StageType 0 it stops after the first segment that hits.
        if (refLaserList.Count > 0)
        {
            for (int i = 0, num = refLaserList.Count; i < num; i++)
            {
                Vector3 rayP = refLaserList[i].transform.position;

                Vector3 rayA;

                // With a single laser line the segment aims at the first main dot. Otherwise it
                // aims at the next laser point, and the last segment aims at the shoot bubble
                // position.
                if (nowLaserLineCount == 1)
                {
                    rayA = shootLineSpriteRendererList[0].transform.position;
                }
                else
                {
                    if (i + 1 == num)
                    {
                        rayA = refOldPoint;
                    }
                    else
                    {
                        rayA = refLaserList[i + 1].transform.position;
                    }
                }

                Vector3 ray = rayA - rayP;
                RaycastHit hit;

                if (Physics.SphereCast(rayP, 0.06f, ray, out hit, Mathf.Infinity))
                {
                    //当たった泡
                    Vector3 conTemp = hit.collider.transform.position - rayP;
                    Debug.DrawRay(rayP, conTemp, Color.red, 0.1f, false);

                    if (StageType == 0)
                    {
                        break;
                    }
                }
                else
                {
                    Vector3 conTemp = rayA - rayP;
                    Debug.DrawRay(rayP, conTemp, Color.red, 0.1f, false);
                }
            }
        }


        // These are segment indices. StageType 1 stops after index 2, and in other stage types
        // index 3 hides the rest and returns, so no trace goes past index 2.
        int yosokuNo1 = 2;
        int yosokuNo2 = 3;

        // The prediction is reset and stays unset unless a segment below hits a bubble or a top
        // slot.
        yosokuPos = Vector2Int.minusone;
        yosokuBubble = null;

        // LaserType 1 shows only the first segment at the fixed length laserShotLength and hides
        // the marker.
        if (SaveData.LaserType == 1)
        {
            GameObject hitObj = refLaserList[0];
            Vector3 rayP = refLaserList[0].transform.position;
            Vector3 rayA;

            if (refLaserList.Count == 1)
            {
                rayA = refOldPoint;
            }
            else
            {
                if (nowLaserLineCount == 1)
                {
                    rayA = shootLineSpriteRendererList[0].transform.position;
                }
                else
                {
                    rayA = refLaserList[1].transform.position;
                }
            }

            float length = laserShotLength;
            ParticleSystem particle = hitObj.GetComponent<ParticleSystem>();

            ParticleSystem.ShapeModule shapeTemp = particle.shape;
            // The particle shape is stretched along z to the segment length and its centre shifted
            // by half of it; for a length of 4 the centre sits 2 units out and emission is
            // laserEmissionNum * 4.
            shapeTemp.scale = new Vector3(shapeTemp.scale.x, shapeTemp.scale.y, length);
            shapeTemp.position = new Vector3(shapeTemp.position.x, length * 0.5f, shapeTemp.position.z);
            ParticleSystem.EmissionModule EmissionTemp = particle.emission;
            EmissionTemp.rateOverTime = laserEmissionNum * length;
            ParticleSystem.MainModule mainTemp = particle.main;
            if (0 < laserStartSize.Length)
            {
                mainTemp.startSize = laserStartSize[0];
            }

            if (StageType == 1 && yosokuNo1 == 0 && 2 < laserStartSize.Length)
            {
                mainTemp.startSize = laserStartSize[2];
            }
            for (int j = 1, num = refLaserList.Count; j < num; j++)
            {
                refLaserList[j].SetActive(false);
            }

            yosokuObj.SetActive(false);
        }
        else
        {
            // Walks the segments in order and stops at the first one that hits a bubble or top
            // slot.
            for (int i = 0, laserNum = refLaserList.Count; i < laserNum; i++)
            {
                // Index 3 and later are hidden, and the method returns here, skipping the marker
                // check at its end.
                if (i >= yosokuNo2)
                {
                    for (int j = i, num = refLaserList.Count; j < num; j++)
                    {
                        refLaserList[j].SetActive(false);
                    }
                    return;
                }

                Vector3 rayP = refLaserList[i].transform.position;

                Vector3 rayA;

                // The last segment aims at the shoot bubble position, and a lone laser line aims
                // at the first main dot.
                if (i + 1 == laserNum)
                {
                    rayA = refOldPoint;
                }
                else
                {
                    if (nowLaserLineCount == 1)
                    {
                        rayA = shootLineSpriteRendererList[0].transform.position;
                    }
                    else
                    {
                        rayA = refLaserList[i + 1].transform.position;
                    }
                }

                Vector3 ray = rayA - rayP;
                RaycastHit hit;
                GameObject hitObj = null;
                GameObject laserObj = refLaserList[i];
                // The mask clears layers 2, 8 and CycleNotRayLayer, so every other layer can be
                // hit.
                int bubbleLayer = ~(1 << 2 | 1 << 8 | 1 << CycleNotRayLayer);
                if (Physics.SphereCast(rayP, 0.06f, ray, out hit, Mathf.Infinity, bubbleLayer))
                {
                    hitObj = hit.transform.gameObject;
                    //当たった泡
                    Vector3 conTemp = hit.transform.position - rayP;
                    Debug.DrawRay(rayP, conTemp, Color.red, 0.1f, false);

                    if (hitObj.tag == "Bubble")
                    {
                        // The segment length is measured to the marker as it stands before it is
                        // repositioned later in this branch.
                        float length = (yosokuObj.transform.position - laserObj.transform.position).magnitude;
                        ParticleSystem particle = laserObj.GetComponent<ParticleSystem>();

                        ParticleSystem.ShapeModule shapeTemp = particle.shape;
                        shapeTemp.scale = new Vector3(shapeTemp.scale.x, shapeTemp.scale.y, length);
                        shapeTemp.position = new Vector3(shapeTemp.position.x, length * 0.5f, shapeTemp.position.z);
                        ParticleSystem.EmissionModule EmissionTemp = particle.emission;
                        EmissionTemp.rateOverTime = laserEmissionNum * length;
                        ParticleSystem.MainModule mainTemp = particle.main;
                        // The start size is chosen by segment index when laserStartSize has that
                        // entry.
                        if (i < laserStartSize.Length)
                        {
                            mainTemp.startSize = laserStartSize[i];
                        }
                        if (StageType == 1 && i == yosokuNo1 && 2 < laserStartSize.Length)
                        {
                            mainTemp.startSize = laserStartSize[2];
                        }
                        // This segment is shown and every later one hidden, since the laser ends
                        // on this bubble.
                        refLaserList[i].SetActive(true);
                        if (i + 1 != laserNum)
                        {
                            for (int k = i + 1, kLength = refLaserList.Count; k < kLength; k++)
                            {
                                refLaserList[k].SetActive(false);
                            }
                        }

                        Bubble hitBubble = hitObj.gameObject.GetComponent<Bubble>();
                        //レーザーチェック
                        if (!CycleMode && !ChackNearXY(hit.point, hitBubble.PositionX, hitBubble.PositionY, false, rayP))
                        {
                            // Outside cycle mode, a failed ChackNearXY ends the scan with the
                            // prediction unset and the marker hidden.
                            break;
                        }

                        // pos is the landing cell. yosokuBubblePos is the cell being hit, taken
                        // from GetNearXYNotEmpty in StageType 1 and from the hit bubble's own
                        // coordinates otherwise.
                        Vector2Int pos = GetNearXY(hit.point, hitBubble.PositionX, hitBubble.PositionY, false);
                        yosokuBubble = hitObj.gameObject;
                        yosokuBubblePos = StageType == 1 ? GetNearXYNotEmpty(hit.point, hitBubble.PositionX, hitBubble.PositionY, false) : new Vector2Int(hitBubble.PositionX, hitBubble.PositionY);
                        yosokuPos = pos;
                        yosokuVec = ray;
                        yosokuObj.SetActive(true);

                        DebugAutoClearYosokuSet(yosokuPos, yosokuBubble, yosokuVec, yosokuBubblePos);

                        // Odd rows sit 0.255 further right. Example: pos (2, 3) puts the marker at
                        // template x + 2 * RangeX + 0.255 and template y - 3 * RangeY.
                        float xAddTemp = 0.255f;
                        if (pos.y % 2 != 1)
                        {
                            xAddTemp = 0.0f;
                        }
                        yosokuObj.transform.SetParent(bubble.transform.parent);

                        if (StageType == 1)
                        {
                            // StageType 1 snaps the marker to the grid cell's own world position.
                            yosokuObj.transform.position = bubbleList[pos.y][pos.x].gameObject.transform.position;
                        }
                        else
                        {
                            yosokuObj.transform.localPosition = new Vector3(bubble.transform.localPosition.x + (pos.x * RangeX + xAddTemp), bubble.transform.localPosition.y - (pos.y * RangeY), bubble.transform.localPosition.z);

                            if (CycleMode)
                            {
                                // Cycle mode subtracts cycleAddLine from the row before converting
                                // it to a height.
                                yosokuObj.transform.localPosition = new Vector3(bubble.transform.localPosition.x + (pos.x * RangeX + xAddTemp), bubble.transform.localPosition.y - ((pos.y - cycleAddLine) * RangeY), bubble.transform.localPosition.z);
                            }
                        }
                        break;
                    }
                    else if (StageType != 1 && hitObj.gameObject.tag == "TopBubble")
                    {
                        // A top slot stands for row 0 at column num, and the landing cell comes
                        // from GetVecNearXY.
                        DummyBubble hitTop = hitObj.gameObject.GetComponent<DummyBubble>();

                        Vector2Int pos = GetVecNearXY(hit.point, hitTop.num, 0, false);
                        yosokuBubble = hitObj.gameObject;
                        yosokuBubblePos = new Vector2Int(hitTop.num, 0);
                        yosokuPos = pos;
                        yosokuVec = ray;
                        yosokuObj.SetActive(true);

                        DebugAutoClearYosokuSet(yosokuPos, yosokuBubble, yosokuVec, yosokuBubblePos);
                        float xAddTemp = 0.255f;
                        if (pos.y % 2 != 1)
                        {
                            xAddTemp = 0.0f;
                        }
                        yosokuObj.transform.SetParent(bubble.transform.parent);
                        if (StageType == 1)
                        {
                            yosokuObj.transform.position = bubbleList[pos.y][pos.x].gameObject.transform.position;
                        }
                        else
                        {
                            yosokuObj.transform.localPosition = new Vector3(bubble.transform.localPosition.x + (pos.x * RangeX + xAddTemp), bubble.transform.localPosition.y - (pos.y * RangeY), bubble.transform.localPosition.z);

                            if (CycleMode)
                            {
                                yosokuObj.transform.localPosition = new Vector3(bubble.transform.localPosition.x + (pos.x * RangeX + xAddTemp), bubble.transform.localPosition.y - ((pos.y - cycleAddLine) * RangeY), bubble.transform.localPosition.z);
                            }
                        }

                        // Here the length is taken after the marker has been placed.
                        float length = (yosokuObj.transform.position - laserObj.transform.position).magnitude;
                        ParticleSystem particle = laserObj.GetComponent<ParticleSystem>();

                        ParticleSystem.ShapeModule shapeTemp = particle.shape;
                        shapeTemp.scale = new Vector3(shapeTemp.scale.x, shapeTemp.scale.y, length);
                        shapeTemp.position = new Vector3(shapeTemp.position.x, length * 0.5f, shapeTemp.position.z);
                        ParticleSystem.EmissionModule EmissionTemp = particle.emission;
                        EmissionTemp.rateOverTime = laserEmissionNum * length;
                        ParticleSystem.MainModule mainTemp = particle.main;
                        if (i < laserStartSize.Length)
                        {
                            mainTemp.startSize = laserStartSize[i];
                        }
                        if (StageType == 1 && i == yosokuNo1 && 2 < laserStartSize.Length)
                        {
                            mainTemp.startSize = laserStartSize[2];
                        }
                        if (i + 1 != laserNum)
                        {
                            for (int k = i + 1, kLength = refLaserList.Count; k < kLength; k++)
                            {
                                refLaserList[k].SetActive(false);
                            }
                        }

                        break;
                    }
                }

                // In StageType 0, segments from overLineCount on are hidden whenever that count is
                // non-zero. It was zeroed near the top of this method.
                if (StageType == 0 && overLineCount != 0)
                {
                    for (int k = overLineCount, kLength = refLaserList.Count; k < kLength; k++)
                    {
                        refLaserList[k].SetActive(false);
                    }
                }


                //壁に当たるなら無理
                if (StageType == 1)
                {
                    // Extends the segment to height 4.4 and finds its x there: x = rayP.x + (4.4 -
                    // rayP.y) * dx / dy. From (0, 0) with direction (1, 2) that gives 2.2, inside
                    // the ±2.65 band.
                    Vector3 rayWall = rayA - rayP;
                    float wallHight = 4.4f - rayP.y;
                    float wallWidth = wallHight * rayWall.x;
                    float wallWorkWidth = wallWidth / rayWall.y;
                    wallWorkWidth = wallWorkWidth + rayP.x;
                    float wallWorkHight = 4.4f;
                    Vector3 wallWork = new Vector3(wallWorkWidth, wallWorkHight, rayP.z);
                    // Only a segment reaching 3.9 or higher is tested. If it crosses outside the
                    // band, every segment after the first is hidden and the scan stops.
                    if (rayA.y >= 3.9f)
                    {
                        if (wallWork.x > 2.65f || wallWork.x < -2.65f)
                        {
                            for (int j = 1, num = refLaserList.Count; j < num; j++)
                            {
                                refLaserList[j].SetActive(false);
                            }
                            break;
                        }
                    }

                    // StageType 1 stops once index 2 is reached: later segments are hidden and the
                    // loop ends.
                    if (i >= yosokuNo1)
                    {
                        for (int j = i + 1, num = refLaserList.Count; j < num; j++)
                        {
                            refLaserList[j].SetActive(false);
                        }
                        break;
                    }
                }
            }
        }


        // Repeats the opening check, so outside debug auto-clear mode the marker stays hidden
        // while the laser parent is inactive, even after a hit showed it.
        if (!DebugAutoClearMode && !laserParent.activeSelf)
        {
            yosokuObj.SetActive(false);
        }
    }
    #endregion
}
