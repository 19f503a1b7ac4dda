/*
 * Builds the world selection list and tracks which world is highlighted. Start creates one
 * WorldItem per opened world and highlights the saved one. SelectWorld moves the highlight and
 * sets the play button sprite, and ChangeWorld commits that world to SaveData and tells
 * StageSelectManager. SaveData.TutorialNewMap goes up to 2 when world 1 is picked and to 3 on a
 * world change, toggling two tutorial markers along the way.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorldMapDialog : MonoBehaviour
{
    [SerializeField] StageSelectManager stageSelectManager = null;
    [SerializeField] WorldItem worldItemOrigin = null;
    [SerializeField] RectTransform worldItemParent = null;
    int selectNum = 0;

    List<WorldItem> itemList = new List<WorldItem>();

    [SerializeField] Image playButton= null;
    [SerializeField] Sprite[] playButtonSprite = null;

    [SerializeField] GameObject tutorialNewMap_4_1 = null;
    [SerializeField] GameObject tutorialNewMap_5_1 = null;

    /// <summary>
    /// Set once the list exists, so OnEnable refreshes names only on later enables.
    /// </summary>
    bool OnGenarated = false;

    private void OnEnable()
    {
        if(OnGenarated)
        {
            foreach (WorldItem wi in itemList)
            {
                wi.LanguageUpdate();
            }
        }
    }

    private void Start()
    {
        GenarateItem();
        SelectWorld(SaveData.SelectWorld);

        if(SaveData.TutorialNewMap < 2)
        {
            tutorialNewMap_4_1.SetActive(true);
        }

        if(SaveData.TutorialNewMap == 2)
        {
            tutorialNewMap_5_1.SetActive(true);
        }
    }

    private void GenarateItem()
    {
        worldItemOrigin.gameObject.SetActive(false);


        //解放ワールド判断処理
        StageSelectData _ssd = new StageSelectData();
        int worldNum = SaveData.SelectWorld + 1;
        // Opened worlds are the world holding the best stage, plus one more when the best stage is
        // that world's last, capped at WorldSlot; with TotleOrderIdMax 10 and 10 stages, a best of
        // 20 opens the next world.
        worldNum = _ssd.GetWorldNum(SaveData.BestStageNum);
        int worldMax = _ssd.TotleOrderIdMax(worldNum - 1);

        if (SaveData.BestStageNum >= worldMax + _ssd.OrderIdMaxArrey[worldNum - 1])
        {
            worldNum++;
        }

        if (worldNum > StageSelectData.WorldSlot) worldNum = StageSelectData.WorldSlot;

        for (int i = 0; i < worldNum; i++)
        {
            WorldItem wi = Instantiate(worldItemOrigin);
            wi.transform.SetParent(worldItemParent.transform);
            wi.transform.localScale = worldItemOrigin.transform.localScale;
            wi.gameObject.SetActive(true);
            wi.SetInfo(i);
            wi.SelectActive(false);
            itemList.Add(wi);

            // While that tutorial is pending, the first tutorial marker is moved onto the second
            // world's entry.
            if (i == 1 && SaveData.TutorialNewMap < 2)
            {
                tutorialNewMap_4_1.transform.SetParent(wi.transform);
                tutorialNewMap_4_1.transform.localPosition = Vector3.zero;
            }
        }

        // Highlights the last opened world; Start then moves the highlight to the saved world.
        itemList[worldNum - 1].SelectActive(true);
        OnGenarated = true;
    }

    private void Update()
    {

    }

    public void SelectWorld(int num)
    {

        // The markers change only while TutorialNewMap is 2 or less: picking world 1 raises it to
        // 2 and shows the second marker, and any other pick shows the first marker again.
        if (SaveData.TutorialNewMap <= 2)
        {
            if (num == 1)
            {
                if (SaveData.TutorialNewMap < 2)
                {
                    SaveData.TutorialNewMap = 2;
                    tutorialNewMap_4_1.SetActive(false);
                    tutorialNewMap_5_1.SetActive(true);
                }

                if (SaveData.TutorialNewMap == 2)
                {
                    tutorialNewMap_4_1.SetActive(false);
                    tutorialNewMap_5_1.SetActive(true);
                }
            }
            else
            {
                tutorialNewMap_4_1.SetActive(true);
                tutorialNewMap_5_1.SetActive(false);
            }
        }

        selectNum = num;
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].SelectActive(false);
        }
        itemList[selectNum].SelectActive(true);
        // Sprite 0 marks the world already in play, and sprite 1 marks one that ChangeWorld would
        // switch to.
        if (num == SaveData.SelectWorld)
        {
            playButton.sprite = playButtonSprite[0];
        }
        else
        {
            playButton.sprite = playButtonSprite[1];
        }
    }

    public void ChangeWorld()
    {
        // Does nothing when the highlighted world is already the selected one.
        if (SaveData.SelectWorld == selectNum) return;
        if(SaveData.TutorialNewMap < 3) 
        {
            SaveData.TutorialNewMap = 3;
        }
        SaveData.SelectWorld = selectNum;
        stageSelectManager.ChangeWorld();
        playButton.sprite = playButtonSprite[0];
    }
}
