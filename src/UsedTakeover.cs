using System;
using UnityEngine;
using JALNEDOR;
using JALNEDOR.Json2;

/// <summary>
/// データ引き継ぎ(ID・パスワード)を扱います. Uid と Name は PlayerPrefs に保存されます.
/// </summary>
public class UsedTakeover
{
	/// <summary>
	/// This class only ever moves State to UidMismatch. Nothing here sets it back to None.
	/// </summary>
	public enum UidState { None, UidMismatch }

	/// <summary>
	/// サーバーに Uid が無かったとき UidMismatch になります.
	/// </summary>
	public static UidState State = UidState.None;

	private static UsedTakeover instance = null;
	public static UsedTakeover Instance
	{
		get
		{
			// Created on first use and shared after that.
			if (instance == null) instance = new UsedTakeover();
			return instance;
		}
	}

	private const string UidSave = "TakeoverUidSave";
	private const string NameSave = "TakeoverNameSave";

	public string Uid
	{
		// Empty until an UpdateName response carries a uid, and again after DeleteAll. Requests
		// then send an empty uid.
		get { return PlayerPrefs.GetString(UidSave, string.Empty); }
		private set { PlayerPrefs.SetString(UidSave, value); }
	}

	public string Name
	{
		get { return PlayerPrefs.GetString(NameSave, string.Empty); }
		private set { PlayerPrefs.SetString(NameSave, value); }
	}

	/// <summary>
	/// ID が他で使われていれば true を返します(通信失敗も true).
	/// </summary>
	public void CheckName(string name, Action<bool> callback)
	{
		// HTTP POST
		new JsonController(Url.Takeover("CheckName"),
			"uid", Uid,
			"name", name
		).Start<TakeoverJson>((json) => callback(json == null || json.result != 0));
	}

	/// <summary>
	/// パスワードが使えれば true を返します(通信失敗は false).
	/// </summary>
	public void CheckPassword(string password, Action<bool> callback)
	{
		// HTTP POST
		new JsonController(Url.Takeover("CheckPassword"),
			"password", password
		).Start<TakeoverJson>((json) => callback(json != null && json.result == 1));
	}

	/// <summary>
	/// ID とパスワードを登録(変更)し、今のセーブデータをサーバーに預けます
	/// </summary>
	public void UpdateName(string password, string name, Action<TakeoverJson> success = null, Action failure = null)
	{
		// The save is written before ToJSON is taken for the request.
		UsedUserSaveData.Instance.userSaveData.Save();

		// HTTP POST
		new JsonController(Url.Takeover("UpdateName"),
			"generate_id", MainManager.GenerateId,
			"uid", Uid,
			"name", name,
			"password", password,
			"data", UsedUserSaveData.Instance.userSaveData.ToJSON()
		).Start<TakeoverJson>((json) =>
		{
			if (json == null)
			{
				// On failure the success callback is not called.
				if (failure != null) failure();
				Debug.LogError("UpdateName : 通信失敗");
				return;
			}
			// The stored uid and name are replaced only when the response has a non-empty uid.
			// Otherwise the old ones stay.
			if (json.takeover != null && !string.IsNullOrEmpty(json.takeover.uid))
			{
				Uid = json.takeover.uid;
				Name = json.takeover.name;
			}
			if (success != null) success(json);
		});
	}

	/// <summary>
	/// サーバーに預けたセーブデータを読み込み、別の端末(GenerateId)で預けたものなら SaveData に戻します
	/// </summary>
	public void LoadData(Action<TakeoverJson> callback)
	{
		// HTTP POST
		new JsonController(Url.Takeover("LoadData"),
			"generate_id", MainManager.GenerateId,
			"uid", Uid
		).Start<TakeoverJson>((json) =>
		{
			if (json == null)
			{
				Debug.LogError("LoadData : 通信失敗");
			}
			else if (json.takeover == null || string.IsNullOrEmpty(json.takeover.data))
			{
				// A missing takeover or empty data marks a mismatch. The callback below still
				// runs.
				State = UidState.UidMismatch;
			}
			else
			{
				UserSaveData save = UsedUserSaveData.Instance.userSaveData.FromJSON(json.takeover.data);
				// Data uploaded by this same GenerateId is not applied. A null parse result is
				// ignored as well.
				if (save != null && save.GenerateId != MainManager.GenerateId)
				{
					UsedUserSaveData.Instance.userSaveData = save;
					save.Load();
				}
			}
			// Runs for every outcome, including a null response.
			if (callback != null) callback(json);
		});
	}

	/// <summary>
	/// セーブデータ(JSON)をサーバーに預けます. 結果は待ちません
	/// </summary>
	public void UpdateData(string data)
	{
		// HTTP POST
		new JsonController(Url.Takeover("UpdateData"),
			"generate_id", MainManager.GenerateId,
			"uid", Uid,
			"data", data
		).Start<TakeoverJson>((json) =>
		{
			// A failure is only logged, and the data is not queued again.
			if (json == null) Debug.LogError("UpdateData : 通信失敗");
		});
	}

	/// <summary>
	/// 端末に残っている引き継ぎ情報を消します
	/// </summary>
	public static void DeleteAll()
	{
		// Clears only the local keys. State and the data held by the server are left as they are.
		PlayerPrefs.DeleteKey(UidSave);
		PlayerPrefs.DeleteKey(NameSave);
	}
}

namespace JALNEDOR
{
	[Serializable]
	public class TakeoverJson : JsonBase
	{
		public TakeoverDto takeover;
		public int result;
	}

	[Serializable]
	public class TakeoverDto
	{
		public string uid;
		public string name;
		public string data;
	}
}
