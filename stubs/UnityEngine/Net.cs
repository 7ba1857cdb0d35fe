// Stand-in for UnityEngine.WWW, WWWForm, AndroidJavaClass and AndroidJavaObject (Unity engine): real HTTP through HttpClient;
// the setting WWW_SERVER (a base URL) replaces the scheme, host and port of every request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine {
	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW : CustomYieldInstruction {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task fetch;

		readonly string url;
		public string error { get; private set; }
		byte[] bytes = new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		// A coroutine waiting on the request goes on in the first frame after it: the frame waits for the answer,
		// so a run goes the same way however fast the network answers.
		public override bool keepWaiting => !fetch.Wait(TimeSpan.FromSeconds(35));

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form) {
			this.url = url;
			fetch = Task.Run(() => Fetch(form));
		}

		async Task Fetch(WWWForm form) {
			try {
				Uri uri = new Uri(url);
				string server = Environment.GetEnvironmentVariable("WWW_SERVER");
				if (!string.IsNullOrEmpty(server)) {
					Uri s = new Uri(server);
					uri = new UriBuilder(uri) { Scheme = s.Scheme, Host = s.Host, Port = s.Port }.Uri;
				}
				using HttpResponseMessage res = form == null ? await client.GetAsync(uri) : await client.PostAsync(uri, new FormUrlEncodedContent(form.fields));
				bytes = await res.Content.ReadAsByteArrayAsync();
				if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
			} catch (Exception e) {
				error = e.GetBaseException().Message;
			}
		}

		public Texture2D texture => Png(bytes);

		// A PNG gives a texture (pixels are not decoded); anything else gives null.
		internal static Texture2D Png(byte[] b) =>
			b.Length > 3 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G' ? new Texture2D(0, 0, TextureFormat.RGB24, false) : null;

		public static string EscapeURL(string s) => EscapeURL(s, Encoding.UTF8);
		public static string EscapeURL(string s, Encoding e) => HttpUtility.UrlEncode(s, e);
		public static string UnEscapeURL(string s, Encoding e) => HttpUtility.UrlDecode(s, e);
	}

	public class AndroidJavaObject {
		public AndroidJavaObject(string className, params object[] args) { }

		public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
		protected static T Answer<T>(string name, object[] args) {
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name);
			if (typeof(T) == typeof(string) && name == "getString" && Array.IndexOf(args, "android_id") >= 0) return (T)(object)DeviceId();
			return default;
		}

		// android_id is 16 hex digits; here they come from this machine's id, so they stay the same across runs.
		static string DeviceId() {
			string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(seed)), 0, 8).ToLowerInvariant();
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
		public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, new object[0]);
		public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
	}
}
