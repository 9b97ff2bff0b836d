using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game as the host starts it, driven by the host's typed commands.</summary>
public class Game
{
	readonly StringWriter log = new StringWriter();

	public Game(string lang = "en_US.UTF-8", bool keepPrefs = false, params string[] args)
	{
		Console.SetOut(log);
		Engine.Reset(1, keepPrefs);
		Environment.SetEnvironmentVariable("LANG", lang);
		Host.Start(args);
	}

	/// <summary>Runs the commands and gives what they printed; a script error fails the test.</summary>
	public string Do(params string[] commands)
	{
		log.GetStringBuilder().Clear();
		foreach (string command in commands) Host.Run(command);
		string printed = log.ToString();
		Assert.DoesNotContain("error:", printed);
		return printed;
	}

	/// <summary>From Title into a stage and back to Title through Loading (8 s is enough even with an ad).</summary>
	public string Round(string stage = "bt_start1") { return Do("click " + stage, "key escape", "wait 8.2"); }

	public static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual); }

	public static T Get<T>(string name) where T : class { return GameObject.Find(name).GetComponent<T>(); }

	/// <summary>A tap where a world point shows on the screen of the main camera.</summary>
	public static string Tap(Vector3 world)
	{
		Vector3 p = ScreenPoint(world);
		return string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y);
	}

	public static Vector3 ScreenPoint(Vector3 world)
	{
		Transform cam = Camera.main.transform;
		Vector3 d = Quaternion.Inverse(cam.rotation) * (world - cam.position);
		float tan = (float)Math.Tan(Math.PI / 6);
		return new Vector3((d.x / d.z / (tan * Screen.width / Screen.height) + 1) * Screen.width / 2, (d.y / d.z / tan + 1) * Screen.height / 2, 0);
	}

	/// <summary>Whether a tap on the world point would reach that object first.</summary>
	public static bool Tappable(GameObject target)
	{
		Vector3 p = ScreenPoint(target.transform.position);
		Ray ray = Camera.main.ScreenPointToRay(p);
		RaycastHit hit;
		return p.x > 0 && p.x < Screen.width && p.y > 0 && p.y < Screen.height && Physics.Raycast(ray.origin, ray.direction, out hit) && hit.collider.gameObject == target;
	}

	/// <summary>A tap 200 pixels from the screen's centre towards the direction: the car turns that way.</summary>
	public static string SteerTap(Vector3 direction)
	{
		Vector3 d = new Vector3(direction.x, 0, direction.z).normalized * 200;
		return string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", Screen.width / 2 + d.x, Screen.height / 2 + d.z);
	}
}
