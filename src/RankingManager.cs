/*
 * Fetches the online ranking through JALNEDOR.Ranking, builds up to rankMax rows and shows the
 * player's rank, best cycle score and name. GenerateItem turns on the loading indicator, sends the
 * request, and waits until the success or error callback sets finish. The name dialogs store
 * SaveData.UserName, clear the rows, send an insert or update request, and call GenerateItem again
 * whether the request succeeds or fails. GenerateItem only appends, so ListClear must run before
 * it is called again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RankingManager : MonoBehaviour
{
	/// <summary>
	/// Row cap and sentinel: ranks above it show as "---", and the error path passes rankMax + 1 to
	/// get that.
	/// </summary>
	private const int rankMax = 100;

	[SerializeField]
	UnityEngine.UI.Text userRankText;
	[SerializeField]
	UnityEngine.UI.Text userScoreText;
	[SerializeField]
	UnityEngine.UI.Text userNameText;


	[SerializeField]
	private RankingItem rankingItemOrigin;
	[SerializeField]
	private Transform rankingItemParent;

	[SerializeField]
	GameObject nameInputDialog;
	[SerializeField]
	GameObject nameInputDialogNoName;
	[SerializeField]
	GameObject nameInputDialogSetting;
	[SerializeField]
	GameObject rankingDialog;


	[SerializeField]
	UnityEngine.UI.InputField nameInputText;
	[SerializeField]
	UnityEngine.UI.InputField nameInputTextUpdata;
	[SerializeField]
	UnityEngine.UI.InputField nameInputTextSetting;

	[SerializeField]
	GameObject loadObj;
	[SerializeField]
	GameObject myDatatextParent;

	[SerializeField]
	GameObject[] rankingButton;

	List<JALNEDOR.RankingDto> rankingDataList = new List<JALNEDOR.RankingDto>();
	/// <summary>
	/// Matches rankingDataList by index for the rows built; the tie check reads the previous row's
	/// rank from here.
	/// </summary>
	List<RankingItem> rankingItemList = new List<RankingItem>();

	private void Start()
	{
		// The template stays hidden; each row is a copy activated on its own.
		rankingItemOrigin.gameObject.SetActive(false);

		StartCoroutine(GenerateItem());
	}

	IEnumerator GenerateItem()
	{
        bool finish = false;
		loadObj.SetActive(true);

        myDatatextParent.SetActive(false);

        foreach (var button in rankingButton)
        {
            button.SetActive(false);
        }

        // While loading, or when the list is empty, only the second button shows; data swaps it
        // for the first.
        rankingButton[1].SetActive(true);

        JALNEDOR.Ranking.GetRankingList((json) => {
			// Single-pass block so break can leave early; the empty case sets finish and skips row
			// building.
			do
			{
                if (json.rankingList == null || json.rankingList.Count == 0)
                {
                    // With no entries the player is shown as rank 1.
                    SetUserText(1);
                    finish = true;
                    break;
                }

                foreach (var button in rankingButton)
                {
                    button.SetActive(false);
                }

                rankingButton[0].SetActive(true);

                rankingDataList = json.rankingList;
				int rankCount = rankingDataList.Count;
				int myScore = SaveData.CycleBestScore;
                int myRank = 1;

                // Assumes the list is sorted by descending score. The first equal score gives the
                // rank; each higher score pushes the rank one past it. With no data the rank is 1.
                for (int i = 0; i < rankCount; i++)
                {
                    // Example: scores 900, 800, 800. A player at 800 gets 2 from the higher 900
                    // and then 2 from the first 800. A player at 850 stays at 2, and a player
                    // above everyone stays at 1.
                    if (rankingDataList[i].score == myScore)
                    {
                        myRank = i + 1;
                        break;
                    }
                    else if(rankingDataList[i].score > myScore)
                    {
                        myRank = i + 1 + 1;
                    }
                }

                // The rank is counted over the whole list, so a player placed past rankMax shows
                // "---".
                SetUserText(myRank);

				int max = rankingDataList.Count;
				// At most rankMax rows are built even if the server returns more.
				if(max > rankMax) max = rankMax;

				for (int i = 0; i < max; i++)
				{

                    RankingItem item = Instantiate(rankingItemOrigin);
                    // SetParent keeps world scale by changing local scale, so the template's local
                    // scale is applied again after it.
                    item.transform.SetParent(rankingItemParent);
                    item.transform.localScale = rankingItemOrigin.transform.localScale;
                    item.gameObject.SetActive(true);

                    if (i > 0)
                    {
                        //同じスコアなら同じ順位
                        if (rankingDataList[i].score == rankingDataList[i - 1].score)
                        {
                            // Ties reuse the previous row's shown rank, so scores 900, 800, 800,
                            // 700 read 1, 2, 2, 4.
                            item.SetInfo(rankingItemList[i - 1].rank, rankingDataList[i]);
                        }
                        else
                        {
                            item.SetInfo(i + 1, rankingDataList[i]);
                        }
                    }
                    else
                    {
                        item.SetInfo(i + 1, rankingDataList[i]);
                    }
                    rankingItemList.Add(item);
				}

                finish = true;
                break;
			} while (false);
		}, () => {
            // Error callback: rankMax + 1 makes the player's rank show as "---".
            SetUserText(rankMax + 1);
            finish = true;
        });

        // Waits until either callback sets finish; the error path shows the player's rank as dashes.
        yield return new WaitWhile(()=>!finish);
        loadObj.SetActive(false);
	}

    void SetUserText(int rank)
    {
        myDatatextParent.SetActive(true);
        // Rank rankMax + 1 or higher, including the error value, shows as dashes.
        if (rank > rankMax)
        {
            userRankText.text = "---";
        }
        else
        {
            userRankText.text = rank.ToString();
        }
        userScoreText.text = SaveData.CycleBestScore.ToString("N0");
        userNameText.text = SaveData.UserName;
    }

    void SetUserTextChack()
    {
        myDatatextParent.SetActive(true);

        // Fills the player row with a "---" rank only when no best-score time is stored; otherwise
        // the texts are left as they are.
        if(string.IsNullOrEmpty(SaveData.CycleBestScoreTime) )
        {
            userRankText.text = "---";
            userScoreText.text = SaveData.CycleBestScore.ToString("N0");
            userNameText.text = SaveData.UserName;
        }
       

    }

    void ListClear()
    {
        // Destroys the row objects and empties both lists so the next build starts at index 0; the
        // tie lookup at rankingItemList[i - 1] relies on this.
        foreach (var item in rankingItemList)
        {
            Destroy(item.gameObject);
        }
        rankingItemList.Clear();
        rankingDataList.Clear();
    }

    public void OpenRankingButton()
    {
        SetUserTextChack();

        // With no saved name the name dialog opens first, and the ranking dialog opens once
        // InputNameButton accepts a name.
        if (string.IsNullOrEmpty(SaveData.UserName))
        {
            nameInputDialogNoName.SetActive(true);
        }
        else
        {
            rankingDialog.SetActive(true);
        }
    }

    public void UpdataNameButton()
    {
        // An empty entry keeps the stored name, and the dialog stays open.
        if(!string.IsNullOrEmpty(nameInputTextUpdata.text))
        {
            SaveData.UserName = nameInputTextUpdata.text;
            nameInputDialog.SetActive(false);
            rankingDialog.SetActive(true);

            ListClear();

            loadObj.SetActive(true);
            myDatatextParent.SetActive(false);

            // On failure the list is fetched again as it stands.
            JALNEDOR.Ranking.UpDateRankingNameList((json) =>
            {
                StartCoroutine(GenerateItem());
            }, () => StartCoroutine(GenerateItem()));
        }
    }


    public void InputNameButton()
    {
        // The text is stored before the check, so an empty entry replaces the saved name with an
        // empty one and the dialog stays open.
        SaveData.UserName = nameInputText.text;

        if (!string.IsNullOrEmpty(SaveData.UserName))
        {
            nameInputDialogNoName.SetActive(false);
            rankingDialog.SetActive(true);

            ListClear();

            loadObj.SetActive(true);
            myDatatextParent.SetActive(false);

            // Both success and failure rebuild the list.
            JALNEDOR.Ranking.InsertRankingList((json) =>
            {
                StartCoroutine(GenerateItem());
            }, () => StartCoroutine(GenerateItem()));
        }
    }

    public void InputNameButtonSetting()
    {
        if (!string.IsNullOrEmpty(nameInputTextSetting.text))
        {
            SaveData.UserName = nameInputTextSetting.text;
            nameInputDialogSetting.SetActive(false);

            ListClear();

            JALNEDOR.Ranking.InsertRankingList((json) =>
            {
                StartCoroutine(GenerateItem());
            }, () => StartCoroutine(GenerateItem()));
        }
    }

	public void ReloadRankingList()
	{
        ListClear();

        loadObj.SetActive(true);
        myDatatextParent.SetActive(false);

        // Reloading sends the same insert request as name entry before fetching again.
        JALNEDOR.Ranking.InsertRankingList((json) =>
        {
            StartCoroutine(GenerateItem());
        }, () => StartCoroutine(GenerateItem()));
    }

}
