/*
 * Runs a scene load as a small state machine driven from Update. Each public entry point calls
 * Initialize with one of three step functions, and Initialize runs the first step at once. Each
 * later frame calls the same function, which advances mode as the ISceneLoadEvent hooks report
 * that their effects are done. The final step calls LoadEnd and then End, which resets the state
 * and deactivates this object so Update stops. An empty sceneName means the build index is used
 * instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoaderThread : MonoBehaviour
{
    private int sceneBuildIndex = 0;
    private string sceneName = string.Empty;
    private ISceneLoadEvent iSceneLoadEvent;
    private System.Action update;
    /// <summary>
    /// Index of the current step in whichever step function is active; reset to 0 on start and on
    /// end.
    /// </summary>
    private int mode;
    private AsyncOperation asyncOperation;

    // ---------------------------------------------------------------

    /// <summary>動作中か</summary>
    public bool IsActive { get; private set; }

    /// <summary>初期化</summary>
    private void Initialize(int sceneBuildIndex, string sceneName, ISceneLoadEvent iSceneLoadEvent, System.Action update)
    {
        // IsActive stays true from here until End, so callers can see a load in progress.
        this.IsActive = true;
        this.sceneBuildIndex = sceneBuildIndex;
        this.sceneName = sceneName;
        this.iSceneLoadEvent = iSceneLoadEvent;
        this.update = update;

        this.gameObject.SetActive(true);
        mode = 0;

        // Calling the step right away means step 0 runs in the same frame as the request.
        this.update();
    }

    /// <summary>更新</summary>
    private void Update()
    {
        // update is null only before the first Initialize; after End the object is inactive, so
        // Update is not called.
        if (update is null)
        {
            return;
        }

        update();
    }

    /// <summary>終了</summary>
    private void End()
    {
        this.sceneBuildIndex = 0;
        this.sceneName = string.Empty;
        this.iSceneLoadEvent = null;
        mode = 0;
        asyncOperation = null;

        // The update delegate is kept, but deactivating the object stops further Update calls.
        this.gameObject.SetActive(false);
        this.IsActive = false;
    }

    // ---------------------------------------------------------------
    // First

    /// <summary>最初のシーン</summary>
    public void FirstScene(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent) { Initialize(sceneBuildIndex, string.Empty, iSceneLoadEvent, FirstSceneUpdate); }

    /// <summary>最初のシーン</summary>
    public void FirstScene(string sceneName, ISceneLoadEvent iSceneLoadEvent) { Initialize(0, sceneName, iSceneLoadEvent, FirstSceneUpdate); }

    /// <summary>[最初のシーン]更新</summary>
    private void FirstSceneUpdate()
    {
        // First load: notify, load synchronously, wait for the in effect, then finish; no out
        // effect is run here.
        switch (mode)
        {
            case 0:
                iSceneLoadEvent.LoadFirst();
                if (string.IsNullOrEmpty(sceneName))
                {
                    SceneManager.LoadScene(sceneBuildIndex, LoadSceneMode.Single);
                }
                else
                {
                    SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
                }
                mode++;
                break;
            case 1:
                // イン演出待ち
                if (iSceneLoadEvent.LoadEffectIn())
                {
                    mode++;
                }
                break;
            case 2:
                // LoadEnd runs before End, while iSceneLoadEvent is still set; End clears it.
                iSceneLoadEvent.LoadEnd();
                mode++;
                End();
                break;
        }
    }

    // ---------------------------------------------------------------
    // シーン変更

    /// <summary>次のシーンへ変更</summary>
    public void ChangeScene(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent) { Initialize(sceneBuildIndex, string.Empty, iSceneLoadEvent, ChangeSceneUpdate); }

    /// <summary>次のシーンへ変更</summary>
    public void ChangeScene(string sceneName, ISceneLoadEvent iSceneLoadEvent) { Initialize(0, sceneName, iSceneLoadEvent, ChangeSceneUpdate); }

    /// <summary>[シーン変更]更新</summary>
    private void ChangeSceneUpdate()
    {
        // Order: start hook, wait for the out effect, load synchronously, wait for idle, wait for
        // the in effect, finish. The load happens only after LoadEffectOut returns true, so the
        // old scene stays until the out effect ends.
        switch (mode)
        {
            case 0:
                iSceneLoadEvent.LoadStart();
                mode++;
                break;
            case 1:
                // アウト演出待ち
                if (iSceneLoadEvent.LoadEffectOut())
                {
                    if (string.IsNullOrEmpty(sceneName))
                    {
                        SceneManager.LoadScene(sceneBuildIndex, LoadSceneMode.Single);
                    }
                    else
                    {
                        SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
                    }
                    mode++;
                }
                break;
            case 2:
                // アイドル演出待ち
                if (iSceneLoadEvent.LoadEffectIdle())
                {
                    mode++;
                }
                break;
            case 3:
                // イン演出待ち
                if (iSceneLoadEvent.LoadEffectIn())
                {
                    mode++;
                }
                break;
            case 4:
                iSceneLoadEvent.LoadEnd();
                mode++;
                End();
                break;
        }
    }

    // ---------------------------------------------------------------
    // シーン変更（非同期）

    /// <summary>次のシーンへ変更（非同期）</summary>
    public void ChangeSceneAsync(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent) { Initialize(sceneBuildIndex, string.Empty, iSceneLoadEvent, ChangeSceneAsyncUpdate); }

    /// <summary>次のシーンへ変更（非同期）</summary>
    public void ChangeSceneAsync(string sceneName, ISceneLoadEvent iSceneLoadEvent) { Initialize(0, sceneName, iSceneLoadEvent, ChangeSceneAsyncUpdate); }

    /// <summary>[シーン変更（非同期）]更新</summary>
    private void ChangeSceneAsyncUpdate()
    {
        // The async path starts loading before the out effect, so loading and the effect overlap.
        switch (mode)
        {
            case 0:
                if (string.IsNullOrEmpty(sceneName))
                {
                    asyncOperation = SceneManager.LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
                }
                else
                {
                    asyncOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
                }
                // Holding activation keeps the old scene active; Unity then reports progress only
                // up to 0.9 until activation is allowed.
                asyncOperation.allowSceneActivation = false;
                iSceneLoadEvent.LoadStart();
                mode++;
                break;
            case 1:
                // アウト演出待ち
                if (iSceneLoadEvent.LoadEffectOut())
                {
                    mode++;
                }
                break;
            case 2:
                // The idle hook is called each frame here, but its result does not advance the
                // step; load progress does.
                iSceneLoadEvent.LoadEffectIdle();
                if (asyncOperation.progress >= 0.9f)
                {
                    asyncOperation.allowSceneActivation = true;
                    mode++;
                }
                break;
            case 3:
                iSceneLoadEvent.LoadEffectIdle();
                // isDone turns true only after the new scene has activated.
                if (asyncOperation.isDone)
                {
                    mode++;
                }
                break;
            case 4:
                // イン演出待ち
                if (iSceneLoadEvent.LoadEffectIn())
                {
                    mode++;
                }
                break;
            case 5:
                iSceneLoadEvent.LoadEnd();
                mode++;
                End();
                break;
        }
    }
}
