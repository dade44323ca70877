using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>Runs the game through the host in a fresh data folder, as a new program would.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string folder = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter output = new StringWriter();
	protected GameHost host;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		UnityEngine.Random.InitState(7);
		System.Console.SetOut(output);
	}

	/// <summary>Starts the program anew: fresh statics, as a new process has.</summary>
	protected void Launch(string scene = "Initialize", float seconds = 3f)
	{
		AppInitialize.isInitialize = false;
		App.lang639 = string.Empty;
		host = new GameHost(output);
		host.Start(scene);
		host.Wait(seconds);
	}

	/// <summary>Launches, declines the first-run sign-in offer and waits for the title.</summary>
	protected void LaunchToTitle()
	{
		Launch();
		if (Dialog.isOpen) {
			Press("btnNo");
			host.Wait(0.5f);
		}
	}

	protected void Press(string name)
	{
		Xunit.Assert.True(host.Press(name), output.ToString());
	}

	/// <summary>Declines the first-run offer, presses Start and waits for the field.</summary>
	protected void StartGame()
	{
		LaunchToTitle();
		Press("btnStart");
		host.Wait(2f);
	}

	/// <summary>A private field of SceneControl, as the play field's own state.</summary>
	protected T Private<T>(string name)
	{
		return (T)typeof(SceneControl).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Control);
	}

	protected SceneControl Control { get { return GameObject.FindObjectOfType<SceneControl>(); } }
	protected GenericDialog Dialog { get { return Control.genericDialog; } }

	protected static bool Shown(string name)
	{
		var go = GameObject.Find(name);
		return go != null && go.activeInHierarchy;
	}

	public void Dispose()
	{
		Engine.Reset();
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
		Environment.SetEnvironmentVariable("SOCIAL_SIGNIN", null);
		if (Directory.Exists(folder)) {
			Directory.Delete(folder, true);
		}
	}
}
