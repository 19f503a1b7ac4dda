// Stand-in for Unity's UnityWebRequest: a real HTTP request over System.Net.Http, run on a task; the
// operation SendWebRequest returns is done at the first frame boundary after the task has ended.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		readonly string url;
		readonly WWWForm form;

		public DownloadHandler downloadHandler { get; } = new DownloadHandler();
		public string error { get; private set; }
		public long responseCode { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isHttpError => responseCode >= 400;

		UnityWebRequest(string url, WWWForm form)
		{
			this.url = url;
			this.form = form;
		}

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			return new UnityWebRequest(uri, formData);
		}

		/// <summary>
		/// Each call starts a fresh request here; Unity throws InvalidOperationException when one
		/// request is sent twice.
		/// </summary>
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			Task task = Task.Run(Send);
			var op = new UnityWebRequestAsyncOperation { doneWhen = () => task.IsCompleted };
			EngineHost.Loop.Waiting.Add(op);
			return op;
		}

		async Task Send()
		{
			try
			{
				using (var content = new FormUrlEncodedContent(form.fields))
				using (HttpResponseMessage response = await client.PostAsync(url, content))
				{
					downloadHandler.text = await response.Content.ReadAsStringAsync();
					responseCode = (long)response.StatusCode;
					if (isHttpError) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				isNetworkError = true;
				error = e.GetBaseException().Message;
			}
		}

		public void Dispose() { }
	}

	public class DownloadHandler
	{
		public string text { get; internal set; }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
	}
}
