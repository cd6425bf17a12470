// Stand-in for Unity's UnityEngine values and engine services: only what the game's scripts and the host call.
// Screen and Input hold the state that the host sets for each frame.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static float Distance(Vector3 a, Vector3 b) => (float)System.Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static implicit operator Color(Vector4 v) => new Color { r = v.x, g = v.y, b = v.z, a = v.w };
	}

	public struct Color
	{
		public float r, g, b, a;
	}

	public enum KeyCode { UpArrow, DownArrow, LeftArrow, RightArrow }

	public static class Mathf
	{
		public static float Floor(float f) => (float)System.Math.Floor(f);
		public static float Round(float f) => (float)System.Math.Round(f);
		public static int RoundToInt(float f) => (int)System.Math.Round(f);
		public static float Abs(float f) => System.Math.Abs(f);
	}

	public static class Random
	{
		private static System.Random generator = new System.Random();
		public static int Range(int min, int max) => generator.Next(min, max);
	}

	public static class Debug
	{
		public static void Log(object message) => System.Console.WriteLine(message);
	}

	public static class Screen
	{
		public static int width, height;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static HashSet<KeyCode> keysdown = new HashSet<KeyCode>(), keysup = new HashSet<KeyCode>();
		public static HashSet<int> buttonsdown = new HashSet<int>();
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
		public static bool GetKeyDown(KeyCode key) => keysdown.Contains(key);
		public static bool GetKeyUp(KeyCode key) => keysup.Contains(key);
		public static bool GetMouseButtonDown(int button) => buttonsdown.Contains(button);
	}

	public static class PlayerPrefs
	{
		private const string file = "playerprefs.txt";
		private static Dictionary<string, string> saved;

		public static Dictionary<string, string> values
		{
			get {
				if (saved == null) saved = File.Exists(file) ? File.ReadLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
				return saved;
			}
		}

		public static bool HasKey(string key) => values.ContainsKey(key);
		public static int GetInt(string key) => values.TryGetValue(key, out var v) ? int.Parse(v) : 0;
		public static float GetFloat(string key) => values.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0;
		public static void SetInt(string key, int value) => set(key, value.ToString());
		public static void SetFloat(string key, float value) => set(key, value.ToString(CultureInfo.InvariantCulture));
		public static void DeleteAll() { values.Clear(); save(); }

		/// <summary>
		/// Every change is written to playerprefs.txt at once, whereas Unity writes preferences on
		/// Save or on quit.
		/// </summary>
		private static void set(string key, string value) { values[key] = value; save(); }
		private static void save() => File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
	}

	public static class Application
	{
		public static System.Action quitting;
		/// <summary>
		/// Quit here only invokes quitting; Unity also ends the player.
		/// </summary>
		public static void Quit() => quitting?.Invoke();
	}

	public static class Resources
	{
		/// <summary>
		/// Only a .wav file in a Resources folder beside the program is found, and always as an
		/// AudioClip, whereas Unity loads any asset type from the project's Resources folders.
		/// </summary>
		public static Object Load(string path) => File.Exists(Path.Combine(System.AppContext.BaseDirectory, "Resources", path + ".wav")) ? new AudioClip { name = Path.GetFileName(path) } : null;
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
