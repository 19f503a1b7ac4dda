/*
 * Tests start-up and the title screen by driving scenes through the test host. Each test first
 * sets PlayerPrefs, static game state or the test server, then opens a scene with Open. It steps
 * frames with RunUntil or Frames and checks stored prefs, server records, printed lines and which
 * objects are active. The boot tests cover a new id, a stored id and a stopped server; the others
 * cover the fade transition, a position effect and the title's back-key exit dialog.
 */
using System;
using System.Linq;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BootTests : OnlineTest
{
	[Fact]
	public void BootRegistersLogsInAppliesSettingsAndOpensTitle()
	{
		// Cleared so this boot runs the general-settings check; the server-down test shows the
		// boot sets it back to true.
		GeneralController.GeneralChecked = false;
		// Small stored values that the boot is expected to overwrite, so the asserts below can
		// only pass if the server's settings were applied.
		PlayerPrefs.SetInt("LifeRepairTimeSave", 1);
		PlayerPrefs.SetInt("PlantMaxPointSave", 1);
		PlayerPrefs.SetInt("BoostRetryMaxSave", 3);
		PlayerPrefs.SetInt("FirstAlmightyMaxSave", 3);
		bool title = false;
		// The printed output is kept for the analytics asserts, and title records whether Title
		// was reached so a failure can report the scene and errors.
		string printed = Printed(() => { Open("Main"); title = RunUntil(() => Scenes.Current == "Title"); });
		Assert.True(title, "scene " + Scenes.Current + " errors: " + Errors());

		MainManager main = Find<MainManager>();
		// Once boot has finished, the loading gauge is full and its label reads 100%.
		Assert.Equal(1f, Field<Image>(main, "_progressGaugeImage").fillAmount);
		Assert.Equal("100%", Field<Text>(main, "_progressText").text);
		// No id was stored beforehand, so the boot registered one, saved it under GenerateIdSave
		// and logged it in exactly once.
		string id = PlayerPrefs.GetString("GenerateIdSave");
		Assert.False(string.IsNullOrEmpty(id));
		Assert.Equal("1", Server.UserRecord(id)["login_count"]);
		Assert.Equal(0, SaveData.IsRegister);
		Assert.Contains(Server.Kept("Referrer/SendReferrerTypeUser"), f => f["generate_id"] == id);
		// The analytics lines were captured by Printed while the boot ran.
		Assert.Contains("FirebaseAnalytics: user id " + id, printed);
		Assert.Contains("FirebaseAnalytics: event login", printed);
		// rows 6, 5, 8 and 9 of stubs/GameServer/GeneralList.json replaced what was stored; a new maximum fills its count
		Assert.Equal(300, LifeManager.LifeRepairTime);
		Assert.Equal(12, SaveData.PlantMaxPoint);
		Assert.Equal((5, 5), (SaveData.BoostRetryRest, SaveData.FirstAlmightyRest));
		// Loop.Errors holds the errors raised during frames; a clean boot leaves it empty.
		Assert.Empty(Loop.Errors);
	}

	[Fact]
	public void BootWithAStoredIdLogsInWithoutRegistering()
	{
		// With an id already stored, the boot logs that id in without registering, and the id
		// stays unchanged.
		PlayerPrefs.SetString("GenerateIdSave", "known");
		Open("Main");
		Assert.True(RunUntil(() => Scenes.Current == "Title"), Errors());
		Assert.Equal("known", PlayerPrefs.GetString("GenerateIdSave"));
		Assert.Equal("1", Server.UserRecord("known")["login_count"]);
	}

	[Fact]
	public void BootWithTheServerDownStillReachesTitleWithoutAnId()
	{
		// A stopped server must not stall the boot: Title is still reached, no id is saved, and
		// GeneralChecked is still set.
		Server.Stop();
		GeneralController.GeneralChecked = false;
		Open("Main");
		Assert.True(RunUntil(() => Scenes.Current == "Title"), "scene " + Scenes.Current + " errors: " + Errors());
		Assert.Equal("", PlayerPrefs.GetString("GenerateIdSave"));
		Assert.True(GeneralController.GeneralChecked);
	}

	[Fact]
	public void FadeChangesSceneBehindAFullCoverAndRemovesItself()
	{
		Open("Title");
		SceneChange.FadeInOut(3);
		SceneChange.FadeInOut("Game"); // a second request during a change is ignored
		// Exactly one fade effect exists, which proves the second request was dropped.
		var fade = Shown<SceneChangeEffect.FadeInOut>().Single();
		Image cover = Field<Image>(fade, "image");
		float alphaAtChange = -1;
		// fade compares equal to null once the effect has destroyed itself; 200 frames bound the
		// wait.
		for (int i = 0; i < 200 && fade != null; i++)
		{
			string before = Scenes.Current;
			Frames(1);
			// Captures the cover's alpha on the frame the scene switched, to show the switch
			// happened behind a fully opaque cover.
			if (before == "Title" && Scenes.Current != "Title") alphaAtChange = cover.color.a;
		}
		Assert.Equal("StageSelect", Scenes.Current);
		Assert.Equal(1f, alphaAtChange);
		Assert.True(fade == null, "the fade effect is still there");
		Assert.Equal(0f, cover.color.a);
		Assert.False(SceneLoader.IsActive);

		// each transition fades with the effect it is named for, by name or build index
		SceneChange.FadeInOut("Title");
		Shown<SceneChangeEffect.FadeInOut>().Single();
		Assert.True(RunUntil(() => !SceneLoader.IsActive && Scenes.Current == "Title"));
		// The canvas-group variant also takes a build index or a name, and each call must finish
		// on its scene before the next starts.
		SceneChange.FadeCanvasGroupAsync(3);
		Shown<SceneChangeEffect.FadeCanvasGroup>().Single();
		Assert.True(RunUntil(() => !SceneLoader.IsActive && Scenes.Current == "StageSelect"));
		SceneChange.FadeCanvasGroupAsync("Title");
		Shown<SceneChangeEffect.FadeCanvasGroup>().Single();
		Assert.True(RunUntil(() => !SceneLoader.IsActive && Scenes.Current == "Title"));
	}

	[Fact]
	public void PositionEffectMovesItsTargetNotItsHolder()
	{
		Open("Title");
		var holder = new GameObject("holder");
		var target = new GameObject("target");
		var ez = holder.AddComponent<EZ.EZPosition>();
		// The target field is non-public, so reflection points it at a separate object.
		typeof(EZ.EZPosition).GetField("target", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(ez, target);
		Frames(6);
		Assert.Equal(Vector3.zero, holder.transform.localPosition);
		Assert.True(target.transform.localPosition.y > 4f, "target at " + target.transform.localPosition);
	}

	[Fact]
	public void TitleBackKeyTogglesExitDialogWithServerLinkAndGoesToStageSelect()
	{
		// Host flags and the BGM name are reset so the asserts only see what this test causes.
		Host.QuitRequested = false;
		Host.OpenedUrls.Clear();
		// '●' splits each string into two entries; titles, English titles and addresses pair up by
		// position.
		ServerSave.ServerButtonTitleString2 = "店●ブログ";
		ServerSave.ServerButtonTitleStringEN2 = "Shop●Blog";
		ServerSave.ServerButtonUrlString2 = "https://shop.example/●https://blog.example/";
		SoundManager.NowBgmName = string.Empty;
		Open("Title");
		Assert.Equal("BGM_StageSelect", SoundManager.NowBgmName);
		ExitDialog dialog = Find<ExitDialog>();
		Back();
		Assert.True(dialog.gameObject.activeSelf);
		GameObject link = Field<GameObject>(dialog, "urlButton");
		Assert.False(link.activeSelf); // the server's row 4 doesn't turn the link on
		Back();
		Assert.False(dialog.gameObject.activeSelf);

		// With this flag on, the next time the dialog opens it shows the link.
		ServerSave.ServerUrlButtonUse2 = 1;
		Back();
		Assert.True(link.activeSelf);
		string caption = Field<Text>(dialog, "buttonText").text;
		Call("ExitDialog.UrlButtonOpen");
		// Whichever entry the dialog picked, the opened address must be its pair.
		Assert.Equal(caption == "店" ? "https://shop.example/" : "https://blog.example/", Host.OpenedUrls.Single());
		Call("ExitDialog.GameEscape");
		// GameEscape asks the host to quit; the flag is reset so later steps start clear.
		Assert.True(Host.QuitRequested);
		Host.QuitRequested = false;

		Call("GotoStageSelect.OpenStageSelect");
		// Ten seconds leaves time for the transition's fade.
		Assert.True(RunUntil(() => Scenes.Current == "StageSelect", 10f), Errors());
	}

	/// <summary>
	/// One press: Escape is down for one frame and then up for one frame, so two calls count as two
	/// separate presses.
	/// </summary>
	static void Back()
	{
		InputState.Key(KeyCode.Escape, true);
		Frames(1);
		InputState.Key(KeyCode.Escape, false);
		Frames(1);
	}
}
