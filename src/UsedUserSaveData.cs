/*
 * Instance creates one shared object on first access; its public userSaveData field starts as a
 * fresh UserSaveData.
 */
using JALNEDOR;

/// <summary>
/// 引き継ぎで送受信するセーブデータを持ちます.
/// </summary>
public class UsedUserSaveData
{
	private static UsedUserSaveData instance = null;
	public static UsedUserSaveData Instance
	{
		get
		{
			if (instance == null) instance = new UsedUserSaveData();
			return instance;
		}
	}

	public UserSaveData userSaveData = new UserSaveData();
}
