// Plain stand-ins for the game's outside services: GoogleAnalyticsV3 (analytics) and AdMobPlugin
// (ads). Nothing is sent anywhere; each call prints one line. A requested interstitial ad loads
// half a second later; shown, it opens and, a second later, closes, raising the plugin's events.
using System;
using System.Collections;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void StartSession() => Console.WriteLine("[analytics] session start");
	public void StopSession() => Console.WriteLine("[analytics] session stop");
	public void LogScreen(string title) => Console.WriteLine("[analytics] screen: " + title);
	public void LogEvent(string category, string action, string label, long value) =>
		Console.WriteLine("[analytics] event: " + category + " / " + action + " / " + label + " / " + value);
}

public class AdMobPlugin : MonoBehaviour
{
	public enum AdSize { BANNER, FULL_BANNER, SMART_BANNER }

	public static event Action InterstitialLoaded, InterstitialClosed, InterstitialFailedToLoad, InterstitialLeftApplication, InterstitialOpened;

	bool interstitialReady;

	public void CreateBanner(string adUnitId, AdSize size, bool isTopPosition, string interstitialId, bool isTestDevice) =>
		Console.WriteLine("[ads] banner created: " + size);
	public void RequestAd() => Console.WriteLine("[ads] banner requested");
	public void HideBanner() => Console.WriteLine("[ads] banner hidden");

	public void RequestInterstitial()
	{
		Console.WriteLine("[ads] interstitial requested");
		StartCoroutine(LoadInterstitial());
	}

	IEnumerator LoadInterstitial()
	{
		yield return new WaitForSeconds(0.5f);
		interstitialReady = true;
		Console.WriteLine("[ads] interstitial loaded");
		InterstitialLoaded?.Invoke();
	}

	public void ShowInterstitial()
	{
		if (!interstitialReady) { Console.WriteLine("[ads] no interstitial to show"); return; }
		interstitialReady = false;
		Console.WriteLine("[ads] interstitial shown");
		InterstitialOpened?.Invoke();
		StartCoroutine(CloseInterstitial());
	}

	IEnumerator CloseInterstitial()
	{
		yield return new WaitForSeconds(1f);
		Console.WriteLine("[ads] interstitial closed");
		InterstitialClosed?.Invoke();
	}
}
