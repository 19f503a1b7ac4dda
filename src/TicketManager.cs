/*
 * Keeps the ticket count in SaveData and refills it over time. SaveData.TicketUseTime holds, as
 * text, the start of the current recovery period. Each TicketRepairTime seconds after that time
 * (300 unless stored otherwise) earns one ticket, up to TicketMax. TicketCheck catches up at
 * Start, when the app resumes and on every frame. TicketUse restarts the clock when it takes the
 * count down from the maximum. RestTime reports the seconds left in the current period.
 */
using UnityEngine;

public class TicketManager : MonoBehaviour
{
    // セーブキー
    const string TicketRepairTimeSave = "TicketRepairTimeSave";

    // チケットの回復する時間(秒)で調整する
    public static int TicketRepairTime {
        get {
            // 300 is used when the key has never been stored.
            return PlayerPrefs.GetInt(TicketRepairTimeSave, 300);
        }
        set {
            PlayerPrefs.SetInt(TicketRepairTimeSave, value);
        }
    }

    // チケットがあるか聞く
    public static bool IsTicketHave()
    {
        if( SaveData.Ticket > 0 )
        {
            return true;
        }

        return false;
    }

    // チケットがMAXか聞く
    public static bool IsTicketMax()
    {
        if (SaveData.Ticket >= SaveData.TicketMax)
        {
            return true;
        }

        return false;
    }

    // チケットの回復の残り時間
    public static int RestTime()
    {
        if( string.IsNullOrEmpty( SaveData.TicketUseTime ) )
        {
            return 0;
        }

        System.DateTime beforTime = System.DateTime.Parse(SaveData.TicketUseTime);
        // For example, if the last use was at 12:00:00 and it is now 12:03:20, 200 s have elapsed
        // and 100 s remain.
        System.TimeSpan internalTime = System.DateTime.Now - beforTime;
        int restTime = TicketRepairTime - (int)internalTime.TotalSeconds;

        // Clamped to 0 when the period is already over but TicketCheck has not yet granted the
        // ticket, or while at the maximum.
        if(restTime < 0 )
        {
            restTime = 0;
        }

        return restTime;
    }

    // チケット使用
    public static void TicketUse()
    {
        if(SaveData.Ticket > 0)
        {
            SaveData.Ticket--;
        }

        // Only the use that takes the count from full to one below full restarts the period. With
        // TicketMax 5, going 5 to 4 resets the time, and going 4 to 3 keeps the running period.
        if(SaveData.Ticket == SaveData.TicketMax - 1 )
        {
            TicketTimeUseSet(System.DateTime.Now);
        }

        Debug.Log("チケットを使用 " + SaveData.Ticket + " : " + RestTime());
    }

    public static void TicketPlus(int plus)
    {
        SaveData.Ticket += plus;

        Debug.Log("チケットを増やす " + SaveData.Ticket + " : " + RestTime());
    }

    // チケットの使用時間を変更
    public static void TicketTimeUseSet( System.DateTime time )
    {
        SaveData.TicketUseTime = time.ToString();
        // Writes pending PlayerPrefs to disk so the stored time survives a quit.
        PlayerPrefs.Save();
    }

    void Start ()
    {
        Initialize();
    }

    void Update()
    {
        // 回復を確認、処理
       TicketCheck();
    }

    // 初期化
    void Initialize()
    {
        // まだ使用してない場合使用時間登録
        if( string.IsNullOrEmpty( SaveData.TicketUseTime ) )
        {
            // Stores a time on the first run so that Parse in TicketCheck and RestTime has a
            // value.
            TicketTimeUseSet(System.DateTime.Now);
        }
        TicketCheck();
    }

    // 回復を確認、処理
    void TicketCheck()
    {
        int plusTicket = 0;
        // The loop stops at the maximum. Time spent at full is not banked, and the next TicketUse
        // from full starts a fresh period.
        while ( ! IsTicketMax()) {

            // 前回使用時間
            System.DateTime beforTime = System.DateTime.Parse(SaveData.TicketUseTime);

            // 現在時間
            System.DateTime nowTime = System.DateTime.Now;

            // 経過時間(秒)
            double elapsedTime = (nowTime - beforTime).TotalSeconds;
            // The comparison is strict, so at exactly 300 s no ticket is granted yet.
            if (elapsedTime > TicketRepairTime)
            {

                TicketPlus(1);

                System.TimeSpan addTime = new System.TimeSpan(0, 0, TicketRepairTime);
                // The time advances from the old period start, not from now, so leftover time
                // carries over. After 750 s with a 300 s period, two tickets are granted and the
                // clock sits 150 s into the next period.
                TicketTimeUseSet(beforTime + addTime);
                plusTicket++;
            }
            else
            {
                break;
            }
        }

        if (plusTicket > 0)
        {
            Debug.Log("回復 : " + plusTicket);
        }
    }

    void TicketDebug()
    {
        if( Input.GetMouseButtonDown(0) )
        {
            TicketUse();
        }

        if (Input.GetMouseButtonDown(1))
        {
            TicketPlus(3);
        }

        Debug.Log(SaveData.Ticket + " : " + RestTime());
    }

    void OnApplicationPause(bool pause)
    {
        if (pause == false )
        {
            // On resume, this catches up on recovery that happened while the app was in the
            // background.
            Initialize();
        }
    }

}
