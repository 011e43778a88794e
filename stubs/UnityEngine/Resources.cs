// Stand-in for UnityEngine.Resources: loads data (TextAsset) and views from the Resources folder
// beside the program. A view is a text file "<path>.view" turned into a prefab (see ViewReader);
// a path with no asset gives a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".json", ".xml", ".csv", ".bytes" };
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();

		/// <summary>The folder the assets are read from: Resources beside the program.</summary>
		static readonly string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>What the game's asset folders hold, for a load that names no type.</summary>
		static readonly string[,] folderTypes = {
			{ "BGM/", "AudioClip" }, { "Voice/", "AudioClip" }, { "Sfx/", "AudioClip" },
			{ "Physics/", "PhysicMaterial" }, { "Ships/Materials/", "Material" },
			{ "Main Game UI/Icon/", "Texture2D" }, { "Main Game UI/u04 Fitting/", "Texture2D" },
			{ "Main Game UI/Portrait/", "Texture2D" }, { "Main Game UI/u11 Shipyard/", "Texture2D" },
			{ "UI/Icons/", "Material" },
			{ "StarportUI/", "Texture2D" },
		};

		public static Object Load(string path)
		{
			for (int i = 0; i < folderTypes.GetLength(0); i++)
				if (path.StartsWith(folderTypes[i, 0])) return Load(path, Engine.FindType(folderTypes[i, 1]));
			return Load(path, typeof(Object));
		}
		public static Object Load(string path, Type type)
		{
			string key = path + "|" + type.Name;
			Object found;
			if (cache.TryGetValue(key, out found) && found) return found;
			string file = Path.Combine(Root, path);
			Object asset = null;
			if ((type == typeof(Object) || type == typeof(GameObject)) && File.Exists(file + ".view"))
				asset = ViewReader.Read(file + ".view", Path.GetFileName(path));
			else if (type == typeof(Object) || type == typeof(TextAsset))
			{
				foreach (string ext in textExtensions)
					if (File.Exists(file + ext)) { asset = new TextAsset(File.ReadAllText(file + ext)); break; }
			}
			if (asset == null)
			{
				if (type == typeof(Object) || type == typeof(GameObject)) asset = new GameObject(Path.GetFileName(path), false);
				else if (type == typeof(TextAsset)) return null;
				else asset = (Object)Activator.CreateInstance(type, true);
			}
			asset.name = Path.GetFileName(path);
			return cache[key] = asset;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
		public static void UnloadAsset(Object asset) { }
	}

	public class TextAsset : Object
	{
		string content;
		public TextAsset() : this("") { }
		public TextAsset(string text) { content = text; }
		public string text { get { return content; } }
	}
}
