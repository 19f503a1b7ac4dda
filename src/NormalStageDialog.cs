/*
 * Drives the stage panel for the selected world. It shows a stage's title, mission and stars,
 * builds a scrolling list of stage entries, and slides itself and the downObj elements between a
 * closed and an open height. OnEnable resets the panel to its closed layout, picks the stage to
 * show from GameController.StageNumber and starts the GenerateItem coroutine. Entries report
 * presses through ButtonDown, and Update confirms a tap on release through ButtonUpChack, which
 * redraws with PrintDialog. selectStageNum is shared state: ButtonDown stores a number within the
 * world, PrintDialog turns it into the global number, and Play hands that global number to
 * GameController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NormalStageDialog : MonoBehaviour
{
    [SerializeField] Text titleText = null;

    [SerializeField] Image missionIcon=null;

    [SerializeField] Sprite[] missionIconSprite=null;

    /// <summary>
    /// Both arrays are indexed by missionType (0 to 3), so their order must match the cases in
    /// BubbleTypeSet.
    /// </summary>
    string[] missionTextData = { "魔導書を手に入れよう", "カボチャを解放しよう", "ニャンドレイクを手に入れよう" , "おばけを退治しよう" };
    string[] missionTextDataEn = { "Let's get a magical book", "Let's open pumpkin", "Let's get Nyan Drake", "Let's get rid of ghosts" };

    /// <summary>
    /// Filled by BubbleTypeSet while PrintDialog scans a stage; the last matching token decides the
    /// type.
    /// </summary>
    int missionType = 0;
    int missionCount = 0;

    [SerializeField] Text missionText = null;

    [SerializeField] Image[] starImage = null;
    [SerializeField] Sprite[] starImageSprite = null;

    [SerializeField] NormalStageItem normalStageItemOrigin = null;
    [SerializeField] Transform normalStageItemParent = null;
    [SerializeField] RectTransform normalStageItemParentRect = null;

    [SerializeField] Transform bottomBarIcon = null;
    [SerializeField] GameObject bottomBarButton = null;
    [SerializeField] GameObject[] downObj = null;
    List<NormalStageItem> itemList = new List<NormalStageItem>();

    /// <summary>
    /// Closed and open local Y values, the first pair for this panel and the second for every
    /// downObj; MoveDialog interpolates between them over openTime seconds.
    /// </summary>
    [SerializeField] float startDialogTargetY = 0f;
    [SerializeField] float openDialogTargetY = 120f;
    [SerializeField] float openTargetY = -420f;
    [SerializeField] float startTargetY = -133f;
    [SerializeField] float openTime = 0.1f;

    /// <summary>
    /// IsOpen is true only while a slide is running; openVec gives its direction, +1 opening and -1
    /// closing, and Open flips it.
    /// </summary>
    bool IsOpen = false;
    int openVec = -1;
    float nowTime = 0;

    public int selectStageNum = 1;
    public int oldStageNum = 1;

    /// <summary>
    /// Set by ButtonDown and cleared once the pointer drifts more than 30 units from downPos, so a
    /// drag over the list does not count as a tap.
    /// </summary>
    bool buttonDownFlg = false;
    Vector3 downPos = Vector3.zero;

    [SerializeField] Mask stageListMask = null;

    [SerializeField] GameObject lifeNotHaveDialog = null;

    private void OnEnable()
    {
        // Raises OutProgress to at least 4 and never lowers it.
        if (SaveData.OutProgress < 4)
        {
            SaveData.OutProgress = 4;
        }
        // Snaps the panel to its closed layout with openVec at -1, so the next Open call slides it
        // open.
        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, startDialogTargetY, gameObject.transform.localPosition.z);
        for (int i = 0; i < downObj.Length; i++)
        {
            downObj[i].transform.localPosition = new Vector3(downObj[i].transform.localPosition.x, startTargetY, downObj[i].transform.localPosition.z);
        }
        openVec = -1;
        // Resets the icon's Y scale to 1 because Open flips its sign on every toggle.
        bottomBarIcon.localScale = new Vector3(bottomBarIcon.localScale.x, 1f, bottomBarIcon.localScale.z);
        stageListMask.enabled = true;
        // StageNumber is a global number; PrintDialog takes one within the selected world.
        int nowStageNum = GameController.StageNumber - new StageSelectData().TotleOrderIdMax(SaveData.SelectWorld);
        // When NextFlg is set, the stage after the stored one is shown, and the flag is consumed
        // so this happens once.
        if(StageSelectManager.NextFlg)
        {
            StageSelectManager.NextFlg = false;
            nowStageNum++;
        }
        PrintDialog(nowStageNum);
        StartCoroutine(GenerateItem());
    }
    private void Start()
    {

    }

    /// <summary>
    /// stageNum counts within the selected world; adding TotleOrderIdMax for that world gives the
    /// global number kept in selectStageNum, so with 12 and stageNum 3 the title reads STAGE15.
    /// </summary>
    public void PrintDialog(int stageNum)
    {
        StageSelectData data = new StageSelectData();
        int worldMax = data.TotleOrderIdMax(SaveData.SelectWorld);
        selectStageNum = worldMax + stageNum;

        titleText.text = "STAGE" + selectStageNum;

        // With no map data for that number it stops after the title, leaving the mission text,
        // icon and stars as they were.
        if (selectStageNum >= StageData.MapResource.Length) return;
        missionType = 0;
        missionCount = 0;
        // Rows are split on ';' and each row's tokens on '.'; every token goes to BubbleTypeSet,
        // except that odd rows stop before index type_MaxCount - 1, that is 10 or 20.
        string[] stage = StageData.MapResource[selectStageNum].Split(';');
        List<string> sList = new List<string>();
        for (int i = 0; i < stage.Length; i++)
        {
            if (stage[i] == null) continue;
            sList.Add(stage[i]);
        }
        // selectStageNum * StageInt - (StageInt - 4) equals (selectStageNum - 1) * StageInt + 4,
        // the field at offset 4 of that stage's record; a zero there sets the smaller odd-row
        // limit.
        int selectStage = int.Parse(StageData.StageResource[selectStageNum * StageData.StageInt - (StageData.StageInt - 4)]);

        int enemyCount = sList.Count;
        int type_MaxCount = selectStage == 0 ? 11 : 21;

        for (int i = 0; i < sList.Count; i++)
        {
            int count = 0;
            string[] str = sList[i].Split('.');

            for (int j = 0; j < str.Length; j++)
            {
                float radY = 0.255f;
                if (i % 2 == 1)
                {
                    if (j >= type_MaxCount - 1) continue;
                }
                else
                {
                    radY = 0;
                }

                BubbleTypeSet(str[j]);
            }
        }

        // Japanese uses missionTextData; every other language falls back to the English array.
        if (Language.NowLanguage == Language.LANGUAGE.Japanese)
        {
            missionText.text = missionTextData[missionType];
        }
        else
        {
            missionText.text = missionTextDataEn[missionType];
        }

        //星セット
        int nowStar = SaveData.StarLoad(selectStageNum);
        // Star i gets sprite 1 when i + 1 <= the saved count, otherwise sprite 0; 2 saved stars of
        // 3 give the first two sprite 1.
        for (int i = 0; i < starImage.Length; i++)
        {
            if (i + 1 <= nowStar) starImage[i].sprite = starImageSprite[1];
            else starImage[i].sprite = starImageSprite[0];
        }
    }

    /// <summary>
    /// Destroys entries from an earlier build first, keeps the template hidden, and then creates
    /// the new entries one per frame.
    /// </summary>
    IEnumerator GenerateItem()
    {
        if (itemList.Count > 0)
        {
            foreach (NormalStageItem ns in itemList)
            {
                Destroy(ns.gameObject);
            }
        }
        itemList.Clear();
        normalStageItemOrigin.gameObject.SetActive(false);

        // When the world has no progress (NowStageLoad is 0), the list toggle is hidden and no
        // entries are made.
        if (SaveData.NowStageLoad(SaveData.SelectWorld) == 0)
        {
            bottomBarIcon.gameObject.SetActive(false);
            bottomBarButton.SetActive(false);
        }
        else
        {
            bottomBarIcon.gameObject.SetActive(true);
            bottomBarButton.SetActive(true);


            StageSelectData _ssd = new StageSelectData();

            int worldNum = SaveData.SelectWorld;
            int nowStageNum = SaveData.NowStageLoad(worldNum);

            int orderMax = _ssd.OrderIdMaxArrey[worldNum];
            // Lists every reached stage plus the next one, capped at the world's stage count; 5
            // reached of 10 gives 6 entries, 10 of 10 gives 10.
            int iMax = nowStageNum;
            if (nowStageNum + 1 <= orderMax) iMax = nowStageNum + 1;

            for (int i = 0; i < iMax; i++)
            {
                NormalStageItem nsi = Instantiate(normalStageItemOrigin);
                nsi.transform.SetParent(normalStageItemParent.transform);
                nsi.transform.localScale = normalStageItemOrigin.transform.localScale;
                nsi.gameObject.SetActive(true);
                // SetInfo takes a 1-based stage number within the world.
                nsi.SetInfo(i + 1);
                nsi.SelectActive(false);
                itemList.Add(nsi);
                // Yields so that each entry is created on a separate frame.
                yield return null;
            }

            // Highlights the last entry, which is the newly opened stage, or the final stage once
            // the world is full.
            if (nowStageNum + 1 <= orderMax) itemList[nowStageNum].SelectActive(true);
            else itemList[nowStageNum - 1].SelectActive(true);
        }
        yield return null;
    }

    private void Update()
    {
        MoveDialog();
        ButtonUpChack();
    }

    /// <summary>
    /// Advances a running slide: per rises from 0 to 1 over openTime, moving the panel and each
    /// downObj linearly between their closed and open Y values.
    /// </summary>
    void MoveDialog()
    {
        if (!IsOpen) return;
        nowTime += Time.deltaTime;
        if (nowTime >= openTime)
        {
            nowTime = openTime;
        }
        float per = nowTime / openTime;

        float moveY = openDialogTargetY - startDialogTargetY;
        float moveY2 = openTargetY - startTargetY;
        if (openVec > 0)
        {
            gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x,startDialogTargetY+moveY*per, gameObject.transform.localPosition.z);
            for (int i = 0; i < downObj.Length; i++)
            {
                downObj[i].transform.localPosition = new Vector3(downObj[i].transform.localPosition.x, startTargetY + moveY2 * per, downObj[i].transform.localPosition.z);
            }
            // The list mask switches off halfway through opening and back on halfway through
            // closing.
            if(per>0.5f) stageListMask.enabled = false;
        }
        else
        {
            gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, openDialogTargetY-moveY*per, gameObject.transform.localPosition.z);
            for (int i = 0; i < downObj.Length; i++)
            {
                downObj[i].transform.localPosition = new Vector3(downObj[i].transform.localPosition.x, openTargetY-moveY2*per, downObj[i].transform.localPosition.z);
            }
            if (per > 0.5f) stageListMask.enabled = true;
        }

        // nowTime was clamped to openTime above, so the final frame lands exactly on the target
        // before the slide stops.
        if (nowTime >= openTime)
        {
            IsOpen = false;
        }
    }

    /// <summary>
    /// A press becomes a selection only when the button is released within 30 units of where it
    /// went down; otherwise the press is dropped.
    /// </summary>
    void ButtonUpChack()
    {
        if (!buttonDownFlg) return;
        float range = 30f;
        Vector3 pos = Input.mousePosition;
        if (Vector3.Distance(downPos, pos) > range)
        {
            buttonDownFlg = false;
        }
        if (Input.GetMouseButtonUp(0))
        {
            Vector3 pos2 = Input.mousePosition;
            // A downPos of zero is also treated as no press.
            if (!buttonDownFlg || downPos == Vector3.zero || Vector3.Distance(downPos, pos2) > range)
            {
                downPos = Vector3.zero;
                buttonDownFlg = false;
                return;
            }

            buttonDownFlg = false;
            ResetSelectActive();
            // Highlights the entry for selectStageNum, counting from 1, and then redraws the
            // details.
            itemList[selectStageNum - 1].SelectActive(true);

            PrintDialog(selectStageNum);
        }
    }

    /// <summary>
    /// Called by an entry when it is pressed, with its number within the world. It highlights that
    /// entry at once and records the press position for ButtonUpChack, while oldStageNum keeps the
    /// previous selection.
    /// </summary>
    public void ButtonDown(int num)
    {
        oldStageNum = selectStageNum;
        selectStageNum = num;
        buttonDownFlg = true;
        downPos = Input.mousePosition;
        ResetSelectActive();
        itemList[selectStageNum - 1].SelectActive(true);
    }

    /// <summary>
    /// Ignored while a slide runs; otherwise it reverses openVec, restarts the timer and flips the
    /// bottom bar icon vertically.
    /// </summary>
    public void Open()
    {
        if (IsOpen) return;
        openVec *= -1;
        IsOpen = true;
        nowTime = 0;
        bottomBarIcon.localScale = new Vector3(bottomBarIcon.localScale.x,bottomBarIcon.localScale.y*-1f, bottomBarIcon.localScale.z);
    }
    public void ResetSelectActive()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].SelectActive(false);
        }
    }

    /// <summary>
    /// Each entry's top edge is tested against a window that follows the list's scroll offset and
    /// spans about six entry heights; entries inside it are shown and the rest hidden.
    /// </summary>
    void ItemActiveCheck()
    {
        float parentY = normalStageItemParentRect.anchoredPosition.y;
        foreach (NormalStageItem ns in itemList)
        {
            float height = ns.MyRectTransform.sizeDelta.y;
            float upPos = ns.MyRectTransform.sizeDelta.y / 2;
            float pos = ns.MyRectTransform.anchoredPosition.y + upPos;
            ns.SetActiveObj(false);
            if (pos <= -(parentY - height) && pos >= -parentY + -(height * 6))
            {
                ns.SetActiveObj(true);
            }
        }
    }

    /// <summary>
    /// Without a life it shows lifeNotHaveDialog and stays put. Otherwise it spends a life, stores
    /// the global selectStageNum with CycleMode off, and fades to the game scene.
    /// </summary>
    public void Play()
    {
        if (!LifeManager.IsLifeHave())
        {
            lifeNotHaveDialog.gameObject.SetActive(true);
            return;
        }
        LifeManager.LifeUse();
        SoundManager.PlaySe(SoundName.Se.SE_LifeUse);
        StageSelectData ssd = new StageSelectData();
        GameController.StageNumber = selectStageNum;
        GameController.CycleMode = false;
        Debug.Log("Stage Number : "+GameController.StageNumber);
        SceneChange.FadeInOut(SceneName.Game.ToString());
    }

    /// <summary>
    /// Only the first character counts: c, a, b and j map to missionType 0 to 3, and other tokens
    /// leave the type unchanged, though the icon is reassigned for every token.
    /// </summary>
    void BubbleTypeSet(string t)
    {
        switch (t[0].ToString())
        {
            case "c":
                missionType = 0;
                missionCount++;
                break;
            case "a":
                missionType = 1;
                missionCount++;
                break;
            case "b":
                missionType = 2;
                missionCount++;
                break;
            case "j":
                missionType = 3;
                missionCount++;
                break;
        }
        missionIcon.sprite = missionIconSprite[missionType];

        
    }
}
