// Stand-in for Unity's immediate-mode GUI: draws nothing; a button is pressed, or a slider moved,
// only as the host feeds it (Input.guiButton, Input.guiSlider), once. A label's text is kept
// (labels: those of the latest frame) and logged when it appears.
namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public class GUISkin : Object { }
	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		public static int depth;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static Color color = Color.white;
		public static bool enabled = true;
		public static bool Button(Rect r, string text) { return Pressed(text); }
		public static void Label(Rect r, string text) { Shown(text); }
		public static void DrawTexture(Rect r, Texture t, ScaleMode m, bool alphaBlend, float aspect) { }
		public static float HorizontalSlider(Rect r, float value, float min, float max) { return Slid(value, min, max); }
		public static float VerticalSlider(Rect r, float value, float min, float max) { return Slid(value, min, max); }
		public static void BeginGroup(Rect r) { }
		public static void EndGroup() { }
		public static System.Collections.Generic.List<string> labels = new System.Collections.Generic.List<string>();
		static System.Collections.Generic.List<string> labelsBefore = new System.Collections.Generic.List<string>();
		static int labelFrame = -1;
		static void Shown(string text)
		{
			if (Time.frameCount != labelFrame)
			{
				labelFrame = Time.frameCount;
				labelsBefore = labels;
				labels = new System.Collections.Generic.List<string>();
			}
			labels.Add(text);
			if (!labelsBefore.Contains(text)) Debug.Log("[GUI] " + text);
		}
		static bool Pressed(string text)
		{
			if (text == null || text != Input.guiButton) return false;
			Input.guiButton = null;
			return true;
		}
		static float Slid(float value, float a, float b)
		{
			if (Input.guiSlider == null) return value;
			value = Mathf.Clamp(Input.guiSlider.Value, Mathf.Min(a, b), Mathf.Max(a, b));
			Input.guiSlider = null;
			return value;
		}
	}
	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivot) { }
	}
}
