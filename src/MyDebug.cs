using UnityEngine;

/// <summary>
/// The game's log lines.
/// </summary>
public class MyDebug {

	public static void Log(object message) {
		Debug.Log(message);
	}
}
