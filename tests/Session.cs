using System;
using System.Linq;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A host session as the README starts it, with its output kept and its preferences in a temporary file.</summary>
public sealed class Session : IDisposable
{
	public readonly StringWriter Output = new StringWriter();
	public readonly string Prefs;
	public readonly GameHost Host;
	readonly bool OwnPrefs;

	public Session(bool android = false, bool gm = false, string prefs = null)
	{
		OwnPrefs = prefs == null;
		Prefs = prefs ?? Path.GetTempFileName();
		Host = new GameHost(Output, android, gm, Prefs);
		Host.Start();
	}

	public void Run(params string[] commands)
	{
		foreach (string c in commands) Host.Run(c);
	}

	public string Show() => Host.Show();

	public void Dispose()
	{
		Assert.Empty(Engine.Errors);
		if (OwnPrefs) File.Delete(Prefs);
	}
}

public static class SessionPlay
{
	/// <summary>Enters a map through MnGameManager.EnterScene, as the map panel's start does, and waits for it to play.</summary>
	public static void EnterMap(this Session s, string id)
	{
		s.Run("wait 0.5");
		MnGameManager.GameNode.EnterScene(id);
		s.Run("wait 1.5");
	}

	/// <summary>Turns the view to a point with the mouse, as a player would, then lets the eye's ray follow.</summary>
	public static void LookAt(this Session s, Vector3 target, float wait = 0.2f)
	{
		Vector3 d = target - MnEyeRaycast.EyeRaycastNode.transform.position;
		float yaw = (float)(System.Math.Atan2(d.x, d.z) * 180 / System.Math.PI);
		float pitch = (float)(-System.Math.Atan2(d.y, System.Math.Sqrt(d.x * d.x + d.z * d.z)) * 180 / System.Math.PI);
		Vector3 look = MnInputManager.MnInputNode.LookEulerAngles;
		float dyaw = ((yaw - look.y) % 360 + 540) % 360 - 180;
		s.Run(Inv("axis Mouse X {0}", dyaw / 15), Inv("axis Mouse Y {0}", (look.x - pitch) / 15), Inv("wait {0}", wait));
	}

	/// <summary>Looks at an active object by name and presses OK, as a player presses a panel's button.</summary>
	public static void Click(this Session s, string name)
	{
		s.LookAt(GameObject.Find(name).transform.position);
		s.Run("press K 0.1", "wait 0.4");
	}

	public static string Inv(string format, params object[] args) => string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args);

	/// <summary>A component on the scene object of that name, active or not.</summary>
	public static T Find<T>(string name) where T : Component => Engine.Objects.First(o => o.name == name).GetComponent<T>();

	/// <summary>Every component of a type on the scene's active objects.</summary>
	public static System.Collections.Generic.List<T> All<T>() where T : Component
	{
		var list = new System.Collections.Generic.List<T>();
		foreach (GameObject go in Engine.Objects)
		{
			if (!go.activeInHierarchy) continue;
			foreach (Component c in go.m_Components)
			{
				if (c is T t) list.Add(t);
			}
		}
		return list;
	}

	public static MnWeaponNode Weapon => MnUserControl.UserConNode.UserCharacterNode.IsWeaponNode.NodeState;
}
