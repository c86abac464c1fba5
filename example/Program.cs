// The example: plays the Unity player's part. It registers every scene, loads Title (or --scene NAME), runs one frame,
// then reads commands, one a line, from standard input or from FILE.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Register may be reached from Main and from Start; this flag makes the scene registration run
	/// only once.
	/// </summary>
	static bool registered;

	public static int Main(string[] args)
	{
		// "--scene NAME" takes the next word as the scene and any other word becomes the file, a
		// later one replacing an earlier: "--scene game cmds.txt" loads game and reads cmds.txt; a
		// trailing "--scene" with no name becomes the file.
		string scene = "Title", file = null;
		for (int i = 0; i < args.Length; i++)
			if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
			else file = args[i];
		Register();
		// An unknown scene ends the run with exit code 1 before anything is loaded.
		if (!Engine.HasScene(scene)) { Console.WriteLine("no scene " + scene + " is registered"); return 1; }
		Start(scene);
		TextReader input = file == null ? Console.In : new StreamReader(file);
		string line;
		// Reading stops at the end of the input or when Run returns false after quit.
		while ((line = input.ReadLine()) != null)
			if (!Run(line)) break;
		return 0;
	}

	public static void Register()
	{
		if (registered) return;
		registered = true;
		// Every public static method named Register in the assembly is invoked, which is how each
		// scene class registers its scene; Program is skipped because its Register is this method.
		foreach (Type t in typeof(Program).Assembly.GetTypes())
		{
			MethodInfo m = t.GetMethod("Register", BindingFlags.Public | BindingFlags.Static);
			if (t != typeof(Program) && m != null) m.Invoke(null, null);
		}
	}

	/// <summary>Loads a scene and runs its first frame.</summary>
	public static void Start(string scene)
	{
		// Calling Register here lets Start be used without Main; the flag makes the repeat do
		// nothing.
		Register();
		Engine.Load(scene);
		Frame();
	}

	/// <summary>One frame; a scene loaded by it gets its first frame too, and the map's view calls Starter.starter.</summary>
	public static void Frame()
	{
		Engine.Step();
		// A sceneFrames of 0 after a step means the step left a scene that has had no frame yet,
		// so a second step gives it one.
		if (Engine.sceneFrames == 0) Engine.Step();
		// Only while the scene is Main and sceneFrames is 1 does the Starter object get the
		// starter message.
		if (Engine.sceneName == "Main" && Engine.sceneFrames == 1)
		{
			GameObject starter = GameObject.Find("Starter");
			if (starter != null) starter.SendMessage("starter");
		}
	}

	public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

	/// <summary>
	/// The invariant culture keeps "0.5" parsing as one half whatever the machine's locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Runs one command; false after quit.</summary>
	public static bool Run(string line)
	{
		// Everything from '#' on is dropped, so a blank or comment-only line does nothing and
		// keeps the loop going.
		int hash = line.IndexOf('#');
		if (hash >= 0) line = line.Substring(0, hash);
		string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		switch (w[0])
		{
			case "scene": Application.LoadLevel(w[1]); Frame(); break;
			case "frames": Frames(int.Parse(w[1])); break;
			// Seconds become frames at 60 per second, rounded: "wait 1.5" runs 90 frames, "wait
			// 0.01" runs 1.
			case "wait": Frames((int)Math.Round(F(w[1]) * 60)); break;
			case "send":
				GameObject target = GameObject.Find(w[1]);
				if (target == null) { Console.WriteLine("no object " + w[1]); break; }
				// With more than three words, words four onward are joined by single spaces and
				// sent as one string argument; split has already removed empty entries, so
				// repeated spaces collapse to one.
				if (w.Length > 3) target.SendMessage(w[2], string.Join(" ", w, 3, w.Length - 3));
				else target.SendMessage(w[2]);
				Frame();
				break;
			case "pos":
				GameObject moved = GameObject.Find(w[1]);
				if (moved == null) { Console.WriteLine("no object " + w[1]); break; }
				// pos moves only x and y in local space and keeps the object's z.
				moved.transform.localPosition = new Vector3(F(w[2]), F(w[3]), moved.transform.localPosition.z);
				Frame();
				break;
			case "touch": Touch(F(w[1]), F(w[2])); break;
			case "drag": Drag(F(w[1]), F(w[2])); break;
			case "release": Release(F(w[1]), F(w[2])); break;
			case "tap":
				GameObject tapped = GameObject.Find(w[1]);
				if (tapped == null || Camera.main == null) { Console.WriteLine("no object " + w[1]); break; }
				// tap projects the object's world position to screen coordinates through the main
				// camera, then touches and releases there, which runs two frames.
				Vector3 p = Camera.main.WorldToScreenPoint(tapped.transform.position);
				Touch(p.x, p.y);
				Release(p.x, p.y);
				break;
			case "slash": Slash(F(w[1]), F(w[2]), F(w[3]), F(w[4])); break;
			// The word must be a KeyCode member name such as Escape.
			case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Frame(); break;
			case "pause":
			case "resume":
				// The objects are copied into a list first, so objects that a handler creates or
				// destroys don't change the walk in progress.
				foreach (GameObject go in new List<GameObject>(AllObjects()))
					go.SendMessage("OnApplicationPause", w[0] == "pause", SendMessageOptions.DontRequireReceiver);
				Frame();
				break;
			// The dpi argument is optional; without it the current Screen.dpi is kept.
			case "screen": Engine.SetScreen(int.Parse(w[1]), int.Parse(w[2]), w.Length > 3 ? F(w[3]) : Screen.dpi); Frame(); break;
			case "show": foreach (string s in Show(w.Length > 1 ? w[1] : null)) Console.WriteLine(s); break;
			case "quit":
				// quit sends OnApplicationQuit to every object and runs no further frame;
				// returning false ends Main's read loop.
				foreach (GameObject go in new List<GameObject>(AllObjects()))
					go.SendMessage("OnApplicationQuit", null, SendMessageOptions.DontRequireReceiver);
				return false;
			default: Console.WriteLine("unknown command " + w[0]); break;
		}
		return true;
	}

	/// <summary>
	/// Touch, Drag and Release move the mouse first, then send the press or drag message to
	/// UICamera.fallThrough only when one is set, then run one frame.
	/// </summary>
	static void Touch(float x, float y)
	{
		Engine.SetMouse(new Vector3(x, y, 0));
		if (UICamera.fallThrough != null) UICamera.fallThrough.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		Frame();
	}

	static void Drag(float x, float y)
	{
		// The drag delta is taken from the mouse position before it is overwritten: from (100,
		// 100) to (120, 90) sends (20, -10).
		Vector3 last = Input.mousePosition;
		Engine.SetMouse(new Vector3(x, y, 0));
		if (UICamera.fallThrough != null) UICamera.fallThrough.SendMessage("OnDrag", new Vector2(x - last.x, y - last.y), SendMessageOptions.DontRequireReceiver);
		Frame();
	}

	static void Release(float x, float y)
	{
		Engine.SetMouse(new Vector3(x, y, 0));
		if (UICamera.fallThrough != null) UICamera.fallThrough.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		Frame();
	}

	public static void Slash(float x1, float y1, float x2, float y2)
	{
		Touch(x1, y1);
		float length = Vector2.Distance(new Vector2(x1, y1), new Vector2(x2, y2));
		// Drags are spaced at most 20 pixels apart: (0, 0) to (100, 0) has length 100, so 5 drags
		// land at x 20, 40, 60, 80, 100; a zero-length slash still makes one drag.
		int steps = Math.Max(1, (int)Math.Ceiling(length / 20f));
		for (int i = 1; i <= steps; i++)
			Drag(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
		Release(x2, y2);
	}

	static IEnumerable<GameObject> AllObjects()
	{
		// Every Transform that Engine.FindAll returns yields its object once.
		foreach (Transform t in Engine.FindAll<Transform>()) yield return t.gameObject;
	}

	/// <summary>
	/// The path joins parent names with '/', such as "UI Root/Panel/Money".
	/// </summary>
	static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

	/// <summary>What the player sees: one line for each active object under OBJECT (or the scene) that shows something.</summary>
	public static List<string> Show(string under)
	{
		List<string> lines = new List<string>();
		// Without an argument the whole scene is listed; a name that finds no object gives a
		// single "no object" line.
		GameObject root = under == null ? null : GameObject.Find(under);
		if (under != null && root == null) { lines.Add("no object " + under); return lines; }
		foreach (GameObject go in AllObjects())
		{
			if (root != null && !IsUnder(go.transform, root.transform)) continue;
			List<string> parts = new List<string>();
			UILabel label = go.GetComponent<UILabel>();
			if (label != null && label.enabled)
			{
				// Newlines are escaped so each object stays on one output line.
				parts.Add("label \"" + label.text.Replace("\n", "\\n") + "\"");
				Colour(parts, label.color);
			}
			UISprite sprite = go.GetComponent<UISprite>();
			if (sprite != null)
			{
				parts.Add("sprite " + sprite.spriteName);
				Colour(parts, sprite.color);
			}
			UIButton button = go.GetComponent<UIButton>();
			// A button is reported only when disabled.
			if (button != null && !button.enabled) parts.Add("disabled");
			UISlider slider = go.GetComponent<UISlider>();
			if (slider != null) parts.Add("slider " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
			Vector3 scale = go.transform.localScale;
			// Scale is reported only when it differs from one, and then only its x value.
			if (scale != Vector3.one) parts.Add("scale " + scale.x.ToString("0.00", CultureInfo.InvariantCulture));
			TextMesh mesh = go.GetComponent<TextMesh>();
			if (mesh != null) parts.Add("text \"" + mesh.text + "\"");
			Renderer r = go.GetComponent<Renderer>();
			// An enabled SpriteRenderer reports its colour, any other enabled renderer reports
			// "shown", and a disabled renderer reports nothing.
			if (r is SpriteRenderer sr && sr.enabled) parts.Add("colour " + sr.color);
			else if (r != null && r.enabled) parts.Add("shown");
			Animator anim = go.GetComponent<Animator>();
			if (anim != null) parts.Add("state " + anim.state);
			// Objects with nothing to report give no line.
			if (parts.Count > 0) lines.Add(Path(go.transform) + ": " + string.Join(", ", parts));
		}
		return lines;
	}

	static void Colour(List<string> parts, Color c)
	{
		// Colours are compared by their printed form, and one that prints like white is left out.
		if (c.ToString() != Color.white.ToString()) parts.Add("colour " + c);
	}

	static bool IsUnder(Transform t, Transform root)
	{
		// Walking up the parents counts the root itself as under the root.
		for (; t != null; t = t.parent) if (t == root) return true;
		return false;
	}
}

/// <summary>Small helpers that the scene builders share.</summary>
public static class Make
{
	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		// The parent is set before the position, so x, y and z are local to the parent when one is
		// given.
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static GameObject Hidden(GameObject go) { go.SetActive(false); return go; }

	public static UILabel Label(string name, GameObject parent, string text = "")
	{
		UILabel l = Obj(name, parent).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	public static UISprite Sprite(string name, GameObject parent, string spriteName = "")
	{
		UISprite s = Obj(name, parent).AddComponent<UISprite>();
		s.spriteName = spriteName;
		return s;
	}

	/// <summary>A button with its sprite, as the music and SE buttons are.</summary>
	public static GameObject Button(string name, GameObject parent)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<UISprite>();
		go.AddComponent<UIButton>();
		return go;
	}

	/// <summary>Every AudioClip field gets a blank clip named after it.</summary>
	public static void Clips(Component c)
	{
		// Only public fields whose type is exactly AudioClip are filled, each with a new clip
		// named after the field.
		foreach (FieldInfo f in c.GetType().GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(c, new AudioClip(f.Name));
	}

	public static MyMainSound Sound()
	{
		// The object is named MyMainSound; TitleScene finds it again by this name.
		MyMainSound s = Obj("MyMainSound").AddComponent<MyMainSound>();
		Clips(s);
		return s;
	}

	/// <summary>The UI root, scaled to the screen.</summary>
	public static GameObject UIRoot()
	{
		// UIRoot, UIRootScale and UICamera all sit on one object named "UI Root", which every
		// scene builder uses as its UI parent.
		GameObject root = Obj("UI Root");
		root.AddComponent<UIRoot>();
		root.AddComponent<UIRootScale>();
		root.AddComponent<UICamera>();
		return root;
	}
}
