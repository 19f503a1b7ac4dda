/*
 * Applies the board gimmicks of a hex-offset bubble grid held in bubbleList, where odd rows are
 * one cell shorter than even rows and every neighbour lookup picks its offsets by row parity.
 * Cells are removed by setting gimmickDeleteCheckFlg and queueing an erase object, cloned from the
 * eraseOriginal template, in eraseBubbleList; the Bubble itself is not removed from the grid here.
 * Cleared neighbours damage endurance bubbles, rotating bubbles cycle their six-cell ring, a
 * colour-changing bubble takes a new colour from those on the board, infection bubbles convert a
 * neighbour and clear in groups of more than four, and clear-growth bubbles take their origin and
 * neighbours with them. The per-pass flags hitPointCheck, infectionCheck and gimmickDeleteCheckFlg
 * are only ever set in this code, and nothing here clears them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class GameController : MonoBehaviour
{
    /// <summary>
    /// Hits the six neighbours of a cleared cell at (x, y) with both endurance checks; color is the
    /// cleared colour, which only the colour check compares against. The width passed to RangeCheck
    /// is that of the target row: mapSizeX for even rows and mapSizeX - 1 for odd rows.
    /// </summary>
    void GimmickCheckDeleteNow(int x, int y, int color)
    {
        // Odd rows sit half a cell to the right, so their upper and lower neighbours are at x and
        // x + 1; even rows use x - 1 and x instead.
        if (y % 2 == 1)
        {
            if (RangeCheck(x, y - 1, mapSizeX))
            {
                EnduranceAllCheck(x, y - 1);
                EnduranceColorCheck(x, y - 1, color);
            }

            if (RangeCheck(x + 1, y - 1, mapSizeX))
            {
                EnduranceAllCheck(x + 1, y - 1);
                EnduranceColorCheck(x + 1, y - 1, color);
            }

            if (RangeCheck(x + 1, y, mapSizeX - 1))
            {
                EnduranceAllCheck(x + 1, y);
                EnduranceColorCheck(x + 1, y, color);
            }

            if (RangeCheck(x + 1, y + 1, mapSizeX))
            {
                EnduranceAllCheck(x + 1, y + 1);
                EnduranceColorCheck(x + 1, y + 1, color);
            }

            if (RangeCheck(x, y + 1, mapSizeX))
            {
                EnduranceAllCheck(x, y + 1);
                EnduranceColorCheck(x, y + 1, color);
            }

            if (RangeCheck(x - 1, y, mapSizeX - 1))
            {
                EnduranceAllCheck(x - 1, y);
                EnduranceColorCheck(x - 1, y, color);
            }
        }
        else
        {
            // Even rows have mapSizeX cells, and the rows above and below them have mapSizeX - 1.
            if (RangeCheck(x - 1, y - 1, mapSizeX - 1))
            {
                EnduranceAllCheck(x - 1, y - 1);
                EnduranceColorCheck(x - 1, y - 1, color);
            }

            if (RangeCheck(x, y - 1, mapSizeX - 1))
            {
                EnduranceAllCheck(x, y - 1);
                EnduranceColorCheck(x, y - 1, color);
            }

            if (RangeCheck(x + 1, y, mapSizeX))
            {
                EnduranceAllCheck(x + 1, y);
                EnduranceColorCheck(x + 1, y, color);
            }

            if (RangeCheck(x, y + 1, mapSizeX - 1))
            {
                EnduranceAllCheck(x, y + 1);
                EnduranceColorCheck(x, y + 1, color);
            }

            if (RangeCheck(x - 1, y + 1, mapSizeX - 1))
            {
                EnduranceAllCheck(x - 1, y + 1);
                EnduranceColorCheck(x - 1, y + 1, color);
            }

            if (RangeCheck(x - 1, y, mapSizeX))
            {
                EnduranceAllCheck(x - 1, y);
                EnduranceColorCheck(x - 1, y, color);
            }
        }
    }

    /// <summary>
    /// Takes one point from an EnduranceAll bubble whatever the cleared colour, skipping cells
    /// already queued for erasure or already hit this pass. Example: hitPoint 2 drops to 1 and the
    /// bubble is re-skinned; a later hit with hitPoint 1 drops it to 0 and queues it.
    /// </summary>
    void EnduranceAllCheck(int x, int y)
    {
        if (bubbleList[y][x].bubbleType == Bubble.BubbleType.EnduranceAll && bubbleList[y][x].gimmickDeleteCheckFlg == false && bubbleList[y][x].hitPointCheck == false)
        {
            // At 1 or less this is the final hit: the point is still subtracted, then the flag
            // makes later endurance, infection and clear-growth checks skip the cell.
            if (bubbleList[y][x].hitPoint <= 1)
            {
                bubbleList[y][x].hitPoint--;
                bubbleList[y][x].gimmickDeleteCheckFlg = true;

                // The erase object is cloned from eraseOriginal, placed under the same parent with
                // the same scale and position, then given the cell's grid coordinates, type,
                // colour and world position.
                var t = Instantiate(eraseOriginal);
                t.transform.SetParent(eraseOriginal.transform.parent);
                t.transform.localScale = eraseOriginal.transform.localScale;
                t.transform.position = eraseOriginal.transform.position;

                t.Initialize(x, y, (int)bubbleList[y][x].bubbleType, bubbleList[y][x].colorSubType, bubbleList[y][x].transform.position);

                eraseBubbleList.Add(t);
            }
            else
            {
                bubbleList[y][x].hitPoint--;
                // Every non-final hit applies the same sprite, bubbleSpriteAllList[0], whatever
                // hitPoint is left.
                bubbleList[y][x].InitializeGimmick(bubbleSpriteAllList[0], 1, 0);
            }

            // Set in both branches, so a bubble bordering several cleared cells loses only one
            // point per pass.
            bubbleList[y][x].hitPointCheck = true;
        }
    }

    /// <summary>
    /// Same damage rule as EnduranceAllCheck, but only when colorSubType equals the cleared colour.
    /// A colour-2 endurance bubble next to a cleared colour-3 bubble is untouched, and because
    /// hitPointCheck stays false it can still be hit later in the same pass.
    /// </summary>
    void EnduranceColorCheck(int x, int y, int color)
    {
        if (bubbleList[y][x].bubbleType == Bubble.BubbleType.EnduranceColor && bubbleList[y][x].gimmickDeleteCheckFlg == false && bubbleList[y][x].hitPointCheck == false && bubbleList[y][x].colorSubType == color)
        {
            if (bubbleList[y][x].hitPoint <= 1)
            {
                bubbleList[y][x].hitPoint--;
                bubbleList[y][x].gimmickDeleteCheckFlg = true;

                // Queued exactly as in the final hit of EnduranceAllCheck.
                var t = Instantiate(eraseOriginal);
                t.transform.SetParent(eraseOriginal.transform.parent);
                t.transform.localScale = eraseOriginal.transform.localScale;
                t.transform.position = eraseOriginal.transform.position;

                t.Initialize(x, y, (int)bubbleList[y][x].bubbleType, bubbleList[y][x].colorSubType, bubbleList[y][x].transform.position);

                eraseBubbleList.Add(t);
            }
            else
            {
                bubbleList[y][x].hitPoint--;
                // colorSubType is 1-based here: colour 1 reads bubbleSpriteColorHp1List[0], and
                // the same offset indexes the hit effect list below.
                bubbleList[y][x].InitializeGimmick(bubbleSpriteColorHp1List[bubbleList[y][x].colorSubType - 1], 1, bubbleList[y][x].colorSubType);
                if (bubbleList[y][x].bubbleType == Bubble.BubbleType.EnduranceColor)
                {
                    // A separate hit effect is cloned at the bubble's position under the bubble's
                    // parent and activated; it is not stored anywhere in this code.
                    var original = eraseEffectEnduranceColorHp2List[bubbleList[y][x].colorSubType - 1];
                    var e = Instantiate(original);
                    e.transform.SetParent(bubbleList[y][x].transform.parent);
                    e.transform.localScale = original.transform.localScale;
                    e.transform.position = bubbleList[y][x].transform.position;
                    e.gameObject.SetActive(true);
                }
            }

            bubbleList[y][x].hitPointCheck = true;
        }
    }

    /// <summary>
    /// Runs the three move-based gimmicks on the cell at (x, y); color is not used. Each check
    /// returns at once unless the cell has its type, and the rotations never move the centre cell,
    /// so at most one of the three acts.
    /// </summary>
    void GimmickCheckAllAfter(int x, int y, int color)
    {
        RotateRightCheck(x, y);
        RotateLeftCheck(x, y);
        ChangeColorMyselfCheck(x, y);
    }

    /// <summary>
    /// Moves the six neighbours of a RotateRight bubble one step round the ring, updating world
    /// position, stored PositionX/PositionY and the bubbleList slot of each. All six cells are
    /// indexed without RangeCheck, so the centre must have a full ring of neighbours.
    /// </summary>
    void RotateRightCheck(int x, int y)
    {
        if (bubbleList[y][x].bubbleType != Bubble.BubbleType.RotateRight)
        {
            return;
        }

        // Odd-row ring in order: (x, y-1), (x+1, y-1), (x+1, y), (x+1, y+1), (x, y+1), (x-1, y);
        // each bubble moves to the next slot and the last wraps to the first.
        if (y % 2 == 1)
        {
            // Everything is captured before any write; the wrap-around write at the end needs slot
            // t's original position, which the first write replaces.
            Vector3 posT = bubbleList[y - 1][x].transform.position;
            Bubble t = bubbleList[y - 1][x];
            int tPx = t.PositionX;
            int tPy = t.PositionY;

            Vector3 posT1 = bubbleList[y - 1][x + 1].transform.position;
            Bubble t1 = bubbleList[y - 1][x + 1];
            int t1Px = t1.PositionX;
            int t1Py = t1.PositionY;

            Vector3 posT2 = bubbleList[y][x + 1].transform.position;
            Bubble t2 = bubbleList[y][x + 1];
            int t2Px = t2.PositionX;
            int t2Py = t2.PositionY;

            Vector3 posT3 = bubbleList[y + 1][x + 1].transform.position;
            Bubble t3 = bubbleList[y + 1][x + 1];
            int t3Px = t3.PositionX;
            int t3Py = t3.PositionY;

            Vector3 posT4 = bubbleList[y + 1][x].transform.position;
            Bubble t4 = bubbleList[y + 1][x];
            int t4Px = t4.PositionX;
            int t4Py = t4.PositionY;

            Vector3 posT5 = bubbleList[y][x - 1].transform.position;
            Bubble t5 = bubbleList[y][x - 1];
            int t5Px = t5.PositionX;
            int t5Py = t5.PositionY;

            // Writes go through the old slots, so bubbleList[y - 1][x] still names bubble t here:
            // t takes t1's place, t1 takes t2's, and t5 takes t's. The slot reassignment has to
            // come last or these writes would land on the wrong objects.
            bubbleList[y - 1][x].transform.position = posT1;
            bubbleList[y - 1][x + 1].transform.position = posT2;
            bubbleList[y][x + 1].transform.position = posT3;
            bubbleList[y + 1][x + 1].transform.position = posT4;
            bubbleList[y + 1][x].transform.position = posT5;
            bubbleList[y][x - 1].transform.position = posT;

            // Copying the next slot's coordinates keeps each bubble's PositionX/PositionY equal to
            // the slot it ends up in after the reassignment below.
            bubbleList[y - 1][x].PositionX = t1Px;
            bubbleList[y - 1][x + 1].PositionX = t2Px;
            bubbleList[y][x + 1].PositionX = t3Px;
            bubbleList[y + 1][x + 1].PositionX = t4Px;
            bubbleList[y + 1][x].PositionX = t5Px;
            bubbleList[y][x - 1].PositionX = tPx;

            bubbleList[y - 1][x].PositionY = t1Py;
            bubbleList[y - 1][x + 1].PositionY = t2Py;
            bubbleList[y][x + 1].PositionY = t3Py;
            bubbleList[y + 1][x + 1].PositionY = t4Py;
            bubbleList[y + 1][x].PositionY = t5Py;
            bubbleList[y][x - 1].PositionY = tPy;

            // The list is permuted to match: slot t1 now holds t, slot t2 holds t1, and so on
            // round to slot t holding t5.
            bubbleList[y - 1][x + 1] = t;
            bubbleList[y][x + 1] = t1;
            bubbleList[y + 1][x + 1] = t2;
            bubbleList[y + 1][x] = t3;
            bubbleList[y][x - 1] = t4;
            bubbleList[y - 1][x] = t5;
        }
        else
        {
            // Even-row ring: (x-1, y-1), (x, y-1), (x+1, y), (x, y+1), (x-1, y+1), (x-1, y); the
            // locals skip the name t3, but each bubble still moves one slot forward.
            Vector3 posT = bubbleList[y - 1][x - 1].transform.position;
            Bubble t = bubbleList[y - 1][x - 1];
            int tPx = t.PositionX;
            int tPy = t.PositionY;

            Vector3 posT1 = bubbleList[y - 1][x].transform.position;
            Bubble t1 = bubbleList[y - 1][x];
            int t1Px = t1.PositionX;
            int t1Py = t1.PositionY;

            Vector3 posT2 = bubbleList[y][x + 1].transform.position;
            Bubble t2 = bubbleList[y][x + 1];
            int t2Px = t2.PositionX;
            int t2Py = t2.PositionY;

            Vector3 posT4 = bubbleList[y + 1][x].transform.position;
            Bubble t4 = bubbleList[y + 1][x];
            int t4Px = t4.PositionX;
            int t4Py = t4.PositionY;

            Vector3 posT5 = bubbleList[y + 1][x - 1].transform.position;
            Bubble t5 = bubbleList[y + 1][x - 1];
            int t5Px = t5.PositionX;
            int t5Py = t5.PositionY;

            Vector3 posT6 = bubbleList[y][x - 1].transform.position;
            Bubble t6 = bubbleList[y][x - 1];
            int t6Px = t6.PositionX;
            int t6Py = t6.PositionY;

            bubbleList[y - 1][x - 1].transform.position = posT1;
            bubbleList[y - 1][x].transform.position = posT2;
            bubbleList[y][x + 1].transform.position = posT4;
            bubbleList[y + 1][x].transform.position = posT5;
            bubbleList[y + 1][x - 1].transform.position = posT6;
            bubbleList[y][x - 1].transform.position = posT;

            bubbleList[y - 1][x - 1].PositionX = t1Px;
            bubbleList[y - 1][x].PositionX = t2Px;
            bubbleList[y][x + 1].PositionX = t4Px;
            bubbleList[y + 1][x].PositionX = t5Px;
            bubbleList[y + 1][x - 1].PositionX = t6Px;
            bubbleList[y][x - 1].PositionX = tPx;

            bubbleList[y - 1][x - 1].PositionY = t1Py;
            bubbleList[y - 1][x].PositionY = t2Py;
            bubbleList[y][x + 1].PositionY = t4Py;
            bubbleList[y + 1][x].PositionY = t5Py;
            bubbleList[y + 1][x - 1].PositionY = t6Py;
            bubbleList[y][x - 1].PositionY = tPy;

            bubbleList[y - 1][x] = t;
            bubbleList[y][x + 1] = t1;
            bubbleList[y + 1][x] = t2;
            bubbleList[y + 1][x - 1] = t4;
            bubbleList[y][x - 1] = t5;
            bubbleList[y - 1][x - 1] = t6;
        }
    }

    /// <summary>
    /// Same ring and capture-then-write scheme as RotateRightCheck, run the other way so each
    /// bubble moves to the previous slot. Example in an odd row: the bubble at (x, y-1) moves to
    /// (x-1, y) and the one at (x+1, y-1) moves to (x, y-1). There is no RangeCheck here either.
    /// </summary>
    void RotateLeftCheck(int x, int y)
    {
        if (bubbleList[y][x].bubbleType != Bubble.BubbleType.RotateLeft)
        {
            return;
        }

        if (y % 2 == 1)
        {
            Vector3 posT = bubbleList[y - 1][x].transform.position;
            Bubble t = bubbleList[y - 1][x];
            int tPx = t.PositionX;
            int tPy = t.PositionY;

            Vector3 posT1 = bubbleList[y - 1][x + 1].transform.position;
            Bubble t1 = bubbleList[y - 1][x + 1];
            int t1Px = t1.PositionX;
            int t1Py = t1.PositionY;

            Vector3 posT2 = bubbleList[y][x + 1].transform.position;
            Bubble t2 = bubbleList[y][x + 1];
            int t2Px = t2.PositionX;
            int t2Py = t2.PositionY;

            Vector3 posT3 = bubbleList[y + 1][x + 1].transform.position;
            Bubble t3 = bubbleList[y + 1][x + 1];
            int t3Px = t3.PositionX;
            int t3Py = t3.PositionY;

            Vector3 posT4 = bubbleList[y + 1][x].transform.position;
            Bubble t4 = bubbleList[y + 1][x];
            int t4Px = t4.PositionX;
            int t4Py = t4.PositionY;

            Vector3 posT5 = bubbleList[y][x - 1].transform.position;
            Bubble t5 = bubbleList[y][x - 1];
            int t5Px = t5.PositionX;
            int t5Py = t5.PositionY;

            // Bubble t takes t5's position, the previous slot in the ring; the list reassignment
            // below must go in the same direction.
            bubbleList[y - 1][x].transform.position = posT5;
            bubbleList[y - 1][x + 1].transform.position = posT;
            bubbleList[y][x + 1].transform.position = posT1;
            bubbleList[y + 1][x + 1].transform.position = posT2;
            bubbleList[y + 1][x].transform.position = posT3;
            bubbleList[y][x - 1].transform.position = posT4;

            // The stored grid coordinates move the same step as the objects.
            bubbleList[y - 1][x].PositionX = t5Px;
            bubbleList[y - 1][x + 1].PositionX = tPx;
            bubbleList[y][x + 1].PositionX = t1Px;
            bubbleList[y + 1][x + 1].PositionX = t2Px;
            bubbleList[y + 1][x].PositionX = t3Px;
            bubbleList[y][x - 1].PositionX = t4Px;

            bubbleList[y - 1][x].PositionY = t5Py;
            bubbleList[y - 1][x + 1].PositionY = tPy;
            bubbleList[y][x + 1].PositionY = t1Py;
            bubbleList[y + 1][x + 1].PositionY = t2Py;
            bubbleList[y + 1][x].PositionY = t3Py;
            bubbleList[y][x - 1].PositionY = t4Py;

            // Slot (x-1, y) now holds t, slot (x, y-1) holds t1, and so on, matching the positions
            // written above.
            bubbleList[y][x - 1] = t;
            bubbleList[y - 1][x] = t1;
            bubbleList[y - 1][x + 1] = t2;
            bubbleList[y][x + 1] = t3;
            bubbleList[y + 1][x + 1] = t4;
            bubbleList[y + 1][x] = t5;
        }
        else
        {
            // Even-row ring reversed: t goes to (x-1, y), t1 to (x-1, y-1), t2 to (x, y-1), t4 to
            // (x+1, y), t5 to (x, y+1) and t6 to (x-1, y+1).
            Vector3 posT = bubbleList[y - 1][x - 1].transform.position;
            Bubble t = bubbleList[y - 1][x - 1];
            int tPx = t.PositionX;
            int tPy = t.PositionY;

            Vector3 posT1 = bubbleList[y - 1][x].transform.position;
            Bubble t1 = bubbleList[y - 1][x];
            int t1Px = t1.PositionX;
            int t1Py = t1.PositionY;

            Vector3 posT2 = bubbleList[y][x + 1].transform.position;
            Bubble t2 = bubbleList[y][x + 1];
            int t2Px = t2.PositionX;
            int t2Py = t2.PositionY;

            Vector3 posT4 = bubbleList[y + 1][x].transform.position;
            Bubble t4 = bubbleList[y + 1][x];
            int t4Px = t4.PositionX;
            int t4Py = t4.PositionY;

            Vector3 posT5 = bubbleList[y + 1][x - 1].transform.position;
            Bubble t5 = bubbleList[y + 1][x - 1];
            int t5Px = t5.PositionX;
            int t5Py = t5.PositionY;

            Vector3 posT6 = bubbleList[y][x - 1].transform.position;
            Bubble t6 = bubbleList[y][x - 1];
            int t6Px = t6.PositionX;
            int t6Py = t6.PositionY;

            bubbleList[y - 1][x - 1].transform.position = posT6;
            bubbleList[y - 1][x].transform.position = posT;
            bubbleList[y][x + 1].transform.position = posT1;
            bubbleList[y + 1][x].transform.position = posT2;
            bubbleList[y + 1][x - 1].transform.position = posT4;
            bubbleList[y][x - 1].transform.position = posT5;

            bubbleList[y - 1][x - 1].PositionX = t6Px;
            bubbleList[y - 1][x].PositionX = tPx;
            bubbleList[y][x + 1].PositionX = t1Px;
            bubbleList[y + 1][x].PositionX = t2Px;
            bubbleList[y + 1][x - 1].PositionX = t4Px;
            bubbleList[y][x - 1].PositionX = t5Px;

            bubbleList[y - 1][x - 1].PositionY = t6Py;
            bubbleList[y - 1][x].PositionY = tPy;
            bubbleList[y][x + 1].PositionY = t1Py;
            bubbleList[y + 1][x].PositionY = t2Py;
            bubbleList[y + 1][x - 1].PositionY = t4Py;
            bubbleList[y][x - 1].PositionY = t5Py;

            bubbleList[y][x - 1] = t;
            bubbleList[y - 1][x - 1] = t1;
            bubbleList[y - 1][x] = t2;
            bubbleList[y][x + 1] = t4;
            bubbleList[y + 1][x] = t5;
            bubbleList[y + 1][x - 1] = t6;
        }
    }

    /// <summary>
    /// Recolours a ChangeColorMyself bubble to a random colour still on the board, avoiding its
    /// current colour whenever another exists, and plays a transition effect from the old colour to
    /// the new one.
    /// </summary>
    void ChangeColorMyselfCheck(int xT, int yT)
    {
        if (bubbleList[yT][xT].bubbleType != Bubble.BubbleType.ChangeColorMyself)
        {
            return;
        }

        // Collects the distinct bubbleType values, as ints, of every present cell; the linear scan
        // keeps duplicates out.
        List<int> bubbleTypeList = new List<int>();

        for (int y = 0, yMax = bubbleList.Count; y < yMax; y++)
        {
            for (int x = 0, xMax = mapSizeX; x < xMax; x++)
            {
                // Odd rows are one cell shorter, so their last column is skipped.
                if (y % 2 == 1 && x >= mapSizeX - 1)
                {
                    continue;
                }

                if (bubbleList[y][x].noneFlg)
                {
                    continue;
                }

                // Only types ordered before Non count as colours; Non and every type after it are
                // ignored.
                if (bubbleList[y][x].bubbleType < Bubble.BubbleType.Non)
                {
                    int b = (int)bubbleList[y][x].bubbleType;
                    bool flg = false;
                    for (int i = 0, iMax = bubbleTypeList.Count; i < iMax; i++)
                    {
                        if (b == bubbleTypeList[i])
                        {
                            flg = true;
                        }
                    }

                    if (!flg)
                    {
                        bubbleTypeList.Add((int)bubbleList[y][x].bubbleType);
                    }
                }
            }
        }

        // With no colour bubbles on the board there is nothing to change to, and the bubble is
        // left as it is.
        if (bubbleTypeList.Count == 0)
        {
            return;
        }

        Bubble b1 = bubbleList[yT][xT];
        // The initial 1 is always replaced by one of the two branches.
        int type = 1;
        // With two or more colours at most one equals colorSubType, so tList keeps at least one
        // entry and Random.Range, whose int upper bound is exclusive, gets a valid range. Example:
        // colours {1, 3, 4} with current colour 3 give tList {1, 4}.
        if (bubbleTypeList.Count > 1)
        {
            List<int> tList = new List<int>();
            for (int i = 0; i < bubbleTypeList.Count; i++)
            {
                if (bubbleTypeList[i] != b1.colorSubType)
                {
                    tList.Add(bubbleTypeList[i]);
                }
            }

            type = tList[UnityEngine.Random.Range(0, tList.Count)];
        }
        else
        {
            // A lone colour is taken even if it equals the current one; Range(0, 1) always returns
            // 0.
            type = bubbleTypeList[UnityEngine.Random.Range(0, bubbleTypeList.Count)];
        }

        // Read before InitializeGimmick below, so the transition can start from the old colour.
        int oldType = b1.colorSubType;

        // Colours are 1-based: colour type maps to ColorType type - 1 and indexes bubbleSpriteList
        // directly. The steady effect is hidden and set to the new colour; the transition's
        // callback shows it again.
        b1.changeColorMyselfEffectNormal.gameObject.SetActive(false);
        b1.changeColorMyselfEffectNormal.Initialize((ChangeColorMyselfEffect.ColorType)(type - 1), (ChangeColorMyselfEffect.ColorType)(type - 1), bubbleSpriteList[type], null);

        // A transition left over from an earlier change is destroyed, so only one runs on the
        // bubble.
        if (b1.changeColorMyselfEffectChange != null)
        {
            Destroy(b1.changeColorMyselfEffectChange.gameObject);
        }

        // The new transition is a child of the bubble at its centre and copies the template's
        // scale and rotation.
        var c = Instantiate(changeColorMyselfEffectChange);
        c.transform.SetParent(b1.transform);
        c.transform.localScale = changeColorMyselfEffectChange.transform.localScale;
        c.transform.localPosition = Vector3.zero;
        c.transform.localEulerAngles = changeColorMyselfEffectChange.transform.localEulerAngles;
        c.gameObject.SetActive(true);
        c.Initialize((ChangeColorMyselfEffect.ColorType)(oldType - 1), (ChangeColorMyselfEffect.ColorType)(type - 1), bubbleSpriteList[oldType], () =>
        {
            b1.changeColorMyselfEffectNormal.gameObject.SetActive(true);
        });

        // Stored so the next change can find and destroy it; InitializeGimmick then applies the
        // new sprite and colour.
        bubbleList[yT][xT].changeColorMyselfEffectChange = c;
        bubbleList[yT][xT].InitializeGimmick(bubbleSpriteList[type], 0, type);
    }

    /// <summary>
    /// Lets an Infection bubble convert one randomly chosen in-range neighbour, once per pass via
    /// hitPointCheck. The pick happens before any type test, so when it lands on a cell that is not
    /// a colour bubble, nothing is converted this time.
    /// </summary>
    void InfectionCheck(int x, int y)
    {
        if (bubbleList[y][x].bubbleType != Bubble.BubbleType.Infection || bubbleList[y][x].hitPointCheck)
        {
            return;
        }

        List<Bubble> bTList = new List<Bubble>();

        if (y % 2 == 1)
        {
            if (RangeCheck(x, y - 1, mapSizeX))
            {
                Bubble b = bubbleList[y - 1][x];
                bTList.Add(b);
            }

            if (RangeCheck(x + 1, y - 1, mapSizeX))
            {
                Bubble b = bubbleList[y - 1][x + 1];
                bTList.Add(b);
            }

            if (RangeCheck(x + 1, y, mapSizeX - 1))
            {
                Bubble b = bubbleList[y][x + 1];
                bTList.Add(b);
            }

            if (RangeCheck(x + 1, y + 1, mapSizeX))
            {
                Bubble b = bubbleList[y + 1][x + 1];
                bTList.Add(b);
            }

            if (RangeCheck(x, y + 1, mapSizeX))
            {
                Bubble b = bubbleList[y + 1][x];
                bTList.Add(b);
            }

            if (RangeCheck(x - 1, y, mapSizeX - 1))
            {
                Bubble b = bubbleList[y][x - 1];
                bTList.Add(b);
            }
        }
        else
        {
            if (RangeCheck(x - 1, y - 1, mapSizeX - 1))
            {
                Bubble b = bubbleList[y - 1][x - 1];
                bTList.Add(b);
            }

            if (RangeCheck(x, y - 1, mapSizeX - 1))
            {
                Bubble b = bubbleList[y - 1][x];
                bTList.Add(b);
            }

            if (RangeCheck(x + 1, y, mapSizeX))
            {
                Bubble b = bubbleList[y][x + 1];
                bTList.Add(b);
            }

            if (RangeCheck(x, y + 1, mapSizeX - 1))
            {
                Bubble b = bubbleList[y + 1][x];
                bTList.Add(b);
            }

            if (RangeCheck(x - 1, y + 1, mapSizeX - 1))
            {
                Bubble b = bubbleList[y + 1][x - 1];
                bTList.Add(b);
            }

            if (RangeCheck(x - 1, y, mapSizeX))
            {
                Bubble b = bubbleList[y][x - 1];
                bTList.Add(b);
            }
        }

        // Random.Range with ints excludes the upper bound, so any index from 0 to Count - 1 can be
        // drawn.
        if (bTList.Count > 0)
        {
            InfectionCheckSub(bTList[UnityEngine.Random.Range(0, bTList.Count)]);
        }

        // Set even when no neighbour changed, so the bubble does not try again this pass.
        bubbleList[y][x].hitPointCheck = true;
    }

    /// <summary>
    /// Turns a colour bubble (type below Non) into type 19, keeping its previous type in
    /// oldBubbleType. Setting hitPointCheck on it makes InfectionCheck return early for that bubble
    /// in the same pass.
    /// </summary>
    void InfectionCheckSub(Bubble b)
    {
        if (b.bubbleType < Bubble.BubbleType.Non)
        {
            b.oldBubbleType = b.bubbleType;
            b.Initilize(bubbleSpriteList[19], 19, b.PositionX, b.PositionY);
            b.hitPointCheck = true;

            // NormalEffectSet runs first and normalEffect1 is switched off after it, so that one
            // effect stays hidden on the converted bubble.
            NormalEffectSet(b);
            b.normalEffect1.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Flood-fills the group of connected Infection bubbles from (x, y) by recursion, collecting
    /// them in the shared bList, and queues them all for erasure once more than four are found.
    /// InfectiontCheckDeleteSub marks each cell's infectionCheck before the recursive call, so no
    /// cell is visited twice and the recursion ends.
    /// </summary>
    void InfectionCheckDelete(int x, int y, List<Bubble> bList)
    {
        if (bubbleList[y][x].bubbleType != Bubble.BubbleType.Infection)
        {
            return;
        }

        if (y % 2 == 1)
        {
            if (InfectiontCheckDeleteSub(x, y - 1, mapSizeX, bList))
            {
                InfectionCheckDelete(x, y - 1, bList);
            }

            if (InfectiontCheckDeleteSub(x + 1, y - 1, mapSizeX, bList))
            {
                InfectionCheckDelete(x + 1, y - 1, bList);
            }

            if (InfectiontCheckDeleteSub(x + 1, y, mapSizeX - 1, bList))
            {
                InfectionCheckDelete(x + 1, y, bList);
            }

            if (InfectiontCheckDeleteSub(x + 1, y + 1, mapSizeX, bList))
            {
                InfectionCheckDelete(x + 1, y + 1, bList);
            }

            if (InfectiontCheckDeleteSub(x, y + 1, mapSizeX, bList))
            {
                InfectionCheckDelete(x, y + 1, bList);
            }

            if (InfectiontCheckDeleteSub(x - 1, y, mapSizeX - 1, bList))
            {
                InfectionCheckDelete(x - 1, y, bList);
            }
        }
        else
        {
            if (InfectiontCheckDeleteSub(x - 1, y - 1, mapSizeX - 1, bList))
            {
                InfectionCheckDelete(x - 1, y - 1, bList);
            }

            if (InfectiontCheckDeleteSub(x, y - 1, mapSizeX - 1, bList))
            {
                InfectionCheckDelete(x, y - 1, bList);
            }

            if (InfectiontCheckDeleteSub(x + 1, y, mapSizeX, bList))
            {
                InfectionCheckDelete(x + 1, y, bList);
            }

            if (InfectiontCheckDeleteSub(x, y + 1, mapSizeX - 1, bList))
            {
                InfectionCheckDelete(x, y + 1, bList);
            }

            if (InfectiontCheckDeleteSub(x - 1, y + 1, mapSizeX - 1, bList))
            {
                InfectionCheckDelete(x - 1, y + 1, bList);
            }

            if (InfectiontCheckDeleteSub(x - 1, y, mapSizeX, bList))
            {
                InfectionCheckDelete(x - 1, y, bList);
            }
        }

        // This count runs at every recursion level on the shared list, so a group can be queued
        // inside a deeper call; gimmickDeleteCheckFlg stops outer levels from queueing the same
        // bubble again. Only cells added by InfectiontCheckDeleteSub are counted, plus whatever
        // the caller put in bList. Example: five collected bubbles give ct = 5 > 4 and all five
        // are queued; four are not enough.
        if (bList.Count > 0)
        {
            int ct = 0;
            for (int i = 0, iMax = bList.Count; i < iMax; i++)
            {
                // Null entries are skipped both when counting and when queueing.
                if (bList[i] == null)
                {
                    continue;
                }

                ct++;
            }

            if (ct > 4)
            {
                for (int i = 0, iMax = bList.Count; i < iMax; i++)
                {
                    if (bList[i] == null)
                    {
                        continue;
                    }

                    if (bList[i].gimmickDeleteCheckFlg)
                    {
                        continue;
                    }

                    bList[i].gimmickDeleteCheckFlg = true;

                    var t = Instantiate(eraseOriginal);
                    t.transform.SetParent(eraseOriginal.transform.parent);
                    t.transform.localScale = eraseOriginal.transform.localScale;
                    t.transform.position = eraseOriginal.transform.position;

                    t.Initialize(bList[i].PositionX, bList[i].PositionY, (int)bList[i].bubbleType, bList[i].colorSubType, bList[i].transform.position);

                    eraseBubbleList.Add(t);
                }

                moStartTime = 1;
            }
        }

        // The start cell is marked last; its neighbours were already marked as they were
        // collected.
        bubbleList[y][x].infectionCheck = true;
    }

    /// <summary>
    /// Admits a cell only if it lies inside a row of width xMaxS and inside bubbleList, is present,
    /// is Infection, is not queued for erasure and has not been visited; it then marks and collects
    /// it and returns true so the caller recurses into it.
    /// </summary>
    private bool InfectiontCheckDeleteSub(int x, int y, int xMaxS, List<Bubble> bList)
    {
        // The bounds tests come first, and && short-circuits, so bubbleList is only indexed for
        // in-range cells.
        if (x >= 0 && y >= 0 && x < xMaxS && y < bubbleList.Count && bubbleList[y][x].noneFlg == false && bubbleList[y][x].bubbleType == Bubble.BubbleType.Infection && bubbleList[y][x].gimmickDeleteCheckFlg == false && bubbleList[y][x].infectionCheck == false)
        {
            bubbleList[y][x].infectionCheck = true;
            bList.Add(bubbleList[y][x]);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Starting from a cell flagged clearGrowthSub, moves to its group's main bubble in
    /// clearGrowthBubbleList and, if colours match or the shot is almighty, queues the bubble at
    /// (generateX, generateY), the main bubble and every present neighbour of the main bubble.
    /// </summary>
    void ClearGrowthDelete(int x, int y)
    {
        if (bubbleList[y][x].clearGrowthSub == false)
        {
            return;
        }

        if (bubbleList[y][x].gimmickDeleteCheckFlg)
        {
            return;
        }

        // A queued touched cell or a queued main bubble ends the check, so a group is cleared only
        // once.
        if (clearGrowthBubbleList[bubbleList[y][x].clearGrowthIndex].gimmickDeleteCheckFlg)
        {
            return;
        }

        // From here on x and y name the main bubble, so the neighbours below are taken around it
        // and not around the touched cell.
        int growthIndex = bubbleList[y][x].clearGrowthIndex;
        x = clearGrowthBubbleList[growthIndex].PositionX;
        y = clearGrowthBubbleList[growthIndex].PositionY;

        // Unless shootBubbleTemp.almightyFlg is set, the main bubble's colorSubType must equal the
        // int value of the bubble type at (generateX, generateY).
        if (!shootBubbleTemp.almightyFlg)
        {
            if (bubbleList[y][x].colorSubType != (int)bubbleList[generateY][generateX].bubbleType)
            {
                return;
            }
        }

        // Both calls queue only present, unflagged cells; their return values are not used.
        ClearGrowthDeleteSub(generateX, generateY);
        ClearGrowthDeleteSub(x, y);

        clearGrowthCount++;
        // Each cleared group adds one to clearGrowthCount and nonGimmickCt and takes 600 from
        // score.
        score -= 600;

        // The logo is switched on only if it is not already showing, so several groups in one pass
        // share it.
        if (logoEffectList[(int)LogoEffectName.ClearGrowth].gameObject.activeSelf == false)
        {
            logoEffectList[(int)LogoEffectName.ClearGrowth].gameObject.SetActive(true);
        }

        nonGimmickCt++;

        // Same parity offsets as the other neighbour walks, but through RangeOnlyCheck;
        // ClearGrowthDeleteSub then takes any present, unflagged neighbour whatever its type.
        if (y % 2 == 1)
        {
            if (RangeOnlyCheck(x, y - 1, mapSizeX))
            {
                ClearGrowthDeleteSub(x, y - 1);
            }

            if (RangeOnlyCheck(x + 1, y - 1, mapSizeX))
            {
                ClearGrowthDeleteSub(x + 1, y - 1);
            }

            if (RangeOnlyCheck(x + 1, y, mapSizeX - 1))
            {
                ClearGrowthDeleteSub(x + 1, y);
            }

            if (RangeOnlyCheck(x + 1, y + 1, mapSizeX))
            {
                ClearGrowthDeleteSub(x + 1, y + 1);
            }

            if (RangeOnlyCheck(x, y + 1, mapSizeX))
            {
                ClearGrowthDeleteSub(x, y + 1);
            }

            if (RangeOnlyCheck(x - 1, y, mapSizeX - 1))
            {
                ClearGrowthDeleteSub(x - 1, y);
            }
        }
        else
        {
            if (RangeOnlyCheck(x - 1, y - 1, mapSizeX - 1))
            {
                ClearGrowthDeleteSub(x - 1, y - 1);
            }
            if (RangeOnlyCheck(x, y - 1, mapSizeX - 1))
            {
                ClearGrowthDeleteSub(x, y - 1);
            }

            if (RangeOnlyCheck(x + 1, y, mapSizeX))
            {
                ClearGrowthDeleteSub(x + 1, y);
            }

            if (RangeOnlyCheck(x, y + 1, mapSizeX - 1))
            {
                ClearGrowthDeleteSub(x, y + 1);
            }

            if (RangeOnlyCheck(x - 1, y + 1, mapSizeX - 1))
            {
                ClearGrowthDeleteSub(x - 1, y + 1);
            }

            if (RangeOnlyCheck(x - 1, y, mapSizeX))
            {
                ClearGrowthDeleteSub(x - 1, y);
            }
        }
    }

    /// <summary>
    /// Queues one cell for erasure and returns true if it is present and not yet flagged; otherwise
    /// it does nothing and returns false, so a second call on the same cell returns false.
    /// </summary>
    bool ClearGrowthDeleteSub(int x, int y)
    {
        if (bubbleList[y][x].noneFlg == false && bubbleList[y][x].gimmickDeleteCheckFlg == false)
        {
            bubbleList[y][x].gimmickDeleteCheckFlg = true;

            var t1 = Instantiate(eraseOriginal);
            t1.transform.SetParent(eraseOriginal.transform.parent);
            t1.transform.localScale = eraseOriginal.transform.localScale;
            t1.transform.position = eraseOriginal.transform.position;

            t1.Initialize(x, y, (int)bubbleList[y][x].bubbleType, bubbleList[y][x].colorSubType, bubbleList[y][x].transform.position);

            eraseBubbleList.Add(t1);

            return true;
        }
        return false;
    }
}
