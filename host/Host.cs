// The start: does Unity's part for the game. It builds the scenes and prefabs (Scenes.cs), loads
// "Loading", then reads one command a line, runs it and at least one frame of 1/60 s, and prints
// what the game logs.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// Each line runs at least one frame; the loop stops at end of input, at "quit", or once the
	/// game sets Engine.quit, which is checked before the next line is read.
	/// </summary>
	public static void Main(string[] args)
	{
		Start(args);
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null && Run(line)) { }
	}

	/// <summary>Options: --platform Android|IPhonePlayer, --screen WxH, --dpi N; the language from LANG.</summary>
	public static void Start(params string[] args)
	{
		// Defaults come first so that the options below override them: 720x1280 at 320 dpi gives
		// MyUtility.ScreenScale 2 and a short side of 360 points, so IsTablet is false.
		Application.platform = RuntimePlatform.Android;
		Screen.width = 720;
		Screen.height = 1280;
		Screen.dpi = 320;
		// Options come in name-value pairs; a last name with no value is skipped, and so is any
		// unknown name together with its value.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--platform") Application.platform = Enum.Parse<RuntimePlatform>(args[i + 1]);
			else if (args[i] == "--dpi") Screen.dpi = Num(args[i + 1]);
			else if (args[i] == "--screen") {
				string[] wh = args[i + 1].Split('x');
				Screen.width = int.Parse(wh[0]);
				Screen.height = int.Parse(wh[1]);
			}
		}
		// If LANG is unset, or holds anything not starting with "ja" (such as "en_US.UTF-8"), the
		// game runs in English.
		string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
		Application.systemLanguage = lang.StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English;
		Scenes.Register();
		Engine.Load("Loading");
	}

	/// <summary>Runs one command; false at quit or when the game has quit.</summary>
	public static bool Run(string line)
	{
		// Runs of spaces collapse, so a blank line returns before any frame runs; rest rejoins the
		// words with single spaces for names that hold them, such as "Main Camera".
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		string rest = string.Join(" ", w.Skip(1));
		int frames = 1;
		Engine.Starts();
		switch (w[0]) {
			case "quit": return false;
			// Seconds become frames at 60 a second, rounded, with at least one: "wait 0.5" runs 30
			// frames and "wait 0" runs 1.
			case "wait": frames = Math.Max(1, (int)Math.Round(Num(w[1]) * 60)); break;
			case "touch": Input.mousePosition = new Vector3(Num(w[1]), Num(w[2]), 0); Press(true); break;
			case "move": Input.mousePosition = new Vector3(Num(w[1]), Num(w[2]), 0); break;
			case "release": Press(false); break;
			// The nested Run presses and runs its own frame, and the release then lands in this
			// call's frame, so a tap spans two frames.
			case "tap":
				Run("touch " + w[1] + " " + w[2]);
				Press(false);
				break;
			case "click": Find(rest, true)?.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver); break;
			case "send": Find(w[1], true)?.SendMessage(w[2], w.Length > 3 ? w[3] : null, SendMessageOptions.RequireReceiver); break;
			// Any argument is ignored; the key set is cleared after each frame, so the press is
			// seen for one frame only.
			case "key": Engine.keys.Add(KeyCode.Escape); break;
			case "load": Engine.Load(rest); break;
			case "list": foreach (GameObject g in Engine.objects.Where(g => g.activeInHierarchy)) Console.WriteLine(g.name); break;
			case "show": Show(Find(rest, false)); break;
			default: Console.WriteLine("unknown command " + w[0]); break;
		}
		for (int i = 0; i < frames && !Engine.quit; i++) {
			Engine.Frame();
			Engine.keys.Clear();
		}
		return !Engine.quit;
	}

	/// <summary>
	/// Invariant culture, so "0.5" parses the same whatever the locale.
	/// </summary>
	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Hands the finger on as NGUI does: OnPress to UICamera.fallThrough.</summary>
	static void Press(bool down)
	{
		if (UICamera.fallThrough != null) UICamera.fallThrough.SendMessage("OnPress", down, SendMessageOptions.DontRequireReceiver);
	}

	static GameObject Find(string name, bool activeOnly)
	{
		GameObject g = activeOnly ? GameObject.Find(name) : Engine.objects.FirstOrDefault(o => o.name == name);
		if (g == null) Console.WriteLine("no " + (activeOnly ? "active " : "") + "object " + name);
		return g;
	}

	/// <summary>The object's state and position, and each component's public fields and properties.</summary>
	static void Show(GameObject g)
	{
		if (g == null) return;
		Console.WriteLine(g.name + (g.activeSelf ? " active" : " hidden") + " at " + g.transform.position);
		foreach (Component c in g.GetComponents<Component>()) {
			Console.WriteLine("  " + c.GetType().Name);
			foreach (MemberInfo m in c.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance)) {
				// Hides members declared on Object, Component, Behaviour or MonoBehaviour, such as
				// name, tag and enabled; members that a Transform declares itself, such as
				// position, still show.
				if (m.DeclaringType.Assembly == typeof(Component).Assembly && m.DeclaringType.IsAssignableFrom(typeof(MonoBehaviour))) continue;
				object v;
				try {
					if (m is FieldInfo f) v = f.GetValue(c);
					else if (m is PropertyInfo p && p.GetIndexParameters().Length == 0) v = p.GetValue(c);
					else continue;
				} catch (Exception e) {
					// A throwing getter comes back wrapped by reflection, so the inner exception's
					// message is printed in place of a value.
					v = e.InnerException?.Message ?? e.Message;
				}
				Console.WriteLine("    " + m.Name + ": " + Describe(v));
			}
		}
	}

	static string Describe(object v)
	{
		if (v == null) return "null";
		// Strings are tested before IEnumerable, which they also are, so they print whole rather
		// than as characters; a UIButton's onClick prints its method names, such as forcedNext.
		if (v is string s) return s;
		if (v is Delegate d) return string.Join(", ", d.GetInvocationList().Select(x => x.Method.Name));
		if (v is IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Select(Describe)) + "]";
		// Anything with a name property or field prints that name: a component gives its object's
		// name and an InvBaseItem gives its item name, while others, such as Vector3, use
		// ToString.
		object name = v.GetType().GetProperty("name")?.GetValue(v) ?? v.GetType().GetField("name")?.GetValue(v);
		return (name ?? v).ToString();
	}
}
