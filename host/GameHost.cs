using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The start: does the engine's part for the game. It builds the prefabs and scene Load, hands the
/// scene builders to the engine stand-in, runs frames at a fixed step and takes the typed commands
/// press, axis, head, wait, show and quit.
/// </summary>
public sealed class GameHost
{
	public const float Step = 1f / 30f;

	static readonly HashSet<string> Buttons = new HashSet<string>
	{
		"Mouse0", "Mouse1", "Mouse2", "ConfirmJoystick", "BackJoystick", "MenuJoystick", "KeyU", "KeyD", "KeyL", "KeyR",
	};

	readonly TextWriter Out;
	readonly bool Android;
	readonly bool Gm;
	readonly string PrefsFile;

	public GameHost(TextWriter output, bool android, bool gm, string prefsFile)
	{
		Out = output;
		Android = android;
		Gm = gm;
		PrefsFile = prefsFile;
	}

	/// <summary>Options: --android, --gm, --prefs FILE.</summary>
	public static GameHost FromArgs(string[] args, TextWriter output)
	{
		bool android = false, gm = false;
		string prefs = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--android") android = true;
			else if (args[i] == "--gm") gm = true;
			else if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
			else throw new ArgumentException("unknown option " + args[i] + " (options: --android, --gm, --prefs FILE)");
		}
		return new GameHost(output, android, gm, prefs);
	}

	/// <summary>Starts a session: the engine and the game's statics start clean, then scene Load is built.</summary>
	public void Start()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		MnGameData.DataNode = null;
		MnUI_LangProperty.AllUiLangList.Clear();
		UnityEngine.Random.InitState(1);
		Debug.Logger = line => Out.WriteLine("log: " + line);
		Application.platform = Android ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer;
		PlayerPrefs.UseFile(PrefsFile);
		MojingSDK.cur_GlassKey = Mojing.glassesKeyList[0];
		Mojing.SDK.GlassesKey = Mojing.glassesKeyList[0];
		Mojing.SDK.headPose.Orientation = Quaternion.identity;
		Engine.SetFrameStep(Step);
		// The project's script execution order: spawn points reset themselves before the scene turns them on.
		Engine.SetExecutionOrder(typeof(MnPointCreateMonsterProperty), -100);
		Prefabs.BuildAll();
		Engine.AddScene("Load", Scenes.Load);
		Engine.AddScene("S01", Scenes.S01);
		Engine.SceneLoaded += name =>
		{
			if (Gm) MnInputManager.MnInputNode.IsGM = true;
		};
		Engine.LoadScene("Load");
	}

	public static int FramesFor(float seconds) => Math.Max(1, (int)Math.Round(seconds / Step));

	public void Frames(int n)
	{
		for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Step();
	}

	/// <summary>Runs one command; false once the game has quit or the command was quit.</summary>
	public bool Run(string line)
	{
		string[] t = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (t.Length == 0 || t[0].StartsWith("#")) return !Engine.QuitRequested;
		switch (t[0])
		{
			case "press":
				if (t.Length < 2 || !(Array.IndexOf(Enum.GetNames(typeof(KeyCode)), t[1]) >= 0 || Buttons.Contains(t[1])))
				{
					Out.WriteLine("press: unknown key or button " + (t.Length > 1 ? t[1] : string.Empty));
					break;
				}
				Input.SetHeld(t[1], true);
				Frames(FramesFor(t.Length > 2 ? Number(t[2]) : Step));
				Input.SetHeld(t[1], false);
				Frames(1);
				break;
			case "axis":
				int n = t.Length > 1 && t[1] == "Mouse" ? 3 : 2;
				if (t.Length <= n)
				{
					Out.WriteLine("axis: NAME VALUE [SECONDS]");
					break;
				}
				string axis = n == 3 ? "Mouse " + t[2] : t[1];
				Input.SetAxis(axis, Number(t[n]));
				Frames(FramesFor(t.Length > n + 1 ? Number(t[n + 1]) : Step));
				Input.SetAxis(axis, 0f);
				break;
			case "head":
				if (t.Length < 3)
				{
					Out.WriteLine("head: YAW PITCH");
					break;
				}
				Mojing.SDK.headPose.Orientation = Quaternion.Euler(Number(t[2]), Number(t[1]), 0);
				break;
			case "wait":
				Frames(FramesFor(t.Length > 1 ? Number(t[1]) : Step));
				break;
			case "show":
				Out.Write(Show());
				break;
			case "quit":
				return false;
			default:
				Out.WriteLine("unknown command " + t[0] + " (press, axis, head, wait, show, quit)");
				break;
		}
		if (Engine.QuitRequested) Out.WriteLine("quit");
		return !Engine.QuitRequested;
	}

	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>The scene, game state, player position and yaw, what the eye is on, then every active panel and label.</summary>
	public string Show()
	{
		var sb = new StringBuilder();
		string state = MnGameManager.GameNode != null ? MnGameManager.GameNode.State.ToString() : "-";
		sb.Append("scene ").Append(Application.loadedLevelName).Append("  state ").Append(state).Append('\n');
		if (MnUserControl.UserConNode != null)
		{
			Transform p = MnUserControl.UserConNode.transform;
			sb.AppendFormat(CultureInfo.InvariantCulture, "player {0} yaw {1:F0}\n", p.position, p.eulerAngles.y);
		}
		if (MnEyeRaycast.EyeRaycastNode != null && MnEyeRaycast.EyeRaycastNode.TargetHit.collider != null)
		{
			RaycastHit hit = MnEyeRaycast.EyeRaycastNode.TargetHit;
			sb.AppendFormat(CultureInfo.InvariantCulture, "look {0} {1:F1}m\n", PathOf(hit.collider.transform), hit.distance);
		}
		foreach (GameObject go in Engine.Objects)
		{
			if (go.activeInHierarchy && go.GetComponent<MnUIProperty>() != null) sb.Append("panel ").Append(Bare(go.name)).Append('\n');
		}
		foreach (GameObject go in Engine.Objects)
		{
			UILabel label = go.GetComponent<UILabel>();
			if (label == null || !go.activeInHierarchy || string.IsNullOrEmpty(label.text)) continue;
			sb.Append("label ").Append(PathOf(go.transform)).Append(": ").Append(label.text.Replace("\n", " | ")).Append('\n');
		}
		return sb.ToString();
	}

	static string Bare(string name) => name.Replace("(Clone)", string.Empty);

	/// <summary>The object's name under the panel or top object that holds it.</summary>
	static string PathOf(Transform t)
	{
		Transform owner = t;
		while (owner.parent != null && owner.GetComponent<MnUIProperty>() == null) owner = owner.parent;
		return owner == t ? Bare(t.name) : Bare(owner.name) + "/" + Bare(t.name);
	}
}
