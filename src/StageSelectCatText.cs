/*
 * Shows the stage-select cat's speech balloon in a loop. A coroutine hides the balloon, picks a
 * random line for the player's current world and clear rate, sizes the balloon sprite to the text,
 * shows it for a time that grows with the text length, then hides it for a random gap. Update
 * rescales the balloon every frame with the camera's orthographic size. The stored enumerator lets
 * SerifStop pause the loop, SerifStart resume it and SerifRestart begin a fresh one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageSelectCatText : MonoBehaviour
{
    //---------------------------------------------------
    public bool IsDisplay = false;

    /// <summary>
    /// Bounds, in seconds, for the random hidden gap after each line.
    /// </summary>
    [SerializeField] private float popTimeMin = 1.0f;
    [SerializeField] private float popTimeMax = 2.0f;

    [SerializeField]private Transform                   balloomTransform;
    [SerializeField] private SpriteRenderer             balloomSpriteRenderer;

    [SerializeField] private TextMesh                  balloomText;
    [SerializeField] private GameObject balloomObj;

    private float startImagePos;                           // 吹き出し画像のスタートポジション取得用
    private float startImageSize;                          // 吹き出し画像のスタートサイズ取得用

    [SerializeField] private Camera mainCamera;

    /// <summary>
    /// The running enumerator; keeping it lets SerifStart resume the same loop that SerifStop
    /// halted.
    /// </summary>
    private IEnumerator coroutineMethod=null;

    [SerializeField] private float oneCharacterSize = 0.4f;
    /// <summary>
    /// Characters shown per second; the display time is the text length divided by this.
    /// </summary>
    [SerializeField] private float displayTextSize = 2.0f;

    [SerializeField] private float halfTextRate = 1.8f;

    private float espandSizeMax = 5.5f; // カメラの最大サイズに合わせて拡張させる値
    // Use this for initialization
    void Start()
    {
        // 吹き出し画像, ネコ画像の初期位置取得
        startImagePos = balloomTransform.localPosition.x;
        startImageSize = balloomSpriteRenderer.size.x;

        coroutineMethod = SerifPop();

        StartCoroutine(coroutineMethod);

        
    }

    // Update is called once per frame
    void Update()
    {
       
        // Scale is the orthographic size over espandSizeMax, e.g. a size of 2.75 gives 0.5 and 5.5
        // gives 1.
        balloomObj.transform.localScale = new Vector3(mainCamera.orthographicSize / espandSizeMax, mainCamera.orthographicSize / espandSizeMax, 1.0f);
    }


    /// <summary>
    /// ネコのセリフ表示
    /// </summary>
    /// <returns></returns>
    private IEnumerator SerifPop()
    {
        while (true)
        {
            StageSelectData stageSelectData = new StageSelectData();
            float poptime = Random.Range(popTimeMin, popTimeMax);      // ポップする間隔を決める
            IsDisplay = false;
            balloomObj.SetActive(IsDisplay);

            // A fixed 1-second hidden pause before each line, on top of the random gap at the end
            // of the loop.
            yield return new WaitForSeconds(1.0f);           // 次のポップ時間まで待つ

            List<SerifData> serifDataList = new List<SerifData>();

            //現在開いてるワールドの問題を取得する
            int stageClearRate = stageSelectData.StageClearRate(SaveData.SelectWorld);


            int nowWorldnum = 0;
            //一番先のステージ
            int bestNum = SaveData.BestStageNum;

            //１ワールド１ステージ問題数(100)より小さな余りの出る割り算
            int worldNum = bestNum % 100;

            //どのワールドに属しているか
            if (worldNum <= 25)
            {
                // Remainders 0 to 25 map to world 1 and 26 to 99 to world 2, e.g. BestStageNum 30
                // gives world 2 and 120 leaves 20, so world 1.
                nowWorldnum = 1;
            }
            else
            {
                nowWorldnum = 2;
            }

            //SerifDataからセリフを取る
            foreach (SerifData item in StageSelectCatSerifData.Data)
            {
                // Keeps the lines of that world whose window contains the clear rate, both ends
                // inclusive.
                if (item.worldnum == nowWorldnum)
                {
                    //現在の番号のワールドのを取る
                    if (item.minOpen <= stageClearRate && stageClearRate <= item.maxOpen)
                    {
                        serifDataList.Add(item);
                    }
                }
            }

            //セリフが０ならもう返す
            if (serifDataList.Count == 0)
            {
                // Ends the coroutine for good; SerifStart reuses this finished enumerator, so only
                // SerifRestart builds a new loop.
                yield break;
            }

            string finalText = string.Empty;

            //読み込んだすべての候補からランダムで一つ選ばれる
            int serifSelect = UnityEngine.Random.Range(0, serifDataList.Count);


            //各言語で分ける
            if (Language.NowLanguage ==　Language.LANGUAGE.Japanese)
            {
                finalText = serifDataList[serifSelect].text;
            }
            else
            {
                finalText = serifDataList[serifSelect].textEn;
            }


            // The clear rate fills any {0} in the line; a stray brace would throw FormatException.
            string selectText = string.Format(finalText, stageSelectData.StageClearRate(SaveData.SelectWorld));

            balloomText.text = selectText;


            //文字数によって吹き出しの大きさ調整
            int charaCount = balloomText.text.Length;
            int lineMax = 0;
            int nIndex = selectText.IndexOf("\n");
            // For multi-line text the width follows the longest line, e.g. "ABC", a newline, then
            // "DEFGH" gives 2 lines of 3 and 5 characters, so charaCount becomes 5.
            if (nIndex != -1)
            {
                int nStartIndex = 0;
                int LineCount = CountOf(selectText, "\n") + 1;
                
              for( int i =0 ;i <LineCount; i++)
                {
                    int nIndex2 = selectText.IndexOf("\n", nStartIndex);
                    

                    if (nIndex2 == -1)
                    {
                        // The last line has no newline after it and runs to the end of the text.
                        nIndex2 = selectText.Length;
                   }
                    int lineLeng = nIndex2 - nStartIndex;

                    // 比較して最大なものを覚えておく
                    if (lineLeng > lineMax)
                    {
                        lineMax = lineLeng;
                    }

                    nStartIndex = nIndex2 + 1;

                }

                charaCount = lineMax;

            }
            Debug.Log("text.Length : " + balloomText.text.Length);
            // E.g. startImageSize 2 and 10 characters at 0.4 give a width of 6; for non-Japanese
            // text the default divisor of 1.8 then brings it to about 3.33.
            balloomSpriteRenderer.size = new Vector2(startImageSize + oneCharacterSize * charaCount, balloomSpriteRenderer.size.y);

            //バグ予防
            if (Language.NowLanguage !=Language.LANGUAGE.Japanese)
            {
                balloomSpriteRenderer.size = new Vector2(balloomSpriteRenderer.size.x / halfTextRate, balloomSpriteRenderer.size.y);
            }


            // Uses the full length, newlines included; 20 characters at 2 per second stay shown
            // for 10 seconds.
            float displayTime = balloomText.text.Length/ displayTextSize;


            // 表示
            IsDisplay = true;
            balloomObj.SetActive(IsDisplay);

            Debug.Log("displayTime : " + displayTime);
            yield return new WaitForSeconds(displayTime);    // 文の長さに応じて表示時間を変更

            // 消す
            IsDisplay = false;
            balloomObj.SetActive(IsDisplay);

            yield return new WaitForSeconds(poptime);  //適当な時間をあける
        }


    }

    /// <summary>
    /// 指定文字列の数を調べる
    /// </summary>
    /// <param name="target"></param>
    /// <param name="strArray"></param>
    /// <returns></returns>
    public  static int CountOf(string target, params string[] strArray)
    {
        // Counts non-overlapping matches of each search string and sums them, e.g. "aaaa" searched
        // for "aa" gives 2, since each search resumes after the previous match.
        int count = 0;

        foreach (string eachStr in strArray)
        {
            int offset = target.IndexOf(eachStr, 0);

            while (offset != -1)
            {
                count++;

                offset = target.IndexOf(eachStr, offset + eachStr.Length);

            }
            
        }

        return count;
    }


    public void SerifStart()
    {
        if (coroutineMethod != null)
        {
            StartCoroutine(coroutineMethod);
        }
      

        // Shows the balloon at once, before the resumed loop reaches its next visibility change.
        balloomObj.SetActive(true);
    }

    public void SerifStop()
    {
        if (coroutineMethod != null)
        {
            // Stopping keeps the enumerator's position, so SerifStart continues from its last
            // yield.
            StopCoroutine(coroutineMethod);
        }
   

        balloomObj.SetActive(false);
    }

    public void SerifRestart()
    {
        if (coroutineMethod != null)
        {
            StopCoroutine(coroutineMethod);

        }

        coroutineMethod = null;

        // A fresh enumerator starts the loop from its beginning.
        coroutineMethod = SerifPop();

        StartCoroutine(coroutineMethod);
        balloomObj.SetActive(false);
    }


    public void Display(bool active)
    {
        balloomObj.SetActive(active);

    }
}
