/*
 * Keeps a life count in SaveData that refills by one for each LifeRepairTime seconds of clock
 * time. SaveData.LifeUseTime marks the start of the current refill interval. It is stamped when
 * life drops from full, and each restored life moves it forward by one interval so leftover
 * seconds carry over. The static methods let other code check, spend and add lives, and RestTime
 * reads the same stamp to count down. The component catches up missed refills in Start, every
 * frame, and when the app resumes from pause.
 */
using UnityEngine;
using System;

public class LifeManager : MonoBehaviour
{
    /// <summary>ライフを回復するのにかかる時間</summary>
    public static int LifeRepairTime
    {
        get
        {
            // Read from PlayerPrefs under LifeRepairTimeSave, giving 300 seconds when nothing has
            // been saved.
            return PlayerPrefs.GetInt(LifeRepairTimeSave,300);
        }
        set
        {
            PlayerPrefs.SetInt(LifeRepairTimeSave, value);
        }
    }
    /// <summary>ライフを回復する時間の保存</summary>
    private const string LifeRepairTimeSave = "LifeRepairTimeSave";

    /// <summary>現在のライフが1以上あるか</summary>
    /// <returns>1以上あるか</returns>
    public static bool IsLifeHave()
    {
        if(SaveData.Life > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>現在のライフが指定した数以上あるか</summary>
    /// <returns>指定した数以上あるか</returns>
    public static bool IsLifeHave(int use)
    {
        // True when use lives can be spent without going negative; for example Life 3 and use 3
        // gives 0, which passes.
        if (SaveData.Life - use >= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>ライフがMaxか</summary>
    /// <returns>MaxならTrue</returns>
    public static bool IsLifeMax()
    {
        // Uses >= so a Life pushed above LifeMax by LifePlus still counts as full.
        if(SaveData.Life >= SaveData.LifeMax)
        {
            return true;
        }
        return false;
    }

    /// <summary>次のライフが回復するまで どの程度時間がかかるか</summary>
    public static int RestTime()
    {
        // Seconds left are LifeRepairTime minus seconds since the stamp; for example repair 300
        // and 120 elapsed gives 180, and 400 elapsed clamps to 0.
        DateTime lastPlayTime = DateTime.Parse(SaveData.LifeUseTime);
        DateTime currentTime = DateTime.Now;

        TimeSpan timeSpan = currentTime - lastPlayTime;
        int restTime = LifeRepairTime - (int)timeSpan.TotalSeconds;
        if(restTime < 0)
        {
            restTime = 0;
        }
        return restTime;
    }
    /// <summary>ライフを使用</summary>
    public static void LifeUse()
    {
        // Spends only when a life is left, so Life does not go below zero here.
        if (SaveData.Life > 0)
        {
            SaveData.Life -= 1;
        }

        // The refill interval starts only when this use left life exactly one below max. With
        // LifeMax 5, going from 5 to 4 stamps now, while going from 4 to 3 keeps the running
        // interval.
        if (SaveData.Life == SaveData.LifeMax - 1)
        {
            LifeTimeUseSet(DateTime.Now);
        }

        Debug.Log("ライフを使用 " +SaveData.Life + " : " + RestTime());
    }

    /// <summary>ライフを使用</summary>
    public static void LifeUse(int use)
    {
        // Fullness is recorded before spending, so the stamp is set only on the change from full
        // to not full, for any count.
        bool wasMax = IsLifeMax();
        // When use exceeds Life, nothing is spent and the stamp is left alone.
        if (SaveData.Life - use >= 0)
        {
            SaveData.Life -= use;
        }

        if (wasMax && !IsLifeMax())
        {
            LifeTimeUseSet(DateTime.Now);
        }

        Debug.Log("ライフを使用 " + SaveData.Life + " : " + RestTime());
    }

    /// <summary>ライフを増やす(ライフを回復させるフックポイント)</summary>
    public static void LifePlus(int plus)
    {
        // No cap here; LifeCheck stops at max because IsLifeMax uses >=.
        SaveData.Life += plus;
        Debug.Log("ライフを増やす " + SaveData.Life + " : " + RestTime());
    }

    public static void LifeTimeUseSet(DateTime time)
    {
        // The stamp is stored as text and read back with DateTime.Parse; PlayerPrefs.Save writes
        // it to disk at once.
        SaveData.LifeUseTime = time.ToString();
        PlayerPrefs.Save();
    }

    private void Start()
    {
        Initialize();
    }

    private void Update()
    {
        LifeCheck();
    }


    /// <summary>ライフの初期化</summary>
    private void Initialize()
    {
        // DateTime.Parse throws on a null or empty string, so a first run starts the interval now,
        // before LifeCheck or RestTime parse it.
        if( string.IsNullOrEmpty(SaveData.LifeUseTime) )
        {
            LifeTimeUseSet(DateTime.Now);
        }

        LifeCheck();
    }


    /// <summary>ライフのチェック(ライフを回復するか)</summary>
    private void LifeCheck()
    {
        int count = 0;

        // One life per pass until full or no whole interval remains. Elapsed time must be strictly
        // greater than the interval. With repair 300, 700 seconds elapsed and two lives missing,
        // pass one adds a life with 400 seconds left. Pass two adds another with 100 left and
        // reaches max.
        while (!IsLifeMax())
        {
            //最後にライフの時間を記録した時間をロード
            DateTime lastPlayTime = DateTime.Parse(SaveData.LifeUseTime);
            //現在の時間を取得
            DateTime currentTime = DateTime.Now;
            // 前回ライフを停止した時間から、現在までの経過時間
            float timeSpan = (float)(currentTime - lastPlayTime).TotalSeconds;

            // 止まった時間から、現在までの経過時間がライフを回復する時間よりも大きい場合
            if (timeSpan > LifeRepairTime)
            {
                //ライフを1回復して、記録時間を回復時間分進める
                LifePlus(1);
                TimeSpan addTime = new TimeSpan(0, 0, LifeRepairTime);
                LifeTimeUseSet(lastPlayTime + addTime);

                count++;
            }
            else
            {
                break;
            }
        }

        if (count > 0)
        {
            Debug.Log("回復 : " + count);
        }
    }

    private void LifeDebug()
    {
        if (Input.GetMouseButtonDown(0))
        {
            LifeUse();
        }

        if (Input.GetMouseButtonDown(1))
        {
            LifePlus(3);
        }

        Debug.Log(SaveData.Life + " : " + RestTime());
    }

    private void OnApplicationPause(bool pause)
    {
        // On resume, pause is false, and Initialize grants lives refilled while the app was in the
        // background.
        if (!pause)
        {
            Initialize();
        }
    }


}
