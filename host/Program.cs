// The start: plays Unity's part headless. Usage: dotnet run --project host -- [scene] [tap ...]
// Loads the scene (NewTitleScene by default), runs the frame loop, sends each tap as an NGUI button
// does and runs a couple of seconds of game time after it (a tap written Tap@seconds runs that
// many); the game's log goes to standard output. A last argument "-" reads further taps from
// standard input, one a line, each run when typed, until its end.
// The player's data folder is GAME_DATA_DIR, or "game-data" in the user's local data folder.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	const float SecondsAfterTap = 2.5f;

	public static int Main(string[] args)
	{
		string data = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		if (string.IsNullOrEmpty(data))
			data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-data");
		Application.persistentDataPath = data;
		Console.WriteLine("Player's data folder: " + data);

		int first = 0;
		string scene = "NewTitleScene";
		if (args.Length > 0 && !args[0].Contains(":") && args[0].EndsWith("Scene"))
		{
			scene = args[0];
			first = 1;
		}
		Scenes.Register();
		Application.LoadLevel(scene);
		Engine.Run(SecondsAfterTap);
		for (int i = first; i < args.Length; i++)
		{
			if (i == args.Length - 1 && args[i] == "-")
				for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
					Run(line);
			else
				Run(args[i]);
		}
		return 0;
	}

	/// <summary>Sends a tap and runs the game time after it: "Tap@seconds", else SecondsAfterTap.</summary>
	static void Run(string tap)
	{
		float seconds;
		int at = tap.LastIndexOf('@');
		if (at < 0 || !float.TryParse(tap.Substring(at + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
			seconds = SecondsAfterTap;
		else
			tap = tap.Substring(0, at);
		Scenes.Tap(tap);
		Engine.Run(seconds);
	}
}
