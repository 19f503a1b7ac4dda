using System.Linq;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Settings on the title screen and the pause dialog in a stage.
public class SettingsTests : GameTest
{
	static bool BgmMuted => Registry.All<AudioSource>().First(a => a.name == "Bgm").mute;

	[Fact]
	public void SettingsSwitchSoundNoticesLaserAndLanguage()
	{
		Open("Title");
		var label = new GameObject("PlayLabel"); // a text the scene file would mark with its key
		// Kept inactive until the key is set, because AddComponent on an active object enables the
		// component at once, before its key exists.
		label.SetActive(false);
		Text text = label.AddComponent<Text>();
		label.AddComponent<LocalizationUGUI>().key = "Play";
		label.SetActive(true);
		Assert.Equal("プレイ", text.text);

		Call("SettingManager.SwitchBGM", "0");
		Call("SettingManager.SwitchSE", "0");
		Call("SettingManager.SwitchNotice", "0");
		Call("SettingManager.SwitchLaser", "2");
		Call("SettingManager.SwitchLanguage", "1");
		Assert.Equal(0, SaveData.ConfigBGM);
		Assert.Equal(0, SaveData.ConfigSE);
		Assert.Equal(0, SaveData.ConfigNotice);
		Assert.Equal(2, SaveData.LaserType);
		Assert.Equal(1, PlayerPrefs.GetInt("LanguageKeySave"));
		Assert.True(BgmMuted);
		Assert.All(SoundManager.SeSources, s => Assert.True(s.mute));
		Assert.True(Obj("SettingManager/configLaserList2").activeSelf);
		Assert.False(Obj("SettingManager/configLaserList0").activeSelf);
		Assert.True(Obj("SettingManager/configNoticeList0").activeSelf);
		// Switching the language also refreshes a label that is already on screen.
		Assert.Equal("Play", text.text);
		Assert.Equal("Play", Localization.GetText("Play"));
		// An unknown key gives an empty string.
		Assert.Equal("", Localization.GetText("NoSuchKey"));

		Call("SettingManager.SwitchBGM", "1");
		Call("SettingManager.SwitchLanguage", "0");
		Assert.False(BgmMuted);
		Assert.Equal("プレイ", text.text);
	}

	[Fact]
	public void PauseDialogSwitchesSoundAndLaser()
	{
		Open("Game");
		Obj("PauseDialog").SetActive(true);
		Frames(1);
		Call("PauseDialog.SwitchBGM", "0");
		Call("PauseDialog.SwitchLaser", "1");
		Assert.Equal(0, SaveData.ConfigBGM);
		Assert.Equal(1, SaveData.LaserType);
		Assert.True(BgmMuted);
		Assert.True(Obj("PauseDialog/configLaserList1").activeSelf);
		// Each setting shows one list object per value, and only the chosen value's object stays
		// active.
		Assert.False(Obj("PauseDialog/configBGMList1").activeSelf);
	}
}
