using System;
using System.Linq;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Lives, tickets, the diamond shop and exchange, beginner quests, the incentive dialog, the store-update prompt.
// The game reads "now" from DateTime.Now and keeps times as DateTime.ToString(), so the tests save times in the past.
public class EconomyTests : GameTest
{
	static string Ago(int seconds) => DateTime.Now.AddSeconds(-seconds).ToString();
	static string Shown(string path) => Texts.All().FirstOrDefault(t => t.Key == path).Value;
	static string Label(Component c, string child) => c.GetComponentsInChildren<Text>(true).First(t => t.name == child).text;

	[Fact]
	public void LivesAndTicketsRefillOverRealTimeWithACountdown()
	{
		string used = Ago(700);
		PlayerPrefs.SetInt("LifeSave", 2);
		PlayerPrefs.SetString("LifeUseTimeSave", used);
		PlayerPrefs.SetInt("TicketSave", 1);
		PlayerPrefs.SetString("TicketUseTimeSave", Ago(86400));
		Open("StageSelect");
		// 700 s at 300 s a life: two lives, and the 100 s over count toward the next one
		Assert.Equal(4, PlayerPrefs.GetInt("LifeSave"));
		Assert.Equal(DateTime.Parse(used).AddSeconds(600).ToString(), PlayerPrefs.GetString("LifeUseTimeSave"));
		Assert.Equal("4", Shown("LifeSet/lifeNumText"));
		Assert.Matches("^03:(1[5-9]|20)$", Shown("LifeSet/lifeRestTimeText"));
		// a day away fills tickets up to the maximum only
		Assert.Equal(5, PlayerPrefs.GetInt("TicketSave"));
		Assert.Equal("MAX", Shown("TicketSet/ticketRestTimeText"));
	}

	[Fact]
	public void SpendingStartsTheRefillClockOnlyWhenLeavingTheMaximum()
	{
		Open("StageSelect");
		LifeManager.LifeUse();
		TicketManager.TicketUse();
		Assert.Equal(4, SaveData.Life);
		Assert.Equal(4, SaveData.Ticket);
		Assert.InRange((DateTime.Now - DateTime.Parse(SaveData.LifeUseTime)).TotalSeconds, 0, 2);
		Assert.InRange((DateTime.Now - DateTime.Parse(SaveData.TicketUseTime)).TotalSeconds, 0, 2);
		string running = Ago(100);
		SaveData.LifeUseTime = running;
		LifeManager.LifeUse(2);
		Assert.Equal(2, SaveData.Life);
		Assert.Equal(running, SaveData.LifeUseTime);
		LifeManager.LifeUse(3); // more than there is: nothing is taken
		Assert.Equal(2, SaveData.Life);
		SaveData.Life = 5; // two at a time from full, as a cycle entry without a ticket
		LifeManager.LifeUse(2);
		Assert.InRange((DateTime.Now - DateTime.Parse(SaveData.LifeUseTime)).TotalSeconds, 0, 2);
	}

	[Fact]
	public void DiamondsBuyAFullRefillOfLivesOrTicketsOrOpenTheShopWhenShort()
	{
		PlayerPrefs.SetInt("DiamondSave", 25);
		PlayerPrefs.SetInt("LifeSave", 1);
		PlayerPrefs.SetString("LifeUseTimeSave", Ago(10));
		PlayerPrefs.SetInt("TicketSave", 1);
		PlayerPrefs.SetString("TicketUseTimeSave", Ago(10));
		Open("StageSelect");
		Call("LifeSet.LifeUseDialogOpenButton");
		Call("DiamondExchangeManager.ChageCheckOpenButton");
		Assert.True(Obj("DiamondExchange/changeCheckDialog").activeSelf);
		Pointer.Click(Obj("DiamondExchange/changeCheckDialog/changeCheckButton"));
		Frames(1);
		Assert.Equal(6, SaveData.Life);
		Assert.Equal(15, SaveData.Diamond);
		Assert.False(Obj("DiamondExchangeManager").activeSelf);
		Assert.False(Obj("DiamondExchange/changeCheckDialog").activeSelf);
		Assert.True(Obj("DiamondExchange/resultDialog").activeSelf);

		// the ticket buy dialog has an exchange of its own, at its own price
		Call("TicketSet.ticketUseDialogOpenButton");
		Frames(1);
		Assert.Equal("x12", Shown("TicketSet/ticketBuyDialog/priceText"));
		Call("DiamondExchangeManager.ChageCheckOpenButton");
		Pointer.Click(Obj("DiamondExchange/changeCheckDialog/changeCheckButton"));
		Frames(1);
		Assert.Equal(6, SaveData.Ticket);
		Assert.Equal(3, SaveData.Diamond);
		Assert.Equal("3", Shown("DiamondSet/diamondNumText"));
		Assert.False(Obj("TicketSet/ticketBuyDialog").activeSelf);

		Call("TicketSet.ticketUseDialogOpenButton");
		Call("DiamondExchangeManager.ChageCheckOpenButton");
		Pointer.Click(Obj("DiamondExchange/changeCheckDialog/changeCheckButton"));
		Frames(1);
		Assert.Equal(6, SaveData.Ticket);
		Assert.Equal(3, SaveData.Diamond);
		Assert.True(Obj("PurchaseShopManager").activeSelf);
	}

