// Stand-in for Unity's WWW, WWWForm and AssetBundle: real HTTP with HttpClient. The GAME_SERVER setting replaces the
// scheme and host of every URL. An asset bundle's body lists asset names, one a line; loading a listed name gives a
// blank placeholder model with four box pieces obj1..obj4.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		string body;
		string failure;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			string target = Rewrite(url);
			System.Threading.Interlocked.Increment(ref Engine.wwwInFlight);
			task = Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage r = form == null ? await client.GetAsync(target)
						: await client.PostAsync(target, new FormUrlEncodedContent(form.fields));
					string text = await r.Content.ReadAsStringAsync();
					if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
					body = text;
				}
				catch (Exception e) { failure = e.Message; }
				finally { System.Threading.Interlocked.Decrement(ref Engine.wwwInFlight); }
			});
		}

		/// <summary>
		/// The version is ignored and nothing is cached in this stub, unlike Unity, which keeps
		/// downloads in a versioned cache.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		static string Rewrite(string url)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (string.IsNullOrEmpty(server)) return url;
			Uri u = new Uri(url);
			return server.TrimEnd('/') + u.PathAndQuery;
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? failure : null; } }
		public string text { get { return isDone ? body ?? "" : ""; } }
		public AssetBundle assetBundle { get { return isDone && failure == null ? new AssetBundle(text) : null; } }
		public void Dispose() { }
	}

	public class AssetBundle : Object
	{
		readonly HashSet<string> names = new HashSet<string>();
		internal AssetBundle(string listing)
		{
			foreach (string line in listing.Split('\n'))
				if (line.Trim().Length > 0) names.Add(line.Trim());
		}

		public Object Load(string name, Type type)
		{
			if (destroyed || !names.Contains(name)) return null;
			GameObject model = new GameObject(name);
			for (int i = 0; i < 4; i++)
			{
				GameObject piece = new GameObject("obj" + (i + 1));
				piece.AddComponent<MeshRenderer>();
				piece.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 1f);
				piece.transform.parent = model.transform;
				piece.transform.localPosition = new Vector3(i % 2 == 0 ? -0.5f : 0.5f, i < 2 ? 0.5f : -0.5f, 0f);
			}
			Engine.MakePrefab(model);
			return model;
		}

		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}
}
