// The host side of the engine stand-in: what the Unity player itself does. The example and the tests register
// scenes and prefabs here, load scenes, step frames and set input; the game's scripts never call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
		static bool building;
		internal static string pendingLevel;
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static int wwwInFlight;
		static DateTime lastFrame = DateTime.UtcNow;

		public static string sceneName { get; private set; }
		public static int frameCount { get; private set; }
		/// <summary>Frames run since the scene was loaded.</summary>
		public static int sceneFrames { get; private set; }
		/// <summary>Every line that Debug, audio, animator and ads wrote, for the tests to read.</summary>
		public static readonly List<string> log = new List<string>();
		/// <summary>Errors and exceptions that the scripts raised (Unity logs them and goes on).</summary>
		public static readonly List<string> errors = new List<string>();
		public static bool quiet;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static bool HasScene(string name) { return scenes.ContainsKey(name); }

		public static void RegisterPrefab(string path, GameObject go) { MakePrefab(go); prefabs[path] = go; }
		/// <summary>Makes an object a template kept out of the scene: never updated, never found.</summary>
		public static void MakePrefab(GameObject go)
		{
			go.isPrefab = true;
			objects.Remove(go);
			foreach (Transform c in go.transform.children) MakePrefab(c.gameObject);
		}

		public static void SetScreen(int width, int height, float dpi) { Screen.width = width; Screen.height = height; Screen.dpi = dpi; }
		public static void SetMouse(Vector3 position) { Input.mousePosition = position; }
		public static void PressKey(KeyCode key) { keysDown.Add(key); }

		/// <summary>A new run of the player: no objects, time at zero, PlayerPrefs read again from their file.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear(); coroutines.Clear(); destroyQueue.Clear(); contacts.Clear(); keysDown.Clear();
			log.Clear(); errors.Clear();
			pendingLevel = null; sceneName = null; frameCount = 0;
			Time.time = 0; Time.realtimeSinceStartup = 0;
			Input.mousePosition = Vector3.zero;
			PlayerPrefs.Reload();
			UICamera.fallThrough = null;
			AdNetwork.showing.Clear();
		}

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(o => !o.destroyed).ToArray(); }

		/// <summary>Every component of that type on the scene's active objects.</summary>
		public static List<T> FindAll<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject go in SceneObjects())
				if (go.activeInHierarchy) list.AddRange(go.GetComponents<T>());
			return list;
		}

		internal static void Log(string line)
		{
			log.Add(line);
			if (!quiet) Console.WriteLine(line);
		}

		internal static void Error(string line) { errors.Add(line); Log("[error] " + line); }

		/// <summary>Loads a scene at once: every object not kept is destroyed, the builder runs, then Awake and OnEnable.</summary>
		public static void Load(string name)
		{
			pendingLevel = null;
			if (!scenes.ContainsKey(name)) { Error("Level '" + name + "' couldn't be loaded"); return; }
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.keep) DestroyNow(go);
			objects.RemoveAll(o => o.destroyed);
			coroutines.RemoveAll(c => c.owner.destroyed);
			building = true;
			try { scenes[name](); }
			finally { building = false; }
			sceneName = name;
			sceneFrames = 0;
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null) Refresh(go);
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			if (wwwInFlight > 0)
			{
				TimeSpan wait = TimeSpan.FromSeconds(1.0 / 60) - (DateTime.UtcNow - lastFrame);
				if (wait > TimeSpan.Zero) System.Threading.Thread.Sleep(wait);
			}
			lastFrame = DateTime.UtcNow;
			frameCount++;
			sceneFrames++;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += Time.deltaTime;

			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && mb.live && !mb.destroyed) live.Add(mb);
			foreach (MonoBehaviour mb in live)
				if (mb.live && !mb.destroyed && !mb.started) { mb.started = true; Call(mb, "Start", null); }
			foreach (MonoBehaviour mb in live)
				if (mb.live && !mb.destroyed) Call(mb, "Update", null);

			foreach (Coroutine co in coroutines.ToArray()) StepCoroutine(co);
			coroutines.RemoveAll(c => c.done);

			Physics.Contacts(ref contacts);

			foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
			destroyQueue.Clear();
			objects.RemoveAll(o => o.destroyed);
			keysDown.Clear();

			if (pendingLevel != null) Load(pendingLevel);
		}

		internal static void Refresh(GameObject go)
		{
			if (building || go.isPrefab || go.destroyed) return;
			bool act = go.activeInHierarchy;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				if (act && !mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
				bool shouldLive = go.activeInHierarchy && mb.isEnabled && !mb.destroyed;
				if (shouldLive && !mb.live) { mb.live = true; Call(mb, "OnEnable", null); }
				else if (!shouldLive && mb.live) { mb.live = false; Call(mb, "OnDisable", null); }
			}
			foreach (Transform t in go.transform.children.ToArray()) Refresh(t.gameObject);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
			methods[(type, name)] = found;
			return found;
		}

		/// <summary>Calls a method by name, as Unity's messages do; false when the component has none.</summary>
		internal static bool Call(Component c, string name, object arg)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				object v = arg;
				if (v is string s && ps[0].ParameterType != typeof(string) && ps[0].ParameterType != typeof(object))
					v = Convert.ChangeType(s, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
				args = new object[] { v };
			}
			try
			{
				object result = m.Invoke(c, args);
				if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e) { Exception(c, name, e.InnerException); }
			return true;
		}

		static void Exception(Component c, string where, Exception e)
		{
			Error(e.GetType().Name + ": " + e.Message + " (" + c.GetType().Name + "." + where + ")\n" + e.StackTrace);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void StepCoroutine(Coroutine co)
		{
			if (co.done) return;
			if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; return; }
			if (co.steppedFrame == frameCount) return;
			object w = co.waitFor;
			if (w is WaitForSeconds && Time.time < co.resumeAt) return;
			if (w is WWW www && !www.isDone) return;
			if (w is Coroutine inner && !inner.done) return;
			Advance(co);
		}

		static void Advance(Coroutine co)
		{
			co.steppedFrame = frameCount;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Exception(co.owner, "coroutine", e); more = false; }
			if (!more) { co.done = true; return; }
			co.waitFor = co.routine.Current;
			if (co.waitFor is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
		}

		internal static GameObject Find(string name)
		{
			if (name.StartsWith("/"))
			{
				string[] parts = name.Substring(1).Split(new[] { '/' }, 2);
				foreach (GameObject go in SceneObjects())
					if (go.transform.parent == null && go.name == parts[0] && go.activeInHierarchy)
						return parts.Length == 1 ? go : Active(go.transform.Find(parts[1]));
				return null;
			}
			if (name.Contains("/"))
			{
				string[] parts = name.Split(new[] { '/' }, 2);
				foreach (GameObject go in SceneObjects())
					if (go.name == parts[0] && go.activeInHierarchy)
					{
						GameObject found = Active(go.transform.Find(parts[1]));
						if (found != null) return found;
					}
				return null;
			}
			foreach (GameObject go in SceneObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		static GameObject Active(Transform t) { return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null; }

		internal static void Destroy(Object o)
		{
			if (o is GameObject || o is Component) destroyQueue.Add(o);
			else if (!ReferenceEquals(o, null)) o.destroyed = true;
		}

		static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (o is Transform t) o = t.gameObject;
			if (o is GameObject go)
			{
				foreach (Transform c in go.transform.children.ToArray()) DestroyNow(c.gameObject);
				foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				go.destroyed = true;
				go.transform.destroyed = true;
				if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
				return;
			}
			Component comp = (Component)o;
			// Only OnDisable runs here before the component is marked destroyed. This stub never
			// sends OnDestroy, whereas Unity calls OnDestroy on a destroyed MonoBehaviour whose
			// Awake has run.
			if (comp is MonoBehaviour mb && mb.live) { mb.live = false; Call(mb, "OnDisable", null); }
			comp.destroyed = true;
			comp.gameObject.components.Remove(comp);
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original is TextAsset ta) return new TextAsset(ta.text);
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(src, map);
			copy.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			Refresh(copy);
			return original is Component oc ? map[oc] : copy;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name) { tag = src.tag, active = src.active };
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = dst;
				if (n is Behaviour b) b.isEnabled = ((Behaviour)c).isEnabled;
				dst.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.parentTransform = dst.transform;
				dst.transform.children.Add(cc.transform);
			}
			return dst;
		}

		// Unity copies what it serializes: every field of its own (stand-in) components, the public fields of the game's.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			Assembly engine = typeof(Engine).Assembly;
			// A private field of a game script marked [SerializeField] keeps its default value in
			// the copy. Unity serializes such fields, so its Instantiate copies them as well.
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (t.Assembly == engine || f.IsPublic)
						f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
			if (v is Array a)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) copy.Add(Remap(e, map));
				return copy;
			}
			return v;
		}
	}
}
