/*
 * Resolves the bubble grid around a shot: it runs neighbour checks before and after matching,
 * fires the gimmick bubbles it finds, and then drops every bubble that nothing holds up any more.
 * The grid is bubbleList[row][column] on an offset hex layout, with mapSizeX cells in even rows
 * and mapSizeX - 1 in odd rows, and every six-neighbour walk picks its cells and width bound from
 * the row's parity. Gimmick handlers flag cells with gimmickDeleteCheckFlg and queue an
 * EraseBubble in eraseBubbleList, while NewDropBubbleSet works through dropFlg, dropCheckFlg and
 * levitation to decide what falls. The cell at (generateX, generateY) is shared by several steps:
 * it supplies the recolour colour, a needle next to it erases it, and once HitBreakCheck sets
 * hitBreakDropFlg it is kept out of the support search and forced to drop.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ゲームコントローラー
/// </summary>
public partial class GameController : MonoBehaviour
{
    /// <summary>
    /// ドロップ用
    /// </summary>
    void NewDropBubbleSet()
    {
        // Marks every occupied cell from row 1 down as falling and unvisited. The flood fills
        // below clear dropFlg on whatever they reach, so the cells still marked afterwards are the
        // unsupported ones. Row 0 is not touched here, so its cells keep whatever dropFlg and
        // dropCheckFlg they already had.
        for (int i = 1; i < bubbleList.Count; ++i)
        {
            for (int j = 0; j < mapSizeX; ++j)
            {
                // Odd rows are one cell shorter, so their last column (index mapSizeX - 1) is
                // skipped. Every full-grid loop in this file uses the same guard.
                if (i % 2 == 1 && j >= mapSizeX - 1)
                {
                }
                else
                {
                    if (bubbleList[i][j].noneFlg == false)
                    {
                        bubbleList[i][j].dropCheckFlg = false;
                        bubbleList[i][j].dropFlg = true;
                    }
                }
            }
        }
        // Each occupied top-row cell is a support root, and the fill from it clears dropFlg on
        // every occupied cell connected to it. While hitBreakDropFlg is set, the cell at
        // (generateX, 0) is not used as a root.
        for (int i = 0; i < bubbleList[0].Count; ++i)
        {
            if (bubbleList[0][i].noneFlg == false)
            {
                if (!(hitBreakDropFlg && generateY == 0 && i == generateX))
                {
                    NewDropBubbleCheck(i, 0);
                }
            }
        }

        // Levitating bubbles are a second kind of support, so cells connected only to a levitating
        // bubble also stay. Starting a fill on an already visited cell only re-checks its six
        // neighbours, and visited neighbours are skipped.
        for (int i = 0; i < bubbleList.Count; ++i)
        {
            for (int j = 0; j < mapSizeX; ++j)
            {
                if (i % 2 == 1 && j >= mapSizeX - 1)
                {
                }
                else
                {
                    if (bubbleList[i][j].noneFlg == false)
                    {
                        if (!(hitBreakDropFlg && i == generateY && j == generateX))
                        {
                            if (bubbleList[i][j].levitation)
                            {
                                NewDropBubbleCheck(j, i);
                            }
                        }
                    }
                }
            }
        }

        // The generate cell was left out of both root searches and of every fill step, so it was
        // never cleared, and forcing dropFlg here makes it fall unless it levitates. For example,
        // a HitBreak damaged this turn sets hitBreakDropFlg; the bubble at (generateX, generateY)
        // then falls, and so does every bubble held up only through it.
        if (hitBreakDropFlg)
        {
            if (!bubbleList[generateY][generateX].noneFlg)
            {
                bubbleList[generateY][generateX].dropFlg = true;
            }
        }

        for (int i = 0; i < bubbleList.Count; ++i)
        {
            for (int j = 0; j < mapSizeX; ++j)
            {
                if (i % 2 == 1 && j >= mapSizeX - 1)
                {
                }
                else
                {
                    if (bubbleList[i][j].noneFlg == false)
                    {
                        // Only cells still marked as falling are removed. A levitating cell is
                        // never removed here, even when nothing connects it to a support.
                        if (bubbleList[i][j].dropFlg && !bubbleList[i][j].levitation)
                        {
                            // Each fallen ClearColor bubble adds one to both clearColorCount and
                            // achieveClearColorCount, and it switches on the ClearColor logo if
                            // that logo is not already showing.
                            if (bubbleList[i][j].bubbleType == Bubble.BubbleType.ClearColor)
                            {
                                clearColorCount++;
                                // クリア予告
                                if (!logoEffectList[(int)LogoEffectName.ClearColor].gameObject.activeSelf)
                                {
                                    logoEffectList[(int)LogoEffectName.ClearColor].gameObject.SetActive(true);
                                }
                                achieveClearColorCount++;
                            }

                            // clearDropType is one-based, so type 1 uses entry 0 of
                            // clearDropEraseList. The copy takes that prefab's parent, scale and
                            // rotation but the fallen cell's position.
                            if (bubbleList[i][j].bubbleType == Bubble.BubbleType.ClearDrop)
                            {
                                // クリアドロップ削除用
                                GameObject clearDropObject = Instantiate
                                    (clearDropEraseList[bubbleList[i][j].clearDropType - 1]);
                                clearDropObject.transform.SetParent(clearDropEraseList
                                    [bubbleList[i][j].clearDropType - 1].transform.parent);
                                clearDropObject.transform.localScale = clearDropEraseList
                                    [bubbleList[i][j].clearDropType - 1].transform.localScale;
                                clearDropObject.transform.position = bubbleList[i][j].transform.position;
                                clearDropObject.transform.localEulerAngles = clearDropEraseList
                                    [bubbleList[i][j].clearDropType - 1].transform.localEulerAngles;
                                clearDropObject.gameObject.SetActive(true);
                                clearDropCount++;
                                // クリア予告
                                if (!logoEffectList[(int)LogoEffectName.ClearDrop].gameObject.activeSelf)
                                {
                                    logoEffectList[(int)LogoEffectName.ClearDrop].gameObject.SetActive(true);
                                }
                            }
                            // Neither ClearDrop bubbles nor clearDropSub cells become falling
                            // copies. A clearDropSub cell that is not a ClearDrop goes through
                            // neither branch and is only hidden at the end.
                            if (bubbleList[i][j].bubbleType != Bubble.BubbleType.ClearDrop && !bubbleList[i][j].clearDropSub)
                            {
                                // クリアドロップでもサブでもなかったら通常
                                Bubble newBubble = Instantiate(bubbleList[i][j]);
                                // The falling copy takes the parent and scale of the shared bubble
                                // template, but the grid cell's own position and rotation.
                                newBubble.transform.SetParent(bubble.transform.parent);
                                newBubble.transform.localScale = bubble.transform.localScale;
                                newBubble.transform.position = bubbleList[i][j].transform.position;
                                newBubble.transform.eulerAngles = bubbleList[i][j].transform.eulerAngles;

                                if (bubbleList[i][j].bubbleType == Bubble.BubbleType.ClearDrop && bubbleList[i][j].clearDropType == 2)
                                {
                                    newBubble.spriteRenderer.sprite = bubbleList[i][j].spriteRenderer.sprite;
                                }
                                if (bubbleList[i][j].bubbleType == Bubble.BubbleType.ClearDrop && bubbleList[i][j].clearDropType == 3)
                                {
                                    newBubble.spriteRenderer.sprite = bubbleList[i][j].spriteRenderer.sprite;
                                }
                                if (bubbleList[i][j].clearDropSub == true)
                                {
                                    newBubble.spriteRenderer.color = Color.clear;
                                }
                                newBubble.hitFlg = true;
                                newBubble.deleteCheckFlg = true;
                                // A Rigidbody is added only when the instance has none. Turning
                                // gravity on and isKinematic off hands the copy to physics so that
                                // it falls.
                                if (newBubble.GetComponent<Rigidbody>() == null)
                                {
                                    newBubble.rigidBody = newBubble.gameObject.AddComponent<Rigidbody>();
                                }
                                newBubble.GetComponent<Rigidbody>().useGravity = true;
                                newBubble.GetComponent<Rigidbody>().isKinematic = false;
                                newBubble.sphereCollider.isTrigger = false;
                                newBubble.sphereCollider.isTrigger = true;
                                newBubble.gameObject.SetActive(true);
                                // Reparenting under noneMoveObjectParent takes the copy out of the
                                // grid's hierarchy, and the force gives it a random sideways push
                                // of up to 70 either way on x.
                                newBubble.transform.SetParent(noneMoveObjectParent.transform);
                                newBubble.GetComponent<Rigidbody>().AddForce(Random.Range(-70f, 70f), 0f, 0f);

                                //　CSゲーム用処理
                                if (CycleMode)
                                {
                                    // In CycleMode the collider is made solid instead of a
                                    // trigger, so the copy collides physically.
                                    newBubble.sphereCollider.isTrigger = false;
                                }

                                // dropBubbleList collects the falling copies. The copy's type and
                                // colorSubType are set from the grid cell after instantiation, and
                                // deletePosition gets a random value between -0.5 and 1.1.
                                dropBubbleList.Add(newBubble);
                                newBubble.bubbleType = bubbleList[i][j].bubbleType;
                                newBubble.colorSubType = bubbleList[i][j].colorSubType;
                                newBubble.deletePosition = Random.Range(-0.5f, 1.1f);
                                sameDropCount++;

                                // The whole copy is moved to layer 8 first. The foreach then
                                // visits only the direct children and moves them to
                                // CycleNotRayLayer, which leaves the root object on layer 8.
                                SetLayerRecursively(newBubble.gameObject, 8);
                                foreach (Transform transform in newBubble.gameObject.transform)
                                {
                                    // CSゲーム用処理
                                    transform.gameObject.layer = CycleNotRayLayer;
                                }

                                //　CSゲーム用処理
                                if (CycleMode)
                                {
                                    // In CycleMode this replaces the earlier random deletePosition
                                    // with a value between 6 and 6.1.
                                    newBubble.deletePosition = 6f + Random.Range(0f, 0.1f);
                                }
                                if (newBubble != null)
                                {
                                    if (newBubble.bubbleType == Bubble.BubbleType.Infection)
                                    {
                                        // 汚染をOn
                                        if (newBubble.normalEffect1 != null)
                                        {
                                            newBubble.normalEffect1.gameObject.SetActive(true);

                                        }
                                    }
                                }

                            }
                            else if (bubbleList[i][j].bubbleType == Bubble.BubbleType.ClearDrop)
                            {
                                // クリアドロップだったら
                                GameObject eraseReliefText = Instantiate
                                    (pointObject100);
                                // A ClearDrop leaves a point display and an effect instead of a
                                // falling copy. The text's position is the cell position scaled by
                                // 1.01, so (1, 2, 0) becomes (1.01, 2.02, 0); for type 2 this is
                                // overridden with the cell position lowered by 0.1 on y.
                                eraseReliefText.transform.SetParent(pointObject100.transform.parent);
                                eraseReliefText.transform.localScale = pointObject100.transform.localScale;
                                eraseReliefText.transform.position = bubbleList[i][j].transform.position * 1.01f;
                                if (bubbleList[i][j].clearDropType == 2)
                                {
                                    eraseReliefText.transform.position = new Vector3(bubbleList[i][j].transform.position.x,
                                   bubbleList[i][j].transform.position.y - 0.1f, bubbleList[i][j].transform.position.z);
                                }
                                eraseReliefText.transform.localEulerAngles = pointObject100.transform.localEulerAngles;
                                // Deactivating and then reactivating the copy forces a fresh
                                // activation, even if the template was already active when it was
                                // cloned.
                                eraseReliefText.gameObject.SetActive(false);
                                eraseReliefText.gameObject.SetActive(true);
                                // The effect is picked from clearDropEffectList with the same
                                // one-based clearDropType and is parented to moveParent, not to
                                // the template's parent.
                                GameObject eraseReliefObject = Instantiate
                                     (clearDropEffectList[bubbleList[i][j].clearDropType - 1]);
                                eraseReliefObject.transform.SetParent(moveParent.transform);
                                eraseReliefObject.transform.localScale = clearDropEffectList
                                    [bubbleList[i][j].clearDropType - 1].transform.localScale;
                                eraseReliefObject.transform.position = bubbleList[i][j].transform.position;
                                if (bubbleList[i][j].clearDropType == 2)
                                {
                                    // 見えない高さだから少ししたにずらす
                                    eraseReliefObject.transform.position = new Vector3(bubbleList[i][j].transform.position.x,
                                    bubbleList[i][j].transform.position.y - 0.18f, bubbleList[i][j].transform.position.z);
                                }
                                eraseReliefObject.transform.localEulerAngles = clearDropEffectList
                                    [bubbleList[i][j].clearDropType - 1].transform.localEulerAngles;
                                eraseReliefObject.gameObject.SetActive(true);
                            }
                            // Every removed cell is hidden and marked empty. invisibleDeleted
                            // makes InvisibleCheck skip this cell if it is asked about it later.
                            bubbleList[i][j].gameObject.SetActive(false);
                            bubbleList[i][j].noneFlg = true;
                            bubbleList[i][j].invisibleDeleted = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Recursive six-neighbour flood fill from (x, y). The cell is marked visited before its
    /// neighbours are tried, and a neighbour is entered only when NewDropRangeCheck accepts it,
    /// which also clears that neighbour's dropFlg; recursion therefore enters each cell at most
    /// once per NewDropBubbleSet pass. The starting cell's own dropFlg is left unchanged.
    /// </summary>
    void NewDropBubbleCheck(int x, int y)
    {
        // ドロップチェック
        bubbleList[y][x].dropCheckFlg = true;
        // In odd rows, cell x touches columns x and x+1 in the rows above and below, which are
        // even rows of width mapSizeX, while same-row neighbours use the odd width mapSizeX - 1.
        // For example, (0, 1) tries (0, 0), (1, 0), (1, 1), (1, 2), (0, 2) and (-1, 1), and the
        // last one is rejected by the bounds check.
        if (y % 2 == 1)
        {
            if (NewDropRangeCheck(x, y - 1, mapSizeX))
            {
                NewDropBubbleCheck(x, y - 1);
            }
            if (NewDropRangeCheck(x + 1, y - 1, mapSizeX))
            {
                NewDropBubbleCheck(x + 1, y - 1);
            }
            if (NewDropRangeCheck(x + 1, y, mapSizeX - 1))
            {
                NewDropBubbleCheck(x + 1, y);
            }
            if (NewDropRangeCheck(x + 1, y + 1, mapSizeX))
            {
                NewDropBubbleCheck(x + 1, y + 1);
            }
            if (NewDropRangeCheck(x, y + 1, mapSizeX))
            {
                NewDropBubbleCheck(x, y + 1);
            }
            if (NewDropRangeCheck(x - 1, y, mapSizeX - 1))
            {
                NewDropBubbleCheck(x - 1, y);
            }
        }
        else
        {
            // In even rows, cell x touches columns x-1 and x in the odd rows above and below,
            // bounded by mapSizeX - 1. At x = 0 the x-1 neighbours fall outside the grid and are
            // rejected.
            if (NewDropRangeCheck(x - 1, y - 1, mapSizeX - 1))
            {
                NewDropBubbleCheck(x - 1, y - 1);
            }
            if (NewDropRangeCheck(x, y - 1, mapSizeX - 1))
            {
                NewDropBubbleCheck(x, y - 1);
            }
            if (NewDropRangeCheck(x + 1, y, mapSizeX))
            {
                NewDropBubbleCheck(x + 1, y);
            }
            if (NewDropRangeCheck(x, y + 1, mapSizeX - 1))
            {
                NewDropBubbleCheck(x, y + 1);
            }
            if (NewDropRangeCheck(x - 1, y + 1, mapSizeX - 1))
            {
                NewDropBubbleCheck(x - 1, y + 1);
            }
            if (NewDropRangeCheck(x - 1, y, mapSizeX))
            {
                NewDropBubbleCheck(x - 1, y);
            }
        }
    }

    /// <summary>
    /// Returns true when (x, y) lies inside the grid for width xMaxS, is occupied, has not been
    /// visited and is not the generate cell while hitBreakDropFlg is set. The bounds are tested
    /// first, so the indexing never runs for out-of-range coordinates. Accepting a cell also clears
    /// its dropFlg, and that is what keeps a reached bubble on the grid.
    /// </summary>
    bool NewDropRangeCheck(int x, int y, int xMaxS)
    {
        // ドロップ用
        if (x >= 0 && y >= 0 && x < xMaxS && y < bubbleList.Count)
        {
            if (bubbleList[y][x].noneFlg == false)
            {
                if (bubbleList[y][x].dropCheckFlg == false)
                {
                   if(hitBreakDropFlg && y == generateY && x == generateX)
                   {

                   }
                   else
                   {
                       bubbleList[y][x].dropFlg = false;
                       return true;
                   }

                }
            }
        }
        return false;
    }

    /// <summary>
    /// Runs before matching and clears needleHitFlg first, so the flag ends true only if this call
    /// finds an occupied needle. For each in-range neighbour of (x, y), an Infection neighbour
    /// triggers InfectionCheckSub on the bubble at (x, y), once per infected neighbour, and
    /// NeedleCheck then tests that neighbour.
    /// </summary>
    void GimmickCheckHitBefore(int x, int y)
    {
        //  ギミックチェックする前に必要な判定
        needleHitFlg = false;

        // Uses the same six-neighbour pattern and width bounds as NewDropBubbleCheck.
        if (y % 2 == 1)
        {
            if (RangeCheck(x, y - 1, mapSizeX))
            {
                if (bubbleList[y - 1][x].bubbleType == Bubble.BubbleType.Infection)
                {
                    //汚染
                    InfectionCheckSub(bubbleList[y][x]);
                }
                NeedleCheck(x, y - 1);
            }
            if (RangeCheck(x + 1, y - 1, mapSizeX))
            {
                if (bubbleList[y - 1][x + 1].bubbleType == Bubble.BubbleType.Infection)
                {
                    //汚染
                    InfectionCheckSub(bubbleList[y][x]);
                }
                NeedleCheck(x + 1, y - 1);
            }
            if (RangeCheck(x + 1, y, mapSizeX - 1))
            {
                if (bubbleList[y][x + 1].bubbleType == Bubble.BubbleType.Infection)
                {
                    //汚染
                    InfectionCheckSub(bubbleList[y][x]);
                }
                NeedleCheck(x + 1, y);
            }
            if (RangeCheck(x + 1, y + 1, mapSizeX))
            {
                if (bubbleList[y + 1][x + 1].bubbleType == Bubble.BubbleType.Infection)
                {
                    //汚染
                    InfectionCheckSub(bubbleList[y][x]);
                }
                NeedleCheck(x + 1, y + 1);
            }
            if (RangeCheck(x, y + 1, mapSizeX))
            {
                if (bubbleList[y + 1][x].bubbleType == Bubble.BubbleType.Infection)
                {
                    //汚染
                    InfectionCheckSub(bubbleList[y][x]);
                }
                NeedleCheck(x, y + 1);
            }
            if (RangeCheck(x - 1, y, mapSizeX - 1))
            {
                if (bubbleList[y][x - 1].bubbleType == Bubble.BubbleType.Infection)
                {
                    //汚染
                    InfectionCheckSub(bubbleList[y][x]);
                }

                NeedleCheck(x - 1, y);
            }
        }
        else
        {
            if (RangeCheck(x - 1, y - 1, mapSizeX - 1))
            {
                if (bubbleList[y - 1][x - 1].bubbleType == Bubble.BubbleType.Infection)
                {
                    //汚染
                    InfectionCheckSub(bubbleList[y][x]);
                }
                NeedleCheck(x - 1, y - 1);
            }
            if (RangeCheck(x, y - 1, mapSizeX - 1))
            {
                if (bubbleList[y - 1][x].bubbleType == Bubble.BubbleType.Infection)
                {
                    //汚染
                    InfectionCheckSub(bubbleList[y][x]);
                }
                NeedleCheck(x, y - 1);
            }
            if (RangeCheck(x + 1, y, mapSizeX))
            {
                if (bubbleList[y][x + 1].bubbleType == Bubble.BubbleType.Infection)
                {
                    //汚染
                    InfectionCheckSub(bubbleList[y][x]);
                }
                NeedleCheck(x + 1, y);
            }
            if (RangeCheck(x, y + 1, mapSizeX - 1))
            {
                if (bubbleList[y + 1][x].bubbleType == Bubble.BubbleType.Infection)
                {
                    //汚染
                    InfectionCheckSub(bubbleList[y][x]);
                }
                NeedleCheck(x, y + 1);
            }
            if (RangeCheck(x - 1, y + 1, mapSizeX - 1))
            {
                if (bubbleList[y + 1][x - 1].bubbleType == Bubble.BubbleType.Infection)
                {
                    //汚染
                    InfectionCheckSub(bubbleList[y][x]);
                }
                NeedleCheck(x - 1, y + 1);
            }
            if (RangeCheck(x - 1, y, mapSizeX))
            {
                if (bubbleList[y][x - 1].bubbleType == Bubble.BubbleType.Infection)
                {
                    //汚染
                    InfectionCheckSub(bubbleList[y][x]);
                }
                NeedleCheck(x - 1, y);
            }
        }
    }

    /// <summary>
    /// Runs after matching and passes each in-range neighbour of (x, y) through the five handlers
    /// in a fixed order. Each of the four handlers defined in this file tests the neighbour's type
    /// itself, so only the one matching that type changes anything.
    /// </summary>
    void GimmickCheckHitAfter(int x, int y)
    {
        //ギミックチェック
        if (y % 2 == 1)
        {
            if (RangeCheck(x, y - 1, mapSizeX))
            {
                RoundBreakCheck(x, y - 1);
                BreakSideAllCheck(x, y - 1);
                ChangeColorRoundCheck(x, y - 1);
                HitBreakCheck(x, y - 1);
                ClearGrowthDelete(x, y - 1);
            }
            if (RangeCheck(x + 1, y - 1, mapSizeX))
            {
                RoundBreakCheck(x + 1, y - 1);
                BreakSideAllCheck(x + 1, y - 1);
                ChangeColorRoundCheck(x + 1, y - 1);
                HitBreakCheck(x + 1, y - 1);
                ClearGrowthDelete(x + 1, y - 1);
            }
            if (RangeCheck(x + 1, y, mapSizeX - 1))
            {
                RoundBreakCheck(x + 1, y);
                BreakSideAllCheck(x + 1, y);
                ChangeColorRoundCheck(x + 1, y);
                HitBreakCheck(x + 1, y);
                ClearGrowthDelete(x + 1, y);
            }
            if (RangeCheck(x + 1, y + 1, mapSizeX))
            {
                RoundBreakCheck(x + 1, y + 1);
                BreakSideAllCheck(x + 1, y + 1);
                ChangeColorRoundCheck(x + 1, y + 1);
                HitBreakCheck(x + 1, y + 1);
                ClearGrowthDelete(x + 1, y + 1);
            }
            if (RangeCheck(x, y + 1, mapSizeX))
            {
                RoundBreakCheck(x, y + 1);
                BreakSideAllCheck(x, y + 1);
                ChangeColorRoundCheck(x, y + 1);
                HitBreakCheck(x, y + 1);
                ClearGrowthDelete(x, y + 1);
            }
            if (RangeCheck(x - 1, y, mapSizeX - 1))
            {
                RoundBreakCheck(x - 1, y);
                BreakSideAllCheck(x - 1, y);
                ChangeColorRoundCheck(x - 1, y);
                HitBreakCheck(x - 1, y);
                ClearGrowthDelete(x - 1, y);
            }
        }
        else
        {
            if (RangeCheck(x - 1, y - 1, mapSizeX - 1))
            {
                RoundBreakCheck(x - 1, y - 1);
                BreakSideAllCheck(x - 1, y - 1);
                ChangeColorRoundCheck(x - 1, y - 1);
                HitBreakCheck(x - 1, y - 1);
                ClearGrowthDelete(x - 1, y - 1);
            }
            if (RangeCheck(x, y - 1, mapSizeX - 1))
            {
                RoundBreakCheck(x, y - 1);
                BreakSideAllCheck(x, y - 1);
                ChangeColorRoundCheck(x, y - 1);
                HitBreakCheck(x, y - 1);
                ClearGrowthDelete(x, y - 1);
            }
            if (RangeCheck(x + 1, y, mapSizeX))
            {
                RoundBreakCheck(x + 1, y);
                BreakSideAllCheck(x + 1, y);
                ChangeColorRoundCheck(x + 1, y);
                HitBreakCheck(x + 1, y);
                ClearGrowthDelete(x + 1, y);
            }
            if (RangeCheck(x, y + 1, mapSizeX - 1))
            {
                RoundBreakCheck(x, y + 1);
                BreakSideAllCheck(x, y + 1);
                ChangeColorRoundCheck(x, y + 1);
                HitBreakCheck(x, y + 1);
                ClearGrowthDelete(x, y + 1);
            }
            if (RangeCheck(x - 1, y + 1, mapSizeX - 1))
            {
                RoundBreakCheck(x - 1, y + 1);
                BreakSideAllCheck(x - 1, y + 1);
                ChangeColorRoundCheck(x - 1, y + 1);
                HitBreakCheck(x - 1, y + 1);
                ClearGrowthDelete(x - 1, y + 1);
            }
            if (RangeCheck(x - 1, y, mapSizeX))
            {
                RoundBreakCheck(x - 1, y);
                BreakSideAllCheck(x - 1, y);
                ChangeColorRoundCheck(x - 1, y);
                HitBreakCheck(x - 1, y);
                ClearGrowthDelete(x - 1, y);
            }
        }
    }

    /// <summary>
    /// A BreakRound bubble flags itself and passes each of its six neighbours, chosen with the
    /// usual parity pattern and width bounds, to DeleteRangeCheck2. It then queues its own
    /// EraseBubble, sets moStartTime to 1 and plays SE_Portion_Explosion.
    /// </summary>
    void RoundBreakCheck(int x, int y)
    {
        if (bubbleList[y][x].bubbleType == Bubble.BubbleType.BreakRound)
        {
            bubbleList[y][x].gimmickDeleteCheckFlg = true;
            if (y % 2 == 1)
            {
                if (DeleteRangeCheck2(x, y - 1, mapSizeX))
                {
                }
                if (DeleteRangeCheck2(x + 1, y - 1, mapSizeX))
                {
                }
                if (DeleteRangeCheck2(x + 1, y, mapSizeX - 1))
                {
                }
                if (DeleteRangeCheck2(x + 1, y + 1, mapSizeX))
                {
                }
                if (DeleteRangeCheck2(x, y + 1, mapSizeX))
                {
                }
                if (DeleteRangeCheck2(x - 1, y, mapSizeX - 1))
                {
                }
            }
            else
            {
                if (DeleteRangeCheck2(x - 1, y - 1, mapSizeX - 1))
                {
                }
                if (DeleteRangeCheck2(x, y - 1, mapSizeX - 1))
                {
                }
                if (DeleteRangeCheck2(x + 1, y, mapSizeX))
                {
                }
                if (DeleteRangeCheck2(x, y + 1, mapSizeX - 1))
                {
                }
                if (DeleteRangeCheck2(x - 1, y + 1, mapSizeX - 1))
                {
                }
                if (DeleteRangeCheck2(x - 1, y, mapSizeX))
                {
                }
            }
            // The EraseBubble clone starts at the template's parent, scale and position, and
            // Initialize passes it the cell's coordinates, type, colorSubType and world position.
            // Every handler below repeats these same steps.
            EraseBubble meraseBubble = Instantiate(eraseOriginal);
            meraseBubble.transform.SetParent(eraseOriginal.transform.parent);
            meraseBubble.transform.localScale = eraseOriginal.transform.localScale;
            meraseBubble.transform.position = eraseOriginal.transform.position;
            meraseBubble.Initialize(x, y, (int)bubbleList[y][x].bubbleType, bubbleList[y][x].colorSubType, bubbleList[y][x].transform.position);
            eraseBubbleList.Add(meraseBubble);
            moStartTime = 1f;
            SoundManager.PlaySe(SoundName.Se.SE_Portion_Explosion);


        }
    }

    /// <summary>
    /// A BreakSideAll bubble sends every column of its own row to DeleteRangeCheck2, including its
    /// own column. With mapSizeX = 8, an even row sends columns 0 to 7 and an odd row columns 0 to
    /// 6. It sets moStartTime to 1.3 and plays SE_Portion_Thunder.
    /// </summary>
    void BreakSideAllCheck(int x, int y)
    {
        if (bubbleList[y][x].bubbleType == Bubble.BubbleType.BreakSideAll)
        {
            bubbleList[y][x].gimmickDeleteCheckFlg = true;
            if (y % 2 == 1)
            {
                for (int i = 0; i < mapSizeX - 1; i++)
                {
                    DeleteRangeCheck2(i, y, mapSizeX - 1);
                }
            }
            else
            {
                for (int i = 0; i < mapSizeX; i++)
                {
                    DeleteRangeCheck2(i, y, mapSizeX);
                }
            }

            EraseBubble meraseBubble = Instantiate(eraseOriginal);
            meraseBubble.transform.SetParent(eraseOriginal.transform.parent);
            meraseBubble.transform.localScale = eraseOriginal.transform.localScale;
            meraseBubble.transform.position = eraseOriginal.transform.position;
            meraseBubble.Initialize(x, y, (int)bubbleList[y][x].bubbleType, bubbleList[y][x].colorSubType, bubbleList[y][x].transform.position);
            eraseBubbleList.Add(meraseBubble);
            moStartTime = 1.3f;
            SoundManager.PlaySe(SoundName.Se.SE_Portion_Thunder);
        }
    }

    /// <summary>
    /// Recolours the ordinary bubbles around a ChangeColorRound gimmick to the type of the bubble
    /// at (generateX, generateY). That type is read on every call, even when (x, y) is not this
    /// gimmick, so the generate coordinates must be in range. Its int value is also used directly
    /// as an index into bubbleSpriteList.
    /// </summary>
    void ChangeColorRoundCheck(int x, int y)
    {
        int color = (int)bubbleList[generateY][generateX].bubbleType;

        if (bubbleList[y][x].bubbleType == Bubble.BubbleType.ChangeColorRound)
        {

            if (y % 2 == 1)
            {
                if (ChangeColorRoundCheckSub(x, y - 1, mapSizeX, color))
                {
                }
                if (ChangeColorRoundCheckSub(x + 1, y - 1, mapSizeX, color))
                {
                }
                if (ChangeColorRoundCheckSub(x + 1, y, mapSizeX - 1, color))
                {
                }
                if (ChangeColorRoundCheckSub(x + 1, y + 1, mapSizeX, color))
                {
                }
                if (ChangeColorRoundCheckSub(x, y + 1, mapSizeX, color))
                {
                }
                if (ChangeColorRoundCheckSub(x - 1, y, mapSizeX - 1, color))
                {
                }
            }
            else
            {
                if (ChangeColorRoundCheckSub(x - 1, y - 1, mapSizeX - 1, color))
                {
                }
                if (ChangeColorRoundCheckSub(x, y - 1, mapSizeX - 1, color))
                {
                }
                if (ChangeColorRoundCheckSub(x + 1, y, mapSizeX, color))
                {
                }
                if (ChangeColorRoundCheckSub(x, y + 1, mapSizeX - 1, color))
                {
                }
                if (ChangeColorRoundCheckSub(x - 1, y + 1, mapSizeX - 1, color))
                {
                }
                if (ChangeColorRoundCheckSub(x - 1, y, mapSizeX, color))
                {
                }
            }
            // The gimmick flags itself and queues its EraseBubble like the other handlers, but it
            // leaves moStartTime unchanged.
            bubbleList[y][x].gimmickDeleteCheckFlg = true;
            EraseBubble meraseBubble = Instantiate(eraseOriginal);
            meraseBubble.transform.SetParent(eraseOriginal.transform.parent);
            meraseBubble.transform.localScale = eraseOriginal.transform.localScale;
            meraseBubble.transform.position = eraseOriginal.transform.position;
            meraseBubble.Initialize(x, y, (int)bubbleList[y][x].bubbleType, bubbleList[y][x].colorSubType, bubbleList[y][x].transform.position);
            eraseBubbleList.Add(meraseBubble);
            SoundManager.PlaySe(SoundName.Se.SE_Portion_Color);

        }
    }

    /// <summary>
    /// Reveals an Invisible bubble. A cell that is already empty and flagged invisibleDeleted is
    /// skipped; NewDropBubbleSet does this to every bubble it drops, so a hidden bubble that fell
    /// in the same turn is not revealed.
    /// </summary>
    void InvisibleCheck(int xT, int yT)
    {
        //　忘却同時に消えた場合の処理
        if (bubbleList[yT][xT].noneFlg)
        {
            if (bubbleList[yT][xT].invisibleDeleted)
            {
                // 同時に消えてたら処理しない
                return;
            }
        }

        if (bubbleList[yT][xT].bubbleType == Bubble.BubbleType.Invisible)
        {
            //　同時消し
            List<int> colorTypeList = new List<int>();
            //　色を調べる
            for (int i = 0; i < bubbleList.Count; ++i)
            {
                for (int j = 0; j < mapSizeX; ++j)
                {
                    if (i % 2 == 1 && j >= mapSizeX - 1)
                    {
                    }
                    else
                    {
                        if (bubbleList[i][j].noneFlg == false)
                        {
                            if (bubbleList[i][j].bubbleType < Bubble.BubbleType.Non)
                            {
                                int type = (int)bubbleList[i][j].bubbleType;
                                bool foundFlg = false;
                                for (int k = 0; k < colorTypeList.Count; ++k)
                                {
                                    if (type == colorTypeList[k])
                                    {
                                        foundFlg = true;
                                    }
                                }
                                if (!foundFlg)
                                {
                                    colorTypeList.Add((int)bubbleList[i][j].bubbleType);
                                }
                            }
                        }
                    }
                }
            }
            if (colorTypeList.Count == 0)
            {
                colorTypeList.Add(1);
            }

            // The Invisible bubble's real colour is held in colorSubType, which picks both the
            // sprite and the value passed to Initilize; colorSubType is then reset to 0. For
            // example, colorSubType 3 re-initialises the cell with bubbleSpriteList[3] and 3.
            int colorType = bubbleList[yT][xT].colorSubType;
            bubbleList[yT][xT].Initilize(bubbleSpriteList[colorType], colorType, xT, yT);
            bubbleList[yT][xT].invisible = true;
            bubbleList[yT][xT].colorSubType = 0;
            bubbleList[yT][xT].invisibleDeleted = true;

            // A reveal effect is spawned under the cell's parent at the cell's position, and the
            // cell's sprite renderer is switched back on.
            GameObject effect = Instantiate
                 (invisibleEffect);
            effect.transform.SetParent(bubbleList[yT][xT].transform.parent);
            effect.transform.localScale = invisibleEffect.transform.localScale;
            effect.transform.position = bubbleList[yT][xT].transform.position;
            effect.gameObject.SetActive(true);
            if (bubbleList[yT][xT].normalEffect1 != null)
            {
            }
            bubbleList[yT][xT].normalEffect1.gameObject.SetActive(false);
            bubbleList[yT][xT].spriteRenderer.gameObject.SetActive(true);
            bubbleList[yT][xT].spriteRenderer.enabled = true;
        }
    }

    /// <summary>
    /// Damages a HitBreak neighbour at most once: a cell already flagged with gimmickDeleteCheckFlg
    /// is skipped, and so is one whose hitPointCheck is still true. Any hit that gets through sets
    /// hitBreakDropFlg, which NewDropBubbleSet reads to make the cell at (generateX, generateY)
    /// fall.
    /// </summary>
    void HitBreakCheck(int x, int y)
    {
        //　ヒットブレイクのチェック
        if (bubbleList[y][x].bubbleType == Bubble.BubbleType.HitBreak
            && bubbleList[y][x].gimmickDeleteCheckFlg == false
            && bubbleList[y][x].hitPointCheck == false)
        {
            // hitPoint is decremented on both branches, and at 1 or below the bubble is flagged
            // and queued for erasure. For example, hitPoint 2 drops to 1 and the bubble stays with
            // the damaged sprite; the next hit takes it from 1 to 0 and erases it.
            if (bubbleList[y][x].hitPoint <= 1)
            {
                bubbleList[y][x].hitPoint--;
                bubbleList[y][x].gimmickDeleteCheckFlg = true;

                EraseBubble meraseBubble = Instantiate(eraseOriginal);
                meraseBubble.transform.SetParent(eraseOriginal.transform.parent);
                meraseBubble.transform.localScale = eraseOriginal.transform.localScale;
                meraseBubble.transform.position = eraseOriginal.transform.position;
                meraseBubble.Initialize(x, y, (int)bubbleList[y][x].bubbleType, bubbleList[y][x].colorSubType, bubbleList[y][x].transform.position);
                eraseBubbleList.Add(meraseBubble);
            }
            else
            {
                //　削除しない通常処理
                bubbleList[y][x].hitPoint--;
                // InitializeGimmick swaps in the first damaged sprite, and the type is checked
                // again before the effects are touched.
                bubbleList[y][x].InitializeGimmick(bubbleSpriteHitBreakList[0], 1, 0);

                // Any exception while the effects are set up is only logged. hitPointCheck and
                // hitBreakDropFlg below are therefore still set even if an effect reference is
                // missing.
                try
                {
                    if (bubbleList[y][x].bubbleType == Bubble.BubbleType.HitBreak)
                    {
                        bubbleList[y][x].normalEffect1.gameObject.SetActive(false);
                        if (hitBreakDamageEffect != null)
                        {
                            // The damage effect is created as a child of the bubble at the
                            // bubble's position. If it carries a SpecialEffectConnecter, the
                            // connecter gets the sprite for oldBubbleType and a callback that,
                            // when invoked, hides the connecter and shows normalEffect2.
                            SpecialEffectConnecter ifConnecter = GenerateGameObject(hitBreakDamageEffect.gameObject,
                                bubbleList[y][x].transform, bubbleList[y][x].transform.position, hitBreakDamageEffect.gameObject.transform.localScale).
                                GetComponent<SpecialEffectConnecter>();
                            if (ifConnecter != null)
                            {
                                bubbleList[y][x].normalEffect1.gameObject.SetActive(false);
                                // normalEffect2's GameObject is captured in a local before the
                                // lambda is built, so the callback uses that object instead of
                                // reading the cell again when it runs.
                                GameObject openEffect = bubbleList[y][x].normalEffect2.gameObject;
                                ifConnecter.Initialize
                                    (bubbleSpriteList[(int)bubbleList[y][x].
                                    oldBubbleType], () =>
                                    {
                                        ifConnecter.gameObject.SetActive(false);
                                        openEffect.SetActive(true);
                                    });
                                ifConnecter.gameObject.SetActive(true);
                            }
                        }
                    }
                }
                catch
                {
                    Debug.LogError("エラー");
                }
            }
            // These are set on both branches. A surviving bubble is not damaged again while
            // hitPointCheck holds, and an erased one still counts as the hit that forces the
            // generate cell to drop.
            bubbleList[y][x].hitPointCheck = true;
            hitBreakDropFlg = true;
        }
    }

    /// <summary>
    /// Recolours one cell and returns true only when (x, y) lies within width xMaxS, is occupied
    /// and has a type below Non; Initilize is then called with bubbleSpriteList[color] and color.
    /// Cells whose type is Non or higher are left unchanged.
    /// </summary>
    bool ChangeColorRoundCheckSub(int x, int y, int xMaxS, int color)
    {
        //　カラー変換用
        if (x >= 0 && y >= 0 && x < xMaxS && y < bubbleList.Count)
        {
            if (bubbleList[y][x].noneFlg == false)
            {
                if (bubbleList[y][x].bubbleType < Bubble.BubbleType.Non)
                {
                    bubbleList[y][x].Initilize(bubbleSpriteList[color], color, x, y);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// When (x, y) holds an occupied Needle, the bubble at (generateX, generateY), not the needle,
    /// is flagged, queued for erasure and marked with needleEraseFlg. needleHitFlg is set and a hit
    /// effect is spawned on the needle, which itself stays on the grid.
    /// </summary>
    void NeedleCheck(int x, int y)
    {
        //　針チェック
        if (bubbleList[y][x].bubbleType == Bubble.BubbleType.Needle)
        {
            if (bubbleList[y][x].noneFlg == false)
            {
                bubbleList[generateY][generateX].gimmickDeleteCheckFlg = true;

                //　削除要素がバグらないように
                EraseBubble meraseBubble = Instantiate(eraseOriginal);
                meraseBubble.transform.SetParent(eraseOriginal.transform.parent);
                meraseBubble.transform.localScale = eraseOriginal.transform.localScale;
                meraseBubble.transform.position = eraseOriginal.transform.position;
                meraseBubble.Initialize(generateX, generateY, (int)bubbleList[generateY][generateX].bubbleType,
                    bubbleList[generateY][generateX].colorSubType, bubbleList[generateY][generateX].transform.position);
                eraseBubbleList.Add(meraseBubble);

                bubbleList[generateY][generateX].needleEraseFlg = true;
                needleHitFlg = true;

                GenerateGameObject(needleHitGimmickEffect, bubbleList[y][x].transform,
                    bubbleList[y][x].transform.position, needleHitGimmickEffect.transform.localScale);
            }
        }
    }
}
