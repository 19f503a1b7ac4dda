/*
 * Tracks whether a player comes back within a time window after first use, and logs one Firebase
 * Analytics event when they do. The first Measure stores the start time in PlayerPrefs. Later
 * calls check whether now lies between start plus Next seconds and that point plus Period seconds.
 * A hit logs EventName and sets a finished flag that stops all further checks, and Delete clears
 * both keys.
 */
using System;
using UnityEngine;
using Firebase.Analytics;

public class ContinuousMeasurement
{
	public readonly double Next;
	public readonly double Period;
	public readonly string EventName;

	/// <summary>保存先キー</summary>
	private readonly string SaveKey;

	/// <summary>初日保存</summary>
	private string FirstTimeSaveKey = ".FirstTime";

	/// <summary>達成保存</summary>
	private string IsFinishSaveKey = ".IsFinish";

	/// <summary>
	/// 連続計測コンストラクタ。
	/// </summary>
	/// <param name="next">次の日</param>
	/// <param name="period">続けて行われる回数(0だったら当日のみ、1だったら当日と次の日を連続とする)</param>
	/// <param name="eventName">イベント名(当イベント名を小文字に変換して送信)</param>
	/// <param name="saveKey">保存キー指定(省略したらイベント名で保存)</param>
	public ContinuousMeasurement(double next, double period, string eventName, string saveKey = null)
	{
		this.Next = next;
		this.Period = period;
		this.EventName = eventName;
		this.SaveKey = saveKey ?? eventName;
	}

	/// <summary>
	/// This overload treats both values as hours: (24, 24) gives Next 86400 and Period 86400
	/// seconds, a window from 24 to 48 hours after the first measure.
	/// </summary>
	public ContinuousMeasurement(int next, int period, string eventName, string saveKey = null) : this(next * 3600d, period * 3600d, eventName, saveKey)
	{
	}

	/// <summary>
	/// 初回計測日時
	/// </summary>
	public DateTime FirstTime
	{
		get
		{
			string date = PlayerPrefs.GetString(SaveKey + FirstTimeSaveKey, null);

			if (string.IsNullOrEmpty(date))
			{
				return DateTime.MinValue;
			}

			// The value is written with DateTime.ToString and read back with DateTime.Parse, both
			// in the current culture.
			return DateTime.Parse(date);
		}
		set
		{
			PlayerPrefs.SetString(SaveKey + FirstTimeSaveKey, value.ToString());
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// 完了保存
	/// </summary>
	public bool IsFinish
	{
		get
		{
			return PlayerPrefs.GetInt(SaveKey + IsFinishSaveKey, 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt(SaveKey + IsFinishSaveKey, value == true ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// 計測を開始
	/// </summary>
	public void Measure()
	{
		if (IsFinish == true)
		{
			return;
		}

		if (FirstTime == DateTime.MinValue)
		{
			FirstTime = DateTime.Now;
		}

		// Both bounds are inclusive. A call before or after the window logs nothing and leaves
		// IsFinish false, so a later call inside the window can still log.
		DateTime next = FirstTime.AddSeconds(Next);
		DateTime end = next.AddSeconds(Period);

		// 2日目に継続してるか
		if (IsBetween(DateTime.Now, next, end) == true)
		{
			FirebaseAnalytics.LogEvent(EventName);
			IsFinish = true;
		}
	}

	/// <summary>
	/// セーブデータ削除
	/// </summary>
	public void Delete()
	{
		PlayerPrefs.DeleteKey(SaveKey + FirstTimeSaveKey);
		PlayerPrefs.DeleteKey(SaveKey + IsFinishSaveKey);
	}

	private bool IsBetween(DateTime input, DateTime start, DateTime end)
	{
		return start <= input && input <= end;
	}
}
