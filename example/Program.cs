/*
 * Runs the game without a player from its start scene. It fills a local folder to act as the
 * hot-update server, builds the scene pointed at that folder's URL, and then steps the engine one
 * frame at a time. After each frame it reads the UI manager's active panels and their texts by
 * reflection, and prints them when they differ from the last print. It returns 0 once the title
 * panel is active, or 1 when the frame limit runs out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The start: builds the start scene, steps frames and prints what the screen shows until the title screen.
public static class Program
{
	public static int Main(string[] args)
	{
		int maxFrames = args.Length > 0 ? int.Parse(args[0]) : 3000;
		string serverFolder = Environment.GetEnvironmentVariable("GAME_SERVER_FOLDER") ?? Path.Combine(Directory.GetCurrentDirectory(), "server");
		Console.WriteLine("persistent data: " + Application.persistentDataPath);
		string address = StartScene.PrepareServer(serverFolder);
		Console.WriteLine("hot-update address: " + address);
		StartScene.Build(address);

		string shown = null;
		for (int frame = 1; frame <= maxFrames; frame++)
		{
			Engine.Step();
			string screen = Screen();
			// Strings compare by value. A screen is printed only when its text changed, and the
			// first frame always prints because shown starts as null.
			if (screen != shown)
			{
				Console.WriteLine("--- frame " + frame + "\n" + screen);
				shown = screen;
			}
			if (UIManager.instance.titlePanel.gameObject.activeInHierarchy)
			{
				Console.WriteLine("Stopped on the title screen at frame " + frame + ".");
				return 0;
			}
		}
		Console.WriteLine("Stopped after " + maxFrames + " frames, not on the title screen.");
		return 1;
	}

	// The active panels of the UI manager and the texts on them.
	static string Screen()
	{
		List<string> lines = new List<string>();
		foreach (FieldInfo field in typeof(UIManager).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			MonoBehaviour panel = field.GetValue(UIManager.instance) as MonoBehaviour;
			// Only fields holding a component whose type comes from the UIManager's own assembly
			// count as panels. Null fields, components from other assemblies and inactive objects
			// are skipped.
			if (panel == null || panel.GetType().Assembly != typeof(UIManager).Assembly || !panel.gameObject.activeInHierarchy) continue;
			lines.Add("[" + field.Name + "]");
			foreach (Text text in panel.GetComponentsInChildren<Text>())
			{
				if (!string.IsNullOrEmpty(text.text)) lines.Add("  " + text.text.Replace("\n", " / "));
			}
		}
		return string.Join("\n", lines);
	}
}
