/*
 * Runs one fired bubble from spawn to stop. Initilize sets its sprite, type and starting position,
 * and ParticleSet turns on one trail effect. After that, Update, LateUpdate and the physics
 * callbacks decide when the shot ends and report it to the GameController. A normal shot stops at
 * its first Bubble or TopBubble contact, or when the controller says it is close to the predicted
 * spot. A penetrating shot passes through Bubbles by trigger and ends by count, by timer or by
 * leaving the bounds. Nothing runs until shootFlg is true, and hitFlg blocks every report after
 * the first stop.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShootBubble : MonoBehaviour
{
    //プレイヤーの属性
    public enum CharacterType
    {
        None = 0,
        Red = 1,
        Yellow = 2,
        Blue = 3,
        Purple = 4,
        Green = 5,
    }
    /// <summary>
    /// Only Red changes behaviour here: a Red penetrator ends after five pierced bubbles, and every
    /// other type ends on the timer.
    /// </summary>
    public CharacterType charaType;

    [SerializeField] GameController gameController;
    [SerializeField] List<ParticleSystem> shootParticleList;

    public ParticleSystem nowParticle;

    public SpriteRenderer spriteRenderer;
    public Rigidbody rigidBody;
    public SphereCollider sphereCollider;

    //バブルの属性
    public int intShootType;

    //虹貫通バブルの属性値
    private const int RainbowPenetrateType = 10;

    //撃ったかどうか
    public bool shootFlg = false;

    //誰かに当たったかどうか
    private bool hitFlg = false;

    //貫通フラグ
    public bool penetrateFlg = false;
    /// <summary>
    /// Starts at one second and only counts down once penetrateCount is above zero, so the clock
    /// begins at the first pierce.
    /// </summary>
    private float penetrateTimer = 1f;
    private int penetrateCount = 0;

    //虹フラグ
    public bool almightyFlg = false;

    //スプレーフラグ
    public bool meteorFlg = false;

    //減速処理用の保存用ベクター
    Vector3 oldVec;

    //壁に当たったSEを再生済みかどうか
    private bool seWallHitPlayed;

    /*
     * スポーン時設定
     */
    public void Initilize(Sprite sprite, int shootType)
    {
        spriteRenderer.sprite = sprite;
        intShootType = shootType;

        // Seeds oldVec so the first LateUpdate measures the step from the spawn point rather than
        // from the world origin.
        oldVec = transform.position;
    }

    public void ParticleSet(bool greenSkill)
    {
        meteorFlg = greenSkill;
        int selectNum = 0;

        // Types up to Green map to list index type minus one, so type 3 selects index 2. Any other
        // type keeps index 0 unless a later branch overrides it.
        if(intShootType <= (int)Bubble.BubbleType.Green)
        {
            selectNum = intShootType - 1;
        }

        if (meteorFlg)
        {
            intShootType = (int)Bubble.BubbleType.Special;
            selectNum = (int)Bubble.BubbleType.Special - 1;
        }

        // Checked last, so its index (one past the meteor index) wins when both flags are set.
        if (almightyFlg)
        {
            selectNum = (int)Bubble.BubbleType.Special;
        }

        // Activates only the matching entry. If selectNum is not below the list count, nothing is
        // activated and nowParticle keeps its old value.
        for (int i = 0; i < shootParticleList.Count; i++)
        {
            if (i == selectNum)
            {
                nowParticle = shootParticleList[i];
                shootParticleList[i].gameObject.SetActive(true);
                break;
            }
        }
    }

    void Update()
    {
        //予測地点との距離が近いかどうか
        YosokuDistanceChack();

        //貫通バブルでないなら以下は処理しない
        if (!penetrateFlg)
        {
            return;
        }

        //一度でも貫通したら貫通タイマーを進める
        if (penetrateCount != 0)
        {
            penetrateTimer -= Time.deltaTime;
        }

        //貫通タイマーをきって貫通したとき消滅
        if (penetrateTimer < 0f && charaType != CharacterType.Red || RangeCheck())
        {
            gameController.HitBubble(1, 1, true);
        }
    }

    private void LateUpdate()
    {
        //撃っていなければ戻る
        if (!shootFlg)
        {
            return;
        }

        float posX = transform.position.x;
        float wallPosX = 2.75f; // 常に固定値として設定される壁の位置
        // Plays the wall sound once per wall contact. The reset in the else branch lets the next
        // bounce play it again.
        if (posX <= -wallPosX || posX >= wallPosX)
        {
            if (!seWallHitPlayed)
            {
                seWallHitPlayed = true;
                SoundManager.PlaySe(SoundName.Se.SE_WallHit);
            }
        }
        else
        {
            seWallHitPlayed = false;
        }
        //当たった後以上に会話しないように
        Vector3 afterVec = transform.position - oldVec;               //moveベクトル
        float dis = Vector3.Distance(transform.position, oldVec);  //移動距離

        const float DISATANCE_RADIUS = 0.34f;

        // A step longer than 0.34 is pulled back by 0.42 of itself, but not at a wall. For
        // example, a 0.5 step becomes 0.29. This shortens large steps but does not cap them at a
        // fixed length.
        if (dis > DISATANCE_RADIUS) //移動距離が一定距離ならば
        {
            if (posX > -wallPosX && posX < wallPosX)
            {
                transform.position -= (afterVec) * (DISATANCE_RADIUS+0.08f);
            }
        }

        // Stores the corrected position, so the next frame measures its step from there.
        oldVec = transform.position;                      //前のベクトルを格納
    }

    private bool RangeCheck()
    {
        // These bounds (x ±3.1, y ±4.3) lie outside the ±2.75 walls, so a shot is only out of
        // range once it is past a wall.
        if (transform.position.x > 3.1f ||
            transform.position.x < -3.1f ||
            transform.position.y > 4.3f ||
            transform.position.y < -4.3f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        //撃っていなければ戻る
        if (!shootFlg)
        {
            return;
        }

        //すでになにかに当たっていたなら戻る
        if (hitFlg)
        {
            return;
        }

        //貫通状態なら戻る
        if (penetrateFlg)
        {
            return;
        }

        //接触したオブジェクトのタグが「Bubble」だったら
        if (col.gameObject.tag == "Bubble")
        {
            //接触したオブジェクトから情報を取得
            Bubble bubble = col.gameObject.GetComponent<Bubble>();

            //まだ当たり判定がしていないならば
            if (!bubble.hitFlg)
            {
                //当たり判定をtrueにする
                bubble.hitFlg = true;

                gameController.HitBubble(bubble.PositionX, bubble.PositionY, false);
                hitFlg = true;
            }
            return;
        }
        //ステージがパズルなら以下は処理しないようにしている
        else if (GameController.StageType == (int)GameController.StageName.Pazzle)
        {
            return;
        }

        //接触したオブジェクトのタグが「Top」だったら
        else if (col.gameObject.tag == "TopBubble")
        {
            DummyBubble dummy = col.gameObject.GetComponent<DummyBubble>();

            //ゲームコントローラーに当たったことを知らせる
            gameController.HitTop(dummy.num);
            //バブルを一度止める（当たった時少しずれたようにゆっくり始動するように見えるのを防ぐ）
            hitFlg = true;
            return;
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        //撃っていなければ戻る
        if (!shootFlg)
        {
            return;
        }

        //すでになにかに当たっていたなら戻る
        if (hitFlg)
        {
            return;
        }

        //接触したオブジェクトのタグが「Bubble」だったら
        if (col.gameObject.tag == "Bubble")
        {
            //貫通状態でないなら戻る
            if (!penetrateFlg)
            {
                return;
            }

            //接触したオブジェクトから情報を取得
            Bubble bubble = col.gameObject.GetComponent<Bubble>();

            //まだ当たり判定がしていないならば
            if (!bubble.hitFlg)
            {
                //当たり判定をtrueにする
                bubble.hitFlg = true;

                // Each pierce reports its grid cell, and the increment that follows starts the
                // penetrate timer in Update.
                gameController.PenetrateBubble(bubble.PositionX, bubble.PositionY);

                //連鎖が続き当たりが永続しないように
                penetrateCount++;
                // The fifth pierce ends a Red shot. At counts 1 through 4 it keeps going.
                if(charaType == CharacterType.Red && penetrateCount >= 5) //赤の貫通は５つまで
                {
                    gameController.HitBubble(1, 1, true);
                }
            }
            return;
        }
        //ステージがパズルなら以下は処理しない
        else if(GameController.StageType == (int)GameController.StageName.Pazzle)
        {
            return;
        }
        //虹貫通状態なら戻る
        else if (intShootType == RainbowPenetrateType)
        {
            return;
        }

        //接触したオブジェクトのタグが「Top」だったら
        else if (col.gameObject.tag == "TopBubble")
        {
            DummyBubble dummy = col.gameObject.GetComponent<DummyBubble>();

            //ゲームコントローラーに当たったことを知らせる
            gameController.HitTop(dummy.num);
            //バブルを一度止める（当たった時少しずれたようにゆっくり始動するように見えるのを防ぐ）
            hitFlg = true;
            return;
        }
    }

    /// <summary>
    /// Called at the start of every Update. It only acts for a normal, unstopped shot on a
    /// non-Pazzle stage, and setting hitFlg makes it fire once.
    /// </summary>
    void YosokuDistanceChack()
    {
        //撃っていなければ戻る
        if (!shootFlg)
        {
            return;
        }

        //すでになにかに当たっていたなら戻る
        if (hitFlg)
        {
            return;
        }

        //貫通状態なら戻る
        if (penetrateFlg)
        {
            return;
        }

        //予測バブルがなければ戻る
        if (gameController.yosokuBubble == null)
        {
            return;
        }

        //ステージが天井固定状態なら関係がない
        if (GameController.StageType == (int)GameController.StageName.Pazzle)
        {
            return;
        }

        //距離チェック
        if (gameController.YosokuDistanceChack())
        {
            gameController.HitBubbleYosoku(false);
            //一度止める
            hitFlg = true;
        }
    }
}
