// Stand-in helper for the service SDKs (PlayFab, Vungle, the app store): their answers arrive on a later frame, like replies from a server; written for this project.
using System;
using System.Collections;
using UnityEngine;

internal class ServiceRunner : MonoBehaviour
{
	static ServiceRunner runner;

	// Runs the action one frame later.
	internal static void Later(Action action)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("ServiceRunner") { hideFlags = HideFlags.HideAndDontSave };
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<ServiceRunner>();
		}
		runner.StartCoroutine(Run(action));
	}

	static IEnumerator Run(Action action)
	{
		yield return null;
		action();
	}
}
