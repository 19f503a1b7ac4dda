/*
 * Tracks one pot's plant, identified by num, whose type, growth level and bubble count are stored
 * in SaveData. BubbleGet is called for each caught bubble and adds a point. Each time the count
 * reaches SaveData.PlantMaxPoint, it either raises the level or, at level 2, harvests the plant:
 * it queues the plant's type in typeStack and seeds a new random type at level 0. Update plays the
 * harvest animation for each queued type one at a time through GetAnim, and IsPlaying keeps runs
 * from overlapping. SendAnimatorParam keeps both animators in step with type and level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 鍋を管理しているスクリプト
/// </summary>
public class PotManager : MonoBehaviour
{
    /// <summary>
    /// オプション
    /// 鍋の番号
    /// </summary>
    [SerializeField]
    private int num;

    /// <summary>
    /// Current level as cached from SaveData; PotSoundManager polls it to decide whether the
    /// boiling sound plays.
    /// </summary>
    public int GetLevel { get { return level; } }

    /// <summary>
    /// 現在持っているポイント
    /// </summary>
    private int nowPoint;

    private const int debugItemMaxNum = 7;

    /// <summary>
    /// 現在持っている植物タイプ
    /// </summary>
    [SerializeField]
    private int type;

    /// <summary>
    /// 現在持っている植物段階
    /// </summary>
    [SerializeField]
    private int level;

    /// <summary>
    /// ゲームコントローラ
    /// </summary>
    [SerializeField]
    private GameController gameController;

    /// <summary>
    /// 揺らす動きをしているやつ
    /// </summary>
    [SerializeField]
    private Animator shakeAnimator;

    /// <summary>
    /// 水の動きをしているやつ
    /// </summary>
    [SerializeField]
    private Animator waterAnimator;

    /// <summary>
    /// ポイント獲得演出を出す親オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject efParent;

    /// <summary>
    /// ポイント獲得演出
    /// </summary>
    [SerializeField]
    private GameObject pointAnimObj;

    /// <summary>
    /// 鍋到着の豆演出を制御する
    /// </summary>
    [SerializeField]
    private SpriteRenderer itemSpriteRenderer;

    /// <summary>
    /// 鍋到着の豆演出
    /// </summary>
    [SerializeField]
    private Sprite[] itemSprites;

    /// <summary>
    /// 豆演出再生中 
    /// </summary>
    private bool IsPlaying = false;

    /// <summary>
    /// 鍋到着スタック数 
    /// </summary>
    private int itemStackNum = 0;

    /// <summary>
    /// 鍋到着の豆の種類を保存
    /// </summary>
    private List<int> typeStack = new List<int>();

    private void Start()
    {
        //鍋の情報を取得
        type = SaveData.PlantItemLoad(num);
        // The loaded state is whatever earlier play saved, so the pot resumes mid-growth.
        level = SaveData.PlantLevelLoad(num);
        nowPoint = SaveData.PotBubbleCountLoad(num);

        SendAnimatorParam();
    }

    private void Update()
    {
        // Only one GetAnim runs at a time; the next queued type starts on the first frame after
        // the previous run clears IsPlaying.
        if(typeStack.Count > 0 && !IsPlaying)
        {
            StartCoroutine(GetAnim());
        }
    }

    /// <summary>
    /// ポイントゲット
    /// </summary>
    public void BubbleGet()
    {
        //SE再生
        SoundManager.PlaySe(SoundName.Se.SE_CyclePotEnter);

        //ポイント加算
        nowPoint++;

        //ポイント記録
        SaveData.PotBubbleCountRecord(num, nowPoint);

        // Score and the +point effect are both skipped while SaveData.TutorialCycleFirst is 0.
        if (SaveData.TutorialCycleFirst != 0)
        {
            gameController.CycleItemScoreAdd();
        }


        //親オペジェクトがアクティブじゃ無かったら、アクティブにする
        if (!efParent.activeSelf)
        {
            efParent.SetActive(true);
        }

        //プラス演出生成
        if(SaveData.TutorialCycleFirst != 0)
        {
            GameObject pointAnim = Instantiate(pointAnimObj);
            // The copy is parented next to the template and takes its local scale and position.
            pointAnim.transform.SetParent(pointAnimObj.transform.parent);

            pointAnim.transform.localScale = pointAnimObj.transform.localScale;   
            pointAnim.transform.localPosition = pointAnimObj.transform.localPosition;

            pointAnim.SetActive(true);
        }

        //時間を入れる用の変数
        string loadTime = SaveData.PlantTimeLoad(num);

        //時間記録されてなかったら
        if (string.IsNullOrEmpty(loadTime) )
        {
            //今の時間を記録
            DateTime dateTime = DateTime.Now;

            // A growth start time is recorded only when none is stored, so the first bubble after
            // a harvest starts the clock and later bubbles leave it alone.
            SaveData.PlantTimeRecord(num, dateTime.ToString());
        }

        //最大値に向かっていたら
        if (nowPoint >= SaveData.PlantMaxPoint)
        {
            //ポイントを初期化し、記録する
            nowPoint = 0;
            // Each threshold crossing resets the count, so with a maximum of N points a plant at
            // level 0 reaches level 1 after N bubbles, level 2 after 2N, and is harvested after
            // 3N.
            SaveData.PotBubbleCountRecord(num, nowPoint);


            //レベルとアイテムタイプを読む
            level = SaveData.PlantLevelLoad(num);
            // Level and type are re-read from SaveData so that the decision below uses the stored
            // values.
            type = SaveData.PlantItemLoad(num);

            //植物の成長SE再生
            SoundManager.PlaySe(SoundName.Se.SE_CyclePotPointUp);

            //植物がまだ成長できるなら
            if (level < 2)
            {
                //レベルを加算
                level++;
                //レベルを記録
                SaveData.PlantLevelRecord(num, level);

                //豆アニメーション再生中ではないなら
                if (!IsPlaying)
                {
                    //再生
                    SendAnimatorParam();
                }
            }
            //最大成長だったら
            else if (SaveData.PlantLevelLoad(num) >= 2)
            {
                //スタックするた１加算
                itemStackNum++;

                //種類をリストに記録する
                typeStack.Add(type);

                //アイテム取得処理
                gameController.CycleItemAdd(num);

                //最大成長している時間を記録
                SaveData.PlantTimeRecord(num, "");
                
                //レベルを初期化
                SaveData.PlantLevelRecord(num, 0);

                //アイテム種類をランダムで保存
                SaveData.PlantItemRecord(num, GameController.GetAllCountRandom);

                //種類とレベルを読む
                level = SaveData.PlantLevelLoad(num);
                // The cached type and level now describe the new seed; the animators are not
                // updated here, because GetAnim resends them once its queue is empty.
                type = SaveData.PlantItemLoad(num);

            }
        }

    }

    /// <summary>
    /// アニメーション
    /// </summary>
    private void SendAnimatorParam()
    {
        //担当アニメーションがnullじゃなかったらレベルを渡す
        if (shakeAnimator != null)
        {
            // Level is the plant's growth stage, 0 to 2; GetAnim sends 3 while a harvest plays.
            shakeAnimator.SetInteger("level", level);
        }

        //担当アニメーションがnull出なかったら種類とレベルを渡す
        if (waterAnimator != null)
        {
            //タイプ5だと表示位置がずれるので特別対応
            if(type == 6)
            {
                // Type 6 is sent as 5, so the water animator shows type 5's state for both types.
                waterAnimator.SetInteger("type", 5);
            }
            else
            {
                waterAnimator.SetInteger("type", type);
            }
            waterAnimator.SetInteger("level", level);
        }
    }


    /// <summary>
    /// 鍋取得アニメーション
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetAnim()
    {
        //再生中
        IsPlaying = true;

        //豆のリストに種類があれば、１番上の種類に画像を変更する
        if(typeStack.Count > 0)
        {
            // itemSprites is indexed by plant type, so it needs an entry for every type that can
            // be queued.
            itemSpriteRenderer.sprite = itemSprites[typeStack[0]];
        }

        //鍋をゼロに戻す
        if (shakeAnimator != null)
        {
            // Level 3 is used only while a harvest plays and is never saved.
            shakeAnimator.SetInteger("level", 3);
        }

        //水をゼロに戻す
        if (waterAnimator != null)
        {
            if(typeStack[0] == 6)
            {
                waterAnimator.SetInteger("type", 5);
            }
            else
            {
                waterAnimator.SetInteger("type", typeStack[0]);
            }
            waterAnimator.SetInteger("level", 3);
        }

        //アニメーションのハッシュ値とやらを取得
        int hashGet = Animator.StringToHash("Shake Animation_Get");
        //再生
        shakeAnimator.Play(hashGet);


        //フレーム待機
        yield return null;

        //アニメ待機
        yield return new WaitForAnimation(shakeAnimator, 0);

        //SE
        SoundManager.PlaySe(SoundName.Se.SE_CyclePotComplete);

        //再生終了
        IsPlaying = false;

        //リストから種類を削除
        typeStack.RemoveAt(0);

        //リストが無くなったなら始めに戻す
        if(typeStack.Count == 0)
        {
            //鍋
            int shakeHash = Animator.StringToHash("Shake Animation");
            // Once the queue is empty, both animators return to their base states and receive the
            // current type and level, which by now belong to the newly seeded plant.
            shakeAnimator.Play(shakeHash);

            //水
            int waterHash = Animator.StringToHash("Water Animation");
            waterAnimator.Play(waterHash);

            SendAnimatorParam();
        }

        //１フレーム待機
        yield return null;
        
    }

    /// <summary>
    /// Re-reads this pot's state from SaveData and refreshes the animators by running Start again;
    /// typeStack is left as it is.
    /// </summary>
    public void Relode()
    {
        Start();
    }
}
