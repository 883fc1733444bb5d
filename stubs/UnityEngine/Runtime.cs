// Stand-in for the Unity 5 engine's runtime services the game calls: Time, Input, Application,
// Screen, coroutine yield types, Resources, PlayerPrefs, Debug and the script attributes. The host
// sets the platform, the input state, the PlayerPrefs file and the scenes it can build.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Unscaled = 1f / 30f;
		static float s_Scale = 1f;

		public static float unscaledDeltaTime => s_Unscaled;
		public static float deltaTime => s_Unscaled * s_Scale;

		public static float timeScale
		{
			get => s_Scale;
			set => s_Scale = value;
		}
	}

	public enum KeyCode
	{
		A, D, E, J, K, L, Q, S, W, Escape, UpArrow, DownArrow, LeftArrow, RightArrow,
	}

	/// <summary>
	/// Keys, mouse buttons (Mouse0 to Mouse2) and named buttons are held by name; a down or up edge
	/// is a change between this frame and the last.
	/// </summary>
	public static class Input
	{
		static readonly HashSet<string> s_Held = new HashSet<string>();
		static HashSet<string> s_Now = new HashSet<string>();
		static HashSet<string> s_Last = new HashSet<string>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

		/// <summary>Host-facing: holds or releases a key or button from the next frame on.</summary>
		public static void SetHeld(string name, bool held)
		{
			if (held) s_Held.Add(name); else s_Held.Remove(name);
		}

		/// <summary>Host-facing: sets a named axis.</summary>
		public static void SetAxis(string name, float value) => s_Axes[name] = value;

		internal static void NextFrame()
		{
			s_Last = s_Now;
			s_Now = new HashSet<string>(s_Held);
		}

		internal static void Reset()
		{
			s_Held.Clear();
			s_Now.Clear();
			s_Last.Clear();
			s_Axes.Clear();
		}

		static bool Down(string n) => s_Now.Contains(n) && !s_Last.Contains(n);
		static bool Up(string n) => !s_Now.Contains(n) && s_Last.Contains(n);

		public static float GetAxis(string name) => s_Axes.TryGetValue(name, out float v) ? v : 0f;
		public static bool GetButtonDown(string name) => Down(name);
		public static bool GetButtonUp(string name) => Up(name);
		public static bool GetKeyDown(KeyCode key) => Down(key.ToString());
		public static bool GetKeyUp(KeyCode key) => Up(key.ToString());
		public static bool GetMouseButtonDown(int button) => Down("Mouse" + button);
		public static bool GetMouseButtonUp(int button) => Up("Mouse" + button);
	}

	public enum RuntimePlatform
	{
		OSXEditor, WindowsPlayer, WindowsEditor, IPhonePlayer, Android,
	}

	public static class Application
	{
		/// <summary>Set by the host: WindowsPlayer by default, Android for the headset path.</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;

		public static string loadedLevelName => Engine.LoadedLevelName;

		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		public static int targetFrameRate { get; set; }

		public static AsyncOperation LoadLevelAsync(string levelName) => Engine.LoadLevelAsync(levelName);

		public static void Quit() => Engine.QuitRequested = true;
	}

	public static class Screen
	{
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public class YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal string m_Level;
		internal int m_FramesLeft = 3;

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal System.Collections.IEnumerator m_Routine;
		internal string m_Method;
		internal bool m_Done;
		internal int m_ReadyFrame;
		internal bool m_EndOfFrame;
		internal object m_Wait;
	}

	public class TextAsset : Object
	{
		readonly string m_Text;

		public TextAsset(string text) { m_Text = text; }

		public string text => m_Text;

		public override string ToString() => m_Text;
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();

		/// <summary>Host-facing: makes a prefab loadable under a path.</summary>
		public static void Register(string path, Object asset) => s_Registered[path] = asset;

		internal static void Reset() => s_Registered.Clear();

		/// <summary>A host-registered prefab, else a text file under Resources/ (path without extension).</summary>
		public static Object Load(string path)
		{
			if (s_Registered.TryGetValue(path, out Object o)) return o;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
			{
				return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}
	}

	/// <summary>Values live in one file whose place the host sets; every change is written at once.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> s_Values = new Dictionary<string, string>();
		static string s_File;

		/// <summary>Host-facing: where the preferences are kept; they are read from it now.</summary>
		public static void UseFile(string path)
		{
			s_File = path;
			s_Values.Clear();
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0) s_Values[line.Substring(0, tab)] = line.Substring(tab + 1);
			}
		}

		static void Save()
		{
			if (s_File == null) return;
			var sb = new StringBuilder();
			foreach (var kv in s_Values) sb.Append(kv.Key).Append('\t').Append(kv.Value).Append('\n');
			File.WriteAllText(s_File, sb.ToString(), Encoding.UTF8);
		}

		public static int GetInt(string key) =>
			s_Values.TryGetValue(key, out string v) && v.StartsWith("i:") && int.TryParse(v.Substring(2), out int n) ? n : 0;

		public static string GetString(string key) =>
			s_Values.TryGetValue(key, out string v) && v.StartsWith("s:") ? v.Substring(2) : string.Empty;

		public static void SetInt(string key, int value)
		{
			s_Values[key] = "i:" + value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			s_Values[key] = "s:" + (value ?? string.Empty).Replace("\n", " ");
			Save();
		}
	}

	public static class Debug
	{
		/// <summary>Host-facing: where log lines go.</summary>
		public static Action<string> Logger;

		public static void Log(object message) => Logger?.Invoke(message == null ? "Null" : message.ToString());
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.UI
{
	// The game's files name this namespace; none of them uses a type from it.
	internal static class NamespaceMarker { }
}
