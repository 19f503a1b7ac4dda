/*
 * Stage editor that builds, views and saves a grid of StageBlock clones. Start turns generated
 * default strings into BlockData and decoration lists, then CreateBlock clones blockOrigin once
 * per cell in an isometric layout. Every frame, Update pinch-zooms and drags the camera within
 * fixed bounds. Export writes the grid back as WorldData and DecoData CSV files under the
 * project's Resources/CSV folder. Import rebuilds the grid from the StageSelectData tables, and
 * DebugResize and AddLine reshape it. mapSize, oldMapSize, stageDataList, decoDataList and
 * blockList must agree, and all are walked row-major: y outer, x inner, index y*width+x.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CreateWorldDataManager : MonoBehaviour
{
    /// <summary>
    /// Static copy of the inspector flag, set in Start so other code can read it without a
    /// reference to this component.
    /// </summary>
    public static bool ImportOrderColor = false;

    /// <summary>
    /// Block type written into the second field of every generated default row.
    /// </summary>
    [SerializeField]
    private int defaultBlockType;

    [SerializeField]
    private bool importOrderColor;

    [SerializeField, Space(15), Header("------------------------------------------")]
    private StageBlock blockOrigin;
    [SerializeField]
    private GameObject blockParent;
    /// <summary>
    /// Grid width (x) and height (y). It is overwritten by the first two header fields whenever a
    /// stage string is parsed.
    /// </summary>
    [SerializeField]
    private Vector2Int mapSize = new Vector2Int(9, 9);
    /// <summary>
    /// Size that blockList currently holds. DebugResize reads old blocks with it, so every method
    /// that rebuilds the grid resets it to mapSize.
    /// </summary>
    private Vector2Int oldMapSize = Vector2Int.zero;
    [SerializeField]
    private Vector2 offset = Vector2.zero;

    /// <summary>
    /// One BlockData per cell, in row-major order; CreateBlock and the resize methods index it with
    /// the same counter as the blocks.
    /// </summary>
    private List<BlockData> stageDataList = new List<BlockData>();

    //ステージのブロック保存
    private List<StageBlock> blockList = new List<StageBlock>();

    /// <summary>
    /// One int list per decoration line. Cells take the entry with their own row-major index.
    /// </summary>
    private List<List<int>> decoDataList = new List<List<int>>();


    private bool canMove = true;



    /// <summary>
    /// Finger distance used as the pinch baseline. It is recorded when the second touch begins and
    /// re-recorded after a 400-pixel step or a zoom limit.
    /// </summary>
    private float backDist;
    private bool pinchexpand;
    private float expandSpeed = 0.1f;
    private float espandSizeMax = 5;
    private float espandSizeMin = 2.5f;
    /// <summary>
    /// +1 makes the orthographic size grow (view zooms out), -1 makes it shrink; the animation in
    /// PlayerControl steps by expandSpeed times this each frame.
    /// </summary>
    private float pinchVec = 1f;
    /// <summary>
    /// Orthographic size the animation moves toward. nowPinchSize is the size being applied.
    /// </summary>
    private float targetPinchSize;
    private float nowPinchSize;

    [SerializeField]
    private Camera mainCamera;

    /// <summary>
    /// Bounds the camera's local x and y are clamped to after every frame's input.
    /// </summary>
    [SerializeField]
    private Vector2 flickMax = Vector2.zero;
    [SerializeField]
    private Vector2 flickMin = Vector2.zero;
    /// <summary>
    /// Fraction of the drag offset the camera moves each frame while the button is held.
    /// </summary>
    [SerializeField]
    private float flickSpeed = 0.1f;
    /// <summary>
    /// World point under the pointer when the left button went down; the drag compares later points
    /// to it.
    /// </summary>
    private Vector3 mousePos = Vector3.zero;
    [SerializeField]
    private InputField worldNum;
    [SerializeField]
    private InputField worldName;
    [SerializeField]
    private InputField worldEnName;
    [SerializeField]
    private InputField worldIconNo;
    [SerializeField]
    private InputField AddLineNum;
    [Header("----- Debug -----")]
    [SerializeField]
    private Text starCountText;
    /// <summary>
    /// Debug star count for debugNowStage. It runs 0 to 3 and then restarts at 0 for the next
    /// stage.
    /// </summary>
    private int star = 0;
    private int debugNowStage = 1;

    /// <summary>
    /// Data must be parsed before CreateBlock, which indexes stageDataList and decoDataList for
    /// every cell.
    /// </summary>
    private void Start()
    {
        ImportOrderColor = this.importOrderColor;
        //タッチ操作有効化
        Input.multiTouchEnabled = true;

        // Matches oldMapSize to the grid about to be built, so a later DebugResize reads blockList
        // with the right width.
        this.oldMapSize = new Vector2Int(mapSize.x, mapSize.y);

        StageSelectDataLode();


        CreateBlock();
    }

    //ステージ情報ロード 文字列変換
    private void StageSelectDataLode()
    {
        StageSelectData selectData = new StageSelectData();

        int stageNo = SaveData.SelectWorld;

        // Uses generated defaults for the current mapSize rather than a saved world. Parsing the
        // header line sets mapSize back to the same values.
        StringToStageData(CreateDefaultString());
        StringToDecoOpenData(CreateDefaultDecoString());
    }

    /// <summary>
    /// Header "x,y,,0" followed by one row per cell, so a 9×9 map gives 82 lines. Each row is order
    /// "1", defaultBlockType, decoration 0, height 0, field 4 = 0, delay 0, float range 0, float
    /// speed 1, in the field order StringToStageData reads.
    /// </summary>
    private string[] CreateDefaultString()
    {
        string[] lines = new string[this.mapSize.x * this.mapSize.y + 1];
        // lines[0] starts out null; string concatenation treats null as empty, so the header line
        // is just the text built here.
        lines[0] += this.mapSize.x + "," + this.mapSize.y + ",," + 0;

        for (int i = 1, max = lines.Length; i < max; i++)
        {
            lines[i] += 1 + "," + this.defaultBlockType + "," + 0 + "," + 0 + "," + 0
                + "," + 0 + "," + 0 + "," + 1;
        }

        return lines;
    }

    /// <summary>
    /// Returns width×height+1 lines of "1", each parsed into a one-element list [1].
    /// </summary>
    private string[] CreateDefaultDecoString()
    {
        string[] lines = new string[this.mapSize.x * this.mapSize.y + 1];
        for (int i = 0, max = lines.Length; i < max; i++)
        {
            lines[i] = "1";
        }

        return lines;
    }
    private void StringToStageData(string[] strings)
    {
        stageDataList.Clear();

        string[] stageInfo = strings;

        //マップ情報
        string[] mapInfo = stageInfo[0].Split(',');
        // The header decides the grid size. The block lines are not counted against it, and
        // CreateBlock later needs at least width×height of them.
        this.mapSize.x = int.Parse(mapInfo[0]);
        this.mapSize.y = int.Parse(mapInfo[1]);

        // Each later line adds one BlockData. A 3×3 header followed by 9 rows gives 9 entries.
        for (int i = 1, max = stageInfo.Length; i < max; i++)
        {
            //ブロック1つ分の情報
            string[] blockInfo = stageInfo[i].Split(',');
            //初期表示ブロックの情報
            string[] orderInfo = blockInfo[0].Split('_');
            // Example: "1_0_2" becomes [1, 0, 2]; a single "1" becomes [1].
            List<int> orderDatas = new List<int>();
            for (int j = 0, jmax = orderInfo.Length; j < jmax; j++)
            {
                orderDatas.Add(int.Parse(orderInfo[j]));
            }

            //ブロックの種類
            int blockType = int.Parse(blockInfo[1]);
            int decoType = int.Parse(blockInfo[2]);
            float hieght = float.Parse(blockInfo[3]);
            float creaseRate = 1f;
            // Field index 4 exists only when there are at least five fields; the later checks use
            // the matching "> n" form for indexes 5, 6 and 7.
            if (blockInfo.Length >= 5)
            {
                creaseRate = float.Parse(blockInfo[4]);
            }
            float delayTime = 0f;
            if (blockInfo.Length > 5)
            {
                delayTime = float.Parse(blockInfo[5]);
            }
            float floatRange = 0f;
            if (blockInfo.Length > 6)
            {
                floatRange = float.Parse(blockInfo[6]);
            }
            float floatSpeed = 0f;
            if(blockInfo.Length > 7)
            {
                floatSpeed = float.Parse(blockInfo[7]);
            }

            // Row order is kept, so entry k belongs to cell k of the row-major walk.
            stageDataList.Add(new BlockData(orderDatas, blockType, decoType, hieght, creaseRate, delayTime, floatRange, floatSpeed));
        }
    }

    /// <summary>
    /// Turns each line into a list of ints, one per comma-separated field.
    /// </summary>
    private void StringToDecoOpenData(string[] strings)
    {
        this.decoDataList.Clear();

        string[] decoInfo = strings;

        for (int i = 0, max = decoInfo.Length; i < max; i++)
        {
            //装飾要素をStringからIntに変換しリストに追加
            List<int> decos = new List<int>();
            string[] decoo = decoInfo[i].Split(',');
            for (int j = 0, jmax = decoo.Length; j < jmax; j++)
            {
                //カラであれば0
                if (!string.IsNullOrEmpty(decoo[j]))
                {
                    decos.Add(int.Parse(decoo[j]));
                }
                else
                {
                    decos.Add(0);
                }
            }

            decoDataList.Add(decos);
        }
    }


    /// <summary>
    /// Clones blockOrigin once per cell in row-major order, so the counter equals y*width+x and
    /// picks that cell's BlockData and decoration list.
    /// </summary>
    private void CreateBlock()
    {
        //ブロックの生成
        blockOrigin.gameObject.SetActive(false);
        int cnt = 0;
        for (int y = 0, ymax = this.mapSize.y; y < ymax; y++)
        {
            for (int x = 0, xmax = this.mapSize.x; x < xmax; x++)
            {
                // blockOrigin was deactivated just above and clones copy that state. Each clone is
                // activated explicitly, and the template itself stays hidden.
                StageBlock block = Instantiate(blockOrigin);
                block.transform.SetParent(blockParent.transform);
                block.transform.localScale = blockOrigin.transform.localScale;
                block.gameObject.SetActive(true);
                // Isometric placement: local x = (x−y)·offset.x, y = (x+y)·offset.y, z = −y −0.1x.
                // With offset (0.5, 0.25), cell x=2, y=1 sits at (0.5, 0.75, −1.2).
                block.transform.localPosition = new Vector3((y * -this.offset.x) + (x * this.offset.x), (y * this.offset.y) + (x * this.offset.y), -y + -x * 0.1f);
                block.SetInfo(this.stageDataList[cnt]);
                block.deco_release = decoDataList[cnt];
                this.blockList.Add(block);
                cnt++;
            }
        }

        // Moves the parent down by half the far corner's height, (h−1 + w−1)·offset.y/2. A 9×9
        // grid with offset.y 0.25 gets −2, which centres the grid vertically.
        blockParent.transform.localPosition = new Vector3(0, (((this.mapSize.y - 1) * this.offset.y) + ((this.mapSize.x - 1) * this.offset.y)) * 0.5f * -1f, 0);
    }


    void Update()
    {
        //操作
        PlayerControl();
    }

    /// <summary>
    /// Runs every frame from Update. It does the pinch detection, the zoom animation, the mouse
    /// drag and the bounds clamp, in that order.
    /// </summary>
    public void PlayerControl()
    {
        //操作できなければ反応させない
        if (!canMove) return;

        //2本タッチ
        if (Input.touchCount >= 2)
        {
            //タッチ情報
            Touch touch1 = Input.GetTouch(0);
            Touch touch2 = Input.GetTouch(1);
            //2本目のタッチ開始時に始点記録
            if (touch2.phase == TouchPhase.Began)
            {
                //始点記録
                this.backDist = Vector2.Distance(touch1.position, touch2.position);
            }
            else if (touch1.phase == TouchPhase.Moved && touch2.phase == TouchPhase.Moved)
            {
                //2点間の距離
                float pinchSize = Vector2.Distance(touch1.position, touch2.position);
                // Pixel change in finger distance since backDist. 400 pixels corresponds to the
                // full zoom range.
                float dist = 0;

                // Starts the stepped animation below, which then runs over later frames.
                pinchexpand = true;

                // Targets are measured from the camera's current size, not from the size when the
                // pinch started.
                nowPinchSize = mainCamera.orthographicSize;

                if (pinchSize < backDist)//ピンチイン（縮小）
                {
                    pinchVec = 1;

                    dist = (backDist - pinchSize);
                    // Beyond 400 pixels the target jumps to the limit and the baseline is reset,
                    // so the next measurement starts from the current finger distance.
                    if (dist > 400)
                    {
                        backDist = Vector2.Distance(touch1.position, touch2.position);
                        targetPinchSize = espandSizeMax;
                    }
                    else
                    {
                        // Pinching in raises the size in proportion to distance. With limits
                        // 2.5–5, 200 pixels from size 3 gives 3 + 2.5·0.5 = 4.25.
                        targetPinchSize = nowPinchSize + (espandSizeMax - espandSizeMin) * (dist / 400);
                    }


                    // At the upper limit the baseline moves to the current distance, so further
                    // pinching in measures from here.
                    if (nowPinchSize > espandSizeMax)
                    {
                        nowPinchSize = espandSizeMax;
                        backDist = Vector2.Distance(touch1.position, touch2.position);
                    }
                }
                else if (pinchSize > backDist)//ピンチアウト（拡大）
                {
                    pinchVec = -1;

                    dist = (pinchSize - backDist);
                    if (dist > 400)
                    {
                        backDist = Vector2.Distance(touch1.position, touch2.position);
                        targetPinchSize = espandSizeMin;
                    }
                    else
                    {
                        // Spreading the fingers lowers the size the same way. 100 pixels from size
                        // 4 gives 4 − 2.5·0.25 = 3.375.
                        targetPinchSize = nowPinchSize - ((espandSizeMax - espandSizeMin) * (dist / 400));
                    }

                    if (nowPinchSize < espandSizeMin)
                    {
                        nowPinchSize = espandSizeMin;
                        backDist = Vector2.Distance(touch1.position, touch2.position);
                    }
                }
            }
        }

        // Steps 0.1 per frame toward the target. A step that passes the target snaps to it and
        // ends the animation. The result is clamped to 2.5–5 and applied to the camera.
        if (pinchexpand)
        {
            // Example: size 3, target 3.25, pinchVec +1 gives 3.1, 3.2, then 3.3, which passes the
            // target and is set to 3.25.
            nowPinchSize += (expandSpeed * pinchVec);
            if (pinchVec < 0f)
            {
                if (nowPinchSize < targetPinchSize)
                {
                    pinchexpand = false;
                    nowPinchSize = targetPinchSize;
                }
            }
            else
            {
                if (nowPinchSize > targetPinchSize)
                {
                    pinchexpand = false;
                    nowPinchSize = targetPinchSize;
                }
            }

            if (nowPinchSize > espandSizeMax)
            {
                nowPinchSize = espandSizeMax;
            }

            if (nowPinchSize < espandSizeMin)
            {
                nowPinchSize = espandSizeMin;
            }

            mainCamera.orthographicSize = nowPinchSize;

        }

        //左クリック時
        if (Input.GetMouseButtonDown(0))
        {
            // The press point is recorded once. It is not updated while the button stays down.
            this.mousePos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        }

        //左クリック押し
        if (Input.GetMouseButton(0))
        {
            //クリックで移動先に変更
            Vector3 clickPos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
            // The offset from the press point is re-measured each frame. The camera keeps moving
            // for as long as the pointer stays away from that point, faster the farther away it
            // is.
            Vector3 flickPos = (clickPos - this.mousePos) * flickSpeed;

            mainCamera.transform.localPosition += new Vector3(-flickPos.x, -flickPos.y, 0);
        }
        //移動限界
        if (mainCamera.transform.localPosition.x > this.flickMax.x)
        {
            // The camera is clamped to flickMin/flickMax every frame, including frames with no
            // drag, so zooming alone can't leave it out of bounds.
            mainCamera.transform.localPosition = new Vector3(this.flickMax.x, mainCamera.transform.localPosition.y, mainCamera.transform.localPosition.z);
        }
        if (mainCamera.transform.localPosition.x < this.flickMin.x)
        {
            mainCamera.transform.localPosition = new Vector3(this.flickMin.x, mainCamera.transform.localPosition.y, mainCamera.transform.localPosition.z);
        }
        if (mainCamera.transform.localPosition.y > this.flickMax.y)
        {
            mainCamera.transform.localPosition = new Vector3(mainCamera.transform.localPosition.x, this.flickMax.y,mainCamera.transform.localPosition.z);

        }

        if (mainCamera.transform.localPosition.y < this.flickMin.y)
        {
            mainCamera.transform.localPosition = new Vector3(mainCamera.transform.localPosition.x, this.flickMin.y, mainCamera.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Writes two CSV files for the world number in worldNum. WorldData gets a header
    /// "x,y,name,enName,icon" and one row per cell. DecoData gets one line per cell. Both are
    /// walked in the row-major order that StringToStageData reads back.
    /// </summary>
    public void Export()
    {
        string text = string.Empty;
        //先頭行ヘッダー情報
        text += string.Empty + this.mapSize.x + "," + this.mapSize.y + "," + worldName.text + "," + worldEnName.text + "," + worldIconNo.text + "\n";

        // cnt follows the same row-major index as blockList, so blockList must hold width×height
        // blocks.
        int cnt = 0;
        for (int y = 0, ymax = this.mapSize.y; y < ymax; y++)
        {
            for (int x = 0, xmax = this.mapSize.x; x < xmax; x++)
            {
                //表示するブロックの要素番号文字列
                string orderNo = string.Empty;
                // Joins the order ids with "_". For a visible block, every 0 id is written as 1,
                // so [0, 2] becomes "1_2".
                for (int i = 0, max = this.blockList[cnt].Data.order_id.Count; i < max; i++)
                {
                    //要素間に_と表示順を合体
                    if (i != 0) orderNo += "_";


                    if (this.blockList[cnt].gameObject.activeSelf && this.blockList[cnt].Data.order_id[i] == 0)
                    {
                        orderNo += "1";
                    }
                    else
                    {
                        orderNo += (this.blockList[cnt].Data.order_id[i]);
                    }
                }

                // Field 4 is written as 1, or as −1 when the decoration clone's x scale is exactly
                // −1. The parser reads this same field as creaseRate.
                float decoScale = 1;

                if (blockList[cnt].DecorationClone != null)
                {
                    // Only an exact −1 scale is carried over; any other flipped or scaled value is
                    // written as 1.
                    if (blockList[cnt].DecorationClone.gameObject.transform.localScale.x == -1)
                    {
                        decoScale = blockList[cnt].DecorationClone.gameObject.transform.localScale.x;
                    }
                }


                //改行
                if (cnt != 0) text += "\n";

                // Rows are joined by "\n" with no newline after the last; WriteLine then adds one
                // line terminator at the end of the file.
                if (this.blockList[cnt].gameObject.activeSelf)
                {
                    text += string.Empty + orderNo + "," + this.blockList[cnt].Data.type + "," + this.blockList[cnt].Data.deco_type + "," + this.blockList[cnt].GetSubHieght().ToString("f2") + "," + decoScale.ToString("f2")
                     + "," + this.blockList[cnt].Data.floatDelayTime.ToString("f2")
                     + "," + this.blockList[cnt].Data.floatRange.ToString("f2")
                     + "," + this.blockList[cnt].Data.floatSpeed.ToString("f2");
                }
                else
                {
                    // A hidden block writes a single "0" as its order field, but its other fields
                    // are still written.
                    text += string.Empty + 0 + "," + this.blockList[cnt].Data.type + "," + this.blockList[cnt].Data.deco_type + "," + this.blockList[cnt].GetSubHieght().ToString("f2") + "," + decoScale.ToString("f2")
                     + "," + this.blockList[cnt].Data.floatDelayTime.ToString("f2")
                     + "," + this.blockList[cnt].Data.floatRange.ToString("f2")
                     + "," + this.blockList[cnt].Data.floatSpeed.ToString("f2");
                }
                cnt++;
            }
        }

        //保存場所
        //Assets/Resources/CSV

        string dirPath = Application.dataPath;

        // In the editor, Application.dataPath is the project's Assets folder, so files land in
        // Assets/Resources/CSV.
        string folder = dirPath + "/Resources/CSV";

        string fileName = "WorldData";



        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }

        string fileNum = string.Empty;
        int cn = 0;
        fileNum = cn.ToString();
        string[] path = Directory.GetFiles(folder);
        // Counts this world's existing files (WorldData1.csv, WorldData1_N.csv; not world 10's, not
        // meta files). With WorldData1.csv present, the new file is WorldData1_1.
        foreach (string p in path)
        {
            if (Path.GetExtension(p) == ".csv" && (Path.GetFileNameWithoutExtension(p) + "_").StartsWith(fileName + worldNum.text + "_"))
            {
                cn++;
                fileNum = "_" + cn.ToString();
            }
        }

        // When no file for this world exists yet, the name has no suffix, which is the name
        // CSVToStageData loads. Suffixed exports are separate files beside it.
        if (cn == 0)
        {
            fileNum = string.Empty;
        }





        // The second argument false makes the writer create or overwrite the file rather than
        // append to it.
        StreamWriter writer = new StreamWriter(folder + "/" + fileName + worldNum.text + fileNum + ".csv", false, Encoding.GetEncoding("utf-8"));

        writer.WriteLine(text);
        writer.Flush();
        writer.Close();


        // The deco file is numbered by its own file count, so its suffix can differ from the
        // WorldData file written above.
        fileName = "DecoData";

        text = string.Empty;


        cnt = 0;
        for (int y = 0, ymax = this.mapSize.y; y < ymax; y++)
        {
            for (int x = 0, xmax = this.mapSize.x; x < xmax; x++)
            {
                //ブロックの装飾解放情報の文字列
                string decoReles = string.Empty;
                // Joins the block's decoration list with commas, the format StringToDecoOpenData
                // splits.
                for (int i = 0, max = this.blockList[cnt].deco_release.Count; i < max; i++)
                {
                    //要素間を,で区切る
                    if (i != 0) decoReles += ",";

                    decoReles += blockList[cnt].deco_release[i];
                }


                //改行
                if (cnt != 0) text += "\n";

                if (this.blockList[cnt].gameObject.activeSelf)
                {
                    text += decoReles;
                }
                else
                {
                    // A hidden block writes "0" in place of its list.
                    text += string.Empty + 0;
                }
                cnt++;
            }
        }

        fileNum = string.Empty;
        cn = 0;
        fileNum = cn.ToString();
        path = Directory.GetFiles(folder);
        // Same numbering as the WorldData file: suffix "_N", where N is the number of matching
        // DecoData CSVs already present.
        foreach (string p in path)
        {
            if (Path.GetExtension(p) == ".csv" && (Path.GetFileNameWithoutExtension(p) + "_").StartsWith(fileName + worldNum.text + "_"))
            {
                cn++;
                fileNum = "_" + cn.ToString();
            }
        }

        if (cn == 0)
        {
            fileNum = string.Empty;
        }



        // Creates or overwrites the numbered DecoData file.
        writer = new StreamWriter(folder + "/" + fileName + worldNum.text + fileNum + ".csv", false, Encoding.GetEncoding("utf-8"));

        writer.WriteLine(text);
        writer.Flush();
        writer.Close();
    }

    public void Import()
    {
        // The world number typed by the user is 1-based. Non-numeric or out-of-range input throws
        // here, before the shown blocks are destroyed.
        int stageNo = int.Parse(worldNum.text) - 1;
        // Reads the table that CSVToStageData.Awake fills. The world's text must hold at least
        // width×height block lines and as many decoration lines, because CreateBlock indexes both
        // lists for every cell.
        string[] stageStrings = StageSelectData.stageData[stageNo];

        // Destroy takes effect at the end of the frame. The list is cleared at once, so the new
        // blocks never mix with the old ones.
        if (this.blockList.Count > 0)
        {
            foreach (StageBlock block in this.blockList)
            {
                Destroy(block.gameObject);
            }
        }
        this.blockList.Clear();

        this.stageDataList.Clear();
        this.decoDataList.Clear();

        StageSelectData selectData = new StageSelectData();

    

        // Parsing resets mapSize from the file header before CreateBlock uses it.
        StringToStageData(stageStrings);
        StringToDecoOpenData(StageSelectData.openStageData[stageNo]);
        // Resets the resize baseline to the imported size.
        this.oldMapSize = new Vector2Int(mapSize.x, mapSize.y);

        CreateBlock();
    }

    /// <summary>
    /// Each call adds one star to debugNowStage and saves it. Any star marks the stage as reached
    /// in the selected world. The third star moves to the next stage with a new count: three calls
    /// record 1, 2, 3 for stage 1 and leave stage 2 at 0.
    /// </summary>
    public void DebugStarAdd()
    {
        star++;
        SaveData.StarRecord(debugNowStage, star);
        starCountText.text = "Stage " + debugNowStage + "\nstar " + star;
        for (int i = 0, max = this.blockList.Count; i < max; i++)
        {
            this.blockList[i].DebugStarAdd();
        }
        // The reached stage is saved on every call, not only on the first star.
        if(star >= 1)
        {
            SaveData.NowStageRecord(SaveData.SelectWorld, debugNowStage);
        }
        if(star == 3)
        {
            star = 0;
            debugNowStage++;
        }

    }

    /// <summary>
    /// Resets the debug counters, records stage 0 as reached, saves 0 stars for stage numbers 1
    /// through the block count, selects world 0 and refreshes the blocks.
    /// </summary>
    public void DebugStarReset()
    {
        star = 0;
        debugNowStage = 1;
        SaveData.NowStageRecord(SaveData.SelectWorld, 0);
        StageSelectData selectData = new StageSelectData();
        // The writes inside don't use i, so each pass saves the same zeros.
        for (int i = 0, max = StageSelectData.stageData.GetLength(0); i < max; i++)
        {
            for (int j = 1; j <= this.blockList.Count; j++)
            {
                SaveData.StarRecord(j, 0);
            }
        }

        // Runs after the star writes; they therefore don't depend on the selected world being
        // reset.
        SaveData.SelectWorld = 0;

        starCountText.text = "Stage " + debugNowStage + "\nstar " + star;
        for (int i = 0, max = this.blockList.Count; i < max; i++)
        {
            this.blockList[i].DebugStarAdd();
        }
    }
    //debug シーンリロード
    public void DebugRelode()
    {
        // Reloads the active scene through the fade transition.
        SceneChange.FadeInOut(SceneManager.GetActiveScene().name);
    }

    //ステージ選択シーンへ
    public void EditScene()
    {
        // Leaves for the stage-select scene through the same fade.
        SceneChange.FadeInOut(SceneName.StageSelect.ToString()); 
    }

    /// <summary>
    /// Rebuilds the grid after mapSize has been changed while oldMapSize still holds the current
    /// size. Blocks inside both sizes are kept, blocks only in the old area are destroyed, and
    /// cells only in the new area get fresh default blocks. Example: 3×3 to 4×2 keeps columns 0–2
    /// of rows 0–1, adds column 3 to both rows and destroys row 2.
    /// </summary>
    public void DebugResize()
    {
        //初期ステージ構成を文字列から生成
        StringToStageData(CreateDefaultString());
        StringToDecoOpenData(CreateDefaultDecoString());

        //元のサイズの2次元リスト作成
        List<List<StageBlock>> oldStage = new List<List<StageBlock>>();
        // Splits blockList into rows of oldMapSize.x, which relies on blockList being row-major at
        // that size.
        int cntOld = 0;
        for (int i = 0, max = this.oldMapSize.y; i < max; i++)
        {
            List<StageBlock> blocks = new List<StageBlock>();
            for (int j = 0, jmax = this.oldMapSize.x; j < jmax; j++)
            {
                blocks.Add(this.blockList[cntOld]);
                cntOld++;
            }
            oldStage.Add(blocks);
        }

        //新サイズと旧サイズ計算
        Vector2Int onBig = Vector2Int.zero;
        Vector2Int onSmall = Vector2Int.zero;
        // onBig is the larger size on each axis and onSmall the smaller. The walk covers the
        // larger area and handles each cell by which grids contain it.
        if (this.oldMapSize.x <= this.mapSize.x)
        {
            onBig.x = this.mapSize.x;
            onSmall.x = this.oldMapSize.x;
        }
        else
        {
            onBig.x = this.oldMapSize.x;
            onSmall.x = this.mapSize.x;
        }
        if (this.oldMapSize.y <= this.mapSize.y)
        {
            onBig.y = this.mapSize.y;
            onSmall.y = this.oldMapSize.y;
        }
        else
        {
            onBig.y = this.oldMapSize.y;
            onSmall.y = this.mapSize.y;
        }

        // cntOld indexes the freshly parsed default data in new-grid order. New blocks take that
        // data.
        List<List<StageBlock>> newArray = new List<List<StageBlock>>();
        cntOld = 0;
        for (int y = 0, ymax = onBig.y; y < ymax; y++)
        {
            List<StageBlock> blocks = new List<StageBlock>();

            // Rows both sizes share: columns inside both are kept, columns only in the old width
            // are destroyed, columns only in the new width are created.
            if (y < onSmall.y)
            {
                for (int x = 0, xmax = onBig.x; x < xmax; x++)
                {
                    if (x < onSmall.x)//小さいXの範囲内
                    {
                        blocks.Add(oldStage[y][x]);
                    }
                    else if (x < oldStage[y].Count)//小さいXの範囲外 and 旧Xの範囲内 = 旧配列に居るならば 旧Xにだけ居る
                    {
                        // The block exists only in the old width, so it is removed and not added
                        // to the new row.
                        Destroy(oldStage[y][x].gameObject);
                    }
                    else//新しい範囲にしか存在しない
                    {
                        // A new cell gets default data at its new-grid index. In the 3×3 to 4×2
                        // example, cell (x 3, y 1) takes index 7.
                        StageBlock newBlock = Instantiate(blockOrigin);
                        newBlock.transform.SetParent(blockParent.transform);
                        newBlock.transform.localScale = blockOrigin.transform.localScale;
                        newBlock.gameObject.SetActive(true);
                        newBlock.transform.localPosition = new Vector3((y * -this.offset.x) + (x * this.offset.x), (y * this.offset.y) + (x * this.offset.y), -y + -x * 0.1f);
                        newBlock.SetInfo(this.stageDataList[cntOld]);
                        newBlock.deco_release = decoDataList[cntOld];
                        blocks.Add(newBlock);
                    }
                    // In rows shared by both sizes, the index advances over the new width's columns
                    // only, so it stays in step with new-grid indices when the width shrinks.
                    if (x < this.mapSize.x) cntOld++;
                }
            }
            else
            {
                //旧Yの範囲外 and 旧配列に居るならば 旧Yにだけ居る 
                if (y < oldStage.Count)
                {
                    // The whole old row lies outside the new height. Its row in newArray stays
                    // empty, and the final pass never reads it.
                    for (int i = 0, max = oldStage[y].Count; i < max; i++)
                    {
                        Destroy(oldStage[y][i].gameObject);
                    }
                }
                else//新しい範囲にしか存在しない
                {
                    // The whole row is new: every column gets a fresh block, and the counter
                    // advances once per cell.
                    for (int x = 0, xmax = this.mapSize.x; x < xmax; x++)
                    {
                        StageBlock newBlock = Instantiate(blockOrigin);
                        newBlock.transform.SetParent(blockParent.transform);
                        newBlock.transform.localScale = blockOrigin.transform.localScale;
                        newBlock.gameObject.SetActive(true);
                        newBlock.transform.localPosition = new Vector3((y * -this.offset.x) + (x * this.offset.x), (y * this.offset.y) + (x * this.offset.y), -y + -x * 0.1f);
                        newBlock.SetInfo(this.stageDataList[cntOld]);
                        newBlock.deco_release = decoDataList[cntOld];
                        blocks.Add(newBlock);
                        cntOld++;
                    }
                }
            }
            newArray.Add(blocks);
        }

        cntOld = 0;
        this.blockList.Clear();
        for (int y = 0, ymax = this.mapSize.y; y < ymax; y++)
        {
            for (int x = 0, xmax = this.mapSize.x; x < xmax; x++)
            {
                // Re-places x and depth for the new grid but keeps each block's current local y.
                newArray[y][x].transform.localPosition = new Vector3((y * -this.offset.x) + (x * this.offset.x), newArray[y][x].transform.localPosition.y, -y + -x * 0.1f);
                this.blockList.Add(newArray[y][x]);
                cntOld++;
            }
        }
        // The new size becomes the baseline for the next resize.
        this.oldMapSize = new Vector2Int(mapSize.x, mapSize.y);
    }

    /// <summary>
    /// Grows both dimensions by the number typed in AddLineNum. New rows and columns are inserted
    /// at the low indices, so existing blocks shift by that amount on each axis. Example: 2×2 plus
    /// 1 gives 3×3, with row 0 and column 0 new and old blocks 0–3 landing at (1,1), (2,1), (1,2),
    /// (2,2).
    /// </summary>
    public void AddLine()
    {
        int add = int.Parse(AddLineNum.text);

        // Both axes grow by the same amount, so a non-square grid stays non-square.
        this.mapSize = new Vector2Int(mapSize.x + add, mapSize.y + add);


        //初期ステージ構成を文字列から生成
        StringToStageData(CreateDefaultString());
        // Default data is regenerated for the grown size, and new blocks take entries at their
        // new-grid index.
        StringToDecoOpenData(CreateDefaultDecoString());

        //初期配列の生成
        List<StageBlock> blockAdd = new List<StageBlock>();
        //座標用カウンタ
        int cnt = 0;
        // oldCnt walks the old blockList in order while the new grid is filled row-major.
        int oldCnt = 0;

        //縦の移動
        for (int y = 0, ymax = this.mapSize.y; y < ymax; y++)
        {
            //縦のアドオン-内--横共通 
            if (y < add)
            {
                // The first add rows are all new, one block per column.
                for (int x = 0, xmax = mapSize.x; x < xmax; x++)
                {
                    StageBlock block = Instantiate(blockOrigin);
                    block.transform.SetParent(blockParent.transform);
                    block.transform.localScale = blockOrigin.transform.localScale;
                    // Added blocks start hidden. Export writes a hidden block's order field as
                    // "0".
                    block.gameObject.SetActive(false);
                    block.transform.localPosition = new Vector3((y * -this.offset.x) + (x * this.offset.x), (y * this.offset.y) + (x * this.offset.y), -y + -x * 0.1f);
                    block.SetInfo(this.stageDataList[cnt]);
                    block.deco_release = decoDataList[cnt];
                    blockAdd.Add(block);
                    cnt++;

                }
            }
            else//縦のアドオン-外
            {
                for (int x = 0, xmax = this.mapSize.x; x < xmax; x++)
                {

                    //横のアドオン-内
                    if (x < add)
                    {
                        StageBlock block = Instantiate(blockOrigin);
                        block.transform.SetParent(blockParent.transform);
                        block.transform.localScale = blockOrigin.transform.localScale;
                        block.gameObject.SetActive(false);
                        block.transform.localPosition = new Vector3((y * -this.offset.x) + (x * this.offset.x), (y * this.offset.y) + (x * this.offset.y), -y + -x * 0.1f);
                        block.SetInfo(this.stageDataList[cnt]);
                        block.deco_release = decoDataList[cnt];
                        blockAdd.Add(block);
                    }
                    else//横のアドオン-外
                    {
                        // Outside the added band, old blocks are taken in their original order.
                        // Row-major order is kept because the insert is a whole band of leading
                        // columns.
                        blockAdd.Add(this.blockList[oldCnt]);
                        oldCnt++;
                    }

                    // cnt counts every cell, kept or new, so new blocks read data at y*width+x.
                    cnt++;
                }
            }

        }
        // The old list only held the same block references; kept blocks continue in blockAdd.
        this.blockList.Clear();
        this.blockList = blockAdd;

        cnt = 0;
        for (int y = 0, ymax = this.mapSize.y; y < ymax; y++)
        {
            for (int x = 0, xmax = this.mapSize.x; x < xmax; x++)
            {
                // Every block is placed again on the grown grid, with its GetSubHieght value added
                // to its isometric y.
                this.blockList[cnt].transform.localPosition = new Vector3((y * -this.offset.x) + (x * this.offset.x), (y * this.offset.y) + (x * this.offset.y) + blockList[cnt].GetSubHieght(), -y + -x * 0.1f);
                cnt++;
            }
        }
        // The grown size becomes the baseline for the next resize.
        this.oldMapSize = new Vector2Int(mapSize.x, mapSize.y);

    }


    /// <summary>
    /// Restarts the float timer on every block in the grid.
    /// </summary>
    public void DebugFloatReset()
    {
        foreach (StageBlock block in this.blockList)
        {
            block.FloatTimeReset();
        }
    }
}
