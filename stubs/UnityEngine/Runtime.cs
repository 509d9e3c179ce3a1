// Stand-in for Unity's runtime services (Time, Application, Input, PlayerPrefs, Resources, Debug,
// Screen, yield instructions, attributes), written for this build; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2,
	}

	public enum KeyCode
	{
		None = 0,
		Return = 13,
		Escape = 27,
		Space = 32,
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class Time
	{
		static float scale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }

		// One fixed step runs each frame, so the fixed step is the frame's scaled time.
		public static float fixedDeltaTime
		{
			// Unity's fixedDeltaTime is a settable interval. Here it has no setter and follows the
			// frame time.
			get { return Engine.FrameTime * scale; }
		}

		public static float timeScale
		{
			get { return scale; }
			set { scale = Math.Max(0f, value); }
		}

		internal static void Advance(float frame)
		{
			realtimeSinceStartup += frame;
			deltaTime = frame * scale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			scale = 1f;
			time = deltaTime = realtimeSinceStartup = 0f;
		}
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static bool isQuitting;

		public static RuntimePlatform platform
		{
			// Fixed at Android in this stub, unlike Unity, where it reports the platform the
			// player is actually running on.
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor
		{
			// Always false in this stub, unlike Unity, which gives true when running inside the
			// Editor.
			get { return false; }
		}

		public static NetworkReachability internetReachability
		{
			// Always reports a local-area connection, unlike Unity, which reports the device's
			// current network state and can give NotReachable.
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static string loadedLevelName { get; internal set; }

		/// <summary>The folder named by PERSISTENT_DATA_PATH, else save/ under the current folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				path = string.IsNullOrEmpty(path) ? Path.Combine(Directory.GetCurrentDirectory(), "save") : path;
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return Engine.LoadLevel(name);
		}

		public static void OpenURL(string url)
		{
			// Only logs the address, unlike Unity, which opens it.
			Debug.Log("[Application] OpenURL " + url);
		}

		public static void Quit()
		{
			// Only logs and sets isQuitting, unlike Unity, which shuts the player down.
			Debug.Log("[Application] Quit");
			isQuitting = true;
		}

		internal static void Reset()
		{
			loadedLevelName = null;
			isQuitting = false;
		}
	}

	/// <summary>The device's screen: the environment variable SCREEN_SIZE (WIDTHxHEIGHT, e.g. 2340x1080), else 1920x1080.</summary>
	public static class Screen
	{
		public static int width
		{
			get { return Size(0, 1920); }
		}

		public static int height
		{
			get { return Size(1, 1080); }
		}

		static int Size(int index, int fallback)
		{
			string[] size = (Environment.GetEnvironmentVariable("SCREEN_SIZE") ?? string.Empty).Split('x');
			int value;
			return size.Length == 2 && int.TryParse(size[index], out value) && value > 0 ? value : fallback;
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel
		{
			// A fixed name, unlike Unity, which gives the device's model.
			get { return "Stand-in Android device"; }
		}
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public static class RenderSettings
	{
		public static Color fogColor;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	/// <summary>Input as the host sets it: keys and buttons held, axes; Down/Up hold for one frame.</summary>
	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static void SetButton(string name, bool pressed)
		{
			if (pressed && held.Add(name))
			{
				down.Add(name);
			}
			else if (!pressed && held.Remove(name))
			{
				up.Add(name);
			}
		}

		public static void SetKey(KeyCode key, bool pressed)
		{
			SetButton(key.ToString(), pressed);
		}

		public static void SetAxis(string name, float value)
		{
			axes[name] = value;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key.ToString());
		}

		public static bool GetButtonDown(string name)
		{
			return down.Contains(name);
		}

		public static bool GetButtonUp(string name)
		{
			return up.Contains(name);
		}

		public static float GetAxis(string name)
		{
			float value;
			return axes.TryGetValue(name, out value) ? value : 0f;
		}

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
		}

		internal static void Reset()
		{
			held.Clear();
			EndFrame();
			axes.Clear();
		}
	}

	/// <summary>Typed keys kept in PlayerPrefs.json under persistentDataPath, as Unity keeps them.</summary>
	public static class PlayerPrefs
	{
		sealed class Entry
		{
			public string type { get; set; }
			public string value { get; set; }
		}

		static Dictionary<string, Entry> prefs;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		internal static void Load()
		{
			prefs = File.Exists(FilePath)
				? JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(FilePath))
				: new Dictionary<string, Entry>();
		}

		static Dictionary<string, Entry> Prefs
		{
			get
			{
				if (prefs == null)
				{
					Load();
				}
				return prefs;
			}
		}

		static string Get(string key, string type)
		{
			Entry e;
			return Prefs.TryGetValue(key, out e) && e.type == type ? e.value : null;
		}

		public static void SetInt(string key, int value)
		{
			Prefs[key] = new Entry { type = "int", value = value.ToString() };
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v = Get(key, "int");
			return v == null ? defaultValue : int.Parse(v);
		}

		public static void SetString(string key, string value)
		{
			Prefs[key] = new Entry { type = "string", value = value };
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key, "string") ?? defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Prefs.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Prefs.Remove(key);
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs, new JsonSerializerOptions { WriteIndented = true }));
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type type)
		{
			return Engine.ResourceResolver == null ? null : Engine.ResourceResolver(path, type);
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Frees nothing and comes back already done, unlike Unity, whose unload runs as an
			// async operation.
			return new AsyncOperation { isDone = true };
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute
	{
		/// <summary>
		/// The text is dropped here, unlike Unity, whose HeaderAttribute keeps it in its header
		/// field.
		/// </summary>
		public HeaderAttribute(string header)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type type)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}

namespace UnityEngine.SceneManagement
{
	// Only named by a using line in src; scenes load through Application.LoadLevel.
	public static class SceneManager
	{
	}
}

namespace UnityEngine
{
	// Editor drawing: nothing is drawn.
	public static class Gizmos
	{
		public static Color color;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}
}
