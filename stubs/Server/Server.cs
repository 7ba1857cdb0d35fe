// Stand-in for the outside web services the game calls: the time service (timezonedb, Protocol.GetServerTime),
// the promotion server (PromotionProtocol: GameStart, GetList, RewardCheck, Click) and its icon host (/Icon/...).
// Listens on 127.0.0.1 only; port from the first argument (default 8090). State is kept in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

static class Server {
	class App {
		public string name, key, icon, desc, url;
		public int reward;
	}

	static readonly App[] apps = {
		new App { name = "Moon Miner", key = "moonminer01", icon = "moonminer.png", desc = "Dig for gems on the moon.", url = "http://apps.example.com/moonminer", reward = 150 },
		new App { name = "Pocket Chef", key = "pocketchef02", icon = "pocketchef.png", desc = "Cook fast, serve faster.", url = "http://apps.example.com/pocketchef", reward = 250 },
		new App { name = "Sky Hopper", key = "skyhopper03", icon = "skyhopper.png", desc = "Hop from cloud to cloud.", url = "http://apps.example.com/skyhopper", reward = 150 },
	};
	// Missing art: every icon the list names is this blank 1x1 PNG (as Resources/Graphic/title_icon.png is).
	static readonly byte[] blankIcon = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGNoUFAAAAHkAMHqWxkXAAAAAElFTkSuQmCC");
	static readonly Dictionary<string, List<App>> unrewarded = new Dictionary<string, List<App>>();

	static void Main(string[] args) {
		int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("Server stand-in listening on http://127.0.0.1:" + port + "/");
		while (true) {
			HttpListenerContext ctx = listener.GetContext();
			HttpListenerRequest req = ctx.Request;
			Console.WriteLine(req.HttpMethod + " " + req.RawUrl);
			int status = 200;
			string body;
			byte[] icon = null;
			string path = req.Url.AbsolutePath.ToLowerInvariant();
			if (req.QueryString["zone"] != null) {
				body = Time(req.QueryString["zone"]);
			} else if (path.StartsWith("/icon/")) {
				icon = apps.Any(a => path == "/icon/" + a.icon) ? blankIcon : null;
				status = icon == null ? 404 : 200;
				body = "not found";
			} else {
				NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd());
				body = Promotion(path, form);
				if (body == null) {
					status = 404;
					body = "not found";
				}
			}
			byte[] bytes = icon ?? Encoding.UTF8.GetBytes(body);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = icon != null ? "image/png" : body.StartsWith("{") ? "application/json" : "text/plain";
			try {
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			} catch (HttpListenerException) {
				// the game went away before the reply
			}
		}
	}

	/// <summary>
	/// Only status, message, zoneName, gmtOffset and timestamp are sent, and no API key is checked;
	/// the public timezonedb reply has more fields, such as dst and formatted. Zone names are
	/// looked up among the host's own system time zones, so which names resolve depends on the
	/// machine.
	/// </summary>
	static string Time(string zone) {
		TimeZoneInfo tz;
		try {
			tz = TimeZoneInfo.FindSystemTimeZoneById(zone);
		} catch (Exception) {
			return JsonSerializer.Serialize(new Dictionary<string, object> { { "status", "FAILED" }, { "message", "Record not found." } });
		}
		DateTimeOffset now = DateTimeOffset.UtcNow;
		int offset = (int)tz.GetUtcOffset(now).TotalSeconds;
		return JsonSerializer.Serialize(new Dictionary<string, object> {
			{ "status", "OK" }, { "message", "" }, { "zoneName", zone }, { "gmtOffset", offset }, { "timestamp", now.ToUnixTimeSeconds() + offset }
		});
	}

	static string Promotion(string path, NameValueCollection form) {
		string user = form["UserKey"] ?? "";
		if (!unrewarded.ContainsKey(user))
			unrewarded[user] = new List<App>();
		List<App> pending = unrewarded[user];
		if (path.EndsWith("/gamestart.aspx"))
			return "1";
		if (path.EndsWith("/getlist.aspx"))
			return "1|" + string.Join("|", apps.Select(a => a.name + "&" + a.key + "&" + a.icon + "&" + a.desc));
		if (path.EndsWith("/click.aspx")) {
			App app = apps.FirstOrDefault(a => a.key == form["DestAppKey"]);
			if (app == null)
				return "0";
			pending.Add(app);
			return "1|" + app.url;
		}
		if (path.EndsWith("/rewardcheck.aspx")) {
			int reward = pending.Sum(a => a.reward);
			if (form["RewardClear"] == "1")
				pending.Clear();
			return "1|" + reward;
		}
		return null;
	}
}
