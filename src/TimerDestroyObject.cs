/*
 * Destroys the object once timer seconds of scaled time have passed, or immediately on enable when
 * debug auto-clear mode and DebugAutoClearReduction are both set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TimerDestroyObject : MonoBehaviour
{
    [SerializeField]
    private float timer = 1f;

    void OnEnable()
    {
        if (GameController.DebugAutoClearMode)
        {
            if (GameController.DebugAutoClearReduction)
            {
                Destroy(gameObject);
            }
        }
    }

    void Update()
    {
        timer -= Time.deltaTime;

        if (timer < 0f)
        {
            Destroy(gameObject);
        }
    }
}
