// The start: Unity is not served here, so this does the host's part. It loads scene 0, then turns each typed
// command into the player's tap or contact, runs the stand-in engine and prints what the screen shows.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static void Main()
	{
		Engine.scenes[0] = Scene.Build;
		SceneManager.LoadScene(0);
		Engine.Run(0.5f);
		Console.WriteLine(Scene.Status());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			string command = words[0];
			float seconds = 0.5f;
			GameManager gm = GameManager.getInstance;
			if (command == "wait" && words.Length == 2 && float.TryParse(words[1], out seconds)) { }
			else if (command == "magnet") gm.ActivateMagnetPower();
			else if (command == "doublecoins") gm.ActivateDoubleCoinsPower();
			else if (command == "doublescore") gm.ActivateDoubleScorePower();
			else if (command == "coin" || command == "hurdle" || command == "rampstart" || command == "rampend")
			{
				if (!Scene.Touch(command)) Console.WriteLine("There is no active " + command + " ahead.");
			}
			else if (Scene.buttons.TryGetValue(command, out var button))
			{
				if (!button.gameObject.activeInHierarchy)
				{
					Console.WriteLine("The " + command + " button is not shown.");
					continue;
				}
				button.onClick.Invoke();
			}
			else
			{
				Console.WriteLine("Unknown command: " + line.Trim());
				continue;
			}
			Engine.Run(seconds);
			Console.WriteLine(Scene.Status());
		}
		// Unity writes PlayerPrefs to disk when the application quits.
		PlayerPrefs.Save();
	}
}
