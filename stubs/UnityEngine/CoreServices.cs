// Stand-in for the Unity engine's services: Time, Debug, PlayerPrefs (in memory), Input (keys the
// host presses, location service), Application (platform, language, level loading), Resources,
// TextAsset and WWW (local files).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time, s_Real;
		internal static float s_DeltaTime;
		public static float time { get { return (float)s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float realtimeSinceStartup { get { return (float)s_Real; } }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		/// <summary>
		/// Writable here and advanced by EngineHost.Frame, while Unity's Time.frameCount is
		/// read-only.
		/// </summary>
		public static int frameCount;
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			if (type == LogType.Log) Console.WriteLine(text);
			else Console.Error.WriteLine(type + ": " + text);
			Application.Report(text, type);
		}
	}

	/// <summary>
	/// Values are kept only in memory for the run here, while Unity stores PlayerPrefs
	/// persistently.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values = new Dictionary<string, object>();
		public static void SetInt(string key, int value) { s_Values[key] = value; }
		public static void SetString(string key, string value) { s_Values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { object v; return s_Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return s_Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
		public static void DeleteKey(string key) { s_Values.Remove(key); }
		public static void DeleteAll() { s_Values.Clear(); }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Running = 2, Failed = 3 }

	public class LocationService
	{
		LocationServiceStatus m_Status;
		public LocationServiceStatus status { get { return m_Status; } }
		/// <summary>
		/// Goes straight to Running here, while in Unity the status passes through Initializing and
		/// may end in Failed.
		/// </summary>
		public void Start() { m_Status = LocationServiceStatus.Running; }
		public void Stop() { m_Status = LocationServiceStatus.Stopped; }
	}

	public static class Input
	{
		internal static HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>(), s_Next = new HashSet<KeyCode>();
		public static readonly LocationService location = new LocationService();
		/// <summary>
		/// Only keys sent through EngineHost.PressKey count here, never a real keyboard.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return s_Pressed.Contains(key); }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
		Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public enum SystemLanguage
	{
		Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23,
		Portuguese = 28, Russian = 30, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		/// <summary>
		/// The stack trace handed on is always empty here, unlike in Unity.
		/// </summary>
		internal static void Report(string text, LogType type) { if (logMessageReceived != null) logMessageReceived(text, "", type); }
		internal static void ClearLogHandlers() { logMessageReceived = null; }

		/// <summary>
		/// Assignable here, while in Unity platform and systemLanguage are read-only and report the
		/// real device.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
		public static SystemLanguage systemLanguage = SystemLanguage.Chinese;
		public static string loadedLevelName = "";

		internal class PendingLoad { public string name; public bool additive; public AsyncOperation op; }
		internal static List<PendingLoad> s_PendingLoads = new List<PendingLoad>();

		public static void LoadLevel(string name) { Load(name, false); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Load(levelName, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Load(levelName, true); }

		// As in the engine, the level loads at the end of the frame (of the next one, if asked between frames).
		static AsyncOperation Load(string name, bool additive)
		{
			var p = new PendingLoad { name = name, additive = additive, op = new AsyncOperation() };
			s_PendingLoads.Add(p);
			return p.op;
		}
		internal static void RunPendingLoads()
		{
			while (s_PendingLoads.Count > 0)
			{
				PendingLoad p = s_PendingLoads[0];
				s_PendingLoads.RemoveAt(0);
				if (!p.additive)
				{
					// Loading here only destroys the old roots and sets the name; unlike Unity, no
					// objects of the level are created.
					foreach (GameObject go in EngineHost.s_Objects.ToArray())
						if (go.transform.m_Parent == null && !go.m_DontDestroy && !go.m_Destroyed) EngineHost.DestroyNow(go);
					loadedLevelName = p.name;
				}
				p.op.m_Done = true;
				EngineHost.RaiseLevelLoaded(p.name);
			}
		}
	}

	public class TextAsset : Object
	{
		string m_Text;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Text = text; }
		public string text { get { return m_Text; } }
		public override string ToString() { return m_Text; }
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		// A registered object, else a text file under ResourcesFolder as TextAsset, else for a typed
		// load a blank placeholder named after the file (an empty prefab, or an empty asset of the
		// asked type); an untyped load of a missing resource gives null, as the engine's does.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o;
			if (EngineHost.s_Resources.TryGetValue(path, out o) && systemTypeInstance.IsInstanceOfType(o)) return o;
			string file = Path.GetFileName(path);
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				string dir = Path.Combine(EngineHost.ResourcesFolder, Path.GetDirectoryName(path));
				if (Directory.Exists(dir))
					foreach (string f in Directory.GetFiles(dir, file + ".*"))
						if (Path.GetFileNameWithoutExtension(f) == file)
							return new TextAsset(File.ReadAllText(f)) { name = file };
			}
			if (systemTypeInstance == typeof(Object))
			{
				return null;
			}
			if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
			{
				o = new GameObject(file, false, typeof(Transform));
			}
			else
			{
				o = (Object)Activator.CreateInstance(systemTypeInstance, true);
				o.name = file;
			}
			EngineHost.s_Resources[path] = o;
			return o;
		}
	}

	public class WWW : IDisposable
	{
		public string text { get; private set; }
		public string error { get; private set; }
		/// <summary>
		/// Always done here: the constructor reads a local path synchronously and fetches nothing
		/// over the network, unlike Unity's asynchronous download.
		/// </summary>
		public bool isDone { get { return true; } }

		public WWW(string url)
		{
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			try { text = System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(path)); }
			catch (Exception e) { error = e.Message; text = ""; }
		}
		public void Dispose() { }
	}
}
