// The host's part: what a Unity player would load from the scene files (which don't exist here).
// Each builder creates the root objects its scene holds and the few links, templates and values the
// wiring can't guess; the engine stand-in's wiring fills the rest.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EngineHost;
using UnityEngine;

public static class GameScenes
{
	static readonly Type[] gameTypes = Assembly.Load("Assembly-CSharp").GetTypes().Concat(typeof(GameObject).Assembly.GetTypes()).ToArray();
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>How many blanks a list gets ("Type.field n"), as the code indexes it.</summary>
	const string SizeTable = @"
		SettingManager.configBGMList 2  SettingManager.configSEList 2  SettingManager.configNoticeList 2  SettingManager.configLanguageList 2
		SettingManager.configLaserList 3  PauseDialog.configBGMList 2  PauseDialog.configSEList 2  PauseDialog.configLaserList 3
		LaserManager.laserTypes 3  LaserManager.lasers 3  SaveDataIDDialog.inputField 2  SaveDataIDDialog.inputLimit 2
		StageSelectNode.buttonSprites 3  StageSelectNode.starSprites 4  StageSelectKittenManager.outRanges 3
		LoginBonusManager.giftSpriteList 2  NormalStageDialog.missionIconSprite 4  NormalStageDialog.starImage 3
		NormalStageDialog.starImageSprite 2  NormalStageDialog.downObj 1  NormalStageItem.starSprite 4  NormalStageItem.backSprite 2
		CycleStageDialog.useItemSprites 2  TicketChackDialog.openDialog 2  TicketChackDialog.useIcon 1  TicketChackDialog.useItemSprites 2
		PlantItem.plantSprite 21  CycleGamePlantItem.plantSprite 21  PotManager.itemSprites 7  CycleResultItem.sprite 7
		WorldItem.worldItemSprite 4  WorldItem.backSprite 2  WorldMapDialog.playButtonSprite 2  StageSelectManager.worldIconSpreites 4
		StageSelectCat.catParent 2  StageSelectCatMovePos.catParent 2  CycleScore.numSprite 11  GiftIndex.presentSpriteList 8
		PurchaseShopManager.spriteList 6  RankingManager.rankingButton 2  CycleEndManager.useIcon 2  BeginnerQuestRewardItem.iconSprites 8
		HelpManager.helpHowToList 3  HelpManager.helpGimmickList 3  LocalizationImage.imageList 2  ShootBubble.shootParticleList 9
		ProductChangeWorldManager.child 2";

	static readonly Dictionary<string, Component> roots = new Dictionary<string, Component>();

