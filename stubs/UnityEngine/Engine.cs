// Stand-in for Unity's player loop: scenes and prefabs that the host registers, frames of 1/60 s,
// messages, Invoke and coroutines; and Application, Screen, Input, Time, Debug, PlayerPrefs and
// Resources. Engine's public members are the few calls that the host needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		public static List<GameObject> objects = new List<GameObject>();
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static bool quit;
		internal static Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();
		internal static List<Object> destroys = new List<Object>();
		internal static List<Job> jobs = new List<Job>();
		internal static string levelToLoad;
		static List<GameObject> pending = new List<GameObject>();
		static int asleep;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Starts from nothing: no objects, no saved settings unless kept, a seeded Random.</summary>
		public static void Reset(int seed, bool keepPrefs)
		{
			foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
			scenes.Clear(); prefabs.Clear(); loaded.Clear(); destroys.Clear(); jobs.Clear(); keys.Clear();
			levelToLoad = null;
			quit = false;
			Time.time = 0;
			Physics.touching.Clear();
			Random.rng = new System.Random(seed);
			PlayerPrefs.Reset(keepPrefs);
		}

		/// <summary>Destroys every object that DontDestroyOnLoad doesn't keep and builds the scene.</summary>
		public static void Load(string scene)
		{
			foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
			if (!scenes.ContainsKey(scene)) { Debug.LogError("no scene " + scene); return; }
			Debug.Log("scene " + scene);
			List<GameObject> built = Build(scenes[scene]);
			foreach (GameObject g in built) Add(g);
			foreach (GameObject g in built) Wake(g, false);
		}

		/// <summary>One frame: Start, Update, the Invokes and coroutines due, physics, LateUpdate, destroys; then the next frame's time.</summary>
		public static void Frame()
		{
			List<MonoBehaviour> live = Starts();
			foreach (MonoBehaviour b in live) if (b.started && Alive(b)) Call(b, "Update", null);
			foreach (Job job in jobs.ToList()) if (job.at <= Time.time + 1e-4f && !job.Run()) jobs.Remove(job);
			// Physics runs here once a frame, after Update and the due Invokes and coroutines,
			// unlike Unity, which steps physics on its own fixed timestep before Update.
			Physics.Step();
			foreach (MonoBehaviour b in live) if (Alive(b)) Call(b, "LateUpdate", null);
			while (destroys.Count > 0) {
				List<Object> list = destroys.ToList();
				destroys.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			if (levelToLoad != null) {
				string scene = levelToLoad;
				levelToLoad = null;
				Load(scene);
			}
			Time.time += Time.deltaTime;
		}

		/// <summary>Start of the behaviours that haven't had it, as at a frame's beginning, before any input; the live ones.</summary>
		public static List<MonoBehaviour> Starts()
		{
			List<MonoBehaviour> live = objects.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(Alive).ToList();
			foreach (MonoBehaviour b in live) if (!b.started && Alive(b)) { b.started = true; Call(b, "Start", null); }
			return live;
		}

		static bool Alive(MonoBehaviour b) { return !b.destroyed && b.enabled && b.awoken && b.gameObject.inScene && b.gameObject.activeInHierarchy; }

		internal static void Created(GameObject g)
		{
			if (asleep > 0) pending.Add(g);
			else Add(g);
		}

		static void Add(GameObject g)
		{
			g.inScene = true;
			objects.Add(g);
		}

		/// <summary>Builds objects outside the scene: a scene before it loads, a prefab, a copy.</summary>
		static List<GameObject> Build(Action build)
		{
			List<GameObject> saved = pending;
			pending = new List<GameObject>();
			asleep++;
			try { build(); } finally { asleep--; }
			List<GameObject> built = pending;
			pending = saved;
			return built;
		}

		internal static GameObject Prefab(string path)
		{
			GameObject prefab;
			if (!loaded.TryGetValue(path, out prefab) && prefabs.ContainsKey(path)) {
				Build(() => prefab = prefabs[path]());
				loaded[path] = prefab;
			}
			return prefab;
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			GameObject copy = null;
			List<GameObject> built = Build(() => copy = Copy((GameObject)original, null));
			copy.name = original.name + "(Clone)";
			if (position != null) {
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation;
			}
			foreach (GameObject g in built) Add(g);
			foreach (GameObject g in built) Wake(g, false);
			return copy;
		}

		static GameObject Copy(GameObject source, Transform parent)
		{
			GameObject g = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
			g.transform.SetParent(parent);
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				Component k = c.Copy();
				if (k is MonoBehaviour b) b.awoken = b.started = false;
				g.Attach(k);
			}
			foreach (Transform child in source.transform.children) Copy(child.gameObject, g.transform);
			return g;
		}

		/// <summary>Awake and OnEnable of an object that has become active; with children, down the tree.</summary>
		internal static void Wake(GameObject g, bool children)
		{
			if (!g.activeInHierarchy) return;
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) Wake(b);
			if (children) foreach (Transform t in g.transform.children.ToList()) Wake(t.gameObject, true);
		}

		internal static void Wake(MonoBehaviour b)
		{
			if (!b.awoken) { b.awoken = true; Call(b, "Awake", null); }
			if (b.enabled && !b.destroyed) Call(b, "OnEnable", null);
		}

		/// <summary>OnDisable down the tree of an object that is deactivated or destroyed.</summary>
		internal static void Disable(GameObject g)
		{
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
				if (b.awoken && b.enabled && !b.destroyed) Call(b, "OnDisable", null);
			foreach (Transform t in g.transform.children.ToList()) if (t.gameObject.active) Disable(t.gameObject);
		}

		static void DestroyNow(Object o)
		{
			if (o is Component c) {
				if (c.destroyed) return;
				if (c is MonoBehaviour b && b.awoken && b.enabled && c.gameObject.inScene && c.gameObject.activeInHierarchy) Call(b, "OnDisable", null);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			GameObject g = (GameObject)o;
			if (g.destroyed) return;
			if (g.inScene && g.activeInHierarchy) Disable(g);
			g.transform.SetParent(null);
			Remove(g);
		}

		static void Remove(GameObject g)
		{
			g.destroyed = true;
			g.inScene = false;
			objects.Remove(g);
			foreach (Component c in g.components) c.destroyed = true;
			foreach (Transform t in g.transform.children.ToList()) Remove(t.gameObject);
		}

		/// <summary>Calls a method on each behaviour of the object; false when none has it.</summary>
		internal static bool Send(GameObject g, string method, object value)
		{
			bool found = false;
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) found |= !b.destroyed && Call(b, method, value);
			return found;
		}

		static bool Call(MonoBehaviour b, string name, object value)
		{
			MethodInfo m = Method(b.GetType(), name);
			if (m == null) return false;
			try {
				m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		static MethodInfo Method(Type type, string name)
		{
			MethodInfo m;
			if (methods.TryGetValue((type, name), out m)) return m;
			for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
			return methods[(type, name)] = m;
		}

		/// <summary>An Invoke, or a coroutine waiting for its time.</summary>
		internal class Job
		{
			public MonoBehaviour owner;
			public string method;
			public IEnumerator routine;
			public float at;

			/// <summary>Runs what is due; false when the job is over.</summary>
			public bool Run()
			{
				if (owner.destroyed) return false;
				if (routine == null) { Call(owner, method, null); return false; }
				return owner.gameObject.activeInHierarchy && Step();
			}

			public bool Step()
			{
				if (!routine.MoveNext()) return false;
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				at = Time.time + (wait != null ? wait.seconds : 0);
				return true;
			}
		}
	}

	public static class Application
	{
		public static int targetFrameRate;
		/// <summary>
		/// Both values are fixed in this stub, unlike Unity, which reports the device's platform
		/// and language.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		/// <summary>At the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.levelToLoad = name; }
		/// <summary>
		/// Only logs the address here, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("open " + url); }
		public static void Quit() { Debug.Log("quit"); Engine.quit = true; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed sizes in this stub, unlike Unity, which reports the device's screen.
		/// </summary>
		public static int width = 720, height = 1280;
		public static float dpi = 320;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		/// <summary>
		/// True for as long as the host keeps the key in Engine.keys, unlike Unity, where
		/// GetKeyDown is true only in the frame the key goes down.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
	}

	public static class Time
	{
		/// <summary>
		/// Always 1/60 s here, unlike Unity, where deltaTime is the measured length of the last
		/// frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 60; } }
		public static float time { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("error: " + message); }
	}

	/// <summary>Kept in memory; Save writes them all to PlayerPrefs.txt in the working folder, read back at the first access.</summary>
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, string> data;

		static Dictionary<string, string> Data
		{
			get {
				if (data == null) {
					data = new Dictionary<string, string>();
					if (File.Exists(file)) foreach (string line in File.ReadAllLines(file)) data[line.Split('\t')[0]] = line.Substring(line.IndexOf('\t') + 1);
				}
				return data;
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			string v;
			return Data.TryGetValue(key, out v) && v.StartsWith("i") ? int.Parse(v.Substring(1)) : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Data.TryGetValue(key, out v) && v.StartsWith("s") ? v.Substring(1) : defaultValue;
		}

		public static void SetInt(string key, int value) { Data[key] = "i" + value; }
		public static void SetString(string key, string value) { Data[key] = "s" + value; }
		/// <summary>
		/// Only this call writes the file, unlike Unity, which also saves the settings when the
		/// application quits.
		/// </summary>
		public static void Save() { File.WriteAllLines(file, Data.Select(p => p.Key + "\t" + p.Value)); }

		internal static void Reset(bool keep)
		{
			data = null;
			if (!keep) File.Delete(file);
		}
	}

	public static class Resources
	{
		/// <summary>The prefab that the host registered under the path, not in the scene.</summary>
		public static Object Load(string path)
		{
			GameObject prefab = Engine.Prefab(path);
			if (prefab == null) Debug.LogWarning("no resource " + path);
			return prefab;
		}
	}
}
