using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// キーを元に言語ごとのテキストデータを表示させる
public class Localization : ScriptableObject
{
	// ローカライズデータファイルのパス
	private const string LocalizationPath = "Localization";

	// シングルトン
	private static Localization _instance = null;

	public static Localization Instance
	{
		get
		{
			// インスタンス不在なら自動生成
			if (_instance == null)
			{
				// The asset must exist at Resources/Localization. A copy is made so that runtime
				// changes never write back into the asset.
				var original = Resources.Load<Localization>(LocalizationPath);
				_instance = Instantiate(original);
			}
			return _instance;
		}
	}

	/// <summary>
	/// キーとそれに紐づく内容を入れ替えることができる
	/// </summary>
	[SerializeField]
	private List<KeyValue> _data;

	public static List<KeyValue> Data { get { return Instance._data; } }

	/// <summary>
	/// 使用言語(Datas[0].values.Count と同数であること)
	/// </summary>
	[SerializeField]
	private string[] _languages;
	/// <summary>現在の言語</summary>
	public static string CurrentLanguage { get { return Instance._mainLanguage; } }
	/// <summary>言語種類</summary>
	public static string[] Languages { get { return Instance._languages; } }
	/// <summary>キー一覧</summary>
	public static string[] Keys { get { return Instance._keys; } }

	/// <summary>
	/// キー一覧
	/// </summary>
	[SerializeField]
	private string[] _keys;

	// 区切り文字
	[SerializeField]
	private char _split = '\t';

	[Serializable]
	private class KeyAndUGUIText
	{
		[SerializeField]
		public string key;
		[SerializeField]
		public Text text;

		/// <summary>
		/// キーとテキストを登録する初期設定
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="text">テキスト</param>
		public KeyAndUGUIText(string key, Text text)
		{
			this.key = key;
			this.text = text;
		}

		/// <summary>
		/// データから言語に応じたテキストを設定
		/// </summary>
		/// <param name="data">リスト</param>
		/// <param name="use">言語</param>
		/// <param name="language">言語種類</param>
		/// <returns></returns>
		public void Set(List<KeyValue> data, int use, string[] language)
		{
			Set(data, use, key, language);
		}
		/// <summary>
		/// データからキーに応じたテキストを設定
		/// </summary>
		/// <param name="data">リスト</param>
		/// <param name="use">言語</param>
		/// <param name="key">キー</param>
		/// <param name="language">言語種類</param>
		/// <returns></returns>
		public void Set(List<KeyValue> data, int use, string key, string[] language)
		{
			// With no language list at all, the text is left untouched.
			if (language == null || language.Length == 0)
			{
				return;
			}
			Set(data, use, key);
		}

		/// <summary>
		/// データから言語に応じたテキストを設定
		/// </summary>
		/// <param name="data">リスト</param>
		/// <param name="language"></param>
		/// <returns></returns>
		public void Set(List<KeyValue> data, int language)
		{
			Set(data, language, key);
		}
		/// <summary>
		/// データからキーに応じたテキストを設定
		/// </summary>
		/// <param name="data">リスト</param>
		/// <param name="language"></param>
		/// <param name="key">変更後のキー</param>
		public void Set(List<KeyValue> data, int language, string key)
		{
			if (data == null)
			{
				return;
			}

			this.key = key;
			var keyValue = Localization.GetKeyValue(this.key, data);
			// If the key or the translation is missing, the text is emptied rather than keeping
			// the old wording.
			if (keyValue == null || keyValue.values == null || keyValue.values.Count <= language)
			{
				Set(string.Empty);
			}
			else
			{
				Set(keyValue.values[language]);
			}
		}

		/// <summary>
		/// テキストを設定
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public bool Set(string text)
		{
			if (this.text == null)
			{
				return false;
			}

			this.text.text = text;
			return true;
		}
	}

