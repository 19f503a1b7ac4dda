/*
 * One row in the gift list; pressing it claims its present from the server and hands the reward to
 * GiftWinodw. OnClick sends the claim and grays the row. Only a reply with eof set makes the
 * window grant the item, destroy this row and request a fresh list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftIndex : MonoBehaviour
{
	public Text textLabel;
	public Text insertTimeLabel;
	public Text getTimeLabel;
	public Text getCountLabel;

	public Image icon;
	public Image background;

	public GameObject getButton;

	[SerializeField]
	private List<Sprite> presentSpriteList = null;

	[SerializeField]
	private GiftWinodw giftWindow = null;

	public int id = 0;
	public int presentType = 0;
	public int elementId = 0;
	public int elementVolume = 0;
	public int isPending = 0;

	public bool getFlag = false;

	private JALNEDOR.Present present = new JALNEDOR.Present();

	void Start()
	{
		Text getText = null;
		if (getButton != null)
		{
			getText = getButton.GetComponentInChildren<Text>();
		}

		if (getText != null)
		{
		}

		IconCheck();
	}

	void Update()
	{
		// Runs every frame, so the icon follows any elementId change made after Start.
		IconCheck();
	}

	public void OnClick()
	{
		GetGift();
		Hide();
	}

	private void GetGift()
	{
		present.GetPresent(MainManager.GenerateId, new int[] { this.id }, GetEnd);

		gameObject.SetActive(false);
	}

	public void Hide()
	{
		icon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		background.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		Destroy(getButton.gameObject);
		getFlag = true;
	}

	private void IconCheck()
	{
		// elementId is 1-based: 1 selects the first sprite. A value of 0, a negative value or an
		// id past the end of the list keeps the current sprite.
		if (elementId - 1 >= 0 && elementId - 1 < presentSpriteList.Count)
		{
			icon.sprite = presentSpriteList[elementId - 1];
		}
	}

	private void GetEnd(JALNEDOR.Json2.JsonBase json)
	{
		if (json == null || !json.eof)
		{
			Debug.Log("失敗");
			return;
		}

		giftWindow.GetItem(presentType, elementId, elementVolume);
		Destroy(this.gameObject);
		giftWindow.GetList();
	}
}
