// Stand-in for Unity's rendering, audio, animation and old GUI classes: plain stand-ins that keep
// their state and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Textures, materials, renderers, cameras, audio and old GUI types only hold their fields, and
	/// Camera does its point conversions from its own transform and field of view.
	/// </summary>
	public class Texture : Object { public int width, height;  }
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public class RenderTexture : Texture
	{
		public bool isPowerOfTwo, isCubemap;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}
	/// <summary>
	/// Always gives a new shader, even for a name that matches none, unlike Unity, which returns
	/// null.
	/// </summary>
	public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }
	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public Material() { }
		public Material(Material m) { if (m != null) { shader = m.shader; props = new Dictionary<string, object>(m.props); } }
		public Material(Shader s) { shader = s; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { SetTexture("_MainTex", value); } }
		T Get<T>(string k, T d) { object v; return props.TryGetValue(k, out v) ? (T)v : d; }
		public void SetColor(string k, Color c) { props[k] = c; }
		public Color GetColor(string k) { return Get(k, Color.white); }
		public void SetTexture(string k, Texture t) { props[k] = t; }
		public void SetFloat(string k, float f) { props[k] = f; }
		public float GetFloat(string k) { return Get(k, 0f); }
		public void SetTextureOffset(string k, Vector2 v) { props[k + "_ST_offset"] = v; }
		public void SetTextureScale(string k, Vector2 v) { props[k + "_ST_scale"] = v; }
	}
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		/// <summary>
		/// In this stub, material and sharedMaterial are one object, unlike Unity, where reading
		/// material makes a copy for this renderer.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
		Material[] mats;
		public Material[] materials { get { return mats ?? (mats = new[] { material }); } set { mats = value; if (value.Length > 0) material = value[0]; } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }
	public class Light : Behaviour { public float intensity = 1, range = 10; public Color color = Color.white; }
	public class Camera : Behaviour
	{
		/// <summary>
		/// Falls back to any Camera when none is tagged MainCamera, unlike Unity, which then
		/// returns null.
		/// </summary>
		public static Camera main { get { GameObject go = GameObject.FindGameObjectWithTag("MainCamera"); return go != null ? go.GetComponent<Camera>() : FindObjectOfType<Camera>(); } }
		public static Camera mainCamera { get { return main; } }
		public static Camera current { get { return main; } }
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 5, depth, aspect = 4f / 3f;
		public bool orthographic;
		public Rect rect = new Rect(0, 0, 1, 1);
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p);
			if (orthographic) return new Vector3(0.5f + l.x / (2 * orthographicSize * aspect), 0.5f + l.y / (2 * orthographicSize), l.z);
			float f = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), z = l.z == 0 ? 1e-5f : l.z;
			return new Vector3(0.5f + 0.5f * f * l.x / (z * aspect), 0.5f + 0.5f * f * l.y / z, l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			if (orthographic) return transform.TransformPoint(new Vector3((v.x - 0.5f) * 2 * orthographicSize * aspect, (v.y - 0.5f) * 2 * orthographicSize, v.z));
			float f = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return transform.TransformPoint(new Vector3((v.x - 0.5f) * 2 * v.z * aspect / f, (v.y - 0.5f) * 2 * v.z / f, v.z));
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Ray ScreenPointToRay(Vector3 p) { Vector3 w = ScreenToWorldPoint(new Vector3(p.x, p.y, 1)); Vector3 o = transform.position; return new Ray(o, w - o); }
		public bool RenderToCubemap(RenderTexture cube, int faceMask) { return false; }
	}
	public class AudioClip : Object { public float length; }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1, pitch = 1, time;
		bool playing;
		float started;
		/// <summary>Plays nothing: a clip that doesn't loop ends after its length (a blank one at once).</summary>
		public bool isPlaying { get { return playing && clip != null && (loop || Time.time - started < clip.length); } }
		public void Play() { playing = clip != null; started = Time.time; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volume) { }
	}
	/// <summary>Plays nothing: a clip ends at once, so code that waits for it goes on.</summary>
	public class Animation : Behaviour
	{
		public bool isPlaying { get { return false; } }
		public void Play() { }
		public void PlayQueued(string name) { }
		public void Stop() { }
		public void Rewind() { }
	}
	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public float minSize, maxSize, minEmission, maxEmission;
		public Vector3 localVelocity, worldVelocity, rndVelocity;
	}
	public class Font : Object { }
	public class GUIElement : Behaviour
	{
		/// <summary>
		/// Always false here; Unity tests the point against the element's screen rectangle.
		/// </summary>
		public bool HitTest(Vector3 p) { return false; }
		public bool HitTest(Vector3 p, Camera c) { return false; }
	}
	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}
	public class GUIText : GUIElement
	{
		public string text = "";
		public Material material = new Material();
		public Font font;
		public Vector2 pixelOffset;
		public Color color = Color.white;
	}
	public static class QualitySettings
	{
		static int level;
		public static void SetQualityLevel(int l) { level = l; }
	}
}
