/*
 * Drives a persistent startup manager: the first instance survives scene loads, later ones destroy
 * themselves, and Awake lets the subclass set up. Start runs the subclass's coroutine steps in
 * order, reporting progress before each one. It then waits for nowGaugePercent to reach 100 and
 * fades to the title scene.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;


public abstract class MainManagerBase : MonoBehaviour
{
    private static MainManagerBase _instance = null;

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <returns>初期化処理一覧</returns>
    protected abstract Func<IEnumerator>[] GetInitializeProcess();

    /// <summary>
    /// 初期化進捗で発火（OnInitializeCompleted()より前に呼び出される）
    /// </summary>
    /// <param name="current">実行済み件数</param>
    /// <param name="max">初期化処理の件数</param>
    protected abstract void OnInitializeProgress(int current, int max);

    /// <summary>
    /// 初期化完了後に発火
    /// </summary>
    protected abstract void OnInitializeCompleted();

    /// <summary>
    /// Awake時にMainManagerが未生成なら発火
    /// </summary>
    protected abstract void OnInitializeMainManagerInstance();

    /// <summary>
    /// nowMax and nowGaugePercent are shared with the subclass, which fills the gauge; Start waits
    /// on nowGaugePercent.
    /// </summary>
    protected float nowMax = 0;
    protected float nowGaugePercent = 0;
    public GameObject fps;
    protected virtual void Awake()
    {
        if (_instance != null)
        {
            // Destroy takes effect at the end of the frame, so the duplicate is deactivated first
            // to stop it running during this frame.
            gameObject.SetActive(false);
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);

        OnInitializeMainManagerInstance();

        //ContinuousMeasurementを設定する
        ContinuousMeasurement continuousMeasurement = new ContinuousMeasurement(8, 24, "Login_8_24");
        continuousMeasurement.Measure();
        Debug.Log("Firebase: ContinuousMeasurement");
    }

    protected virtual IEnumerator Start()
    {
        // fps must be assigned, since it is used without a null check.
        fps.gameObject.SetActive(GameController.DebugMode);

        var initializeProcess = GetInitializeProcess();
        // With no step list, max stays 1 and only 1 of 1 is reported.
        var max = 1;
        if (initializeProcess != null)
        {
            max = initializeProcess.Length;
            for (var i = 0; i < max; i++)
            {
                // With four steps the reports are 0/4, 1/4, 2/4 and 3/4 before each step, then 4/4
                // after the loop.
                OnInitializeProgress(i, max);
                yield return initializeProcess[i]();
            }
        }
        OnInitializeProgress(max, max);
        OnInitializeCompleted();
        // Depends on the subclass advancing nowGaugePercent to 100; until then the scene does not
        // change.
        while (nowGaugePercent < 100) { yield return null; }
        yield return new WaitForSeconds(0.1f);
        SceneChange.FadeInOut((int)SceneName.Title);
    }
}
