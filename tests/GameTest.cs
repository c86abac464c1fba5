using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test is a fresh run of the player with its own PlayerPrefs file, driven by the example's commands.</summary>
public abstract class GameTest : IDisposable
{
	static string server;
	readonly string prefsFile = Path.GetTempFileName();
	readonly CultureInfo culture = CultureInfo.CurrentCulture;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS", prefsFile);
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + FreePort());
		Engine.quiet = true;
		Engine.Reset();
		MyPrefs.data.Load();
	}

	public void Dispose()
	{
		Engine.Reset();
		File.Delete(prefsFile);
		CultureInfo.CurrentCulture = culture;
	}

	static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>The server stand-in, started once in this process.</summary>
	protected static string WithServer()
	{
		if (server == null)
		{
			int port = FreePort();
			_ = new GameServer(port).Run();
			server = "http://127.0.0.1:" + port;
		}
		Environment.SetEnvironmentVariable("GAME_SERVER", server);
		return server;
	}

	protected static string Post(string path, params string[] fields)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		for (int i = 0; i + 1 < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
		using (HttpClient client = new HttpClient())
			return client.PostAsync(server + path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
	}

	/// <summary>Saves the data and starts a new run of the player in that scene.</summary>
	protected static void Start(string scene)
	{
		MyPrefs.data.Save();
		Engine.Reset();
		Engine.quiet = true;
		Program.Start(scene);
	}

	/// <summary>A player who has finished setup with Tokyo (13) as home, as TitleController.setName leaves it.</summary>
	protected static void Player(int money = 0)
	{
		MyPrefs p = MyPrefs.data;
		p.isLoaded = p.isReady = true;
		p.userID = Guid.NewGuid().ToString();
		p.nickName = "東京太郎";
		p.ownPref = p.lastClearPref = 13;
		p.money = money;
		p.lastLoginDateTimeStr = DateTime.Today.ToString();
		p.showHelpFirst = false;
		for (int j = 0; j < 3; j++) p.prefsInfo[13, j].isGetStar1 = p.prefsInfo[13, j].isGetStar2 = p.prefsInfo[13, j].isGetStar3 = true;
		p.prefsInfo[13, 0].isClear = true;
		foreach (int n in new[] { 11, 12, 14, 19 }) p.prefsInfo[n, 0].isEnableQuest = true;
	}

	protected static void Run(params string[] commands) { foreach (string c in commands) Program.Run(c); }

	/// <summary>Runs frames until the condition holds, at most a number of seconds of game time.</summary>
	protected static void Until(Func<bool> condition, float seconds = 20f)
	{
		for (int i = 0; i < seconds * 60 && !condition(); i++) Program.Frame();
		Assert.True(condition(), "condition not met in time; the log ends:\n" + string.Join("\n", Engine.log.GetRange(Math.Max(0, Engine.log.Count - 20), Math.Min(20, Engine.log.Count))));
	}

	protected static string Label(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }
	protected static string Sprite(string name) { return GameObject.Find(name).GetComponent<UISprite>().spriteName; }
	protected static bool Shown(string name) { return GameObject.Find(name) != null; }
	protected static bool Played(string sound) { return Engine.log.Contains("[audio] play " + sound); }

	/// <summary>What the PlayerPrefs file holds after the run.</summary>
	protected static MyPrefs Saved()
	{
		Engine.Reset();
		MyPrefs.data.Load();
		return MyPrefs.data;
	}
}
