// The start: plays Unity's part headless. Usage: dotnet run --project host -- [scene] [tap ...]
// Loads the scene (NewTitleScene by default), runs the frame loop, sends each tap as an NGUI button
// does and runs a couple of seconds of game time after it; the game's log goes to standard output.
// The player's data folder is GAME_DATA_DIR, or "game-data" in the user's local data folder.
using System;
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
			Scenes.Tap(args[i]);
			Engine.Run(SecondsAfterTap);
		}
		return 0;
	}
}
