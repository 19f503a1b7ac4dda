/*
 * Runs the end-of-stage finish sequence, the indicators tied to the next shot, the two cats'
 * animator states and the result-screen buttons. At the finish, FinishEffectGenerate launches one
 * physics bubble every fourth call while generateFinishMoves lasts. FinishEffectCheck scores and
 * destroys each launched bubble whose timer has run out, counting restFinishMoves down until it
 * arms endStartTimer. FinishBubbleDropChack and FinishBubbleDrop each act at most once, guarded by
 * their flags: one extends the end timer, the other empties every remaining grid cell for points.
 * Hit nudges, animation restarts and the grid scans all walk a staggered grid whose odd rows hold
 * one cell fewer than mapSizeX.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class GameController : MonoBehaviour
{

	#region アイテム効果エフェクト
	/// <summary>
	/// Keeps at most one of the three item indicators on. While a shot is flying or the game has
	/// ended, all three are hidden.
	/// </summary>
	private void ItemEffectCheck()
	{
		if (shootFlg || EndFlg)
		{
			itemEffectNormal.SetActive(false);
			itemEffectPenetration.SetActive(false);
			itemEffectAlmighty.SetActive(false);
			return;
		}

		// 貫通効果
		if (shootBubbleTempNext.penetrateFlg)
		{
			itemEffectNormal.SetActive(false);
			itemEffectPenetration.SetActive(true);
			itemEffectAlmighty.SetActive(false);
			return;
		}

		// 万能効果
		if (shootBubbleTempNext.almightyFlg)
		{
			itemEffectNormal.SetActive(false);
			itemEffectPenetration.SetActive(false);
			itemEffectAlmighty.SetActive(true);
			return;
		}
		// 全部通常
		itemEffectNormal.SetActive(true);
		itemEffectPenetration.SetActive(false);
		itemEffectAlmighty.SetActive(false);
	}
	#endregion
	#region チェインエフェクト
	private void ChainEffect(int chain)
	{
	}
	#endregion
	#region シュートバブル演出
	/// <summary>
	/// Lights the one entry of shootBubbleEffectList that matches the next bubble's intShootType
	/// and hides the rest.
	/// </summary>
	private void ShootBubbleEffect()
	{
		if (shootBubbleTempNext == null)
		{
			return;
		}
		// Any of these conditions hides every effect: no moves left, an end state, a shot in
		// flight, an item bubble, or a shot type above 5.
		if (moves == 0 || EndFlg || ClearFlg || GameOverFlg || shootFlg || shootBubbleTempNext.penetrateFlg || shootBubbleTempNext.almightyFlg||shootBubbleTempNext.intShootType>5)
		{
			for (int i = 0; i < shootBubbleEffectList.Count; i++)
			{
				if (shootBubbleEffectList[i] == null)
				{
					continue;
				}
				shootBubbleEffectList[i].gameObject.SetActive(false);
			}

		}
		else
		{
			for (int i = 0; i < shootBubbleEffectList.Count; i++)
			{
				if (shootBubbleEffectList[i] == null)
				{
					continue;
				}
				// The list is indexed from zero and shot types from one, so type 3 lights entry 2.
				// A type of 0 or below matches no index, so everything stays hidden.
				if (i == shootBubbleTempNext.intShootType - 1)
				{
					shootBubbleEffectList[i].gameObject.SetActive(true);
				}
				else
				{
					shootBubbleEffectList[i].gameObject.SetActive(false);
				}
			}
		}
	}
	#endregion
	#region フィニッシュエフェクト
	/// <summary>
	/// Spawns one rising finish bubble plus one or two burst effects, then spends one of
	/// generateFinishMoves and updates the counter text.
	/// </summary>
	private void FinishEffectGenerate()
	{
		if (generateFinishMoves < 1)
		{
			return;
		}
		// Throttles spawning with a frame counter. From 0 it goes to 1, is reset to -3, then steps
		// to -2, -1 and 0, and spawns only on 0. That gives one spawn every fourth call.
		finishFrameCount++;
		if (finishFrameCount > 0)
		{
			finishFrameCount = -3;
		}
		if (finishFrameCount != 0)
		{
			return;
		}
		// Each clone copies the inactive template's parent, scale, position and rotation, so all
		// spawns start from the template's spot.
		var finishBubbleObject = Instantiate(finishBubble);
		finishBubbleObject.transform.SetParent(finishBubble.transform.parent);
		finishBubbleObject.transform.localScale = finishBubble.transform.localScale;
		finishBubbleObject.transform.position = finishBubble.transform.position;
		finishBubbleObject.transform.localEulerAngles = finishBubble.transform.localEulerAngles;
		finishBubbleObject.gameObject.SetActive(true);
		// The upward force scales with finishEffectPower, and the same power is passed to
		// EraseTimeSet. The sideways push is a random value in [-50, 50].
		finishBubbleObject.rigidBody.AddForce(UnityEngine.Random.Range(-50.0f, 50.0f), 450.0f * finishEffectPower, 0f);
		// The integer overload of Random.Range excludes its upper bound, so one of sprites 1 to 5
		// is picked.
		finishBubbleObject.Initialize(bubbleSpriteList[UnityEngine.Random.Range(1, 6)]);
		finishBubbleObject.EraseTimeSet(finishEffectPower);
		finishBubbleList.Add(finishBubbleObject);
		// Integer range with an exclusive upper bound gives 1 or 2 burst effects.
		var rand = UnityEngine.Random.Range(1, 3);
		for (int j = 0; j < rand; j++)
		{
			var finishEffectObject = Instantiate(finishEffect);
			finishEffectObject.transform.SetParent(finishEffect.transform.parent);
			finishEffectObject.transform.localScale = finishEffect.transform.localScale;
			finishEffectObject.transform.position = finishEffect.transform.position;
			finishEffectObject.transform.localEulerAngles = finishEffect.transform.localEulerAngles;
			finishEffectObject.gameObject.SetActive(true);
			finishEffectObject.EraseTimeSet(finishEffectPower);
			finishEffectObject.rigidBody.AddForce(UnityEngine.Random.Range(-70.0f, 70.0f), 350.0f * finishEffectPower, 0f);
		}
		generateFinishMoves--;
		finishMovesText.text = generateFinishMoves.ToString();
		if (generateFinishMoves <= 0)
		{
			movesText.gameObject.SetActive(false);
			finishMovesText.gameObject.SetActive(true);
		}
		// Hides the player's shot bubble and both sub sprites while the finish plays.
		shootBubbleTemp.gameObject.SetActive(false);
		shootBubbleSubSpriteRenderer.gameObject.SetActive(false);
		shootBubbleSub2SpriteRenderer.gameObject.SetActive(false);
		if (!logoEffectList[(int)LogoEffectName.FinishEffect].gameObject.activeSelf)
		{
			logoEffectList[(int)LogoEffectName.FinishEffect].gameObject.SetActive(true);
		}
		finishWallEffect.SetActive(true);
		SoundManager.PlaySe(SoundName.Se.SE_FinishBubble);
	}
	#region 猫1フィニッシュモーションチェック
	/// <summary>
	/// Called while restFinishMoves is positive. On the first such call it plays the cat's clear
	/// sounds and finish motion, guarded by catClearPlayed. It then pops every launched bubble
	/// whose timer has reached zero.
	/// </summary>
	private void FinishEffectCheck()
	{
		if (restFinishMoves < 1)
		{
			return;
		}
		if (!catClearPlayed)
		{
			catClearPlayed = true;
			SoundManager.PlaySe(SoundName.Se.Cat_Clear);
			SoundManager.PlaySe(SoundName.Se.SE_Fever);
			Cat1MotionSet(GameController.Cat1Motion.Finish);
		}
		if(finishBubbleList == null)
		{
			return;
		}
		//フィニッシュバブル削除チェック
		for (int i = 0, max = finishBubbleList.Count; i < max; i++)
		{
			//フィニッシュバブルNULLか
			if (finishBubbleList[i] == null)
			{
				continue;
			}
			//フィニッシュバブルが活動時間内か
			if (finishBubbleList[i].timer > 0)
			{
				continue;
			}
			//フィニッシュバブルを削除する
			if (eraseReliefObjectCount >= eraseReliefObjectList.Count)
			{
				eraseReliefObjectCount = 0;
			}
			var eraseReliefObject = eraseReliefObjectList[eraseReliefObjectCount];
			eraseReliefObject.transform.SetParent(dropEffect.transform.parent);
			eraseReliefObject.transform.localScale = dropEffect.transform.localScale;
			eraseReliefObject.transform.position = finishBubbleList[i].transform.position;
			eraseReliefObject.transform.localEulerAngles = dropEffect.transform.localEulerAngles;
			eraseReliefObject.gameObject.SetActive(true);
			eraseReliefObjectCount++;
			//バブルに応じたポイント生成
			if (eraseReliefTextCount >= eraseReliefObjectList.Count)
			{
				eraseReliefTextCount = 0;
			}
			// The 500-point popup is a fresh clone of pointObject500, not taken from the pool.
			var eraseReliefText = Instantiate(pointObject500);
			eraseReliefText.transform.SetParent(pointObject500.transform.parent);
			eraseReliefText.transform.localScale = pointObject500.transform.localScale;
			// Scaling the whole vector moves the popup slightly away from the world origin on all
			// three axes. For example, (1, 2, -5) becomes (1.01, 2.02, -5.05).
			eraseReliefText.transform.position = finishBubbleList[i].transform.position * 1.01f;
			eraseReliefText.transform.localEulerAngles = pointObject500.transform.localEulerAngles;
			// Turning the clone off and on runs its disable and enable handlers again, so anything
			// it starts on enable restarts.
			eraseReliefText.gameObject.SetActive(false);
			eraseReliefText.gameObject.SetActive(true);
			eraseReliefTextCount++;
			score += 500;
			SoundManager.PlaySe(SoundName.Se.SE_BubbleErase);
			Destroy(finishBubbleList[i].gameObject);
			finishBubbleList[i] = null;
			// Each popped bubble spends one restFinishMoves. When the count reaches zero, the end
			// countdown starts at one second and the cat returns to its normal motion.
			restFinishMoves--;
			if (restFinishMoves <= 0)
			{
				endStartTimer = 1.0f;
				Cat1MotionSet(GameController.Cat1Motion.Normal);
			}
		}
	}
	#endregion
	#region フィニッシュバブルドロップ開始
	/// <summary>
	/// Empties the grid in one pass, gated by finishBubbleDropSeted. Every occupied cell scores,
	/// spawns its clear-color or clear-drop feedback, is hidden, and is marked empty.
	/// </summary>
	private void FinishBubbleDrop()
	{
		if (finishBubbleDropSeted)
		{
			return;
		}
		finishBubbleDropSeted = true;
		// Odd rows are shifted and hold mapSizeX - 1 cells, so their last column is skipped. This
		// first pass flags every occupied cell to drop.
		for (int i = 0, max = bubbleList.Count; i < max; i++)
		{
			for (int j = 0, max2 = mapSizeX; j < max2; j++)
			{
				if (i % 2 == 1 && j >= mapSizeX - 1)//交互生成
				{
					continue;
				}
				if (bubbleList[i][j].noneFlg)
				{
					continue;
				}
				bubbleList[i][j].dropCheckFlg = false;
				bubbleList[i][j].dropFlg = true;
			}
		}
		// The second pass visits the same cells. All of them were just flagged, so each occupied
		// cell is processed below.
		for (int i = 0, max = bubbleList.Count; i < max; i++)
		{
			for (int j = 0, max2 = mapSizeX; j < max2; j++)
			{
				if (i % 2 == 1 && j >= mapSizeX - 1)//交互生成
				{
					continue;
				}
				if (bubbleList[i][j].noneFlg)
				{
					continue;
				}
				if (bubbleList[i][j].dropFlg)
				{
					// Each dropped bubble adds 100 points, including ClearDrop bubbles
					// that get no falling copy.
					sameDropScore = 100;
					score+= sameDropScore;
					//ドロップバブルにさせるバブルがクリアカラーなら
					if (bubbleList[i][j].bubbleType == Bubble.BubbleType.ClearColor)
					{
						clearColorCount++;
						if (!logoEffectList[(int)LogoEffectName.ClearColor].gameObject.activeSelf)
						{
							logoEffectList[(int)LogoEffectName.ClearColor].gameObject.SetActive(true);
						}
						achieveClearColorCount++;
					}
					//クリアドロップを使用したら
					if (bubbleList[i][j].bubbleType == Bubble.BubbleType.ClearDrop)
					{
						// clearDropType is 1-based: type 1 uses entry 0 of clearDropEraseList and
						// of clearDropEffectList.
						var clearDropObject = Instantiate(clearDropEraseList[bubbleList[i][j].clearDropType - 1]);
						clearDropObject.transform.SetParent(clearDropEraseList[bubbleList[i][j].clearDropType - 1].transform.parent);
						clearDropObject.transform.localScale = clearDropEraseList[bubbleList[i][j].clearDropType - 1].transform.localScale;
						clearDropObject.transform.position = bubbleList[i][j].transform.position;
						clearDropObject.transform.localEulerAngles = clearDropEraseList[bubbleList[i][j].clearDropType - 1].transform.localEulerAngles;
						clearDropObject.gameObject.SetActive(true);
						clearDropCount++;
						if (!logoEffectList[(int)LogoEffectName.ClearDrop].gameObject.activeSelf)
						{
							logoEffectList[(int)LogoEffectName.ClearDrop].gameObject.SetActive(true);
						}
					}
					//ドロップバブル生成
					if(bubbleList[i][j].bubbleType != Bubble.BubbleType.ClearDrop && !bubbleList[i][j].clearDropSub)
					{

						var bubbleObject = Instantiate(bubbleList[i][j]);
						bubbleObject.transform.SetParent(bubble.transform.parent);
						bubbleObject.transform.localScale = bubble.transform.localScale;
						bubbleObject.transform.position = bubbleList[i][j].transform.position;
						bubbleObject.transform.eulerAngles = bubbleList[i][j].transform.eulerAngles;
						if (bubbleList[i][j].bubbleType == Bubble.BubbleType.ClearDrop && bubbleList[i][j].clearDropType == 2)
						{
							bubbleObject.spriteRenderer.sprite = bubbleList[i][j].spriteRenderer.sprite;
						}
						if (bubbleList[i][j].bubbleType == Bubble.BubbleType.ClearDrop && bubbleList[i][j].clearDropType == 3)
						{
							bubbleObject.spriteRenderer.sprite = bubbleList[i][j].spriteRenderer.sprite;
						}
						if (bubbleList[i][j].clearDropSub)
						{
							bubbleObject.spriteRenderer.color = Color.clear;
						}
						bubbleObject.hitFlg = true;
						bubbleObject.deleteCheckFlg = true;
						// The copy is given a Rigidbody if it lacks one, with gravity on and
						// kinematics off, so it falls under physics.
						if (bubbleObject.GetComponent<Rigidbody>()==null)
						{
							bubbleObject.rigidBody = bubbleObject.gameObject.AddComponent<Rigidbody>();
						}
						bubbleObject.GetComponent<Rigidbody>().useGravity = true;
						bubbleObject.GetComponent<Rigidbody>().isKinematic = false;
						bubbleObject.sphereCollider.isTrigger = false;
						bubbleObject.sphereCollider.isTrigger = true;
						bubbleObject.gameObject.SetActive(true);
						// The copy is moved under noneMoveObjectParent after activation and then
						// pushed sideways by a random force in [-70, 70].
						bubbleObject.transform.SetParent(noneMoveObjectParent.transform);
						bubbleObject.GetComponent<Rigidbody>().AddForce(UnityEngine.Random.Range(-70.0f, 70.0f), 0f, 0f);
						// In cycle mode the collider is left solid and deletePosition is set
						// between 6.0 and 6.1. Otherwise the copy remains a trigger with a random
						// deletePosition in [-0.5, 1.1].
						if (CycleMode)
						{
							bubbleObject.sphereCollider.isTrigger = false;
						}
						dropBubbleList.Add(bubbleObject);
						bubbleObject.bubbleType = bubbleList[i][j].bubbleType;
						bubbleObject.colorSubType = bubbleList[i][j].colorSubType;
						bubbleObject.deletePosition = UnityEngine.Random.Range(-0.5f, 1.1f);
						sameDropCount++;
						// The whole hierarchy is first put on layer 8. Direct children are then
						// moved to CycleNotRayLayer, so this order decides the children's final
						// layer.
						SetLayerRecursively(bubbleObject.gameObject, 8);
						foreach (Transform n in bubbleObject.gameObject.transform)
						{
							n.gameObject.layer = CycleNotRayLayer;
						}
						if (CycleMode)
						{
							bubbleObject.deletePosition = 6.0f + UnityEngine.Random.Range(0.0f, 0.1f);
						}
					}
					else if (bubbleList[i][j].bubbleType == Bubble.BubbleType.ClearDrop)
					{
						var eraseReliefText = Instantiate(pointObject100); eraseReliefText.transform.SetParent(pointObject100.transform.parent);
						eraseReliefText.transform.localScale = pointObject100.transform.localScale;
						eraseReliefText.transform.position = bubbleList[i][j].transform.position * 1.01f;
						//プルンバブルは少し調整
						if (bubbleList[i][j].clearDropType == 2)
						{
							eraseReliefText.transform.position = new Vector3(bubbleList[i][j].transform.position.x, bubbleList[i][j].transform.position.y - 0.1f,
																			   bubbleList[i][j].transform.position.z);
						}
						eraseReliefText.transform.localEulerAngles = pointObject100.transform.localEulerAngles;
						eraseReliefText.gameObject.SetActive(false);
						eraseReliefText.gameObject.SetActive(true);

						var eraseReliefObject = Instantiate(clearDropEffectList[bubbleList[i][j].clearDropType - 1]);
						eraseReliefObject.transform.SetParent(moveParent.transform);
						eraseReliefObject.transform.localScale = clearDropEffectList[bubbleList[i][j].clearDropType - 1].transform.localScale;
						eraseReliefObject.transform.position = bubbleList[i][j].transform.position;
						//プルンバブルは少し調整
						if (bubbleList[i][j].clearDropType == 2)
						{
							eraseReliefObject.transform.position = new Vector3(bubbleList[i][j].transform.position.x, bubbleList[i][j].transform.position.y - 0.18f,
																			   bubbleList[i][j].transform.position.z);
						}
						eraseReliefObject.transform.localEulerAngles = clearDropEffectList[bubbleList[i][j].clearDropType - 1].transform.localEulerAngles;
						eraseReliefObject.gameObject.SetActive(true);
					}
					// The source cell is hidden and marked empty, so every later scan of the grid
					// treats it as a gap.
					bubbleList[i][j].gameObject.SetActive(false);
					bubbleList[i][j].noneFlg = true;
					//計算用の不可視処理
					bubbleList[i][j].invisibleDeleted = true;
				}
			}
		}
	}
	#endregion
	#region フィニッシュバブルドロップチェック
	/// <summary>
	/// Runs once, gated by finishBubbleDropChacked. It decides whether a finish drop is needed and,
	/// if so, starts the drop timer.
	/// </summary>
	private void FinishBubbleDropChack()
	{
		if (finishBubbleDropChacked)
		{
			return;
		}
		finishBubbleDropChacked = true;
		bool dropStartFlg = false;
		// Flags every occupied cell to drop, using the same odd-row skip as the other scans.
		for (int i = 0, max = bubbleList.Count; i < max; i++)
		{
			for (int j = 0, max2 = mapSizeX; j < max2; j++)
			{
				if (i % 2 == 1 && j >= mapSizeX - 1)//交互生成
				{
					continue;
				}
				if (bubbleList[i][j].noneFlg)
				{
					continue;
				}
				bubbleList[i][j].dropCheckFlg = false;
				bubbleList[i][j].dropFlg = true;
			}
		}
		// Every occupied cell was just flagged, so dropStartFlg ends up true exactly when at least
		// one occupied cell remains.
		for (int i = 0, max = bubbleList.Count; i < max; i++)
		{
			for (int j = 0, max2 = mapSizeX; j < max2; j++)
			{
				if (i % 2 == 1 && j >= mapSizeX - 1)//交互生成
				{
					continue;
				}
				if (bubbleList[i][j].noneFlg)
				{
					continue;
				}
				if (bubbleList[i][j].dropFlg)
				{
					dropStartFlg = true;
				}
			}
		}
		//フィニッシュバブルドロップ
		if (dropStartFlg)
		{
			//ドロップ開始
			finishBubbleDropTimer = finishBubbleDropTime;
			//ゲーム終了タイマー時間を足す
			endStartTimer += finishBubbleDropTime;
		}
		else
		{
			finishBubbleDropTimer = 0f;
		}
	}
	#endregion
	#endregion
	#region 当たった時のバブルのアニメーターセット
	/// <summary>
	/// The argument is not read. The nudge is centred on the landing cell given by generateX and
	/// generateY.
	/// </summary>
	private void HitMoveSet(Vector3 hitBubbleLocalPosition)
	{
		HitMove(generateX, generateY);
		return;
	}
	/// <summary>
	/// Visits the six neighbours of (x, y). Odd rows sit half a cell to the right, so their upper
	/// and lower neighbours are at x and x+1, while even rows use x-1 and x. Each check passes the
	/// row limit of the neighbour's own row: mapSizeX - 1 for odd rows, mapSizeX for even rows.
	/// </summary>
	private void HitMove(int x, int y)
	{
		if (y % 2 == 1)//交互生成
		{
			if (HitMoveRangeCheck(x, y - 1, mapSizeX))
			{
				HitMoveSub(x, y - 1);
			}
			if (HitMoveRangeCheck(x + 1, y - 1, mapSizeX))
			{
				HitMoveSub(x + 1, y - 1);
			}
			if (HitMoveRangeCheck(x + 1, y, mapSizeX - 1))
			{
				HitMoveSub(x + 1, y);
			}
			if (HitMoveRangeCheck(x + 1, y + 1, mapSizeX))
			{
				HitMoveSub(x + 1, y + 1);
			}
			if (HitMoveRangeCheck(x, y + 1, mapSizeX))
			{
				HitMoveSub(x, y + 1);
			}
			if (HitMoveRangeCheck(x - 1, y, mapSizeX - 1))
			{
				HitMoveSub(x - 1, y);
			}
		}
		else
		{
			if (HitMoveRangeCheck(x - 1, y - 1, mapSizeX - 1))
			{
				HitMoveSub(x - 1, y - 1);
			}
			if (HitMoveRangeCheck(x, y - 1, mapSizeX - 1))
			{
				HitMoveSub(x, y - 1);
			}
			if (HitMoveRangeCheck(x + 1, y, mapSizeX))
			{
				HitMoveSub(x + 1, y);
			}
			if (HitMoveRangeCheck(x, y + 1, mapSizeX - 1))
			{
				HitMoveSub(x, y + 1);
			}
			if (HitMoveRangeCheck(x - 1, y + 1, mapSizeX - 1))
			{
				HitMoveSub(x - 1, y + 1);
			}
			if (HitMoveRangeCheck(x - 1, y, mapSizeX))
			{
				HitMoveSub(x - 1, y);
			}
		}
	}

	/// <summary>
	/// Uses the same neighbour pattern one ring further out. The work is done by HitMoveRangeCheck
	/// itself, which nudges each valid cell, so the empty branches still act. A cell reached from
	/// several neighbours is nudged once per path.
	/// </summary>
	private void HitMoveSub(int x, int y)
	{
		if (y % 2 == 1)//交互生成
		{
			if (HitMoveRangeCheck(x, y - 1, mapSizeX))
			{
			}
			if (HitMoveRangeCheck(x + 1, y - 1, mapSizeX))
			{
			}
			if (HitMoveRangeCheck(x + 1, y, mapSizeX - 1))
			{
			}
			if (HitMoveRangeCheck(x + 1, y + 1, mapSizeX))
			{
			}
			if (HitMoveRangeCheck(x, y + 1, mapSizeX))
			{
			}
			if (HitMoveRangeCheck(x - 1, y, mapSizeX - 1))
			{
			}
		}
		else
		{
			if (HitMoveRangeCheck(x - 1, y - 1, mapSizeX - 1))
			{
			}
			if (HitMoveRangeCheck(x, y - 1, mapSizeX - 1))
			{
			}
			if (HitMoveRangeCheck(x + 1, y, mapSizeX))
			{
			}
			if (HitMoveRangeCheck(x, y + 1, mapSizeX - 1))
			{
			}
			if (HitMoveRangeCheck(x - 1, y + 1, mapSizeX - 1))
			{
			}
			if (HitMoveRangeCheck(x - 1, y, mapSizeX))
			{
			}
		}
	}

	/// <summary>
	/// Returns false for coordinates outside the grid or for empty cells. Otherwise it pushes the
	/// cell away from the landing cell by the offset divided by the squared distance and by 20.
	/// </summary>
	private bool HitMoveRangeCheck(int x, int y, int xMaxS)
	{
		if (x >= 0 && y >= 0 && x < xMaxS && y < bubbleList.Count)
		{
			if (bubbleList[y][x].noneFlg)
			{
				return false;
			}

			var rootBubbleLocalPosition = bubbleList[generateY][generateX].transform.localPosition;
			var bubble = bubbleList[y][x];
			if (bubbleList[y][x].noneFlg) { return false; }
			var dis = Vector3.Distance(bubble.transform.localPosition, rootBubbleLocalPosition);
			var num = 20f;
			// Worked example: a neighbour 0.5 to the right has dis 0.5, so setX = 0.5 / 0.25 / 20
			// = 0.1. One 1.0 away gets 1 / 1 / 20 = 0.05, so nearer cells move farther.
			var setX = (bubble.transform.localPosition.x - rootBubbleLocalPosition.x) / (dis * dis) / num;
			var setY = (bubble.transform.localPosition.y - rootBubbleLocalPosition.y) / (dis * dis) / num;
			var setPosition = new Vector3(bubble.transform.localPosition.x + setX, bubble.transform.localPosition.y + setY, bubble.transform.localPosition.z);
			bubble.HitMoveSet(setPosition, dis);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Restarts the landing cell's current animator state from its start, then does the same for
	/// each of its six neighbours through AnimCheck.
	/// </summary>
	private void AnimationSet()
	{
		var x = generateX;
		var y = generateY;
		if (!bubbleList[generateY][generateX].noneFlg)
		{
			var anim = bubbleList[y][x].animator;
			anim.enabled = true;
			anim.Play(anim.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, 0f);
		}
		if (y % 2 == 1)//交互生成
		{
			if (AnimCheck(x, y - 1, mapSizeX))
			{
			}
			if (AnimCheck(x + 1, y - 1, mapSizeX))
			{
			}
			if (AnimCheck(x + 1, y, mapSizeX - 1))
			{
			}
			if (AnimCheck(x + 1, y + 1, mapSizeX))
			{
			}
			if (AnimCheck(x, y + 1, mapSizeX))
			{
			}
			if (AnimCheck(x - 1, y, mapSizeX - 1))
			{
			}
		}
		else
		{
			if (AnimCheck(x - 1, y - 1, mapSizeX - 1))
			{
			}
			if (AnimCheck(x, y - 1, mapSizeX - 1))
			{
			}
			if (AnimCheck(x + 1, y, mapSizeX))
			{
			}
			if (AnimCheck(x, y + 1, mapSizeX - 1))
			{
			}
			if (AnimCheck(x - 1, y + 1, mapSizeX - 1))
			{
			}
			if (AnimCheck(x - 1, y, mapSizeX))
			{
			}
		}
	}

	/// <summary>
	/// Restarts the animator of an occupied in-range cell, skipping rotateParentBubble. The return
	/// value only reports whether it acted.
	/// </summary>
	private bool AnimCheck(int x, int y, int xMaxS)
	{
		if (x >= 0 && y >= 0 && x < xMaxS && y < bubbleList.Count)
		{
			if (bubbleList[y][x].noneFlg) { return false; }
			if (bubbleList[y][x] == rotateParentBubble) { return false; }
			{
				bubbleList[y][x].animator.enabled = true;
				var anim = bubbleList[y][x].animator;
				anim.enabled = true;
				anim.Play(anim.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, 0f);
				return true;
			}
		}
		return false;
	}
	#endregion
	#region プレイヤーモーションセット
	/// <summary>
	/// Chooses the transition code for the "Motion" animator integer from the current state and the
	/// requested one. Array order ties the enum to states: Normal 0, Aim 1, Throw 2, Finish 3. It
	/// does nothing if the cat is already in the target state.
	/// </summary>
	private void Cat1MotionSet(Cat1Motion motion,System.Action endAction = null)
	{
		string[] animName = { "Cat 1 Nomal Animation", "Cat 1 Aim Animation", "Cat 1 Throw Animation","Cat 1 Finish Animation" };
		var animationStr = animName[(int)motion];
		if (cat1MotionAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash(animationStr))
		{
			return;
		}
		//現在のモーションが通常なら
		if (cat1MotionAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash(animName[0]))
		{
			if (animationStr == animName[1])
			{
				cat1MotionNumber = 1;
			}
			if (animationStr == animName[2])
			{
				cat1MotionNumber = 6;
			}
			if (animationStr == animName[3])
			{
				cat1MotionNumber = 7;
			}
		}
		//現在のモーションがエイム中なら
		else if (cat1MotionAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash(animName[1]))
		{
			//Throw
			if (animationStr == animName[2])
			{
				cat1MotionNumber = 2;
			}
			//Normal
			if (animationStr == animName[0])
			{
				cat1MotionNumber = 4;
			}
		}
		//現在のモーションがショットなら
		else if (cat1MotionAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash(animName[2]))
		{
			//Normal
			if (animationStr == animName[0])
			{
				cat1MotionNumber = 3;
			}
			//Aim
			if (animationStr == animName[1])
			{
				cat1MotionNumber = 5;
			}
		}
		cat1MotionAnimator.SetInteger("Motion", cat1MotionNumber);
		nowCat1Motion = motion;
	}

	/// <summary>
	/// Polls the cat's animator and requests follow-up motions. It depends on cat1MotionNumber
	/// keeping the last code sent.
	/// </summary>
	private void Cat1AnimatorCheck()
	{
		//通常からショットへ切り替え中なら
		if (cat1MotionNumber == 6)
		{
			if (cat1MotionAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash("Cat 1 Aim Animation"))
			{
				Cat1MotionSet(GameController.Cat1Motion.Throw);
			}
		}
		//タップしていなかったら通常に戻す
		if (!tapFlg || ClearFlg || GameOverFlg)
		{
			//現在のモーションがエイムなら
			if (cat1MotionNumber == 1)
			{
				if (cat1MotionAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash("Cat 1 Aim Animation"))
				{
					Cat1MotionSet(GameController.Cat1Motion.Normal);
				}
			}
		}
		//ショット中だったら
		if (cat1MotionAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash("Cat 1 Throw Animation"))
		{
			// normalizedTime reaches 1.0 after one full play of the throw clip, and the cat then
			// returns to Normal with code 3.
			if (cat1MotionAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				Cat1MotionSet(GameController.Cat1Motion.Normal);
			}
		}
	}

	/// <summary>
	/// Two-state version of the cat 1 logic: Normal to Shuffle sends 1, and Shuffle to Normal sends
	/// 2.
	/// </summary>
	private void Cat2MotionSet(Cat2Motion motion, Action endAction = null)
	{
		string[] animName = { "Cat 2 Nomal Animation", "Cat 2 Shuffle Animation" };
		var animationStr = animName[(int)motion];
		if (cat2MotionAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash(animationStr))
		{
			return;
		}
		//現在のモーションが通常なら
		if (cat2MotionAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash(animName[0]))
		{
			if (animationStr == animName[1])
			{
				cat2MotionNumber = 1;
			}
		}
		//現在のモーションがシャッフル中なら
		else if (cat2MotionAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash(animName[1]))
		{
			//Normal
			if (animationStr == animName[0])
			{
				cat2MotionNumber = 2;
			}
		}
		cat2MotionAnimator.SetInteger("Motion", cat2MotionNumber);
		nowCat2Motion = motion;
	}

	private void Cat2AnimatorCheck()
	{
		//シャッフルが終わったら通常に戻す
		if(cat2MotionAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash("Cat 2 Shuffle Animation"))
		{
			if (cat2MotionAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				Cat2MotionSet(GameController.Cat2Motion.Normal);
			}
		}
	}
	#endregion
	#region リトライボタン
	/// <summary>
	/// リトライボタン
	/// </summary>
	public void RetryButton()
	{
		if (SceneChangeFlg)
		{
			return;
		}
		AdShow(() =>
		{
			retryFlg = true;
			// ライフ使用
			if (!LifeManager.IsLifeHave())
			{ 
				boostCheck = false;
				noLifeDialog.SetActive(true);
				return;
			}
			LifeManager.LifeUse(); // 1個減らす
			SoundManager.PlaySe(SoundName.Se.SE_LifeUse);
			Debug.Log("Change");
			this.SceneChangeFlg = true;
			Time.timeScale = 1.0f;
			gameStartFlg = true;
			gameStartTimer = 1.0f;
			sendRetry = 1;
			// Picks the heart animation for the situation: pause screen, boost retry (which also
			// sends sendRetry 0), or failed result. After a clear, no animation is shown and the
			// start timer is zeroed.
			if (!EndFlg)
			{
				illustHeartAnimUsePause.gameObject.SetActive(true);
			}
			else
			{
				//ブースト時のリトライ
				if (sendBoostRetry == 1)
				{
					sendRetry = 0;
					illustHeartAnimUseBoost.gameObject.SetActive(true);
				}
				else if (!resultClear)
				{
					illustHeartAnimUse.gameObject.SetActive(true);
				}
				else
				{
					this.gameStartTimer = 0f;
				}
			}
		}
		);
	}

	/// <summary>
	/// リトライボタン
	/// </summary>
	public void CycleRetryButton()
	{
		if (SceneChangeFlg)
		{
			return;
		}
		AdShow(() =>
		{
			retryFlg = true;
			// ライフ使用
			if (!CycleStageDialog.useTicket)
			{
				if (CycleStageDialog.notTicketLife)
				{
					boostCheck = false;
					noTicketDialog.SetActive(true);
					return;
				}
				LifeManager.LifeUse(2); // 2個減らす
			}
			else
			{
				TicketManager.TicketUse();
			}

			SoundManager.PlaySe(SoundName.Se.SE_TicketUse);
			Debug.Log("Change");
			this.SceneChangeFlg = true;
			Time.timeScale = 1.0f;
			gameStartFlg = true;
			gameStartTimer = 1.0f;
			sendRetry = 1;
			// Same branching as RetryButton, but it shows the ticket or heart animation according
			// to the payment used.
			if (!EndFlg)
			{
				if (CycleStageDialog.useTicket)
				{
					illustTicketAnimUsePause.gameObject.SetActive(true);
				}
				else
				{
					illustHeartAnimUsePause.gameObject.SetActive(true);
				}
			}
			else
			{

				//ブースト時のリトライ
				if (sendBoostRetry == 1)
				{
					sendRetry = 0;
					illustTicketAnimUseBoost.gameObject.SetActive(true);
				}
				else if (!resultClear)
				{
					if (CycleStageDialog.useTicket)
					{
						illustTicketAnimUse.gameObject.SetActive(true);
					}
					else
					{
						illustHeartAnimUse.gameObject.SetActive(true);
					}
				}
				else
				{
					this.gameStartTimer = 0f;
				}
			}
		}
		);
	}

	/// <summary>
	/// サブリトライボタン
	/// </summary>
	public void CycleRetrySubButton()
	{
		CycleRetryButton();
	}
	#endregion
	#region 次ボタン
	/// <summary>
	/// 次ボタン
	/// </summary>
	public void NextButton()
	{
		if (SceneChangeFlg)
		{
			return;
		}
		AdShow(() =>
		{
			Debug.Log("シーン切り替え開始");
			this.SceneChangeFlg = true;
			Time.timeScale = 1.0f;
			StageSelectManager.NextFlg = true;
			SoundManager.StopSe();

			SceneChange.FadeInOut(SceneName.StageSelect.ToString());
		}
		);
	}
	/// <summary>
	/// ステージ切り替えボタン
	/// </summary>
	public void StageButton()
	{
		if (SceneChangeFlg)
		{
			return;
		}
		AdShow(() =>
		{
			Debug.Log("シーン切り替え開始");
			this.SceneChangeFlg = true;
			Time.timeScale = 1.0f;
			SoundManager.StopSe();

			SceneChange.FadeInOut(SceneName.StageSelect.ToString());
		}
		);
	}
	#endregion
	#region ステージ切り替えボタン
	/// <summary>
	/// Destroys every grid cell object, empty ones included, then rebuilds the grid with
	/// Initialize. Stage 2 switches to stage 1 with type 0, and any other number switches to stage
	/// 2 with type 1.
	/// </summary>
	public void StageChangeButton()
	{

		//バブルを消す
		for (int i = 0, max = bubbleList.Count; i < max; i++)
		{
			for (int j = 0, max2 = mapSizeX; j < max2; j++)
			{
				if (i % 2 == 1 && j >= mapSizeX - 1)//交互生成
				{
					continue;
				}
				Destroy(bubbleList[i][j].gameObject);
			}
		}
		//ステージ番号を切り替える
		if (StageNumber == 2)
		{
			StageNumber = 1;
			StageType = 0;
		}
		else
		{
			StageNumber = 2;
			StageType = 1;
		}
		//もう一回生成
		Initialize();
	}
	#endregion
	#region アニメーション開始ボタン
	/// <summary>
	/// アニメーション切り替えボタン
	/// </summary>
	public void AnimationChangeButton()
	{
		//アニメーターを適応させる
		for (int i = 0, max = bubbleList.Count; i < max; i++)
		{
			for (int j = 0, max2 = mapSizeX; j < max2; j++)
			{
				if (i % 2 == 1 && j >= mapSizeX - 1)//交互生成
				{
					continue;
				}
				if (bubbleList[i][j].noneFlg) { continue; }

				bubbleList[i][j].animator.enabled = !bubbleList[i][j].animator.enabled;
			}
		}
	}
	#endregion
}
