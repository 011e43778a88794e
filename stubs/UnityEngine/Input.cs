// Stand-in for UnityEngine.Input and Screen: what the host feeds (touches, keys, mouse, tilt),
// and a fixed screen size.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum iPhoneTouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Space, Return, Escape, Asterisk, UpArrow, DownArrow, LeftArrow, RightArrow, Menu }

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static List<Touch> touches = new List<Touch>();
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		public static bool[] mouseButtons = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
		public static Vector3 mousePosition;
		public static Vector3 acceleration = new Vector3(0, 0, -1);
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		/// <summary>The immediate-mode GUI button (by its text) pressed at the next OnGUI, and the value the next GUI slider is moved to.</summary>
		public static string guiButton;
		public static float? guiSlider;

		internal static void Reset()
		{
			touches.Clear(); keys.Clear(); keysDown.Clear(); keysUp.Clear(); axes.Clear();
			mouseButtons = new bool[3]; mouseDown = new bool[3]; mouseUp = new bool[3];
			acceleration = new Vector3(0, 0, -1);
			guiButton = null; guiSlider = null;
		}
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int i) { return touches[i]; }
		public static bool GetKey(KeyCode k) { return keys.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return keysUp.Contains(k); }
		public static bool GetMouseButton(int b) { return mouseButtons[b]; }
		public static bool GetMouseButtonDown(int b) { return mouseDown[b]; }
		public static bool GetMouseButtonUp(int b) { return mouseUp[b]; }
		/// <summary>
		/// An axis that is not in axes reads as 0 here, unlike Unity, which throws an
		/// ArgumentException for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768 unless set, unlike Unity, which reports the real window size.
		/// </summary>
		public static int width = 1024, height = 768;
		public static int sleepTimeout;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToLandscapeLeft, autorotateToLandscapeRight;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
