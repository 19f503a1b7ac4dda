// The host's part: what a Unity player would load from the scene files (which don't exist here).
// Each builder creates the root objects its scene holds; the engine stand-in's wiring fills the rest.
using System;
using System.Linq;
using EngineHost;
using UnityEngine;

public static class GameScenes
{
	static readonly Type[] gameTypes = System.Reflection.Assembly.Load("Assembly-CSharp").GetTypes();

	/// <summary>Registers every scene of the build: Main 0, Title 1, Game 2, StageSelect 3, CreateWorldData 4.</summary>
	public static void RegisterAll()
	{
		Scenes.Register("Main", 0, () => Roots("MainManager"));
		Scenes.Register("Title", 1, () => Roots("TitleManager", "EscapeManager", "-ExitDialog", "SettingManager", "SaveDataDialogManager", "ContactManager"));
		Scenes.Register("Game", 2, () => Roots("GameController", "PotManager", "PlantManager", "-CycleEndManager", "-PauseDialog", "BoostRetry", "FirstAlmighty", "LaserManager"));
		Scenes.Register("StageSelect", 3, () => Roots("CSVToStageData", "StageSelectManager", "StageSelectKittenManager", "-WorldMapDialog", "-NormalStageDialog",
			"-CycleStageDialog", "LifeManager", "TicketManager", "LoginBonusManager", "-GiftWinodw", "-PurchaseShopManager", "DiamondExchangeManager",
			"-BeginnerQuestDialog", "RankingManager", "HelpManager", "IncentiveManager2", "MarketInduction", "PlantItem"));
		Scenes.Register("CreateWorldData", 4, () => Roots("CreateWorldDataManager"));
	}

	/// <summary>One root object per component type; a leading '-' makes it start inactive (a closed dialog).</summary>
	static void Roots(params string[] names)
	{
		foreach (string n in names)
		{
			string name = n.TrimStart('-');
			Type t = gameTypes.FirstOrDefault(x => x.Name == name);
			if (t == null) { Debug.LogWarning("host: no type " + name + " in this build"); continue; }
			var go = new GameObject(name);
			go.AddComponent(t);
			if (n.StartsWith("-")) go.SetActive(false);
		}
	}
}
