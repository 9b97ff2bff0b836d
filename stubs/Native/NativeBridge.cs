// Stand-in for the phone's native side: the interstitial ad, analytics and the rating dialog. Each
// call logs one line and makes up no answer: the answers come back as Unity messages, which the
// host's `send` command delivers.
using UnityEngine;

public static class NativeBridge
{
	public static void PostAnalyticsEvent(string category, string action, string label) { Debug.Log("analytics " + category + " " + action + " " + label); }
	public static void ShowInterstitial() { Debug.Log("interstitial requested"); }
	public static void ShowRatingDialog() { Debug.Log("rating dialog shown"); }
}
