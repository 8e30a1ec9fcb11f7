// Stand-in for the FOG web API (a game's server, not rebuilt): it answers the calls FOG.cs makes, in the shapes
// FOG.cs parses, and keeps what is saved in memory. Start: FogServer.exe PORT USERS_FILE (listens on 127.0.0.1).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class FogServer
{
	readonly HttpListener listener = new HttpListener();
	readonly JArray users;
	readonly Dictionary<string, string> keys = new Dictionary<string, string>();
	readonly Dictionary<string, JObject> scores = new Dictionary<string, JObject>();
	readonly Dictionary<string, string> storage = new Dictionary<string, string>();
	readonly List<JToken> events = new List<JToken>();
	readonly Random random = new Random();

	public static void Main(string[] args)
	{
		new FogServer(int.Parse(args[0]), args[1]);
		Console.WriteLine("FOG stand-in listening on 127.0.0.1:" + args[0]);
		Thread.Sleep(Timeout.Infinite);
	}

	public FogServer(int port, string usersFile)
	{
		users = JArray.Parse(File.ReadAllText(usersFile));
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop() { listener.Close(); }

	void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			byte[] body;
			lock (this)
				body = Answer(context.Request);
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	byte[] Answer(HttpListenerRequest request)
	{
		string path = request.Url.AbsolutePath;
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in new StreamReader(request.InputStream).ReadToEnd().Split('&').Where(p => p.Contains("=")))
			form[pair.Substring(0, pair.IndexOf('='))] = Uri.UnescapeDataString(pair.Substring(pair.IndexOf('=') + 1).Replace('+', ' '));
		if (path.StartsWith("/images/"))
		{
			string id = (keys.Count + 1).ToString();
			keys[id] = new string(Enumerable.Range(0, 32).Select(i => "abcdefghijklmnopqrstuvwxyz0123456789"[random.Next(36)]).ToArray());
			return Encoding.UTF8.GetBytes(Convert.ToBase64String(Encoding.UTF8.GetBytes(new JObject { { "id", int.Parse(id) }, { "key", keys[id] } }.ToString(Formatting.None))));
		}
		if (path == "/api/3/user/avatar/")
			return File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "avatar.png"));
		JObject answer;
		try
		{
			answer = Answer(path, form, request.QueryString["id"]);
		}
		catch (Exception e)
		{
			answer = Refuse(path, e.Message);
		}
		return Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
	}

	JObject Answer(string path, Dictionary<string, string> form, string id)
	{
		JObject user = User("uid", id);
		if (path == "/api/3/user/view")
			return user == null ? Refuse(path, "no such user") : Message(new JObject {
				{ "uid", (string)user["uid"] }, { "username", user["username"] }, { "xp", (string)user["xp"] },
				{ "country", user["country"] }, { "coins", (string)user["coins"] } });
		if (path == "/api/3/user/following")
			return user == null ? Refuse(path, "no such user") : Message(new JObject { { "following", user["following"] } });
		if (path == "/api/3/user/followers")
			return Message(new JObject { { "followers", new JArray(users.Where(u => u["following"].Any(f => (string)f == id)).Select(u => u["uid"])) } });

		// The rest carry data: encrypted with the issued key, or only base64 where FOG.cs sends it plain.
		string key;
		if (!form.ContainsKey("key") || !keys.TryGetValue(form["key"], out key))
			return Refuse(path, "unknown key");
		bool plain = path == "/api/3/scores/get_by_game" || path == "/api/3/scores/user_score" || path == "/api/3/storage/load";
		string text = plain ? Encoding.UTF8.GetString(Convert.FromBase64String(form["data"])) : Decrypt(form["data"], key);
		JObject data = JObject.Parse(text);
		string game = (string)data["game_uq"];
		if (Md5(text + game) != form["checksum"])
			return Refuse(path, "wrong checksum");
		if (path == "/api/3/auth/login")
		{
			user = User("username", (string)data["username"]);
			if (user == null || (string)user["password"] != (string)data["password"])
				return Refuse(path, "wrong username or password");
			return Message(new JObject { { "u_uid", (string)user["uid"] }, { "u_admin", 0 } });
		}
		if (path == "/api/3/scores/get_by_game")
			return Message(new JArray(scores.Where(s => s.Key.StartsWith(game + "/")).Select(s => s.Value)
				.OrderByDescending(s => double.Parse((string)s["score"])).Select((s, i) => new JObject(new JProperty("rank", i + 1), s.Properties()))));

		// The token names the user: base64 of {"u_uid":"N","time":"T"} encrypted with the issued key.
		string token;
		if (!form.TryGetValue("token", out token) || token == "")
			return Refuse(path, "not logged in");
		string uid = (string)JObject.Parse(Decrypt(token, key))["u_uid"];
		user = User("uid", uid);
		if (user == null)
			return Refuse(path, "not logged in");
		string slot = game + "/" + uid;
		switch (path)
		{
			case "/api/3/scores/save":
				scores[slot] = new JObject { { "score", (string)data["score"] }, { "u_username", user["username"] },
					{ "timestamp", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString() }, { "u_uid", uid } };
				return Message("saved");
			case "/api/3/scores/user_score":
				return Message(scores.ContainsKey(slot) ? (string)scores[slot]["score"] : "0");
			case "/api/3/xp/save":
				user["xp"] = (int)user["xp"] + (int)data["xp"];
				return Message(new JObject { { "xp", user["xp"] } });
			case "/api/3/events/save":
				events.Add(data["event"]);
				return Message(new JObject { { "event", data["event"] } });
			case "/api/3/storage/save":
				storage[slot] = (string)data["storage"];
				return Message("saved");
			case "/api/3/storage/load":
				return storage.ContainsKey(slot) ? Message(new JObject { { "message", storage[slot] } }) : Refuse(path, "no storage");
			case "/api/3/coins/give":
				user["coins"] = (int)user["coins"] + (int)data["amount"];
				return Message(new JObject { { "coins", user["coins"] } });
			case "/api/3/coins/spend":
				if ((int)data["amount"] > (int)user["coins"])
					return Refuse(path, "not enough coins");
				user["coins"] = (int)user["coins"] - (int)data["amount"];
				return Message(new JObject { { "coins", user["coins"] } });
		}
		return Refuse(path, "unknown call");
	}

	JObject User(string field, string value) { return users.Children<JObject>().FirstOrDefault(u => (string)u[field] == value); }

	static JObject Message(JToken message) { return new JObject { { "message", message } }; }

	// events/save tells its errors inside the message.
	static JObject Refuse(string path, string why)
	{
		JObject error = new JObject { { "error", why } };
		return path == "/api/3/events/save" ? Message(error) : error;
	}

	static string Md5(string text)
	{
		using (MD5 md5 = MD5.Create())
			return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
	}

	// Rijndael with a 256-bit block, CBC and PKCS7; the key is the issued key's UTF-8, the IV 32 zeros' UTF-8.
	static string Decrypt(string base64, string key)
	{
		using (RijndaelManaged rijndael = new RijndaelManaged { Padding = PaddingMode.PKCS7, Mode = CipherMode.CBC, BlockSize = 256 })
		using (ICryptoTransform decryptor = rijndael.CreateDecryptor(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(new string('0', 32))))
		using (StreamReader reader = new StreamReader(new CryptoStream(new MemoryStream(Convert.FromBase64String(base64)), decryptor, CryptoStreamMode.Read)))
			return reader.ReadToEnd();
	}
}
