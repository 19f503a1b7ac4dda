/*
 * On pause or quit, if a login id exists, reports out-of-game progress through
 * UserData.SendAddOutProgress and ignores both the reply and any failure.
 */
using UnityEngine;
using JALNEDOR;

public class OutProgressSend : MonoBehaviour
{
	private void OnApplicationPause()
	{
		// ログインしてない
		if (string.IsNullOrEmpty(MainManager.GenerateId))
		{
			return;
		}

		UserData.SendAddOutProgress(
			(UserJson json) =>
			{
			},
			() =>
			{
			});

	}

	private void OnApplicationQuit()
	{
		// ログインしてない
		if (string.IsNullOrEmpty(MainManager.GenerateId))
		{
			return;
		}

		UserData.SendAddOutProgress(
			(UserJson json) =>
			{
			},
			() =>
			{
			});
	}
}
