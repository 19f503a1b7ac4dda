/*
 * Reports each newly loaded scene as a screen view to Google Analytics through Unity's
 * OnLevelWasLoaded callback. The Main scene is skipped. The Game scene is reported as Game_Normal
 * or Game_Cycle depending on GameController.CycleMode, and any other scene under its own name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// シーン切り替え時にGAへ切り替えを通知する
/// </summary>
public class GoogleAnalyticsManager : MonoBehaviour
{
    private void OnLevelWasLoaded(int level)
    {
        var _sceneName = SceneManager.GetActiveScene().name;

        //メインはTitleで管理
        if( _sceneName == SceneName.Main.ToString() )
        {
            return;
        }

        if( _sceneName == SceneName.Game.ToString() )
        {
            if( GameController.CycleMode == false )
            {
                JALNEDOR.GoogleAnalytics.LogScreen( "Game_Normal" );
            }
            else
            {
                JALNEDOR.GoogleAnalytics.LogScreen( "Game_Cycle" );
            }
        }
        else
        {
            JALNEDOR.GoogleAnalytics.LogScreen( _sceneName );
        }
    }
}
