/*
 * Moves the stage-select cat over a grid of stage blocks. SetInfo builds a grid of positions from
 * the block list and flags cells the cat may not stand on. In normal mode the cat then wanders one
 * cell at a time toward random allowed targets. In open mode it first plays an opening animation
 * at the block of the current sub number, then glides onto the grid and switches to wandering.
 * OpenBlock raises that block's level, records the opened stars and puts back the decorations
 * removed when the animation began.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageSelectCat : MonoBehaviour
{
    [HeaderAttribute("----- OpenMode -----")]
    [SerializeField]
    private StageSelectManager ssm;
    [SerializeField]
    private Animator sikenkanAnim;
    [SerializeField]
    private Animator catAnim;

    /// <summary>
    /// Selects which movement Update drives; OpenMove sets it to false when the cat reaches the
    /// grid.
    /// </summary>
    private bool openMode = false;
    private int openTargetBlockNum;
    /// <summary>
    /// Set by OpenAnim when the test tube animation ends; OpenMove waits for it.
    /// </summary>
    public bool openAnimEnd = false;
    private float openSpeedTimer = 0;
    private float openStopTimer = 0;

    //--------------------------------

    [SerializeField]
    private float hight = 3;
    [SerializeField]
    private float speedTime = 1;

    private List<StageBlock> blockList = new List<StageBlock>();
    private Vector3 targetPos = Vector3.zero;
    private Vector3 nextPos = Vector3.zero;

    /// <summary>
    /// Indexed [row, column]; sizeVec and the Vector2Int cells hold the column in x and the row in
    /// y.
    /// </summary>
    private Vector3[,] positions;
    private Vector2Int sizeVec = Vector2Int.zero;
    [SerializeField]
    private Vector2Int nowVec = Vector2Int.zero;
    private Vector2Int nextVec = Vector2Int.zero;
    private Vector2Int targetVec = Vector2Int.zero;

    /// <summary>
    /// Random.Range(0, stopRate) returns 0 with a chance of 1 in stopRate, so 5 gives a 20% chance
    /// to stay at a reached target.
    /// </summary>
    [SerializeField]
    private int stopRate = 5;
    //居座り率何％

    //配置不可ブロック
    private bool[,] outFlags;

    [SerializeField]
    private float flyRange = 1;
    //地面からどれくらい浮いているか

    [SerializeField]
    private List<int> banDecoType = new List<int>();
    //飛ばない

    private float speedTimer;
    private float timer;

    [SerializeField]
    public StageSelectCatText stageSelectCatText;

    [SerializeField]
    private GameObject[] catParent;

    Vector3 startScale = Vector3.one;

    private string[] openAnimNames = { "Test tube Green", "Test tube Blue", "Test tube Rainbow" };

    private Vector3 openStartPos = Vector3.zero;
    private Vector2Int openStartVec = Vector2Int.zero;
    [SerializeField]
    private float openSpeedTime = 5;
    [SerializeField]
    private float openStopTime = 2.0f;

    private List<int> openTargetDecoNum = new List<int>();

    /// <summary>
    /// blockList is read in row-major order, at index row * widthMax + column, so it needs at least
    /// widthMax * heightMax blocks.
    /// </summary>
    public void SetInfo(List<StageBlock> blockList,int widthMax,int heightMax,bool openMode)
    {
        this.blockList = blockList;
        this.openMode = openMode;

        speedTimer = 0;

        sizeVec = new Vector2Int(widthMax, heightMax);
        positions = new Vector3[heightMax, widthMax];
        outFlags = new bool[heightMax, widthMax];

        int i = 0;
        // zMin starts at 0, so it only changes for negative z; with block z values -1 and -3 it
        // ends at -3.
        float zMin = 0;
        for (int height = 0; height < heightMax; height++)
        {
            for (int width = 0; width < widthMax; width++)
            {
                if(zMin > this.blockList[i].gameObject.transform.position.z)
                {
                    zMin = this.blockList[i].gameObject.transform.position.z;
                }
                positions[height, width] = new Vector3(this.blockList[i].gameObject.transform.position.x, this.blockList[i].gameObject.transform.position.y + hight, this.blockList[i].gameObject.transform.position.z);

                // A block whose first order_id is 0 is always off-limits; any other block is
                // off-limits only if its deco_type is in banDecoType.
                if (this.blockList[i].Data.order_id[0] != 0)
                {
                    bool outflag = false;

                    for (int num = 0; num < banDecoType.Count; num++)
                    {
                        if (this.blockList[i].Data.deco_type == banDecoType[num])
                        {
                            outflag = true;
                        }
                    }
                    outFlags[height, width] = outflag;
                }
                else
                {
                    outFlags[height, width] = true;
                }

                i++;
            }
        }

        for (int height = 0; height < heightMax; height++)
        {
            for (int width = 0; width < widthMax; width++)
            {
                // Every cell gets the same z, 0.2 below the lowest block z; in the example above
                // that is -3.2.
                positions[height, width] = new Vector3(positions[height, width].x, positions[height, width].y, zMin - 0.2f);
            }
        }

        //マップの実写画像が出ているとき
        //付き始めを開始位置とする
        if (this.openMode)
        {
            i = 0;
            bool chackFlag = false;
            for (int height = 0; height < heightMax; height++)
            {
                for (int width = 0; width < widthMax; width++)
                {
                    List<int> orderId = this.blockList[i].Data.order_id;
                    // Picks the first block in row-major order whose last order_id equals the
                    // current sub number; i then holds its list index.
                    if (orderId[orderId.Count-1] == StageSelectManager.SubNumber)
                    {
                        chackFlag = true;
                        openStartVec = new Vector2Int(width,height);
                        gameObject.transform.position = positions[height, width];
                        // The cat starts offset from the cell, and OpenMove later glides it from
                        // there onto the cell.
                        gameObject.transform.position += new Vector3(0.85f, -1.0f, 0);
                    }
                    if (chackFlag) break;

                    i++;
                }
                if (chackFlag) break;
            }

            openTargetBlockNum = i;
            this.blockList[openTargetBlockNum].PreLevelBlock();
            StartCoroutine(OpenAnim());
        }
        else
        {
            // Tries random cells until an allowed one comes up, so at least one cell must be
            // allowed.
            while (true)
            {
                int width = Random.Range(0, sizeVec.x);
                int height = Random.Range(0, sizeVec.y);
                nowVec = new Vector2Int(width, height);
                gameObject.transform.position = positions[height, width];

                if (!outFlags[height, width]) break;
            }
        }
        Setup();

        startScale = gameObject.transform.localScale;
    }

    void Setup()
    {
        // Draws random cells until an allowed target comes up, with the same need for an allowed
        // cell, then plans the first step.
        while (true)
        {
            int width = Random.Range(0, sizeVec.x);
            int height = Random.Range(0, sizeVec.y);
            targetVec = new Vector2Int(width, height);

            if (!outFlags[height, width]) break;
        }
        SetNext();
    }

    void SetNext()
    {
        // Steps one cell toward the target on each axis, so moves can be diagonal; from (2,5)
        // toward (4,3) the next cell is (3,4).
        int x;
        if (targetVec.x - nowVec.x > 0)
        {
            x = nowVec.x + 1;
        }
        else if (targetVec.x - nowVec.x < 0)
        {
            x = nowVec.x - 1;
        }
        else
        {
            x = targetVec.x;
        }

        int y;
        if (targetVec.y - nowVec.y > 0)
        {
            y = nowVec.y + 1;
        }
        else if (targetVec.y - nowVec.y < 0)
        {
            y = nowVec.y - 1;
        }
        else
        {
            y = targetVec.y;
        }

        nextVec = new Vector2Int(x, y);
    }

    private void Update()
    {
        if(!openMode)
        {
            timer += Time.deltaTime;
            Move();
        }
        else
        {
            if(openAnimEnd)
            {
                OpenMove();
            }
        }
    }

    void Move()
    {
        // speedTimer is clamped at speedTime, so the cat rests on the next cell until a new step
        // starts.
        speedTimer += Time.deltaTime;
        if (speedTimer >= speedTime)
        {
            speedTimer = speedTime;
        }

        Vector3 sa = positions[nextVec.y, nextVec.x] - positions[nowVec.y, nowVec.x];
        gameObject.transform.position = positions[nowVec.y, nowVec.x] + sa * (speedTimer/speedTime);

        // Shows the second cat model when moving toward larger x and the first otherwise,
        // including when x does not change.
        if (sa.x > 0)
        {
            catParent[0].SetActive(false);
            catParent[1].SetActive(true);
        }
        else
        {
            catParent[0].SetActive(true);
            catParent[1].SetActive(false);
        }

        // While the cat text is displayed, no new step starts and the cat waits on its cell.
        if (!stageSelectCatText.IsDisplay && speedTimer >= speedTime)
        {
            speedTimer = 0;

            nowVec = nextVec;
            if (stageSelectCatText.IsDisplay)
            {
                nextVec = new Vector2Int(nowVec.x, nowVec.y);
            }
            else
            {
                // At the target the cat either stays for one more step or draws a new target;
                // otherwise it keeps stepping.
                if (nowVec.x == targetVec.x && nowVec.y == targetVec.y)
                {
                    int rate = Random.Range(0, stopRate);

                    if (rate == 0)
                    {
                        //居座り
                        nextVec = new Vector2Int(nowVec.x, nowVec.y);
                    }
                    else
                    {
                        Setup();
                    }
                }
                else
                {
                    SetNext();
                }
            }
        }

    }

    IEnumerator OpenAnim()
    {
        // The returned decoration numbers are kept so that OpenBlock can put them back.
        openTargetDecoNum = ssm.DecorationOff(openTargetBlockNum);

        yield return new WaitForSeconds(0.7f);

        catParent[0].SetActive(true);
        catParent[1].SetActive(false);
        catAnim.SetTrigger("Open");
        // The star count picks the tube animation: 1 plays the first name and 3 the third, so it
        // must be between 1 and 3.
        int hashGet = Animator.StringToHash(openAnimNames[(SaveData.StarLoad(GameController.StageNumber)) - 1]);
        sikenkanAnim.gameObject.SetActive(true);
        sikenkanAnim.SetInteger("Type", SaveData.StarLoad(GameController.StageNumber));
        sikenkanAnim.Play(hashGet);

        StartCoroutine(DelaySEPlay());

        // Play takes effect on the next Animator update, so one frame passes before
        // WaitForAnimation watches layer 0.
        yield return null;

        yield return new WaitForAnimation(sikenkanAnim, 0);

        openStartPos = this.gameObject.transform.position;

        openAnimEnd = true;
    }

    IEnumerator DelaySEPlay()
    {

        yield return new WaitForSeconds(0.5f);

        SoundManager.PlaySe(SoundName.Se.SE_MapDecoOpen);

        yield return null;
    }

    void OpenMove()
    {
        // After the animation the cat holds still for openStopTime seconds, then glides to its
        // grid cell over openSpeedTime seconds.
        if(openStopTimer < openStopTime)
        {
            openStopTimer += Time.deltaTime;
            return;
        }

        openSpeedTimer += Time.deltaTime;
        if (openSpeedTimer >= openSpeedTime)
        {
            openSpeedTimer = openSpeedTime;
        }

        Vector3 sa = positions[openStartVec.y, openStartVec.x] - openStartPos;
        gameObject.transform.position = openStartPos + sa * (openSpeedTimer / openSpeedTime);

        if (!stageSelectCatText.IsDisplay && openSpeedTimer >= openSpeedTime)
        {
            openSpeedTimer = 0;

            nowVec = openStartVec;
            if (stageSelectCatText.IsDisplay)
            {
                nextVec = new Vector2Int(nowVec.x, nowVec.y);
            }
            else
            {
                // nowVec was just set to the start cell, so this holds on arrival; open mode ends
                // and Setup picks the first wandering target, so Update switches to Move.
                if (nowVec.x == openStartVec.x && nowVec.y == openStartVec.y)
                {
                    openMode = false;
                    Setup();
                }
                else
                {
                    SetNext();
                }
            }
        }
    }

    public void OpenBlock()
    {
        blockList[openTargetBlockNum].NowLevelBlock();
        // Records the current star count of GameController.StageNumber as the opened count for
        // that stage.
        SaveData.OpenStarRecord(GameController.StageNumber, SaveData.StarLoad(GameController.StageNumber));

        // Puts back each decoration that OpenAnim removed through DecorationOff.
        foreach (int decoNum in openTargetDecoNum)
        {
            ssm.DecorationChackAndPut(decoNum);
        }
    }
}
