/*
 * On start, this reconciles the takeover UID state and then pushes the local save to the server.
 * CheckUID reloads remote data when a UID exists, or wipes takeover data after a mismatch when
 * none exists. SendData saves locally and uploads the JSON only when both UID and name are set.
 */
using UnityEngine;
using JALNEDOR;


public class ChackUidReturn : MonoBehaviour
{
	[SerializeField]
	private TitleManager restartAction = null;

	void Start()
	{
		CheckUID();
		SendData();
	}

	public static void CheckUID()
	{
		if (!string.IsNullOrEmpty(UsedTakeover.Instance.Uid))
		{
			UsedTakeover.Instance.LoadData(
				(json) =>
				{
					if (UsedTakeover.State == UsedTakeover.UidState.UidMismatch)
					{
						UsedTakeover.State = UsedTakeover.UidState.None;
						return;
					}
				}
			);
		}
		else
		{
			if (UsedTakeover.State == UsedTakeover.UidState.UidMismatch)
			{
				UsedTakeover.State = UsedTakeover.UidState.None;
				UsedTakeover.DeleteAll();
				return;
			}
		}
	}

	public static void SendData()
	{
		if (!string.IsNullOrEmpty(UsedTakeover.Instance.Uid))
		{
			UsedUserSaveData.Instance.userSaveData.Save();
			if (!string.IsNullOrEmpty(UsedTakeover.Instance.Uid) && !string.IsNullOrEmpty(UsedTakeover.Instance.Name))
			{
				UsedTakeover.Instance.UpdateData(UsedUserSaveData.Instance.userSaveData.ToJSON());
			}
		}
	}
}
