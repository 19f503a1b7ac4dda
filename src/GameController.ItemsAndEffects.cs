/*
 * Runs the color-change item and the on-field effects for erased, dropped, placed and turn-end
 * bubbles. ItemUseColorChangeButton starts selection mode: it marks bubbles tappable, grays them
 * and locks the Yes button. A tap reaches ItemColorChangeSetButton, which stores the cell in
 * itemColorChangeX/Y, unlocks Yes and puts ripples on same-color bubbles. ItemColorChangeYesButton
 * then gives every bubble of that color the shot's type and uses up one item.
 * ItemColorChangeNoButton undoes the mode without changes, and the buy methods spend diamonds and
 * go straight into the matching use method. EraseEffectCheck and DropEffectCheck work through
 * queued bubbles on each call, and TurnEndGimmickAdd hides objects that TurnEndGimmickCheck later
 * shows again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public partial class GameController : MonoBehaviour
{
	/**************************************/
	/* 色チェンジアイテム段階選択ボタン関数 */
	/**************************************/
	public void ItemUseColorChangeButton()
	{
		// Selection mode won't start while itemIncentiveFlg, EndFlg or shootFlg is set, or while
		// the next bullet already carries the penetrate or almighty flag.
		if (itemIncentiveFlg)
		{
			return;
		}
		if (EndFlg)
		{
			return;
		}
		if (shootFlg)
		{
			return;
		}
		if (shootBubbleTempNext.penetrateFlg)
		{
			return;
		}
		if (shootBubbleTempNext.almightyFlg)
		{
			return;
		}
		//所持数が足りなければダイアログを表示して終了
		if (SaveData.ItemColorChangeHave <= 0)
		{
			// With no item held, only the purchase dialog opens; after a purchase,
			// ItemBuyColorChange calls this method again with the raised count.
			itemColorChangeDialog.SetActive(true);
			return;
		}

		//色チェンジ前準備
		itemColorChangeX = 0;
		// Until a bubble is tapped these point at cell (0,0); the Yes guard shown below keeps
		// ItemColorChangeYesButton from reading them before ItemColorChangeSetButton stores a real
		// tap.
		itemColorChangeY = 0;
		SoundManager.PlaySe(SoundName.Se.SE_ItemSelect);

		//バブルのクリエイトボタンを押せるようにする == グレー化する
		grayObjectList = new List<GameObject>();
		// Odd-index rows use one column fewer, so j stops at mapSizeX-2 there; every grid loop in
		// this file applies the same skip.
		for (int i = 0; i < bubbleList.Count; i++)
		{
			for (int j = 0; j < mapSizeX; j++)
			{
				//奇数列は右端にあるバブルをアクセスしないように
				if (i % 2 == 1)
				{
					if (j >= mapSizeX - 1)
					{
						continue;
					}
				}
				// Every non-empty bubble gets the click flag, including the ones that stay bright;
				// ItemColorChangeSetButton does its own filtering of taps.
				if (bubbleList[i][j].noneFlg)
				{
					continue;
				}

				//バブルにアイテムで色チェンジしたフラグ？がオン
				bubbleList[i][j].itemColorChangeClickFlg = true;

				//通常バブルで弾と色が違うものはグレー化しない
				if (bubbleList[i][j].bubbleType < Bubble.BubbleType.Non && (int)bubbleList[i][j].bubbleType != shootBubbleTemp.intShootType)
				{
					continue;
				}
				// Reached by normal bubbles of the shot's color and by every type at or above Non,
				// e.g. shot type 2 grays type-2 bubbles but leaves type 3 bright. A bubble drawn
				// as Color.clear keeps that color so it does not appear as a gray ball.
				if (bubbleList[i][j].spriteRenderer.color != Color.clear)
				{
					bubbleList[i][j].spriteRenderer.color = Color.gray;
				}

				//回転バブルの場合
				if (bubbleList[i][j].bubbleType == Bubble.BubbleType.Rotate)
				{
					// Rotate and BreakRound bubbles also get an overlay cloned from a template.
					// Each clone is kept in grayObjectList so the Yes and No handlers can destroy
					// it, and the Rotate clone is parented beside the template while the
					// BreakRound clone sits beside the bubble.
					GameObject go = Instantiate(clearGrayObject);
					go.transform.SetParent(clearGrayObject.transform.parent);
					go.transform.localScale = clearGrayObject.transform.localScale;
					go.transform.position = bubbleList[i][j].transform.position;
					go.transform.localEulerAngles = clearGrayObject.transform.localEulerAngles;
					go.gameObject.SetActive(true);
					grayObjectList.Add(go);
				}
				//破壊バブルの場合
				else if (bubbleList[i][j].bubbleType == Bubble.BubbleType.BreakRound)
				{
					GameObject go = Instantiate(clearBreakRoundObject);
					go.transform.SetParent(bubbleList[i][j].transform.parent);
					go.transform.localScale = clearBreakRoundObject.transform.localScale;
					go.transform.position = bubbleList[i][j].transform.position;
					go.transform.localEulerAngles = clearGrayObject.transform.localEulerAngles;
					go.gameObject.SetActive(true);
					grayObjectList.Add(go);
				}
			}
		}

		//画面を暗くする黒い背景を表示
		itemColorChangeSelectBack.SetActive(true);

		//アイテム使用ボタンのアニメーションをONにする
		itemColorChangeBtAnim.enabled = true;

		//アイテム使用ボタンの表示を、元の色→次弾の色に変える
		itemColorChangeImage1.gameObject.SetActive(false);
		// Image1 stays hidden and Image2 shows the shot's sprite; ItemColorChangeSetButton later
		// shows Image1 with the target sprite, giving a before and after pair.
		itemColorChangeImage2.sprite = shootBubbleTemp.spriteRenderer.sprite;

		//アイテム使用ボタンのテキスト表示をYESボタンの時にしたいので切り替え
		itemColorChangeText1.gameObject.SetActive(true);
		itemColorChangeText2.gameObject.SetActive(false);

		//はいボタン押せないガード
		itemIconColorYesButtonGuard.SetActive(true);

		//色チェンジ状態を画面が暗い時の表示にする
		otherColorChange1.SetActive(true);
		otherColorChange2.SetActive(true);

		//回転ギミックステージの画面回転バブルの色を変える
		RotateStageChangeColor(false);

		//リリースボタンを押せないように切り替える
		releaseCCParent.SetActive(false);

		//おすすめバブルを戻す
		GuideReset();

		//フィールドの一番下から見て選択解除するボタンのinterctableをオンにする
		for (int i = bubbleList.Count - 1; i >= 0; i--)
		{
			// Image1 was hidden above, and in this file only ItemColorChangeSetButton shows it
			// again. The scan therefore runs rows bottom-up, left to right, and stops at the first
			// bubble whose call ends with a selection; lineBreakFlag carries the inner break out
			// to the row loop.
			bool lineBreakFlag = false;
			for (int j = 0; j < mapSizeX; j++)
			{
				//奇数列は右端にあるバブルをアクセスしないように
				if (i % 2 == 1)
				{
					if (j >= mapSizeX - 1)
					{
						continue;
					}
				}
				bubbleList[i][j].ItemColorChangeButton();
				//ボタンが見つかってたらbreakする
				if (itemColorChangeImage1.gameObject.activeSelf)
				{
					lineBreakFlag = true;
					break;
				}
			}
			if (lineBreakFlag)
			{
				break;
			}
		}
	}

	/********************************/
	/* バブルタップ＝＝選択確認ボタン */
	/********************************/
	public void ItemColorChangeSetButton(int x, int y)
	{
		//Noneは何もしない
		if (bubbleList[y][x].noneFlg)
		{
			// Any rejected tap returns before itemColorChangeX/Y, the images or the ripples are
			// touched, so an earlier valid selection stays fully in place.
			return;
		}

		//普通のバブル以外を選んでいたら終了
		if (!bubbleList[y][x].NormalBubbleCheck())
		{
			return;
		}

		//選んだ色が弾と同じだったら終了
		if ((int)bubbleList[y][x].bubbleType == shootBubbleTemp.intShootType)
		{
			// A bubble already of the shot's color would not change, so it can't be chosen.
			return;
		}

		//バブルが落下処理中だったら終了
		if (bubbleList[y][x].clearDropSub)
		{
			return;
		}

		//バブルが成長処理中だったら終了
		if (bubbleList[y][x].clearGrowthSub)
		{
			return;
		}

		//色の情報を保存しておく
		itemColorChangeX = x;
		// These coordinates are the only link to ItemColorChangeYesButton, which reads the color
		// to replace from this cell when the player confirms.
		itemColorChangeY = y;

		//色チェンジボタンを押した後の色のイメージ変更
		itemColorChangeImage1.gameObject.SetActive(true);
		itemColorChangeImage1.sprite = bubbleList[y][x].spriteRenderer.sprite;
		// Image1 shows the tapped bubble's current sprite and Image2 the shot's sprite, so the
		// button reads as old color to new color.
		itemColorChangeImage2.sprite = shootBubbleTemp.spriteRenderer.sprite;

		//アイテム使用ボタンのテキスト表示をYESボタンの時にしたいので切り替え
		itemColorChangeText1.gameObject.SetActive(false);
		// The texts swap now that a target exists, and the guard below is lifted so Yes can be
		// pressed.
		itemColorChangeText2.gameObject.SetActive(true);

		//はいボタン押せないガードを解除
		itemIconColorYesButtonGuard.SetActive(false);

		//選択エフェクト作成するのに色情報保存
		int selectBubbleType = (int)bubbleList[itemColorChangeY][itemColorChangeX].bubbleType;

		//エフェクト削除
		if (itemEffectRippleList != null)
		{
			// Ripples from a previous tap are destroyed before new ones are made, so tapping
			// another color moves the highlight instead of stacking it.
			if (itemEffectRippleList.Count > 0)
			{
				for (int i = 0; i < itemEffectRippleList.Count; i++)
				{
					// Unity's == reports destroyed objects as null, so entries already gone are
					// skipped.
					if (itemEffectRippleList[i] == null)
					{
						continue;
					}
					Destroy(itemEffectRippleList[i].gameObject);
				}
			}
		}
		//エフェクトリストしゅっきんぐ
		itemEffectRippleList = new List<GameObject>();
		//選択エフェクト作成(今押したバブルと種類が一緒のバブルに付ける)
		for (int i = 0; i < bubbleList.Count; i++)
		{
			for (int j = 0; j < mapSizeX; j++)
			{
				//奇数列は右端にあるバブルをアクセスしないように
				if (i % 2 == 1)
				{
					if (j >= mapSizeX - 1)
					{
						continue;
					}
				}

				// Ripples go on same-type bubbles that are not dropping or growing; e.g. with four
				// type-3 bubbles on the field, one of them dropping, tapping type 3 makes three
				// ripples.
				if (bubbleList[i][j].noneFlg)
				{
					continue;
				}
				if (selectBubbleType != (int)bubbleList[i][j].bubbleType)
				{
					continue;
				}
				//落下、成長処理中はスルー
				if (bubbleList[i][j].clearDropSub || bubbleList[i][j].clearGrowthSub)
				{
					continue;
				}

				//エフェクト作成
				GameObject go = Instantiate(itemEffectRipple);
				// Each ripple is a child of its bubble, so it follows the bubble's movement until
				// it is destroyed.
				go.transform.SetParent(bubbleList[i][j].transform);
				go.transform.localScale = itemEffectRipple.transform.localScale;
				go.transform.position = bubbleList[i][j].transform.position;
				go.transform.localEulerAngles = itemEffectRipple.transform.localEulerAngles;
				go.gameObject.SetActive(true);
				//リストに保存
				itemEffectRippleList.Add(go);
			}
		}

		//色変更で選んだバブル上に、色変更アイコンをつける
		itemIconColorChange.transform.SetParent(bubbleList[itemColorChangeY][itemColorChangeX].transform);
		// The single icon object is reparented to the chosen bubble and lifted 0.2 units on y, so
		// each new tap moves it rather than adding another.
		itemIconColorChange.transform.position = new Vector3(bubbleList[itemColorChangeY][itemColorChangeX].transform.position.x,
		bubbleList[itemColorChangeY][itemColorChangeX].transform.position.y + 0.2f,
		bubbleList[itemColorChangeY][itemColorChangeX].transform.position.z);
		itemIconColorChange.SetActive(true);
	}

	/********************/
	/* YESボタン関数 */
	/********************/
	public void ItemColorChangeYesButton()
	{
		//選んでた色を保存
		int selectBubbleType = (int)bubbleList[itemColorChangeY][itemColorChangeX].bubbleType;

		//バブルの色を変更する
		for (int i = 0; i < bubbleList.Count; i++)
		{
			// The target type is read before the loop because the loop gives matching cells a new
			// type through Initilize, and later cells must still be compared with the original
			// color.
			for (int j = 0; j < mapSizeX; j++)
			{
				//奇数列は右端にあるバブルをアクセスしないように
				if (i % 2 == 1)
				{
					if (j >= mapSizeX - 1)
					{
						continue;
					}
				}

				//ボタン解除
				bubbleList[i][j].itemColorChangeClickFlg = false;
				// The click flag is cleared before the empty check, so empty cells have theirs
				// reset too.
				if (bubbleList[i][j].noneFlg)
				{
					continue;
				}

				//選んでた色同じ(=変更前の色と同じ)じゃなければ処理しない
				if (selectBubbleType != (int)bubbleList[i][j].bubbleType)
				{
					continue;
				}

				//バブルイニシャライズ呼んで色変更
				if (shootBubbleTemp.intShootType < (int)Bubble.BubbleType.Non)
				{
					// For a normal shot color each matching cell is reinitialized with that
					// color's sprite and index, e.g. shot type 2 gives bubbleSpriteList[2] and
					// type 2, with j and i passed as its x and y.
					bubbleList[i][j].Initilize(bubbleSpriteList[shootBubbleTemp.intShootType], shootBubbleTemp.intShootType, j, i);
				}
				else
				{
					// When the shot is not a normal color, itemOriginalShootType supplies both the
					// sprite index and the type.
					bubbleList[i][j].Initilize(bubbleSpriteList[itemOriginalShootType], itemOriginalShootType, j, i);
				}
			}
		}

		//アイテム使用枚数変更、セーブ
		if (SaveData.ItemColorChangeHave > 0)
		{
			// The count cannot go below zero here; entry already required at least one item, or a
			// purchase raised the count.
			SaveData.ItemColorChangeHave--;
		}

		//分析用に色チェンジ使用回数をカウント
		if (!itemIncentiveSendFlg)
		{
			// Only uses without itemIncentiveSendFlg are counted; a flagged use consumes the flag
			// instead of adding to sendColorChange.
			sendColorChange++;
		}
		else
		{
			itemIncentiveSendFlg = false;
		}

		//色チェンジUIお片付け
		itemColorChangeSelectBack.SetActive(false);
		itemColorChangeBtAnim.enabled = false;
		// Disabling the Animator leaves the button at whatever scale the animation reached, so the
		// scale is set back to 1 explicitly.
		itemColorChangeBtAnim.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		itemIconColorChange.SetActive(false);

		//エフェクトお掃除
		if (itemEffectRippleList != null)
		{
			if (itemEffectRippleList.Count > 0)
			{
				for (int i = 0; i < itemEffectRippleList.Count; i++)
				{
					if (itemEffectRippleList[i] == null)
					{
						continue;
					}
					// Each ripple position gets a color-change burst from the
					// itemColorChangeEffect template before the ripple is destroyed, so the bursts
					// land on exactly the recolored bubbles.
					GenerateGameObject(itemColorChangeEffect, itemColorChangeEffect.transform.parent, itemEffectRippleList[i].transform.position, itemColorChangeEffect.transform.localScale);
					Destroy(itemEffectRippleList[i].gameObject);
				}
			}
		}
		//グレー化(destroy可))お片付け
		if (grayObjectList != null)
		{
			if (grayObjectList.Count > 0)
			{
				for (int i = 0; i < grayObjectList.Count; i++)
				{
					if (grayObjectList[i] == null)
					{
						continue;
					}
					Destroy(grayObjectList[i].gameObject);
				}
			}
		}
		//色チェンジ状態の暗い画面用表示を戻す
		otherColorChange1.SetActive(false);
		otherColorChange2.SetActive(false);


		//回転ギミックステージの画面回転バブルの色を変える
		RotateStageChangeColor(true);

		//グレー化の解除
		for (int i = 0; i < bubbleList.Count; i++)
		{
			for (int j = 0; j < mapSizeX; j++)
			{
				//奇数列は右端にあるバブルをアクセスしないように
				if (i % 2 == 1)
				{
					if (j >= mapSizeX - 1)
					{
						continue;
					}
				}
				if (bubbleList[i][j].noneFlg)
				{
					continue;
				}
				if (bubbleList[i][j].spriteRenderer.color != Color.clear)
				{
					// Only cells that were not Color.clear are set to white, the same rule the
					// graying used, so transparent bubbles stay transparent.
					bubbleList[i][j].spriteRenderer.color = Color.white;
				}
			}
		}

		boostColorChange = false;
		// Clearing itemIncentiveFlg lifts the first entry guard of ItemUseColorChangeButton, so
		// the item can be started again.
		itemIncentiveFlg = false;

		otherColorChange1.SetActive(false);
		otherColorChange2.SetActive(false);
		thisColorChange.SetActive(false);

		//タップ前に戻す
		GuideReset();
		SoundManager.PlaySe(SoundName.Se.SE_ItemColorChange);

		if (SaveData.BeginnerQuestItemUse == 0)
		{
			// Set once from 0 to 1; any other stored value is left alone.
			SaveData.BeginnerQuestItemUse = 1;
		}
	}

	/********************/
	/* NOボタン関数 */
	/********************/
	public void ItemColorChangeNoButton()
	{
		//バブルの色を変更もせず、解除する
		for (int i = 0; i < bubbleList.Count; i++)
		{
			for (int j = 0; j < mapSizeX; j++)
			{
				//奇数列は右端にあるバブルをアクセスしないように
				if (i % 2 == 1)
				{
					if (j >= mapSizeX - 1)
					{
						continue;
					}
				}
				if (bubbleList[i][j].noneFlg)
				{
					continue;
				}

				// No bubble is recolored and no item is spent; only cells that were non-empty, the
				// ones that got the flag on entry, have it cleared.
				bubbleList[i][j].itemColorChangeClickFlg = false;
			}
		}

		//色チェンジUIお片付け
		itemColorChangeSelectBack.SetActive(false);
		itemColorChangeBtAnim.enabled = false;
		// Same scale reset as in the Yes handler, since the stopped Animator keeps its last pose.
		itemColorChangeBtAnim.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		itemIconColorChange.SetActive(false);

		//エフェクトお掃除
		if (itemEffectRippleList != null)
		{
			if (itemEffectRippleList.Count > 0)
			{
				for (int i = 0; i < itemEffectRippleList.Count; i++)
				{
					if (itemEffectRippleList[i] == null)
					{
						continue;
					}
					Destroy(itemEffectRippleList[i].gameObject);
				}
			}
		}
		//グレー化(destroy可))お片付け
		if (grayObjectList != null)
		{
			if (grayObjectList.Count > 0)
			{
				for (int i = 0; i < grayObjectList.Count; i++)
				{
					if (grayObjectList[i] == null)
					{
						continue;
					}
					Destroy(grayObjectList[i].gameObject);
				}
			}
		}
		//色チェンジ状態の暗い画面用表示を戻す
		otherColorChange1.SetActive(false);
		otherColorChange2.SetActive(false);

		//回転ギミックステージの画面回転バブルの色を変える
		RotateStageChangeColor(true);

		//グレー化の解除
		for (int i = 0; i < bubbleList.Count; i++)
		{
			for (int j = 0; j < mapSizeX; j++)
			{
				//奇数列は右端にあるバブルをアクセスしないように
				if (i % 2 == 1)
				{
					if (j >= mapSizeX - 1)
					{
						continue;
					}
				}
				if (bubbleList[i][j].noneFlg)
				{
					continue;
				}
				if (bubbleList[i][j].spriteRenderer.color != Color.clear)
				{
					// Restores white with the same Color.clear exception used when graying.
					bubbleList[i][j].spriteRenderer.color = Color.white;
				}
			}
		}

		//SE
		SoundManager.PlaySe(SoundName.Se.SE_ButtonCancel);

		//タップ前に戻す
		GuideReset();
	}

	/*****************************/
	/* 貫通アイテム購入ボタン */
	/*****************************/
	public void ItemBuyPenetrate()
	{
		//もしダイヤが足りていればアイテムを購入
		if (SaveData.Diamond >= ItemPenetrationPrice)
		{
			SaveData.ItemPenetrationHave++;
			// The check uses >=, so an exact balance still buys: with Diamond 30 and a price of 30
			// the item is bought and Diamond becomes 0.
			SaveData.Diamond -= ItemPenetrationPrice;

			itemPenetrationDialog.SetActive(false);

			// The dialog is closed first, and the raised count lets the use method go on instead
			// of reopening it.
			ItemUsePenetrateButton();

			SoundManager.PlaySe(SoundName.Se.SE_ItemBuy);
			// The history entry records a label, an item code, the price and the balance after the
			// deduction.
			JALNEDOR.DiamondUseHistory.InsertDiamondUse("アイテム：貫通", 3, ItemPenetrationPrice, SaveData.Diamond);
		}
		//ダイヤが足りなかったら
		else
		{
			// Nothing is bought or spent; the shop dialog opens instead.
			shopDialog.SetActive(true);
		}

		// All three counters are refreshed on both paths, so the labels always show the saved
		// counts.
		itemPenetrationNumText.text = SaveData.ItemPenetrationHave.ToString();
		itemColorChangeNumText.text = SaveData.ItemColorChangeHave.ToString();
		itemAlmightyNumText.text = SaveData.ItemAlmightyHave.ToString();
	}

	/*****************************/
	/* オールマイティアイテム購入ボタン */
	/*****************************/
	public void ItemBuyAlmighty()
	{
		//もしダイヤが足りていればアイテムを購入
		if (SaveData.Diamond >= ItemAlmightyPrice)
		{
			SaveData.ItemAlmightyHave++;
			SaveData.Diamond -= ItemAlmightyPrice;

			itemAlmightyDialog.SetActive(false);

			// As with the other buy methods, the purchase flows straight into using the item.
			ItemUseAlmightyButton();

			SoundManager.PlaySe(SoundName.Se.SE_ItemBuy);
			JALNEDOR.DiamondUseHistory.InsertDiamondUse("アイテム：オールマイティ", 2, ItemAlmightyPrice, SaveData.Diamond);
		}
		//ダイヤが足りなかったら
		else
		{
			shopDialog.SetActive(true);
		}

		itemPenetrationNumText.text = SaveData.ItemPenetrationHave.ToString();
		itemColorChangeNumText.text = SaveData.ItemColorChangeHave.ToString();
		itemAlmightyNumText.text = SaveData.ItemAlmightyHave.ToString();
	}

	/*****************************/
	/* 色変更アイテム購入ボタン */
	/*****************************/
	public void ItemBuyColorChange()
	{
		//もしダイヤが足りていればアイテムを購入
		if (SaveData.Diamond >= ItemColorChangePrice)
		{
			SaveData.ItemColorChangeHave++;
			SaveData.Diamond -= ItemColorChangePrice;

			itemColorChangeDialog.SetActive(false);

			// ItemUseColorChangeButton now passes its held-count check and enters selection mode.
			ItemUseColorChangeButton();

			SoundManager.PlaySe(SoundName.Se.SE_ItemBuy);
			JALNEDOR.DiamondUseHistory.InsertDiamondUse("アイテム：カラーチェンジ", 4, ItemColorChangePrice, SaveData.Diamond);
		}
		//ダイヤが足りなかったら
		else
		{
			shopDialog.SetActive(true);
		}

		itemPenetrationNumText.text = SaveData.ItemPenetrationHave.ToString();
		itemColorChangeNumText.text = SaveData.ItemColorChangeHave.ToString();
		itemAlmightyNumText.text = SaveData.ItemAlmightyHave.ToString();
	}

	/*****************************/
	/* 削除エフェクト生成チェック処理 */
	/*****************************/
	void EraseEffectCheck()
	{
		if (eraseBubbleList == null || eraseBubbleList.Count == 0)
		{
			// An empty queue resets the cooldown to 0, so the first entry queued later is handled
			// on the first call with no wait.
			eraseCoolTimer = 0.0f;
			return;
		}

		if (DebugMode && DebugAutoClearMode)
		{
			// In auto-clear debug mode the timer is forced below zero, so the cooldown never
			// blocks.
			eraseCoolTimer = -1.0f;
		}
		//クールタイム計算
		eraseCoolTimer -= Time.unscaledDeltaTime;
		//クールタイム時間ならば終了
		if (eraseCoolTimer > 0.0f)
		{
			// Counted in unscaled time, so changes to Time.timeScale do not slow the erase
			// sequence.
			return;
		}

		// writeCount lets at most one entry be handled per call: once one is processed, later
		// iterations skip the body. With [null, A, B], for example, the pass at i=1 handles
		// whichever of A and B lies nearer, and i=2 does nothing.
		int writeCount = 0;

		for (int i = 0; i < eraseBubbleList.Count; i++)
		{
			if (eraseBubbleList[i] == null)
			{
				continue;
			}

			//消去中ではない場合
			if (writeCount == 0)
			{
				//とりあえずxKeep, yKeepが抜けてしまった時の対策で初期値を入れておく
				float distance = 100.0f;
				// The nearest queued entry to cell (xKeep, yKeep) is chosen, not the entry at
				// index i; only entries closer than 100 units can win.
				EraseBubble getEraseBubble = null;

				//内部ループ & キープしていた位置と一番近い順に取得する処理
				for (int j = 0; j < eraseBubbleList.Count; j++)
				{
					if (eraseBubbleList[j] == null)
					{
						continue;
					}
					if (Vector3.Distance(bubbleList[yKeep][xKeep].transform.position, bubbleList[eraseBubbleList[j].y][eraseBubbleList[j].x].transform.position) < distance)
					{
						getEraseBubble = eraseBubbleList[j];
						distance = Vector3.Distance(bubbleList[yKeep][xKeep].transform.position, bubbleList[eraseBubbleList[j].y][eraseBubbleList[j].x].transform.position);
					}
				}

				//消えるリストのバブルが空になっている場合だけ演出を出す
				if (bubbleList[getEraseBubble.y][getEraseBubble.x].noneFlg)
				{
					//エフェクトオブジェクト格納
					GameObject effectObject = null;

					// For this type value the entry takes the cell's colorSubType and a growth
					// erase effect is spawned at the cell; the effect choice below then uses the
					// replaced type.
					if (getEraseBubble.bubbleType == 20)
					{
						//成長バブルの場合、場にある同じ元色のバブルに変更し、
						//発生していたエフェクトはそのバブルに依存させておく
						getEraseBubble.bubbleType = bubbleList[getEraseBubble.y][getEraseBubble.x].colorSubType;

						GameObject go = Instantiate(clearGrowthEraseEffect);
						go.transform.SetParent(clearGrowthEraseEffect.transform.parent);
						go.transform.localScale = clearGrowthEraseEffect.transform.localScale;
						go.transform.position = bubbleList[getEraseBubble.y][getEraseBubble.x].transform.position;
						go.gameObject.SetActive(true);
					}

					//通常エフェクトの場合
					if (getEraseBubble.bubbleType < (int)Bubble.BubbleType.Non)
					{
						//種類が０だった場合は１に変更
						if (getEraseBubble.bubbleType == 0)
						{
							// Normal colors index eraseEffectList at type-1, so type 0 is lifted
							// to 1 to keep the index at 0 instead of -1.
							getEraseBubble.bubbleType = 1;
						}
						//エフェクト置き換え
						effectObject = eraseEffectList[getEraseBubble.bubbleType - 1];

						//もし針バブルで刺されたバブルなら
						if (bubbleList[getEraseBubble.y][getEraseBubble.x].needleEraseFlg && needleHitBubbleEffect != null)
						{
							// The needle-hit effect overrides the color effect only when its
							// template exists.
							effectObject = needleHitBubbleEffect;
						}
					}

					//パーティクル以外はシェイクをしない = フラグを用意して揺らさないようにする
					bool particleNoShakeFlag = false;

					//特殊バブルの場合
					switch ((Bubble.BubbleType)getEraseBubble.bubbleType)
					{
						//条件.1　バブル破壊バブル特殊処理
						case Bubble.BubbleType.BreakRound:
							//エフェクト置き換え
							effectObject = eraseEffectList[(int)EraseEffectName.BreakRound];
							//画面を揺らす
							shakeCamera.SetShakeType(1);
							// Only BreakRound, BreakSideAll and ChangeColorRound shake the camera,
							// each with shake type 1.
							shakeCamera.Shake();
							break;

						//条件.2　盤面破壊バブル特殊処理
						case Bubble.BubbleType.BreakSideAll:
							//エフェクト置き換え
							effectObject = eraseEffectList[(int)EraseEffectName.BreakSideAll];
							//画面を揺らす
							shakeCamera.SetShakeType(1);
							shakeCamera.Shake();
							break;

						//条件.3　当たったら破壊バブル特殊処理
						case Bubble.BubbleType.HitBreak:
							//エフェクト置き換え
							effectObject = eraseEffectList[(int)EraseEffectName.HitBreak];
							break;

						//条件.4　弾く回数全数変更処理
						case Bubble.BubbleType.EnduranceAll:
							//エフェクト置き換え
							effectObject = eraseEffectList[(int)EraseEffectName.EnduranceAll];
							break;

						//条件.5　弾く回数色変更処理
						case Bubble.BubbleType.EnduranceColor:
							//敵が持っている色別にしょっきんぐ
							effectObject = eraseEffectEnduranceColorList[getEraseBubble.subColorType - 1];
							break;

						//条件.6　感染バブル
						case Bubble.BubbleType.Infection:
							//エフェクト置き換え
							effectObject = eraseEffectList[(int)EraseEffectName.Infection];
							break;

						//条件.7　特定色破壊バブル
						case Bubble.BubbleType.ClearColor:
							// subColorType is one-based here and in the EnduranceColor case:
							// subColorType 3 selects element 2.
							effectObject = eraseEffectClearColorList[getEraseBubble.subColorType - 1];
							break;
						//条件.8　周囲色変更バブル
						case Bubble.BubbleType.ChangeColorRound:
							effectObject = eraseEffectList[(int)EraseEffectName.ChangeColorRound];
							shakeCamera.SetShakeType(1);
							shakeCamera.Shake();
							break;

						//条件.9　無敵バブル
						case Bubble.BubbleType.Unrivaled:
							effectObject = eraseEffectList[(int)EraseEffectName.Unrivaled];
							break;

						//条件.10　透明バブル
						case Bubble.BubbleType.Invisible:
							//わざわざゲームオブジェクトつくるのめんどいので
							//今回は別途用意せず間に合わせる
							effectObject = invisibleEffect;
							//パーティクル演出でないのでシェイク禁止
							particleNoShakeFlag = true;
							break;

						//無属性バブル
						case Bubble.BubbleType.ChangeColorMyself:
							// Like normal colors, this type picks its effect from eraseEffectList
							// by subColorType-1.
							effectObject = eraseEffectList[getEraseBubble.subColorType - 1];
							break;

						//針バブル
						case Bubble.BubbleType.Needle:
							effectObject = eraseEffectList[(int)EraseEffectName.Needle];
							break;
					}

					//ここまでで通常バブルの処理が終わっていない場合はからっぽを選択する
					if (effectObject == null)
					{
						// Any case that left effectObject unset falls back to a fixed entry of
						// eraseEffectList.
						effectObject = eraseEffectList[13];
					}

					//同色かどうか判定エリア
					if (bubbleList[getEraseBubble.y][getEraseBubble.x].releifEffectTemp == null
							|| bubbleList[getEraseBubble.y][getEraseBubble.x].releifEffectType != (int)bubbleList[getEraseBubble.y][getEraseBubble.x].bubbleType
							|| bubbleList[getEraseBubble.y][getEraseBubble.x].bubbleType == Bubble.BubbleType.ClearGrowth
							|| bubbleList[getEraseBubble.y][getEraseBubble.x].bubbleType == Bubble.BubbleType.ChangeColorMyself)
					{
						//エフェクト生成・置く場所
						GameObject go = Instantiate(effectObject);
						// A new effect is made when the cell has no releifEffectTemp, its
						// releifEffectType differs from its type, or the cell is ClearGrowth or
						// ChangeColorMyself. On Fall stages it sits beside the bubble, and
						// otherwise under rotateParentBubble.
						if (StageType == (int)StageName.Fall)
						{
							//これまたすでに消されているバブルを参照してしまうのでこの当たりで調整してますね
							go.transform.SetParent(bubbleList[getEraseBubble.y][getEraseBubble.x].transform.parent);
						}
						else
						{
							go.transform.SetParent(rotateParentBubble.transform);
						}
						go.transform.localScale = effectObject.transform.localScale;
						go.transform.position = bubbleList[getEraseBubble.y][getEraseBubble.x].transform.position;
						go.transform.localEulerAngles = eraseSpriteRenderer.transform.localEulerAngles;
						go.gameObject.SetActive(true);

						//成長中なら
						//または透明ならゲームオブジェクトを消す
						if (bubbleList[getEraseBubble.y][getEraseBubble.x].clearGrowthSub || particleNoShakeFlag)
						{
							// The clone is still created but hidden right away for growing cells
							// and for Invisible, so neither shows a visible burst.
							go.gameObject.SetActive(false);
						}

					}
					//同じバブル＝同じエフェクトなら、エフェクトの親子付けを更新する方法に変更
					//ImagePlayerとの兼ね合いで、親子付けを変更します
					else
					{
						if (StageType == (int)StageName.Fall)
						{
							bubbleList[getEraseBubble.y][getEraseBubble.x].transform.SetParent(bubbleList[getEraseBubble.y][getEraseBubble.x].transform.parent);
						}
						else
						{
							bubbleList[getEraseBubble.y][getEraseBubble.x].transform.SetParent(rotateParentBubble.transform);
						}
						if (getEraseBubble.bubbleType == 9)
						{
							bubbleList[getEraseBubble.y][getEraseBubble.x].transform.SetParent(bubbleList[getEraseBubble.y][getEraseBubble.x].transform.parent);
						}

						//エフェクトを使い回す
						bubbleList[getEraseBubble.y][getEraseBubble.x].releifEffectTemp.transform.localScale = effectObject.transform.localScale;
						// The cell's releifEffectTemp is reused in place of a new clone; it takes
						// effectObject's scale and the cell's position, but effectObject itself is
						// never instantiated on this path.
						bubbleList[getEraseBubble.y][getEraseBubble.x].releifEffectTemp.transform.position = bubbleList[getEraseBubble.y][getEraseBubble.x].transform.position;
						bubbleList[getEraseBubble.y][getEraseBubble.x].releifEffectTemp.transform.localEulerAngles = eraseSpriteRenderer.transform.localEulerAngles;
						bubbleList[getEraseBubble.y][getEraseBubble.x].releifEffectTemp.gameObject.SetActive(true);

						//成長中なら
						//または透明ならゲームオブジェクトを消す
						if (bubbleList[getEraseBubble.y][getEraseBubble.x].clearGrowthSub || particleNoShakeFlag)
						{
							// The same hiding rule as the new-effect path applies to the reused
							// object.
							bubbleList[getEraseBubble.y][getEraseBubble.x].releifEffectTemp.gameObject.SetActive(false);
						}

					}


					//スコア表示エリア
					//成長は表示しない
					if (getEraseBubble.textScore != 1 && !bubbleList[getEraseBubble.y][getEraseBubble.x].clearGrowthSub)
					{
						// eraseReliefTextCount wraps to 0 at the size of eraseReliefObjectList,
						// while the text itself is always a new clone of pointObject100.
						if (eraseReliefTextCount >= eraseReliefObjectList.Count)
						{
							eraseReliefTextCount = 0;
						}

						GameObject go = Instantiate(pointObject100);
						go.transform.SetParent(pointObject100.transform.parent);
						go.transform.localScale = pointObject100.transform.localScale;
						// Scaling the whole vector moves the text 1% further from the world origin
						// on every axis, e.g. (1, 2, -1) becomes (1.01, 2.02, -1.01).
						go.transform.position = bubbleList[getEraseBubble.y][getEraseBubble.x].transform.position * 1.01f;
						go.transform.localEulerAngles = pointObject100.transform.localEulerAngles;
						go.gameObject.SetActive(false);
						//一度非アクティブにしてから再表示する
						go.gameObject.SetActive(true);

						eraseReliefTextCount++;
					}

					//演出の開始のクールタイム更新
					if (moStartTime < 0.2f)
					{
						// moStartTime is only raised, never lowered: 0.05 becomes 0.2, while 0.5
						// stays 0.5.
						moStartTime = 0.2f;
					}

					//もしオート消去の場合は演出もけす
					if (DebugMode && DebugAutoClearMode)
					{
						moStartTime = -1.0f;
					}

					//処理に支障が出るのでバブルを消す
					bubbleList[getEraseBubble.y][getEraseBubble.x].gameObject.SetActive(false);
					//SE再生
					SoundManager.PlaySe(SoundName.Se.SE_BubbleErase);

					//目標達成：消去カウント追加
					achieveDestroyCount++;
				}
				//ベタだけど完了したら消しておく
				Destroy(getEraseBubble.gameObject);
				// The entry is destroyed whether or not its cell was empty; when it was not, it
				// leaves with no effect, score, sound or count. Destroy is deferred to the end of
				// the frame, but writeCount keeps this call from picking it again, and later calls
				// see it as null.
				getEraseBubble = null;
				//writeCountを進めて、EraseBubbleが消されないようにしておく
				writeCount++;
				//再度クールタイム代入
				eraseCoolTimer = eraseCoolTime;
			}
		}
	}

	/*****************************/
	/* 落下エフェクト生成チェック処理 */
	/*****************************/
	void DropEffectCheck()
	{
		if (dropBubbleList == null)
		{
			return;
		}

		int effectCount = 0;
		// drop演出が残っているか判定する個数
		int countingFlg = 0;

		// Unlike erasing, every dropped bubble that is low enough is handled in the same call.
		for (int i = 0; i < dropBubbleList.Count; i++)
		{
			//処理対象がnullだったら処理しない
			if (dropBubbleList[i] == null)
			{
				continue;
			}

			//カウント開始
			countingFlg++;

			//演出生成位置に到達しなければ生成しない
			if (dropBubbleList[i].transform.position.y > -0.4f - dropBubbleList[i].deletePosition)
			{
				// Bubbles still above -0.4 minus their deletePosition are retried on a later call;
				// a deletePosition of 0.6 triggers at y of -1.0 or lower. They already counted in
				// countingFlg.
				continue;
			}

			//リリースターゲット
			if (eraseReliefObjectCount >= eraseReliefObjectList.Count)
			{
				// The drop effect reuses pooled objects in turn instead of cloning: with a pool of
				// 5, the sixth drop moves the object at index 0 again.
				eraseReliefObjectCount = 0;
			}

			GameObject effect = eraseReliefObjectList[eraseReliefObjectCount];
			effect.transform.SetParent(dropEffect.transform.parent);
			effect.transform.localScale = dropEffect.transform.localScale;
			effect.transform.position = dropBubbleList[i].transform.position;
			effect.transform.localEulerAngles = dropEffect.transform.localEulerAngles;
			effect.gameObject.SetActive(true);

			eraseReliefObjectCount++;

			//点数エフェクト生成
			if (eraseReliefTextCount >= eraseReliefObjectList.Count)
			{
				eraseReliefTextCount = 0;
			}

			GameObject text = Instantiate(pointObject100);
			text.transform.SetParent(pointObject100.transform.parent);
			text.transform.localScale = pointObject100.transform.localScale;
			text.transform.position = dropBubbleList[i].transform.position * 1.01f;
			text.transform.localEulerAngles = pointObject100.transform.localEulerAngles;
			text.gameObject.SetActive(false);
			text.gameObject.SetActive(true);

			eraseReliefTextCount++;

			//特定色消去バブルの場合だけ同一色エフェクトを出す
			if (dropBubbleList[i].bubbleType == Bubble.BubbleType.ClearColor)
			{
				// Only ClearColor bubbles also get a color effect, selected by colorSubType
				// counted from 1.
				GameObject go = eraseEffectClearColorList[dropBubbleList[i].colorSubType - 1];
				GameObject go_second = Instantiate(go);
				if (StageType == (int)StageName.Fall)
				{
					go_second.transform.SetParent(dropBubbleList[i].transform.parent);
				}
				else
				{
					go_second.transform.SetParent(rotateParentBubble.transform);
				}
				go_second.transform.localScale = dropBubbleList[i].transform.localScale;
				go_second.transform.position = dropBubbleList[i].transform.position;
				go_second.transform.localEulerAngles = eraseSpriteRenderer.transform.localEulerAngles;
				go_second.gameObject.SetActive(true);
			}

			SoundManager.PlaySe(SoundName.Se.SE_BubbleErase);

			//目標達成：消去カウント追加
			achieveDestroyCount++;

			Destroy(dropBubbleList[i].gameObject);
			// The slot is nulled rather than removed, so the list keeps its length and later calls
			// skip the slot without counting it.
			dropBubbleList[i] = null;
		}

		//落下演出が残っていた場合、演出開始時間をクールタイムにちょっとなげる
		if (countingFlg > 0 && moStartTime < 0.2f)
		{
			// Any non-null entry, handled or still falling, keeps moStartTime at 0.2 or more.
			moStartTime = 0.2f;
		}

		if (DebugMode && DebugAutoClearMode)
		{
			moStartTime = -1.0f;
		}
	}

	/*****************************/
	/* 設置エフェクト生成チェック処理 */
	/*****************************/
	void NormalEffectSet(Bubble bubble)
	{
		//バブルが何か入っている場合
		if (!bubble.noneFlg)
		{
			//設置エフェクトのオブジェクト格納して生成する
			GameObject effectObject = null;
			// Types not listed here leave effectObject null, so those bubbles keep their sprite
			// and get no effect.
			switch (bubble.bubbleType)
			{
				case Bubble.BubbleType.BreakRound:
					effectObject = normalEffectList[(int)NormalEffectName.BreakRound];
					break;

				case Bubble.BubbleType.BreakSideAll:
					effectObject = normalEffectList[(int)NormalEffectName.BreakSideAll];
					break;

				case Bubble.BubbleType.RotateRight:
					effectObject = normalEffectList[(int)NormalEffectName.RotateRight];
					break;

				case Bubble.BubbleType.RotateLeft:
					effectObject = normalEffectList[(int)NormalEffectName.RotateLeft];
					break;

				case Bubble.BubbleType.Infection:
					effectObject = normalEffectList[(int)NormalEffectName.Infection];
					break;

				case Bubble.BubbleType.Invisible:
					effectObject = normalEffectList[(int)NormalEffectName.Invisible];
					break;

				case Bubble.BubbleType.Unrivaled:
					effectObject = normalEffectList[(int)NormalEffectName.Unrivaled];
					break;

				case Bubble.BubbleType.HitBreak:
					GameObject effectObject2 = null;

					//残り弾く回数で変更
					if (bubble.hitPoint == 1)
					{
						// With hitPoint 1 the HitBreak1 effect is shown and HitBreak2 is prepared
						// hidden; any other hitPoint swaps the two. The hidden one is kept in
						// normalEffect2, centered on the bubble.
						effectObject = normalEffectList[(int)NormalEffectName.HitBreak1];
						//2回弾けるまでのエフェクトは、どろぉんというエフェクトとセットで生成しておく
						effectObject2 = normalEffectList[(int)NormalEffectName.HitBreak2];
					}
					else
					{
						effectObject = normalEffectList[(int)NormalEffectName.HitBreak2];
						//2回弾けるまでのエフェクトは、どろぉんというエフェクトとセットで生成しておく
						effectObject2 = normalEffectList[(int)NormalEffectName.HitBreak1];
					}
					GameObject go2 = Instantiate(effectObject2);
					go2.transform.SetParent(bubble.transform);
					go2.transform.localScale = effectObject2.transform.localScale;
					go2.transform.localPosition = Vector3.zero;
					go2.transform.localEulerAngles = effectObject2.transform.localEulerAngles;
					go2.gameObject.SetActive(false);
					bubble.normalEffect2 = go2;
					break;

				case Bubble.BubbleType.ChangeColorRound:
					effectObject = normalEffectList[(int)NormalEffectName.ChangeColorRound];
					break;

				case Bubble.BubbleType.Needle:
					// Needle gets an effect only if the list is long enough to contain its index.
					if (normalEffectList.Count - 1 >= (int)NormalEffectName.Needle)
					{
						effectObject = normalEffectList[(int)NormalEffectName.Needle];
					}
					break;
			}

			//エフェクトが無ければ終了
			if (effectObject == null)
			{
				// Returning here skips the sprite hiding below, so a bubble without an effect
				// stays visible.
				return;
			}

			//エフェクト生成
			GameObject go = Instantiate(effectObject);
			go.transform.SetParent(bubble.transform);
			go.transform.localScale = effectObject.transform.localScale;
			go.transform.localPosition = Vector3.zero;
			go.transform.localEulerAngles = effectObject.transform.localEulerAngles;
			go.gameObject.SetActive(true);
			// The shown effect is kept in normalEffect1 and replaces the bubble's sprite, which is
			// disabled next.
			bubble.normalEffect1 = go;

			//effectが付与されている場合はimageは非表示にする
			bubble.spriteRenderer.enabled = false;
		}
	}

	/*****************************/
	/* ターン開始時ギミック効果なし化リスト追加 */
	/*****************************/
	//バブルダウン時にギミックを無力化し、タップを可能にするための処理
	void TurnEndGimmickAdd(GameObject go)
	{
		//このバブルはラウンド終了前に効果を無力化しましたよ
		Bubble bubble = go.GetComponent<Bubble>();
		// Objects without a Bubble component are still queued and hidden; only the flag is skipped
		// for them.
		if (bubble != null)
		{
			bubble.turnEffectFlg = true;
		}

		turnGimmickEffectOriginalList.Add(go);

		//ラウンド終了時に演出を盤面で再生させるために、一度非表示にしておく
		turnGimmickTimer = -0.5f;
		// With the timer at -0.5, a TurnEndGimmickCheck that runs next still finds it at or below
		// zero after subtracting the frame time, so the objects reappear without waiting.
		go.SetActive(false);
	}

	/*****************************/
	/* ターン開始時ギミック効果なし化リストチェック */
	/*****************************/
	void TurnEndGimmickCheck()
	{
		if (turnGimmickEffectOriginalList == null || turnGimmickEffectOriginalList.Count == 0)
		{
			return;
		}

		//タイマー回して一度非表示にしている演出を表示するか判定
		turnGimmickTimer -= Time.deltaTime;
		if (turnGimmickTimer > 0.0f)
		{
			return;
		}

		// Once the timer is at or below zero, every call goes through the whole list again, since
		// entries are not removed.
		for (int i = 0; i < turnGimmickEffectOriginalList.Count; i++)
		{
			if (turnGimmickEffectOriginalList[i] == null)
			{
				continue;
			}

			//リストに入ってきたバブルのギミックフラグを下げる
			Bubble bubble = turnGimmickEffectOriginalList[i].GetComponent<Bubble>();
			if (bubble != null)
			{
				bubble.turnEffectFlg = false;

				// Each listed bubble has its animator disabled before it is shown again.
				bubble.animator.enabled = false;

				//空のバブルだった場合はここで終了
				if (bubble.noneFlg)
				{
					// An empty bubble skips only this entry, which stays hidden; the list is never
					// cleared here.
					continue;
				}
			}

			//演出炙り出し
			turnGimmickEffectOriginalList[i].SetActive(true);
		}
	}

	/// <summary>
	/// While at least one non-null entry of particleDialogList is active, every non-null particle
	/// object is hidden, and otherwise all are shown. An empty or null list of either kind leaves
	/// the particles as they are.
	/// </summary>
	void ParticleDialogCheck()
	{
		//NullPo&リスト中身チェック
		if (particleDialogList == null || particleDialogList.Count == 0)
		{
			return;
		}

		//nullPo同上
		if (particleObjectList == null || particleObjectList.Count == 0)
		{
			return;
		}

		//ダイアログがアクティブかどうか全部チェック
		int dialogActiveCheck = 0;
		for (int i = 0; i < particleDialogList.Count; i++)
		{
			if (particleDialogList[i] == null)
			{
				continue;
			}

			//ダイアログがアクティブかどうか取得
			if (particleDialogList[i].activeSelf)
			{
				// Only whether the count is above zero matters; the exact number of open dialogs
				// is not used.
				dialogActiveCheck++;
			}
		}

		//もしアクティブなダイアログが存在すれば、背景演出を消す
		if (dialogActiveCheck > 0)
		{
			//非表示
			for (int i = 0; i < particleObjectList.Count; i++)
			{
				if (particleObjectList[i] == null)
				{
					continue;
				}

				particleObjectList[i].gameObject.SetActive(false);
			}
		}
		else
		{
			//表示
			for (int i = 0; i < particleObjectList.Count; i++)
			{
				if (particleObjectList[i] == null)
				{
					continue;
				}

				particleObjectList[i].gameObject.SetActive(true);
			}
		}
	}
}
