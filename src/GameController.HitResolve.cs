/*
 * Resolves what happens after a shot bubble lands on the hex grid held in bubbleList. HitTop
 * places a copy of the shot in row 0, or in the nearest empty cell when that one is taken.
 * DeleteBubbleCheck then flood-fills matching neighbours through DeleteRangeCheck, setting
 * deleteCheckFlg and spawning an erase effect for each one. BubbleHitCall removes the marked
 * bubbles when enough matched, runs the infection and gimmick sweeps, drops, scoring, combo and
 * item bookkeeping, swaps in the next shot, clears the per-turn flags and checks for clear or game
 * over. Odd rows hold mapSizeX - 1 cells, so every grid loop skips the last column on odd rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class GameController : MonoBehaviour
{
    //おおもとの射撃可能場所から発射する処理
    private void BubbleHitCall()
    {
        // 掃除の目玉を押されていたら仕様、いなかったら欠番
        bool greenSkillSub = false;

        # region 掃除の目玉
        // 掃除の目玉アイテムを使っていた時に当たっていたらスキルを発動させる
        // スキルだから、絶対に黒色特殊バブルの上に作られるものじゃないと、迷光によるコンボが起きるかも
        // グリーンスキルが作るバブルはすべて、相手もしくは黒色特殊バブルの近くにつくられると良い
        if (greenSkill)
        {
            // greenSkillSub records that the skill fired on this call, because greenSkill is
            // cleared straight away while the item stock and send count are settled near the end
            // of the method.
            greenSkillSub = true;
            GreenSkill(generateX, generateY);
            greenSkill = false;
            // The bomb hit effect is spawned at the landed cell's world position, under the
            // template's parent and with the template's scale.
            GenerateGameObject(itemBombHitEffect, itemBombHitEffect.transform.parent,
                bubbleList[generateY][generateX].transform.position, itemBombHitEffect.transform.localScale);
        }
        #endregion
        
        // 同じ色のバブルを消すとき
        int erasePointSave = 0;
        
        // 同じ色を3つ以上繋げた状況下で、その数だけ消してる
        // 4つ以上繋げた場合、最終的に削除フラグが立ったものが削除されるので、要確認
        if (sameCount >= 2 || shootBubbleTemp.almightyFlg)//全能フラグもあり
        {
            // sameCount counts only the neighbours that DeleteRangeCheck accepted, not the shot
            // itself, so a group of three already passes: the shot plus two matched neighbours
            // gives sameCount 2. When the test fails, the deleteCheckFlg marks stay unremoved and
            // are cleared in the reset loop further down.
            for (int i = 0, size1 = bubbleList.Count; i < size1; i++)
            {
                for (int j = 0, size2 = mapSizeX; j < size2; j++)
                {
                    // Odd rows are one cell shorter, so their last column is not a real cell and
                    // is skipped; the same guard appears in every grid loop in this method.
                    if (i % 2 == 1)
                    {
                        if (j >= mapSizeX - 1)
                        {
                            continue;
                        }
                    }

                    //消したものは飛ばす
                    if (bubbleList[i][j].noneFlg)
                    {
                        continue;
                    }
                    if (bubbleList[i][j].deleteCheckFlg)  // 削除フラグが立ってたら
                    {
                        // moStartTime is raised to 0.5 only when it is below 0.2, so a removal
                        // never shortens a larger value that is already set.
                        if (moStartTime < 0.2f)
                        {
                            moStartTime = 0.5f;
                        }

                        // 仮に消した
                        bubbleList[i][j].sphereCollider.enabled = false;
                        // Removal is a flag plus a disabled collider; the Bubble stays in
                        // bubbleList, so later passes and the reset loop can still read its type
                        // and flags.
                        bubbleList[i][j].noneFlg = true;
                        GimmickCheckHitNew(j, i);
                        sameEraseCount++;

                        // クリアカラー バブルだったら
                        if (bubbleList[i][j].bubbleType == Bubble.BubbleType.ClearColor)
                        {
                            // Clear-colour bubbles report their colorSubType to the gimmick check
                            // and other bubbles report their bubbleType cast to int, so gimmicks
                            // see the colour the bubble counts as.
                            GimmickCheckDeleteNow(j, i, bubbleList[i][j].colorSubType);
                        }
                        else
                        {
                            GimmickCheckDeleteNow(j, i, (int)bubbleList[i][j].bubbleType);
                        }

                        // バブルタイプごとにカウント
                        if (bubbleList[i][j].bubbleType == Bubble.BubbleType.ClearColor)
                        {
                            clearColorCount++;
                            
                            // クリアカラー×3の卵
                            if(!logoEffectList[(int)LogoEffectName.ClearColor].gameObject.activeSelf)//achieveClearColorCount
                            {
                                // The logo is switched on only while it is inactive, so several
                                // clear-colour removals in this loop activate it at most once,
                                // while achieveClearColorCount still rises once per bubble.
                                logoEffectList[(int)LogoEffectName.ClearColor].gameObject.SetActive(true);
                            }
                            achieveClearColorCount++;
                        }
                        
                        erasePointSave++;
                        // nonGimmickCt counts bubbles removed by colour matching; the combo block
                        // below reads it to decide whether this shot continues or resets the
                        // combo.
                        nonGimmickCt++;
                    }
                }
            }
        }
        #region ビルド待ち
        // Second pass: every bubble still present gets an infection check with a new, empty chain
        // list, so the chain gathered from one start cell does not carry over to the next.
        for (int i = 0, size1 = bubbleList.Count; i < size1; i++)
        {
            for (int j = 0, size2 = mapSizeX; j < size2; j++)
            {
                if (i % 2 == 1)
                {
                    if (j >= mapSizeX - 1)
                    {
                        continue;
                    }
                }

                //消したものは飛ばす
                if (bubbleList[i][j].noneFlg)
                {
                    continue;
                }

                List<Bubble> chain = new List<Bubble>();//感染拡散時用
                InfectionCheckDelete(j, i, chain);//感染拡散チェック
            }
        }

        //再度全部調べて消えるものは消す
        for (int i = 0, size1 = bubbleList.Count; i < size1; i++)//毒チェック
        {
            // Third pass: removes bubbles flagged with gimmickDeleteCheckFlg. Unlike the colour
            // pass, it does not call GimmickCheckDeleteNow and does not raise nonGimmickCt here,
            // so these removals are not counted toward the combo in this method.
            for (int j = 0, size2 = mapSizeX; j < size2; j++)
            {
                if (i % 2 == 1)
                {
                    if (j >= mapSizeX - 1)
                    {
                        continue;
                    }
                }

                //消したものは飛ばす
                if (bubbleList[i][j].noneFlg)
                {
                    continue;
                }


                //全能用の消すフラグか
                if (bubbleList[i][j].gimmickDeleteCheckFlg)
                {
                    if (moStartTime < 0.2f)
                    {
                        moStartTime = 0.5f;
                    }

                    bubbleList[i][j].sphereCollider.enabled = false;
                    // Removal works the same way as in the colour pass: collider off and noneFlg
                    // set, with the object left in the list.
                    bubbleList[i][j].noneFlg = true;
                    GimmickCheckHitNew(j, i);
                    sameEraseCount++;
                    if (bubbleList[i][j].bubbleType == Bubble.BubbleType.ClearColor)
                    {
                        clearColorCount++;

                        if (!logoEffectList[(int)LogoEffectName.ClearColor].gameObject.activeSelf)//achieveClearColorCount
                        {
                            logoEffectList[(int)LogoEffectName.ClearColor].gameObject.SetActive(true);
                        }
                        achieveClearColorCount++;

                    }


                    erasePointSave++;
                }
            }
        }
#endregion
        
        //ドロップするバブルが落ちてくる
        NewDropBubbleSet();//新版

        //ベース色・感染ギミックチェック
        for (int i = 0, size1 = bubbleList.Count; i < size1; i++)
        {
            // After the drops, every remaining bubble passes its bubbleType to
            // GimmickCheckAllAfter. Only an Infection bubble that sits on the cell just hit gets
            // the appearance effect below.
            for (int j = 0, size2 = mapSizeX; j < size2; j++)
            {
                if (i % 2 == 1)
                {
                    if (j >= mapSizeX - 1)
                    {
                        continue;
                    }
                }

                //消したものは見ない
                if (bubbleList[i][j].noneFlg)
                {
                    continue;
                }

                //ギミックの色見を変更
                GimmickCheckAllAfter(j, i, (int)bubbleList[i][j].bubbleType);

                // 感染拡散
                if (bubbleList[i][j].bubbleType == Bubble.BubbleType.Infection)
                {
                    //一時的に当たる前は出す
                    if (i == generateY && j == generateX)
                    {
                        if (infectionApperEffect != null)
                        {
                            // The effect instance takes the bubble's parent, the template's scale
                            // and the bubble's position, and it is kept in
                            // turnGimmickEffectEffectList.
                            GameObject effect = Instantiate(infectionApperEffect);
                            effect.transform.SetParent(bubbleList[i][j].transform.parent);
                            effect.transform.localScale = infectionApperEffect.transform.localScale;
                            effect.transform.position = bubbleList[i][j].transform.position;
                            effect.SetActive(true);
                            turnGimmickEffectEffectList.Add(effect);
                            if (infectionApperSpecialEffectConnecter != null)
                            {
                                SpecialEffectConnecter infectionSp = GenerateGameObject(
                                    infectionApperSpecialEffectConnecter.gameObject, bubbleList[i][j].transform,
                                    bubbleList[i][j].transform.position,
                                    infectionApperSpecialEffectConnecter.gameObject.transform.localScale).GetComponent<SpecialEffectConnecter>();
                                if (infectionSp != null)
                                {
                                    // normalEffect1 is hidden while the connector plays. The
                                    // completion callback hides the connector and turns the
                                    // captured normal effect object back on.
                                    bubbleList[i][j].normalEffect1.gameObject.SetActive(false);

                                    GameObject normalEffectObject = bubbleList[i][j].normalEffect1.gameObject;
                                    // The connector is initialised with the sprite indexed by
                                    // oldBubbleType, not by the current Infection type.
                                    infectionSp.Initialize(bubbleSpriteList[(int)bubbleList[i][j].oldBubbleType],
                                        () =>
                                        {
                                            infectionSp.gameObject.SetActive(false);
                                            normalEffectObject.SetActive(true);
                                        });
                                    infectionSp.gameObject.SetActive(true);
                                }
                            }
                        }
                    }
                }
            }
        }

        // Runs after all removals and drops, so the growth check and the hit-cell gimmick check
        // see the final board for this shot.
        ClearGrowthNext();//次のバブルが黒色特殊バブルだった時、成長エフェクトを出すまでを行う。
        GimmickCheckHitNew(generateX, generateY);

        //コンボ数処理
        if (!EndFlg)
        {
            //差がコンボなので、ギミックの総数が0であるかどうか
            if (nonGimmickCt == 0)
            {
                // A shot with no colour-matched removals resets the combo to 0 and hides its
                // display.
                comboCount = 0;
                comboText.text = "0";
                comboObject.SetActive(false);
            }
            else
            {
                comboCount++;
                comboText.text = comboCount.ToString();

                if (comboCount > sendComboCount)
                {
                    // sendComboCount keeps the highest combo reached so far.
                    sendComboCount = comboCount;
                }

                if (nonGimmickCt > 0 && StageNumber >= 7)//メガを出す
                {
                    if (comboCount >= 2)
                    {
                        // Turning comboObject off and on in the same frame makes Unity run its
                        // disable and enable handling again, so the display restarts even when it
                        // was already showing. This happens only from stage 7 and from a combo of
                        // 2.
                        comboObject.SetActive(false);
                        comboObject.SetActive(true);
                    }
                }

            }
        }

        //SEの音を鳴らす処理
        ChainEffect(sameEraseCount + sameDropCount);

        //消したバブルがあるか
        if (sameEraseCount > 0)
        {
            // Every erased and every dropped bubble scores a flat 100 each. For example, 4 erased
            // plus 3 dropped gives 700.
            sameEraseScore = 100;
        }
        //消したバブル分スコアを加算
        for (int i = 0, size1 = sameEraseCount; i < size1; i++)
        {
            // スコア加算する
            score += sameEraseScore;
        }
        // Clearing the count here also consumes any removals that PenetrateBubble added to
        // sameEraseCount, since those are scored by this method and not where they happen.
        sameEraseCount = 0;

        //消したバブルがあるか
        if (sameDropCount > 0)
        {
            sameDropScore = 100;
        }
        //消したバブル分スコアを加算
        for (int i = 0, size1 = sameDropCount; i < size1; i++)
        {
            // スコア加算する
            score += sameDropScore;
        }
        // The same reset applies to drops, so the next hit is counted from zero.
        sameDropCount = 0;

        RestBubbleCheck();

        if (greenSkillSub)
        {
            // Stock is taken only while it is above zero; the camera shakes with type 0 only when
            // a unit was taken.
            if (SaveData.ItemPenetrationHave > 0)
            {
                SaveData.ItemPenetrationHave--;
                shakeCamera.SetShakeType(0);
                shakeCamera.Shake();
            }
            if (!itemIncentiveSendFlg)
            {
                // When itemIncentiveSendFlg is set, this use is not added to sendPenetrate and the
                // flag is cleared instead, so one set flag exempts exactly one use.
                sendPenetrate++;
            }
            else
            {
                itemIncentiveSendFlg = false;
            }
        }
        if (shootBubbleTemp.almightyFlg)
        {
            // A ball that came from plus or continue, or the free one from the video, does not use
            // up almighty stock, and the flags are cleared after one use.
            if (SaveData.ItemAlmightyHave > 0 && !plusOrContinueBallUsing && !FirstAlmightyUseFlg)
            {
                SaveData.ItemAlmightyHave--;
            }
            plusOrContinueBallUsing = false;
            FirstAlmightyUseFlg = false;
            if (!itemIncentiveSendFlg)
            {
                sendAlmighty++;
            }
            else
            {
                itemIncentiveSendFlg = false;
            }
            SoundManager.PlaySe(SoundName.Se.SE_ItemAlmighty);
        }

        //ここに来た段階でアイテム使用が終わっているので、ここでアイテムを使えるかどうか確認する
        ItemButtonReflesh();
        
        // In the Main scene the method stops here, so the shot is not swapped, the flags are not
        // reset and the end checks do not run from this call.
        if (Application.loadedLevelName == SceneName.Main.ToString())
        {
            return;
        }
        
        //次弾をそのままにするための処理
        shootBubbleTemp.nowParticle.transform.SetParent(noneMoveObjectParent.transform);
        // The particle is moved to noneMoveObjectParent before the shot is destroyed, because
        // Destroy would otherwise take the trail with it. Emission stops, and TimerDestroyObject
        // is attached to remove it later.
        shootBubbleTemp.nowParticle.enableEmission = false;
        shootBubbleTemp.nowParticle.gameObject.AddComponent<TimerDestroyObject>();
        // After this, shootBubbleTemp points at the queued next shot.
        Destroy(shootBubbleTemp.gameObject);
        //撃てる玉を移行
        shootBubbleTemp = shootBubbleTempNext;

        //衝突判定を端からもとに戻して、フラグを戻す
        for (int i = 0, size1 = bubbleList.Count; i < size1; i++)
        {
            for (int j = 0, size2 = mapSizeX; j < size2; j++)
            {
                if (i % 2 == 1 && j >= mapSizeX - 1)
                {
                    continue;
                }

                // Layer 5 is Unity's built-in UI layer. Every cell, empty or not, is put back on
                // it and gets its collider back, which restores the colliders that removal
                // disabled.
                if (bubbleList[i][j].gameObject.layer != 5)
                {
                    bubbleList[i][j].gameObject.layer = 5;
                }

                bubbleList[i][j].sphereCollider.enabled = true;

                if (bubbleList[i][j].noneFlg)
                {
                    // Empty cells stop after the collider reset, so the per-turn flags below are
                    // cleared only on bubbles that are still present.
                    continue;
                }

                //一番下に来ていると消せる
                //ローテーションの端から上が来た時に消す処理
                if (ClearRotateCheckSub(j, i))
                {
                    // A bubble accepted by ClearRotateCheckSub counts toward the rotate goal, is
                    // removed and hidden, and rotateNormalEffect is turned off.
                    clearRotateCount++;
                    
                    if (!logoEffectList[(int)LogoEffectName.ClearRotate].gameObject.activeSelf)//achieveClearRotateCount
                    {
                        logoEffectList[(int)LogoEffectName.ClearRotate].gameObject.SetActive(true);
                    }
                    achieveClearRotateCount++;
                    
                    bubbleList[i][j].noneFlg = true;
                    bubbleList[i][j].gameObject.SetActive(false);
                    rotateNormalEffect.gameObject.SetActive(false);
                }

                //フラグ終わり
                bubbleList[i][j].hitFlg = false;
                // These flags must be false again before the next shot: DeleteRangeCheck rejects
                // any cell whose deleteCheckFlg is still set, so a stale flag would stop the flood
                // fill there.
                bubbleList[i][j].deleteCheckFlg = false;
                bubbleList[i][j].gimmickDeleteCheckFlg = false;
                bubbleList[i][j].dropFlg = false;
                bubbleList[i][j].hitPointCheck = false;
                bubbleList[i][j].itemColorChangeClickFlg = false;
                bubbleList[i][j].infectionCheck = false;
                bubbleList[i][j].invisible = false;
            }
        }
        
        // These two flags are lowered only here, after the board is fully resolved.
        shootFlg = false;
        hitBreakDropFlg = false;

        //異次元処理
        positionCount = 0;
        // positionCount ends as one past the highest row that still holds a bubble, because rows
        // are scanned upward and each present bubble overwrites it. For example, if the last
        // occupied row is 7 the result is 8; on an empty board it stays 0.
        for (int i = 0, size1 = bubbleList.Count; i < size1; i++)
        {
            int sameNumber = 0;
            for (int j = 0, size2 = mapSizeX; j < size2; j++)
            {
                if (i % 2 == 1)
                {
                    if (j >= mapSizeX - 1)
                    {
                        continue;
                    }
                }

                if (!bubbleList[i][j].noneFlg)
                {
                    sameNumber++;
                }

                if (bubbleList[i][j].noneFlg)
                {
                    continue;
                }


                positionCount = i + 1;
            }
        }

        MoveStart();

        //エンドレスじゃなかったら
        if (!EndlessFlg) 
        {
            //フィニッシュチャレンジをクリアしたかどうか
            if ((clearDropMax > 0 && clearDropCount >= clearDropMax) ||
                (clearColorMax > 0 && clearColorCount >= clearColorMax) ||
                (clearRotateMax > 0 && clearRotateCount >= clearRotateMax) ||
                (clearGrowthMax > 0 && clearGrowthCount >= clearGrowthMax))
            {
                // Any goal whose maximum is nonzero and has been reached clears the stage; goals
                // with a maximum of 0 are ignored. For example, clearColorMax 3 with
                // clearColorCount 3 clears even if the other goals are unmet.
                ClearFlg = true;
                endStartTimer = 3.0f;

                // The remaining moves are copied into both finish-move counters and shown in place
                // of the normal moves text.
                generateFinishMoves = moves;
                restFinishMoves = moves;

                movesText.gameObject.SetActive(false);
                finishMovesText.text = generateFinishMoves.ToString();
                finishMovesText.gameObject.SetActive(true);

                if (rotateParentBubble != null)
                {
                    // The rotate clear effect is placed at rotateNormalEffect's position, not at
                    // the hit cell.
                    GameObject rotateEffect = Instantiate(rotateClearEffect);
                    rotateEffect.transform.SetParent(rotateClearEffect.transform.parent);
                    rotateEffect.transform.localScale = rotateClearEffect.transform.localScale;
                    rotateEffect.transform.position = rotateNormalEffect.transform.position;
                    rotateEffect.gameObject.SetActive(true);
                }

                guardObject.SetActive(true);
                if (StageType == 1)
                {
                    rotateThunder.SetActive(false);
                }
            }
            
            // デッドムーブの設定がなされていて０になったとき
            if (!ClearFlg && StageData.DeathMoves != 0 && moves <= 0)
            {
                // A DeathMoves value of 0 turns off the move-based loss. A clear on the same shot
                // wins because ClearFlg is tested first, and the loss waits 1 second against 3 for
                // a clear.
                GameOverFlg = true;
                endStartTimer = 1.0f;

                SaveData.BoostVideoCount++;
            }
        }

        if (!plusBallFlg && moves == 5)//プラス玉やり残し＋１時の処理
        {
            // plusBallFlg makes this fire once, the first time a shot leaves exactly 5 moves.
            plusBallIcon.SetActive(true);
            plusBallFlg = true;
            SoundManager.PlaySe(SoundName.Se.SE_RestMove);
        }


        AnimationSet();//アニメーションを行うかどうか

        // reflectCount starts from 0 for each shot.
        reflectCount = 0;

        //送る方向
        # region 
        if (StageType == 0)
        {
            // Only on stage type 0, when a shot lands in column 0 or 9 of an odd row, does the
            // bubble get a kinematic, gravity-free Rigidbody and a sideDummy child shifted one
            // RangeX outward: left of column 0, right of column 9.
            if (generateX != 0 || generateY != 0)
            {
                if (generateY % 2 == 1)
                {
                    if (generateX == 0 || generateX == 9)
                    {
                        // The Rigidbody check makes each bubble receive the body and the dummy
                        // once, even if it is hit again.
                        if (bubbleList[generateY][generateX].GetComponent<Rigidbody>() == null)
                        {
                            bubbleList[generateY][generateX].rigidBody = bubbleList[generateY][generateX].gameObject.AddComponent<Rigidbody>();
                            bubbleList[generateY][generateX].GetComponent<Rigidbody>().useGravity = false;
                            bubbleList[generateY][generateX].GetComponent<Rigidbody>().isKinematic = true;

                            GameObject dummy = Instantiate(sideDummy);
                            dummy.transform.SetParent(bubbleList[generateY][generateX].transform);
                            dummy.transform.localScale = sideDummy.transform.localScale;
                            dummy.transform.position = bubbleList[generateY][generateX].transform.position;

                            Vector3 dummyPos = dummy.transform.localPosition;
                            if (generateX == 0)
                            {
                                dummy.transform.localPosition = new Vector3(dummyPos.x - RangeX, dummyPos.y,
                                    dummyPos.z);
                            }
                            else
                            {
                                dummy.transform.localPosition = new Vector3(dummyPos.x + RangeX, dummyPos.y,
                                    dummyPos.z);
                            }

                            dummy.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
        #endregion

        // HitMoveSet gets the landed cell's local position. The hit coordinates are then saved in
        // xKeep and yKeep, and generateX and generateY go back to 0 for the next shot.
        HitMoveSet(bubbleList[generateY][generateX].transform.localPosition);//射撃エネルギー総量を回復させる処理
        xKeep = generateX;
        yKeep = generateY;
        generateX = 0;
        generateY = 0;

        //終わり処理
        if (moves == 0)
        {
            // When no moves are left, the shooter's parent object is hidden.
            shootBubble.transform.parent.gameObject.SetActive(false);
        }

        SoundManager.PlaySe(SoundName.Se.SE_BubbleHitOnly);

        //一回の消した玉、または落下の数
        nonGimmickCt = 0;

        GuideReset();
    }
    // 射撃可能場所からおおもとが射出される
    public void HitTop(int n)
    {
        //新しく複製
        Bubble temp = Instantiate(bubble);
        // The clone gets the template's parent and scale. Its x is the template x plus n * RangeX,
        // so n = 3 places it three cell widths right of the template.
        temp.transform.SetParent(bubble.transform.parent);
        temp.transform.localScale = bubble.transform.localScale;
        temp.transform.localPosition = new Vector3(
            bubble.transform.localPosition.x + n * RangeX, 
            bubble.transform.localPosition.y, 
            bubble.transform.localPosition.z);
        
        //サイクルモードだったら生成するバブルを若干下に移動させる
        if (CycleMode)
        {
            // In cycle mode the double negative adds cycleAddLine * RangeY to the template's y.
            temp.transform.localPosition =
                new Vector3(
                    bubble.transform.localPosition.x + n * RangeX,
                    bubble.transform.localPosition.y - (-cycleAddLine) * RangeY, 
                    bubble.transform.localPosition.z);
        }

        //ステルスバブルかどうか
        int placeType = shootBubbleTemp.intShootType;
        // Shot types 10, 11 and 100 are placed as type 1.
        if (shootBubbleTemp.intShootType == 10 || 
            shootBubbleTemp.intShootType == 11 || 
            shootBubbleTemp.intShootType == 100)
        {
            // placeType picks both the sprite and the type given to the new bubble. A shot type of
            // 10, 11 or 100 becomes 1, and any other type is used as it is.
            placeType = 1;
        }
        
        if (bubbleList[0][n].noneFlg)//新規バブルが配置可能場所であれば
        {
            // When the shot type equals 100, nothing is placed in row 0, but generateX
            // and generateY still point there.
            if (shootBubbleTemp.intShootType != 100)
            {
                // The clone is initialised as column n, row 0 and replaces that list entry.
                temp.Initilize(bubbleSpriteList[placeType], placeType, n, 0);
                temp.gameObject.SetActive(true);
                bubbleList[0][n] = temp;
            }
            generateX = n;
            generateY = 0;
        }
        else//配置場所がなかったら,射撃エネルギー総量バブルの場所へ送る
        {
            // Nearest-empty-cell search: only cells closer than 100 units to the shot qualify.
            // Because of the strict comparison, the first cell in row-major order wins a tie. If
            // no cell qualifies, x and y stay 0.
            int x = 0;
            int y = 0;


            //射撃エネルギー総量バブルが少ないとそこにいくから、0を下後100に変更（10列 * 10 = 100くらいしかはいらないため
            //本来の状態から10は必要
            float distance = 100f;

            for (int i = 0, size1 = bubbleList.Count; i < size1; i++)
            {
                for (int j = 0, size2 = mapSizeX; j < size2; j++)
                {
                    if (i % 2 == 1)
                    {
                        if (j >= mapSizeX - 1)
                        {
                            continue;
                        }
                    }

                    if (!bubbleList[i][j].noneFlg)//存在しているものはとばす
                    {
                        continue;
                    }

                    if (Vector3.Distance(shootBubbleTemp.transform.position, bubbleList[i][j].transform.position) < distance)
                    {
                        y = i;
                        x = j;
                        distance = Vector3.Distance(shootBubbleTemp.transform.position,
                            bubbleList[i][j].transform.position);
                    }
                }
            }


            // The clone is moved onto the chosen cell's local position and takes its place in
            // bubbleList.
            temp.transform.localPosition = bubbleList[y][x].transform.localPosition;
            temp.Initilize(bubbleSpriteList[placeType], placeType, x, y);
            temp.gameObject.SetActive(true);
            bubbleList[y][x] = temp;
            generateX = x;
            generateY = y;
        }

        if (shootBubbleTemp.penetrateFlg)
        {
            // Setting the flag before DeleteBubbleCheck makes that method skip the erase effect
            // for the shot's own cell.
            temp.deleteCheckFlg = true;
        }

        // sameCount is zeroed so that BubbleHitCall's threshold sees only this shot's matches.
        sameCount = 0;

        // Order matters: the pre-hit gimmick check, then the flood fill that sets deleteCheckFlg,
        // then the post-hit check, and finally BubbleHitCall, which acts on those flags.
        GimmickCheckHitBefore(generateX, generateY);
        //ここからは昔ながらの繰り返す処理
        DeleteBubbleCheck(generateX, generateY, shootBubbleTemp.almightyFlg);
        GimmickCheckHitAfter(generateX, generateY);
        BubbleHitCall();//色替え、またはどこかで止まった時の処理

    }
    
    /// <summary>
    /// Breaks the single cell at (x, y). It first gives every cell its collider back and puts it on
    /// layer 5, then removes the target if it is present and BreakCheckBreakRound agrees, and
    /// finally sweeps out cells flagged with gimmickDeleteCheckFlg. The removals raise
    /// sameEraseCount but are not scored here.
    /// </summary>
    public void PenetrateBubble(int x, int y)
    {
        for (int i = 0, size1 = bubbleList.Count; i < size1; i++)
        {
            for (int j = 0, size2 = mapSizeX; j < size2; j++)
            {
                if (i % 2 == 1 && j >= mapSizeX - 1)
                {
                    continue;
                }


                bubbleList[i][j].sphereCollider.enabled = true;


                if (bubbleList[i][j].gameObject.layer != 5)
                {
                    bubbleList[i][j].gameObject.layer = 5;
                }
            }
        }

        // rotateHitParentBubble is cleared before the break, whether or not the target breaks.
        rotateHitParentBubble = null;

        //まず消す
        if (!bubbleList[y][x].noneFlg && bubbleList[y][x].BreakCheckBreakRound())
        {
            // The round and side break checks run while the target is still present, before its
            // noneFlg is set.
            RoundBreakCheck(x, y);
            BreakSideAllCheck(x, y);
            if (bubbleList[y][x].bubbleType == Bubble.BubbleType.ClearColor)
            {
                clearColorCount++;
                if (!logoEffectList[(int)LogoEffectName.ClearColor].gameObject.activeSelf)//achieveClearColorCount
                {
                    logoEffectList[(int)LogoEffectName.ClearColor].gameObject.SetActive(true);
                }
                achieveClearColorCount++;
            }

            // The erase effect is copied from eraseOriginal. It is initialised with the cell,
            // type, sub-type and world position, and kept in eraseBubbleList.
            EraseBubble erase = Instantiate(eraseOriginal);
            erase.transform.SetParent(eraseOriginal.transform.parent);
            erase.transform.localScale = eraseOriginal.transform.localScale;
            erase.transform.position = eraseOriginal.transform.position;
            erase.Initialize(x, y, (int)bubbleList[y][x].bubbleType, bubbleList[y][x].colorSubType,
                bubbleList[y][x].transform.position);//erase
            eraseBubbleList.Add(erase);
            bubbleList[y][x].sphereCollider.enabled = false;
            bubbleList[y][x].noneFlg = true;
            sameEraseCount++;
            // Score is not added here; BubbleHitCall adds 100 for each counted removal when it
            // next runs and then zeroes the count.
            sameEraseScore = 100;

            // The drop check runs only after a successful break.
            NewDropBubbleSet();
        }

        //再度全部調べて消えるものは消す
        for (int i = 0, size1 = bubbleList.Count; i < size1; i++)//毒チェック
        {
            for (int j = 0, size2 = mapSizeX; j < size2; j++)
            {
                if (i % 2 == 1)
                {
                    if (j >= mapSizeX - 1)
                    {
                        continue;
                    }
                }

                //消したものは飛ばす
                if (bubbleList[i][j].noneFlg)
                {
                    continue;
                }

                // The same sweep as BubbleHitCall's third pass, but it does not touch moStartTime.
                if (bubbleList[i][j].gimmickDeleteCheckFlg)
                {
                    bubbleList[i][j].sphereCollider.enabled = false;
                    bubbleList[i][j].noneFlg = true;
                    GimmickCheckHitNew(j, i);
                    sameEraseCount++;
                    if (bubbleList[i][j].bubbleType == Bubble.BubbleType.ClearColor)
                    {
                        clearColorCount++;
                        if (!logoEffectList[(int)LogoEffectName.ClearColor].gameObject.activeSelf)//achieveClearColorCount
                        {
                            logoEffectList[(int)LogoEffectName.ClearColor].gameObject.SetActive(true);
                        }
                        achieveClearColorCount++;

                    }

                }
            }
        }

        GuideReset();//ガイドに関する初期化
    }
    /// <summary>
    /// Depth-first flood fill from (x, y) over the six hex neighbours. Each neighbour that
    /// DeleteRangeCheck accepts is recursed into. Recursive calls pass false, so almighty widens
    /// only the shot's direct neighbours, and spreading continues from those by the colour rules.
    /// </summary>
    private void DeleteBubbleCheck(int x, int y,bool almighty)
    {
        //一回目（消すだけ）
        if (!bubbleList[y][x].deleteCheckFlg)
        {
            // Neighbours reached by recursion were already flagged, and given their effect, by
            // DeleteRangeCheck, so only the starting cell can create an effect here, and only when
            // it was not pre-flagged.
            EraseBubble erase = Instantiate(eraseOriginal);
            erase.transform.SetParent(eraseOriginal.transform.parent);
            erase.transform.localScale = eraseOriginal.transform.localScale;
            erase.transform.position = eraseOriginal.transform.position;
            erase.Initialize(x, y, (int)bubbleList[y][x].bubbleType, bubbleList[y][x].colorSubType,
                bubbleList[y][x].transform.position);//erase
            eraseBubbleList.Add(erase);

        }


        // The flag is set before the neighbours are examined. DeleteRangeCheck rejects flagged
        // cells, so the search cannot walk back into this cell, and this is what ends the
        // recursion.
        bubbleList[y][x].deleteCheckFlg = true;//消えるフラグを立てる
        // An odd-row cell x sits between cells x and x+1 of the rows above and below; an even-row
        // cell x sits between odd cells x-1 and x. The width passed along is that of the row being
        // checked. For example, odd cell (2,1) checks (2,0), (3,0), (3,1), (3,2), (2,2) and (1,1).
        if (y % 2 == 1)//交差しているところ
        {

            // 整理する時に使う関数
            // int xO → 中心のXバブル
            // int yO → 中心のYバブル
            // int x → 調べる対象のXバブル
            // int y → 調べる対象のYバブル
            // int xMaxS 今調べている行のなかで最大のX
            // bool almighty 全能かどうか
            // 削除飲みでの検討の方法なぜにtureを入れているか
            // 深さ優先探索で
            // 調べている行が多い、あるいは横方向にずれている時
            // 左右に追加で挙げて、列方向に対してそれぞれチェック
            if (DeleteRangeCheck(x, y, x, y - 1, mapSizeX, almighty))               // 下
            {
                DeleteBubbleCheck(x, y - 1, false);
            }
            if (DeleteRangeCheck(x, y, x + 1, y - 1, mapSizeX, almighty))           // 右下
            {
                DeleteBubbleCheck(x + 1, y - 1, false);
            }
            if (DeleteRangeCheck(x, y, x + 1, y, mapSizeX - 1, almighty))           // 右
            {
                DeleteBubbleCheck(x + 1, y, false);
            }
            if (DeleteRangeCheck(x, y, x + 1, y + 1, mapSizeX, almighty))           // 右上
            {
                DeleteBubbleCheck(x + 1, y + 1, false);
            }
            if (DeleteRangeCheck(x, y, x, y + 1, mapSizeX, almighty))               // 上
            {
                DeleteBubbleCheck(x, y + 1, false);
            }
            if (DeleteRangeCheck(x, y, x - 1, y, mapSizeX - 1, almighty))           // 左
            {
                DeleteBubbleCheck(x - 1, y, false);
            }
        }
        else // 基準行のとき
        {
            // Even-row cell x checks (x-1,y-1), (x,y-1), (x+1,y), (x,y+1), (x-1,y+1) and (x-1,y),
            // with the width mapSizeX - 1 for the odd rows above and below.
            if (DeleteRangeCheck(x, y, x - 1, y - 1, mapSizeX - 1, almighty))       // 左下
            {
                DeleteBubbleCheck(x - 1, y - 1, false);
            }
            if (DeleteRangeCheck(x, y, x, y - 1, mapSizeX - 1, almighty))           // 下
            {
                DeleteBubbleCheck(x, y - 1, false);
            }
            if (DeleteRangeCheck(x, y, x + 1, y, mapSizeX, almighty))               // 右
            {
                DeleteBubbleCheck(x + 1, y, false);
            }
            if (DeleteRangeCheck(x, y, x, y + 1, mapSizeX - 1, almighty))           // 上
            {
                DeleteBubbleCheck(x, y + 1, false);
            }
            if (DeleteRangeCheck(x, y, x - 1, y + 1, mapSizeX - 1, almighty))       // 左上
            {
                DeleteBubbleCheck(x - 1, y + 1, false);
            }
            if (DeleteRangeCheck(x, y, x - 1, y, mapSizeX, almighty))               // 左
            {
                DeleteBubbleCheck(x - 1, y, false);
            }
        }
    }
    
    // 消すことができるかのチェック、消していいやつだったらtureを返す
    // int xO → 今調べているバブルのXpos
    // int yO → 今調べているバブルのYpos
    // int x → 隣接バブルのXpos
    // int y → 隣接バブルのYpos
    // int xMaxS 今の行で最大のXpos
    // bool almighty 全能かどうか
    private bool DeleteRangeCheck(int xO, int yO, int x, int y, int xMaxS, bool almighty)
    {
        // 今ニードル弾処理中なら調べない
        if (needleHitFlg)
        {
            // While a needle hit is being processed, no neighbour is accepted, so the flood fill
            // marks only its starting cell.
            return false;
        }

        // 調べる先が正常な場所かチェック
        if (x >= 0 && y >= 0 && x < xMaxS && y < bubbleList.Count)
        {
            // 今調べる対象が存在する+消す対象ではない IF
            if (!bubbleList[y][x].noneFlg && !bubbleList[y][x].deleteCheckFlg)
            {
                // IF 対象が透明ではないかチェック
                // 弾と今調べるバブルの色と中心のバブルが一緒かチェック
                if ((bubbleList[yO][xO].bubbleType == bubbleList[y][x].bubbleType &&
                     bubbleList[y][x].NormalBubbleCheck() && bubbleList[yO][xO].NormalBubbleCheck()) ||
                    
                    
                    // そうでないなら特殊効果があるかチェック
                    
                    (
                        bubbleList[yO][xO].bubbleType != Bubble.BubbleType.Invisible &&
                        bubbleList[y][x].bubbleType != Bubble.BubbleType.Invisible &&
                        ((int)bubbleList[yO][xO].bubbleType == bubbleList[y][x].colorSubType || // 弾からバブルを判定
                        bubbleList[yO][xO].colorSubType == (int)bubbleList[y][x].bubbleType)    // バブルから弾を判定
                    ) ||
                    
                    // 最後に全能でもチェックを行っている
                    (bubbleList[yO][xO].bubbleType != Bubble.BubbleType.Invisible &&
                     bubbleList[y][x].bubbleType != Bubble.BubbleType.Invisible &&
                     bubbleList[yO][xO].colorSubType != 0 &&
                     bubbleList[yO][xO].colorSubType == bubbleList[y][x].colorSubType) || almighty)//黒色と黒色繋がり
                {

                    // 掘る対象が特殊なバブルタイプじゃないかをチェック
                    if (bubbleList[y][x].BreakCheck())
                    {
                        // The neighbour is in range for the row width xMaxS, present, not yet
                        // flagged, and it matches the centre in one of four ways: the same
                        // bubbleType with both passing NormalBubbleCheck; neither Invisible and
                        // one's bubbleType equal to the other's colorSubType; neither Invisible
                        // and a shared nonzero colorSubType; or almighty. It also passes
                        // BreakCheck.
                        sameCount++;
                        // 消すフラグを建てる
                        bubbleList[y][x].deleteCheckFlg = true;
                        
                        // 消去バブルのコピー
                        EraseBubble erase = Instantiate(eraseOriginal);
                        erase.transform.SetParent(eraseOriginal.transform.parent);
                        erase.transform.localScale = eraseOriginal.transform.localScale;
                        erase.transform.position = eraseOriginal.transform.position;
                        erase.Initialize(x, y, (int)bubbleList[y][x].bubbleType, bubbleList[y][x].colorSubType,
                            bubbleList[y][x].transform.position);//erase
                        // The effect is created here for each accepted neighbour, which is why
                        // DeleteBubbleCheck skips creating one for cells it reaches through
                        // recursion.
                        eraseBubbleList.Add(erase);
                        
                        // 削除対象であれば
                        return true;
                    }
                }
            }
        }

        // Neighbours that are out of range, empty, already flagged, unmatched or unbreakable all
        // end here and leave sameCount unchanged.
        return false;
    }
}
