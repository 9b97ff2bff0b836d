/*
 * Shared constants and one static counter for the ad, rating and saved-settings logic. Loading
 * reads the saved game count and last interstitial time through these keys, and MainController
 * increments the game count.
 */
using UnityEngine;

public class Define {

	public const int dispRatingCount = 2;

	public const int dispAdCount = 3;

	/// <summary>
	/// Seconds that must pass since the stored interstitial time before Loading requests another
	/// ad.
	/// </summary>
	public const int dispAdInterval = 65;

	public const int howManyCallAdmobInterstitialResetSec = 3600;

	/// <summary>
	/// Counter for the running process. Loading adds one per ad request and resets it to zero once
	/// an hour has passed since the last ad.
	/// </summary>
	public static int howManyCallAdmobInterstitial = 0;

	public const string prefKeyHowManyGames        = "prefKeyHowManyGames";
	public const string prefKeyPleaseNever         = "prefKeyPleaseNever";
	public const string prefKeyLastPleaseDate      = "prefKeyLastPleaseDate";
	public const string prefKeyLastInterstitialDate= "prefKeyLastInterstitialDate";

	public static string webURL_AND = 
		"http://apps.example/?utm_source=app&utm_campaign=info&utm_medium=ea15and";
	public static string webURL_IPN = 
		"http://apps.example/?utm_source=app&utm_campaign=info&utm_medium=ea15ipn";
	public static string webURL_IPA = 
		"http://apps.example/?utm_source=app&utm_campaign=info&utm_medium=ea15ipa";

	/// <summary>
	/// Used both to write and to parse the stored UTC timestamp, so both sides depend on this exact
	/// format.
	/// </summary>
	public static string dateFormat = "yyyyMMddHHmmss";

}
