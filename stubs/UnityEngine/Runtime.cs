// Stand-in for the Unity engine's runtime services: time, input, application, logging, saved
// preferences, resources, audio and the plain value types the scripts use. Sounds print what they
// play; preferences are kept in the file that PLAYERPREFS_FILE names (playerprefs.txt by default).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime;
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		/// <summary>Holds the key down for the next frame.</summary>
		public static void PressKey(KeyCode key) => down.Add(key);
	}

	public static class Application
	{
		public static int targetFrameRate;

		/// <summary>At the end of the frame the level is replaced by level n.</summary>
		public static void LoadLevel(int n) => Engine.pendingLevel = n;

		public static void OpenURL(string url) => Console.WriteLine("[open url] " + url);

		public static void Quit()
		{
			Console.WriteLine("[quit]");
			Engine.QuitRequested = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
		public static void LogError(object message) => Console.WriteLine("error: " + message);
	}

	public static class PlayerPrefs
	{
		static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";

		static Dictionary<string, int> Read() => File.Exists(FilePath)
			? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue) => Read().TryGetValue(key, out int v) ? v : defaultValue;

		public static void SetInt(string key, int value)
		{
			Dictionary<string, int> prefs = Read();
			prefs[key] = value;
			File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	/// <summary>Loads by path from the Resources folder copied beside the program; an asset is named after its file.</summary>
	public static class Resources
	{
		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object, new()
		{
			string dir = Path.GetDirectoryName(Path.Combine(Root, path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return file == null ? null : Asset<T>(file);
		}

		public static T[] LoadAll<T>(string path) where T : Object, new()
		{
			string dir = Path.Combine(Root, path);
			return Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f).Select(Asset<T>).ToArray() : new T[0];
		}

		static T Asset<T>(string file) where T : Object, new() => new T { name = Path.GetFileNameWithoutExtension(file) };
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public bool mute;
		public AudioClip clip;

		public void Play()
		{
			if (!mute && clip != null) Console.WriteLine("[music] " + clip.name);
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			if (!mute && oneShot != null) Console.WriteLine("[sound] " + oneShot.name);
		}
	}

	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		/// <summary>
		/// The rect and pivot are ignored here, while Unity cuts the sprite from that rect of the
		/// texture.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
	}

	public class Animator : Behaviour { }

	public class CanvasRenderer : Component
	{
		public bool hideIfInvisible;
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static int Min(int a, int b) => Math.Min(a, b);
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static void InitState(int seed) => random = new System.Random(seed);
		/// <summary>The maximum is excluded; when it is not above the minimum, the minimum comes back.</summary>
		public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
		/// <summary>Both ends are included.</summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object { }
}
