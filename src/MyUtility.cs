using UnityEngine;

/// <summary>
/// Helpers shared by the scenes: the phone's language and screen, and the calls to the phone's
/// native side (ads, analytics, rating dialog).
/// </summary>
public class MyUtility {

	public static bool isJP() {
		return Application.systemLanguage == SystemLanguage.Japanese;
	}

	/// <summary>
	/// The screen's density: 1 on a 160 dpi screen, 2 on a 320 dpi one.
	/// </summary>
	public static float ScreenScale() {
		return Screen.dpi / 160f;
	}

	/// <summary>
	/// A tablet has a shorter side of 600 points or more.
	/// </summary>
	public static bool IsTablet() {
		return Mathf.Min(Screen.width, Screen.height) / ScreenScale() >= 600;
	}

	/// <summary>
	/// Minutes between two rating requests: one day.
	/// </summary>
	public static int getPleaseRateInterval() {
		return 60 * 24;
	}

	public static void PostAnalyticsEvent(string category, string action, string label) {
		NativeBridge.PostAnalyticsEvent(category, action, label);
	}

	/// <summary>
	/// Asks for the interstitial; its answer comes back to the object "Loading".
	/// </summary>
	public static void ShowSplash() {
		NativeBridge.ShowInterstitial();
	}

	/// <summary>
	/// Shows the rating dialog; its answer comes back to the object "PleaseListener".
	/// </summary>
	public static void KickPleaseDialog() {
		NativeBridge.ShowRatingDialog();
	}
}
