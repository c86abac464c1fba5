// Stand-in for the game's web server, plain and in memory, on http://127.0.0.1:PORT/: region bundles, the ranking
// and the serial codes, answered from what it was sent. Campaign codes come from campaigns.txt (CODE:ITEM lines).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

public class GameServer
{
	readonly HttpListener listener = new HttpListener();
	readonly object gate = new object();
	// (pref, difficulty) -> user -> best entry
	readonly Dictionary<(string, string), Dictionary<string, (string nick, long score)>> ranking = new Dictionary<(string, string), Dictionary<string, (string, long)>>();
	// serial -> its player
	readonly Dictionary<string, string> serialOwners = new Dictionary<string, string>();
	// player -> players who entered the serial since that player's last check
	readonly Dictionary<string, int> newIntroductions = new Dictionary<string, int>();
	readonly HashSet<string> introduced = new HashSet<string>();
	readonly Dictionary<string, string> campaigns = new Dictionary<string, string>();

	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
		GameServer server = new GameServer(port);
		Console.WriteLine("game server stand-in on http://127.0.0.1:" + port + "/");
		server.Run().Wait();
	}

	public GameServer(int port)
	{
		string file = Path.Combine(AppContext.BaseDirectory, "campaigns.txt");
		if (File.Exists(file))
			foreach (string line in File.ReadAllLines(file))
			{
				string[] parts = line.Trim().Split(':');
				if (parts.Length == 2) campaigns[parts[0]] = parts[1];
			}
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
	}

	public async Task Run()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = await listener.GetContextAsync(); }
			catch (Exception) { return; }
			_ = Task.Run(() => Answer(context));
		}
	}

	void Answer(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		var form = request.HttpMethod == "POST"
			? HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd())
			: HttpUtility.ParseQueryString(request.Url.Query);
		string path = request.Url.AbsolutePath;
		int status = 200;
		string body;
		lock (gate)
		{
			if (path.StartsWith("/meisanFigure/pref") && path.EndsWith(".Android.unity3d"))
			{
				string no = path.Substring("/meisanFigure/pref".Length, 2);
				int n;
				if (int.TryParse(no, out n) && n >= 1 && n <= 47 && path.Length == "/meisanFigure/prefNN.Android.unity3d".Length)
					body = string.Join("\n", Enumerable.Range(1, 4).Select(i => "obj" + no + "_" + i.ToString("00"))) + "\n";
				else { status = 404; body = "not found"; }
			}
			else if (path == "/ranking/post.php") body = PostScore(form["pref_id"], form["pref_difficulty"], form["user_id"], form["nick_name"], form["score"]);
			else if (path == "/ranking/get.php") body = GetRanking(form["pref_id"], form["pref_difficulty"]);
			else if (path == "/serialcode/checkMySerial.php") body = CheckMySerial(form["user_id"], form["serial_code"]);
			else if (path == "/serialcode/checkOtherSerial.php") body = CheckOtherSerial(form["my_user_id"], form["serial_code"]);
			else { status = 404; body = "not found"; }
		}
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		context.Response.StatusCode = status;
		context.Response.ContentType = "text/plain; charset=utf-8";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	string PostScore(string pref, string difficulty, string user, string nick, string score)
	{
		long value;
		if (pref == null || difficulty == null || string.IsNullOrEmpty(user) || !long.TryParse(score, out value)) return "NG";
		if (!ranking.TryGetValue((pref, difficulty), out var board)) ranking[(pref, difficulty)] = board = new Dictionary<string, (string, long)>();
		if (!board.TryGetValue(user, out var best) || best.score < value) board[user] = (nick ?? "", value);
		return "OK";
	}

	string GetRanking(string pref, string difficulty)
	{
		var rows = new List<Dictionary<string, object>>();
		if (pref != null && difficulty != null && ranking.TryGetValue((pref, difficulty), out var board))
			foreach (var entry in board.Values.OrderByDescending(e => e.score).Take(100))
				rows.Add(new Dictionary<string, object> { { "nick_name", entry.nick }, { "score", entry.score } });
		return JsonSerializer.Serialize(rows);
	}

	string CheckMySerial(string user, string serial)
	{
		if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(serial)) return "0";
		serialOwners[serial] = user;
		int count;
		newIntroductions.TryGetValue(user, out count);
		newIntroductions[user] = 0;
		return count.ToString();
	}

	string CheckOtherSerial(string me, string serial)
	{
		if (string.IsNullOrEmpty(me) || string.IsNullOrEmpty(serial)) return "-1::";
		string owner;
		if (serialOwners.TryGetValue(serial, out owner) && owner != me && !introduced.Contains(me))
		{
			introduced.Add(me);
			int count;
			newIntroductions.TryGetValue(owner, out count);
			newIntroductions[owner] = count + 1;
			return "0:" + serial + ":type1";
		}
		string item;
		if (campaigns.TryGetValue(serial, out item)) return item + ":" + serial + ":type2";
		return "-1::";
	}
}
