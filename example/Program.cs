// The host program: starts the game at its boot scene (splash, then the main menu) and reads commands from standard
// input, one a line:
//   tap <objectName> <handler> [arg]   SendMessage of the handler to the named active object or its nearest parent that has it
//                                      (arg: as the handler's parameter); refused while the object's collider is off (locked)
//   type <inputName> [text]            the text typed into the named UIInput
//   press <KeyCode>                    key down for one frame (e.g. press Escape)
//   axis <name> <value>                hold an input axis (Horizontal, Vertical)
//   swipe <x0> <y0> <x1> <y1>          a finger on the game area, screen pixels (a tap when both points match)
//   wait <seconds>                     let time pass
//   screen                             print the active panels and their label texts
//   scene                              print the loaded scene
//   quit                               (the app closes, as when the game quits itself)
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		// A new process: the engine is fresh and PlayerPrefs keep the last run's save.
		Game.Start(false);
		Game.RunUntil(() => GameObject.Find("PublisherLogo") != null && GameObject.Find("StudioLogo") == null, 2f);
		Console.Write(Game.Screen());
		if (!Game.RunUntil(Game.MainMenuUp, 60f))
		{
			Console.WriteLine("The main menu did not come up.");
			Console.Write(Game.Screen());
			return 1;
		}
		Console.WriteLine(Game.Status());
		Console.Write(Game.Screen());

		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			try
			{
				if (!Run(words))
				{
					break;
				}
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("? " + e.Message);
			}
		}
		// The app closes (unless the game closed it): OnApplicationQuit, saved prefs.
		if (!EngineHost.QuitRequested)
		{
			Application.Quit();
		}
		PlayerPrefs.Save();
		return 0;
	}

	static bool Run(string[] words)
	{
		switch (words[0])
		{
			case "tap":
				if (words.Length < 3 || !Game.Tap(words[1], words[2], words.Length > 3 ? string.Join(" ", words, 3, words.Length - 3) : null))
				{
					Console.WriteLine(words.Length > 2 && Game.Find(words[1]) != null ? "? locked " + words[1]
						: "? no active object " + (words.Length > 1 ? words[1] : "(name missing)"));
				}
				break;
			case "type":
				GameObject field = Game.Find(words[1]);
				if (field == null || field.GetComponent<UIInput>() == null)
				{
					Console.WriteLine("? no active input " + words[1]);
					break;
				}
				field.GetComponent<UIInput>().label.text = string.Join(" ", words, 2, words.Length - 2);
				break;
			case "press":
				Game.Press((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
				break;
			case "axis":
				Game.Axis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
				break;
			case "swipe":
				float[] p = words.Skip(1).Take(4).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
				if (!Game.Swipe(new Vector2(p[0], p[1]), new Vector2(p[2], p[3])))
				{
					Console.WriteLine("? no game area here");
				}
				break;
			case "wait":
				Game.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "screen":
				Console.Write(Game.Screen());
				break;
			case "scene":
				Console.WriteLine(Application.loadedLevelName);
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("? commands: tap <object> <handler> [arg], type <input> [text], press <KeyCode>, axis <name> <value>, swipe <x0> <y0> <x1> <y1>, wait <seconds>, screen, scene, quit");
				break;
		}
		return true;
	}
}
