// Stand-in for Unity's runtime services: Time, Screen, Input, Application, Debug, GUIUtility, PlayerPrefs, Resources,
// and the drawing, audio and animation components, which only keep their state (drawing is not rebuilt).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Fixed at one sixtieth of a second in this stub, unlike Unity, where it is the measured
		/// length of the last frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 60f; } }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
	}

	public static class Screen
	{
		public static int width = 1136;
		public static int height = 640;
		public static float dpi = 326f;
	}

	public enum KeyCode { None, Escape, Home }

	public static class Input
	{
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
	}

	public enum RuntimePlatform { Android }

	public static class Application
	{
		public static int targetFrameRate = -1;
		/// <summary>
		/// Always Android in this stub, unlike Unity, which reports the platform the player
		/// actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Engine.Log("[warning] " + message); }
		public static void LogError(object message) { Engine.Error(message == null ? "Null" : message.ToString()); }
	}

	public static class GUIUtility
	{
		static string copyBuffer = "";
		public static string systemCopyBuffer { get { return copyBuffer; } set { copyBuffer = value; Engine.Log("[clipboard] " + value); } }
	}

	/// <summary>Saved in a plain file (PLAYERPREFS, default PlayerPrefs.txt), one key=value a line.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt"; } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int i = line.IndexOf('=');
						if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
					}
				return values;
			}
		}

		internal static void Reload() { values = null; }

		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
		/// <summary>
		/// Newlines become spaces so each value stays on one key=value line of the file; Unity
		/// stores the string unchanged.
		/// </summary>
		public static void SetString(string key, string value) { Values[key] = (value ?? "").Replace("\n", " "); }
		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return Values.TryGetValue(key, out string s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue)
		{
			float v;
			return Values.TryGetValue(key, out string s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string s) ? s : defaultValue; }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values) lines.Add(kv.Key + "=" + kv.Value);
			File.WriteAllLines(FilePath, lines);
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	/// <summary>A prefab that the host registered, else the file Resources/PATH.txt beside the program.</summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			if (Engine.prefabs.TryGetValue(path, out GameObject go)) return go;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
		}
		public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}

	public class Shader : Object { public Shader(string name) { this.name = name; } }

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
	}

	public class SpriteRenderer : Renderer { public Color color = Color.white; }
	public class TrailRenderer : Renderer { public float time = 0.2f; }
	public class MeshRenderer : Renderer { }
	public class TextMesh : Component { public string text = ""; }
	public class GUIText : Behaviour { public string text = ""; }

	public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; Engine.Log("[audio] play " + (clip == null ? "none" : clip.name)); }
		public void Pause() { isPlaying = false; Engine.Log("[audio] pause " + (clip == null ? "none" : clip.name)); }
		public void Stop() { isPlaying = false; Engine.Log("[audio] stop " + (clip == null ? "none" : clip.name)); }
		public void PlayOneShot(AudioClip shot) { Engine.Log("[audio] play " + (shot == null ? "none" : shot.name)); }
	}

	public class Animator : Behaviour
	{
		public string state = "";
		public void Play(string stateName) { state = stateName; Engine.Log("[anim] " + stateName); }
	}

	/// <summary>Orthographic, looking along +z.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects())
					if (go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = orthographicSize / (Screen.height * 0.5f);
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width * 0.5f) * unit, c.y + (p.y - Screen.height * 0.5f) * unit, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			float unit = orthographicSize / (Screen.height * 0.5f);
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / unit + Screen.width * 0.5f, (w.y - c.y) / unit + Screen.height * 0.5f, w.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 o = ScreenToWorldPoint(new Vector3(p.x, p.y, 0f));
			return new Ray(o, new Vector3(0, 0, 1));
		}
	}
}
