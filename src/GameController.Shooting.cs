/*
 * Handles the player's shot in a bubble shooter: aiming from pointer input, launching the loaded
 * bubble, per-frame wall bounces and bubble visibility, swapping queued colors, the penetration
 * and almighty items, and the continue and extra-ball purchases. A press starts in
 * InjectionButton, TapCheck then aims the launcher while the pointer is held and calls Shoot on
 * release. Shoot and ShootChangeButton share shootFlg, shootChangeFlg and shootChangeTimer, which
 * each refuses to act while the other is busy. Every grid walk skips the last column on odd rows,
 * because those offset rows hold one fewer slot than mapSizeX.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public partial class GameController : MonoBehaviour
{
	/// <summary>
	/// Predicts what the flying bubble is about to touch. It sphere-casts from the shot bubble
	/// toward the dummy that RayCastDummy placed ahead of it, picks the non-empty grid bubble
	/// nearest the hit point, and puts only that bubble on layer 5 and every other slot on layer 8.
	/// </summary>
	private void RayCastCheck(){

		RaycastHit hit;
		Vector3 direction = dummyShootBubble.transform.position - shootBubbleTemp.transform.position;
		float directionDistans = direction.magnitude;
		Vector3 normalizeDirection = direction / directionDistans;

		bool rayFlg = false;
		// The cast has radius 0.06 and reaches 0.5 units; on a miss the method returns before any
		// layer changes.
		if( Physics.SphereCast( shootBubbleTemp.transform.position, 0.06f, normalizeDirection, out hit, 0.5f)){
			int rotateI = 0;
			int rotateN = 0;
			// Starts at 100, so a bubble is chosen only if it is nearer than that; if none is,
			// slot [0][0] is kept.
			float distance = 100;
			for( int i = 0, l = bubbleList.Count; i < l; i++ ){
				for( int n = 0, w = mapSizeX; n < w; n++ ){
					if( i % 2 == 1 ){
						if( n >= mapSizeX - 1 )	continue;
					}
					if( bubbleList[i][n].noneFlg )	continue;
					if( Vector3.Distance(hit.point, bubbleList[i][n].transform.position) < distance ){
						rotateI = i;
						rotateN = n;
						distance = Vector3.Distance(hit.point, bubbleList[i][n].transform.position);
					}
				}
			}
			rotateHitParentBubble = bubbleList[rotateI][rotateN];

			rayFlg = true;

			Debug.DrawLine( shootBubbleTemp.transform.position, shootBubbleTemp.transform.position + normalizeDirection * 0.5f, Color.red );
		}
		if( !rayFlg )	return;


		// Runs over every slot, empty ones included, so empty slots are always moved to layer 8.
		for( int i = 0, l = bubbleList.Count; i < l; i++ ){
			for( int n = 0, w = mapSizeX; n < w; n++ ){
				if( i % 2 == 1 ){
					if( n >= mapSizeX - 1 )	continue;
				}
				if( bubbleList[i][n] == rotateHitParentBubble && !bubbleList[i][n].noneFlg ){
					if( bubbleList[i][n].gameObject.layer != 5 ){
						bubbleList[i][n].gameObject.layer = 5;
					}
				}
				else{
					if( bubbleList[i][n].gameObject.layer != 8 ){
						bubbleList[i][n].gameObject.layer = 8;
					}
				}
			}
		}
	}
	/// <summary>
	/// Places the dummy where the shot would be after a tenth of a second at its current velocity;
	/// RayCastCheck casts toward that point.
	/// </summary>
	private void RayCastDummy(){
		if( shootBubbleTemp != null ){
			dummyShootBubble.transform.position = shootBubbleTemp.transform.transform.position + shootBubbleTemp.GetComponent<Rigidbody>().velocity / 10;
		}
	}

	/// <summary>
	/// Starts an aim. It is ignored while the color-change selector is open, when no moves are
	/// left, or while a swap or a shot is in progress. The pointer is turned into a world point 7
	/// units in front of the camera and saved as downPos, which TapCheck uses to pick the aiming
	/// mode.
	/// </summary>
	public void InjectionButton(){
		if( itemColorChangeSelectBack.activeSelf )	return;
		if( moves == 0 )	return;
		if( shootChangeTimer > 0 )	return;
		if( shootChangeFlg )	return;
		if( shootFlg )	return;
		// Only logs here; execution continues into the aim below.
		if( nowCat1Motion == Cat1Motion.Throw ){
			Debug.Log("アニメーション中につきタップ不可");
		}
		Vector3 inputVec = Input.mousePosition;
        inputVec.z = 7.0f;

		Vector3 movePos = cam.ScreenToWorldPoint(inputVec);

        mousePos = new Vector3(movePos.x, movePos.y, movePos.z);
		tapFlg = true;

		downPos = movePos;

		tutorialTradeObject.SetActive( false );
		Cat1MotionSet(Cat1Motion.Aim, null);
	}
	/// <summary>
	/// Called while a press may be active. It updates mousePos each call, rotates the launcher
	/// toward or away from the pointer, and fires Shoot on release when an aim was started.
	/// </summary>
	private void TapCheck(){
		Vector3 inputVec = Input.mousePosition;
        inputVec.z = 7.0f;

		Vector3 movePos = cam.ScreenToWorldPoint(inputVec);

        mousePos = new Vector3(movePos.x, movePos.y, movePos.z);
		if( tapFlg && !shootFlg && !DebugAutoClearMode ){
			// When the press began more than 0.1 above the launcher, aiming points straight at the
			// pointer, and only while the pointer stays above the launcher by more than the
			// ShootChangeTime margin.
			if( downPos.y > shootBubble.transform.position.y + 0.1f ){
				if( mousePos.y - ShootChangeTime > shootBubble.transform.position.y ){
					shootBubble.transform.parent.transform.LookAt2D(mousePos, Vector2.up);
					shootCheck = true;
				}
				else{
					shootCheck = false;
				}
			}
			else if( mousePos.y + ShootChangeTime < shootBubble.transform.position.y ){
				shootBubble.transform.parent.transform.LookAt2D(mousePos, Vector2.up);
				Vector3 lastA = shootBubble.transform.parent.transform.eulerAngles;
				shootBubble.transform.parent.transform.eulerAngles = new Vector3( lastA.x,lastA.y,lastA.z+180 );

				shootCheck = true;
			}
			else{
				shootCheck = false;
			}
		}
		if( Input.GetMouseButtonUp(0) ){
			if( !tapFlg )	return;
			Shoot();
		}
	}

	/// <summary>
	/// Fires only if an aim is valid, no shot is in flight and no swap is running; otherwise the
	/// cat returns to its normal pose. In both cases the tap ends and every shoot-line sprite is
	/// hidden with its timer set to 0.03.
	/// </summary>
	private void Shoot(){
		if( !shootFlg && shootCheck && shootChangeTimer < 0 && !shootChangeFlg ){
			if( SaveData.BeginnerQuestItemUse == 0 ){
				if( shootBubbleTemp.penetrateFlg || shootBubbleTemp.almightyFlg ){
					SaveData.BeginnerQuestItemUse = 1;
				}
			}
			// A penetrating bubble is fired as an ordinary solid bubble of its saved type but
			// keeps the penetration sprite, and greenSkill is handed to the particle effect
			// instead.
			if( shootBubbleTemp.penetrateFlg == true ){
				shootBubbleTemp.penetrateFlg = false;
				shootBubbleTemp.sphereCollider.isTrigger = false;
				shootBubbleTemp.Initilize( itemPenetrationSprite, itemOriginalShootType );
				itemPenetrationBtAnim.enabled = false;
				itemPenetrationBtAnim.transform.localScale = new Vector3( 1, 1, 1 );
				greenSkill = true;
			}

			shootBubbleTemp.ParticleSet(greenSkill);

			// The debug slow mode uses a quarter of the normal 720 force.
			if( !debugSlowFlg ){
				shootBubbleTemp.rigidBody.AddRelativeForce(new Vector3(0, 720, 0));
			}
			else{
				shootBubbleTemp.rigidBody.AddRelativeForce(new Vector3(0, 180, 0));
			}
			// Moves the bubble up to its grandparent so the launcher's later rotation no longer
			// carries it.
			shootBubbleTemp.transform.SetParent( shootBubbleTemp.transform.parent.parent );
			shootFlg = true;
			shootBubbleTemp.shootFlg = true;
			if( !shootBubbleTemp.penetrateFlg ){
				shootBubbleTemp.sphereCollider.isTrigger = false;
			}
			moves--;
			sendShootCount++;

			// CreateShoot(false) loads the next bubble after the move count has dropped.
			RayCastSet();
			CreateShoot(false);
			itemIncentiveFlg = false;
			otherColorChange1.SetActive(false);
			otherColorChange2.SetActive(false);
			thisColorChange.SetActive(false);
			SoundManager.PlaySe(SoundName.Se.SE_BubbleShoot);
			GuideReset();

			guidedFlg = true;

			Cat1MotionSet( Cat1Motion.Throw, () =>{Cat1MotionSet(Cat1Motion.Normal, null);} );

			if( CycleMode ){
				cycleAddStart = true;
				cycleAddFlag = true;
			}

			// On the first shot of the tutorial stage the guard is shown and SrageFirstFlow later
			// hides it and opens the next dialog.
			if( SaveData.TutorialStageFirst == 0 ){
				SaveData.TutorialStageFirst = 1;
				stage1FirstHole.SetActive(false);
				stage1FirstCollider.gameObject.SetActive(false);
				guardObject.SetActive(true);
				StartCoroutine( SrageFirstFlow() );
			}
			if( UIButtonCover.activeSelf ){
				UIButtonCover.SetActive(false);
			}
		}
		else{
			Cat1MotionSet(Cat1Motion.Normal, null);
		}
		tapFlg = false;
		for( int i = 0, l = shootLineSpriteRendererList.Count; i < l; i++ ){
			ShootLine sl = shootLineSpriteRendererList[i].GetComponent<ShootLine>();
			sl.spriteRenderer.enabled = false;
			sl.timer = 0.03f;
		}

	}
	/// <summary>
	/// Cancels the tap when the release point is outside the tutorial collider's box, taken as size
	/// around its object's position. For example, position (0,0) and size (2,1) keep the tap only
	/// for x strictly between -1 and 1 and y strictly between -0.5 and 0.5; points on the edge
	/// cancel it.
	/// </summary>
	public void TapReset(){
		Vector3 inputVec = Input.mousePosition;
        inputVec.z = 7.0f;

		Vector3 movePos = cam.ScreenToWorldPoint(inputVec);

        Vector3 mousePos2 = new Vector3(movePos.x, movePos.y, movePos.z);

		Vector3 size = stage1FirstCollider.size;
		Vector3 harf = size / 2f;
		Vector3 pos = stage1FirstCollider.gameObject.transform.position;
		if( mousePos2.x <= pos.x - harf.x || mousePos2.x >= pos.x + harf.x || mousePos2.y <= pos.y - harf.y || mousePos2.y >= pos.y + harf.y ){
			tapFlg = false;
		}
	}
	/// <summary>
	/// Waits stage1FirstWaitTime, then swaps the guard shown in Shoot for the second tutorial
	/// dialog.
	/// </summary>
	private IEnumerator SrageFirstFlow(){
		yield return new WaitForSeconds(stage1FirstWaitTime);
		guardObject.SetActive(false);
		stage1First2Dialog.SetActive(true);
		yield return null;
	}
	/// <summary>
	/// Per-frame work: bounces the flying bubble off the walls, limits how many bounces it gets,
	/// decides which grid bubbles are drawn, and shows the aiming laser with its looping sound.
	/// </summary>
	private void FrameCheck(){
		if( shootBubbleTemp != null ){
			if( !reflectFlg ){
				// Side walls sit at x = ±2.75. The bubble is clamped onto the wall and its x
				// velocity flipped, so one at x = 2.8 moving (+3, 5) ends at x = 2.75 moving (-3,
				// 5).
				if( shootBubbleTemp.transform.position.x >  2.75f || shootBubbleTemp.transform.position.x < -2.75f ){
					if( shootBubbleTemp.transform.position.x >  2.75f ){
						shootBubbleTemp.transform.position = new Vector3(2.75f, shootBubbleTemp.transform.position.y, shootBubbleTemp.transform.position.z);
					}
					if( shootBubbleTemp.transform.position.x < -2.75f ){
						shootBubbleTemp.transform.position = new Vector3(-2.75f, shootBubbleTemp.transform.position.y, shootBubbleTemp.transform.position.z);
					}
					shootBubbleTemp.GetComponent<Rigidbody>().velocity = new Vector3(shootBubbleTemp.GetComponent<Rigidbody>().velocity.x * -1, shootBubbleTemp.GetComponent<Rigidbody>().velocity.y, shootBubbleTemp.GetComponent<Rigidbody>().velocity.z);
					reflectFlg = true;
					// reflectFlg blocks further bounces for about five calls, since the timer
					// drops by a fixed 0.016 per call rather than by frame time, so a bubble still
					// touching the wall is not flipped back.
					reflectTimer = 0.08f;
					reflectCount++;
				}

				// Stage type 1 also has top and bottom walls at y = ±4.4, handled the same way.
				if( StageType == 1 ){
					if( shootBubbleTemp.transform.position.y >  4.4f || shootBubbleTemp.transform.position.y < -4.4f ){
						if( shootBubbleTemp.transform.position.y >  4.4f ){
							shootBubbleTemp.transform.position = new Vector3(shootBubbleTemp.transform.position.x, 4.4f, shootBubbleTemp.transform.position.z);
						}
						if( shootBubbleTemp.transform.position.y < -4.4f ){
							shootBubbleTemp.transform.position = new Vector3(shootBubbleTemp.transform.position.x, -4.4f, shootBubbleTemp.transform.position.z);
						}
						shootBubbleTemp.GetComponent<Rigidbody>().velocity = new Vector3(shootBubbleTemp.GetComponent<Rigidbody>().velocity.x, shootBubbleTemp.GetComponent<Rigidbody>().velocity.y * -1, shootBubbleTemp.GetComponent<Rigidbody>().velocity.z);
						reflectFlg = true;
						reflectTimer = 0.08f;
						reflectCount++;
					}
				}
			}
			reflectTimer -= 0.016f;
			if( reflectTimer < 0 ){
				reflectFlg = false;
			}
			// Once the bounce count passes ReflectMax the shot is settled through HitBubble.
			if( reflectCount > ReflectMax ){
				HitBubble( 1, 1, true );
			}
		}
		for( int i = 0, l = bubbleList.Count; i < l; i++ ){
			for( int n = 0, w = mapSizeX; n < w; n++ ){
				if( i % 2 == 1 ){
					if( n >= mapSizeX - 1 ){
						continue;
					}
				}
				if( !bubbleList[i][n].noneFlg ){
					bubbleList[i][n].HitMoveCheck();
					// Bubbles beyond y = ±7 or in their turn effect are hidden; the check below
					// shows any bubble within 2 units of the flying shot unless it is in its turn
					// effect.
					if( bubbleList[i][n].transform.position.y > 7f || bubbleList[i][n].transform.position.y < -7f || bubbleList[i][n].turnEffectFlg ){
						bubbleList[i][n].gameObject.SetActive(false);
					}
					else{
						if( !bubbleList[i][n].turnEffectFlg ){
							bubbleList[i][n].gameObject.SetActive(true);
						}
					}
					if( shootFlg && shootBubbleTemp != null ){
						if( Vector3.Distance(shootBubbleTemp.transform.position, bubbleList[i][n].transform.position) < 2f && !bubbleList[i][n].turnEffectFlg ){
							bubbleList[i][n].gameObject.SetActive(true);
						}
					}
				}
			}
		}

		// The laser shows only while a valid aim is held before firing; seBeamPlayed keeps the
		// beam sound from restarting each frame and lets it be stopped once when the aim ends.
		if( tapFlg && shootCheck && !shootFlg && !EndFlg ){
			if( ! DebugAutoClearMode || debugAutoClearLaserOn ){
				laserParent.SetActive(true);
				laserLine.SetActive(true);
			}
			if( !seBeamPlayed ){
				seBeamPlayed = true;
				SoundManager.PlaySe(SoundName.Se.SE_Beam);
			}
		}
		else{
			laserParent.SetActive(false);
			laserLine.SetActive(false);
			if( seBeamPlayed ){
				SoundManager.StopSe( SoundName.Se.SE_Beam.ToString() );
			}
			seBeamPlayed = false;

		}
	}
	/// <summary>
	/// For stage type 1 only: any occupied slot whose bubble has moved past the rotate limits (the
	/// left limit is fixed at -2.6) is emptied and replaced by an EraseBubble clone scoring 1.
	/// NewDropBubbleSet runs once if at least one was removed.
	/// </summary>
	private void RotateCheck(){
		if( StageType == 1 ){
			bool upFlg = false;
			for( int i = 0, l = bubbleList.Count; i < l; i++ ){
				for( int n = 0, w = mapSizeX; n < w; n++ ){
					if( i % 2 == 1 ){
						if( n >= mapSizeX - 1 ){
							continue;
						}
					}
					if( bubbleList[i][n].noneFlg ){
						continue;
					}
					if( bubbleList[i][n].transform.position.y > RotateUpLimit || bubbleList[i][n].transform.position.y < RotateDownLimit || bubbleList[i][n].transform.position.x > RotateRightLimit || bubbleList[i][n].transform.position.x < -2.6f ){

						bubbleList[i][n].noneFlg = true;
						EraseBubble nActiveEraseBubble = Instantiate(eraseOriginal);
						nActiveEraseBubble.transform.SetParent( eraseOriginal.transform.parent );
						nActiveEraseBubble.transform.localScale = eraseOriginal.transform.localScale;
						nActiveEraseBubble.transform.position = eraseOriginal.transform.position;
						nActiveEraseBubble.Initialize( n, i, (int)bubbleList[i][n].bubbleType, bubbleList[i][n].colorSubType, bubbleList[i][n].transform.position );
						eraseBubbleList.Add( nActiveEraseBubble );
						nActiveEraseBubble.textScore = 1;

						upFlg = true;

					}
				}
			}
			if( upFlg ){
				NewDropBubbleSet();
			}
		}
	}
	private void ResultButtonActive(bool result){
	}
	/// <summary>
	/// Buys a continue with diamonds: the first one costs ContinuePrice and later ones
	/// ContinuePrice2. Without enough diamonds the shop opens and nothing else changes.
	/// </summary>
	public void ContinueYesButton(){
		int price = ContinuePrice;
		if( continueCount != 0 )	price = ContinuePrice2;
		if( SaveData.Diamond >= price ){
			SaveData.Diamond -= price;
			// Raises the almighty stock by one around the call so ItemUseAlmightyButton passes its
			// stock check, then takes it back, so the item is granted without using owned stock.
			SaveData.ItemAlmightyHave++;
			ItemUseAlmightyButton();
			SaveData.ItemAlmightyHave--;
			itemIncentiveFlg = true;
			otherColorChange1.SetActive(true);
			otherColorChange2.SetActive(true);
			thisColorChange.SetActive(true);
		}
		else{
			shopDialog.SetActive(true);
			return;
		}
		// Five moves are added only when the stage's DeathMoves is zero or more.
		if( StageData.DeathMoves >= 0 ){
			moves += 5;
		}
		if( itemThreeShootFlg ){
			shootBubbleSub2SpriteRenderer.gameObject.SetActive(true);
		}
		shootBubbleTemp.gameObject.SetActive(true);
		shootBubbleSubSpriteRenderer.gameObject.SetActive(true);
		continueDialog.SetActive(false);
		// Turning the dialog off and then on restarts its activation even if it was already
		// showing.
		betweenContinueDialog.SetActive(false);
		betweenContinueDialog.SetActive(true);
		continueCount++;
		plusOrContinueBallUsing = true;
		shootBubble.transform.parent.gameObject.SetActive(true);

		// In cycle mode the continue line is pushed by cycleContinueSubLine and the add timer
		// starts over.
		if( CycleMode ){
			cycleAddStart = false;
			cycleContinueLine += cycleContinueSubLine;
			cycleAddTime = cycleAddTimeMax;
			cycleAddTimer = 0;
		}

		SoundManager.PlaySe(SoundName.Se.SE_Continue);
		JALNEDOR.DiamondUseHistory.InsertDiamondUse( "コンテニュー "+( CycleMode ? "周回" : "通常" ), 1, price, SaveData.Diamond, 0, string.Empty, null, null );
	}

	/// <summary>
	/// Declining ends the run: cycle mode ends the cycle, otherwise the game-over dialog shows and
	/// the end starts after 1.5 seconds. The guard is raised in both cases.
	/// </summary>
	public void ContinueNoButton(){
		if( CycleMode ){
			CycleEnd();
		}
		else{
			betweenGameOverlearDialog.SetActive( true );
			gameOverDialogShown = true;
			endStartTimer = 1.5f;
		}
		guardObject.SetActive(true);
	}

	/// <summary>
	/// Same purchase pattern as ContinueYesButton at the fixed PlusBallPrice, but it only restores
	/// the shooters and hides the extra-ball icon and dialog.
	/// </summary>
	public void PlusBallYesButton(){
		if( SaveData.Diamond >= PlusBallPrice ){
			SaveData.Diamond -= PlusBallPrice;
			SaveData.ItemAlmightyHave++;
			ItemUseAlmightyButton();
			SaveData.ItemAlmightyHave--;
			itemIncentiveFlg = true;
			otherColorChange1.SetActive(true);
			otherColorChange2.SetActive(true);
			thisColorChange.SetActive(true);
		}
		else{
			shopDialog.SetActive(true);
			return;
		}
		if( StageData.DeathMoves >= 0 ){
			moves += 5;
		}
		if( itemThreeShootFlg ){
			shootBubbleSub2SpriteRenderer.gameObject.SetActive(true);
		}
		shootBubbleTemp.gameObject.SetActive(true);
		shootBubbleSubSpriteRenderer.gameObject.SetActive(true);
		plusBallIcon.SetActive(false);
		plusBallDialog.SetActive(false);
		plusBallCount++;
		plusOrContinueBallUsing = true;
	}
	public void PlusBallDialogOpenButton(){
		plusBallDialog.SetActive(true);
	}

	/// <summary>
	/// Swaps the queued colors. It needs at least two moves left, no shot, swap or end in progress,
	/// and a loaded bubble with no item. Dummy sprites show the old bubbles while
	/// ShootChangeObjectOff hides the real ones until ShootChangeEnd.
	/// </summary>
	public void ShootChangeButton(){
		if( EndFlg )	return;
		if( shootFlg || shootBubbleTempNext == null )	return;
		if( moves <= 1 ){ return; }
		if( shootChangeTimer > 0 )	return;
		if( shootChangeFlg )	return;
		if( shootBubbleTempNext.penetrateFlg || shootBubbleTempNext.almightyFlg )	return;
		SoundManager.PlaySe(SoundName.Se.SE_BubbleTrade);
		GuideReset();

		if( !itemThreeShootFlg ){
			if( moves >= 2 ){
				shootChangeDummy2_1.sprite = shootBubbleSubSpriteRenderer.sprite;
				shootChangeDummy2_1.gameObject.SetActive(true);
				shootChangeTimer = ShootChangeTime;
				ShootChangeObjectOff();

				shootChangeDummy1_2.sprite = shootBubbleTemp.spriteRenderer.sprite;
				shootChangeDummy1_2.gameObject.SetActive(true);
				int changeTemp = shootColor;
				shootColor = shootColorSub;
				shootColorSub = changeTemp;

				shootBubbleTempNext.Initilize( bubbleSpriteList[shootColor], shootColor);
				shootBubbleSubSpriteRenderer.sprite = bubbleSpriteList[shootColorSub];
			}
		}
		else{
			// With three slots and at least three moves the colors rotate: main takes sub, sub
			// takes sub2, sub2 takes main, so (A, B, C) becomes (B, C, A). With two moves left
			// only main and sub swap.
			if( moves >= 3 ){
				shootChangeDummy2_1.sprite = shootBubbleSubSpriteRenderer.sprite;
				shootChangeDummy2_1.gameObject.SetActive(true);

				shootChangeDummy3_2.sprite = shootBubbleSub2SpriteRenderer.sprite;
				shootChangeDummy3_2.gameObject.SetActive(true);

				shootChangeTimer = ShootChangeTime;
				threeChange = true;
				ShootChangeObjectOff();

				shootChangeDummy1_2.sprite = shootBubbleTemp.spriteRenderer.sprite;
				shootChangeDummy1_2.gameObject.SetActive(true);
				int changeTemp = shootColor;
				int changeTemp2 = shootColorSub;
				int changeTemp3 = shootColorSub2;
				shootColor = changeTemp2;
				shootColorSub = changeTemp3;
				shootColorSub2 = changeTemp;

				shootBubbleTempNext.Initilize( bubbleSpriteList[shootColor], shootColor);
				shootBubbleSubSpriteRenderer.sprite = bubbleSpriteList[shootColorSub];
				shootBubbleSub2SpriteRenderer.sprite = bubbleSpriteList[shootColorSub2];
			}
			else if( moves >= 2 ){
				shootChangeDummy2_1.sprite = shootBubbleSubSpriteRenderer.sprite;
				shootChangeDummy2_1.gameObject.SetActive(true);
				shootChangeTimer = ShootChangeTime;
				ShootChangeObjectOff();
				shootChangeDummy1_2.sprite = shootBubbleTemp.spriteRenderer.sprite;
				shootChangeDummy1_2.gameObject.SetActive(true);
				int changeTemp = shootColor;
				shootColor = shootColorSub;
				shootColorSub = changeTemp;

				shootBubbleTempNext.Initilize( bubbleSpriteList[shootColor], shootColor);
				shootBubbleSubSpriteRenderer.sprite = bubbleSpriteList[shootColorSub];
			}
		}
		// Stops any running animators and resets the scales to 1 for the loaded bubble and 0.35
		// for the sub, so the swapped bubbles show at rest size.
		Animator anim = shootBubbleTempNext.GetComponent<Animator>();
		if( anim != null ){
			anim.enabled = false;
		}
		shootBubbleTempNext.transform.localScale = new Vector3( 1,1,1 );

		Animator anim2 = shootBubbleSubSpriteRenderer.GetComponent<Animator>();
		if( anim2 != null ){
			anim2.enabled = false;
		}
		shootBubbleSubSpriteRenderer.transform.localScale = new Vector3( 0.35f,0.35f,0.35f );

		Cat2MotionSet( Cat2Motion.Trade, () =>{Cat2MotionSet(Cat2Motion.Normal, null);} );
	}
	/// <summary>
	/// Shows the swap dummies, hides the real queue objects and sets shootChangeFlg, which blocks
	/// shooting and further swaps.
	/// </summary>
	private void ShootChangeObjectOff(){
		shootChangeDummy2_1.transform.parent.transform.gameObject.SetActive(true);
		shootBubbleTempNext.gameObject.SetActive(false);
		shootBubbleSubSpriteRenderer.gameObject.SetActive(false);
		shootBubbleSub2SpriteRenderer.gameObject.SetActive(false);
		shootChangeFlg = true;
	}
	/// <summary>
	/// Counts shootChangeTimer down on every call, which InjectionButton and Shoot also read. A
	/// swap ends only once the dummy's animation has finished its first pass and the timer has gone
	/// below zero.
	/// </summary>
	private void ShootChangeCheck(){
		shootChangeTimer -= Time.deltaTime;
		if( shootChangeFlg ){
			Animator anim = shootChangeDummy2_1.GetComponent<Animator>();
			if( anim != null ){
				if( anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f ){
					return;
				}
			}
			if( shootChangeTimer < 0 ){
				ShootChangeEnd();
			}
		}
	}
	/// <summary>
	/// Shows the queue again: the second sub only after a three-way swap, or when keeping three
	/// slots with at least three moves; the first sub only when two or more moves remain.
	/// </summary>
	private void ShootChangeEnd(){
		if( threeChange || (shootChangeThreeKeepFlg &&
			 moves >= 3 ) ){
			shootBubbleSub2SpriteRenderer.gameObject.SetActive(true);
		}

		if( moves >= 2 ){
			shootBubbleSubSpriteRenderer.gameObject.SetActive(true);
		}
		shootBubbleTempNext.gameObject.SetActive(true);
		shootChangeDummy2_1.transform.parent.transform.gameObject.SetActive(false);
		shootChangeDummy2_1.gameObject.SetActive(false);
		shootChangeDummy3_2.gameObject.SetActive(false);
		shootChangeDummy1_2.gameObject.SetActive(false);
		threeChange = false;
		shootChangeFlg = false;
	}

	/// <summary>
	/// Toggles penetration on the loaded bubble, or opens the item dialog when none are owned.
	/// Turning it on saves the original type unless the bubble was almighty, since that type is
	/// already saved, then makes the collider a trigger and sets type 10. Turning it off restores
	/// the saved type.
	/// </summary>
	public void ItemUsePenetrateButton(){
		if( itemIncentiveFlg )	return;
		if( EndFlg )	return;
		if( shootFlg )	return;
		if( SaveData.ItemPenetrationHave > 0 ){
			if( shootBubbleTemp.penetrateFlg == false ){
				if( shootBubbleTemp.almightyFlg == false ){
					itemOriginalShootType = shootBubbleTemp.intShootType;
				}
				else{
					shootBubbleTemp.almightyFlg = false;
				}
				shootBubbleTemp.penetrateFlg = true;
				shootBubbleTemp.sphereCollider.isTrigger = true;
				shootBubbleTemp.Initilize( itemPenetrationSprite, 10 );
				itemPenetrationBtAnim.enabled = true;
				itemAlmightyNumBtAnim.enabled = false;
				itemAlmightyNumBtAnim.transform.localScale = new Vector3( 1, 1, 1 );
				SoundManager.PlaySe(SoundName.Se.SE_ItemSelect);
			}
			else{
				shootBubbleTemp.penetrateFlg = false;
				shootBubbleTemp.sphereCollider.isTrigger = false;
				shootBubbleTemp.Initilize( bubbleSpriteList[itemOriginalShootType], itemOriginalShootType );
				itemPenetrationBtAnim.enabled = false;
				itemPenetrationBtAnim.transform.localScale = new Vector3( 1, 1, 1 );
				SoundManager.PlaySe(SoundName.Se.SE_ItemCancel);
			}
		}
		else{
			itemPenetrationDialog.SetActive(true);
		}
		// Runs after any of the three outcomes, but not after the early returns above.
		releasePeParent.SetActive( false );

		GuideReset();
	}

	/// <summary>
	/// Toggles the almighty item the same way with type 11, keeping the collider solid. Turning it
	/// on cancels penetration if that was active, reusing the type saved then.
	/// </summary>
	public void ItemUseAlmightyButton(){
		if( itemIncentiveFlg )	return;
		if( EndFlg )	return;
		if( shootFlg )	return;
		if( SaveData.ItemAlmightyHave > 0 ){
			if( shootBubbleTemp.almightyFlg == false ){
				if( shootBubbleTemp.penetrateFlg == false ){
					itemOriginalShootType = shootBubbleTemp.intShootType;
				}
				else{
					shootBubbleTemp.penetrateFlg = false;
				}
				shootBubbleTemp.almightyFlg = true;
				shootBubbleTemp.sphereCollider.isTrigger = false;
				shootBubbleTemp.Initilize( itemAlmightySprite, 11 );
				itemAlmightyNumBtAnim.enabled = true;
				itemPenetrationBtAnim.enabled = false;
				itemPenetrationBtAnim.transform.localScale = new Vector3( 1, 1, 1 );
				SoundManager.PlaySe(SoundName.Se.SE_ItemSelect);
			}
			else{
				shootBubbleTemp.almightyFlg = false;
				shootBubbleTemp.sphereCollider.isTrigger = false;
				shootBubbleTemp.Initilize( bubbleSpriteList[itemOriginalShootType], itemOriginalShootType );
				itemAlmightyNumBtAnim.enabled = false;
				itemAlmightyNumBtAnim.transform.localScale = new Vector3( 1, 1, 1 );
				SoundManager.PlaySe(SoundName.Se.SE_ButtonCancel);
			}
		}
		else{
			itemAlmightyDialog.SetActive(true);
		}
		releaseAlParent.SetActive( false );

		GuideReset();
	}
}
