// Stand-in for UnityEngine.Application: scene loads go to the loader that the host registers;
// the player's data folder is the one the host sets; links are logged, not opened.
using System;
using System.IO;

namespace UnityEngine
{

	public static class Application
	{
		public static string loadedLevelName = "";
		public static bool isPlaying = true;
		static string dataPath;

		/// <summary>The player's data folder (PlayerPrefs file and saved game); the host sets it.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null) persistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
				return dataPath;
			}
			set { dataPath = value; Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
		}

		public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }
		public static void LoadLevel(int index) { Engine.RequestLoad(Engine.BuildScenes[index], false); }
		public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); }
	}
}
