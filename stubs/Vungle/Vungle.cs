// Stand-in for the Vungle ads SDK (an ad service, not rebuilt): no ad is ever available unless a test's own call makes one so; written for this project.
using System;
using UnityEngine;

public class AdFinishedEventArgs
{
	public bool IsCompletedView;
	public double TimeWatched;
}

public static class Vungle
{
	public static event Action onAdStartedEvent;
	public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

	static string appId;
	static bool available, playing;

	public static void init(string appId) { Vungle.appId = appId; }

	public static bool isAdvertAvailable() { return appId != null && available && !playing; }

	// Test hook of the stand-in: an ad is (or is no longer) downloaded and ready to play.
	public static void SetAdAvailableForTest(bool value)
	{
		if (available == value) return;
		available = value;
	}

	public static void playAd()
	{
		if (!isAdvertAvailable()) return;
		playing = true;
		float start = Time.realtimeSinceStartup;
		if (onAdStartedEvent != null) onAdStartedEvent();
		ServiceRunner.Later(() =>
		{
			playing = false;
			if (onAdFinishedEvent != null) onAdFinishedEvent(new AdFinishedEventArgs { IsCompletedView = true, TimeWatched = Time.realtimeSinceStartup - start });
		});
	}
}
