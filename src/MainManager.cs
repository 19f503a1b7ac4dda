/*
 * Runs the app's startup steps through the base class: it registers the device when no id is
 * stored, logs in and starts Firebase, sends the referrer, and then waits for general settings.
 * Meanwhile Update eases a percentage gauge toward the progress the base class reports until it
 * reaches 100.
 */
using JALNEDOR;
using Firebase;
using Firebase.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class MainManager : MainManagerBase
{
    public GameObject loadingObject;
    /// <summary>
    /// Order matters: login and referrer both read GenerateId, which registration fills.
    /// </summary>
    protected override Func<IEnumerator>[] GetInitializeProcess()
    {
        return new Func<IEnumerator>[] { RegisterUser, LoginUser, SendReferrer, GetGeneral};
    }

    public static MainManager Instance = null;

    User user = new User();
    /// <summary>
    /// Each access goes through a new User rather than the user field.
    /// </summary>
    public static string GenerateId
    {
        get
        {
            return new User().GenerateId;
        }
        set
        {
            new User().GenerateId = value;
        }
    }

    bool gaugeChecked = false;
    [SerializeField] Text _progressText = default;
    [SerializeField] Image _progressGaugeImage = default;

    private void Update()
    {
        GaugeCheck();
    }

    void GaugeCheck()
    {
        if(gaugeChecked == true)
        {
            return;
        }
        // Each frame moves by 1 plus a tenth of the remaining gap, so with nowMax 50 and the gauge
        // at 0 the steps are 6, then 5.4, giving 6 and then 11.4.
        nowGaugePercent += 1 + Mathf.Abs( Mathf.Abs(nowMax) - Mathf.Abs(nowGaugePercent))/ 10;
        // Clamps so the gauge never passes the reported progress.
        if (nowGaugePercent > nowMax)
        {
            nowGaugePercent = nowMax;
        }

        // Once 100 is reached the gauge stops updating; the base class waits for this before
        // leaving the scene.
        if (nowGaugePercent >= 100)
        {
            gaugeChecked = true;
        }

        _progressText.text = (int)nowGaugePercent + "%";
        _progressGaugeImage.fillAmount = nowGaugePercent / 100; 
    }

    protected override void OnInitializeProgress(int current, int max)
    {
        // For example, 2 of 4 steps done gives a target of 50.
        nowMax = (float)current / max * 100;
    }

    protected override void OnInitializeCompleted()
    {
        _progressText.text = "100%";
    }

    protected override void OnInitializeMainManagerInstance()
    {
        Instance = this;
        if (loadingObject == null)
        {
            Debug.LogError("loadingObject : null");
        }
        // Language is set here in Awake, before Start runs the network steps.
        Language.SetLanguage();

        // SDK initialization errors are swallowed so startup continues.
        try
        {
            AppLovin.InitializeSdk();
        }
        catch { }
    }

    IEnumerator RegisterUser()
    {
        // Registration runs only when no id is stored yet.
        if (string.IsNullOrEmpty(GenerateId))
        {
            var isDone = false;
            user.Register(json =>
            {
                if (json == null)
                {
                    Debug.LogError("ユーザー登録失敗");
                }
                else
                {
                    GenerateId = json.user.generateId;
                    Debug.Log("<color=#00ff7f>【GenerateID】 " + GenerateId + "</color>");
                    SaveData.IsRegister = 1;
                }
                isDone = true;
            });
            // The callback flips isDone, so the coroutine polls once per frame; a failed
            // registration still ends the wait, and startup goes on without an id.
            while (isDone == false) { yield return null; }
        }
    }

    IEnumerator LoginUser()
    {
        bool isDone = false;
        user.Login(json =>
        {
            if (json == null)
            {
                Debug.LogError("ログイン失敗");
            }
            else
            {
                Debug.Log("<color=#00ff7f>【GenerateID】 " + GenerateId + "</color>");
            }
            isDone = true;
            // IsRegister is cleared after the login response, whether it succeeded or failed.
            SaveData.IsRegister = 0;
        });

        // Firebase is set up while the login request is still in flight, using the id known at
        // this point.
        InitializeFirebase(GenerateId);

        while (isDone == false) { yield return null; }
    }


    IEnumerator SendReferrer()
    {
        // The request is started without waiting for its result.
        new Referrer().SendReferrerTypeUser(GenerateId);
        yield break;
    }

    IEnumerator GetGeneral()
    {
        GeneralController.GetGeneral();

        // Holds the startup sequence until GeneralController reports that its data is checked.
        while (GeneralController.GeneralChecked == false)
        {
            yield return null;
        }
        yield break;
    }

    void InitializeFirebase(string userId)
    {
        var initialize = new Action(() =>
        {
            FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
            FirebaseAnalytics.SetUserProperty(FirebaseAnalytics.UserPropertySignUpMethod, "Google");
            FirebaseAnalytics.SetUserId(userId);
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
        });

        // When dependencies are missing they are repaired asynchronously and checked again;
        // analytics setup runs only if they become available, otherwise an error is logged.
        DependencyStatus dependencyStatus = FirebaseApp.CheckDependencies();
        if (dependencyStatus == DependencyStatus.Available)
        {
            initialize();
        }
        else
        {
            FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = FirebaseApp.CheckDependencies();
                if (dependencyStatus == DependencyStatus.Available)
                {
                    initialize();
                }
                else
                {
                    Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        }
    }
}
