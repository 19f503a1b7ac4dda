/*
 * Sets up the title scene. It raises SaveData.OutProgress to at least 1 and makes Escape toggle
 * the exit dialog. It starts the stage-select BGM and shows debug objects only in debug mode. The
 * buttons jump straight to the Game scene or play a test jingle.
 */
using UnityEngine;

public class TitleManager : MonoBehaviour
{
    [SerializeField] private GameObject GameEscapeDialog;

    // デバッグオブジェクト置き場
    [SerializeField] private GameObject debugObject;

    void Start()
    {
        if( SaveData.OutProgress < 1 )
        {
            SaveData.OutProgress = 1;
        }

        // The toggle is added with += so other registered actions remain. It depends on
        // EscapeManager.instance having been set in Awake.
        EscapeManager.instance.escapeAction += () => {
            GameEscapeDialog.gameObject.SetActive(!GameEscapeDialog.gameObject.activeSelf);
        };

        SoundManager.PlayBgm(SoundName.Bgm.BGM_StageSelect);

        //Debugの時にデバックオブジェクトを表示
        debugObject.gameObject.SetActive(GameController.DebugMode);


    }


    public void GameSceneDirectButton()
    {
        SceneChange.FadeInOut("Game");
    }

    public void MeTestButton()
    {

        SoundManager.PlayMe("ME_Test" , 0.1f);
    }
}
