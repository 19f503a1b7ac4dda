/*
 * Deactivates the object after timer seconds of scaled time, restarting the countdown on each
 * enable. In debug auto-clear mode with DebugAutoClearReduction set, it deactivates at once on
 * enable.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TimerActiveFalseObject : MonoBehaviour
{
    [SerializeField]
    private float timer = 1f;
    private float nowTimer = 1f;
    
    void OnEnable()
    {
        if (GameController.DebugAutoClearMode)
        {
            if (GameController.DebugAutoClearReduction)
            {
                this.gameObject.SetActive(false);
            }
        }

        nowTimer = timer;
    }

    void Update()
    {
        nowTimer -= Time.deltaTime;

        if(nowTimer < 0f)
        {
            this.gameObject.SetActive(false);
        }
    }
}
