// Stand-in for Unity's runtime services (the engine does not run here): Time, yield instructions,
// Debug, Input, Application, PlayerPrefs (kept in a JSON file) and Resources (read from disk).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		static float frameTime, unscaled;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = Engine.FixedStep;
		public static float fixedTime;
		public static int frameCount;

		public static float time { get { return Engine.inFixedUpdate ? fixedTime : frameTime; } }
		/// <summary>
		/// Every frame lasts exactly one fixed step, whereas Unity's deltaTime follows the real
		/// frame time.
		/// </summary>
		public static float deltaTime { get { return Engine.inFixedUpdate ? fixedDeltaTime : Engine.FixedStep * timeScale; } }
		public static float unscaledTime { get { return unscaled; } }
		public static float unscaledDeltaTime { get { return Engine.FixedStep; } }

		internal static void Reset()
		{
			frameTime = unscaled = fixedTime = 0;
			frameCount = 0;
			timeScale = 1f;
		}

		internal static void BeginFrame()
		{
			frameCount++;
			unscaled += Engine.FixedStep;
			frameTime += Engine.FixedStep * timeScale;
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds, until;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForSecondsRealtime : YieldInstruction
	{
		internal float seconds, until;
		public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
	}

	public class WaitUntil : YieldInstruction
	{
		internal Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
	}

	public static class Debug
	{
		static void Write(string level, object message)
		{
			Console.Error.WriteLine(level + ": " + message);
		}

		public static void Log(object message) { Write("Log", message); }
		public static void Log(object message, Object context) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogWarning(object message, Object context) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogError(object message, Object context) { Write("Error", message); }
		public static void LogException(Exception e) { Write("Error", e); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public enum KeyCode
	{
		None, Escape, Return, Space, Plus, Minus,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		LeftArrow, RightArrow, UpArrow, DownArrow
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		/// <summary>Stand-in only: the key goes down during the next frame.</summary>
		public static void PressKey(KeyCode key) { pending.Add(key); }

		/// <summary>
		/// Only keys passed to PressKey are down, for one frame, and the KeyCode values here do not
		/// match Unity's numbering, so casts from numbers differ.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		internal static void BeginFrame()
		{
			down.Clear();
			down.UnionWith(pending);
			pending.Clear();
		}

		internal static void Reset()
		{
			pending.Clear();
			down.Clear();
		}
	}

	public static class Application
	{
		static string data;

		/// <summary>The folder that holds Resources/: beside the game assembly unless the host sets it.</summary>
		public static string dataPath
		{
			get { return data ?? AppContext.BaseDirectory.TrimEnd('/', '\\'); }
			set { data = value; }
		}

		public static bool isEditor { get; set; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;

		/// <summary>Stand-in only: the folder that holds prefs.json.</summary>
		public static string Folder = Path.Combine(Path.GetTempPath(), "soccer-prefs");

		static string FilePath { get { return Path.Combine(Folder, "prefs.json"); } }

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null)
				{
					values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				}
				return values;
			}
		}

		internal static void Reload() { values = null; }

		static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			// Each set writes the file at once, while Unity keeps changes in memory until Save or
			// quit.
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Folder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			string basePath = Path.Combine(Application.dataPath, "Resources", path);
			foreach (string ext in new[] { ".json", ".txt" })
			{
				// Each call builds a new TextAsset, while Unity returns the same loaded asset on
				// repeated loads.
				if (File.Exists(basePath + ext)) return new TextAsset(File.ReadAllText(basePath + ext)) { name = Path.GetFileName(path) };
			}
			// The material file is not read and only the name is set, unlike Unity, which loads
			// its contents.
			if (File.Exists(basePath + ".mat")) return new Material(Path.GetFileName(path));
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			Object asset = Load(path);
			if (typeof(T) == typeof(RuntimeAnimatorController) && asset is TextAsset)
			{
				asset = RuntimeAnimatorController.FromJson(asset.name, ((TextAsset)asset).text);
			}
			return asset as T;
		}
	}
}
