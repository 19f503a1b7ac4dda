/*
 * Runs the daily login bonus on a seven-day cycle. BonusLogin sets a static flag from anywhere, or
 * LoginBonusSend gets a server callback; either path ends in Login, which pays diamonds from
 * LoginBonusList, writes the dialog text and marks the day icons. Update consumes the flag, later
 * switches the current day's icon, and pays out a reward video.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusManager : MonoBehaviour
{
	/// <summary>
	/// Static handoff: BonusLogin sets it, and the next Update of an instance clears it and calls
	/// Login.
	/// </summary>
	public static bool LoginFlg = false;
	/// <summary>
	/// Indexed by the GiftType integer, so each array needs one entry per GiftType value.
	/// </summary>
	public static string [] jpItemNameString = {"ダイヤ","ダイヤ"};
	public static string [] usItemNameString = {"Diamond","Diamond"};


	public class DLB
	{
		public GiftType giftType;
		public int giftNum = 1;

		public DLB(GiftType giftType, int giftNum)
		{
			this.giftType = giftType;
			this.giftNum = giftNum;
		}
	};
	public enum GiftType
	{
		Diamond1,
		Diamond2
	};

	/// <summary>
	/// Static and rebuilt in every Start; entry n is the gift for cycle day n+1.
	/// </summary>
	public static List<DLB> LoginBonusList = new List<DLB>();
	
	/// <summary>
	/// Indexed by the GiftType integer, both for the icons and for the reward image.
	/// </summary>
	public List<Sprite> giftSpriteList = new List<Sprite>();

	public static DateTime LoginTime;

	[SerializeField]
	private GameObject loginBonusDialog;
	[SerializeField]
	private Image coinGetImage;
	[SerializeField]
	private Text coinGetNumText;
	[SerializeField]
	private Text totalText;
	[SerializeField]
	private Text continuousText;
	[SerializeField]
	private Text coinGetText;

	[SerializeField]
	private LoginBonusIcon loginBonusIconOriginal;
	List<LoginBonusIcon> loginBonusIconArray;
	LoginBonusIcon nowIcon;
	int continiousKeep;
	private float timer;
	bool loginFlg;

	//広告・プレイ時間
	[SerializeField]
	GameObject hintAdMobDialog;
	[SerializeField]
	GameObject rewardGetDialog;
	bool videoShown;

	void Start()
	{
		// Seven entries, one per day of the cycle; Login indexes them with ContinuousLoginSub - 1.
		LoginBonusList = new List<DLB>();
		LoginBonusList.Add(new DLB(GiftType.Diamond1,1));
		LoginBonusList.Add(new DLB(GiftType.Diamond2,2));
		LoginBonusList.Add(new DLB(GiftType.Diamond1,1));
		LoginBonusList.Add(new DLB(GiftType.Diamond2,2));
		LoginBonusList.Add(new DLB(GiftType.Diamond1,1));
		LoginBonusList.Add(new DLB(GiftType.Diamond2,2));
		LoginBonusList.Add(new DLB(GiftType.Diamond2,2));

		loginBonusIconOriginal.gameObject.SetActive(false);
		// Icons are built only once, one clone of the hidden template per list entry, in list
		// order.
		if (loginBonusIconArray == null || loginBonusIconArray.Count == 0)
		{
			loginBonusIconArray = new List<LoginBonusIcon>();
			for (int i = 0, iMax = LoginBonusList.Count; i < iMax; i++)
			{
				var icon = Instantiate<LoginBonusIcon>(loginBonusIconOriginal);
				icon.transform.SetParent(loginBonusIconOriginal.transform.parent);
				icon.transform.localScale = loginBonusIconOriginal.transform.localScale;
				icon.transform.position = loginBonusIconOriginal.transform.position;
				loginBonusIconArray.Add(icon);

				loginBonusIconArray[i].numText.text = "x" + LoginBonusList[i].giftNum;
				loginBonusIconArray[i].giftImage.sprite = giftSpriteList[(int)LoginBonusList[i].giftType];

				icon.gameObject.SetActive(true);
			}
		}

		timer = 1f;
	}

	/// <summary>
	/// Always closes the dialog first. When isGet is false it only redraws the icons from the saved
	/// counters.
	/// </summary>
	void Login(bool isGet)
	{
		if(loginBonusDialog.activeSelf)
		{
			loginBonusDialog.SetActive(false);
		}

		if (LoginBonusList == null || LoginBonusList.Count <= 0)
			return;

		if (isGet)
		{
			// Each granted login also refills boost retries to their maximum.
			SaveData.BoostRetryRest = SaveData.BoostRetryMax;
			loginFlg = true;
			timer = 1f;
			SaveData.FirstLoginAction = 1;
			SaveData.ContinuousLogin += 1;
			SaveData.ContinuousLoginSub += 1;
			//繰り返し部
			if (SaveData.ContinuousLoginSub >= 8)
				SaveData.ContinuousLoginSub = 1;

			SaveData.TotalLogin += 1;

			DLB data = LoginBonusList[SaveData.ContinuousLoginSub - 1];
			int itemKind = (int)data.giftType;
			int itemNum = data.giftNum;
			string itemName = string.Empty;

			coinGetImage.sprite = giftSpriteList[(int)data.giftType];
			coinGetNumText.text = "+" + itemNum.ToString();

			// Any language other than English uses the Japanese name.
			switch (Language.NowLanguage)
			{
				case Language.LANGUAGE.Japanese: itemName = jpItemNameString[itemKind]; break;
				case Language.LANGUAGE.English: itemName = usItemNameString[itemKind]; break;
				default: itemName = jpItemNameString[itemKind]; break;
			}

			switch (itemKind)
			{
				case (int)GiftType.Diamond1:
					SaveData.Diamond += itemNum;
					break;
				case (int)GiftType.Diamond2:
					SaveData.Diamond += itemNum;
					break;
				default:
					break;
			}
			// Only Japanese and English write the dialog texts; other languages leave whatever
			// text was there before.
			switch (Language.NowLanguage)
			{
				case Language.LANGUAGE.Japanese:
					totalText.text = "通算ログイン\n" + SaveData.TotalLogin + "日目";
					continuousText.text = "連続ログイン日数 " + SaveData.ContinuousLogin + "日目";
					coinGetText.text = itemName + "を" + itemNum + "個ゲットしました！";
					break;
				case Language.LANGUAGE.English:
					totalText.text = "Login Day " + SaveData.TotalLogin + " !";
					continuousText.text = "Consecutive Login Bonus!  Login Day " + SaveData.ContinuousLogin + " !";
					coinGetText.text = "You got " + itemNum + " " + itemName + " !";
					break;
			}

			if (!loginBonusDialog.activeSelf)
			{
				loginBonusDialog.SetActive(true);
			}

			Debug.Log("<color=#e0ffff>【ログインボーナス】" + itemName + "を" + itemNum + "個入手</color>");
			JALNEDOR.UserData.LoginGetSend(null, null);
		}

		// Maps the streak to 0 to 6: a streak of 14 gives 6, a streak of 9 gives 1.
		if (SaveData.ContinuousLogin % 7 == 0)
		{
			continiousKeep = 6;
		}
		else
		{
			continiousKeep = SaveData.ContinuousLogin % 7 - 1;
		}

		// Days before today show object3 (done); today and later days show object1.
		for (int i = 0, iMax = loginBonusIconArray.Count; i < iMax; i++)
		{
			if (loginBonusIconArray[i] == null)
				continue;

			if (i == SaveData.ContinuousLoginSub - 1)
			{
				nowIcon = loginBonusIconArray[i];
			}
			if (i >= SaveData.ContinuousLoginSub - 1)
			{
				nowIcon = loginBonusIconArray[i];
				loginBonusIconArray[i].object1.SetActive(true);
				loginBonusIconArray[i].object2.SetActive(false);
				loginBonusIconArray[i].object3.SetActive(false);
			}
			if (i < SaveData.ContinuousLoginSub - 1)
			{
				loginBonusIconArray[i].object1.SetActive(false);
				loginBonusIconArray[i].object2.SetActive(false);
				loginBonusIconArray[i].object3.SetActive(true);
			}
		}

		// Coin images are hidden for past days and shown for today onward.
		for (int i = 0, iMax = loginBonusIconArray.Count; i < iMax; i++)
		{
			if (loginBonusIconArray[i] == null)
				continue;

			if (i < SaveData.ContinuousLoginSub - 1)
				loginBonusIconArray[i].coinParent.gameObject.SetActive(false);
			else
				loginBonusIconArray[i].coinParent.gameObject.SetActive(true);
		}

		PlayerPrefs.Save();
	}

	private void Update()
	{
		if (LoginFlg)
		{
			LoginFlg = false;
			Login(true);

			Debug.Log("【ログインボーナス判定】 判定時 " + LoginTime);
		}

		// Counts per frame, not per second: from 1 it drops below -1 after about 41 frames. After
		// that, today's icon is switched to object2 on every frame while loginFlg stays set.
		timer -= 0.05f;
		if(loginFlg && timer < -1f)
		{
			loginBonusIconArray[SaveData.ContinuousLoginSub - 1].object1.SetActive(false);
			loginBonusIconArray[SaveData.ContinuousLoginSub - 1].object2.SetActive(true);
			loginBonusIconArray[SaveData.ContinuousLoginSub - 1].object3.SetActive(false);
		}

		RewardCheck();
	}

	//デバッグ用
	public void LoginBonusDebug()
	{
		SaveData.FirstLoginAction = 0;

		LoginBonusSend();
	}


	/// <summary>
	/// ログインボーナスのボタンが押されてログイン可能だったらログインボーナスを発動する
	/// </summary>
	public void LoginBonusSend()
	{
		JALNEDOR.UserData.SendAddLogin((json) =>
		{
			if (json.user == null || string.IsNullOrEmpty(json.user.generateId))
			{
				Debug.Log("ログインボーナス：受け取れない");
				return;
			}

			Debug.Log("ログインボーナス：受け取れる");
			Login(true);

			//SEをlogin borunus get
			SoundManager.PlaySe(SoundName.Se.SE_LoginBonusGet);
		},
		() =>
		{
			Debug.Log("ログインボーナス：受け取れない");
		});
	}

	public static void BonusLogin(DateTime loginTime)
	{
		LoginFlg = true;
		LoginTime = loginTime;
	}


	public void VideoShow()
	{
		AdReward.Instance.RewardStart(GetItem);
	}

	public void GetItem()
	{
		videoShown = true;
	}

	/// <summary>
	/// Each finished video pays one diamond and swaps the hint dialog for the reward dialog.
	/// </summary>
	void RewardCheck()
	{
		if (videoShown)
		{
			videoShown = false;
			SaveData.Diamond += 1;
			hintAdMobDialog.gameObject.SetActive(false);
			rewardGetDialog.gameObject.SetActive(true);

			// ゲーム履歴
			try
			{
				var videoType = JALNEDOR.GameHistory.VideoType.LoginBonusAgain;
				// The title array is indexed with the enum value minus one; any exception from the
				// history call is swallowed, so the reward is already paid.
				var videoTitle = JALNEDOR.GameHistory.VideoTitleArray[(int)videoType - 1];
				JALNEDOR.GameHistory.InsertVideo(videoTitle, (int)videoType, 1, 1, 0, 0, 0, string.Empty, null, null);
			}
			catch { }
		}
	}
}
