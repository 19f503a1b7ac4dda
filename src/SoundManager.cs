/*
 * Provides static BGM and SE playback through one persistent SoundManager, which is found in the
 * scene or created on demand with an AudioListener. Clips come from a SoundPool asset in
 * Resources. BGM plays on a single looping AudioSource, and each SE clip gets its own AudioSource;
 * both are built lazily on first use. Volume and Mute persist their settings in PlayerPrefs and
 * push them to the sources. PlayMe lowers the BGM while an SE plays, and a coroutine then raises
 * it back to the saved volume. PlayBgm, PlaySe and PlayMe do nothing while the Main scene is
 * loaded.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    static SoundPool _soundPool;                //音の情報が格納されてるオブジェクト
    static SoundManager _instance;

    [SerializeField]
    private AudioSource _bgmSource;             //bgmを鳴らすためのAudioSource
    private Transform _seParent;                //seオブジェクトの親フォルダ
    [SerializeField]
    private AudioSource[] _seSources;           //SEを鳴らすためのAudioSourceの配列
    /// <summary>
    /// Name passed to the last successful PlayBgm; PlayBgm returns early when asked for this same
    /// name again.
    /// </summary>
    public static string NowBgmName = string.Empty;

    public static void Initialize()
    {
        // ConfigSet runs first, so the SaveData BGM/SE switches overwrite the stored mute flags,
        // which Mute.Initialize then reapplies. Volume.Initialize pushes the stored volumes
        // (default 1.0) onto the sources.
        ConfigSet();
        Volume.Initialize();            //Saveされてる音量設定値で初期化
        Mute.Initialize();              //Saveされてるミュート設定値で初期化
    }

    // Use this for initialization
    void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// SoundPoolを代入
    /// </summary>
    static SoundPool SoundPool
    {
        get
        {
            if (_soundPool == null)
            {
                // Loads the asset named "SoundPool" from a Resources folder once and caches it;
                // the result is null if no such asset exists.
                _soundPool = Resources.Load<SoundPool>(typeof(SoundPool).Name);
            }
            return _soundPool;
        }
    }

    /// <summary>
    /// シーンにSoundManagerが無ければ生成
    /// </summary>
    static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // An existing SoundManager in the scene is preferred. A new one, with an
                // AudioListener, is created only if none is found.
                _instance = FindObjectOfType<SoundManager>();

                if (_instance == null)
                {
                    var gameObject = new GameObject(typeof(SoundManager).Name);

                    _instance = gameObject.AddComponent<SoundManager>();
                    gameObject.AddComponent<AudioListener>();
                }
                // DontDestroyOnLoad is applied only in play mode, keeping the instance and its
                // child sources across scenes.
                if (Application.isPlaying && _instance != null)
                {
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// ゲームオブジェクトを生成
    /// </summary>
    /// <param name="name">生成時の名前</param>
    /// <param name="parent">親を決める場合はTransform</param>
    static GameObject CreateGameObject(string name, Transform parent = null)
    {
        var gameObject = new GameObject(name);

        if (parent != null)
        {
            gameObject.transform.SetParent(parent);
        }
        return gameObject;
    }

    /// <summary>
    /// コンポーネントを追加したゲームオブジェクトを生成
    /// </summary>
    static T CreateComponent<T>(string name, Transform parent = null) where T : Component
    {
        return CreateGameObject(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// BGM用のAudioSource
    /// </summary>
	static AudioSource BgmSource
    {
        get
        {
            // A source assigned in the inspector is used as is; otherwise a looping child "Bgm"
            // source is created under the manager.
            if (Instance._bgmSource == null)
            {
                Instance._bgmSource = CreateComponent<AudioSource>("Bgm", Instance.transform);
                Instance._bgmSource.loop = true;
                Instance._bgmSource.playOnAwake = false;
            }
            return Instance._bgmSource;
        }
    }

    /// <summary>
    /// SE用のAudioSources
    /// </summary>
    public static AudioSource[] SeSources
    {
        get
        {
            // Built once, with one non-looping child source per SoundPool.Se clip. Each source is
            // named after its clip and placed under a "Se" child, so name lookups find the first
            // clip with that name.
            if (Instance._seSources == null)
            {
                if (Instance._seParent == null)
                {
                    Instance._seParent = CreateGameObject("Se", Instance.transform).transform;
                }
                Instance._seSources = new AudioSource[SoundPool.Se.Length];
                for (int i = 0, length = Instance._seSources.Length; i < length; i++)
                {
                    Instance._seSources[i] = CreateComponent<AudioSource>(SoundPool.Se[i].name, Instance._seParent);
                    Instance._seSources[i].clip = SoundPool.Se[i];
                    Instance._seSources[i].loop = false;
                    Instance._seSources[i].playOnAwake = false;
                }
            }
            return Instance._seSources;
        }
    }

    /// <summary>
    /// BGMを設定
    /// </summary>
    public static void PlayBgm(string name)
    {
        // Otherwise the first pool clip with a matching name is swapped in and restarted. An
        // unknown name leaves the current BGM playing unchanged.
        if (Application.loadedLevelName == SceneName.Main.ToString()) return;
        if (SoundManager.NowBgmName == name) return;
        for (int i = 0, length = SoundPool.Bgm.Length; i < length; ++i)
        {
            if (SoundPool.Bgm[i].name == name && BgmSource.clip != SoundPool.Bgm[i])
            {
                BgmSource.Stop();
                BgmSource.clip = SoundPool.Bgm[i];
                BgmSource.Play();
                SoundManager.NowBgmName = name;
                break;
            }
        }
    }

    /// <summary>
    /// BGMを設定
    /// </summary>
    public static void PlayBgm(SoundName.Bgm name)
    {
        PlayBgm(name.ToString());
    }

    /// <summary>
    /// SEを設定
    /// </summary>
    public static void PlaySe(string name)
    {
        if (Application.loadedLevelName == SceneName.Main.ToString()) return;
        // Linear scan over all SE sources. Play restarts the clip if that source is already
        // playing, so an SE never overlaps itself.
        for (int i = 0, length = SeSources.Length; i < length; ++i)
        {
            if (SeSources[i].clip.name == name)
            {
                SeSources[i].Play();
                break;
            }
        }
    }

    /// <summary>
    /// SEを設定
    /// </summary>
    public static void PlaySe(SoundName.Se name)
    {
        PlaySe(name.ToString());
    }

    /// <summary>
    /// BGMを止める
    /// </summary>
    public static void StopBgm()
    {
        BgmSource.Stop();
    }

    /// <summary>
    /// SEを止める
    /// </summary>
    public static void StopSe()
    {
        for (int i = 0, length = SeSources.Length; i < length; ++i)
        {
            SeSources[i].Stop();
        }
    }

    /// <summary>
    /// SEを止める
    /// </summary>
    public static void StopSe(string name)
    {
        for (int i = 0, length = SeSources.Length; i < length; ++i)
        {
            if (SeSources[i].clip.name == name)
            {
                SeSources[i].Stop();
                break;
            }
        }
    }

    /// <summary>
    /// コンフィグ設定を反映。
    /// </summary>
    public static void ConfigSet()
    {
        // A saved config value of 0 means muted; any other value unmutes.
        Mute.Bgm = SaveData.ConfigBGM == 0 ? true : false;
        Mute.Se = SaveData.ConfigSE == 0 ? true : false;
    }

    /// <summary>
    /// BGMを流す前に音声を流す。BGMの音を下げてSEを流す
    /// </summary>
    /// <param name="name">SE名</param>
    /// <param name="volume">BGMの音量</param>
    public static void PlayMe(string name, float volume = 0f)
    {
        if (Application.loadedLevelName == SceneName.Main.ToString()) return;
        // Stays 0 if no SE matches, in which case the BGM is still lowered and the restore wait
        // ends at once.
        float seSeconds = 0f;
        for (int i = 0, length = SeSources.Length; i < length; ++i)
        {
            if (SeSources[i].clip.name == name)
            {
                seSeconds = SeSources[i].clip.length;
                SeSources[i].Play();
                break;
            }
        }
        if (SoundManager.Instance != null)
        {
            Instance.MeBgmVolumeContorol(seSeconds, volume);
        }
    }
    	
    /// <summary>
    /// BGMを流す前に音声を流す。BGMの音を下げてSEを流す
    /// </summary>
    /// <param name="name">SE名</param>
    /// <param name="volume">BGMの音量</param>
    public static void PlayMe(SoundName.Se name, float volume = 0.2f)
    {
        // This overload lowers BGM to 0.2 by default, while the string overload defaults to 0
        // (silence).
        PlayMe(name.ToString(), volume);
    }

    #region //音量・タイミング制御
    public static class Volume
    {
        const string BgmKey = "SoundManager.Volume.BgmKey";
        const string SeKey = "SoundManager.Volume.SeKey";

        public static void Initialize()
        {
            // Self-assignment reads the saved value (1.0 if absent) and runs the setter, applying
            // it to the sources and saving it again.
            Bgm = Bgm;
            Se = Se;
        }

        public static float Bgm
        {
            get { return PlayerPrefs.GetFloat(BgmKey, 1.0f); }
            set
            {
                BgmSource.volume = value;
                PlayerPrefs.SetFloat(BgmKey, value);
                PlayerPrefs.Save();
            }
        }

        public static float Se
        {
            get { return PlayerPrefs.GetFloat(SeKey, 1.0f); }
            set
            {
                for (int i = 0, length = SeSources.Length; i < length; ++i)
                {
                    SeSources[i].volume = value;
                }

                PlayerPrefs.SetFloat(SeKey, value);
                PlayerPrefs.Save();
            }
        }
    }

    public static class Mute
    {
        const string BgmKey = "SoundManager.Mute.BgmKey";
        const string SeKey = "SoundManager.Mute.SeKey";

        public static void Initialize()
        {
            Bgm = Bgm;
            Se = Se;
        }

        public static bool Bgm
        {
            // Stored as 1 for muted and 0 otherwise; a missing key means not muted.
            get { return PlayerPrefs.GetInt(BgmKey, 0) == 1; }
            set
            {
                BgmSource.mute = value;
                PlayerPrefs.SetInt(BgmKey, value ? 1 : 0);
            }
        }

        public static bool Se
        {
            get { return PlayerPrefs.GetInt(SeKey, 0) == 1; }
            set
            {
                for (int i = 0, length = SeSources.Length; i < length; ++i)
                {
                    SeSources[i].mute = value;
                }

                PlayerPrefs.SetInt(SeKey, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }
    }

    private System.Collections.IEnumerator meCheckRoutine;
    public void MeBgmVolumeContorol(float seSeconds, float volume = 0.2f)
    {
        BgmSource.volume = volume;
        // Stopping the previous routine keeps two overlapping PlayMe calls from both raising the
        // volume.
        if (meCheckRoutine != null) StopCoroutine(meCheckRoutine);
        meCheckRoutine = MeCheckRoutine(seSeconds);
        StartCoroutine(meCheckRoutine);
    }

    private System.Collections.IEnumerator MeCheckRoutine(float waitTime)
    {
        // Restoring starts 0.5 s before the SE ends. For example, a 3 s clip waits 2.5 s; the
        // volume then rises 0.02 per frame, taking 40 frames to go from 0.2 back to 1.0.
        yield return new WaitForSeconds(waitTime - 0.5f);
        while (BgmSource.volume < SoundManager.Volume.Bgm)
        {
            BgmSource.volume += 0.02f;
            yield return null;
        }
        // Snaps to the exact saved value, because the stepped volume can overshoot it.
        BgmSource.volume = SoundManager.Volume.Bgm;
    }

    void OnLevelWasLoaded(int level)
    {
        // On a new scene any pending restore is cancelled and the BGM returns straight to the
        // saved volume.
        if (meCheckRoutine != null) StopCoroutine(meCheckRoutine);
        BgmSource.volume = SoundManager.Volume.Bgm;
    }
    #endregion
}
