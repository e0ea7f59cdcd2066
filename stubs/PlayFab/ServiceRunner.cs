// Stand-in helper for the service SDKs (PlayFab, Unity Ads, Vungle, the app store): their answers arrive on a later frame, like replies from a server; written for this project.
using System;
using System.Collections;
using UnityEngine;

internal class ServiceRunner : MonoBehaviour
{
	static ServiceRunner runner;

	// Runs the action after the frames while waitWhile holds (or one frame when none is given).
	internal static void Later(Action action, Func<bool> waitWhile = null)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("ServiceRunner") { hideFlags = HideFlags.HideAndDontSave };
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<ServiceRunner>();
		}
		runner.StartCoroutine(Run(action, waitWhile));
	}

	static IEnumerator Run(Action action, Func<bool> waitWhile)
	{
		do yield return null; while (waitWhile != null && waitWhile());
		action();
	}
}
