// Does the engine's part for the game: registers the two scenes, boots the first one, feeds frames
// and input, and prints what the screen shows.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Runs a command-driven session on the engine. The constructor resets the Engine, sets a 1280x720
/// screen and registers the two scene builders of one Scenes instance, and Start then boots a scene
/// by name. Execute splits each typed line into a command and an optional argument, drives frames
/// through Wait, Tap, Press and the key and pause commands, and writes messages and Look's snapshot
/// to the shared writer. Look reads the running scene, and gets three private SceneControl
/// collections by reflection; both Quit and Execute's result follow Engine.QuitRequested.
/// </summary>
public sealed class GameHost
{
	/// <summary>
	/// Every message and snapshot goes to this writer; Execute flushes it after each non-blank
	/// command.
	/// </summary>
	private readonly TextWriter output;

	public GameHost(TextWriter output)
	{
		this.output = output;
		Engine.Reset();
		// Tap and Press touch at the screen centre, computed from Screen.width and Screen.height,
		// so with this resolution the point is (640, 360).
		Screen.SetResolution(1280, 720, false);
		// Both builders are methods of this one instance, so the prefabs and sound sets made in
		// its constructor are shared by every build of either scene.
		var scenes = new Scenes();
		Engine.RegisterScene("Initialize", scenes.BuildInitialize);
		Engine.RegisterScene("Game", scenes.BuildGame);
	}

	public bool Quit { get { return Engine.QuitRequested; } }

	public void Start(string scene)
	{
		Engine.Boot(scene);
	}

	/// <summary>Runs frames for the given seconds of game time at the current frame rate.</summary>
	public void Wait(float seconds)
	{
		// Adds Engine.Step after each frame, so at a step of 1/60, "wait 1" runs about 60 frames;
		// zero or negative seconds run none, and the loop stops early once quit is requested.
		for (float t = 0f; t < seconds && !Engine.QuitRequested; t += Engine.Step) {
			Engine.Frame();
		}
	}

	/// <summary>Runs one command; answers false when the program should end.</summary>
	public bool Execute(string line)
	{
		// Empty entries are dropped, so "  tap   3 " gives ["tap", "3"]; any words after the
		// second are ignored, and a blank line returns true without flushing.
		var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return true;
		}
		var argument = words.Length > 1 ? words[1] : null;
		switch (words[0]) {
		case "wait":
			// With no argument it waits one second; an unparsable number throws FormatException
			// out of Execute.
			Wait(float.Parse(argument ?? "1", CultureInfo.InvariantCulture));
			break;
		case "tap":
			// With no argument it taps once.
			Tap(argument == null ? 1 : int.Parse(argument, CultureInfo.InvariantCulture));
			break;
		case "press":
			Press(argument);
			break;
		case "key":
			// Only "escape" is known; after the key press, one frame runs.
			if (argument != "escape") {
				output.WriteLine("unknown key: " + argument);
				break;
			}
			Engine.PressKey(KeyCode.Escape);
			Engine.Frame();
			break;
		case "pause":
		case "resume":
			// Both commands share this branch; the flag is true only for "pause", and one frame
			// follows.
			Engine.SendPause(words[0] == "pause");
			Engine.Frame();
			break;
		case "look":
			output.Write(Look());
			break;
		case "quit":
			// Execute returns false afterwards only if Engine.QuitRequested has become true.
			Application.Quit();
			break;
		default:
			output.WriteLine("unknown command: " + words[0]);
			break;
		}
		output.Flush();
		return !Engine.QuitRequested;
	}

	/// <summary>Touches the game field N times, a frame apart.</summary>
	public void Tap(int count)
	{
		var touch = GameObject.Find("GameTouch");
		if (touch == null) {
			output.WriteLine("the field takes no touch now");
			return;
		}
		// A count of zero or less taps nothing; the object's position is read again before each
		// touch.
		for (int i = 0; i < count; i++) {
			var p = touch.transform.position;
			UICamera.Touch(touch, new Vector2(Screen.width / 2f, Screen.height / 2f), p);
			Engine.Frame();
		}
	}

	/// <summary>Presses the button of that name on screen, then runs a frame.</summary>
	public bool Press(string name)
	{
		var button = name == null ? null : GameObject.Find(name);
		// Fails with one message, and runs no frame, when name is null, no object has that name,
		// or UICamera.Touch returns false.
		if (button == null || !UICamera.Touch(button, new Vector2(Screen.width / 2f, Screen.height / 2f), button.transform.position)) {
			output.WriteLine("no button " + name + " on screen");
			return false;
		}
		Engine.Frame();
		return true;
	}

	private static object Field(object target, string name)
	{
		// GetField returns null for an unknown name, so the named field must exist on the runtime
		// type or GetValue throws NullReferenceException.
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
	}

	/// <summary>What the screen shows.</summary>
	public string Look()
	{
		var sb = new StringBuilder();
		sb.AppendLine("scene: " + Application.loadedLevelName);
		var panels = new StringBuilder();
		foreach (var go in GameObject.FindObjectsOfType<UIPanel>()) {
			panels.Append(' ').Append(go.name);
		}
		sb.AppendLine("panels:" + panels);
		foreach (var label in GameObject.FindObjectsOfType<UILabel>()) {
			// Skips empty labels and labels under a GenericDialog, because the open dialog is
			// listed on its own line below; newlines print as " / ".
			if (!string.IsNullOrEmpty(label.text) && label.GetComponentInParent<GenericDialog>() == null) {
				sb.AppendLine("  " + label.name + ": " + label.text.Replace("\n", " / "));
			}
		}
		var control = GameObject.FindObjectOfType<SceneControl>();
		if (control != null) {
			var dialog = control.genericDialog;
			if (dialog.isOpen) {
				var line = new StringBuilder("dialog:");
				foreach (var label in dialog.GetComponentsInChildren<UILabel>()) {
					// Message labels, marked by GenericDialogContentText, are quoted, and other
					// labels such as button captions are bracketed, in child order.
					line.Append(label.GetComponent<GenericDialogContentText>() != null ? " \"" + label.text + "\"" : " [" + label.text + "]");
				}
				sb.AppendLine(line.ToString());
			}
			// Two decimals, so a value of 0.5 prints as "0.50".
			sb.AppendLine("bar: " + control.barReinforce.value.ToString("F2", CultureInfo.InvariantCulture));
			// A field that is null or not an ICollection counts as 0.
			var enemies = Field(control, "fieldUnitEnemy") as ICollection;
			var allies = Field(control, "fieldUnitPlayer") as ICollection;
			var coins = Field(control, "listAnmKoban") as ICollection;
			sb.AppendLine(string.Format("field: enemies {0}, allies {1}, coins {2}",
				enemies == null ? 0 : enemies.Count, allies == null ? 0 : allies.Count, coins == null ? 0 : coins.Count));
		}
		var bgm = SoundBGM.Instance;
		if (bgm != null) {
			var playing = new StringBuilder();
			foreach (var source in bgm.GetComponents<AudioSource>()) {
				if (source.isPlaying) {
					playing.Append(' ').Append(source.clip.name);
				}
			}
			// Lists the clip of each playing source, or " none" when no source plays.
			sb.AppendLine("bgm:" + (playing.Length > 0 ? playing.ToString() : " none"));
		}
		var ad = AdvertiseView.GetObjectInScene();
		if (ad != null) {
			sb.AppendLine(ad.IsAdView ? string.Format("banner: shown {0}x{1}", ad.BannerArea.width, ad.BannerArea.height) : "banner: none");
		}
		return sb.ToString();
	}
}
