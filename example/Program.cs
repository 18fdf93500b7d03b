using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Builds the game's objects, then runs it on commands read from standard input, one a line:
/// key NAME, hold NAME SECONDS, click PATH, wait SECONDS. Prints the flow's location after each.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Scenes.Build();
		Engine.Frame(Scenes.FRAME);
		Engine.Frame(Scenes.FRAME);
		PrintLocation();

		string line;
		while ((line = Console.ReadLine()) != null) {
			var words = line.Trim().Split(new char[] { ' ' }, 2);
			var argument = words.Length > 1 ? words[1] : string.Empty;
			switch (words[0]) {
			case "":
				continue;
			case "key":
				Scenes.Key(argument);
				break;
			case "hold":
				var hold = argument.Split(' ');
				Scenes.Hold(hold[0], Seconds(hold[1]));
				break;
			case "click":
				if (!Scenes.Click(argument)) Console.WriteLine("no GUI object " + argument);
				break;
			case "wait":
				Engine.Run(Seconds(argument), Scenes.FRAME);
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
			}
			PrintLocation();
		}
	}

	static float Seconds(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static void PrintLocation()
	{
		Console.WriteLine("> " + Facades<FlowFacade>.Instance.CurrentLocation);
	}
}