	[Fact]
	public void ShopPurchaseFailsUnpaidAndGrantsThePackWhenPaid()
	{
		Scenes.Load("Main"); // the boot scene's manager lives on through later scenes
		Open("StageSelect");
		Obj("PurchaseShopManager").SetActive(true);
		Frames(1);
		var packs = Registry.All<PurchaseShop>().Where(p => p.isActiveAndEnabled).ToList();
		Assert.Equal(6, packs.Count);
		Assert.Equal("x40", Label(packs[0], "getNumText")); // the first-purchase offer comes first
		Assert.Equal("x42", Label(packs[1], "getNumText"));

		packs[1].PurchaseButton();
		Assert.True(RunUntil(() => Obj("PurchaseShopManager/failure").activeSelf, 1f));
		Assert.False(Obj("PurchaseShopManager/success").activeSelf);
		Assert.Equal(0, SaveData.Diamond);

		Store.PayNext = true;
		packs[0].PurchaseButton();
		Assert.True(RunUntil(() => Obj("PurchaseShopManager/success").activeSelf, 1f));
		Assert.Equal(40, SaveData.Diamond);
		Assert.Equal(1, SaveData.DiamondShopBonus1);
		Assert.Equal("x20", Label(packs[0], "getNumText")); // the offer is taken: the plain pack is back
	}

	[Fact]
	public void BeginnerQuestsGrantTheirRewardsAndCloseWhenAllAreClaimed()
	{
		for (int stage = 1; stage <= 5; stage++) SaveData.StarRecord(stage, 3);
		SaveData.BeginnerQuestItemUse = 1;
		SaveData.BestStageNum = 10;
		SaveData.CycleBestScore = 15000;
		SaveData.BeginnerQuestStartDate = Ago(3600);
		Open("StageSelect");
		Assert.Matches("^(23:00:00|22:59:5[5-9])$", Shown("BeginnerQuestTimer/timerText"));
		Obj("BeginnerQuestDialog").SetActive(true);
		Frames(1);
		var quests = Registry.All<BeginnerQuestItem>().Where(q => q.isActiveAndEnabled).ToList();
		Assert.Equal(5, quests.Count);
		Assert.Equal("１.星を１５個集めよう", Label(quests[0], "questText"));
		foreach (BeginnerQuestItem q in quests)
		{
			Assert.True(q.transform.Find("getButton").gameObject.activeSelf);
			q.Get();
			Assert.True(q.transform.Find("chackIcon").gameObject.activeSelf);
		}
		Frames(1);
		Assert.Equal(4, SaveData.Diamond);
		Assert.Equal(1, SaveData.ItemAlmightyHave);
		Assert.Equal(1, SaveData.ItemPenetrationHave);
		Assert.Equal(1, SaveData.ItemColorChangeHave);
		Assert.All(Enumerable.Range(0, 5), id => Assert.Equal(1, PlayerPrefs.GetInt("BeginnerQuestSave" + id)));
		Assert.False(Obj("BeginnerQuestTimer").activeSelf);
	}

	[Fact]
	public void BeginnerQuestsStartTheirDayOnceAndCloseWhenItIsOver()
	{
		Open("StageSelect");
		Assert.InRange((DateTime.Now - DateTime.Parse(SaveData.BeginnerQuestStartDate)).TotalSeconds, 0, 2);
		Obj("BeginnerQuestDialog").SetActive(true);
		Frames(1);
		Assert.True(Registry.All<BeginnerQuestItem>().Where(q => q.isActiveAndEnabled).First().transform.Find("notGetButton").gameObject.activeSelf);
		SaveData.BeginnerQuestStartDate = Ago(86400);
		Frames(1);
		Assert.False(Obj("BeginnerQuestDialog").activeSelf);
		Assert.False(Obj("BeginnerQuestTimer").activeSelf);
	}

	[Fact]
	public void IncentiveDialogGrantsItsRewardOnceOnYes()
	{
		IncentiveManager2.Shown = false;
		Open("StageSelect");
		Assert.True(RunUntil(() => Obj("IncentiveManager2/incentiveDialog").activeSelf));
		Assert.Equal("お知らせ", Shown("IncentiveManager2/titleText"));
		Call("IncentiveManager2.No");
		Assert.False(Obj("IncentiveManager2/incentiveDialog").activeSelf);
		Assert.Equal(0, SaveData.Diamond);

		IncentiveManager2.Shown = false; // a new run: not taken yet, so it is offered again
		Open("StageSelect");
		Assert.True(RunUntil(() => Obj("IncentiveManager2/incentiveDialog").activeSelf));
		Call("IncentiveManager2.Yes");
		Assert.Contains("https://example.com/", Host.OpenedUrls);
		Assert.Equal(3, SaveData.Diamond); // type 1 in the server's setting: diamonds
		Assert.False(Obj("IncentiveManager2/incentiveDialog").activeSelf);

		IncentiveManager2.Shown = false;
		Open("StageSelect");
		Assert.True(RunUntil(() => IncentiveManager2.Shown));
		Assert.False(Obj("IncentiveManager2/incentiveDialog").activeSelf);
	}

	[Fact]
	public void StoreUpdatePromptShowsOnlyForANewerServerVersion()
	{
		MarketInduction.ShowFlg = false;
		Open("StageSelect");
		MarketInduction.DataSet(Application.version, "更新があります", "Update", 1, 1);
		Frames(1);
		Assert.False(Obj("MarketInduction/dialogObject").activeSelf);
		MarketInduction.DataSet(Application.version + ".1", "更新があります", "Update", 1, 1);
		Frames(1);
		Assert.True(Obj("MarketInduction/dialogObject").activeSelf);
		Assert.False(Obj("MarketInduction/closeButton").activeSelf); // forced: no way but the store
		Call("MarketInduction.YesButton");
		Assert.Contains(Host.OpenedUrls, u => u.StartsWith("market://details?id="));
	}
}