	/// <summary>
	/// UIによる自動リストアップ
	/// </summary>
	/// <param name="key">参照するキー</param>
	/// <param name="text">データ登録</param>
	/// <returns></returns>
	public static void SetLocalizationText(string key, ref Text text)
	{
		Instance._SetLocalizationText(key, ref text);
	}
	/// <summary>
	/// UIによる自動リストアップ
	/// </summary>
	/// <param name="key">参照するキー</param>
	/// <param name="text">データ登録</param>
	/// <returns></returns>
	public void _SetLocalizationText(string key, ref Text text)
	{
		_SetLocalizationText(key, ref text, _mainLanguage);
	}

	/// <summary>
	/// UIによる自動リストアップ
	/// </summary>
	/// <param name="key">参照するキー</param>
	/// <param name="text">データ登録</param>
	/// <returns></returns>
	public static void SetLocalizationText(string key, ref Text text, string language)
	{
		Instance._SetLocalizationText(key, ref text, language);
	}
	/// <summary>
	/// UIによる自動リストアップ
	/// </summary>
	/// <param name="key">参照するキー</param>
	/// <param name="text">データ登録</param>
	/// <returns></returns>
	public void _SetLocalizationText(string key, ref Text text, string language)
	{
		if (text == null ||
			string.IsNullOrEmpty(key) ||
			_keyAndUGUITextList == null)
		{
			return;
		}

		// Registering the Text lets later language changes in _Initialize rewrite it.
		var keyAndText = SetKeyAndUGUIText(key, ref text);
		keyAndText.Set(_data, GetLanguageIndex(language), _languages);
	}


	/// <summary>
	/// LocalizationImageでのImageを登録する
	/// </summary>
	/// <param name="localizationImage"></param>
	/// <returns></returns>
	public static void SetLocalizationImage(LocalizationImage localizationImage)
	{
		// Each image is registered only once, so repeated OnEnable calls do not add duplicates.
		// Destroyed images compare equal to null; their entries are removed while the search runs.
		for (int i = Instance._lcalizationImageList.Count - 1; i >= 0; i--)
		{
			if (Instance._lcalizationImageList[i] == null)
			{
				Instance._lcalizationImageList.RemoveAt(i);
				continue;
			}
			if (Instance._lcalizationImageList[i] == localizationImage)
			{
				return;
			}
		}

		Instance._lcalizationImageList.Add(localizationImage);
	}


	private List<KeyAndUGUIText> _keyAndUGUITextList = new List<KeyAndUGUIText>();

	private List<LocalizationImage> _lcalizationImageList = new List<LocalizationImage>();

	/// <summary>
	/// キーに応じたテキストを登録する
	/// </summary>
	/// <param name="key"></param>
	/// <param name="text"></param>
	/// <returns></returns>
	private KeyAndUGUIText SetKeyAndUGUIText(string key, ref Text text)
	{
		KeyAndUGUIText keyAndText = null;
		// Backward iteration keeps RemoveAt from skipping entries. A Text that is already
		// registered is reused with its new key, so each Text has one entry.
		for (int i = _keyAndUGUITextList.Count - 1; i >= 0; i--)
		{
			var t = _keyAndUGUITextList[i].text;
			// This also catches destroyed Unity objects, which compare equal to null; their
			// entries are removed while the search runs.
			if (!(t is UnityEngine.Object) || t == null)
			{
				_keyAndUGUITextList.RemoveAt(i);
				continue;
			}
			if (_keyAndUGUITextList[i].text == text)
			{
				_keyAndUGUITextList[i].key = key;
				return _keyAndUGUITextList[i];
			}
		}
		if (keyAndText == null)
		{
			keyAndText = new KeyAndUGUIText(key, text);
			_keyAndUGUITextList.Add(keyAndText);
		}

		return keyAndText;
	}
	/// <summary>
	/// キーに応じた言語に訳されたテキストを探す
	/// </summary>
	/// <param name="key">キー</param>
	/// <returns>言語に変形されたもの</returns>
	public static string GetText(string key)
	{
		return Instance._GetText(key);
	}
	/// <summary>
	/// キーに応じた言語に訳されたテキストを探す
	/// </summary>
	/// <param name="key">キー</param>
	/// <returns>言語に変形されたもの</returns>
	private string _GetText(string key)
	{
		var keyValue = GetKeyValue(key, Instance._data);
		// As on the per-Text path, a missing key or translation gives an empty text.
		if (keyValue == null || keyValue.values == null || keyValue.values.Count <= this.GetLanguageIndex())
		{
			return string.Empty;
		}
		return keyValue.values[this.GetLanguageIndex()];
	}


