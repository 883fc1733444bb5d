using System;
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
