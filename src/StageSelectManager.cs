/*
 * Builds and runs a stage-select map for one world at a time, then plays a clear celebration or a
 * tutorial step on top of it. StageSelectDataLode turns the selected world's string rows into
 * block data and decoration-unlock lists. CreateBlock copies a StageBlock prototype into a
 * row-major grid, CreateCat adds a cat, and EspandSizeMaxSet fits the camera's zoom-out limit to
 * the grid. Start runs this pipeline once, and ChangeingWorld runs it again behind a transition
 * after clearing stageDataList, decoOpenDataList, blockList and catList, whose indexes must stay
 * aligned. ClearAnimFlow or TutorialChack runs next, with inputCover and isEscape holding back
 * input. Static helpers map a global stage number to a world, and a debug region rewrites save
 * data and reloads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps per-world map state in instance fields and reads and writes progress through static
/// SaveData and GameController members. Most of its branches therefore depend on values those
/// statics already hold when Start runs.
/// </summary>
public class StageSelectManager : MonoBehaviour
{
    /// <summary>オフセット値  </summary>
    [SerializeField]
    Vector2 offset = Vector2.zero;

    /// <summary>最大横数</summary>
    int widthMax = 9;
    /// <summary>最大縦数</summary>
    int heightMax = 9;

    /// <summary>ブロック原型</summary>
    [SerializeField]
    StageBlock blockOrigin;

    /// <summary>
    /// Shown only while GameController.DebugMode is on, as set in Start.
    /// </summary>
    [SerializeField]
    GameObject debugObj;
    /// <summary>ブロックを生成する親</summary>
    [SerializeField]
    GameObject blockParent;

    [SerializeField]
    GameObject clearAnim;

    /// <summary>
    /// Set from the optional third header field of a world's data and shown by the world title
    /// animation. It is not reset between worlds, so a header without a name keeps the previous
    /// world's name.
    /// </summary>
    string worldName = string.Empty;

    /// <summary>マップ生成データリスト</summary>
    List<BlockData> stageDataList = new List<BlockData>();
    /// <summary>装飾生成データリスト</summary>
    List<List<int>> decoOpenDataList = new List<List<int>>();
    /// <summary>ブロックリスト</summary>
    List<StageBlock> blockList = new List<StageBlock>();

    /// <summary>ノーマルステージ挑戦　ダイアログ</summary>
    [SerializeField]
    GameObject normalStage;

    /// <summary>
    /// Shows StageClearRate for the selected world followed by "%", and is refreshed both in Start
    /// and after a world change.
    /// </summary>
    [SerializeField]
    Text releseRateText;

    [SerializeField]
    StageSelectBGColerChange stageSelectBGManager;

    /// <summary>
    /// Count of stages in all worlds before the selected one. It is added to a block's in-world
    /// order id to form the global stage number used for SaveData star and decoration records.
    /// </summary>
    int totleMax;

    #region 拡縮や表示範囲用の変数
    /// <summary>カメラサイズ拡縮速度</summary>
    float expandSpeed = 0.1f;
    /// <summary>カメラサイズ最大値</summary>
    float espandSizeMax = 5.5f;
    /// <summary>カメラサイズ最小値</summary>
    float espandSizeMin = 2.5f;

    /// <summary>
    /// Pan limit relative to cameraStartPos at full zoom-in. It is scaled by how far the camera is
    /// zoomed in, so at espandSizeMax the camera cannot pan at all.
    /// </summary>
    [SerializeField]
    Vector2 flickMax = Vector2.zero;
    [SerializeField]
    Vector2 flickMin = Vector2.zero;    

    float backDist = 0;
    /// <summary>
    /// Multiplier applied only to mouse drags in EditorControl; touch drags in PlayerControl move
    /// the camera 1:1.
    /// </summary>
    float flickSpeed = 1;
    float pinchVec = 1;
    /// <summary>
    /// Written by DebugExpand and DebugDisexpand together with pinchVec, targetPinchSize and
    /// nowPinchSize.
    /// </summary>
    bool pinchexpand = false;
    float targetPinchSize = 0.0f;
    float nowPinchSize = 0.0f;
    #endregion

    /// <summary>
    /// World-space point under the pointer as last sampled. A drag moves the camera by the
    /// difference between this point and the current one.
    /// </summary>
    Vector3 mousePos = Vector3.zero;

    #region カメラ範囲取得用
    [SerializeField]
    Camera mainCamera;

    /// <summary>
    /// Origin for the pan limits, and the position the camera returns to after a world change and
    /// in CameraMoveDefault.
    /// </summary>
    Vector3 cameraStartPos = Vector3.zero;
    #endregion

    #region ズーム速度
    /// <summary>
    /// Orthographic size change per pixel of change in the distance between two fingers.
    /// </summary>
    float orthoZoomSpeed = 0.01f;
    /// <summary>
    /// Negative so that a positive scroll value shrinks the orthographic size and zooms in; a
    /// scroll of 0.1 changes the size by -0.3.
    /// </summary>
    float orthoZoomSpeedMouse = -3f;
    #endregion

    /// <summary>
    /// Horizontal block span that defaultCamSize fits; EspandSizeMaxSet offsets the zoom-out limit
    /// by the grid's actual span minus this value.
    /// </summary>
    [SerializeField]
    float defaultX = 7.5f;
    [SerializeField]
    float defaultCamSize = 4.7f;


    [SerializeField]
    GameObject raycastCollider;

    /// <summary>
    /// Prototype that CreateCat hides and copies; the copies go into catList.
    /// </summary>
    [SerializeField]
    StageSelectCat cat;
    /// <summary>
    /// Grows by one entry for each CreateCat call. Only catList[0] is read, so it must hold a cat
    /// before the clear effect or a world change touches it.
    /// </summary>
    List<StageSelectCat> catList = new List<StageSelectCat>();

    /// <summary>
    /// Transition overlay that ChangeingWorld shows, starts, and polls until its start and end
    /// phases finish.
    /// </summary>
    [SerializeField]
    ProductChangeWorldManager pcwm;

    /// <summary>
    /// Static, so it keeps its value across scene loads. When true, the tutorial checks open the
    /// normal-stage dialog; the first cycle tutorial clears it.
    /// </summary>
    public static bool NextFlg = false;

    #region クリアアニメーション用のパーツ
    /// <summary>
    /// Time.timeScale applied while the skip button is held; every tween here uses Time.deltaTime,
    /// so a value of 3 turns a one-second camera move into about a third of a second.
    /// </summary>
    [SerializeField]
    float skipSpeed = 3f;

    [SerializeField]
    Animator worldClearAchieve;

    [SerializeField]
    Animator allStageClearAchieve;

    [SerializeField]
    GameObject clearSkipButton;

    [SerializeField]
    Animator worldTitle;

    [SerializeField]
    Text worldTitleText;

    /// <summary>
    /// Camera position and size captured at the start of ClearAnimFlow. The second camera move
    /// returns the position here.
    /// </summary>
    Vector3 startCameraPos = Vector3.zero;
    float startCameraSize = 5.5f;
    /// <summary>
    /// Orthographic size of the close-up on the cat during the first clear camera move, and the
    /// size the second move starts from.
    /// </summary>
    float targetCameraSize = 3f;
    /// <summary>
    /// Chosen in ClearAnimFlow: either the starting size or espandSizeMax, depending on whether an
    /// achievement animation is still to play.
    /// </summary>
    float secondTargetCameraSize = 3f;

    /// <summary>
    /// Added to the cat's position to frame the close-up, with z taken from the starting camera
    /// position.
    /// </summary>
    [SerializeField]
    Vector3 clearCatCameraOffset = new Vector3(-0.85f, 0f, 0f);

    /// <summary>
    /// True only while ClearAnimFlow runs; AnimationSkipButton and AnimationDefaltSpeedButton do
    /// nothing outside that window.
    /// </summary>
    bool clearEffecting = false;

    /// <summary>
    /// Duration in seconds of each clear camera tween, in scaled time.
    /// </summary>
    public const float clearCameraMoveTime = 1f;
    public const float clearCameraEndMoveTime = 1f;

    float worldTitleCameraSize = 6.5f;
    #endregion


    #region チュートリアル用パーツ

    /// <summary>
    /// Raised over the UI during transitions, the first tutorial and the clear effect so taps do
    /// not reach the map.
    /// </summary>
    [Header("----- Tutorial -----")]
    [SerializeField]
    GameObject inputCover;

    /// <summary>
    /// TutorialChack shows the cycle tutorial once SaveData.BestStageNum reaches this value.
    /// </summary>
    const int cycleRelease = 20;
    [SerializeField]
    GameObject tutorialCycleDialog;

    [SerializeField]
    GameObject tutorialCycle_1_2;

    /// <summary>
    /// TutorialChack shows the new-map tutorial once SaveData.BestStageNum reaches this value; that
    /// check comes before the cycle check.
    /// </summary>
    const int newMapRelease = 80;
    [SerializeField]
    GameObject tutorialNewMapDialog;

    [SerializeField]
    Image worldIcon;

    /// <summary>
    /// Indexed by world index. The new-map dialog shows the entry for the world after the selected
    /// one when it exists.
    /// </summary>
    [SerializeField]
    Sprite[] worldIconSpreites;

    [SerializeField]
    GameObject tutorialNewMap_3_1;

    [SerializeField]
    GameObject tutorialFirstDialog;

    [SerializeField]
    GameObject tutorialNormalArrow1_1;
    [SerializeField]
    GameObject tutorialNormalArrow2_1;

    [SerializeField]
    GameObject tutorialStageSelectExplanDialog;

    public float tutorialDelayTime = 1f;

    #endregion

    /// <summary>
    /// Receives LoginBonusSend from TutorialChack whenever the stage-select explanation flag is
    /// already set.
    /// </summary>
    [SerializeField]
    LoginBonusManager lbm;

    [Header("----- Debug -----")]
    [SerializeField]
    Text starCountText;
    /// <summary>
    /// Star count and stage shown by the debug star tool. DebugStarAdd steps them, and the debug
    /// clear tools reload them from SaveData.
    /// </summary>
    int star;
    int debugNowStage = 1;
    /// <summary>
    /// While true, Update calls DebugStarAdd every frame, so one star is added per frame until the
    /// last stage is reached.
    /// </summary>
    bool addFlag = false;
    [SerializeField]
    Text scoreCountText;

    [SerializeField]
    InputField stargeNumInput;

    [SerializeField]
    Text debugText;

    [SerializeField]
    InputField debugStageMax;

    /// <summary>止めるダイアログのリスト</summary>
    [SerializeField]
    List<GameObject> escapeTargetDialogList = new List<GameObject>();
    /// <summary>
    /// When false, EscapeCheck ignores the Escape key. The first tutorial, the cycle and new-map
    /// flows and the clear effect set it false; ClearAnimFlow and EscapeActive set it true again.
    /// </summary>
    bool isEscape = true;

    static bool DebugFirstDialog = true;

    #region ステージ番号
    /// <summary>
    /// 現在のステージ番号が属するワールド番号（1～）
    /// </summary>
    public static int WorldNumber
    {
        get
        {
            // Walks the worlds in order and adds each world's stage count to a running total. It
            // returns the 1-based index of the first world whose total reaches the stage number.
            // With counts 30 and 40, stage 45 fails at 30 and matches at 70, giving 2. A stage
            // beyond every world returns 0.
            int worldNum = 0;
            int stageNum = GameController.StageNumber;
            int total = 0;

            for (int i = 0; i < StageSelectData.stageData.GetLength(0); i++)
            {
                string[] worldData = StageSelectData.stageData[i];

                // ワールド内のステージ数（order_idの最大値）
                int max = 0;
                // Starts at 1 because row 0 of each world is the width,height,name header. A
                // world's stage count is the largest order id found in its block rows.
                for (int j = 1; j < worldData.Length; j++)
                {
                    // Only the first comma field holds order ids, joined by '_'. A row such as
                    // "12_13,..." counts both ids, and a non-numeric id makes int.Parse throw.
                    string[] ids = worldData[j].Split(',')[0].Split('_');
                    for (int k = 0; k < ids.Length; k++)
                    {
                        int id = int.Parse(ids[k]);
                        if (max < id)
                        {
                            max = id;
                        }
                    }
                }

                total += max;
                if (stageNum <= total)
                {
                    worldNum = i + 1;
                    break;
                }
            }

            return worldNum;
        }
    }

    /// <summary>
    /// 現在のステージ番号のワールド内での番号
    /// </summary>
    public static int SubNumber
    {
        get { return GetSubNumber(GameController.StageNumber); }
    }

    /// <summary>
    /// 指定したステージ番号のワールド内での番号
    /// </summary>
    public static int GetSubNumber(int num)
    {
        // Same walk as WorldNumber, but it tests before adding the current world, so it returns
        // the offset inside the matching world. With counts 30 and 40, 45 skips world 1 (total
        // becomes 30) and matches world 2, giving 15. Numbers past every world return 0, and zero
        // or negative numbers match the first world and come back unchanged.
        int subNum = 0;
        int total = 0;

        for (int i = 0; i < StageSelectData.stageData.GetLength(0); i++)
        {
            string[] worldData = StageSelectData.stageData[i];

            // ワールド内のステージ数（order_idの最大値）
            int max = 0;
            for (int j = 1; j < worldData.Length; j++)
            {
                string[] ids = worldData[j].Split(',')[0].Split('_');
                for (int k = 0; k < ids.Length; k++)
                {
                    int id = int.Parse(ids[k]);
                    if (max < id)
                    {
                        max = id;
                    }
                }
            }

            if (num <= total + max)
            {
                subNum = num - total;
                break;
            }
            total += max;
        }

        return subNum;
    }
    #endregion

    void Start()
    {
        // Only raises OutProgress to 2 and never lowers a higher value.
        if (SaveData.OutProgress < 2)
        {
            SaveData.OutProgress = 2;
        }

        // Seeds the debug star display from the best stage reached so far.
        debugNowStage = SaveData.BestStageNum;
        star = SaveData.StarLoad(debugNowStage);
        debugObj.SetActive(GameController.DebugMode);

        // Pinch zoom in PlayerControl needs two simultaneous touches.
        Input.multiTouchEnabled = true;

        // クリア率を取得
        StageSelectData ssd = new StageSelectData();
        releseRateText.text = ssd.StageClearRate(SaveData.SelectWorld) + "%";

        starCountText.text = "Stage " + debugNowStage + "\nstar " + star;
        scoreCountText.text = "Score\n" + SaveData.CycleBestScore;

        SoundManager.PlayBgm(SoundName.Bgm.BGM_StageSelect);

        // ワールド切り替えと同じくマップを生成（演出なし）
        StageSelectDataLode();
        CreateBlock();
        CreateCat();
        EspandSizeMaxSet();
        // Starts fully zoomed out, where the pan range computed in PlayerControl is zero.
        mainCamera.orthographicSize = espandSizeMax;

        // 初回はワールドタイトル＆ダイアログ、以降はクリア演出チェック
        if (SaveData.TutorialStageSelect == 0)
        {
            ShowTutorialFirst();
        }
        else
        {
            ClearAnimChack();
        }
    }

    void Update()
    {
        // Debug keys are read first. Escape is handled after the optional per-frame star add.
        DebugUpdate();

        if (addFlag)
        {
            DebugStarAdd();
        }

        EscapeCheck();
    }

    #region ステージデータ読み込み
    /// <summary>
    /// 選択中のワールドのステージ情報を読み込む
    /// </summary>
    void StageSelectDataLode()
    {
        // SelectWorld is a 0-based index into stageData and openStageData, whereas WorldNumber is
        // 1-based.
        StageSelectData ssd = new StageSelectData();
        totleMax = ssd.TotleOrderIdMax(SaveData.SelectWorld);

        int world = SaveData.SelectWorld;
        StringToStageData(StageSelectData.stageData[world]);
        StringToDecoOpenData(StageSelectData.openStageData[world]);
    }

    /// <summary>
    /// 文字列からブロックデータを作成
    /// </summary>
    void StringToStageData(string[] strings)
    {
        // 1行目　横数,縦数,ワールド名
        string[] header = strings[0].Split(',');
        // Header fields give the grid width and height; CreateBlock later needs width times height
        // block rows after the header.
        widthMax = int.Parse(header[0]);
        heightMax = int.Parse(header[1]);
        if (header.Length > 2) worldName = header[2];

        // Appends to stageDataList without clearing it, so each caller must clear the list before
        // loading another world. For example, "3_4,2,1,0.5" gives order ids [3,4], front 2, back
        // 1, pos 0.5, scale 1, and zero delay, float range and float speed.
        for (int i = 1; i < strings.Length; i++)
        {
            string[] values = strings[i].Split(',');

            // order_id は "_" 区切りで複数
            string[] ids = values[0].Split('_');
            List<int> orderIds = new List<int>();
            for (int j = 0; j < ids.Length; j++)
            {
                orderIds.Add(int.Parse(ids[j]));
            }

            int front = int.Parse(values[1]);
            int back = int.Parse(values[2]);
            float pos = float.Parse(values[3]);

            float scale = 1f;
            // With 5 or more fields, the fifth is scale. The float delay, range and speed follow only
            // when more fields are present.
            if (values.Length >= 5)
            {
                scale = float.Parse(values[4]);
            }
            float delayTime = 0f;
            if (values.Length > 5)
            {
                delayTime = float.Parse(values[5]);
            }
            float floatRange = 0f;
            if (values.Length > 6)
            {
                floatRange = float.Parse(values[6]);
            }
            float floatSpeed = 0f;
            if (values.Length > 7)
            {
                floatSpeed = float.Parse(values[7]);
            }

            stageDataList.Add(new BlockData(orderIds, front, back, pos, scale, delayTime, floatRange, floatSpeed));
        }
    }

    /// <summary>
    /// 文字列から装飾の開放データを作成
    /// </summary>
    void StringToDecoOpenData(string[] strings)
    {
        // Each row becomes one list of stage ids, and row i belongs to block i. An empty field
        // becomes 0, so ",5" gives [0,5], and an empty row gives [0].
        for (int i = 0; i < strings.Length; i++)
        {
            List<int> openIds = new List<int>();
            string[] values = strings[i].Split(',');

            for (int j = 0; j < values.Length; j++)
            {
                if (!string.IsNullOrEmpty(values[j]))
                {
                    openIds.Add(int.Parse(values[j]));
                }
                else
                {
                    openIds.Add(0);
                }
            }

            decoOpenDataList.Add(openIds);
        }
    }
    #endregion

    #region ブロック生成
    /// <summary>
    /// ステージブロックを生成
    /// </summary>
    void CreateBlock()
    {
        // Hides the prototype so only the clones appear; each clone is explicitly activated below.
        blockOrigin.gameObject.SetActive(false);

        int num = 0;
        // Row-major order, so a block's index is height * widthMax + width; stageDataList,
        // decoOpenDataList and blockList are all indexed this way.
        for (int height = 0; height < heightMax; height++)
        {
            for (int width = 0; width < widthMax; width++)
            {
                StageBlock set = Instantiate(blockOrigin);

                set.transform.SetParent(blockParent.transform);
                set.transform.localScale = blockOrigin.transform.localScale;
                set.gameObject.SetActive(true);

                // Isometric layout: x = (width - height) * offset.x and y = (width + height) *
                // offset.y. Depth drops by 1 per row and 0.1 per column, so each tile gets its own
                // depth. With offset (0.5, 0.25), width 2 and height 1 give (0.5, 0.75, -1.2).
                set.transform.localPosition = new Vector3(height * -offset.x + width * offset.x, height * offset.y + width * offset.y, -height + -width * 0.1f);

                set.SetInfo(stageDataList[num]);
                blockList.Add(set);

                // Must run after the block is added, because the decoration check indexes
                // blockList[num].
                DecorationChackAndPut(num);

                num++;
            }
        }

        // 全体を中央に寄せる
        blockParent.transform.localPosition = new Vector3(0f, ((heightMax - 1) * offset.y + (widthMax - 1) * offset.y) * 0.5f * -1f, 0f);
    }

    /// <summary>
    /// 装飾を出すかチェックして配置する
    /// </summary>
    public void DecorationChackAndPut(int num)
    {
        // The first id in the list names the stage whose first-open record decides whether the
        // unlock animation plays. All listed ids are turned into global numbers by adding
        // totleMax.
        int[] openIds = decoOpenDataList[num].ToArray();
        bool open = true;
        int firstId = openIds[0];

        // 対象のステージが全てスター3か
        for (int i = 0; i < openIds.Length; i++)
        {
            // Any listed stage with fewer than 3 stars leaves the decoration hidden.
            if (SaveData.StarLoad(totleMax + openIds[i]) != 3)
            {
                open = false;
                break;
            }
        }

        if (open)
        {
            blockList[num].DecorationActive(true);

            // 現在のステージの装飾か
            if (GameController.StageNumber == totleMax + firstId && blockList[num].DecorationClone != null)
            {
                blockList[num].DecorationActive(false);

                if (SaveData.DecoFirstLoad(totleMax + firstId) == 0)
                {
                    if (SaveData.OpenStarLoad(GameController.StageNumber) == SaveData.StarLoad(GameController.StageNumber))
                    {
                        blockList[num].DecorationActive(true);
                        SaveData.DecoFirstRecord(totleMax + firstId, 1);
                        blockList[num].DecorationClone.Open();
                    }
                }
                else
                {
                    blockList[num].DecorationActive(true);
                    blockList[num].DecorationClone.Normal();
                }
            }
            else if (blockList[num].DecorationClone != null)
            {
                if (SaveData.DecoFirstLoad(totleMax + firstId) == 0)
                {
                    if (SaveData.OpenStarLoad(GameController.StageNumber) == SaveData.StarLoad(GameController.StageNumber))
                    {
                        SaveData.DecoFirstRecord(totleMax + firstId, 1);
                        blockList[num].DecorationClone.Open();
                    }
                }
                else if (!blockList[num].DecorationClone.IsOpen)
                {
                    blockList[num].DecorationActive(true);
                    blockList[num].DecorationClone.Normal();
                }
            }
        }
        else
        {
            blockList[num].DecorationActive(false);
        }
    }

    /// <summary>
    /// 指定ブロックのステージに関わる装飾を非表示にする
    /// </summary>
    /// <returns>非表示にしたブロックの番号</returns>
    public List<int> DecorationOff(int num)
    {
        // Hides every decoration whose unlock list contains the first order id of block num. It
        // compares raw in-world ids, without totleMax, and resets each matching first-open record
        // to 0 so the Open animation can play again. A block is listed once for each matching id,
        // so duplicate ids add it more than once.
        List<int> offList = new List<int>();

        for (int i = 0; i < heightMax * widthMax; i++)
        {
            int[] openIds = decoOpenDataList[i].ToArray();
            int firstId = openIds[0];

            for (int j = 0; j < openIds.Length; j++)
            {
                if (openIds[j] == blockList[num].Data.order_id[0])
                {
                    blockList[i].DecorationActive(false);
                    offList.Add(i);
                    SaveData.DecoFirstRecord(totleMax + firstId, 0);
                }
            }
        }

        return offList;
    }
    #endregion

    #region カメラ操作
    /// <summary>
    /// タッチでのカメラ操作
    /// </summary>
    public void PlayerControl()
    {
        // Two touches zoom; one touch pans. The pan range clamp below runs in both cases.
        if (Input.touchCount == 2)
        {
            // ピンチで拡縮
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Positive when the fingers move together, which grows the size and zooms out. A
            // distance that goes from 200 to 300 pixels gives -100 * 0.01 = -1 size.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            mainCamera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
            if (mainCamera.orthographicSize > espandSizeMax)
            {
                mainCamera.orthographicSize = espandSizeMax;
            }
            mainCamera.orthographicSize = Mathf.Max(mainCamera.orthographicSize, espandSizeMin);
        }
        else if (Input.touchCount == 1)
        {
            // ドラッグで移動
            if (Input.GetMouseButtonDown(0))
            {
                mousePos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
            }
            if (Input.GetMouseButton(0))
            {
                Vector3 nowPos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                Vector3 diff = nowPos - mousePos;
                mainCamera.transform.localPosition += new Vector3(-diff.x, -diff.y, 0f);
                // Samples again after the camera has moved, so the stored point matches the
                // shifted view and the next frame's difference measures only new finger motion.
                mousePos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
            }
        }

        // カメラサイズに応じて移動範囲を制限
        float sizeRange = espandSizeMax - espandSizeMin;
        // Runs from 0 at espandSizeMax to 1 at espandSizeMin; with 5.5 and 2.5, size 4 gives 0.5
        // and so half of flickMax and flickMin. It needs the two limits to differ.
        float rate = (espandSizeMax - mainCamera.orthographicSize) / sizeRange;
        Vector2 max = flickMax * rate;
        Vector2 min = flickMin * rate;

        Vector3 camPos = mainCamera.transform.localPosition;
        if (camPos.x > cameraStartPos.x + max.x)
        {
            camPos.x = cameraStartPos.x + max.x;
        }
        if (camPos.x < cameraStartPos.x + min.x)
        {
            camPos.x = cameraStartPos.x + min.x;
        }
        if (camPos.y > cameraStartPos.y + max.y)
        {
            camPos.y = cameraStartPos.y + max.y;
        }
        if (camPos.y < cameraStartPos.y + min.y)
        {
            camPos.y = cameraStartPos.y + min.y;
        }
        mainCamera.transform.localPosition = camPos;
    }

    /// <summary>
    /// マウスでのカメラ操作
    /// </summary>
    public void EditorControl()
    {
        // ホイールで拡縮
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        // Zoom by wheel, clamped to the same limits as the pinch.
        if (scroll != 0f)
        {
            mainCamera.orthographicSize += scroll * orthoZoomSpeedMouse;
            if (mainCamera.orthographicSize > espandSizeMax)
            {
                mainCamera.orthographicSize = espandSizeMax;
            }
            mainCamera.orthographicSize = Mathf.Max(mainCamera.orthographicSize, espandSizeMin);
        }

        // ドラッグで移動
        if (Input.GetMouseButtonDown(0))
        {
            mousePos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        }
        if (Input.GetMouseButton(0))
        {
            Vector3 nowPos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
            // Unlike the touch path, the drag here is scaled by flickSpeed.
            Vector3 diff = (nowPos - mousePos) * flickSpeed;
            mainCamera.transform.localPosition += new Vector3(-diff.x, -diff.y, 0f);
            mousePos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        }

        // カメラサイズに応じて移動範囲を制限
        float sizeRange = espandSizeMax - espandSizeMin;
        float rate = (espandSizeMax - mainCamera.orthographicSize) / sizeRange;
        Vector2 max = flickMax * rate;
        Vector2 min = flickMin * rate;

        Vector3 camPos = mainCamera.transform.localPosition;
        if (camPos.x > cameraStartPos.x + max.x)
        {
            camPos.x = cameraStartPos.x + max.x;
        }
        if (camPos.x < cameraStartPos.x + min.x)
        {
            camPos.x = cameraStartPos.x + min.x;
        }
        if (camPos.y > cameraStartPos.y + max.y)
        {
            camPos.y = cameraStartPos.y + max.y;
        }
        if (camPos.y < cameraStartPos.y + min.y)
        {
            camPos.y = cameraStartPos.y + min.y;
        }
        mainCamera.transform.localPosition = camPos;
    }
    #endregion

    public void ChangeMoveFlag(bool value)
    {
    }

    /// <summary>
    /// ワールド切り替え処理
    /// </summary>
    public void ChangeWorld()
    {
        StartCoroutine(ChangeingWorld());
    }

    /// <summary>
    /// Everything between the transition's start and end runs while the overlay covers the screen.
    /// inputCover stays up until the overlay is hidden again.
    /// </summary>
    IEnumerator ChangeingWorld()
    {
        // 入力カバーを表示
        inputCover.SetActive(true);

        // ワールド切り替え演出を表示
        pcwm.gameObject.SetActive(true);
        pcwm.MoveStart();
        yield return null;

        // 演出内容の開始表示が終わるまで待つ
        while (!pcwm.ChackIsStartFinish())
        {
            yield return null;
        }

        // 更新データがあるか
        if (blockList.Count > 0)
        {
            // 配列にある物を全部削除
            foreach (var item in blockList)
            {
                Destroy(item.gameObject);
            }
        }
        blockList.Clear();
        stageDataList.Clear();
        decoOpenDataList.Clear();

        // 更新データがあるか
        if (catList.Count > 0)
        {
            // 配列にある猫を全部削除
            foreach (var item in catList)
            {
                Destroy(item.gameObject);
            }
        }
        catList.Clear();

        // ステージ情報を取得（ StageSelectData.stageData[SaveData.SelectWorld] ）
        StageSelectDataLode();
        // ステージブロックを生成
        CreateBlock();
        // 猫を生成
        CreateCat();

        // catList[0] is the cat CreateCat has just added; its speech is stopped until the
        // transition ends.
        yield return null;

        // セリフ止める
        if (catList[0] != null)
        {
            catList[0].stageSelectCatText.SerifStop();
        }

        // クリア率を取得
        StageSelectData ssd = new StageSelectData();
        releseRateText.text = ssd.StageClearRate(SaveData.SelectWorld) + "%";

        // 背景をリロード
        stageSelectBGManager.Relode();

        // カメラサイズの拡大を調整
        EspandSizeMaxSet();
        // カメラをエリアを見切れなくする場所まで戻す
        mainCamera.orthographicSize = espandSizeMax;
        // Resets the camera to fully zoomed out at the start position, where no panning is
        // allowed.
        mainCamera.transform.localPosition = cameraStartPos;

        #region オープニングアニメーション再生 → クリア
        // ワールドタイトルを最初に表示するか
        if (SaveData.WorldTitleShowLoad(SaveData.SelectWorld) == 0)
        {
            mainCamera.orthographicSize = espandSizeMax;
        }
        #endregion

        yield return null;

        // 演出内容の終了表示をはじめる
        pcwm.MoveEnd();

        // 演出内容の終了表示が終わるまで待つ
        while (!pcwm.ChackIsEndFinish())
        {
            yield return null;
        }

        // ワールド切り替え演出を非表示
        pcwm.gameObject.SetActive(false);

        // 入力カバーを非表示
        inputCover.SetActive(false);

        #region オープニングアニメーション
        // ワールドタイトルを最初に表示するか
        if (SaveData.WorldTitleShowLoad(SaveData.SelectWorld) == 0)
        {
            worldTitleText.text = worldName;
            var hash = Animator.StringToHash("WorldTitle");
            worldTitle.gameObject.SetActive(true);
            worldTitle.Play(hash);
            // One frame passes so the Play call takes effect before WaitForAnimation checks the
            // Animator.
            yield return null;

            yield return new WaitForAnimation(worldTitle);
            worldTitle.gameObject.SetActive(false);
        }
        #endregion

        // セリフ再開
        if (catList[0] != null)
        {
            catList[0].stageSelectCatText.SerifRestart();
        }

        yield return null;
    }

    /// <summary>
    /// 猫関連の処理
    /// ドリームクリスタル使用後のnullエラー回避
    /// </summary>
    void CreateCat()
    {
        // Clones are created from the hidden prototype and placed at the scene root, keeping the
        // prototype's scale.
        cat.gameObject.SetActive(false);

        StageSelectCat set = Instantiate(cat);

        // スケールを合わせる
        set.transform.localScale = cat.transform.localScale;

        set.gameObject.SetActive(true);

        // 猫の初期設定
        set.SetInfo(blockList, widthMax, heightMax,
            SaveData.OpenStarLoad(GameController.StageNumber) < SaveData.StarLoad(GameController.StageNumber) && SaveData.SelectWorld + 1 == WorldNumber);

        catList.Add(set);
    }

    /// <summary>
    /// 言語変更通知
    /// </summary>
    public void CatChangeLanguage()
    {
        // 猫がいる場合
        if (catList[0] != null)
        {
            // セリフ再開
            catList[0].stageSelectCatText.SerifRestart();
        }
    }

    #region 前に進むアニメーション、ボタン群表示用
    /// <summary>
    /// 通常路ステージ踏破時と、踏破済のステージをクリックした時に使用
    /// ボタン群を表示させる
    /// </summary>
    public void OpenNomalStageDialog()
    {
        normalStage.SetActive(true);   // 通常階踏破時のあれこれを呼び出し
    }
    #endregion


    #region チュートリアル
    /// <summary>
    /// チュートリアル用
    /// 各チュートリアルを表示する基準となる
    /// </summary>
    void TutorialChack()
    {
        // ステージセレクト初イベントを挑戦前に踏破しているか
        if (SaveData.TutorialStageSelectExplan != 0)
        {
            // Runs before the branches, so once the explanation flag is set, every later check
            // sends the login bonus.
            lbm.LoginBonusSend();
        }

        // ８０面まで踏破したか＆１回も表示していないか
        if (SaveData.BestStageNum >= newMapRelease && SaveData.TutorialNewMap <= 1)
        {
            // 表示する
            ShowTutorialNewMap();
        }
        // ２０面まで踏破したか＆１回も表示していないか
        else if (SaveData.BestStageNum >= cycleRelease && SaveData.TutorialCycle <= 1)
        {
            // 表示する
            ShowTutorialCycle();
        }
        // ステージセレクト初イベントを挑戦前に踏破しているか
        else if (SaveData.TutorialStageSelectExplan == 0)
        {
            SaveData.TutorialStageSelectExplan = 1;
            tutorialStageSelectExplanDialog.SetActive(true);
        }
        else
        {
            // ステージを最大まで踏破済みか
            if (NextFlg)
            {
                // 通常路押下済みか
                if (SaveData.BestStageNum < SaveData.TutorialNormalArrow)
                {
                    tutorialNormalArrow2_1.SetActive(true);
                }

                OpenNomalStageDialog();   // 通常階踏破時のあれこれを呼び出し
            }
            else
            {
                // 通常路押下済みか
                if (SaveData.BestStageNum < SaveData.TutorialNormalArrow)
                {
                    tutorialNormalArrow1_1.SetActive(true);
                }
            }
        }
    }

    #region ワールド初めてアニメーション
    /// <summary>
    /// チュートリアル1　③
    /// ワールド初めて。ワールドタイトル＆ダイアログ
    /// </summary>
    void ShowTutorialFirst()
    {
        // Escape stays disabled until something calls EscapeActive; the coroutine does not turn it
        // back on.
        isEscape = false;
        StartCoroutine(TutorialFirstShow());
    }

    public void TutorialFirstEnd()
    {
        // Makes the next Start take the clear-check path instead of the first tutorial.
        SaveData.TutorialStageSelect = 1;
    }

    IEnumerator TutorialFirstShow()
    {
        inputCover.SetActive(true);

        // ワールドタイトルを最初に表示するか
        if (SaveData.WorldTitleShowLoad(SaveData.SelectWorld) == 0)
        {
            // Waits half a second at full zoom-out before the world title plays.
            mainCamera.orthographicSize = espandSizeMax;
            yield return new WaitForSeconds(0.5f);
            worldTitleText.text = worldName;
            var hash = Animator.StringToHash("WorldTitle");
            worldTitle.gameObject.SetActive(true);
            worldTitle.Play(hash);
            yield return null;

            yield return new WaitForAnimation(worldTitle);
            worldTitle.gameObject.SetActive(false);
        }

        inputCover.SetActive(false);
        tutorialFirstDialog.SetActive(true);

        // Raises OutProgress to 3 and never lowers it.
        if (SaveData.OutProgress < 3)
        {
            SaveData.OutProgress = 3;
        }

        yield return null;
    }
    #endregion

    #region 20面到達　→　コンテニューについて表示
    /// <summary>
    /// チュートリアル１　④
    /// ステージを20面に来た時に表示するダイアログ
    /// リトライ説明
    /// </summary>
    void ShowTutorialCycle()
    {
        // 初回の場合
        if (SaveData.TutorialCycle == 0)
        {
            // Clearing NextFlg means the normal-stage dialog is not opened while the cycle
            // tutorial is shown for the first time.
            NextFlg = false;      // 鍵表示OFF
            ChangeMoveFlag(false);

            inputCover.SetActive(true);

            StartCoroutine(TutorialCycleFlow());
        }
        // 初回じゃない場合
        else
        {
            tutorialCycle_1_2.SetActive(true);

            // ステージを最大まで踏破済みか
            if (NextFlg)
            {
                // 通常路押下済みか
                if (SaveData.BestStageNum < SaveData.TutorialNormalArrow)
                {
                    tutorialNormalArrow2_1.SetActive(true);
                }

                OpenNomalStageDialog();   // 通常階踏破時のあれこれを呼び出し
            }
        }
    }

    IEnumerator TutorialCycleFlow()
    {
        ChangeMoveFlag(true);
        inputCover.SetActive(false);
        isEscape = false;

        tutorialCycleDialog.SetActive(true);

        // Moving the record to 1 means the next check shows tutorialCycle_1_2 instead of replaying
        // this flow.
        if (SaveData.TutorialCycle < 1)
        {
            SaveData.TutorialCycle = 1;
        }

        yield return null;
    }
    #endregion

    #region 80面到達　→　たのしいプランツ　1鉢 管理人募集中についてのダイアログ
    /// <summary>
    /// チュートリアル1　⑤。
    /// ステージを80面に来た時に表示するダイアログ
    /// 新施設の提案
    /// </summary>
    void ShowTutorialNewMap()
    {
        // 初回の場合
        if (SaveData.TutorialNewMap == 0)
        {
            ChangeMoveFlag(false);

            inputCover.SetActive(true);

            StartCoroutine(TutorialNewMapFlow());
        }
        // 初回じゃない場合
        else
        {
            tutorialNewMap_3_1.SetActive(true);
        }
    }

    IEnumerator TutorialNewMapFlow()
    {
        ChangeMoveFlag(true);

        inputCover.SetActive(false);
        isEscape = false;

        tutorialNewMapDialog.SetActive(true);

        // 次がある場合
        if (SaveData.SelectWorld + 1 < worldIconSpreites.Length)
        {
            worldIcon.sprite = worldIconSpreites[SaveData.SelectWorld + 1];
        }

        if (SaveData.TutorialNewMap < 1)
        {
            SaveData.TutorialNewMap = 1;
        }

        yield return null;
    }
    #endregion
    #endregion


    #region ステージクリア演出
    /// <summary>
    /// クリア演出を行うかチェック
    /// クリア時に行う演出
    /// </summary>
    void ClearAnimChack()
    {
        // ベストスコアより、現在値が高いか ＆ 現在表示しているワールド、クリアシーンで使用したワールドが同じか
        if (SaveData.OpenStarLoad(GameController.StageNumber) < SaveData.StarLoad(GameController.StageNumber) && SaveData.SelectWorld + 1 == WorldNumber)
        {
            StartCoroutine(ClearAnimFlow());
        }
        else
        {
            // チュートリアルチェック
            TutorialChack();
        }
    }

    IEnumerator ClearAnimFlow()
    {
        // Marks the window in which the skip buttons may change Time.timeScale.
        clearEffecting = true;

        // 入力カバーを表示
        inputCover.SetActive(true);

        // クリア演出用とゲームスキップ用のボタンを表示
        clearSkipButton.SetActive(true);

        isEscape = false;

        // 猫セリフ止める
        catList[0].stageSelectCatText.enabled = false;

        // カメラ演出用の情報取得
        startCameraPos = mainCamera.transform.position;
        startCameraSize = mainCamera.orthographicSize;
        // The first camera move runs to completion before the cat's open animation is polled.
        yield return StartCoroutine(ClearAnimCameraFirstMove());

        // 猫演出終了まで待機
        while (!catList[0].openAnimEnd)
        {
            yield return null;
        }

        // ワールドクリア、全ステージスター3クリアしているか -----
        StageSelectData ssd = new StageSelectData();
        // min is the stage offset of the selected world and totle its stage count; with offset 30
        // and count 40, global stages 31 to 70 are checked.
        int min = ssd.TotleOrderIdMax(SaveData.SelectWorld);
        int totle = ssd.OrderIdMaxArrey[SaveData.SelectWorld];
        bool clearChack = true;     // クリアの確認用のフラグ
        bool allClearChack = true;  // 全面スターを取っているかの確認用のフラグ
        // 今選択しているワールドに応じた、全ステージ数
        for (int i = min; i < min + totle; i++)
        {
            // 保存しているスターの数が 0
            if (SaveData.StarLoad(i + 1) == 0)
            {
                clearChack = false;
            }
            // 保存しているスターの数が 3 じゃないか
            if (SaveData.StarLoad(i + 1) != 3)
            {
                allClearChack = false;
            }
        }

        // When an achievement animation is still to play, the second move returns to the starting
        // size and CameraMoveDefault zooms out later. Otherwise the second move zooms straight out
        // to espandSizeMax.
        if ((allClearChack && SaveData.AllClearAchieveLoad(SaveData.SelectWorld) == 0) || (clearChack && SaveData.ClearAchieveLoad(SaveData.SelectWorld) == 0))
        {
            secondTargetCameraSize = startCameraSize;
        }
        else
        {
            secondTargetCameraSize = espandSizeMax;
        }
        // カメラ　２回目の移動演出
        yield return StartCoroutine(ClearAnimCameraSecondMove());

        // ステージ演出が終了まで待機
        while (true)
        {
            bool openEnd = true;

            for (int i = 0; i < blockList.Count; i++)
            {
                // 柵の生成があり、開くアニメーション中かのFlagがTrue
                if (blockList[i].DecorationClone != null && blockList[i].DecorationClone.IsOpen)
                {
                    openEnd = false;
                }
            }

            if (openEnd)
            {
                break;
            }

            yield return null;
        }

        // クリア演出して、再生後
        if (allClearChack)
        {
            // クリアアニメーションを見たか
            if (SaveData.AllClearAchieveLoad(SaveData.SelectWorld) == 0)
            {
                // The flag is written before the animation plays, so leaving mid-animation still
                // counts as seen.
                SaveData.AllClearAchieveRecord(SaveData.SelectWorld, 1);
                // アニメーション再生
                var hash = Animator.StringToHash("All Stage Perfect Animation");
                allStageClearAchieve.gameObject.SetActive(true);
                allStageClearAchieve.Play(hash);
                SoundManager.PlaySe(SoundName.Se.ME_MapClear);
                yield return null;

                yield return new WaitForAnimation(allStageClearAchieve);
                allStageClearAchieve.gameObject.SetActive(false);
                yield return StartCoroutine(CameraMoveDefault());
            }
        }
        else if (clearChack)
        {
            // クリアアニメーションを見たか
            if (SaveData.ClearAchieveLoad(SaveData.SelectWorld) == 0)
            {
                SaveData.ClearAchieveRecord(SaveData.SelectWorld, 1);
                // アニメーション再生
                var hash = Animator.StringToHash("World Clear Animation");
                worldClearAchieve.gameObject.SetActive(true);
                worldClearAchieve.Play(hash);
                SoundManager.PlaySe(SoundName.Se.ME_MapClear);
                yield return null;

                yield return new WaitForAnimation(worldClearAchieve);
                worldClearAchieve.gameObject.SetActive(false);
                yield return StartCoroutine(CameraMoveDefault());
            }
        }

        // セリフ再開
        catList[0].stageSelectCatText.enabled = true;

        // 入力カバーを非表示
        inputCover.SetActive(false);
        // クリア演出用、ゲームスキップ用のボタンを非表示
        clearSkipButton.SetActive(false);

        isEscape = true;

        // チュートリアルチェック
        TutorialChack();

        // Restores normal speed in case the skip button was still held when the effect ended.
        Time.timeScale = 1f;
        clearEffecting = false;
    }

    /// <summary>
    /// Moves from the captured camera pose to a close-up on the cat with quadratic ease-in. At half
    /// the time, rate² is 0.25, so the camera has covered a quarter of the distance. This move sets
    /// the world position, whereas CameraMoveDefault sets the local position.
    /// </summary>
    IEnumerator ClearAnimCameraFirstMove()
    {
        float timer = 0.0f;

        // 現在のカメラ座標
        Vector3 startPos = startCameraPos;
        // 猫座標
        Vector3 targetPos = new Vector3(catList[0].gameObject.transform.position.x, catList[0].gameObject.transform.position.y, startCameraPos.z) + clearCatCameraOffset;
        // 現在のカメラサイズ
        float startSize = startCameraSize;
        // 目標カメラサイズ
        float targetSize = targetCameraSize;    // カメラサイズ規定

        while (true)
        {
            // タイマー
            timer += Time.deltaTime;
            // Clamping the timer puts the last frame exactly on the target; the loop exits after
            // that frame has been shown.
            if (timer >= clearCameraMoveTime)
            {
                timer = clearCameraMoveTime;
            }

            // 移動割合
            float rate = timer / clearCameraMoveTime;

            #region 座標移動
            Vector3 subPos = targetPos - startPos;

            mainCamera.transform.position = startPos + (subPos * rate * rate);
            #endregion

            #region カメラサイズ変更
            float subSize = targetSize - startSize;

            mainCamera.orthographicSize = startSize + (subSize * rate * rate);
            #endregion

            yield return null;

            if (timer >= clearCameraMoveTime)
            {
                break;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Starts from a freshly computed cat framing and from targetCameraSize, not from the camera's
    /// actual pose, so it assumes the first move ended there.
    /// </summary>
    IEnumerator ClearAnimCameraSecondMove()
    {
        float timer = 0.0f;

        // 現在のカメラ座標
        Vector3 startPos = new Vector3(catList[0].gameObject.transform.position.x, catList[0].gameObject.transform.position.y, startCameraPos.z) + clearCatCameraOffset;
        // 目標カメラ座標
        Vector3 targetPos = startCameraPos;

        // 現在のカメラサイズ
        float startSize = targetCameraSize;
        // 目標カメラサイズ
        float targetSize = secondTargetCameraSize;

        while (true)
        {
            // タイマー
            timer += Time.deltaTime;
            if (timer >= clearCameraMoveTime)
            {
                timer = clearCameraMoveTime;
            }

            // 移動割合
            float rate = timer / clearCameraMoveTime;

            #region 座標移動
            Vector3 subPos = targetPos - startPos;

            mainCamera.transform.position = startPos + (subPos * rate * rate);
            #endregion

            #region カメラサイズ変更
            float subSize = targetSize - startSize;

            mainCamera.orthographicSize = startSize + (subSize * rate * rate);
            #endregion

            yield return null;

            if (timer >= clearCameraMoveTime)
            {
                break;
            }
        }
        yield return null;
    }

    // カメラを初期値にする
    IEnumerator CameraMoveDefault()
    {
        float timer = 0.0f;

        // 現在のカメラ座標
        Vector3 startPos = mainCamera.transform.localPosition;
        // 目標カメラ座標
        Vector3 targetPos = cameraStartPos;  // カメラポジション規定

        // 現在のカメラサイズ
        float startSize = mainCamera.orthographicSize;
        // 目標カメラサイズ
        float targetSize = espandSizeMax;    // カメラサイズ規定

        while (true)
        {
            // タイマー
            timer += Time.deltaTime;
            if (timer >= clearCameraMoveTime)
            {
                timer = clearCameraMoveTime;
            }

            // 移動割合
            float rate = timer / clearCameraMoveTime;

            #region 座標移動
            Vector3 subPos = targetPos - startPos;

            mainCamera.transform.localPosition = startPos + (subPos * rate * rate);
            #endregion

            #region カメラサイズ変更
            float subSize = targetSize - startSize;

            mainCamera.orthographicSize = startSize + (subSize * rate * rate);
            #endregion

            yield return null;

            if (timer >= clearCameraMoveTime)
            {
                break;
            }
        }

        yield return null;
    }
    #endregion

    #region その他
    /// <summary>
    /// 閉じるボタンを実装した機能再考中
    /// いまは、どれも閉じない
    /// </summary>
    public void CloseStageSelectExplanDialog()
    {
        // Closing the explanation dialog re-runs the tutorial chain. With the explanation flag now
        // set, it continues with the login bonus and the arrow checks.
        TutorialChack();
    }

    bool IsEscape
    {
        get { return isEscape; }
        set { isEscape = value; }
    }

    /// <summary>
    /// The only public way to turn Escape back on after the first tutorial or the cycle and new-map
    /// dialogs disable it.
    /// </summary>
    public void EscapeActive()
    {
        isEscape = true;
    }

    #region Escapeキー止める処理
    /// <summary>
    /// Escapキーの機能のチェック
    /// </summary>
    void EscapeCheck()
    {
        // エスケープキーとキャンセルボタン
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // そもそも、エスケープ押せるのか
            if (!IsEscape)
            {
                return;
            }

            // エスケープを止める動作
            for (int i = escapeTargetDialogList.Count; i > 0; i--)
            {
                // 配列の中に何も入っていない
                if (escapeTargetDialogList[i - 1] == null)
                {
                    continue;
                }

                if (escapeTargetDialogList[i - 1].activeSelf)
                {
                    DialogOpenClose doc = escapeTargetDialogList[i - 1].GetComponent<DialogOpenClose>();
                    if (doc != null)
                    {
                        doc.Close();
                    }
                    else
                    {
                        escapeTargetDialogList[i - 1].SetActive(false);
                    }
                    return;
                }
            }

            // タイトルに遷移
            SceneChange.FadeInOut("Title");
        }
    }
    #endregion


    #region ゲームスキップ
    /// <summary>
    /// クリア演出で使用するスキップ機能
    /// </summary>
    public void AnimationSkipButton()
    {
        // Ignored outside the clear effect; DebugAnimationSkipButton changes the speed without
        // this check.
        if (clearEffecting)
        {
            Time.timeScale = skipSpeed;
        }
    }

    /// <summary>
    /// クリア演出で使用するスキップ解除機能
    /// </summary>
    public void AnimationDefaltSpeedButton()
    {
        if (clearEffecting)
        {
            Time.timeScale = 1f;
        }
    }
    #endregion


    #region EspandSizeMaxを設定する
    /// <summary>
    /// カメラのズームアウトサイズを決める
    /// </summary>
    void EspandSizeMaxSet()
    {
        // Bounds over the local positions of active blocks only. min starts at 100 and max at
        // zero, and only the x span feeds the result.
        Vector2 min = new Vector2(100f, 100f);
        Vector2 max = Vector2.zero;

        int num = 0;
        // ブロックリストの情報をループ
        // 繰り返し回数　→　縦軸回数
        for (int height = 0; height < heightMax; height++)
        {
            // 繰り返し回数　→　横軸回数
            for (int width = 0; width < widthMax; width++)
            {
                // activeされているか
                if (blockList[num].gameObject.activeSelf)
                {
                    // yだけ 初期値より小さい
                    if (blockList[num].gameObject.transform.localPosition.y < min.y)
                    {
                        min.y = blockList[num].gameObject.transform.localPosition.y;
                    }
                    // xだけ 初期値より小さい
                    if (blockList[num].gameObject.transform.localPosition.x < min.x)
                    {
                        min.x = blockList[num].gameObject.transform.localPosition.x;
                    }

                    // yだけ 初期値より大きい
                    if (blockList[num].gameObject.transform.localPosition.y > max.y)
                    {
                        max.y = blockList[num].gameObject.transform.localPosition.y;
                    }
                    // xだけ 初期値より大きい
                    if (blockList[num].gameObject.transform.localPosition.x > max.x)
                    {
                        max.x = blockList[num].gameObject.transform.localPosition.x;
                    }
                }

                // 生成回数をインクリメント
                num++;
            }
        }
        #region 拡縮限界　計算部分
        // 最大　-　最小　→　ステージの範囲
        float subX = max.x - min.x;

        // 初期設定値が 7.5 → 標準7x7の時の範囲
        // 規定の位置　- ステージの範囲　→　拡縮限界の補正値
        float ex = defaultX - subX;

        // 初期設定値 4.7。
        // 初期サイズ　- 補正値　→　カメラの限界サイズ
        espandSizeMax = defaultCamSize - ex;
        #endregion
    }
    #endregion

    #region DebugMode用
    public void Debug3_3()
    {
        // Rebuilds the grid from an inline 3x3 layout. decoOpenDataList is kept, so decorations
        // are still checked against the current world's lists.
        if (blockList.Count != 0)
        {
            foreach (var item in blockList)
            {
                Destroy(item.gameObject);
            }

            blockList.Clear();

            stageDataList.Clear();
        }

        // These rows have no order_id list of their own, so each tile gets id 1. The header has no
        // name field, so the world's name stays.
        List<string> str = new List<string>(); ;
        str.Add("3,3");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        StringToStageData(str.ToArray());

        CreateBlock();
    }
    public void Debug9_9()
    {
        if (blockList.Count != 0)
        {
            foreach (var item in blockList)
            {
                Destroy(item.gameObject);
            }

            blockList.Clear();

            stageDataList.Clear();
        }

        // Eighty-one rows are needed for a 9x9 grid.
        List<string> str = new List<string>(); ;
        str.Add("9,9");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,2,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        str.Add("1,1,2,0");
        StringToStageData(str.ToArray());

        CreateBlock();
    }
    public void Debug9_9Rand()
    {
        if (blockList.Count != 0)
        {
            foreach (var item in blockList)
            {
                Destroy(item.gameObject);
            }

            blockList.Clear();

            stageDataList.Clear();
        }

        // One header plus 81 random rows. Unity's integer Random.Range excludes its maximum, so
        // ids run 0 to 81, front and back 1 to 2, and position -2 to 1.
        string[] str = new string[82];
        str[0] = "9,9";

        for (int i = 1; i < str.Length; i++)
        {
            int w = Random.Range(0, 82);
            int f = Random.Range(1, 3);
            int b = Random.Range(1, 3);
            int p = Random.Range(-2, 2);

            str[i] = w + "," + f + "," + b + "," + p;
        }

        StringToStageData(str);

        CreateBlock();
    }

    public void DebugChangeStarAddFlag()
    {
        addFlag = !addFlag;
    }

    public void DebugStarAdd()
    {
        // スター3なら次のステージへ
        if (star == 3)
        {
            star = 0;
            debugNowStage++;
        }

        // Past the last stage it steps back, holds 3 stars and stops the per-frame adding.
        if (debugNowStage > StageData.StageMax)
        {
            addFlag = false;
            star = 3;
            debugNowStage--;

            return;
        }

        star++;
        SaveData.StarRecord(debugNowStage, star);

        starCountText.text = "Stage " + debugNowStage + "\nstar " + star;

        // ブロックごとのスターの処理
        for (int i = 0; i < blockList.Count; i++)
        {
            blockList[i].DebugStarAdd();
            DecorationChackAndPut(i);
        }

        // スターがあるならステージの進行を記録する
        if (star >= 1)
        {
            StageSelectData ssd = new StageSelectData();

            // ステージセレクトの総数
            for (int i = 0; i < StageSelectData.stageData.GetLength(0); i++)
            {
                // 対象の最大数
                int num = ssd.OrderIdMaxArrey[i];
                // 積み重ねられている数
                int total = ssd.TotleOrderIdMax(i);

                // デバッグ中のステージ番号が スターが読み込まれるステージ数を越えている場合
                if (debugNowStage > total && debugNowStage <= (total + num))
                {
                    SaveData.NowStageRecord(i, debugNowStage - total);
                    SaveData.BestStageNum = debugNowStage;
                }
            }
        }
    }

    public void DebugStarReset()
    {
        star = 0;
        debugNowStage = 1;

        StageSelectData ssd = new StageSelectData();

        for (int i = 0; i < StageSelectData.stageData.GetLength(0); i++)
        {
            int total = ssd.TotleOrderIdMax(i);
            int num = ssd.OrderIdMaxArrey[i];

            // Clears per-world progress and achievement records, then each stage's stars,
            // first-open and open-star records, using global numbers total + j + 1.
            SaveData.NowStageRecord(i, 0);
            SaveData.AllClearAchieveRecord(i, 0);
            SaveData.ClearAchieveRecord(i, 0);

            for (int j = 0; j < num; j++)
            {
                SaveData.StarRecord(total + j + 1, 0);
                SaveData.DecoFirstRecord(total + j + 1, 0);
                SaveData.OpenStarRecord(total + j + 1, 0);
            }
        }
        starCountText.text = "Stage " + debugNowStage + "\nstar " + star;
        for (int debug = 0; debug < blockList.Count; debug++)
        {
            blockList[debug].DebugStarAdd();
            DecorationChackAndPut(debug);
        }
        SaveData.BestStageNum = 0;
        SaveData.CycleBestScore = 0;
        scoreCountText.text = "Score\n" + SaveData.CycleBestScore;
        GameController.StageNumber = 1;

        // チュートリアルデータ関連のリセット
        for (int i = -1; i < StageData.StageMax; i++)
        {
            // -1 = ステージブランクでのイベント？
            // 1～ = ステージ数
            if (SaveData.TutorialFirstLoad(i) != 0)
            {
                SaveData.TutorialFirstRecord(i, 0);
            }
            if (SaveData.TutorialSecondLoad(i) != 0)
            {
                SaveData.TutorialSecondRecord(i, 0);
            }
        }
        #region 初ステージセレクト
        SaveData.TutorialCycleFirst = 0;
        #endregion

        #region チュートリアル　カイゾウについて
        // 庭数をセーブする
        for (int i = 0; i < PlantManager.generateCount; i++)
        {
            SaveData.PlantTimeRecord(i, string.Empty);      // 秒数の設定
            SaveData.PlantLevelRecord(i, 0);                // Lv0に
            SaveData.PotBubbleCountRecord(i, 0);            // テラリウム中の泡の数
            SaveData.PlantItemRecord(i, GameController.GetAllCountRandom);       // お花の種類をランダムに
        }
        #endregion
        SaveData.TutorialStageFirst = 0;

        // 成績リセットした後に、リロードする
        DebugRelode();
    }
    /// <summary>
    /// ステージ全面　スター3を入れる
    /// </summary>
    public void DebugStageSterAllClear()
    {
        StageSelectData ssd = new StageSelectData();

        for (int i = 0; i < StageSelectData.stageData.GetLength(0); i++)
        {
            int total = ssd.TotleOrderIdMax(i);
            int num = ssd.OrderIdMaxArrey[i];


            SaveData.NowStageRecord(i, num);
            // Every stage gets 3 stars. The last stage of each world gets no open-star record
            // here, so whatever value it already holds is kept.
            for (int j = 0; j < num; j++)
            {
                SaveData.StarRecord(total + j + 1, 3);

                // 最後のステージではない場合
                if (j < num - 1)
                {
                    SaveData.OpenStarRecord(total + j + 1, 3);
                }
            }

            // BestStageNum is only raised, up to the last stage of the last world.
            if (SaveData.BestStageNum < total + num)
            {
                SaveData.BestStageNum = total + num;
            }
        }

        debugNowStage = SaveData.BestStageNum;
        star = SaveData.StarLoad(debugNowStage);
        starCountText.text = "Stage " + debugNowStage + "\nstar " + star;
        for (int debug = 0; debug < blockList.Count; debug++)
        {
            blockList[debug].DebugStarAdd();
            DecorationChackAndPut(debug);
        }

        GameController.StageNumber = debugNowStage;
    }

    public void DebugStageSterRandomClear()
    {
        // 一度成績リセット
        DebugStarReset();

        // ステージセレクトの処理を取得
        StageSelectData ssd = new StageSelectData();

        // ステージセレクトの総数
        for (int i = 0; i < StageSelectData.stageData.GetLength(0); i++)
        {
            // totalにする最大数
            int total = ssd.TotleOrderIdMax(i);
            int num = ssd.OrderIdMaxArrey[i];
            // ステージセレクトのし断の数
            SaveData.NowStageRecord(i, num);

            for (int j = 0; j < num; j++)
            {
                // 乱数でステージの内容を決める(1 ,2,3 =クリア)
                SaveData.StarRecord(total + j + 1, Random.Range(1, 4));

                // 最後のステージではない場合
                if (j < num - 1)
                {
                    SaveData.OpenStarRecord(total + j + 1, Random.Range(1, 4));
                }
            }

            if (SaveData.BestStageNum < total + num)
            {
                SaveData.BestStageNum = total + num;
            }
        }

        debugNowStage = SaveData.BestStageNum;
        star = SaveData.StarLoad(debugNowStage);
        starCountText.text = "Stage " + debugNowStage + "\nstar " + star;
        for (int debug = 0; debug < blockList.Count; debug++)
        {
            blockList[debug].DebugStarAdd();
            DecorationChackAndPut(debug);
        }

        GameController.StageNumber = debugNowStage;
    }

    public void DebugStageSterSelectClear()
    {
        // An empty field does nothing; any other text goes to int.Parse.
        if (string.IsNullOrEmpty(stargeNumInput.text))
        {
            return;
        }

        int inputNum = int.Parse(stargeNumInput.text);

        // 一度成績リセット
        DebugStarReset();

        // ステージセレクトの処理を取得
        StageSelectData ssd = new StageSelectData();

        int totalNum = 0;

        // ステージセレクトの線数
        for (int i = 0; i < StageSelectData.stageData.GetLength(0); i++)
        {
            int total = ssd.TotleOrderIdMax(i);
            int num = ssd.OrderIdMaxArrey[i];

            // Gives stages 1 to inputNum 3 stars each, counting across worlds, and stops both
            // loops once the count passes inputNum. With worlds of 30 and 40 and input 35, world 2
            // ends with 5 stages and stage 35 gets no open-star record. An input of 0 records
            // nothing.
            for (int j = 0; j < num; j++)
            {
                totalNum++;
                if (inputNum < totalNum)
                {
                    break;
                }

                // まず３
                SaveData.StarRecord(total + j + 1, 3);
                SaveData.NowStageRecord(i, j + 1);
                // 今の番号より小さい　＝　最終ステージじゃない
                if (totalNum < inputNum)
                {
                    SaveData.OpenStarRecord(total + j + 1, 3);
                }
                // セーブしているステージ数が現在進行No.進んでいるか調べる
                if (SaveData.BestStageNum < totalNum)
                {
                    SaveData.BestStageNum = totalNum;
                }
            }

            if (inputNum < totalNum)
            {
                break;
            }
        }

        debugNowStage = SaveData.BestStageNum;
        star = SaveData.StarLoad(debugNowStage);
        starCountText.text = "Stage " + debugNowStage + "\nstar " + star;
        for (int debug = 0; debug < blockList.Count; debug++)
        {
            blockList[debug].DebugStarAdd();
            DecorationChackAndPut(debug);
        }

        GameController.StageNumber = debugNowStage;

        // リロードする
        DebugRelode();
    }

    public void DebugExpand()
    {
        // Only sets the pinch fields; the zoom target is espandSizeMin.
        pinchexpand = true;
        pinchVec = -1;

        targetPinchSize = espandSizeMin;
        nowPinchSize = mainCamera.orthographicSize;
    }
    public void DebugDisexpand()
    {
        pinchexpand = true;
        pinchVec = 1;

        targetPinchSize = espandSizeMax;
        nowPinchSize = mainCamera.orthographicSize;
    }

    public void DebugRelode()
    {
        // ステージセレクトを読み込み直す
        SceneChange.FadeInOut(SceneName.StageSelect.ToString());
    }

    public void DebugScoreAdd()
    {
        SaveData.CycleBestScore += 100;

        scoreCountText.text = "Score\n" + SaveData.CycleBestScore;
    }

    /// <summary>
    /// 庭仕様で使用した、nullエラー回避用
    /// </summary>
    public void DebugSetNowTime()
    {
        // 現在時刻を取得
        System.DateTime time = System.DateTime.Now;

        // Writes the current local time, in the culture's default format, to every plant slot.
        for (int i = 0; i < PlantManager.generateCount; i++)
        {
            SaveData.PlantTimeRecord(i, time.ToString());
        }
    }

    /// <summary>
    /// 庭仕様で使用した、nullエラー回避用
    /// </summary>
    public void DebugPlantLevelUp(int num)
    {
        // 現在のレベル取得
        int lv = SaveData.PlantLevelLoad(num);

        // レベルが最大を　超えていないか
        lv++;
        // Cycles through 0, 1, 2 and back to 0.
        if (lv >= 3)
        {
            lv = 0;
        }

        SaveData.PlantLevelRecord(num, lv);
    }

    /// <summary>
    /// 庭仕様で使用した、nullエラー回避用
    /// </summary>
    public void DebugPlantTypeUp(int num)
    {
        // 現在の種類取得
        int lv = SaveData.PlantItemLoad(num);

        // 種類が最大を　超えていないか
        lv++;
        // Cycles through 0, 1, 2 and back to 0, like the level.
        if (lv >= 3)
        {
            lv = 0;
        }

        SaveData.PlantItemRecord(num, lv);
    }

    public void DebugStarStageReset()
    {
        // Resets the debug counters only; no save data is written.
        star = 0;
        debugNowStage = 1;
    }

    /// <summary>
    /// 一発で猫再生成　ドリームクリスタル使用後のnullエラー回避
    /// </summary>
    public void DebugCat()
    {
        // Adds another cat, but catList[0] stays the first one created.
        CreateCat();
    }

    public void EditScene()
    {
        SceneChange.FadeInOut("CreateWorldData");
    }

    public void DebugUpdate()
    {
        // Arrow keys add or use a life or a ticket, only in debug mode.
        if (GameController.DebugMode)
        {
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                SaveData.Life++;
            }
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                LifeManager.LifeUse();
            }
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                SaveData.Ticket++;
            }
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                TicketManager.TicketUse();
            }
        }
    }

    public void DebugAnimationSkipButton()
    {
        Time.timeScale = skipSpeed;
    }

    public void DebugAnimationDefaultButton()
    {
        Time.timeScale = 1f;
    }

    public void DebugDiamond()
    {
        SaveData.Diamond += 70000000;
    }

    public void DebugUseLife()
    {
        LifeManager.LifeUse();
    }

    public void DebugUseTicket()
    {
        TicketManager.TicketUse();
    }

    public void DebugTutorialReset()
    {
        // Clears tutorial records 1 to StageMax and the four stage-select flags; with
        // TutorialStageSelect at 0, the next Start shows the first tutorial.
        for (int i = 0; i < StageData.StageMax; i++)
        {
            // １～ステージ数まで
            SaveData.TutorialFirstRecord(i + 1, 0);
            SaveData.TutorialSecondRecord(i + 1, 0);
        }
        SaveData.TutorialStageSelect = 0;
        SaveData.TutorialCycle = 0;
        SaveData.TutorialNewMap = 0;
        SaveData.TutorialStageSelectExplan = 0;

        DebugRelode();
    }

    public void DebugTutorialFirstSkip()
    {
        TutorialFirstEnd();
        DebugRelode();
    }

    /// <summary>
    /// Debug用　ステージを解放する
    /// </summary>
    public void DebugStageMax()
    {
        int num = int.Parse(debugStageMax.text);

        // After the stage cap is set, the field is forced to "0", so the select-clear that follows
        // effectively only resets progress before the reload.
        StageData.ReleaseStageMax = num;
        stargeNumInput.text = "0";  // ０にしておく

        DebugStageSterSelectClear();

        SceneChange.FadeInOut(SceneName.StageSelect.ToString());
    }
    #endregion
    #endregion
}
