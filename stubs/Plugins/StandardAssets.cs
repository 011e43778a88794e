// Stand-ins for Unity's standard-asset scripts and effects that the game uses: image effects and
// trails do nothing; the joystick reads the host's input; Perlin noise is computed for real.
using UnityEngine;

/// <summary>On-screen joystick: its position follows the host's "Horizontal" and "Vertical" axes.</summary>
public class Joystick : MonoBehaviour
{
	public Vector2 position;
	void Update() { position = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")); }
}

public class MotionBlur : MonoBehaviour { }
public class SunShafts : MonoBehaviour { public Transform sunTransform; }
public class MeleeWeaponTrail : MonoBehaviour { public bool Emit = true; }
public class CameraFacingBillboard : MonoBehaviour { }

public static class CameraFade
{
	public static void FadeInMain(float time) { }
}

/// <summary>Ken Perlin's improved gradient noise in three dimensions, in [-1, 1].</summary>
public class Perlin
{
	readonly int[] p = new int[512];

	public Perlin()
	{
		System.Random rng = new System.Random(0);
		int[] perm = new int[256];
		for (int i = 0; i < 256; i++) perm[i] = i;
		for (int i = 255; i > 0; i--) { int j = rng.Next(i + 1); int t = perm[i]; perm[i] = perm[j]; perm[j] = t; }
		for (int i = 0; i < 512; i++) p[i] = perm[i & 255];
	}

	static float Fade(float t) { return t * t * t * (t * (t * 6 - 15) + 10); }
	static float Lerp(float t, float a, float b) { return a + t * (b - a); }
	static float Grad(int hash, float x, float y, float z)
	{
		int h = hash & 15;
		float u = h < 8 ? x : y, v = h < 4 ? y : h == 12 || h == 14 ? x : z;
		return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
	}

	public float Noise(float x) { return Noise(x, 0, 0); }
	public float Noise(float x, float y) { return Noise(x, y, 0); }
	public float Noise(float x, float y, float z)
	{
		int X = (int)Mathf.Floor(x) & 255, Y = (int)Mathf.Floor(y) & 255, Z = (int)Mathf.Floor(z) & 255;
		x -= Mathf.Floor(x); y -= Mathf.Floor(y); z -= Mathf.Floor(z);
		float u = Fade(x), v = Fade(y), w = Fade(z);
		int A = p[X] + Y, AA = p[A] + Z, AB = p[A + 1] + Z, B = p[X + 1] + Y, BA = p[B] + Z, BB = p[B + 1] + Z;
		return Lerp(w, Lerp(v, Lerp(u, Grad(p[AA], x, y, z), Grad(p[BA], x - 1, y, z)),
		                       Lerp(u, Grad(p[AB], x, y - 1, z), Grad(p[BB], x - 1, y - 1, z))),
		               Lerp(v, Lerp(u, Grad(p[AA + 1], x, y, z - 1), Grad(p[BA + 1], x - 1, y, z - 1)),
		                       Lerp(u, Grad(p[AB + 1], x, y - 1, z - 1), Grad(p[BB + 1], x - 1, y - 1, z - 1))));
	}
}