	/// <summary>
	/// キーに応じたデータを探す
	/// </summary>
	/// <param name="key"></param>
	/// <param name="data"></param>
	/// <returns></returns>
	public static KeyValue GetKeyValue(string key, List<KeyValue> data)
	{
		if (data == null)
		{
			return null;
		}
		for (int i = 0, max = data.Count; i < max; i++)
		{
			if (data[i].key == key)
			{
				return data[i];
			}
		}

		return null;
	}

	/// <summary>
	/// 翻訳言語
	/// </summary>
	[SerializeField]
	private string _mainLanguage = "Japanese";

	private int GetLanguageIndex()
	{
		return GetLanguageIndex(_mainLanguage);
	}
	public static int GetLanguageIndex(string mainLanguage)
	{
		for (int i = 0, max = Instance._languages.Length; i < max; i++)
		{
			if (Instance._languages[i] == mainLanguage)
			{
				return i;
			}
		}
		// An unknown language name falls back to index 0, the first language column.
		return 0;
	}

	/// <summary>
	/// 言語変更
	/// </summary>
	/// <param name="language"></param>
	/// <returns></returns>
	public static bool Initialize(string language)
	{
		return Instance._Initialize(language);
	}


	/// <summary>
	/// 言語変更
	/// </summary>
	/// <returns></returns>
	public bool _Initialize()
	{
		return _Initialize(_mainLanguage);
	}

	/// <summary>
	/// 言語変更
	/// </summary>
	/// <param name="language"></param>
	/// <returns></returns>
	public bool _Initialize(string language)
	{
		// The language is stored first because GetLanguageIndex and LocalizationImage.ChangeImage
		// both read _mainLanguage.
		_mainLanguage = language;

		if (_keyAndUGUITextList == null)
		{
			_keyAndUGUITextList = new List<KeyAndUGUIText>();
		}
		// Null entries are removed before the loop so that Set is never called on one.
		for (int i = _keyAndUGUITextList.Count - 1; i >= 0; i--)
		{
			if (_keyAndUGUITextList[i] == null)
			{
				_keyAndUGUITextList.RemoveAt(i);
			}
		}
		for (int i = 0, max = _keyAndUGUITextList.Count; i < max; i++)
		{
			_keyAndUGUITextList[i].Set(_data, this.GetLanguageIndex(), _languages);

			// The font hook runs only in play mode, because in edit mode FontManager's Awake has
			// not set the instance.
			if (Application.isPlaying && FontManager.Incetanse != null)
				FontManager.Incetanse.ChinieseSet(ref _keyAndUGUITextList[i].text);
		}
		for (int i = 0, max = _lcalizationImageList.Count; i < max; i++)
		{
			_lcalizationImageList[i].ChangeImage();
		}


		return true;
	}

	/// <summary>
	/// キーとそれに紐づく言語を定義する
	/// </summary>
	[Serializable]
	public class KeyValue
    {
		/// <summary>
		/// キー
		/// </summary>
		[SerializeField]
		public string key;

		/// <summary>
		/// 言語一覧
		/// </summary>
		[SerializeField]
		public List<string> values;

		public KeyValue(string key, List<string> value)
        {
			this.key = key;
			this.values = value;
        }
	}
}
