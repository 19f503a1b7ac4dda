/*
 * Drives the present window, which has two tabs: unclaimed gifts and claimed history, both loaded
 * from the server by MainManager.GenerateId. historyFlag records which tab is shown. GetList and
 * GetHistory each switch tabs, clear their own rows, hide the other tab's rows and request data;
 * the success callbacks then build rows by cloning indexOriginal. GetItem adds a claimed present's
 * volume to the matching SaveData counter, and Update keeps three new labels in step with
 * unclaimed rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftWinodw : MonoBehaviour
{
	[System.Serializable]
	public class Data
	{
		[System.Serializable]
		public class Present
		{
			public int id = 0;
			public string userId;
			public int senderId = 0;
			public int presentType = 0;
			public int elementId = 0;
			public int elementVolume = 0;
			public int isPending = 0;
			public string insertDatetime;
			public string presentGetTime;
			public string userMessage;
		}

		private int page_max = 0;

		public Present[] list = null;
	}

	public Image giftTabSprite = null;
	public Image recordTabSprite = null;
	public Text giftTabLabel = null;
	public Text recordTabLabel = null;

	public GiftIndex indexOriginal = null;
	private const float indexHeight = 105f;

	public GameObject newLabel = null;
	public GameObject newLabel2 = null;
	public GameObject newLabel3 = null;

	private List<GiftIndex> indexList = new List<GiftIndex>();
	private List<GiftIndex> indexHistoryList = new List<GiftIndex>();

	/// <summary>
	/// Starts true so the first GetList call passes its guard and loads the gift tab.
	/// </summary>
	private bool historyFlag = true;

	private JALNEDOR.Present present = new JALNEDOR.Present();

	private int itemKind = 6;

	void Start()
	{
		if (indexOriginal.gameObject.activeSelf)
		{
			indexOriginal.gameObject.SetActive(false);
		}

		if (!string.IsNullOrEmpty(MainManager.GenerateId))
		{
			GetList();
		}
	}

	void Update()
	{
		// With no gift rows, the labels keep whatever state GetListSuccess set.
		if (indexList.Count > 0)
		{
			for (int n = 0; n < indexList.Count; n++)
			{
				// Any unclaimed row while the gift tab is shown turns all three labels on;
				// otherwise they all go off.
				if (!historyFlag && !indexList[n].getFlag)
				{
					newLabel.gameObject.SetActive(true);
					newLabel2.gameObject.SetActive(true);
					newLabel3.gameObject.SetActive(true);
					return;
				}
			}
			newLabel.gameObject.SetActive(false);
			newLabel2.gameObject.SetActive(false);
			newLabel3.gameObject.SetActive(false);
		}
	}

	void LateUpdate()
	{
	}

	private void ChangeTabColor()
	{
		// The tab being shown is white and the other is gray; while history is shown, the gift tab
		// is gray.
		giftTabSprite.color = historyFlag ? Color.gray : Color.white;
		recordTabSprite.color = !historyFlag ? Color.gray : Color.white;
	}

	public void GetList()
	{
		// Returns at once while the gift tab is already shown, so repeated presses neither reload
		// nor duplicate rows.
		if (!historyFlag)
		{
			return;
		}

		historyFlag = false;

		ChangeTabColor();

		for (int n = 0; n < indexList.Count; n++)
		{
			if (indexList[n] == null) continue;
			Destroy(indexList[n].gameObject);
		}
		indexList.Clear();

		// History rows are only hidden here; GetHistory destroys them before it rebuilds.
		HideIndexList(indexHistoryList);

		string id = MainManager.GenerateId;
		present.LoadPresentList(id, GetListSuccess);
	}

	private void GetListSuccess(JALNEDOR.PresentJson presentJson)
	{
		// The reply can arrive after a scene change has destroyed the window; Unity's overloaded
		// equality then reports this as null.
		if (this == null)
		{
			Debug.Log(@"<color=yellow>途中で遷移した</color>");
			return;
		}

		var list = presentJson.presentList;

		CreateIndex(list, indexList);

		for (int n = 0; n < indexList.Count; n++)
		{
			// Gift rows show only their insert time.
			indexList[n].getTimeLabel.text = string.Empty;
		}

		// The labels turn on whenever any gift exists, and Update then narrows them to unclaimed
		// rows.
		bool hasPresent = indexList.Count > 0;
		newLabel.gameObject.SetActive(hasPresent);
		newLabel2.gameObject.SetActive(hasPresent);
		newLabel3.gameObject.SetActive(hasPresent);
	}

	public void GetHistory()
	{
		if (historyFlag)
		{
			return;
		}

		historyFlag = true;

		ChangeTabColor();

		for (int n = 0; n < indexHistoryList.Count; n++)
		{
			Destroy(indexHistoryList[n].gameObject);
		}
		indexHistoryList.Clear();

		HideIndexList(indexList);

		string id = MainManager.GenerateId;
		present.LoadPresentHistoryList(id, GetHistorySuccess);
	}

	private void GetHistorySuccess(JALNEDOR.PresentJson presentJson)
	{
		var list = presentJson.presentList;

		CreateIndex(list, indexHistoryList);

		for (int n = 0; n < indexHistoryList.Count; n++)
		{
			// Hide grays each history row, removes its button and sets getFlag, so the row has no
			// claim button.
			indexHistoryList[n].Hide();
			indexHistoryList[n].insertTimeLabel.text = string.Empty;
		}
	}

	private void HideIndexList(List<GiftIndex> hideIndexList)
	{
		for (int n = 0, cnt = hideIndexList.Count; n < cnt; n++)
		{
			if (hideIndexList[n] == null) continue;
			hideIndexList[n].gameObject.SetActive(false);
		}
	}

	private void CreateIndex(List<JALNEDOR.PresentDto> dtoList, List<GiftIndex> indexList)
	{
		//ナゾ不具合を修正しておく(仮)
		if (this == null)
		{
			return;
		}

		if (dtoList == null || dtoList.Count <= 0)
		{
			return;
		}

		for (int n = 0; n < dtoList.Count; n++)
		{
			GiftIndex index = GameObject.Instantiate(indexOriginal);
			index.transform.parent = indexOriginal.transform.parent;
			index.transform.localScale = indexOriginal.transform.localScale;
			// Rows stack downward from the template by indexHeight per existing row: with two rows
			// already present, the third sits 210 units below the template.
			index.transform.localPosition = indexOriginal.transform.localPosition + Vector3.down * indexHeight * indexList.Count;
			index.gameObject.SetActive(true);

			index.textLabel.text = dtoList[n].description;
			index.insertTimeLabel.text = dtoList[n].start.ToString();
			index.getTimeLabel.text = dtoList[n].Start.ToString();

			index.id = dtoList[n].id;
			index.presentType = dtoList[n].itemId;
			index.elementId = dtoList[n].itemId;
			index.elementVolume = dtoList[n].count;

			//プレゼントの個数を表示
			index.getCountLabel.text = index.elementVolume.ToString();

			//デフォルト表示から日付変換した表示を入力
			index.insertTimeLabel.text = dtoList[n].Start.ToString("yyyy-MM-dd HH:mm:ss");
			index.getTimeLabel.text = dtoList[n].Start.ToString("yyyy-MM-dd HH:mm:ss");

			// This reads the sprite copied from the template, because the clone's Start, which
			// picks the item sprite, has not run yet.
			if (string.IsNullOrEmpty(index.icon.sprite.name))
			{
				Destroy(index.getButton.gameObject);
			}

			if (historyFlag)
			{
				index.getButton.gameObject.SetActive(false);
			}

			// Only item ids 1 to itemKind (6) keep a button, matching the cases GetItem handles.
			if (dtoList[n].itemId < 1 || dtoList[n].itemId > itemKind)
			{
				index.getButton.gameObject.SetActive(false);
			}

			indexList.Add(index);
		}
	}

	/// <summary>
	/// Ids outside 1 to 6 change nothing, and the volume is added as given with no cap.
	/// </summary>
	public void GetItem(int presentType, int elementId, int elementVolume)
	{
		//プレゼント処理(本処理は管理鯖から送られてきた物をクライアント側で処理する。)
		switch (elementId)
		{
			case 1:
				SaveData.Diamond += elementVolume;
				break;
			case 2:
				SaveData.Life += elementVolume;
				break;
			case 3:
				SaveData.Ticket += elementVolume;
				break;
			case 4:
				SaveData.ItemPenetrationHave += elementVolume;
				break;
			case 5:
				SaveData.ItemAlmightyHave += elementVolume;
				break;
			case 6:
				SaveData.ItemColorChangeHave += elementVolume;
				break;
		}
	}

	private void ClickOpenButton()
	{
		GetList();
	}
}
