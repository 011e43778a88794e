// Stand-in for Unity's rendering, audio, animation and old GUI classes: plain stand-ins that keep
// their state and draw or play nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { public int width, height; public FilterMode filterMode; public TextureWrapMode wrapMode; }
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public class RenderTexture : Texture
	{
		public bool isPowerOfTwo, isCubemap, useMipMap;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public void Release() { }
	}
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }
	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public Material() { }
		public Material(Material m) { if (m != null) { shader = m.shader; props = new Dictionary<string, object>(m.props); } }
		public Material(Shader s) { shader = s; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		T Get<T>(string k, T d) { object v; return props.TryGetValue(k, out v) ? (T)v : d; }
		public void SetColor(string k, Color c) { props[k] = c; }
		public Color GetColor(string k) { return Get(k, Color.white); }
		public void SetTexture(string k, Texture t) { props[k] = t; }
		public Texture GetTexture(string k) { return Get<Texture>(k, null); }
		public void SetFloat(string k, float f) { props[k] = f; }
		public float GetFloat(string k) { return Get(k, 0f); }
		public void SetTextureOffset(string k, Vector2 v) { props[k + "_ST_offset"] = v; }
		public Vector2 GetTextureOffset(string k) { return Get(k + "_ST_offset", Vector2.zero); }
		public void SetTextureScale(string k, Vector2 v) { props[k + "_ST_scale"] = v; }
		public Vector2 GetTextureScale(string k) { return Get(k + "_ST_scale", Vector2.one); }
		public bool HasProperty(string k) { return true; }
	}
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		public Material sharedMaterial { get { return material; } set { material = value; } }
		Material[] mats;
		public Material[] materials { get { return mats ?? (mats = new[] { material }); } set { mats = value; if (value.Length > 0) material = value[0]; } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
		public bool castShadows, receiveShadows;
		public Bounds bounds;
		public bool isVisible = true;
	}
	public struct Bounds
	{
		public Vector3 center, size;
		public Vector3 extents { get { return size * 0.5f; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { public float time, startWidth, endWidth; }
	public class LineRenderer : Renderer
	{
		public void SetPosition(int i, Vector3 p) { }
		public void SetVertexCount(int n) { }
		public void SetWidth(float a, float b) { }
		public void SetColors(Color a, Color b) { }
	}
	public class MeshFilter : Component { public Mesh mesh, sharedMesh; }
	public class Mesh : Object { public Vector3[] vertices; public Vector2[] uv; public int[] triangles; public Bounds bounds; }
	public class Light : Behaviour { public float intensity = 1, range = 10; public Color color = Color.white; }
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public class Camera : Behaviour
	{
		public static Camera main { get { GameObject go = GameObject.FindGameObjectWithTag("MainCamera"); return go != null ? go.GetComponent<Camera>() : FindObjectOfType<Camera>(); } }
		public static Camera mainCamera { get { return main; } }
		public static Camera current { get { return main; } }
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 5, depth, aspect = 4f / 3f;
		public bool orthographic;
		public Rect rect = new Rect(0, 0, 1, 1);
		public int cullingMask = -1;
		public Color backgroundColor;
		public CameraClearFlags clearFlags;
		public RenderTexture targetTexture;
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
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
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Ray ScreenPointToRay(Vector3 p) { Vector3 w = ScreenToWorldPoint(new Vector3(p.x, p.y, 1)); Vector3 o = transform.position; return new Ray(o, w - o); }
		public Ray ViewportPointToRay(Vector3 p) { return ScreenPointToRay(ViewportToScreenPoint(p)); }
		public bool RenderToCubemap(RenderTexture cube, int faceMask) { return false; }
		public void Render() { }
	}
	public class AudioListener : Behaviour { public static float volume = 1; }
	public class AudioClip : Object { public float length; }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, playOnAwake, mute;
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
		public static void PlayClipAtPoint(AudioClip c, Vector3 p) { }
	}
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers, PlayNow }
	public class AnimationState
	{
		public string name;
		public float speed = 1, time, normalizedTime, length, weight;
		public bool enabled;
		public WrapMode wrapMode;
	}
	public class AnimationClip : Object { public float length; public WrapMode wrapMode; }
	/// <summary>Plays nothing: a clip ends at once, so code that waits for it goes on.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		public bool isPlaying { get { return false; } }
		public AnimationState this[string name] { get { AnimationState s; if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name }; return s; } }
		public bool Play() { return true; }
		public bool Play(string name) { return true; }
		public bool Play(PlayMode mode) { return true; }
		public bool Play(string name, PlayMode mode) { return true; }
		public void CrossFade(string name) { }
		public void CrossFade(string name, float fade) { }
		public AnimationState PlayQueued(string name) { return this[name]; }
		public AnimationState PlayQueued(string name, QueueMode mode) { return this[name]; }
		public void Stop() { }
		public void Stop(string name) { }
		public void Rewind() { }
		public void Rewind(string name) { }
		public void Sample() { }
		public bool IsPlaying(string name) { return false; }
		public IEnumerator GetEnumerator() { return states.Values.GetEnumerator(); }
	}
	public class ParticleEmitter : Component
	{
		public bool emit = true, enabled = true, useWorldSpace;
		public float minSize, maxSize, minEnergy, maxEnergy, minEmission, maxEmission;
		public Vector3 localVelocity, worldVelocity, rndVelocity;
		public int particleCount;
		public void Emit() { }
		public void Emit(int count) { }
		public void ClearParticles() { }
	}
	public class ParticleAnimator : Component { public bool autodestruct; }
	public class ParticleRenderer : Renderer { }
	public class Font : Object { }
	public class GUIElement : Behaviour
	{
		public bool HitTest(Vector3 p) { return false; }
		public bool HitTest(Vector3 p, Camera c) { return false; }
		public Rect GetScreenRect() { return new Rect(); }
	}
	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public class GUIText : GUIElement
	{
		public string text = "";
		public Material material = new Material();
		public Font font;
		public Vector2 pixelOffset;
		public int fontSize;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public Color color = Color.white;
	}
	public class GUILayer : Behaviour { }
	public class Flare : Object { }
	public class LensFlare : Behaviour { public float brightness; public Color color; }
	public class Projector : Behaviour { }
	public class Skybox : Behaviour { public Material material; }
	public class RenderSettings
	{
		public static bool fog;
		public static Color fogColor, ambientLight;
		public static float fogDensity;
		public static Material skybox;
	}
	public static class QualitySettings
	{
		public static int pixelLightCount, antiAliasing, vSyncCount;
		static int level;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int l) { level = l; }
		public static void SetQualityLevel(int l, bool applyExpensive) { level = l; }
	}
}
