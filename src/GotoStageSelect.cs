/*
 * Fades out of the current scene and into the stage select scene when OpenStageSelect is called.
 */
using UnityEngine;

public class GotoStageSelect : MonoBehaviour
{

    public void OpenStageSelect()
    {
        SceneChange.FadeInOut(SceneName.StageSelect.ToString());
    }

}
