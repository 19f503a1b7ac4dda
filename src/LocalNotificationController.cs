/*
 * Schedules Android local notifications when the app is paused or quits, and cancels them all when
 * it starts or resumes. If the notice setting is on, SetNotification queues up to three: life
 * full, ticket full, and a come-back reminder after SaveData.NoticeReturnTime. Title and message
 * follow the current language, and the public static strings hold both languages' texts.
 */
using UnityEngine;
using JALNEDOR;

public class LocalNotificationController : MonoBehaviour
{
    public static string AppTitleJP = "にゃんこバブル";
    public static string AppTitleEN = "Bubble Cat World";

    public static string Message1JP = "ライフが満タンになりました！";
    public static string Message1EN = "Life has recovered!";
    public static string Message2JP = "チケットが満タンになりました！";
    public static string Message2EN = "Ticket is full!";
    public static string Message3JP = "にゃんこバブルで遊ぼう！";
    public static string Message3EN = "Let's play Bubble Cat World.";

    void SetNotification()
    {
        string appTitle = AppTitleJP;
        if(Language.NowLanguage == Language.LANGUAGE.Japanese)
        {
            appTitle = AppTitleJP;
        }
        else
        {
            appTitle = AppTitleEN;
        }
        // Ids count up only for notifications actually queued, so if life is already full the
        // ticket notice takes id 1 and the reminder id 2.
        int id= 0; // notificetionにidを付与してればお知らせ欄から消せる。一度登録したらid変えるのやめる

         if(SaveData.ConfigNotice == 1)//通知をONにしているなら
         {
            if(LifeManager.IsLifeMax() == false)//ライフが満タンでないなら
            {
                // Delay until life is full, equal to (missing − 1) full repair intervals plus
                // RestTime(). E.g. LifeMax 5, Life 3, LifeRepairTime 1800, RestTime() 600: 2×1800
                // − (1800 − 600) = 2400. A zero or negative result queues nothing.
                var target1 = (SaveData.LifeMax - SaveData.Life)*LifeManager.LifeRepairTime - (LifeManager.LifeRepairTime-LifeManager.RestTime());

                if( target1 > 0 )//プラスなら
                {
                    string message1 = string.Empty;
                    if(Language.NowLanguage == Language.LANGUAGE.Japanese)
                    {
                        message1 = Message1JP;
                    }
                    else
                    {
                        message1 = Message1EN;
                    }
                    id++;
                    LocalNotification.SetNotificationAndroid(id, appTitle, message1, null, null, target1, true);
                }
            }
            
            if( TicketManager.IsTicketMax() == false)//チケットも同様
            {
                // Same formula for tickets, using TicketManager's repair time and remaining time.
                var target2 =  (SaveData.TicketMax - SaveData.Ticket)*TicketManager.TicketRepairTime - (TicketManager.TicketRepairTime-TicketManager.RestTime());

                if( target2 > 0 )//プラスなら
                {
                    string message2 = string.Empty;
                    if(Language.NowLanguage == Language.LANGUAGE.Japanese)
                    {
                        message2 = Message2JP;
                    }
                    else
                    {
                        message2 = Message2EN;
                    }
                    id++;
                    LocalNotification.SetNotificationAndroid(id, appTitle, message2, null, null, target2, true);
                }
            }

            {
                // The reminder is queued whenever notices are on, whatever the life and ticket
                // state.
                var target3 = SaveData.NoticeReturnTime;
                string message3 = string.Empty;
                    if(Language.NowLanguage == Language.LANGUAGE.Japanese)
                    {
                        message3 = Message3JP;
                    }
                    else
                    {
                        message3 = Message3EN;
                    }
                id++;
                LocalNotification.SetNotificationAndroid(id, appTitle, message3, null, null, target3, true);
            }
         }
    }

    void RemoveNotification()
    {
        LocalNotification.CancelAllLocalNotifications();
    }

    void Start()
    {
        // Clears notices left from an earlier session so they do not fire while the player is in
        // the app.
        RemoveNotification();
    }

    void OnApplicationPause(bool pause)
    {
        if( pause == true )
        {
            SetNotification();
        }
        else
        {
            RemoveNotification();
        }
    }

    void OnApplicationQuit()
    {
        SetNotification();
    }
}
