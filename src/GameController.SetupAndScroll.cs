/*
 * Builds and runs a bubble board kept as rows in bubbleList, where odd-indexed rows hold one cell
 * fewer (mapSizeX - 1) and sit shifted right, forming a hex grid. Setup routines fill the rows,
 * apply per-cell gimmicks from short code strings, and group ClearDrop and ClearGrowth cells with
 * their neighbours by turning those neighbours into hidden sub-cells tracked in indexed sub-lists.
 * A per-frame routine scrolls moveParent toward a target height and shows the start dialog once
 * the board settles. The shot routines keep a queue of up to three colours (shootColor,
 * shootColorSub, shootColorSub2) and pick new ones by weighted random draw from the colours still
 * on the board. They share the weights in bubbleRuleList and the streak counters in chainIntList,
 * and RestBubbleCheck repairs any queued colour that no longer exists on the board.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//--------------------------
// ゲームのメインコントローラー
//--------------------------
public partial class GameController : MonoBehaviour
{
    /// <summary>
    /// ギミック初期化.
    /// t = type,数字が入っていたら色が固定する　f:滅亡以外のノーマル eは全色データ
    /// </summary>
    private int GimmickTypeSet(Bubble b,string t)
    {
        // The value never changes, so the method returns 1 for every code.
        var count = 1;

       
        //色固定登場。 d色、f滅亡、e色固定　全色固定
        var lockFlg = false;
        // Without a digit the lock stays 1, so the indexed lookups below use element 0 and "f",
        // "g" and "h" pass 1 as their colour argument.
        var lockId = 1;

        // Only the single character after the letter is parsed, so the lock is 0 to 9. For
        // example, "d3" selects bubbleSpriteHitBreakList[2] with colour 3.
        if (t.Length > 1)
        {
            lockId = int.Parse(t[1].ToString());
            lockFlg = true;
        }

        // The first character picks the gimmick. A letter with no case leaves the bubble
        // untouched, but the method still returns 1.
        switch (t[0].ToString())
        {
            case "d":
                b.InitializeGimmick(bubbleSpriteHitBreakList[lockId - 1],lockId,0);
                break;
            case "f":
                // "f" keeps the sprite of the bubble's current bubbleType and passes the lock only
                // as the third argument.
                b.InitializeGimmick(bubbleSpriteList[(int)b.bubbleType],0,lockId);
                    break;
                case "e":
                b.InitializeGimmick(bubbleSpriteAllList[lockId - 1],lockId,0);
                    break;
            case "g":
                // "g" and "h" differ only in their sprite list and in passing 1 or 2 as the second
                // argument, with the colour as the third.
                b.InitializeGimmick(bubbleSpriteColorHp1List[lockId - 1],1,lockId);
                    break;
            case "h":
                b.InitializeGimmick(bubbleSpriteColorHp2List[lockId - 1],2,lockId);
                    break;
            case "i":
                // The effect is cloned from the template and parented to the bubble, with the
                // template's scale and rotation copied so it sits centred on the bubble.
                var changeColor = Instantiate(changeColorMyselfEffectNormal);
                changeColor.transform.SetParent(b.transform);
                changeColor.transform.localScale = changeColorMyselfEffectNormal.transform.localScale;
                changeColor.transform.localPosition = Vector3.zero;
                changeColor.transform.localEulerAngles = changeColorMyselfEffectNormal.transform.localEulerAngles;
                changeColor.gameObject.SetActive(true);

                // Range(1, 6) on integers excludes 6, giving a colour from 1 to 5. A digit in the
                // code overrides it.
                var changeColorInt = UnityEngine.Random.Range(1, 6);
                    
                if (lockFlg)
                {
                    changeColorInt = lockId;
                }

                b.InitializeGimmick(bubbleSpriteList[changeColorInt],0,changeColorInt);

                // ColorType is zero-based while the colours here start at 1, hence the
                // subtraction. Both arguments receive the same colour.
                changeColor.Initialize((ChangeColorMyselfEffect.ColorType)(changeColorInt - 1), (ChangeColorMyselfEffect.ColorType)(changeColorInt - 1), null, null);
                // The bubble keeps a reference to its effect instance.
                b.changeColorMyselfEffectNormal = changeColor;
                break;
            case "l":
                    // Same child-placement pattern as "i", using the adhesion mark template and a
                    // random or locked colour from 1 to 5.
                    var adhesion = Instantiate(adhesionMarkNormal);
                adhesion.transform.SetParent(b.transform);
                adhesion.transform.localScale = adhesionMarkNormal.transform.localScale;
                adhesion.transform.localPosition = Vector3.zero;
                adhesion.transform.localEulerAngles = adhesionMarkNormal.transform.localEulerAngles;
                adhesion.SetActive(true);
                        
                var addInt = UnityEngine.Random.Range(1, 6);
                    
                if (lockFlg)
                {
                    addInt = lockId;
                }

                b.InitializeGimmick(bubbleSpriteList[addInt],0,addInt);
                break;
            case "b":
                // clearDropType is set first because the next lines index clearDropGameObjectList
                // by it. ClearDropSubSet2 and ClearDropSubSet3 later act only on types 2 and 3.
                b.clearDropType = lockId;
                b.InitializeGimmick(bubbleSpriteClearDropList[lockId-1],0,0);
                var clearDropGameObject = Instantiate(clearDropGameObjectList[b.clearDropType- 1]);
                clearDropGameObject.transform.SetParent(b.transform);
                clearDropGameObject.transform.localScale = clearDropGameObjectList[b.clearDropType - 1].transform.localScale;
                // Unlike the other cases, this uses the world position, so the child lands on the
                // bubble's centre.
                clearDropGameObject.transform.position = b.transform.position;
                clearDropGameObject.transform.localEulerAngles = clearDropGameObjectList[b.clearDropType - 1].transform.localEulerAngles;
                clearDropGameObject.gameObject.SetActive(true);
                break;
            case "c":
                b.InitializeGimmick(bubbleSpriteClearColorList[lockId-1],0,lockId);
                break;
            case "j":
                // The overlay sprite renderer copies the bubble's own scale and rotation and shows
                // the same growth sprite as the bubble.
                b.InitializeGimmick(bubbleSpriteClearGrowthList[lockId-1],0,lockId);
                var clearGrowth = Instantiate(clearGrowthSpriteRenderer);
                clearGrowth.transform.SetParent(b.transform);
                clearGrowth.transform.localScale = b.transform.localScale;
                clearGrowth.transform.localPosition = Vector3.zero;
                clearGrowth.transform.localEulerAngles = b.transform.localEulerAngles;
                clearGrowth.sprite = bubbleSpriteClearGrowthList[lockId-1];
                clearGrowth.gameObject.SetActive(true);
                break;
        }

        return count;
    }

    /// <summary>
    /// Applies only to a ClearDrop cell with clearDropType 2. It claims the two cells directly
    /// below it as hidden sub-cells of a new group. It must run after bubbleList is fully built.
    /// </summary>
    private void ClearDropSubSet2(int x, int y)
    {
        if (bubbleList[y][x].bubbleType != Bubble.BubbleType.ClearDrop)
        {
            return;
        }

        if (bubbleList[y][x].clearDropType != 2)
        {
            return;
        }

        // The new group list must exist before ClearDropSubSetSub runs, because that method
        // indexes clearDropBubbleSubList[clearDropIndex]. This relies on clearDropIndex equalling
        // the list count here.
        clearDropBubbleSubList.Add(new List<Bubble>());

        bubbleList[y][x].clearDropIndex = clearDropIndex;

        //偶数行の場合
        if (y % 2 == 1)
        {
            // An odd row is shifted right, so its lower neighbours in the full-width row below are
            // x and x+1. The bound mapSizeX matches that row's width.
            if (RangeOnlyCheck(x + 1, y + 1, mapSizeX))
            {
                ClearDropSubSetSub(x + 1, y + 1);

            }

            if (RangeOnlyCheck(x, y + 1, mapSizeX))
            {
                ClearDropSubSetSub(x, y + 1);
            }
        }
        else
        {
            // An even row's lower neighbours sit in the shorter odd row below, at x-1 and x,
            // bounded by mapSizeX - 1.
            if (RangeOnlyCheck(x, y + 1, mapSizeX - 1))
            {
                ClearDropSubSetSub(x, y + 1);
            }

            if (RangeOnlyCheck(x - 1, y + 1, mapSizeX - 1))
            {
                ClearDropSubSetSub(x - 1, y + 1);
            }
        }

        // Advancing the index after each group keeps it aligned with the next list added to
        // clearDropBubbleSubList.
        clearDropIndex++;
    }
    /// <summary>
    /// Applies only to a ClearDrop cell with clearDropType 3. It claims up to all six hex
    /// neighbours as hidden sub-cells of a new group, skipping any that fall off the board.
    /// </summary>
    private void ClearDropSubSet3(int x, int y)
    {
        if (bubbleList[y][x].bubbleType != Bubble.BubbleType.ClearDrop)
        {
            return;
        }

        if (bubbleList[y][x].clearDropType != 3)
        {
            return;
        }

        clearDropBubbleSubList.Add(new List<Bubble>());

        bubbleList[y][x].clearDropIndex = clearDropIndex;
            
        // For an odd row, the rows above and below are full width, so neighbours there are x and
        // x+1 bounded by mapSizeX. Same-row neighbours x-1 and x+1 are bounded by the short width.
        if (y % 2 == 1)
        {
            if (RangeOnlyCheck(x, y - 1, mapSizeX))
            {
                ClearDropSubSetSub(x, y - 1);
            }

            if (RangeOnlyCheck(x + 1, y - 1, mapSizeX))
            {
                ClearDropSubSetSub(x + 1, y - 1);
            }

            if (RangeOnlyCheck(x + 1, y, mapSizeX-1))
            {
                ClearDropSubSetSub(x + 1, y);
            }

            if (RangeOnlyCheck(x + 1, y + 1, mapSizeX))
            {
                ClearDropSubSetSub(x + 1, y + 1);
            }

            if (RangeOnlyCheck(x, y + 1, mapSizeX))
            {
                ClearDropSubSetSub(x, y + 1);
            }

            if (RangeOnlyCheck(x-1, y, mapSizeX-1))
            {
                ClearDropSubSetSub(x - 1, y);
            }
        }
        else
        {
            // For an even row, the rows above and below are short, so neighbours there are x-1 and
            // x bounded by mapSizeX - 1. Same-row neighbours use the full width.
            if (RangeOnlyCheck(x - 1, y - 1, mapSizeX-1))
            {
                ClearDropSubSetSub(x - 1, y - 1);
            }

            if (RangeOnlyCheck(x, y - 1, mapSizeX-1))
            {
                ClearDropSubSetSub(x , y - 1);
            }

            if (RangeOnlyCheck(x + 1, y, mapSizeX))
            {
                ClearDropSubSetSub(x + 1, y);
            }

            if (RangeOnlyCheck(x , y + 1, mapSizeX-1))
            {
                ClearDropSubSetSub(x, y + 1);
            }

            if (RangeOnlyCheck(x-1, y + 1, mapSizeX-1))
            {
                ClearDropSubSetSub(x -1, y + 1);
            }

            if (RangeOnlyCheck(x - 1, y, mapSizeX))
            {
                ClearDropSubSetSub(x - 1, y);
            }
        }

        clearDropIndex++;
    }
        
    /// <summary>
    /// Adds the cell to the current group and tags it with the group index. clearDropIndex must
    /// already point at an existing sub-list.
    /// </summary>
    private void ClearDropSubSetSub(int x, int y)
    {
        clearDropBubbleSubList[clearDropIndex].Add(bubbleList[y][x]);
        bubbleList[y][x].clearDropIndex = clearDropIndex;
        bubbleList[y][x].clearDropSub = true;
        // Re-initialises the cell with no sprite and sets its colour to Color.clear. The cell
        // stays in the grid but is invisible.
        bubbleList[y][x].InitializeGimmick(null,1,0);
        bubbleList[y][x].spriteRenderer.color = Color.clear;
    }

    /// <summary>
    /// Turns a ClearGrowth cell into a group centre. It is recorded in clearGrowthBubbleList, and
    /// its six hex neighbours are hidden as sub-cells, using the same neighbour offsets as
    /// ClearDropSubSet3.
    /// </summary>
    private void ClearGrowthSubSet(int x, int y)
    {
        if (bubbleList[y][x].bubbleType != Bubble.BubbleType.ClearGrowth)
        {
            return;
        }

        // As with clear drops, the sub-list is added before the neighbours, since
        // ClearGrowthSubSetSub indexes it by clearGrowthIndex.
        clearGrowthBubbleSubList.Add(new List<Bubble>());
        clearGrowthBubbleList.Add(bubbleList[y][x]);
        bubbleList[y][x].clearGrowthIndex = clearGrowthIndex;
        // Only the centre cell is marked with levitation; the neighbours are not.
        bubbleList[y][x].levitation = true;

        //偶数行の場合
        if (y % 2 == 1)
        {
            // Odd row: full-width rows above and below at x and x+1, and same-row x-1 and x+1
            // within the short width.
            if (RangeOnlyCheck(x, y-1, mapSizeX))
            {
                ClearGrowthSubSetSub(x, y-1);
            }

            if (RangeOnlyCheck(x+1 ,y-1, mapSizeX))
            {
                ClearGrowthSubSetSub(x+1,y-1);

            }

            if (RangeOnlyCheck(x + 1, y, mapSizeX-1))
            {
                ClearGrowthSubSetSub(x + 1, y);

            }

            if (RangeOnlyCheck(x+1, y + 1, mapSizeX))
            {
                ClearGrowthSubSetSub(x+ 1, y + 1);
            }

            if (RangeOnlyCheck(x , y + 1, mapSizeX))
            {
                ClearGrowthSubSetSub(x, y + 1);
            }

            if (RangeOnlyCheck(x -1, y, mapSizeX-1))
            {
                ClearGrowthSubSetSub(x-1, y);
            }
        }
        else
        {
            // Even row: short rows above and below at x-1 and x, and same-row neighbours within
            // the full width.
            if (RangeOnlyCheck(x - 1 , y - 1, mapSizeX-1))
            {
                ClearGrowthSubSetSub(x -1 , y - 1);
            }

            if (RangeOnlyCheck(x , y - 1, mapSizeX-1))
            {
                ClearGrowthSubSetSub(x , y - 1);
            }

            if (RangeOnlyCheck(x + 1, y , mapSizeX))
            {
                ClearGrowthSubSetSub(x + 1, y);
            }

            if (RangeOnlyCheck(x, y + 1, mapSizeX-1))
            {
                ClearGrowthSubSetSub(x, y + 1);
            }

            if (RangeOnlyCheck(x -1 , y + 1, mapSizeX-1))
            {
                ClearGrowthSubSetSub(x -1, y + 1);
            }

            if (RangeOnlyCheck(x - 1, y, mapSizeX))
            {
                ClearGrowthSubSetSub(x - 1, y);
            }

        }

        clearGrowthIndex++;
    }
    private void ClearGrowthSubSetSub(int x, int y)
    {
        // Same as ClearDropSubSetSub, but it fills the growth group and sets clearGrowthSub.
        clearGrowthBubbleSubList[clearGrowthIndex].Add(bubbleList[y][x]);
        bubbleList[y][x].clearGrowthIndex = clearGrowthIndex;
        bubbleList[y][x].clearGrowthSub = true;
        bubbleList[y][x].InitializeGimmick(null,1,0);
        bubbleList[y][x].spriteRenderer.color = Color.clear;
    }

    /// <summary>
    /// The caller passes the width of the target row, mapSizeX or mapSizeX - 1, because odd rows
    /// are one cell shorter. The row bound always comes from bubbleList.Count.
    /// </summary>
    private bool RangeOnlyCheck(int x, int y, int xMaxS)
    {
        if (0 <= x && 0 <= y && x < xMaxS && y < bubbleList.Count)
        {
            return true;
        }

        return false;
    }

    //動かす差分を求める
    private void MoveObjectCheck()
    {
        // Runs one frame step of the board scroll using Time.deltaTime, and does nothing while
        // stageChackFlg is set.
        if (stageChackFlg)
        {
            return;
        }

        // The start delay counts down every frame, but CycleMode ignores it and proceeds at once.
        moStartTime -= Time.deltaTime;

        if (moStartTime > 0 && !CycleMode)
        {
            return;
        }

        // StageType 1 never scrolls. Once the delay passes it only opens the start dialog, a
        // single time.
        if (StageType == 1)
        {

            if (!firstFlg)
            {
                StartDialogSet();
                firstFlg = true;
            }
                
            return;
        }
            
        // moMoveTime accumulates elapsed time and is capped at 1.
        moMoveTime +=Time.deltaTime;
        if (moMoveTime > 1)
        {
            moMoveTime = 1;
        }

        //debugモード時は速度変更
        if (DebugAutoClearMode)
        {
            moMoveSpeed = 5000;
        }

        // The step is distance per frame. For example, a speed of 600 at 0.016 s per frame moves
        // 9.6 units.
        var plusY = moMoveSpeed * Time.deltaTime;

        if (!CycleMode)
        {
            // Each direction steps toward moNextPosition.y and snaps exactly onto it when the next
            // step would overshoot, so the target is never passed.
            if (moveUpFlg)
            {
                if (moveParent.transform.localPosition.y < moNextPosition.y)
                {
                    if (moveParent.transform.localPosition.y + plusY <= moNextPosition.y)
                    {
                        moveParent.transform.localPosition = new Vector3(moveParent.transform.localPosition.x,
                            moveParent.transform.localPosition.y + plusY, moveParent.transform.localPosition.z);
                    }
                    else
                    {
                        moveParent.transform.localPosition = new Vector3(moveParent.transform.localPosition.x, moNextPosition.y, moveParent.transform.localPosition.z);
                        debugAutoClearMovingFlg = false;
                    }
                }
                else
                {
                    // Once the target is reached, the speed is reset from moveActivePosition. For
                    // example, 60 gives 5 * 60 / 30 = 10 units per second. The start dialog then
                    // opens once.
                    moMoveSpeed = 5f * moveActivePosition / 30f;

                    if (!firstFlg)
                    {
                        StartDialogSet();
                        firstFlg = true;
                            
                        // In auto-clear debug mode the tutorial setup runs immediately and the
                        // start dialog is hidden again.
                        if (DebugAutoClearMode)
                        {
                            TutorialSetFirst();
                            startDialog.gameObject.SetActive(false);
                        }

                    }
                }
            }
            else
            {
                if (moveParent.transform.localPosition.y > moNextPosition.y)
                {
                    if (moveParent.transform.localPosition.y - plusY >= moNextPosition.y)
                    {
                        moveParent.transform.localPosition = new Vector3(moveParent.transform.localPosition.x,
                            moveParent.transform.localPosition.y - plusY, moveParent.transform.localPosition.z);
                    }
                    else
                    {
                        moveParent.transform.localPosition = new Vector3(moveParent.transform.localPosition.x, moNextPosition.y, moveParent.transform.localPosition.z);
                        debugAutoClearMovingFlg = false;
                    }
                }
                else
                {
                    moMoveSpeed = 5f * moveActivePosition / 30f;
                    //移動終了
                }
            }
        }
        else
        {
            // In cycle mode the dialog opens on the first frame. The board then creeps down at
            // cyclemoMoveSpeed only while the pause dialog is hidden and no shot is in flight.
            if (!firstFlg)
            {
                StartDialogSet();
                firstFlg = true;
            }
               
            if (!pauseCycleDialog.activeSelf && !shootFlg)
            {
                plusY = cyclemoMoveSpeed * Time.deltaTime;

                // The cycle target is -(cycleAddLine - cycleContinueLine) * RangeY. For example,
                // 12, 8 and 0.5 give -2, so the board slides down to y = -2 and stops there.
                if (moveParent.transform.localPosition.y > (cycleAddLine - cycleContinueLine) * RangeY * -1)
                {
                    if (moveParent.transform.localPosition.y - plusY >=
                        (cycleAddLine - cycleContinueLine) * RangeY * -1)
                    {
                        moveParent.transform.localPosition = new Vector3(moveParent.transform.localPosition.x,
                            moveParent.transform.localPosition.y - plusY, moveParent.transform.localPosition.z);
                    }
                    else
                    {
                        moveParent.transform.localPosition = new Vector3(moveParent.transform.localPosition.x,
                            (cycleAddLine - cycleContinueLine) * RangeY * -1, moveParent.transform.localPosition.z);
                    }
                   
                }
            }
               
        }

        if (!CycleMode)
        {
            // Outside cycle mode the board never rests below y = 0. Reaching that floor also ends
            // the debug move flag and opens the dialog if it has not been shown.
            if (moveParent.transform.localPosition.y < 0)
            {
                moveParent.transform.localPosition = new Vector3(moveParent.transform.localPosition.x,0,moveParent.transform.localPosition.z);
            
                if (!firstFlg)
                {
                    StartDialogSet();
                    firstFlg = true;
                }

                debugAutoClearMovingFlg = false;
                //移動終了
            }
        }
        else
        {
                
           
            // In cycle mode the floor is the cycle target instead, so a large step cannot carry
            // the board past it.
            if (moveParent.transform.localPosition.y < (cycleAddLine - cycleContinueLine)*RangeY*-1)
            {
                moveParent.transform.localPosition = new Vector3(moveParent.transform.localPosition.x,(cycleAddLine - cycleContinueLine) * RangeY * -1,moveParent.transform.localPosition.z);
            
                if (!firstFlg)
                {
                    StartDialogSet();
                    firstFlg = true;
                }

            }
        }
    }

    //最下層のオブジェクト
    private bool MoveObjectBottom()
    {
        // Walks rows from the last upward, stopping before row 0. In each row, odd rows skip their
        // missing last cell and empty cells are passed over.
        for (int i = bubbleList.Count - 1, j = 0; i > j; i--)
        {
            for (int k = 0, n = mapSizeX; k < n; k++)
            {
                if (i % 2 == 1 && k >= mapSizeX - 1)
                {
                    continue;
                }
               
                if (bubbleList[i][k].noneFlg)
                {
                    continue;
                }

                // The first non-empty cell found decides the result: true if its world y is below
                // ShootChangeTime, false otherwise. Rows with no bubbles are skipped.
                if (bubbleList[i][k].transform.position.y< ShootChangeTime)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        return false;
    }

    //射撃用オブジェクトを作成する
    private void CreateShoot(bool isFirst = false)
    {
        // The colour set is rebuilt on each call from the current board.
        typeIntList = new List<int>();

        //使われている色を取得
        for (int i = 0, j = bubbleList.Count; i < j; i++)
        {
            for (int k = 0, n = mapSizeX; k < n; k++)
            {
                if (i % 2 == 1 && k >= mapSizeX - 1)
                {
                    continue;
                }
                   
                if (bubbleList[i][k].noneFlg)
                {
                    continue;
                }

                // A normal-coloured bubble that is not a hidden group sub-cell counts by its
                // bubbleType. Other bubbles count only through a non-zero colorSubType.
                if (bubbleList[i][k].bubbleType < Bubble.BubbleType.Non && !bubbleList[i][k].clearDropSub  && !bubbleList[i][k].clearGrowthSub )
                {
                    var color = (int)bubbleList[i][k].bubbleType;
                    var countFlg = false;
                    for (int l = 0, m = typeIntList.Count; l < m; l++)
                    {
                        if (color == typeIntList[l])
                        {
                            countFlg = true;
                        }
                    }
                       
                    if (!countFlg)
                    {
                        typeIntList.Add((int)bubbleList[i][k].bubbleType);
                    }

                }
                else if(bubbleList[i][k].colorSubType!=0)
                {
                    var color = bubbleList[i][k].colorSubType;
                    var countFlg = false;
                    for (int l = 0, m = typeIntList.Count; l < m; l++)
                    {
                        if (color == typeIntList[l])
                        {
                            countFlg = true;
                        }
                    }
                       
                    if (!countFlg)
                    {
                        typeIntList.Add(bubbleList[i][k].colorSubType);
                    }
                }
            }
        }

        // With an empty board the colour set falls back to colour 1, so the draws below still have
        // a candidate.
        if (typeIntList.Count == 0)
        {
            typeIntList.Add(1);
        }

        // The new shot is a clone of the shootBubble template, placed under the same parent with
        // the same transform. It becomes shootBubbleTempNext.
        var shootBubbleTemp = Instantiate(shootBubble);
        shootBubbleTemp.transform.SetParent(shootBubble.transform.parent);
        shootBubbleTemp.transform.localScale = shootBubble.transform.localScale;
        shootBubbleTemp.transform.localPosition = shootBubble.transform.localPosition;
        shootBubbleTemp.transform.localEulerAngles = shootBubble.transform.localEulerAngles;
        shootBubbleTempNext = shootBubbleTemp;
        
        var createRand = typeIntList[UnityEngine.Random.Range(0, typeIntList.Count)];

        var listTemp = new List<int>();

        // Each colour is repeated by its weight, so a uniform draw is weighted. For example,
        // colours {1, 3} with weights 5 and 2 give [1,1,1,1,1,3,3], so colour 1 has a 5/7 chance.
        for (int i = 0, j = typeIntList.Count; i < j; i++)
        {
            for (int k = 0, n = bubbleRuleList[typeIntList[i] - 1]; k < n; k++)
            {
                listTemp.Add(typeIntList[i]);
            }
        }

        createRand = listTemp[UnityEngine.Random.Range(0, listTemp.Count)];
        // While SaveData.TutorialStageFirst is 0, the drawn colour is forced to 3.
        if (SaveData.TutorialStageFirst == 0)
        {
            createRand = 3;
        }


        // Drawing a colour lowers its weight, so it becomes less likely next time. When the weight
        // drops below 1 it is refilled to 5. This happens even when the queue supplies the current
        // colour below.
        bubbleRuleList[createRand - 1]--;

        if (bubbleRuleList[createRand - 1] < 1)
        {
            bubbleRuleList[createRand - 1] = 5;
        }

        // The queue advances: a waiting next colour becomes the current shot, and only an empty
        // queue (-1) uses the fresh draw.
        if (shootColorSub != -1)
        {
            shootColor = shootColorSub;
        }
        else
        {
            shootColor = createRand;
        }
       
        // If a third colour is queued, it moves up into the next slot instead of drawing a new
        // one.
        if (shootColorSub2 != -1)
        {
            // When shots remain, the old next sprite is copied to a dummy and the change timer
            // restarts at ShootChangeTime.
            if (moves >= 1)
            {
                shootChangeDummy2_1.sprite = shootBubbleSubSpriteRenderer.sprite;
                shootChangeDummy2_1.gameObject.SetActive(true);
                ShootChangeObjectOff();
                shootChangeTimer = ShootChangeTime;
            }
           
            shootColorSub = shootColorSub2;
            shootBubbleSubSpriteRenderer.sprite = bubbleSpriteList[shootColorSub2];
        }
        else
        {
            if (shootColorSub != -1 && moves >= 1)
            {
                shootChangeDummy2_1.sprite = shootBubbleSubSpriteRenderer.sprite;
                shootChangeDummy2_1.gameObject.SetActive(true);
                ShootChangeObjectOff();
                shootChangeTimer = ShootChangeTime;
            }
            
            // With no third colour queued, a new next colour is drawn with the same weighting.
            var createRand2 = typeIntList[UnityEngine.Random.Range(0, typeIntList.Count)];

            var listTemp2 = new List<int>();

            for (int i = 0, j = typeIntList.Count; i < j; i++)
            {
                for (int k = 0, n = bubbleRuleList[typeIntList[i] - 1]; k < n; k++)
                {
                    listTemp2.Add(typeIntList[i]);
                }
            }

            createRand2 = listTemp2[UnityEngine.Random.Range(0, listTemp2.Count)];

            // If the draw repeats lastCreateType, it is redrawn up to twice from listTemp, the
            // list built for the current-shot draw.
            if (createRand2 == lastCreateType)
            {
                //もう1回やる
                createRand2 =listTemp[UnityEngine.Random.Range(0, listTemp.Count)];
            }

            if (createRand2 == lastCreateType)
            {
                //もう1回やる
                createRand2 = listTemp[UnityEngine.Random.Range(0, listTemp.Count)];
            }

            // chainIntList counts draws since each colour was last chosen: the drawn colour resets
            // to 0 and every other counter rises by 1.
            for(int i = 0,j=chainIntList.Count; i < j;i ++)
            {
                if (i == createRand2 - 1)
                {
                    chainIntList[i] = 0;
                }
                else
                {
                    chainIntList[i]++;
                }
            }

            // Any colour still on the board whose counter exceeds 5 is forced as the next colour
            // and reset. If several qualify, the last one in typeIntList order wins.
            for (int i = 0, j = typeIntList.Count; i < j; i++)
            {
                if (chainIntList[typeIntList[i] - 1] > 5)
                {
                   
                    //連続の色
                    createRand2 = typeIntList[i];
                    chainIntList[typeIntList[i] - 1] = 0;
                }
            }
          
            lastCreateType = createRand2;

            // Here a spent weight is held at 1 rather than refilled to 5.
            bubbleRuleList[createRand2 - 1]--;

            if (bubbleRuleList[createRand2 - 1] < 1)
            {
                bubbleRuleList[createRand2 - 1] = 1;
            }
         
            shootColorSub = createRand2;
           
            shootBubbleSubSpriteRenderer.sprite = bubbleSpriteList[shootColorSub];
        }

        // With the three-shot item active, a third queued colour is drawn the same way. Otherwise
        // the third preview is hidden, and shootColorSub2 is left as it is.
        if (itemThreeShootFlg)
        {
            // When at least three moves remain and a third colour was queued, its old sprite is
            // kept on a dummy and shootChangeThreeKeepFlg is set.
            if (moves >= 3 && shootColorSub2 != -1)
            {
                shootChangeDummy3_2.sprite = shootBubbleSub2SpriteRenderer.sprite;
                shootChangeDummy3_2.gameObject.SetActive(true);
                shootChangeThreeKeepFlg = true;
            }

            var createRand3 = typeIntList[UnityEngine.Random.Range(0, typeIntList.Count)];
                
            var listTemp3 = new List<int>();

            for (int i = 0, j = typeIntList.Count; i < j; i++)
            {
                for (int k = 0, n = bubbleRuleList[typeIntList[i] - 1]; k < n; k++)
                {
                    listTemp3.Add(typeIntList[i]);
                }
            }

            createRand3 = listTemp3[UnityEngine.Random.Range(0, listTemp3.Count)];

            bubbleRuleList[createRand3 - 1]--;

            if (bubbleRuleList[createRand3 - 1] < 1)
            {
                bubbleRuleList[createRand3 - 1] = 1;
            }

            shootColorSub2 = createRand3;
            shootBubbleSub2SpriteRenderer.sprite = bubbleSpriteList[shootColorSub2];
        }
        else
        {
            shootBubbleSub2SpriteRenderer.gameObject.SetActive(false);
        }

        // The clone takes the current colour's sprite. Its collider is set as a trigger.
        shootBubbleTemp.Initilize(bubbleSpriteList[shootColor], shootColor);
        shootBubbleTemp.sphereCollider.isTrigger = true;

        // Previews are hidden when fewer moves remain than slots: the next preview at 1 or fewer
        // moves, the third at 2 or fewer.
        if (moves <= 1)
        {
            shootBubbleSubSpriteRenderer.gameObject.SetActive(false);
        }

        if (moves <= 2)
        {
            shootBubbleSub2SpriteRenderer.gameObject.SetActive(false);
        }

        reflectFlg = false;

        // Every call except the first plays the Trade motion and returns to Normal when it
        // finishes.
        if (!isFirst)
        {
            Cat2MotionSet(Cat2Motion.Trade, () => {

                Cat2MotionSet(Cat2Motion.Normal);
            });
        }

        // The animator on the next preview is enabled only if one is attached.
        var subAnimator = shootBubbleSubSpriteRenderer.GetComponent<Animator>();
        if (subAnimator != null)
        {
            subAnimator.enabled = true;
        }

    }

    //のこりのボールを取得する
    private void RestBubbleCheck()
    {
        // Rebuilds the board's colour set with the same rules as CreateShoot. An empty board
        // returns at once and leaves the queue unchanged.
        var typeKind = new List<int>();

        //使われている色を取得
        for (int i = 0, j = bubbleList.Count; i < j; i++)
        {
            for (int k = 0, n = mapSizeX; k < n; k++)
            {
                if (i % 2 == 1 && k >= mapSizeX - 1)
                {
                    continue;
                }

                if (bubbleList[i][k].noneFlg)
                {
                    continue;
                }

                if (bubbleList[i][k].bubbleType < Bubble.BubbleType.Non && !bubbleList[i][k].clearDropSub  && !bubbleList[i][k].clearGrowthSub )
                {
                    var color = (int)bubbleList[i][k].bubbleType;
                    var countFlg = false;

                  
                    for (int l = 0, m = typeKind.Count; l < m; l++)
                    {
                        if (color == typeKind[l])
                        {
                            countFlg = true;
                        }
                    }

                    if (!countFlg)
                    {
                        typeKind.Add((int)bubbleList[i][k].bubbleType);
                    }

                }
                else if (bubbleList[i][k].colorSubType != 0)
                {
                    var color = bubbleList[i][k].colorSubType;
                    var countFlg = false;
                    for (int l = 0, m = typeKind.Count; l < m; l++)
                    {
                        if (color == typeKind[l])
                        {
                            countFlg = true;
                        }
                    }

                    if (!countFlg)
                    {
                        typeKind.Add(bubbleList[i][k].colorSubType);
                    }
                }
            }
        }

        if (typeKind.Count == 0)
        {
            return;
        }

        //ある色をカウント
        var shootCount = 0;
        // Counts board bubbles matching each queued colour, using the same bubbleType or
        // colorSubType rule as the colour set.
        var shootSubCount = 0;
        var shootSub2Count = 0;

        for (int i = 0, j = bubbleList.Count; i < j; i++)
        {
            for (int k = 0, n = mapSizeX; k < n; k++)
            {
                if (i % 2 == 1 && k >= mapSizeX - 1)
                {
                    continue;
                }

                if (bubbleList[i][k].noneFlg)
                {
                    continue;
                }

                if (bubbleList[i][k].bubbleType < Bubble.BubbleType.Non && !bubbleList[i][k].clearDropSub  && !bubbleList[i][k].clearGrowthSub )
                {
                    if (shootBubbleTempNext.intShootType == (int)bubbleList[i][k].bubbleType)
                    {
                        shootCount++;
                    }

                    if (shootColorSub == (int)bubbleList[i][k].bubbleType)
                    {
                        shootSubCount++;
                    }

                    if (shootColorSub2 == (int)bubbleList[i][k].bubbleType)
                    {
                        shootSub2Count++;
                    }

                }
                else if(bubbleList[i][k].colorSubType != 0)
                {
                    if (shootBubbleTempNext.intShootType == bubbleList[i][k].colorSubType)
                    {
                        shootCount++;
                    }

                    if (shootColorSub == bubbleList[i][k].colorSubType)
                    {
                        shootSubCount++;
                    }

                    if (shootColorSub2 == bubbleList[i][k].colorSubType)
                    {
                        shootSub2Count++;
                    }
                }
            }
        }

        // A queued colour with no match on the board is replaced by a uniform pick from the
        // colours present, without the weights or streak counters.
        if (shootCount == 0)
        {
            var rand = typeKind[UnityEngine.Random.Range(0, typeKind.Count)];
            shootColor = rand;
            // The current colour is applied to the shot clone itself so its sprite and shot type
            // update together.
            shootBubbleTempNext.Initilize(bubbleSpriteList[rand], rand);
        }

        if (shootSubCount == 0)
        {
            shootColorSub = typeKind[UnityEngine.Random.Range(0, typeKind.Count)];
            shootBubbleSubSpriteRenderer.sprite = bubbleSpriteList[shootColorSub];
        }
        
        // The third slot is checked only when a colour is queued there.
        if (shootColorSub2 != -1)
        {
            if (shootSub2Count == 0)
            {
                shootColorSub2 = typeKind[UnityEngine.Random.Range(0, typeKind.Count)];
                shootBubbleSub2SpriteRenderer.sprite = bubbleSpriteList[shootColorSub2];
            }
        }
    }

    /// <summary>
    /// いくつかのバブルを生成する
    /// </summary>
    private void GenerateBubbleFirst()
    {
        // Creates mapSizeY rows. Odd rows skip their last column, so they hold mapSizeX - 1
        // bubbles.
        for (int i = 0, j = mapSizeY; i < j; i++)
        {
            var temp = new List<Bubble>();
            for (int k = 0, n = mapSizeX; k < n; k++)
            {
                // Odd rows are offset right by 0.255 and even rows by 0, which staggers the rows
                // into the hex pattern.
                var posFix = 0.255f;
                if (i % 2 == 1)
                {
                    if (k >= mapSizeX-1)
                    {
                        continue;
                    }
                }
                else
                {
                    posFix = 0f;
                }

                var bubbleTemp = Instantiate(bubble);
                bubbleTemp.transform.SetParent(bubble.transform.parent);
                bubbleTemp.transform.localScale = bubble.transform.localScale;
                // Cells are spaced RangeX apart and rows step down by RangeY from the template.
                // For example, row 1, column 2 sits at template x + 2 * RangeX + 0.255 and y -
                // RangeY.
                bubbleTemp.transform.localPosition = new Vector3(bubble.transform.localPosition.x + k * RangeX + posFix, bubble.transform.localPosition.y - i * RangeY, bubble.transform.localPosition.z);
                // The colour index is drawn from 0 up to the sprite count minus 1 and is passed
                // with the column and row to Initilize.
                var intRand = UnityEngine.Random.Range(0, bubbleSpriteList.Count);
                bubbleTemp.Initilize(bubbleSpriteList[intRand], intRand, k, i);
                bubbleTemp.gameObject.SetActive(true);
                temp.Add(bubbleTemp);
            }
            bubbleList.Add(temp);
        }

        // positionCount records the number of rows generated.
        positionCount = mapSizeY;
    }
}
