using System.Linq;
using EngineHost;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void BootRegistersLogsInAppliesSettingsAndOpensTitle()
	{
		Open("Main");
		Assert.True(RunUntil(() => Scenes.Current == "Title", 20f), "scene " + Scenes.Current + " errors: " + string.Join("\n", Loop.Errors.Select(e => e.ToString())));
		string id = PlayerPrefs.GetString("GenerateIdSave");
		Assert.False(string.IsNullOrEmpty(id));
		Assert.NotNull(Server.UserRecord(id));
	}
}
