/*
 * Posts name/value pairs as a form and turns the JSON reply into a typed object. Start returns at
 * once, and a coroutine on a shared, scene-surviving runner sends the request. When it ends, the
 * parsed object or null goes to the Start callback, or else to the constructor's success/failure
 * pair. Build, network, HTTP and parse errors are each logged and become null.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;

namespace JALNEDOR.Json2
{
	/// <summary>
	/// 名前と値の組をフォームで POST し、返ってきた JSON を T にしてコールバックします.
	/// コールバックはメインスレッドで必ず一度だけ呼ばれ、失敗したときは null が渡ります.
	/// </summary>
	public class JsonController
	{
		private string url;
		private object[] nameValuePairs;
		private Action<JsonBase> success;
		private Action failure;

		public JsonController(string url, params object[] nameValuePairs)
		{
			this.url = url;
			this.nameValuePairs = nameValuePairs ?? new object[0];
		}

		/// <summary>
		/// success / failure は Start にコールバックが渡されなかったときだけ使います.
		/// </summary>
		public JsonController(string url, Action<JsonBase> success, Action failure, params object[] nameValuePairs)
			: this(url, nameValuePairs)
		{
			this.success = success;
			this.failure = failure;
		}

		public JsonController Start<T>(Action<T> callback) where T : JsonBase
		{
			Runner.Get().StartCoroutine(Send(callback));
			return this;
		}

		private IEnumerator Send<T>(Action<T> callback) where T : JsonBase
		{
			T json = null;
			UnityWebRequest request = null;
			try
			{
				WWWForm form = new WWWForm();
				// Items are read in pairs, so with an odd count the last name is dropped. For
				// example, five items give two fields.
				for (int i = 0; i + 1 < nameValuePairs.Length; i += 2)
				{
					// Invariant culture keeps numbers from taking the device's decimal separator.
					form.AddField(Convert.ToString(nameValuePairs[i], CultureInfo.InvariantCulture),
						Convert.ToString(nameValuePairs[i + 1], CultureInfo.InvariantCulture));
				}
				request = UnityWebRequest.Post(url, form);
			}
			catch (Exception e)
			{
				Debug.LogError(url + " : " + e.Message);
			}

			if (request != null)
			{
				yield return request.SendWebRequest();

				if (request.isNetworkError || request.isHttpError)
				{
					Debug.LogError(url + " : " + request.error);
				}
				else
				{
					try
					{
						json = JsonUtility.FromJson<T>(request.downloadHandler.text);
					}
					catch (Exception e)
					{
						Debug.LogError(url + " : " + e.Message);
					}
				}
				request.Dispose();
			}

			// A Start callback takes priority and also receives null. Success and failure run only
			// when it is null.
			if (callback != null) callback(json);
			else if (json != null) { if (success != null) success(json); }
			else if (failure != null) failure();
		}

		/// <summary>
		/// 通信のコルーチンを回す、シーンをまたいで残るオブジェクトです.
		/// </summary>
		private class Runner : MonoBehaviour
		{
			private static Runner instance;

			public static Runner Get()
			{
				// Unity's null check also treats a destroyed runner as null, so a new one is
				// created.
				if (instance == null)
				{
					GameObject go = new GameObject("JsonController");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<Runner>();
				}
				return instance;
			}
		}
	}
}
