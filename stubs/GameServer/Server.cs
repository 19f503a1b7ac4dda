// Stand-in of the game's server: answers the form POSTs src/ sends to <base>Controller/Action with JSON
// (eof true on success), on 127.0.0.1 only. State is in memory; settings come from the JSON files beside it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public sealed class Server : IDisposable
	{
		const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

		readonly HttpListener listener = new HttpListener();
		readonly object gate = new object();
		readonly JArray generalList, presents;
		readonly JObject incentive;
		readonly Dictionary<string, Dictionary<string, string>> users = new Dictionary<string, Dictionary<string, string>>();
		readonly Dictionary<string, JObject> ranking = new Dictionary<string, JObject>();
		readonly Dictionary<string, List<JObject>> presentHistory = new Dictionary<string, List<JObject>>();
		readonly Dictionary<string, Dictionary<string, string>> takeovers = new Dictionary<string, Dictionary<string, string>>();
		readonly Dictionary<string, List<Dictionary<string, string>>> kept = new Dictionary<string, List<Dictionary<string, string>>>();

		public int Port { get; }
		public string Url { get { return "http://" + IPAddress.Loopback + ":" + Port + "/"; } }

		/// <summary>Starts listening on 127.0.0.1:port (0: a free port).</summary>
		public static Server Start(int port)
		{
			return new Server(port == 0 ? FreePort() : port);
		}

		Server(int port)
		{
			Port = port;
			string dir = Path.GetDirectoryName(typeof(Server).Assembly.Location);
			generalList = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(dir, "GeneralList.json")))["generalList"];
			presents = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(dir, "PresentList.json")))["presentList"];
			incentive = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(dir, "Incentive.json")))["incentive"];
			listener.Prefixes.Add(Url);
			listener.Start();
			Task.Run(Listen);
		}

		public void Stop()
		{
			if (listener.IsListening) listener.Stop();
			listener.Close();
		}

		public void Dispose() { Stop(); }

		/// <summary>The forms kept for a history action ("GameHistory/InsertVideo", "FeedBack/Send", ...).</summary>
		public List<Dictionary<string, string>> Kept(string path)
		{
			lock (gate) return kept.TryGetValue(path, out var l) ? l.Select(f => new Dictionary<string, string>(f)).ToList() : new List<Dictionary<string, string>>();
		}

		/// <summary>A copy of a user's record (the fields last sent, login and bonus counts), or null.</summary>
		public Dictionary<string, string> UserRecord(string generateId)
		{
			lock (gate) return users.TryGetValue(generateId, out var u) ? new Dictionary<string, string>(u) : null;
		}

		static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		async Task Listen()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = await listener.GetContextAsync(); }
				catch { return; }
				try { Handle(ctx); }
				catch (Exception e) { Console.Error.WriteLine(e); try { ctx.Response.Abort(); } catch { } }
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			string body;
			using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
			var parsed = HttpUtility.ParseQueryString(body);
			var form = parsed.AllKeys.Where(k => k != null).ToDictionary(k => k, k => parsed[k]);
			string[] parts = ctx.Request.Url.AbsolutePath.Trim('/').Split('/');
			string path = parts.Length >= 2 ? parts[parts.Length - 2] + "/" + parts[parts.Length - 1] : "";
			JObject answer;
			lock (gate) answer = Answer(path, form);
			ctx.Response.StatusCode = answer == null ? 404 : 200;
			ctx.Response.ContentType = "application/json; charset=utf-8";
			byte[] bytes = Encoding.UTF8.GetBytes(answer == null ? "{}" : answer.ToString(Newtonsoft.Json.Formatting.None));
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		static JObject Ok(JObject o = null)
		{
			o = o ?? new JObject();
			o["eof"] = true;
			return o;
		}

		static JObject Fail() { return new JObject { ["eof"] = false }; }

		static string Now() { return DateTime.Now.ToString(TimeFormat, CultureInfo.InvariantCulture); }

		static JObject UserDto(string id) { return new JObject { ["user"] = new JObject { ["generateId"] = id } }; }

		Dictionary<string, string> UserOf(string id)
		{
			if (string.IsNullOrEmpty(id)) return null;
			if (!users.TryGetValue(id, out var u)) users[id] = u = new Dictionary<string, string> { ["generate_id"] = id, ["login_count"] = "0", ["login_bonus_count"] = "0" };
			return u;
		}

		static void Count(Dictionary<string, string> record, string key)
		{
			record[key] = (int.Parse(record[key]) + 1).ToString(CultureInfo.InvariantCulture);
		}

		JObject Answer(string path, Dictionary<string, string> f)
		{
			f.TryGetValue("generate_id", out string id);
			Dictionary<string, string> user;
			switch (path)
			{
				case "User/Register":
					id = Guid.NewGuid().ToString("N");
					UserOf(id)["insert_datetime"] = Now();
					return Ok(UserDto(id));
				case "User/Login":
					if ((user = UserOf(id)) == null) return Fail();
					Count(user, "login_count");
					user["login_datetime"] = Now();
					return Ok(UserDto(id));

				case "UserData/Send":
				case "UserData/SendAddOutProgress":
				case "UserData/LoginGetSend":
				case "UserData/SendAddLogin":
					if ((user = UserOf(id)) == null) return Fail();
					foreach (var kv in f) user[kv.Key] = kv.Value;
					if (path == "UserData/SendAddLogin")
					{
						// the login bonus once a day: an empty generateId tells the game it was already given
						string today = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
						if (user.TryGetValue("login_bonus_date", out string last) && last == today) return Ok(UserDto(""));
						user["login_bonus_date"] = today;
						Count(user, "login_bonus_count");
					}
					return Ok(UserDto(id));

				case "General/GetGeneralList":
					return Ok(new JObject { ["generalList"] = generalList.DeepClone() });
				case "Incentive/GetDefaultIncentive":
					return Ok(new JObject { ["incentive"] = incentive.DeepClone() });

				case "Ranking/GetRankingList":
					return Ok(RankingList());
				case "Ranking/InsertRankingList":
					if (string.IsNullOrEmpty(id) || !f.TryGetValue("score", out string s) || !int.TryParse(s, out int score)) return Fail();
					if (!ranking.TryGetValue(id, out JObject row))
						ranking[id] = row = new JObject { ["id"] = ranking.Count + 1, ["generate_id"] = id, ["insert_date"] = Now().Substring(0, 10), ["insert_datetime"] = Now() };
					row["user_name"] = f.TryGetValue("user_name", out string name) ? name : "";
					row["score"] = score;
					row["update_date"] = Now().Substring(0, 10);
					row["update_datetime"] = Now();
					return Ok(RankingList());
				case "Ranking/UpDateRankingNameList":
					if (string.IsNullOrEmpty(id)) return Fail();
					if (ranking.TryGetValue(id, out row))
					{
						row["user_name"] = f.TryGetValue("userName", out name) ? name : "";
						row["update_date"] = Now().Substring(0, 10);
						row["update_datetime"] = Now();
					}
					return Ok(RankingList());

				case "Present/LoadPresentList":
					if (string.IsNullOrEmpty(id)) return Fail();
					return Ok(new JObject { ["presentList"] = new JArray(OpenPresents(id)) });
				case "Present/LoadPresentHistoryList":
					if (string.IsNullOrEmpty(id)) return Fail();
					return Ok(new JObject { ["presentList"] = new JArray(History(id).Select(p => p.DeepClone()).Reverse()) });
				case "Present/GetPresent":
					if (string.IsNullOrEmpty(id) || !f.TryGetValue("present_ids", out string ids)) return Fail();
					var open = OpenPresents(id);
					var taken = new List<JObject>();
					foreach (string p in ids.Split(',', StringSplitOptions.RemoveEmptyEntries))
					{
						JObject present = open.FirstOrDefault(o => (string)o["id"] == p.Trim());
						if (present == null) return Fail();
						taken.Add(present);
					}
					History(id).AddRange(taken);
					return Ok(new JObject { ["count"] = taken.Count });

				case "Takeover/CheckName":
					return Ok(new JObject { ["result"] = NameTaken(f) ? 1 : 0 });
				case "Takeover/CheckPassword":
					return Ok(new JObject { ["result"] = PasswordOk(f) ? 1 : 0 });
				case "Takeover/UpdateName":
					if (!f.TryGetValue("name", out name) || name == "" || NameTaken(f) || !PasswordOk(f) || !f.TryGetValue("data", out string data) || data == "") return Fail();
					if (!f.TryGetValue("uid", out string uid) || !takeovers.ContainsKey(uid)) uid = Guid.NewGuid().ToString("N");
					takeovers[uid] = new Dictionary<string, string> { ["uid"] = uid, ["name"] = name, ["password"] = f["password"], ["data"] = data, ["generate_id"] = id ?? "" };
					return Takeover(uid);
				case "Takeover/UpdateData":
					if (!f.TryGetValue("uid", out uid) || !takeovers.ContainsKey(uid) || !f.TryGetValue("data", out data) || data == "") return Fail();
					takeovers[uid]["data"] = data;
					return Takeover(uid);
				case "Takeover/LoadData":
					if (!f.TryGetValue("uid", out uid) || !takeovers.ContainsKey(uid)) return Fail();
					return Takeover(uid);

				case "Referrer/SendReferrerTypeUser":
				case "GameHistory/InsertGameNormal":
				case "GameHistory/InsertVideo":
				case "DiamondUseHistory/InsertDiamondUse":
				case "CycleHistory/InsertGameCycleAddDiamondPiace":
				case "FeedBack/Send":
					if (!kept.TryGetValue(path, out var list)) kept[path] = list = new List<Dictionary<string, string>>();
					f["insert_datetime"] = Now();
					list.Add(f);
					return Ok(new JObject { ["count"] = list.Count(r => r.TryGetValue("generate_id", out string g) && g == (id ?? "")) });
			}
			return null;
		}

		JObject RankingList()
		{
			var rows = ranking.Values.OrderByDescending(r => (int)r["score"]).ThenBy(r => (string)r["update_datetime"]).ThenBy(r => (int)r["id"]);
			return new JObject { ["rankingList"] = new JArray(rows.Select(r => r.DeepClone())) };
		}

		List<JObject> History(string id)
		{
			if (!presentHistory.TryGetValue(id, out var h)) presentHistory[id] = h = new List<JObject>();
			return h;
		}

		List<JObject> OpenPresents(string id)
		{
			string now = Now();
			var claimed = new HashSet<string>(History(id).Select(p => (string)p["id"]));
			return presents.Cast<JObject>().Where(p => string.CompareOrdinal((string)p["start"], now) <= 0 && !claimed.Contains((string)p["id"]))
				.Select(p => (JObject)p.DeepClone()).ToList();
		}

		bool NameTaken(Dictionary<string, string> f)
		{
			f.TryGetValue("name", out string name);
			f.TryGetValue("uid", out string uid);
			return takeovers.Values.Any(t => t["name"] == name && t["uid"] != uid);
		}

		static bool PasswordOk(Dictionary<string, string> f)
		{
			return f.TryGetValue("password", out string p) && p.Length >= 4 && p.Length <= 8;
		}

		JObject Takeover(string uid)
		{
			var t = takeovers[uid];
			return Ok(new JObject { ["takeover"] = new JObject { ["uid"] = uid, ["name"] = t["name"], ["data"] = t["data"] } });
		}
	}
}
