/*
 * Starts the game on a data folder, then reads commands from standard input until input ends or a
 * quit is requested. "wait" runs the engine for the given time, "tap" and "back" send input and
 * advance one frame, "show" prints the state and labels, and any other line calls a screen
 * object's handler.
 */
using System;
using System.IO;
using DuelX;
using UnityEngine;

/// <summary>
/// The start: runs the game's frames and reads the player's input lines from standard input
/// (see README).
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string dataPath = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DuelX");
		Directory.CreateDirectory(dataPath);
		Scenes.Start(dataPath);
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			// At most three parts, so an argument keeps its spaces: "Shop BuyPopup a b" gives
			// Shop, BuyPopup and "a b".
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			switch (words[0])
			{
				case "wait":
					EngineHost.Run(float.Parse(words[1]));
					break;
				case "tap":
					EngineHost.Tap();
					EngineHost.Frame();
					break;
				case "back":
					EngineHost.Back();
					EngineHost.Frame();
					break;
				case "show":
					Show();
					break;
				default:
					if (words.Length < 2 || !Scenes.Press(words[0], words[1], words.Length > 2 ? words[2] : null))
						Console.WriteLine("no active object or method: " + line);
					// A frame runs even when the press failed.
					EngineHost.Frame();
					break;
			}
		}
	}

	static void Show()
	{
		Console.WriteLine("state: " + StateBase.gameState);
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
			if (label.enabled && !string.IsNullOrEmpty(label.text))
				Console.WriteLine("  " + label.name + ": " + label.text);
	}
}
