/*
 * Builds the scrolling stage map at start. It clones page templates under stagePagePerent and
 * stacks them from the bottom up, then numbers the StageSelectNode buttons from 1 to the release
 * limit and destroys any extras. Decorations from outRanges cap the top. The cat marker, and for
 * early players an arrow, is placed on the next stage, and the container is shifted to bring it
 * into view. Nodes are numbered while still under their pages, then moved out with world positions
 * kept. The login bonus is sent last.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageSelectKittenManager : MonoBehaviour
{

    [SerializeField]
    GameObject[] stagePages;

    [SerializeField]
    RectTransform stagePagePerent;

    [SerializeField]
    Transform stageButtonEscapeZone;

    [SerializeField]
    RectTransform[] outRanges;

    [SerializeField]
    RectTransform outRangesEscapeZone;

    [SerializeField]
    RectTransform catMovePos;

    [SerializeField]
    RectTransform arrowRect;

    [SerializeField]
    LoginBonusManager lbm;

    float startMargin = 200;


    // Start is called before the first frame update
    void Start()
    {
        int clearNum = SaveData.BestStageNum;
        int releaseNum = StageData.ReleaseStageMax;
        int rowMax = 25;

        // clearNum / rowMax is integer division, so 30 cleared gives load 2; with 4 templates,
        // loadPage is 2 / 4 + 1 = 1.
        int load = Mathf.FloorToInt(clearNum / rowMax) + 1;
        int loadPage = Mathf.FloorToInt(load / stagePages.Length) + 1;

        // For example, releaseNum 120 with 4 templates gives 120 / 100 + 1 = 2.
        int maxpage = Mathf.FloorToInt(releaseNum / (rowMax * stagePages.Length)) + 1;
        if (loadPage < maxpage)
        {
            // Before the final round, load is fixed by loadPage; loadPage 1 gives 100 * 1 / 25 = 4
            // pages.
            load = Mathf.FloorToInt(100 * loadPage / rowMax);
        }
        else
        {
            // Otherwise load is releaseNum / rowMax rounded up: 120 gives 5 and 100 gives 4.
            if (releaseNum % rowMax == 0)
            {
                load = Mathf.FloorToInt(releaseNum / rowMax);
            }
            else
            {
                load = Mathf.FloorToInt(releaseNum / rowMax) + 1;
            }
        }


        int pageCount = 0;
        // Templates are hidden; only active children are laid out below.
        for (int i = 0; i < stagePages.Length; i++)
        {
            stagePages[i].SetActive(false);
        }

        for (int p = 0; p < loadPage; p++)
        {
            for (int i = 0; i < stagePages.Length; i++)
            {
                // Stops cloning once load pages exist, but only when the rounds reach the final
                // one, so earlier rounds always clone every template.
                if (pageCount >= load && loadPage >= maxpage) break;

                GameObject stage = Instantiate(stagePages[i]);
                stage.transform.SetParent(stagePagePerent);
                stage.transform.localPosition = stagePages[i].transform.localPosition;
                stage.transform.localScale = stagePages[i].transform.localScale;
                stage.SetActive(true);
                pageCount++;
            }
        }

        // Each page adds 800 of height plus the margin; load 4 gives height 3400 and y 3600.
        stagePagePerent.sizeDelta = new Vector2(450, 800 * load + startMargin);
        stagePagePerent.anchoredPosition = new Vector3(0, stagePagePerent.sizeDelta.y + startMargin);

        int stgaeCnt = 1;
        int idx = 0;
        List<StageSelectNode> nodeSet = new List<StageSelectNode>();
        foreach (RectTransform stage in stagePagePerent)
        {
            if (idx >= load) break;
            if (!stage.gameObject.activeSelf)
            {
                continue;
            }

            // Page idx sits idx page heights above the container's bottom edge plus 100, so page 0
            // is lowest.
            stage.anchoredPosition = new Vector3(0, -stagePagePerent.sizeDelta.y + (stage.sizeDelta.y / 2) + 100 + stage.sizeDelta.y * idx);
            idx++;

            foreach (Transform child in stage)
            {
                if (child.gameObject.GetComponent<StageSelectNode>() != null)
                {
                    // Numbering runs across pages in child order. Nodes past releaseNum are
                    // destroyed; Destroy takes effect after this frame's update, so the loop still
                    // visits them.
                    if (stgaeCnt <= releaseNum)
                    {
                        StageSelectNode setScript = child.gameObject.GetComponent<StageSelectNode>();
                        setScript.SetInfo(stgaeCnt);
                        nodeSet.Add(setScript);
                        stgaeCnt++;
                    }
                    else
                    {
                        Destroy(child.gameObject);
                    }
                }

                // idx was already raised, so Image children are hidden from the fourth laid-out
                // page onward.
                if (child.gameObject.GetComponent<UnityEngine.UI.Image>() != null && idx >= 4)
                {
                    child.gameObject.SetActive(false);
                }
            }
        }

        // idx is now the page count; 5 pages takes stagePages[1]'s sprite for the cap.
        outRanges[0].GetComponent<UnityEngine.UI.Image>().sprite = stagePages[idx % 4].GetComponent<UnityEngine.UI.Image>().sprite;
        outRanges[0].SetParent(stagePagePerent);
        // Sits just above the top page, using the page formula with half the margin.
        outRanges[0].anchoredPosition = new Vector3(0, -stagePagePerent.sizeDelta.y + (outRanges[0].sizeDelta.y / 2) + startMargin / 2 + outRanges[0].sizeDelta.y * idx);

        foreach (StageSelectNode child in nodeSet)
        {
            // SetParent keeps world positions, so buttons stay where their pages put them.
            child.gameObject.transform.SetParent(stageButtonEscapeZone);
        }

        stageButtonEscapeZone.SetParent(stagePagePerent);

        outRangesEscapeZone.SetParent(stagePagePerent);
        outRangesEscapeZone.anchoredPosition = new Vector3(outRangesEscapeZone.anchoredPosition.x, outRangesEscapeZone.anchoredPosition.y + startMargin);

        outRanges[2].SetParent(stagePagePerent);
        outRanges[2].anchoredPosition = new Vector3(0, outRanges[0].anchoredPosition.y + (30), 0);

        // The clone is parented to the last node's parent to set y 400 above that node in that
        // space. It is then moved to outRanges[2]'s parent, keeping its world position, and x is
        // reset to 0.
        GameObject over = Instantiate(outRanges[2].gameObject);
        over.transform.SetParent(nodeSet[nodeSet.Count - 1].gameObject.transform.parent);
        over.transform.localScale = outRanges[2].transform.localScale;
        over.transform.localPosition = outRanges[2].transform.localPosition;
        over.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, nodeSet[nodeSet.Count - 1].gameObject.GetComponent<RectTransform>().anchoredPosition.y + (400));
        over.transform.SetParent(outRanges[2].parent);
        over.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, over.GetComponent<RectTransform>().anchoredPosition.y);

        // nodeSet[clearNum] is the next stage to play: 30 cleared picks stage 31, and the index is
        // capped at the last node.
        if (clearNum >= nodeSet.Count)
        {
            clearNum = nodeSet.Count - 1;
        }

        RectTransform pos = nodeSet[clearNum].gameObject.GetComponent<RectTransform>();

        catMovePos.SetParent(stagePagePerent);
        catMovePos.position = pos.position;
        catMovePos.anchoredPosition = new Vector2(catMovePos.anchoredPosition.x, catMovePos.anchoredPosition.y + 70);
        // Moves the container down by the node's world y, bringing that node to world y 0.
        stagePagePerent.position = new Vector3(stagePagePerent.position.x, stagePagePerent.position.y - pos.position.y, stagePagePerent.position.z);

        // The arrow appears only while fewer than 10 stages are cleared, 45 above the node.
        if(clearNum < 10)
        {
            arrowRect.SetParent(stagePagePerent);
            arrowRect.gameObject.SetActive(true);
            arrowRect.position = pos.position;
            arrowRect.anchoredPosition = new Vector2(arrowRect.anchoredPosition.x, arrowRect.anchoredPosition.y + 45);
        }

        lbm.LoginBonusSend();

    }
}