	/// <summary>Registers every scene of the build: Main 0, Title 1, Game 2, StageSelect 3, CreateWorldData 4.</summary>
	public static void RegisterAll()
	{
		string[] w = SizeTable.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i + 1 < w.Length; i += 2) Wiring.Sizes[w[i]] = int.Parse(w[i + 1]);
		Scenes.Register("Main", 0, () => Roots("MainManager"));
		Scenes.Register("Title", 1, Title);
		Scenes.Register("Game", 2, Game);
		Scenes.Register("StageSelect", 3, StageSelect);
		Scenes.Register("CreateWorldData", 4, () => Roots("CreateWorldDataManager"));
	}

	static void Title()
	{
		Roots("TitleManager", "EscapeManager", "-ExitDialog", "SettingManager", "SaveDataDialogManager", "ChackUidReturn", "ContactManager", "GotoStageSelect");
		Link("TitleManager.GameEscapeDialog", "ExitDialog");
		Set("SaveDataDialogManager.saveDialog", Holding("saveDialog", "SaveDataDialogManager", "SaveDataIDDialog", false));
		Set("SaveDataDialogManager.saveChangeDialog", Holding("saveChangeDialog", "SaveDataDialogManager", "SaveDataIDDialog", false));
	}

	static void StageSelect()
	{
		Roots("CSVToStageData", "StageSelectManager", "StageSelectKittenManager", "-WorldMapDialog", "-NormalStageDialog", "-CycleStageDialog",
			"LifeManager", "TicketManager", "LoginBonusManager", "-GiftWinodw", "-PurchaseShopManager", "DiamondExchangeManager",
			"-BeginnerQuestDialog", "RankingManager", "HelpManager", "IncentiveManager2", "MarketInduction", "LifeSet", "TicketSet",
			"DiamondSet", "-TicketChackDialog", "StageSelectControlArea", "ClearAnimSkipArea", "LocalNotificationController",
			"GoogleAnalyticsManager", "OutProgressSend");
		Link("StageSelectManager.normalStage", "NormalStageDialog");
		Link("StageSelectManager.escapeTargetDialogList", "WorldMapDialog", "NormalStageDialog", "CycleStageDialog", "GiftWinodw", "PurchaseShopManager", "BeginnerQuestDialog");

		// the scroll map: four page templates of 25 stage buttons each
		Component kitten = roots["StageSelectKittenManager"];
		Transform pageParent = Child(kitten.transform, "stagePagePerent", "RectTransform");
		var pages = new GameObject[4];
		for (int p = 0; p < pages.Length; p++)
		{
			pages[p] = Child(pageParent, "Page" + p, "RectTransform", "Image").gameObject;
			Size(pages[p], 450, 800);
			for (int i = 0; i < 25; i++)
			{
				Component node = Child(pages[p].transform, "Stage" + i, "RectTransform", "StageSelectNode").GetComponent("StageSelectNode");
				Set(node, "normalStageDialog", roots["NormalStageDialog"].gameObject);
				Set(node, "cycleScore", Child(node.transform, "cycleScore", "RectTransform", "CycleScore").GetComponent("CycleScore"));
			}
		}
		Set(kitten, "stagePages", pages);
		Set(kitten, "outRanges", Enumerable.Range(0, 3).Select(i => (object)Child(kitten.transform, "outRange" + i, "RectTransform", "Image")).ToArray());
		Set(kitten, "stagePagePerent", pageParent);
		Wire();
		Values("StageSelectBGColerChange", "{'mainBGColors':[" + Colors(4) + "],'gradationBGColors':[" + Colors(4) + "]}");
		Values("WorldItem", "{'gaugeColor':[" + Colors(4) + "]}");
	}

	static void Game()
	{
		Roots("GameController", "PotManager", "PlantManager", "-CycleEndManager", "-PauseDialog", "BoostRetry", "FirstAlmighty", "LaserManager");
	}

	// ---- helpers ----

	static Type GameType(string name) => gameTypes.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));

	/// <summary>One root object per component type; a leading '-' makes it start inactive (a closed dialog).</summary>
	static void Roots(params string[] names)
	{
		roots.Clear();
		foreach (string n in names)
		{
			string name = n.TrimStart('-');
			Type t = GameType(name);
			if (t == null) { Debug.LogWarning("host: no type " + name + " in this build"); continue; }
			var go = new GameObject(name);
			roots[name] = go.AddComponent(t);
			if (n.StartsWith("-")) go.SetActive(false);
		}
	}

	/// <summary>Wires the scene now, so that the builder can set values on what the wiring made.</summary>
	static void Wire() => Wiring.Wire(Registry.Objects.Where(o => o.scene.name != "DontDestroyOnLoad" && !Assets.IsAsset(o)).ToList());

	/// <summary>A child object carrying the named components.</summary>
	static Transform Child(Transform parent, string name, params string[] types)
	{
		var go = new GameObject(name);
		foreach (string t in types) if (GameType(t) != null) go.AddComponent(GameType(t));
		go.transform.SetParent(parent, false);
		return go.transform;
	}

	/// <summary>A child of a root that holds a component of ours (a dialog with its script).</summary>
	static GameObject Holding(string name, string root, string type, bool active)
	{
		if (!roots.ContainsKey(root)) return null;
		GameObject go = Child(roots[root].transform, name, type).gameObject;
		go.SetActive(active);
		return go;
	}

	static void Size(GameObject go, float w, float h) => Set(go.GetComponent("RectTransform"), "sizeDelta", new Vector2(w, h));

	/// <summary>Sets a field or property (private too) of a component.</summary>
	static void Set(object owner, string field, object value)
	{
		for (Type t = owner.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(owner, Convert(value, f.FieldType)); return; }
			PropertyInfo p = t.GetProperty(field, Fields | BindingFlags.DeclaredOnly);
			if (p != null) { p.SetValue(owner, Convert(value, p.PropertyType)); return; }
		}
		throw new ArgumentException("host: no field " + owner.GetType().Name + "." + field);
	}

	static void Set(string typeField, object value)
	{
		int dot = typeField.IndexOf('.');
		if (roots.ContainsKey(typeField.Substring(0, dot))) Set(roots[typeField.Substring(0, dot)], typeField.Substring(dot + 1), value);
	}

	/// <summary>Points a field at other roots of the scene (the object or its component, as the field's type needs).</summary>
	static void Link(string typeField, params string[] targets) => Set(typeField, targets.Where(roots.ContainsKey).Select(r => (object)roots[r]).ToArray());

	static object Convert(object value, Type to)
	{
		if (value is object[] many && !to.IsArray && !typeof(System.Collections.IList).IsAssignableFrom(to)) value = many[0];
		if (value is Component c && to == typeof(GameObject)) return c.gameObject;
		if (value is GameObject g && typeof(Component).IsAssignableFrom(to)) return g.GetComponent(to);
		if (value is Array a && (to.IsArray || typeof(System.Collections.IList).IsAssignableFrom(to)) && !to.IsInstanceOfType(value))
		{
			Type item = to.IsArray ? to.GetElementType() : to.GetGenericArguments()[0];
			var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
			foreach (object o in a) list.Add(Convert(o, item));
			if (!to.IsArray) return list;
			Array arr = Array.CreateInstance(item, list.Count);
			list.CopyTo(arr, 0);
			return arr;
		}
		return value;
	}

	/// <summary>Sets value fields from JSON (JsonUtility rules) on the root of that type.</summary>
	static void Values(string root, string json)
	{
		if (roots.TryGetValue(root, out Component c)) JsonUtility.FromJsonOverwrite(json.Replace('\'', '"'), c);
		else foreach (Component x in Registry.All<Component>().Where(x => x.GetType().Name == root && !Assets.IsAsset(x.gameObject)))
			JsonUtility.FromJsonOverwrite(json.Replace('\'', '"'), x);
	}

	/// <summary>n distinct opaque colours as JSON.</summary>
	static string Colors(int n) => string.Join(",", Enumerable.Range(0, n).Select(i => "{'r':" + (i + 1) / (float)n + ",'g':0.5,'b':" + (n - i) / (float)n + ",'a':1}"));
}
