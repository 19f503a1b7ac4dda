/*
 * Adds the aiming hint and the timed row insertion to the bubble board in bubbleList, a list of
 * rows in which odd rows hold one cell fewer than even rows and sit half a cell to the right.
 * GuideCheck runs the hint: after a delay it detaches rotating-stage bubbles, turns off the aim
 * line colliders, sweeps sphere casts over a fan of angles with one wall bounce, and on the first
 * match flood-fills the matching group, dropping an effect on each cell into guideList. GuideReset
 * destroys those effects, clears the per-bubble guide flags and restarts the delay. CycleAddBubble
 * counts down to the next insertion and shakes the board's parent, then CycleAddBubbleMove
 * prepends two new rows, may place special bubbles chosen by score thresholds, and renumbers every
 * bubble's grid position. GreenSkill passes the two rings of cells around a point to
 * DeleteRangeCheck2.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class GameController : MonoBehaviour
{
    //Stage揃うか回転
    private void RotateStageChangeColor(bool insert)
    {
        //揃えるか
        if (StageType == (int)StageName.Pazzle)
        {
            // Only on the Pazzle stage type. With insert true, every bubble except the one of type
            // Rotate becomes a child of the rotate bubble at rotateBubbleY/rotateBubbleX, so it
            // follows that bubble's transform. With false they go back to the parent of the bubble
            // template, which is also where CycleAddBubbleMove puts new bubbles. GuideCheck calls
            // false before its sphere casts and true afterwards.
            if (insert)
            {
                for (int y = 0, yMax = bubbleList.Count; y < yMax; y++)
                {
                    for (int x = 0, xMax = mapSizeX; x < xMax; x++)
                    {
                        // Odd rows have one cell fewer, so with mapSizeX of 11 an odd row stops
                        // after x = 9; indexing x = 10 there would be past the end of that row's
                        // list.
                        if (y % 2 == 1 && x >= mapSizeX - 1) continue;
                        if (bubbleList[y][x].bubbleType != Bubble.BubbleType.Rotate)
                        {
                            //Transform局面を付け直す
                            bubbleList[y][x].transform.SetParent(bubbleList[rotateBubbleY][rotateBubbleX].transform);
                        }
                    }
                }
                // The rotate bubble's Rigidbody is switched to kinematic and straight back, so it
                // ends non-kinematic whatever its state was before the reparenting.
                bubbleList[rotateBubbleY][rotateBubbleX].GetComponent<Rigidbody>().isKinematic = true;
                bubbleList[rotateBubbleY][rotateBubbleX].GetComponent<Rigidbody>().isKinematic = false;
            }
            else
            {
                for (int y = 0, yMax = bubbleList.Count; y < yMax; y++)
                {
                    for (int x = 0, xMax = mapSizeX; x < xMax; x++)
                    {
                        // Same odd-row skip as the insert pass, so both passes visit exactly the
                        // same cells.
                        if (y % 2 == 1 && x >= mapSizeX - 1) continue;
                        if (bubbleList[y][x].bubbleType != Bubble.BubbleType.Rotate)
                        {
                            //Transform局面を元に戻す
                            bubbleList[y][x].transform.SetParent(bubble.transform.parent);
                        }
                    }
                }
                bubbleList[rotateBubbleY][rotateBubbleX].GetComponent<Rigidbody>().isKinematic = true;
                bubbleList[rotateBubbleY][rotateBubbleX].GetComponent<Rigidbody>().isKinematic = false;
            }
        }
    }

    //盤面チェック
    private void GuideCheck()
    {
        // The delay counts down on every call, even while the colour change panel is open or a
        // hint is already shown. After GuideReset sets 6 seconds, the scan runs on the first call
        // where the timer is at or below zero and the panel is closed; at 60 calls per second that
        // is about 360 calls later. Colliders are off only around the casts, and setting guidedFlg
        // at the end means one scan per reset, even when nothing was found.
        guideTimer -= Time.deltaTime;
        //色変えシステム中はやめる
        if (itemColorChangeSelectBack.activeSelf) return;
        //ガイドを盤面をチェックする
        if (guidedFlg || guideTimer > 0) return;
        //回転している場合Transform局面を元に戻す
        RotateStageChangeColor(false);
        //ガイドを消しておかないとraycastに当たる
        GuideShootLineCollider(false);
        //ガイドボールをRayCastから出して探す
        GuideRayCast();
        //回転している場合Transform局面を付け直す
        RotateStageChangeColor(true);
        //ガイドの当たり判定を戻す
        GuideShootLineCollider(true);
        //終了
        guidedFlg = true;
    }
    //ガイドリセット
    private void GuideReset()
    {
        //すでにあるエフェクトを消す
        if (guideList != null && guideList.Count > 0)
        {
            // Unity reports destroyed objects as null, so effects already gone are skipped. The
            // list is replaced by a fresh one only when it had entries, so a null list stays null.
            for (int i = 0, iMax = guideList.Count; i < iMax; i++)
            {
                if (guideList[i] == null) continue;
                Destroy(guideList[i].gameObject);
            }
            guideList = new List<GameObject>();
        }
        //チェック済みフラグオール戻す
        for (int y = 0, yMax = bubbleList.Count; y < yMax; y++)
        {
            // Clearing guideCheckedFlg lets the next flood fill in GuideBubbleCheck visit cells
            // again, since it skips marked cells; guideRestFlg, read by GuideEmptyCheck, is
            // cleared too. Resetting guidedFlg and the 6 second timer below re-arms GuideCheck.
            for (int x = 0, xMax = mapSizeX; x < xMax; x++)
            {
                if (y % 2 == 1 && x >= mapSizeX - 1) continue;
                bubbleList[y][x].guideCheckedFlg = false;
                bubbleList[y][x].guideRestFlg = false;
            }
        }
        //フラグを戻す
        guidedFlg = false;
        //ガイドポップ時間セット
        guideTimer = 6f;
    }
    //ダブル消しチェック
    private bool GuideDoubleCheck(int x, int y)
    {
        // True only when the bubble at (x, y) has at least one matching neighbour, counted through
        // GuideDoubleCheckSub, and at least one neighbour from which GuideEmptyCheck finds a chain
        // of empty cells down past the last row. On false it clears guidedFlg, undoing any true
        // that GuideEmptyCheck or RangeEmptyCheck set while probing.
        int bubbleDoubleCount = 0;
        int bubbleEmptyCount = 0;
        #region//ダブル消しチェック
        // Hex neighbours depend on row parity because odd rows are shifted half a cell right. Odd
        // row: up (x, y-1) and (x+1, y-1), right, down (x+1, y+1) and (x, y+1), left. Even row: up
        // (x-1, y-1) and (x, y-1), right, down (x, y+1) and (x-1, y+1), left. The last argument is
        // the neighbour row's width. Example at (3, 2): (2,1), (3,1), (4,2), (3,3), (2,3), (2,2).
        if (y % 2 == 1)
        {
            if (GuideDoubleCheckSub(x, y, x, y - 1, mapSizeX)) bubbleDoubleCount += 1;
            if (GuideDoubleCheckSub(x, y, x + 1, y - 1, mapSizeX)) bubbleDoubleCount += 1;
            if (GuideDoubleCheckSub(x, y, x + 1, y, mapSizeX - 1)) bubbleDoubleCount += 1;
            if (GuideDoubleCheckSub(x, y, x + 1, y + 1, mapSizeX)) bubbleDoubleCount += 1;
            if (GuideDoubleCheckSub(x, y, x, y + 1, mapSizeX)) bubbleDoubleCount += 1;
            if (GuideDoubleCheckSub(x, y, x - 1, y, mapSizeX - 1)) bubbleDoubleCount += 1;
        }
        else
        {
            if (GuideDoubleCheckSub(x, y, x - 1, y - 1, mapSizeX - 1)) bubbleDoubleCount += 1;
            if (GuideDoubleCheckSub(x, y, x, y - 1, mapSizeX - 1)) bubbleDoubleCount += 1;
            if (GuideDoubleCheckSub(x, y, x + 1, y, mapSizeX)) bubbleDoubleCount += 1;
            if (GuideDoubleCheckSub(x, y, x, y + 1, mapSizeX - 1)) bubbleDoubleCount += 1;
            if (GuideDoubleCheckSub(x, y, x - 1, y + 1, mapSizeX - 1)) bubbleDoubleCount += 1;
            if (GuideDoubleCheckSub(x, y, x - 1, y, mapSizeX)) bubbleDoubleCount += 1;
        }
        #endregion
        #region//一個横空き
        // The same six neighbours, now tested for an open path downward instead of a colour match.
        if (y % 2 == 1)
        {
            if (GuideEmptyCheck(x, y, x, y - 1, mapSizeX)) bubbleEmptyCount += 1;
            if (GuideEmptyCheck(x, y, x + 1, y - 1, mapSizeX)) bubbleEmptyCount += 1;
            if (GuideEmptyCheck(x, y, x + 1, y, mapSizeX - 1)) bubbleEmptyCount += 1;
            if (GuideEmptyCheck(x, y, x + 1, y + 1, mapSizeX)) bubbleEmptyCount += 1;
            if (GuideEmptyCheck(x, y, x, y + 1, mapSizeX)) bubbleEmptyCount += 1;
            if (GuideEmptyCheck(x, y, x - 1, y, mapSizeX - 1)) bubbleEmptyCount += 1;
        }
        else
        {
            if (GuideEmptyCheck(x, y, x - 1, y - 1, mapSizeX - 1)) bubbleEmptyCount += 1;
            if (GuideEmptyCheck(x, y, x, y - 1, mapSizeX - 1)) bubbleEmptyCount += 1;
            if (GuideEmptyCheck(x, y, x + 1, y, mapSizeX)) bubbleEmptyCount += 1;
            if (GuideEmptyCheck(x, y, x, y + 1, mapSizeX - 1)) bubbleEmptyCount += 1;
            if (GuideEmptyCheck(x, y, x - 1, y + 1, mapSizeX - 1)) bubbleEmptyCount += 1;
            if (GuideEmptyCheck(x, y, x - 1, y, mapSizeX)) bubbleEmptyCount += 1;
        }
        #endregion
        // Both counts are needed; matching neighbours without an empty neighbour that leads down
        // fail, and so do empty paths with no match.
        if (bubbleDoubleCount > 0 && bubbleEmptyCount > 0) return true;
        guidedFlg = false;
        return false;
    }
    //一個横空き
    private bool GuideEmptyCheck(int xO, int yO, int x, int y, int xMaxS)
    {
        //範囲チェック
        if (x >= 0 && y >= 0 && x < xMaxS && y < bubbleList.Count)
        {
            // A cell counts when it is empty (noneFlg), no probe has yet set guidedFlg, and
            // guideRestFlg is clear. From it the search steps to the two cells of the next row,
            // odd row (x+1, y+1) and (x, y+1), even row (x, y+1) and (x-1, y+1). It returns true
            // as soon as a step would leave the bottom of the board or a recursive call finds such
            // a path. Each step raises y by one, so recursion ends within bubbleList.Count levels.
            if (bubbleList[y][x].noneFlg && !guidedFlg && !bubbleList[y][x].guideRestFlg)
            {
                int emptyBubbleCount = 0;
                #region//空チェック
                // Example with 6 rows: an empty cell on the last row at (4, 5), an odd row, asks
                // RangeEmptyCheck about (5, 6); 6 is not below 6, so guidedFlg is set and this
                // call returns true at once. An empty cell at (4, 4) instead recurses into (4, 5)
                // and (3, 5) and succeeds if either of them is empty.
                if (y % 2 == 1)
                {
                    if (RangeEmptyCheck(x + 1, y + 1, mapSizeX))
                    {
                        if (GuideEmptyCheck(1, 1, x + 1, y + 1, mapSizeX)) emptyBubbleCount += 1;
                    }
                    else return true;
                    if (RangeEmptyCheck(x, y + 1, mapSizeX))
                    {
                        if (GuideEmptyCheck(1, 1, x, y + 1, mapSizeX)) emptyBubbleCount += 1;
                    }
                    else return true;
                }
                else
                {
                    if (RangeEmptyCheck(x, y + 1, mapSizeX - 1))
                    {
                        if (GuideEmptyCheck(1, 1, x, y + 1, mapSizeX - 1)) emptyBubbleCount += 1;
                    }
                    else return true;
                    if (RangeEmptyCheck(x - 1, y + 1, mapSizeX - 1))
                    {
                        if (GuideEmptyCheck(1, 1, x - 1, y + 1, mapSizeX - 1)) emptyBubbleCount += 1;
                    }
                    else return true;
                }
                #endregion
                // Reached only when both lower cells lie on the board's rows; when both are filled
                // or off the sides, the count stays 0 and the call falls through to return false.
                if (emptyBubbleCount > 0) return true;
            }
        }
        //ゲームオーバーの位置になってたら
        if (y >= bubbleList.Count)
        {
            // A coordinate already below the last row also counts as an open path and ends the
            // probe by setting guidedFlg.
            guidedFlg = true;
            return true;
        }
        return false;
    }
    //範囲チェックのみの空チェック用
    private bool RangeEmptyCheck(int x, int y, int xMaxS)
    {
        //範囲チェック
        if (x >= 0 && y >= 0 && x < xMaxS && y < bubbleList.Count) return true;
        // Returns false only when y is at or past bubbleList.Count, and sets guidedFlg in that
        // case. A column outside the row's width still returns true, so the caller recurses and
        // the recursive GuideEmptyCheck returns false for that cell.
        if (y < bubbleList.Count) return true;
        guidedFlg = true;
        return false;
    }
    //ダブル消しの検査専用
    private bool GuideDoubleCheckSub(int xO, int yO, int x, int y, int xMaxS)
    {
        //範囲チェック
        if (x >= 0 && y >= 0 && x < xMaxS && y < bubbleList.Count)
        {
            // The neighbour must be inside its row, occupied, not flagged by deleteCheckFlg and
            // not already lit by the current hint. It must share the origin's bubbleType with both
            // passing NormalBubbleCheck, and neither bubble may carry clearDropSub or
            // clearGrowthSub. The origin is indexed without a range check, so (xO, yO) must be on
            // the board.
            if (bubbleList[y][x].noneFlg == false
                && bubbleList[y][x].deleteCheckFlg == false && bubbleList[y][x].guideCheckedFlg == false)
            {
                if (bubbleList[yO][xO].bubbleType == bubbleList[y][x].bubbleType
                    //連鎖泡と対象泡が連鎖泡どうしで検査する場合は周りの消し泡と同じタイプ
                    && bubbleList[y][x].NormalBubbleCheck()
                    && bubbleList[yO][xO].NormalBubbleCheck()
                    )
                {
                    //条件に該当する消し泡発見
                    if (!bubbleList[yO][xO].clearDropSub
                        && !bubbleList[yO][xO].clearGrowthSub
                        && !bubbleList[y][x].clearDropSub
                        && !bubbleList[y][x].clearGrowthSub)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        return false;
    }
    //消し泡チェック
    private void GuideBubbleCheck(int x, int y, bool isStart)
    {
        // Depth-first flood fill over the hint group. The origin gets an effect only if it is not
        // yet marked; cells reached through GuideRangeSet were given their effect and marked
        // there, so the recursive call on them adds no second one. Marking before visiting
        // neighbours, together with GuideRangeSet rejecting marked cells, keeps any cell from
        // being entered twice and ends the recursion.
        if (!bubbleList[y][x].guideCheckedFlg)
        {
            //ガイドエフェクトの生成
            GameObject guideEffectParticle = Instantiate(guideEffect);
            // The effect is parented like the bubble, scaled like the guideEffect template and
            // placed at the bubble's world position.
            guideEffectParticle.transform.SetParent(bubbleList[y][x].transform.parent);
            guideEffectParticle.transform.localScale = guideEffect.transform.localScale;
            guideEffectParticle.transform.position = bubbleList[y][x].transform.position;
            guideEffectParticle.SetActive(true);
            //ガイドリストに追加
            guideList.Add(guideEffectParticle);
        }
        //チェック済みにする(再起が止まらなくなる)
        bubbleList[y][x].guideCheckedFlg = true;

        // Same parity-based neighbour order as GuideDoubleCheck. Each neighbour that GuideRangeSet
        // accepts becomes the next origin, so matching is judged against the cell it was reached
        // from, not against the first bubble.
        if (y % 2 == 1)
        {
            if (GuideRangeSet(x, y, x, y - 1, mapSizeX)) GuideBubbleCheck(x, y - 1, false);
            if (GuideRangeSet(x, y, x + 1, y - 1, mapSizeX)) GuideBubbleCheck(x + 1, y - 1, false);
            if (GuideRangeSet(x, y, x + 1, y, mapSizeX - 1)) GuideBubbleCheck(x + 1, y, false);
            if (GuideRangeSet(x, y, x + 1, y + 1, mapSizeX)) GuideBubbleCheck(x + 1, y + 1, false);
            if (GuideRangeSet(x, y, x, y + 1, mapSizeX)) GuideBubbleCheck(x, y + 1, false);
            if (GuideRangeSet(x, y, x - 1, y, mapSizeX - 1)) GuideBubbleCheck(x - 1, y, false);
        }
        else
        {
            if (GuideRangeSet(x, y, x - 1, y - 1, mapSizeX - 1)) GuideBubbleCheck(x - 1, y - 1, false);
            if (GuideRangeSet(x, y, x, y - 1, mapSizeX - 1)) GuideBubbleCheck(x, y - 1, false);
            if (GuideRangeSet(x, y, x + 1, y, mapSizeX)) GuideBubbleCheck(x + 1, y, false);
            if (GuideRangeSet(x, y, x, y + 1, mapSizeX - 1)) GuideBubbleCheck(x, y + 1, false);
            if (GuideRangeSet(x, y, x - 1, y + 1, mapSizeX - 1)) GuideBubbleCheck(x - 1, y + 1, false);
            if (GuideRangeSet(x, y, x - 1, y, mapSizeX)) GuideBubbleCheck(x - 1, y, false);
        }
    }
    //消し泡チェック用
    private bool GuideRangeSet(int xO, int yO, int x, int y, int xMaxS)
    {
        //範囲チェック
        if (x >= 0 && y >= 0 && x < xMaxS && y < bubbleList.Count)
        {
            // Neighbour eligibility is as in GuideDoubleCheckSub. The colour test accepts any of
            // three cases: same bubbleType with both normal; neither Invisible and one bubble's
            // type number equals the other's colorSubType, in either direction; or neither
            // Invisible and both share a nonzero colorSubType. Example: an origin whose type casts
            // to 3 matches a neighbour with colorSubType 3 even if the neighbour's own type
            // differs. A match still needs the neighbour's BreakCheck to pass before its effect is
            // made and it is marked.
            if (bubbleList[y][x].noneFlg == false
                && bubbleList[y][x].deleteCheckFlg == false && bubbleList[y][x].guideCheckedFlg == false)
            {
                if ((bubbleList[yO][xO].bubbleType == bubbleList[y][x].bubbleType
                    //連鎖泡と対象泡が連鎖泡どうしで検査する場合は周りの消し泡と同じタイプ
                    && bubbleList[y][x].NormalBubbleCheck()
                    && bubbleList[yO][xO].NormalBubbleCheck())
                    //色変えかクリアカラーの場合ガイドが光る
                    || ((bubbleList[yO][xO].bubbleType != Bubble.BubbleType.Invisible
                       //連鎖泡と対象泡が色変え泡どうしで検査する場合は周りの消し泡と色変え泡の色
                       && bubbleList[y][x].bubbleType != Bubble.BubbleType.Invisible
                       && ((int)bubbleList[yO][xO].bubbleType == bubbleList[y][x].colorSubType || bubbleList[yO][xO].colorSubType == (int)bubbleList[y][x].bubbleType))
                       ||
                       (bubbleList[yO][xO].bubbleType != Bubble.BubbleType.Invisible
                       //連鎖泡と対象泡がクリアカラー泡どうしで検査する場合
                       && bubbleList[y][x].bubbleType != Bubble.BubbleType.Invisible
                       //連鎖泡の色が0ではないかつ周囲の泡の色と連鎖泡の色が同じ
                       && bubbleList[yO][xO].colorSubType != 0
                       && bubbleList[yO][xO].colorSubType == bubbleList[y][x].colorSubType)))
                {
                    //条件に該当する消し泡発見
                    if (bubbleList[y][x].BreakCheck())
                    {
                        //ガイドエフェクトの生成
                        GameObject guideEffectParticle = Instantiate(guideEffect);
                        guideEffectParticle.transform.SetParent(bubbleList[y][x].transform.parent);
                        guideEffectParticle.transform.localScale = guideEffect.transform.localScale;
                        guideEffectParticle.transform.position = bubbleList[y][x].transform.position;
                        guideEffectParticle.SetActive(true);
                        //ガイドリストに追加
                        guideList.Add(guideEffectParticle);
                        //チェック済みにする(再起が止まらなくなる)
                        bubbleList[y][x].guideCheckedFlg = true;

                        //ガイド泡終了
                        return true;
                    }
                }
            }
        }
        //ガイド泡終了
        return false;
    }
    //ガイドを出すような位置にボールが設置可能かレイキャスト
    private void GuideRayCast()
    {
        //オブジェクトを左上の終点に合わせる
        guideObject1.transform.localEulerAngles = new Vector3(0, 0, 360);
        // Sweeps 108 trial angles, rotDeg 0 to 133.75 in 1.25 degree steps, by setting
        // guideObject1's z rotation to 360 - rotDeg, so z runs from 360 down to 226.25. The aim
        // direction is the unit vector from guideObject1 to guideObject2 read after each rotation.
        // Once a hint is found guidedFlg is set and the remaining iterations skip at the top, so
        // the earliest angle in this order wins; if guidedFlg is already true on entry, nothing is
        // cast.
        float rotDeg = 0;//回転角度
        for (int i = 0, iMax = 108; i < iMax; i++)
        {
            //即時終了
            if (guidedFlg) continue;

            //試射角度
            rotDeg = (i * 1.25f);
            //角度を回転させてRayを飛ばす
            Vector3 oldRot = guideObject1.transform.localEulerAngles;
            guideObject1.transform.localEulerAngles = new Vector3(0, 0, 360 - rotDeg);

            GameObject guideHitObject = null;
            RaycastHit hit;
            Vector3 guideDirection = guideObject2.transform.position - guideObject1.transform.position;
            float guideDis = guideDirection.magnitude;
            Vector3 guideDir = guideDirection / guideDis;
            // A sphere of radius 0.06 is cast up to 20.5 units and only the first collider hit is
            // examined, which is why GuideCheck turns the aim line colliders off first.
            if (Physics.SphereCast(guideObject1.transform.position, 0.06f, guideDir, out hit, 20.5f))
            {
                guideHitObject = hit.transform.gameObject;
                Vector3 guideHitDir = hit.transform.position - guideObject1.transform.position;
                Debug.DrawRay(guideObject1.transform.position, guideHitDir, Color.red, 0.1f, false);//シーンビュー専用処理
                //泡なら
                if (guideHitObject.tag == "Bubble")
                {
                    Debug.DrawLine(guideObject1.transform.position, hit.point, Color.red);//シーンビュー専用処理
                    // A direct hit counts when the shot type in shootBubbleTempNext equals the
                    // bubble's type and the bubble lacks clearGrowthSub, or when the bubble is
                    // ClearColor and its colorSubType equals the shot type. The bubble's
                    // PositionX/PositionY index bubbleList, so they must match its grid slot;
                    // CycleAddBubbleMove renumbers them after inserting rows.
                    Bubble guideHitBubble = guideHitObject.GetComponent<Bubble>();
                    //泡の色が対象の泡の色と一緒なら
                    if ((shootBubbleTempNext.intShootType == (int)bubbleList[guideHitBubble.PositionY][guideHitBubble.PositionX].bubbleType
                        && (!bubbleList[guideHitBubble.PositionY][guideHitBubble.PositionX].clearGrowthSub))
                        || (bubbleList[guideHitBubble.PositionY][guideHitBubble.PositionX].bubbleType == Bubble.BubbleType.ClearColor
                        && (shootBubbleTempNext.intShootType == bubbleList[guideHitBubble.PositionY][guideHitBubble.PositionX].colorSubType)))
                    {
                        //ダブル消しチェック
                        if (GuideRayCastDoubleCheck(guideHitBubble.PositionX, guideHitBubble.PositionY))
                        {
                            //周りを消し泡チェック
                            GuideBubbleCheck(guideHitBubble.PositionX, guideHitBubble.PositionY, false);
                            //ガイド終了
                            guidedFlg = true;
                        }
                    }
                }
                //サイドなら
                else if (guideHitObject.tag == "GuideSide")
                {
                    Debug.DrawLine(guideObject1.transform.position, hit.point, Color.red);//シーンビュー専用処理
                    // A GuideSide hit is treated as a bounce off a vertical wall: the mirrored
                    // point keeps guideObject1's x and reflects its y about the hit, y' = 2·hit.y
                    // - start.y. The vector from the hit point to it has the incoming x component
                    // reversed and the same y component. Example: start (0, -4), hit (2, 1) gives
                    // mirrored point (0, 6) and bounce direction (-2, 5), the reflection of
                    // incoming (2, 5).
                    GameObject guideHitObjectSide = null;
                    RaycastHit hitSide;
                    //反射点から鏡のように折り返したスタートになる
                    Vector3 startGuideObject = new Vector3(guideObject1.transform.position.x, hit.point.y + (hit.point.y - guideObject1.transform.position.y), hit.point.z);
                    //反射点からスタートに向かって飛ばしてヒットすればスタートから反射点にくるまでの間にボールがある
                    Vector3 guideDirectionSide = startGuideObject - hit.point;
                    float guideDisSide = guideDirectionSide.magnitude;
                    Vector3 guideDirSide = guideDirectionSide / guideDisSide;
                    //レイキャスト
                    if (Physics.SphereCast(hit.point, 0.06f, guideDirSide, out hitSide, 20.5f))
                    {
                        // Only one bounce is followed; a second side hit or any non-bubble hit
                        // ends this angle.
                        guideHitObjectSide = hitSide.transform.gameObject;
                        //泡なら
                        if (guideHitObjectSide.tag == "Bubble")
                        {
                            Debug.DrawLine(hit.point, hitSide.point, Color.red);//シーンビュー専用処理
                            // The same colour rule as the direct hit decides whether the bounced
                            // hit starts a hint.
                            Bubble guideHitBubbleSide = guideHitObjectSide.GetComponent<Bubble>();
                            //泡の色が対象の泡の色と一緒なら
                            if ((shootBubbleTempNext.intShootType == (int)bubbleList[guideHitBubbleSide.PositionY][guideHitBubbleSide.PositionX].bubbleType
                                && (!bubbleList[guideHitBubbleSide.PositionY][guideHitBubbleSide.PositionX].clearGrowthSub))
                                || (bubbleList[guideHitBubbleSide.PositionY][guideHitBubbleSide.PositionX].bubbleType == Bubble.BubbleType.ClearColor
                                && (shootBubbleTempNext.intShootType == bubbleList[guideHitBubbleSide.PositionY][guideHitBubbleSide.PositionX].colorSubType)))
                            {
                                //ダブル消しチェック
                                if (GuideRayCastDoubleCheck(guideHitBubbleSide.PositionX, guideHitBubbleSide.PositionY))
                                {
                                    //周りを消し泡チェック
                                    GuideBubbleCheck(guideHitBubbleSide.PositionX, guideHitBubbleSide.PositionY, false);
                                    //ガイド終了
                                    guidedFlg = true;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    //ダブル消しの検査専用
    private bool GuideRayCastDoubleCheck(int x, int y)
    {
        // Same neighbour match as the first half of GuideDoubleCheck, without the empty-path test
        // and without touching guidedFlg; one matching neighbour is enough.
        int bubbleDoubleCount = 0;
        #region//ダブル消しチェック
        if (y % 2 == 1)
        {
            if (GuideDoubleCheckSub(x, y, x, y - 1, mapSizeX)) bubbleDoubleCount += 1;
            if (GuideDoubleCheckSub(x, y, x + 1, y - 1, mapSizeX)) bubbleDoubleCount += 1;
            if (GuideDoubleCheckSub(x, y, x + 1, y, mapSizeX - 1)) bubbleDoubleCount += 1;
            if (GuideDoubleCheckSub(x, y, x + 1, y + 1, mapSizeX)) bubbleDoubleCount += 1;
            if (GuideDoubleCheckSub(x, y, x, y + 1, mapSizeX)) bubbleDoubleCount += 1;
            if (GuideDoubleCheckSub(x, y, x - 1, y, mapSizeX - 1)) bubbleDoubleCount += 1;
        }
        else
        {
            if (GuideDoubleCheckSub(x, y, x - 1, y - 1, mapSizeX - 1)) bubbleDoubleCount += 1;
            if (GuideDoubleCheckSub(x, y, x, y - 1, mapSizeX - 1)) bubbleDoubleCount += 1;
            if (GuideDoubleCheckSub(x, y, x + 1, y, mapSizeX)) bubbleDoubleCount += 1;
            if (GuideDoubleCheckSub(x, y, x, y + 1, mapSizeX - 1)) bubbleDoubleCount += 1;
            if (GuideDoubleCheckSub(x, y, x - 1, y + 1, mapSizeX - 1)) bubbleDoubleCount += 1;
            if (GuideDoubleCheckSub(x, y, x - 1, y, mapSizeX)) bubbleDoubleCount += 1;
        }
        #endregion
        if (bubbleDoubleCount > 0) return true;
        return false;
    }
    //ガイドシュートラインの当たり判定の設定
    private void GuideShootLineCollider(bool col)
    {
        // Each aim line sprite's object must carry a SphereCollider, because the GetComponent
        // result is used directly.
        for (int i = 0, iMax = shootLineSpriteRendererList.Count; i < iMax; i++)
        {
            shootLineSpriteRendererList[i].gameObject.GetComponent<SphereCollider>().enabled = col;
        }
    }


    private void GreenSkill(int x, int y)
    {
        // Covers every cell within two steps of (x, y): each of the six neighbours goes to
        // DeleteRangeCheck2 and then to GreenSub, which passes that neighbour's own six neighbours
        // along. Many cells are sent more than once, and the centre itself comes back through
        // every GreenSub call. Neighbour coordinates are forwarded to GreenSub without a range
        // check.
        if (y % 2 == 1)
        {
            //左上
            if (DeleteRangeCheck2(x, y - 1, mapSizeX)) { }
            GreenSub(x, (y - 1));
            //右上
            if (DeleteRangeCheck2(x + 1, y - 1, mapSizeX)) { }
            GreenSub(x + 1, (y - 1));
            //右
            if (DeleteRangeCheck2(x + 1, y, mapSizeX - 1)) { }
            GreenSub(x + 1, y);
            //右下
            if (DeleteRangeCheck2(x + 1, y + 1, mapSizeX)) { }
            GreenSub(x + 1, (y + 1));
            //左下
            if (DeleteRangeCheck2(x, y + 1, mapSizeX)) { }
            GreenSub(x, (y + 1));
            //左
            if (DeleteRangeCheck2(x - 1, y, mapSizeX - 1)) { }
            GreenSub(x - 1, y);
        }
        else
        {
            //左上
            if (DeleteRangeCheck2(x - 1, y - 1, mapSizeX - 1)) { }
            GreenSub(x - 1, (y - 1));
            //右上
            if (DeleteRangeCheck2(x, y - 1, mapSizeX - 1)) { }
            GreenSub(x, (y - 1));
            //右
            if (DeleteRangeCheck2(x + 1, y, mapSizeX)) { }
            GreenSub(x + 1, y);
            //右下
            if (DeleteRangeCheck2(x, y + 1, mapSizeX - 1)) { }
            GreenSub(x, (y + 1));
            //左下
            if (DeleteRangeCheck2(x - 1, y + 1, mapSizeX - 1)) { }
            GreenSub(x - 1, (y + 1));
            //左
            if (DeleteRangeCheck2(x - 1, y, mapSizeX)) { }
            GreenSub(x - 1, y);
        }
        moStartTime = 1;
        //#### Se ####
        SoundManager.PlaySe(SoundName.Se.SE_ItemPenetration);
    }
    private void GreenSub(int x, int y)
    {
        // Parity comes from y as C# computes it: for y = -1 the remainder is -1, not 1, so a row
        // above the top takes the even-row offsets. GreenSub's parity follows the neighbour's own
        // row, so its offsets fit that row.
        if (y % 2 == 1)
        {
            //左上
            if (DeleteRangeCheck2(x, y - 1, mapSizeX)) { }
            //右上
            if (DeleteRangeCheck2(x + 1, y - 1, mapSizeX)) { }
            //右
            if (DeleteRangeCheck2(x + 1, y, mapSizeX - 1)) { }
            //右下
            if (DeleteRangeCheck2(x + 1, y + 1, mapSizeX)) { }
            //左下
            if (DeleteRangeCheck2(x, y + 1, mapSizeX)) { }
            //左
            if (DeleteRangeCheck2(x - 1, y, mapSizeX - 1)) { }
        }
        else
        {
            //左上
            if (DeleteRangeCheck2(x - 1, y - 1, mapSizeX - 1)) { }
            //右上
            if (DeleteRangeCheck2(x, y - 1, mapSizeX - 1)) { }
            //右
            if (DeleteRangeCheck2(x + 1, y, mapSizeX)) { }
            //右下
            if (DeleteRangeCheck2(x, y + 1, mapSizeX - 1)) { }
            //左下
            if (DeleteRangeCheck2(x - 1, y + 1, mapSizeX - 1)) { }
            //左
            if (DeleteRangeCheck2(x - 1, y, mapSizeX)) { }
        }
        moStartTime = 1;
    }

    //オブジェクトの生成
    private GameObject GenerateGameObject(GameObject original, Transform parent, Vector3 position, Vector3 scale)
    {
        // Parents first, then sets localScale, so the scale is relative to the new parent;
        // position is set last in world space. The clone is activated before it is returned.
        GameObject instance = Instantiate(original);
        instance.transform.SetParent(parent);
        instance.transform.localScale = scale;
        instance.transform.position = position;
        instance.gameObject.SetActive(true);
        return instance;
    }


    //一定感覚で沸くアイテム
    private void CycleAddBubble()
    {
        // Both timers advance only while cyclic adding is on and no insertion is running, so the
        // shake and insertion pause the countdown.
        if (cycleAddFlag && !addRunning)
        {
            cycleAddTimer += Time.deltaTime;
            cycleAddTimeTimer += Time.deltaTime;
        }
        // Every cycleAddTimeTime seconds the insertion interval shrinks by (cycleAddTimeMax -
        // cycleAddTimeMin) / cycleAddSplitCount and is clamped at the minimum. Example: max 10,
        // min 4, split 3 gives a step of 2, so starting from 10 the interval goes 10, 8, 6, 4 and
        // then stays.
        if (cycleAddTimeTimer >= cycleAddTimeTime && cycleAddTime > cycleAddTimeMin)
        {
            cycleAddTimeTimer = 0;
            cycleAddTime -= ((cycleAddTimeMax - cycleAddTimeMin) / cycleAddSplitCount);
            if (cycleAddTime < cycleAddTimeMin) cycleAddTime = cycleAddTimeMin;
        }
        //沸くタイミング
        if (cycleAddTimer >= cycleAddTime)
        {
            // Starting an insertion zeroes the shake timer and phase and records the board
            // parent's local position, which the shake swings around.
            cycleAddTimer = 0;
            addRunning = true;
            cycleAddBubbleShafulTimer = 0;
            cycleAddBubbleParentPosition = bubble.transform.parent.transform.localPosition;
            shafulCount = 0;
            isShaful = true;
        }
        // CycleAddBubbleMove runs on each call while addRunning is true and clears it once the
        // insertion step has run.
        if (addRunning) CycleAddBubbleMove();
    }
    //一定間隔で沸くバブル関数
    private void CycleAddBubbleMove()
    {
        //スキップ中はいくつかの動作を省略
        if (skipShaful)
        {
            // skipShaful cancels the shake, and the insertion runs in this same call.
            skipShaful = false;
            isShaful = false;
        }
        //全体泡を揺らす動き
        else if (isShaful)
        {
            // The shake offsets the parent's x by sin(shafulCount) × cycleAddBubbleShafulWight,
            // with the phase growing by cycleAddBubbleShafulSpeed per call, so its frequency
            // follows the call rate while its length follows cycleAddBubbleShafulTime in seconds.
            cycleAddBubbleShafulTimer += Time.deltaTime;
            if (cycleAddBubbleShafulTimer >= cycleAddBubbleShafulTime)
            {
                //動き終了
                bubble.transform.parent.transform.localPosition =
                    new Vector3(0, cycleAddBubbleParentPosition.y, cycleAddBubbleParentPosition.z);
                isShaful = false;
            }
            else
            {
                shafulCount += cycleAddBubbleShafulSpeed;
                //泡の生成場所を動かす
                bubble.transform.parent.transform.localPosition =
                    new Vector3(cycleAddBubbleParentPosition.x + Mathf.Sin(shafulCount) * cycleAddBubbleShafulWight,
                    cycleAddBubbleParentPosition.y, cycleAddBubbleParentPosition.z);
            }
            // Both shake branches return, so rows are added on the call after the shake ends.
            // After the shake the parent's x is set to 0 rather than to the recorded x.
            return;
        }
        //全体泡を揺らせる終了
        bubble.transform.parent.transform.localPosition =
            new Vector3(0, cycleAddBubbleParentPosition.y, cycleAddBubbleParentPosition.z);
        //泡新規生成ラインの動き
        //倍率ラインの生成をストップ
        if (cycleContinueLine <= 0) cycleAddLine += 2;
        #region//泡の新規生成の動き
        // cycleContinueLine counts rows to skip in steps of 2: while it is positive no rows are
        // inserted, and it drops by 2 at the end. Example: 4 skips two cycles and the third
        // inserts. Insertion also needs cycleAddLine to be even, and adding 2 keeps its parity.
        if (cycleAddLine % 2 == 0 && cycleContinueLine == 0)
        {
            //古い泡リスト(のちにこれに新規泡リストを合体させて入れ替え)
            List<List<Bubble>> bubbleListTemps;
            // bubbleListTemps refers to the same list object as bubbleList; the old rows are
            // appended after the new ones, and bubbleList is then pointed at the combined list.
            // Adding two rows keeps every old row's parity, so the odd/even width and offset rules
            // still match after the shift.
            bubbleListTemps = bubbleList;
            //新規泡バブルリスト
            List<List<Bubble>> bubbleListUps = new List<List<Bubble>>();
            //##################新規泡設定##################
            //横に何層泡を作るか
            int addLine = 2;

            //##############泡系##################
            //ラインブレイク設定
            bool infiniteLineBreakFlag = false;
            int comboInfiniteLineBreak = 0;
            // At most one special kind is placed per insertion: line break first, then around
            // break, then colour change, each only when its score threshold is reached and the
            // earlier ones were not chosen. Each threshold rises by one step per insertion, even
            // if the score has passed several steps.
            if (score >= addLineBreakScore)
            {
                addLineBreakScore += lineBreakScore;
                infiniteLineBreakFlag = true;
                // Random.Range with ints excludes the maximum, so the row is 0 or 1. The column
                // range depends on that row's width: odd rows hold 10 and even rows hold 11.
                comboInfiniteLineBreak = UnityEngine.Random.Range(0, addLine);
                int maxCIS = comboInfiniteLineBreak % 2 == 1 ? 10 : 11;
                reflectInfiniteLineBreakInt = UnityEngine.Random.Range(0, maxCIS);
            }
            //アラウンドブレイク設定
            bool infiniteAroundBreakFlag = false;
            int comboInfiniteBreakType = 0;
            //ライン泡がない、アラウンド泡の倍率がスコア到達条件を満たしている、ライン泡が発生していないタイミングで泡の生成
            if (score >= addAroundBreakScore && infiniteLineBreakFlag == false)
            {
                //スコア上昇
                addAroundBreakScore += aroundBreakScore;
                //アイテム生成フラグ
                infiniteAroundBreakFlag = true;
                //ライン
                int randomBreak = UnityEngine.Random.Range(0, aroundBreakTypeRate[aroundBreakTypeRate.Length - 1]);
                // randomBreak lies in [0, last rate), and the entries act as rising cut points.
                // Example {50, 80, 100}: 0 to 49 gives type 1, 50 to 79 type 2, 80 to 99 type 3.
                if (0 <= randomBreak && randomBreak < aroundBreakTypeRate[0])
                {
                	comboInfiniteBreakType = 1;
                }
                else if (aroundBreakTypeRate[0] <= randomBreak && randomBreak < aroundBreakTypeRate[1])
                {
                	comboInfiniteBreakType = 2;
                }
                else
                {
                	comboInfiniteBreakType = 3;
                }
            }
            //配置(2×2)
            int ComboS1 = 0;
            int ComboS2 = 0;
            int maxC = 0;
            // Type 1 picks one cell anywhere in the two rows. Type 2 picks two side-by-side cells,
            // so the column is drawn below maxC - 1 to keep ComboS2 + 1 inside the row. Type 3
            // fixes the 10-wide row 1 with column 0 to 8 and adds the cell at row 0, column
            // ComboS2 + 1, forming a triangle of three cells.
            switch (comboInfiniteBreakType)
            {
                case 1:
                    //3段階あるか
                    ComboS1 = UnityEngine.Random.Range(0, addLine);
                    maxC = ComboS1 % 2 == 1 ? 10 : 11;
                    ComboS2 = UnityEngine.Random.Range(0, maxC);
                    break;
                case 2:
                    //他1段階
                    ComboS1 = UnityEngine.Random.Range(0, addLine);
                    maxC = ComboS1 % 2 == 1 ? 10 : 11;
                    ComboS2 = UnityEngine.Random.Range(0, maxC - 1);
                    break;
                case 3:
                    //一つも上がらない
                    ComboS1 = 1;
                    maxC = ComboS1 % 2 == 1 ? 10 : 11;
                    ComboS2 = UnityEngine.Random.Range(0, maxC - 1);
                    break;
            }

            //カラーチェンジアイテム設定
            bool infiniteColorChangeFlag = false;
            int comboInfiniteColorChange = 0;
            int reflectInfiniteColorChange = 0;
            // Placed only when neither break kind was chosen; its cell is picked the same way as
            // the line break cell.
            if (score >= addColorChangeScore && infiniteLineBreakFlag == false && infiniteAroundBreakFlag == false)
            {
                addColorChangeScore += colorChangeScore;
                infiniteColorChangeFlag = true;
                comboInfiniteColorChange = UnityEngine.Random.Range(0, addLine);
                int maxCIS = comboInfiniteColorChange % 2 == 1 ? 10 : 11;
                reflectInfiniteColorChange = UnityEngine.Random.Range(0, maxCIS);
            }

            //新規泡の情報を作る(左上から配置していく)
            for (int i = 0, iMax = addLine; i < iMax; i++)
            {
                //マップサイズ
                int xMax = i % 2 == 1 ? 10 : 11;
                //奇数の場合は右にずらす
                float shiftX = i % 2 == 1 ? 0.255f : 0;
                //新規リスト
                List<Bubble> bubbleListUp = new List<Bubble>();
                //リスト追加で横配置
                for (int j = 0, jMax = xMax; j < jMax; j++)
                {
                    //泡のオブジェクトを作成
                    Bubble bubbleTemp = Instantiate(bubble);
                    // New rows use fixed widths 11 and 10 and hang from the template's parent. x
                    // starts at the old top-left bubble plus j × RangeX, with odd row 1 shifted
                    // 0.255 right; y is (addLine - i) × RangeY from it, so row 0 sits two steps
                    // and row 1 one step from the old row 0. bubbleList must have a bubble at
                    // [0][0].
                    bubbleTemp.transform.SetParent(bubble.transform.parent);
                    bubbleTemp.transform.localScale = bubble.transform.localScale;
                    bubbleTemp.transform.localPosition =
                        new Vector3(bubbleListTemps[0][0].transform.localPosition.x + (j * RangeX) + shiftX,
                        bubbleListTemps[0][0].transform.localPosition.y + ((addLine - i) * RangeY),
                        bubbleListTemps[0][0].transform.localPosition.z);

                    //泡の決定
                    string bubbleType = "&";
                    //(1)通常
                    int visibleCheck = BubbleTypeSet(bubbleTemp, bubbleType, j, i);

                    //(2)アラウンド
                    if (infiniteAroundBreakFlag)
                    {
                        // BubbleTypeSet first runs with "&" for every cell, and the special codes
                        // call it again only on chosen cells, so the last call's visibleCheck
                        // decides visibility. Once a special kind is active, bubbleType keeps its
                        // code for every later cell, and that code is what GimmickTypeSet
                        // receives.
                        bubbleType = "7";
                        switch (comboInfiniteBreakType)
                        {
                            case 1:
                                //フレア相殺
                                if ((i == ComboS1 && j == ComboS2))
                                {
                                    visibleCheck = BubbleTypeSet(bubbleTemp, bubbleType, j, i);
                                }
                                break;
                            case 2:
                                //フレア相殺
                                if ((i == ComboS1 && j == ComboS2) || (i == ComboS1 && j == ComboS2 + 1))
                                {
                                    visibleCheck = BubbleTypeSet(bubbleTemp, bubbleType, j, i);
                                }
                                break;
                            case 3:
                                //フレア相殺
                                if ((i == ComboS1 && j == ComboS2)
                                    || (i == ComboS1 && j == ComboS2 + 1)
                                    || (i == ComboS1 - 1 && j == ComboS2 + 1))
                                {
                                    // ComboS1 - 1 is row 0 here because case 3 fixes ComboS1 at 1.
                                    visibleCheck = BubbleTypeSet(bubbleTemp, bubbleType, j, i);
                                }
                                break;
                        }
                    }
                    //(3)ラインブレイク
                    if (infiniteLineBreakFlag)
                    {
                        bubbleType = "8";
                        if (i == comboInfiniteLineBreak && j == reflectInfiniteLineBreakInt)
                        {
                            visibleCheck = BubbleTypeSet(bubbleTemp, bubbleType, j, i);
                        }
                    }
                    //(4)カラーチェンジ
                    if (infiniteColorChangeFlag)
                    {
                        bubbleType = "9";
                        if (i == comboInfiniteColorChange && j == reflectInfiniteColorChange)
                        {
                            visibleCheck = BubbleTypeSet(bubbleTemp, bubbleType, j, i);
                        }
                    }

                    //ギミック泡の設定
                    GimmickTypeSet(bubbleTemp, bubbleType);

                    //泡の生成
                    if (visibleCheck != 0)
                    {
                        //表示処理
                        bubbleTemp.gameObject.SetActive(true);
                        NormalEffectSet(bubbleTemp);
                    }
                    else
                    {
                        //非表示処理
                        bubbleTemp.gameObject.SetActive(false);
                        // A zero visibleCheck marks an empty slot: noneFlg is set and the object
                        // still takes its place in the grid.
                        bubbleTemp.noneFlg = true;
                    }
                    //#########後処理#########
                    bubbleTemp.gameObject.SetActive(true);
                    // Every new bubble ends active, empty ones included; noneFlg alone marks
                    // emptiness for the guide and range checks.
                    bubbleListUp.Add(bubbleTemp);

                    //###追加### 奇数列の端の泡はリジッドボディ追加
                    if (i % 2 == 1)
                    {
                        // Only the outer cells of the 10-wide row 1, columns 0 and 9, get a
                        // kinematic, gravity-free Rigidbody and a sideDummy child one RangeX
                        // outward in the bubble's local space. A bubble that already has a
                        // Rigidbody is left as it is.
                        if (j == 0 || j == 9)
                        {
                            Rigidbody rigidBodyS = bubbleTemp.GetComponent<Rigidbody>();
                            if (rigidBodyS == null)
                            {
                                bubbleTemp.rigidBody = bubbleTemp.gameObject.AddComponent<Rigidbody>();
                                rigidBodyS = bubbleTemp.GetComponent<Rigidbody>();
                                rigidBodyS.useGravity = false;
                                rigidBodyS.isKinematic = true;
                                //ダミーBGのGenerateObject
                                GameObject sideDummyInstance = Instantiate(sideDummy);
                                sideDummyInstance.transform.SetParent(bubbleTemp.transform);
                                sideDummyInstance.transform.localScale = sideDummy.transform.localScale;
                                sideDummyInstance.transform.position = bubbleTemp.transform.position;
                                // posTemp is read after the dummy is placed on the bubble, so it
                                // is the bubble-relative position that the outward offset is added
                                // to.
                                Vector3 posTemp = sideDummyInstance.transform.localPosition;
                                if (j == 0)
                                {
                                    sideDummyInstance.transform.localPosition = new Vector3(posTemp.x - RangeX, posTemp.y, posTemp.z);
                                }
                                else
                                {
                                    sideDummyInstance.transform.localPosition = new Vector3(posTemp.x + RangeX, posTemp.y, posTemp.z);
                                }
                                sideDummyInstance.gameObject.SetActive(true);
                            }
                        }
                    }
                }
                //新規リストを追加
                bubbleListUps.Add(bubbleListUp);
            }
            //新規リストの後に既存リストを追加
            for (int i = 0, iMax = bubbleListTemps.Count; i < iMax; i++)
            {
                // New rows come first, so every old row index grows by addLine.
                bubbleListUps.Add(bubbleListTemps[i]);
            }
            //リストを入れ替え
            bubbleList = bubbleListUps;
            //再配置
            for (int y = 0, yMax = bubbleList.Count; y < yMax; y++)
            {
                for (int x = 0, xMax = bubbleList[y].Count; x < xMax; x++)
                {
                    // PositionX and PositionY are rewritten to each bubble's list indexes, which
                    // the ray cast hint uses to find bubbles in bubbleList.
                    bubbleList[y][x].PositionX = x;
                    bubbleList[y][x].PositionY = y;
                }
            }
            //反射ライン座標上げる
            for (int i = 0, iMax = eraseBubbleList.Count; i < iMax; i++)
            {
                // Each entry's y moves by the two inserted rows so it keeps pointing at the same
                // row.
                eraseBubbleList[i].y += addLine;
            }
            //オーバーラインを上げる
            topBubble.transform.localPosition = new Vector3(topBubble.transform.localPosition.x, topBubble.transform.localPosition.y + (addLine * RangeY), topBubble.transform.localPosition.z);
        }
        #endregion
        //倍率サイド
        if (cycleContinueLine > 0)
        {
            // A skipped cycle is counted here; the clamp stops an odd value such as 1 from going
            // negative, so 1 also skips one cycle. Clearing addRunning afterwards lets
            // CycleAddBubble's timers run again.
            cycleContinueLine -= 2;
            if (cycleContinueLine < 0) cycleContinueLine = 0;
        }
        //#### Se ####
        SoundManager.PlaySe(SoundName.Se.SE_CycleMoveDown);

        //一定感覚で沸くアイテムフラグ終了
        addRunning = false;
    }
}
