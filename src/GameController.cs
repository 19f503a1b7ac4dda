/*
 * Parses a stage's text map into a grid of Bubble objects, shows one-time tutorial panels keyed by
 * stage number, and drives the score, goal and star gauge displays. MapGenerate builds bubbleList
 * row by row through BubbleTypeSet and GimmickTypeSet. It then runs goal setup passes, and on
 * rotating stages it parents the whole grid to one pivot bubble. Last, FirstReliefObject attaches
 * a hidden effect copy to each filled cell. Tutorial state persists through SaveData flags that
 * are set to 1 once a panel is shown. ScoreCount, ClearScoreCount and StarGaugeCheck move the
 * displayed values toward score by a step per call, so the display only catches up over repeated
 * calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class GameController : MonoBehaviour
{
	//チュートリアル関連
	public void TutorialSetFirst()
	{
		// Marks the first tutorial step as run, then shows the shot guide: the effect root two
		// levels above the first shoot effect, the next-bubble ray and the sub bubble, each with
		// its Animator switched on when it has one.
		tutorialFirstFlg = true;
		shootBubbleEffectList[0].transform.parent.parent.gameObject.SetActive(true);
		//Rayの表示
		Animator anim = shootBubbleTempNext.GetComponent<Animator>();
		if (anim != null)
		{
			anim.enabled = true;
		}
		shootBubbleTempNext.gameObject.SetActive(true);
		Animator animBubble = shootBubbleSubSpriteRenderer.GetComponent<Animator>();
		if (animBubble != null)
		{
			animBubble.enabled = true;
		}
		shootBubbleSubSpriteRenderer.gameObject.SetActive(true);
		// The colour-change count is raised by one around the call to ItemUseColorChangeButton and
		// lowered right after it, so that call sees at least one item held.
		if (boostColorChange)
		{
			//アイテム強制配布
			SaveData.ItemColorChangeHave++;
			ItemUseColorChangeButton();
			SaveData.ItemColorChangeHave--;
			itemIncentiveFlg = true;
			otherColorChange1.SetActive(true);
			otherColorChange2.SetActive(true);
			thisColorChange.SetActive(true);
		}

		// From here on only tutorial panels are handled. In the Main scene or in auto-clear debug
		// mode the method stops here, which also skips the PlayerPrefs.Save and
		// FirstAlmightyInitialize calls at the end.
		if (Application.loadedLevelName == SceneName.Main.ToString())
		{
			return;
		}
		if (DebugAutoClearMode)
		{
			return;
		}
		bool set = false;
		// Hide every first-pass panel so that at most one, the one picked below, is visible.
		for(int i = 0;i < tutorialFirstList.Count;i++)
        {
			if (tutorialFirstList[i] != null)
			{
				tutorialFirstList[i].gameObject.SetActive(false);
			}
		}

		// Cycle mode keys the seen flag by CycleStageNum and only ever uses the StageCycle panel.
		// It returns without calling PlayerPrefs.Save or FirstAlmightyInitialize.
		if (CycleMode)
		{
			// A stored flag of 0 means the panel has not been seen yet; DebugTutorialFlg forces it
			// to show again.
			if (SaveData.TutorialFirstLoad(CycleStageNum) == 0 || DebugTutorialFlg)
			{
				set = true;
			}
			if (set)
			{
				int id = (int)TutorialFirstName.StageCycle;
				// The enum value is used as the list index, so tutorialFirstList must be ordered
				// to match TutorialFirstName. An index past the end or an empty slot shows nothing
				// and leaves the flag unrecorded.
				if (id < tutorialFirstList.Count)
				{
					if (tutorialFirstList[id] != null)
					{
						tutorialDialog.gameObject.SetActive(true);
						tutorialFirstList[id].SetActive(true);
						SaveData.TutorialFirstRecord(CycleStageNum, 1);
						Debug.Log("<color=#e0ffff>【チュートリアルA】ID:" + id + "</color>");
					}
				}
			}
			return;
		}

		TutorialFirstName name = TutorialFirstName.Stage1;
		// Only the stage numbers listed in the switch have a panel. Any other stage leaves set
		// false, so nothing is shown or recorded.
		if (SaveData.TutorialFirstLoad(StageNumber) == 0 || DebugTutorialFlg)
		{
			switch (StageNumber)
			{
				//遊び方
				case 1:
					name = GameController.TutorialFirstName.Stage1;
					set = true;
					break;
				//アイテム遊び方
				case 2:
					name = GameController.TutorialFirstName.Stage2;
					set = true;
					break;
				//障害物遊び方
				case 3:
					name = GameController.TutorialFirstName.Stage3;
					set = true;
					break;
				//トドメル遊び方
				case 4:
					name = GameController.TutorialFirstName.Stage4;
					set = true;
					break;
				//ボール配布遊び方
				case 5:
					name = GameController.TutorialFirstName.Stage5;
					set = true;
					break;
				//返し遊び方
				case 7:
					name = GameController.TutorialFirstName.Stage7;
					set = true;
					break;
				//貫通解禁
				case 8:
					// Stages 8, 12 and 15 also grant one of the matching item and show its unlock
					// panel. Because this sits behind the unseen flag, the grant happens once,
					// unless DebugTutorialFlg is on.
					SaveData.ItemAlmightyHave++;
					name = GameController.TutorialFirstName.Stage8;
					set = true;
					releaseAlParent.SetActive(true);
					break;
				//電気遊び方
				case 10:
					name = GameController.TutorialFirstName.Stage10;
					set = true;
					break;
				//貫通遊び方
				case 12:
					SaveData.ItemPenetrationHave++;
					name = GameController.TutorialFirstName.Stage12;
					set = true;
					releasePeParent.SetActive(true);
					break;
				//C解禁
				case 15:
					SaveData.ItemColorChangeHave++;
					name = GameController.TutorialFirstName.Stage15;
					set = true;
					releaseCCParent.SetActive(true);
					break;
				//回転遊び方
				case 16:
					name = GameController.TutorialFirstName.Stage16;
					set = true;
					break;
				//壊すと回転体の消去はランダム
				case 18:
					name = GameController.TutorialFirstName.Stage18;
					set = true;
					break;
				//添加物遊び方
				case 21:
					name = GameController.TutorialFirstName.Stage21;
					set = true;
					break;
				//移動遊び方
				case 29:
					name = GameController.TutorialFirstName.Stage29;
					set = true;
					break;
				//メタル遊び方
				case 30:
					name = GameController.TutorialFirstName.Stage30;
					set = true;
					break;
				//固定遊び方
				case 42:
					name = GameController.TutorialFirstName.Stage42;
					set = true;
					break;
				//鎖遊び方
				case 43:
					name = GameController.TutorialFirstName.Stage43;
					set = true;
					break;
				//色変化楽曲のキュンちょこ
				case 48:
					name = GameController.TutorialFirstName.Stage48;
					set = true;
					break;
				//ターゲット楽曲の龍
				case 77:
					name = GameController.TutorialFirstName.Stage77;
					set = true;
					break;
				//ターゲット楽曲の永遠
				case 163:
					name = GameController.TutorialFirstName.Stage163;
					set = true;
					break;
				//成長パイナップル
				case 169:
					name = GameController.TutorialFirstName.Stage169;
					set = true;
					break;
				//ターゲット楽曲の炎
				case 271:
					name = GameController.TutorialFirstName.Stage271;
					set = true;
					break;
				//蜂の巣遊び方
				case 280:
					name = GameController.TutorialFirstName.Stage280;
					set = true;
					break;
			}
		}

		if (set)
		{
			// For stage 4, id is (int)TutorialFirstName.Stage4: the panel at that index is shown
			// and the flag for stage 4 is set to 1.
			int id = (int)name;

			if (id < tutorialFirstList.Count)
			{
				if (tutorialFirstList[id] != null)
				{
					tutorialDialog.gameObject.SetActive(true);
					tutorialFirstList[id].SetActive(true);
					SaveData.TutorialFirstRecord(StageNumber, 1);
					Debug.Log("<color=#e0ffff>【チュートリアルA】ID:" + id + "</color>");
				}
			}
		}
		// Persists the seen flag and any item granted above.
		PlayerPrefs.Save();
		FirstAlmightyInitialize();
	}

	/// <summary>
	/// Hides both the first and second panel lists, then shows the stage's second panel once. It
	/// uses the TutorialSecond flags in SaveData, which are kept apart from the first-pass flags.
	/// </summary>
	public void TutorialSetSecond()
	{
		bool set = false;
		for (int i = 0; i < tutorialFirstList.Count; i++)
		{
			if (tutorialFirstList[i] != null)
			{
				tutorialFirstList[i].gameObject.SetActive(false);
			}
		}
		for (int i = 0; i < tutorialSecondList.Count; i++)
		{
			if (tutorialSecondList[i] != null)
			{
				tutorialSecondList[i].gameObject.SetActive(false);
			}
		}

		if (CycleMode)
		{
			if (SaveData.TutorialSecondLoad(CycleStageNum) == 0 || DebugTutorialFlg)
			{
				// Cycle mode indexes the StageCycle slot directly and saves the flag right away.
				tutorialSecondList[(int)TutorialSecondName.StageCycle].SetActive(true);
				SaveData.TutorialSecondRecord(CycleStageNum, 1);
				PlayerPrefs.Save();
			}
			return;
		}

		TutorialSecondName name = TutorialSecondName.Stage5;
		// Only stages 5, 7, 11, 14, 16 and 20 have a second panel.
		if (SaveData.TutorialSecondLoad(StageNumber) == 0 || DebugTutorialFlg)
		{
			switch (StageNumber)
			{
				//ボール配布遊び方
				case 5:
					name = GameController.TutorialSecondName.Stage5;
					set = true;
					break;
				//返し遊び方
				case 7:
					name = GameController.TutorialSecondName.Stage7;
					set = true;
					break;
				//強化ブロック遊び方
				case 11:
					name = GameController.TutorialSecondName.Stage11;
					set = true;
					break;
				//Cのブロック遊び方
				case 14:
					name = GameController.TutorialSecondName.Stage14;
					set = true;
					break;
				//蜂遊び方
				case 16:
					name = GameController.TutorialSecondName.Stage16;
					set = true;
					break;
				//起動楽曲MAX	返し遊び方
				case 20:
					// Stage 20 also needs the flag stored under the key 10 to be unseen,
					// on top of the stage 20 flag.
					if (SaveData.TutorialSecondLoad(10) == 0 || DebugTutorialFlg)
					{
						name = GameController.TutorialSecondName.Stage20;
						set = true;
					}
					break;
			}
		}

		if (set)
		{
			int id = (int)name;
			// As in the first pass, the panel must exist at the enum index before the stage flag
			// is recorded.
			if (id < tutorialSecondList.Count)
			{
				if (tutorialSecondList[id] != null)
				{
					tutorialDialog.gameObject.SetActive(true);
					tutorialSecondList[id].SetActive(true);
					SaveData.TutorialSecondRecord(StageNumber, 1);
					Debug.Log("<color=#e0ffff>【チュートリアルB】ID:" + id + "</color>");
				}
			}

		}
	}

	/// <summary>
	/// Shows the stage 1 intro dialog and its collider only outside cycle mode and while
	/// SaveData.TutorialStageFirst is still 0. This method never changes that flag.
	/// </summary>
	public void Stage1FirstChack()
	{
		if (CycleMode)
		{
			return;
		}

		if (SaveData.TutorialStageFirst != 0)
		{
			return;
		}
		else
		{
			stage1FirstDialog.SetActive(true);
			stage1FirstCollider.gameObject.SetActive(true);
		}
	}

	//第一救済遊び方視認用持ち玉生成
	void FirstReliefGenerate()
	{
		// Pools 30 hidden copies of dropEffect under the same parent, with the same scale,
		// position and rotation, and adds them to eraseReliefObjectList.
		for (int i = 0, j = 30; i < j; i++)
		{
			GameObject add = Instantiate(dropEffect);
			add.transform.SetParent(dropEffect.transform.parent);
			add.transform.localScale = dropEffect.transform.localScale;
			add.transform.position = dropEffect.transform.position;
			add.transform.localEulerAngles = dropEffect.transform.localEulerAngles;
			// Switching the copy on and then off lets Unity run its activation callbacks once
			// while it stays hidden.
			add.gameObject.SetActive(true);
			add.gameObject.SetActive(false);
			eraseReliefObjectList.Add(add);
		}
	}

	void ButtonReliefColliderCheck()
	{
		// While any entry of particleDialogList is active, every button collider is disabled so
		// taps cannot reach the buttons. Once no entry is active, they are all enabled again. Null
		// entries are skipped in both lists.
		int active = 0;
		for (int i = 0, j = particleDialogList.Count; i < j; i++)
		{
			if (particleDialogList[i] == null)
			{
				continue;
			}
			if (particleDialogList[i].activeSelf)
			{
				active++;
			}
		}
		if (active > 0)
		{
			for (int i = 0, j = buttonColliderList.Count; i < j; i++)
			{
				if (buttonColliderList[i] == null)
				{
					continue;
				}
				buttonColliderList[i].enabled = false;
			}
			if (firstFlg)
			{

			}
		}
		else
		{
			for (int i = 0, j = buttonColliderList.Count; i < j; i++)
			{
				if (buttonColliderList[i] == null)
				{
					continue;
				}
				buttonColliderList[i].enabled = true;
			}
		}
	}

	//第一救済遊び方視認用パーティクル生成
	void FirstReliefObject()
	{
		// Walks the grid the same way MapGenerate builds it. Odd rows have one fewer cell, so
		// their last column is skipped.
		for (int i = 0, j = bubbleList.Count; i < j; i++)
		{
			for (int k = 0, l = mapSizeX; k < l; k++)
			{
				if (i % 2 == 1)
				{
					if (k >= mapSizeX - 1)
					{
						continue;
					}
				}
				if (!bubbleList[i][k].noneFlg)
				{
					var bubble = bubbleList[i][k];
					GameObject particle = null;
					// Plain colour types below Non map straight to eraseEffectList at type minus
					// one. The switch then overrides this for special types, and the
					// colour-dependent types pick from their own list by colorSubType minus one.
					if (bubble.bubbleType < Bubble.BubbleType.Non)
					{
						particle = eraseEffectList[(int)bubble.bubbleType - 1];
					}
					switch (bubble.bubbleType)
					{
						case Bubble.BubbleType.BreakRound:
							particle = eraseEffectList[(int)EraseEffectName.BreakRound];
							break;
						case Bubble.BubbleType.BreakSideAll:
							particle = eraseEffectList[(int)EraseEffectName.BreakSideAll];
							break;
						case Bubble.BubbleType.HitBreak:
							particle = eraseEffectList[(int)EraseEffectName.HitBreak];
							break;
						case Bubble.BubbleType.EnduranceAll:
							particle = eraseEffectList[(int)EraseEffectName.EnduranceAll];
							break;
						case Bubble.BubbleType.EnduranceColor:
							particle = eraseEffectEnduranceColorList[(int)bubble.colorSubType - 1];
							break;
						case Bubble.BubbleType.Infection:
							particle = eraseEffectList[(int)EraseEffectName.Infection];
							break;
						case Bubble.BubbleType.ClearColor:
							particle = eraseEffectClearColorList[(int)bubble.colorSubType - 1];
							break;
						case Bubble.BubbleType.ChangeColorRound:
							particle = eraseEffectList[(int)EraseEffectName.ChangeColorRound];
							break;
						case Bubble.BubbleType.Unrivaled:
							particle = eraseEffectList[(int)EraseEffectName.Unrivaled];
							break;
						case Bubble.BubbleType.Invisible:
							particle = invisibleEffect;
							break;
						case Bubble.BubbleType.Adhesion:
							particle = eraseEffectList[(int)EraseEffectName.Adhention];
							break;
						case Bubble.BubbleType.Needle:
							particle = eraseEffectList[(int)EraseEffectName.Needle];
							break;
						default:
							break;
					}
					// Any type that got no effect above falls back to a fixed entry of
					// eraseEffectList.
					if (particle == null)
					{
						particle = eraseEffectList[13];
					}
					// The copy keeps the template's parent and transform and is left hidden. The
					// bubble stores it together with the type number it was chosen for.
					GameObject relief = Instantiate(particle);
					relief.transform.SetParent(particle.transform.parent);
					relief.transform.localScale = particle.transform.localScale;
					relief.transform.position = particle.transform.position;
					relief.transform.localEulerAngles = particle.transform.localEulerAngles;
					relief.gameObject.SetActive(true);
					relief.gameObject.SetActive(false);
					bubble.releifEffectTemp = relief;
					bubble.releifEffectType = (int)bubble.bubbleType;
				}
			}
		}
	}

	void ScoreCount()
	{
		// The displayed score closes a tenth of the gap to score on each call, by at least 1 and
		// never past score. With score 1000 and scoreAdd 0 it shows 100, then 190, then 271,
		// slowing as it nears 1000.
		float score = (this.score - scoreAdd) / 10;
		if (score < 1)
		{
			score = 1;
		}
		scoreAdd += (int)score;


		if (scoreAdd > this.score)
		{
			scoreAdd = this.score;
		}
		// The format "#,0" adds group separators, so 12345 shows as 12,345 under an English
		// culture.
		scoreText.text = scoreAdd.ToString("#,0");
	}

	/// <summary>
	/// All four blocks write the same text. When more than one goal maximum is above zero, the last
	/// one checked wins, in the order drop, colour, rotate, growth. With all four at 0 the text is
	/// left unchanged.
	/// </summary>
	void TargetCount()
	{
		//ドロップ系
		if (clearDropMax > 0)
		{
			clearNumText.text = clearDropNow.ToString() + "/" + clearDropMax.ToString();
		}

		//色数系
		if (clearColorMax > 0)
		{
			clearNumText.text = clearColorNow.ToString() + "/" + clearColorMax.ToString();
		}

		//スピン系
		if (clearRotateMax > 0)
		{
			clearNumText.text = clearRotateNow.ToString() + "/" + clearRotateMax.ToString();
		}

		//成長系
		if (clearGrowthMax > 0)
		{
			clearNumText.text = clearGrowthNow.ToString() + "/" + clearGrowthMax.ToString();
		}
	}

	void ClearScoreCount()
	{
		// Counts only while the clear dialog is open and after clearScoreTimer has run out. It
		// then closes a fifth of the gap per call, so with score 500 it shows 100, 180, 244 and so
		// on.
		if (!clearDialog.activeSelf)
		{
			return;
		}
		clearScoreTimer -= Time.deltaTime;
		if (clearScoreTimer > 0)
		{
			return;
		}
		float score = (this.score - clearScoreNow) / 5;
		if (score < 1)
		{
			score = 1;
		}
		clearScoreNow += (int)score;


		if (clearScoreNow > this.score)
		{
			clearScoreNow = this.score;
		}
		clearScoreText.text = clearScoreNow.ToString("#,0");
		// resultSeCalled makes the score sound play only on the first counting call.
		if (!resultSeCalled)
		{
			SoundManager.PlaySe(SoundName.Se.SE_ResultScore);
		}
		resultSeCalled = true;
	}

	IEnumerator StarGetSoundRoutine()
	{
		// Plays the first star sound 0.5 seconds in, then the second and third 0.1 seconds apart.
		// The second and third each need score to reach their threshold; the first is played with
		// no check.
		float time1 = 0.5f;
		float time2 = 0.1f;
		yield return new WaitForSeconds(time1);
		SoundManager.PlaySe(SoundName.Se.SE_ResultStar1);
		yield return new WaitForSeconds(time2);
		if (this.score >= StageData.Star2)
		{
			SoundManager.PlaySe(SoundName.Se.SE_ResultStar2);
		}
		yield return new WaitForSeconds(time2);
		if (this.score >= StageData.Star3)
		{
			SoundManager.PlaySe(SoundName.Se.SE_ResultStar3);
		}
	}

	void StarGaugeSetFirst()
	{
		// Resets the gauge and all three fill images to empty and shows only the first star
		// marker.
		starGauge = 0;
		starGaugeNow = 0;

		starGaugeImage.fillAmount = starGaugeNow;
		starGauge2Image.fillAmount = starGaugeNow;
		starGauge3Image.fillAmount = starGaugeNow;

		starGaugeStar1Get.gameObject.SetActive(true);
		starGaugeStar2Get.gameObject.SetActive(false);
		starGaugeStar3Get.gameObject.SetActive(false);

		//スター2個目の位置を更新
		var pos = starGaugeStar2.transform.localPosition;
		// Places the second star marker along the gauge in proportion to its threshold. With
		// StarGaugeMax 300, Star2 6000 and Star3 10000, x is 180.
		float x = StarGaugeMax * StageData.Star2 / StageData.Star3;
		starGaugeStar2.transform.localPosition = new Vector3(x, pos.y, pos.z);
	}

	void StarGaugeCheck()
	{
		// starGauge is the target fill, score divided by Star3. starGaugeNow moves toward it by
		// 0.01 per call, so filling from empty takes 100 calls, and it is capped at the target.
		starGauge = (float)score / (float)(StageData.Star3);
		starGaugeNow += 0.01f;

		if (starGaugeNow > starGauge)
		{
			starGaugeNow = starGauge;
		}
		starGaugeImage.fillAmount = starGaugeNow;
		starGauge2Image.fillAmount = starGaugeNow;
		starGauge3Image.fillAmount = starGaugeNow;

		// The star award animations trigger on the target fill, ahead of the visible bar. star2Got
		// and star3Got make each one fire once, and each uses a new copy of starGetAnim aimed at
		// that star's marker.
		if (!star2Got)
		{
			if (starGauge >= (float)StageData.Star2 / (float)StageData.Star3)
			{
				star2Got = true;
				starGetAnim.gameObject.SetActive(false);

				StarGetAnimation starAnim = Instantiate(starGetAnim);
				starAnim.transform.SetParent(starGetAnim.gameObject.transform.parent);
				starAnim.transform.localPosition = starGetAnim.gameObject.transform.localPosition;
				starAnim.transform.localScale = starGetAnim.gameObject.transform.localScale;
				starAnim.Initialize(starGaugeStar2Get.gameObject);
				starAnim.gameObject.SetActive(false);
				starAnim.gameObject.SetActive(true);
			}
		}
		if (!star3Got)
		{
			if (starGauge >= 1)
			{
				star3Got = true;
				starGetAnim.gameObject.SetActive(false);

				StarGetAnimation starAnim = Instantiate(starGetAnim);
				starAnim.transform.SetParent(starGetAnim.gameObject.transform.parent);
				starAnim.transform.localPosition = starGetAnim.gameObject.transform.localPosition;
				starAnim.transform.localScale = starGetAnim.gameObject.transform.localScale;
				starAnim.Initialize(starGaugeStar3Get.gameObject);
				starAnim.gameObject.SetActive(false);
				starAnim.gameObject.SetActive(true);

			}
		}
		// The marker and fade-in wait for the visible bar, starGaugeNow, to reach the threshold.
		// Each one fades in the higher gauge image and then hides the image below it. Reaching a
		// full bar also shows starGaugeMaxEffect.
		if (!starGetAlphaEffect2 && starGaugeNow >= (float)StageData.Star2 / (float)StageData.Star3)
		{
			starGetAlphaEffect2 = true;
			starGaugeStar2Get.gameObject.SetActive(true);

			StartCoroutine(
				StarGetAlphaEffect(
					starGauge2Image,
					() =>
					{
						starGaugeImage.gameObject.SetActive(false);
					}
				)
			);
		}
		if (!starGetAlphaEffect3 && starGaugeNow >= 1)
		{
			starGetAlphaEffect3 = true;
			starGaugeStar3Get.gameObject.SetActive(true);

			StartCoroutine(
				StarGetAlphaEffect(
					starGauge3Image,
					() =>
					{
						starGauge2Image.gameObject.SetActive(false);
					}
				)
			);
			starGaugeMaxEffect.gameObject.SetActive(true);
		}
	}


	IEnumerator StarGetAlphaEffect(Image gaugeImage, Action action)
	{
		// Raises alpha by 0.05 per frame until it reaches 1, so starting from 0 it takes 20
		// frames. It then runs the callback if one was given.
		while (gaugeImage.color.a < 1)
		{
			var set = gaugeImage.color;
			gaugeImage.color = new Color(set.r, set.g, set.b, set.a + 0.05f);
			yield return null;
		}
		if (action != null)
		{
			action();
		}
		yield break;
	}

	/// <summary>
	/// Refreshes item counts, prices and unlock stage labels from SaveData and the price fields.
	/// Each item's price badge is hidden while at least one is held and shown when the count is
	/// zero.
	/// </summary>
	void ItemButtonReflesh()
	{
		itemPenetrationNumText.text = SaveData.ItemPenetrationHave.ToString();
		itemColorChangeNumText.text = SaveData.ItemColorChangeHave.ToString();
		itemAlmightyNumText.text = SaveData.ItemAlmightyHave.ToString();

		itemPenetrationPriceText.text = "x" + ItemPenetrationPrice.ToString();
		itemColorChangePriceText.text = "x" + ItemColorChangePrice.ToString();
		itemAlmightyPriceText.text = "x" + ItemAlmightyPrice.ToString();

		itemPenetrationPriceBuyDialogText.text = "x" + ItemPenetrationPrice.ToString();
		itemColorChangePriceBuyDialogText.text = "x" + ItemColorChangePrice.ToString();
		itemAlmightyPriceBuyDialogText.text = "x" + ItemAlmightyPrice.ToString();

		itemPenetrationLockStageText.text = "Stage" + penetarationReleaseLevel.ToString() + string.Empty;
		itemColorChangeLockStageText.text = "Stage" + colorChangeReleaseLevel.ToString() + string.Empty;
		itemAlmightyLockStageText.text = "Stage" + almightyReleaseLevel.ToString() + string.Empty;

		plusBallPriceText.text = "x" + PlusBallPrice.ToString();

		if (SaveData.ItemPenetrationHave > 0)
		{
			itemPenetrationPriceText.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			itemPenetrationPriceText.transform.parent.gameObject.SetActive(true);
		}

		if (SaveData.ItemColorChangeHave > 0)
		{
			itemColorChangePriceText.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			itemColorChangePriceText.transform.parent.gameObject.SetActive(true);
		}

		if (SaveData.ItemAlmightyHave > 0)
		{
			itemAlmightyPriceText.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			itemAlmightyPriceText.transform.parent.gameObject.SetActive(true);
		}
	}

	void MapGenerate()
	{
		// Each stage string is split into rows on SplitChar.Stage. Cycle mode replaces these rows
		// with CycleResource.
		string[] stages = StageData.MapResource[StageNumber].Split(SplitChar.Stage);
		if (CycleMode)
		{
			stages = StageData.CycleResource.Split(SplitChar.Stage);
		}

		mapData = new List<string>();
		for (int i = 0, j = stages.Length; i < j; i++)
		{
			if (stages[i] == null)
			{
				continue;
			}
			mapData.Add(stages[i]);
		}

		mapSizeY = mapData.Count;
		// With StageType 0 the board is 11 columns wide; any other stage type uses 21
		// columns.
		mapSizeX = StageType == 0 ? 11 : 21;
		int nullRow = 0;

		for (int i = 0, j = mapData.Count; i < j; i++)
		{
			List<Bubble> data = new List<Bubble>();
			int notNone = 0;
			string[] line = mapData[i].Split(SplitChar.Mass);
			for (int a = 0, b = line.Length; a < b; a++)
			{
				// Odd rows are offset by 0.255 so they interleave with even rows, and they hold
				// one fewer cell, so their last column is skipped. Even rows get no offset.
				float addX = 0.255f;
				if (i % 2 == 1)
				{
					if (a >= mapSizeX - 1)
					{
						continue;
					}
				}
				else
				{
					addX = 0;
				}
				Bubble parentAdd = Instantiate(bubble);
				parentAdd.transform.SetParent(bubble.transform.parent);
				parentAdd.transform.localScale = bubble.transform.localScale;
				// StageType 1 boards are shifted by -2.55 in x and +2.25 in y relative to the
				// template.
				if (StageType != 1)
				{
					parentAdd.transform.localPosition = new Vector3(bubble.transform.localPosition.x + a * RangeX + addX, bubble.transform.localPosition.y - i * RangeY, bubble.transform.localPosition.z);
				}
				else
				{
					parentAdd.transform.localPosition = new Vector3(bubble.transform.localPosition.x + a * RangeX + addX - 2.55f, bubble.transform.localPosition.y - i * RangeY + 2.25f, bubble.transform.localPosition.z);
				}
				// BubbleTypeSet returns the type number. A 0 marks an empty cell, which is kept in
				// the grid but hidden with noneFlg set, so row and column indexes stay aligned.
				int check = BubbleTypeSet(parentAdd, line[a], a, i);
				GimmickTypeSet(parentAdd, line[a]);
				if (parentAdd.bubbleType == Bubble.BubbleType.ClearDrop && parentAdd.clearDropType == 2)
				{

				}
				if (parentAdd.bubbleType == Bubble.BubbleType.ClearDrop && parentAdd.clearDropType == 3)
				{

				}
				if (check != 0)
				{
					parentAdd.gameObject.SetActive(true);
					notNone++;
					NormalEffectSet(parentAdd);
				}
				else
				{
					parentAdd.gameObject.SetActive(false);
					parentAdd.noneFlg = true;
				}
				// Type 7, a rotator, records its cell as the pivot used on StageType 1 boards. If
				// several appear, the last one parsed is kept.
				if (check == 7)
				{
					rotateBubbleY = i;
					rotateBubbleX = a;
					rotateParentBubble = parentAdd;
				}
				data.Add(parentAdd);

				//左右側面処理
				if (StageType == 0)
				{
					// On the 11-wide board, odd rows hold cells 0 to 9, so 0 and 9 are the edge
					// cells. Each edge cell without a Rigidbody gets a kinematic, gravity-free one
					// and a sideDummy placed one RangeX further out.
					if (i % 2 == 1)
					{
						if (a == 0 || a == 9)
						{
							Rigidbody rb = parentAdd.GetComponent<Rigidbody>();
							if (rb == null)
							{
								parentAdd.rigidBody = parentAdd.gameObject.AddComponent<Rigidbody>();
								rb = parentAdd.GetComponent<Rigidbody>();
								rb.useGravity = false;
								rb.isKinematic = true;
								GameObject dummy = Instantiate(sideDummy);
								dummy.transform.SetParent(parentAdd.transform);
								dummy.transform.localScale = sideDummy.transform.localScale;
								dummy.transform.position = parentAdd.transform.position;
								Vector3 vec = dummy.transform.localPosition;
								if (a == 0)
								{
									dummy.transform.localPosition = new Vector3(vec.x - RangeX, vec.y, vec.z);
								}
								else
								{
									dummy.transform.localPosition = new Vector3(vec.x + RangeX, vec.y, vec.z);
								}
								dummy.gameObject.SetActive(true);
							}
						}
					}
				}
			}
			bubbleList.Add(data);
			// Rows with no visible bubble count toward nullRow, and positionCount ends as one past
			// the last row holding a bubble. With 8 rows whose last 2 are empty, positionCount is
			// 6 and moveActivePosition is 6.
			if (notNone == 0)
			{
				nullRow++;
			}
			else
			{
				positionCount = i + 1;
			}
		}
		moveActivePosition = mapSizeY - nullRow;

		// Goal setup runs as a separate pass, once every row is in bubbleList.
		for (int i = 0, j = bubbleList.Count; i < j; i++)
		{
			for (int a = 0, b = mapSizeX; a < b; a++)
			{
				if (i % 2 == 1)
				{
					if (a >= mapSizeX - 1)
					{
						continue;
					}
				}
				//解除型遊びDROP
				ClearDropSubSet2(a, i);
				//解除型遊びLine
				ClearDropSubSet3(a, i);
				//解除型遊び解除型ゲージ
				ClearGrowthSubSet(a, i);
			}
		}
		// On StageType 1, every non-rotator cell, empty ones included, is parented to the pivot so
		// the whole map turns with it. Each rotator instead gets a copy of rotateNormalEffect at
		// its position, and rotateNormalEffect then points at that copy.
		if (StageType == 1)
		{
			for (int i = 0, j = bubbleList.Count; i < j; i++)
			{
				for (int a = 0, b = mapSizeX; a < b; a++)
				{
					if (i % 2 == 1)
					{
						if (a >= mapSizeX - 1)
						{
							continue;
						}
					}
					if (bubbleList[i][a].bubbleType != Bubble.BubbleType.Rotate)
					{
						bubbleList[i][a].transform.SetParent(bubbleList[rotateBubbleY][rotateBubbleX].transform);
					}
					else
					{
						GameObject normalEffect = Instantiate(rotateNormalEffect);
						normalEffect.transform.SetParent(rotateNormalEffect.transform.parent);
						normalEffect.transform.localScale = rotateNormalEffect.transform.localScale;
						normalEffect.transform.position = bubbleList[i][a].transform.position;
						normalEffect.gameObject.SetActive(true);
						rotateNormalEffect = normalEffect;
					}
				}
			}
			// If the pivot has no Rigidbody, it gets one with gravity off, angular drag 2,
			// position frozen and rotation allowed only about Z. rotateVecKeep keeps its starting
			// position.
			Rigidbody rb = bubbleList[rotateBubbleY][rotateBubbleX].GetComponent<Rigidbody>();
			if (rb == null)
			{
				bubbleList[rotateBubbleY][rotateBubbleX].rigidBody = bubbleList[rotateBubbleY][rotateBubbleX].gameObject.AddComponent<Rigidbody>();
				rb = bubbleList[rotateBubbleY][rotateBubbleX].GetComponent<Rigidbody>();
				rb.useGravity = false;
				rb.angularDrag = 2;
				rb.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
			}
			rotateVecKeep = bubbleList[rotateBubbleY][rotateBubbleX].transform.position;
			rotateThunder.SetActive(true);
		}//塊ごとマップの回転。共通部分。
		// Relief effects are built last, after every cell is placed and parented.
		FirstReliefObject();
	}

	/// <summary>
	/// Maps the first character of a cell code to a type number, which is also the index into
	/// bubbleSpriteList passed to Initilize. Codes past 6 do not equal their type: "7" gives 8 and
	/// "a" gives 7. Unknown characters keep the default 1, and t must hold at least one character.
	/// </summary>
	int BubbleTypeSet(Bubble b, string t, int x, int y)
	{
		int type = 1;
		switch (t[0].ToString())
		{
			//ランダム
			case "&":
				// Random.Range with int arguments excludes the top value, so this gives 1 to 5. In
				// cycle mode the range grows with score: 1 to 3 under 7000, 1 to 4 under 15000,
				// and 1 to 5 otherwise.
				type = UnityEngine.Random.Range(1, 6);
				if (CycleMode)
				{
					if (score < 7000)
					{
						type = UnityEngine.Random.Range(1, 4);
					}
					else if (score < 15000)
					{
						type = UnityEngine.Random.Range(1, 5);
					}
					else
					{
						type = UnityEngine.Random.Range(1, 6);
					}
				}
				break;
			case "@":
				type = 1;
				break;
			case "0":
				type = 0;
				break;
			case "1":
				type = 1;
				break;
			case "2":
				type = 2;
				break;
			case "3":
				type = 3;
				break;
			case "4":
				type = 4;
				break;
			case "5":
				type = 5;
				break;
			case "6":
				type = 6;
				break;
			//タップ数変化リング
			case "7":
				type = 8;
				break;
			//ランダム色消し
			case "8":
				type = 9;
				break;
			//強化ブロック
			case "9":
				type = 10;
				break;
			//C変化リング
			case "f":
				type = 11;
				break;
			//エクストラボール
			case "z":
				type = 12;
				break;
			//蜂
			case "d":
				type = 13;
				break;
			//返し
			case "e":
				type = 14;
				break;
			//針
			case "g":
				type = 15;
				break;
			//紫針
			case "h":
				type = 15;
				break;
			//上の針
			case "n":
				// This code also reads a second character, so it needs at least two.
				if (t[1].ToString() == "1")
				{
					type = 16;
				}
				else
				{
					type = 17;
				}
				break;
			//蜘蛛の糸
			case "i":
				type = 18;
				break;
			//添加物
			case "l":
				type = 21;
				break;
			//回転体
			case "a":
				//周回数（クリア条件）の回転体に関しては表示テキストが違う
				clearImage.sprite = clearRotateSprite;
				clearRotateMax++;
				type = 7;
				break;
			//指定Drop型
			case "b":
				// Goal cells b, c and j, like a, each add one to their goal maximum and set the
				// goal icon. On a map with mixed goals, the icon of the last goal cell parsed
				// stays.
				clearImage.sprite = clearDropSprite;
				clearDropMax++;
				type = 22;
				break;
			//指定Color型
			case "c":
				clearImage.sprite = clearColorSprite;
				clearColorMax++;
				type = 23;
				break;
			//解除型ゲージ
			case "j":
				clearImage.sprite = clearGrowthSprite;
				clearGrowthMax++;
				type = 20;
				break;
			//感電
			case "k":
				type = 19;
				break;
			//感電
			case "m":
				type = 24;
				break;
		}
		b.Initilize(bubbleSpriteList[type], type, x, y);
		return type;
	}
}
