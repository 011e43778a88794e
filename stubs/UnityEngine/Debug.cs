// Stand-in for UnityEngine.Debug: writes to standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild = true;
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
		/// <summary>
		/// Unlike Unity, which pauses the editor, Break does nothing here.
		/// </summary>
		public static void Break() { }
	}
}
