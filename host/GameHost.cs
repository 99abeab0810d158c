using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Plays the Unity player's part: starts the stand-in server, registers the scenes, loads the
/// splash, plays the push device, and runs typed commands (tap, drag, touch, click, wait, show,
/// quit). Game time advances only through `wait`.
/// </summary>
public static class GameHost
{
	public static StandInServer Server { get; private set; }

	/// <summary>
	/// Starts the server (port: BLACKJACK_SERVER_PORT, 0 = a free one), seeds Random
	/// (BLACKJACK_SEED, default 1, so that a run is the same each time), registers the scenes,
	/// loads scene 0, runs its first frame, then registers the push device.
	/// </summary>
	public static void Start()
	{
		Engine.Reset();
		int seed;
		UnityEngine.Random.seed = int.TryParse(Environment.GetEnvironmentVariable("BLACKJACK_SEED"), out seed) ? seed : 1;
		int port;
		int.TryParse(Environment.GetEnvironmentVariable("BLACKJACK_SERVER_PORT"), out port);
		Server = StandInServer.Start(port);
		Server.RequestReceived += delegate(string request) { Console.WriteLine("[Server] " + request); };
		Engine.RegisterScene(0, SceneSplash.Name, SceneSplash.Build);
		Engine.RegisterScene(1, SceneMenu.Name, SceneMenu.Build);
		Engine.RegisterScene(2, "Main", SceneMain.Build);
		Application.LoadLevel(0);
		Engine.Run(Engine.FrameStep);
		PushDevice.Register();
	}

	/// <summary>Ends the run as the player does: OnApplicationQuit, then the server stops and every object goes.</summary>
	public static void Stop()
	{
		Engine.Quit();
		if (Server != null) {
			Server.Stop();
			Server = null;
		}
		Engine.Reset();
	}

	/// <summary>Runs one typed command; prints its output (if any) and returns it.</summary>
	public static string Execute(string commandLine)
	{
		string output;
		try {
			output = Run(commandLine.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
		}
		catch (Exception e) {
			output = "[Exception] " + e.GetType().Name + ": " + e.Message + Where(e);
		}
		if (output.Length > 0) {
			Console.WriteLine(output);
		}
		return output;
	}

	static string Run(string[] args)
	{
		if (args.Length == 0) {
			return string.Empty;
		}
		switch (args[0]) {
			case "tap":
				if (args.Length != 2) {
					return "error: usage: tap NAME";
				}
				return Tap(args[1]);
			case "drag":
				if (args.Length != 3) {
					return "error: usage: drag NAME TARGET";
				}
				return Drag(args[1], args[2]);
			case "touch":
			case "click": {
				float x, y;
				if (args.Length != 3 || !Number(args[1], out x) || !Number(args[2], out y)) {
					return "error: usage: " + args[0] + " X Y";
				}
				if (args[0] == "touch") {
					Engine.Touch(x, y);
				}
				else {
					Engine.Click(x, y);
				}
				return string.Empty;
			}
			case "wait": {
				float seconds;
				if (args.Length != 2 || !Number(args[1], out seconds) || seconds < 0) {
					return "error: usage: wait SECONDS";
				}
				Engine.Run(seconds);
				return string.Empty;
			}
			case "show":
				return Show();
			case "quit":
				return string.Empty;
			default:
				return "error: unknown command '" + args[0] + "' (tap, drag, touch, click, wait, show, quit)";
		}
	}

	static string Tap(string name)
	{
		UIButton button = FindButton(name);
		if (button == null) {
			return Find(name) == null ? "error: no live object named '" + name + "'" : "error: '" + name + "' is not a button";
		}
		if (!button.Tap()) {
			return "error: '" + name + "' is inactive or disabled";
		}
		return string.Empty;
	}

	static string Drag(string name, string targetName)
	{
		UIButton button = FindButton(name);
		if (button == null) {
			return Find(name) == null ? "error: no live object named '" + name + "'" : "error: '" + name + "' is not a button";
		}
		GameObject target = Find(targetName);
		if (target == null) {
			return "error: no live object named '" + targetName + "'";
		}
		if (!button.DragTo(target)) {
			return "error: '" + name + "' is inactive or disabled";
		}
		return string.Empty;
	}

	/// <summary>The scene, the credits, the text of every active SpriteText and what OnGUI drew.</summary>
	static string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("Scene: ").Append(Application.loadedLevelName).Append('\n');
		sb.Append("Credits: ").Append(CreditsManager.manager ? CreditsManager.manager.credits.ToString(CultureInfo.InvariantCulture) : "-");
		foreach (GameObject go in Engine.LiveObjects()) {
			if (!go.activeInHierarchy) {
				continue;
			}
			foreach (SpriteText text in go.GetComponents<SpriteText>()) {
				if (text.enabled && text.Text.Length > 0) {
					sb.Append('\n').Append("  ").Append(Path(go)).Append(": ").Append(text.Text.Replace("\n", "\\n"));
				}
			}
		}
		foreach (string drawn in GUI.Drawn) {
			sb.Append('\n').Append("  GUI ").Append(drawn);
		}
		return sb.ToString();
	}

	/// <summary>
	/// The newest live object called name (or name + "(Clone)", as Instantiate names copies),
	/// active ones first; "Parent/Child" picks a child of a named parent.
	/// </summary>
	public static GameObject Find(string name)
	{
		return Find(name, null);
	}

	static UIButton FindButton(string name)
	{
		GameObject go = Find(name, typeof(UIButton));
		return go != null ? go.GetComponent<UIButton>() : null;
	}

	static GameObject Find(string name, Type withComponent)
	{
		string parent = null;
		int slash = name.LastIndexOf('/');
		if (slash > 0) {
			parent = name.Substring(0, slash);
			name = name.Substring(slash + 1);
		}
		GameObject found = null;
		foreach (GameObject go in Engine.LiveObjects()) {
			if (go.name != name && go.name != name + "(Clone)") {
				continue;
			}
			if (parent != null && (go.transform.parent == null || !Matches(go.transform.parent.gameObject, parent))) {
				continue;
			}
			if (withComponent != null && go.GetComponent(withComponent) == null) {
				continue;
			}
			if (found == null || go.activeInHierarchy || !found.activeInHierarchy) {
				found = go;
			}
		}
		return found;
	}

	static bool Matches(GameObject go, string path)
	{
		int slash = path.LastIndexOf('/');
		string name = slash >= 0 ? path.Substring(slash + 1) : path;
		if (go.name != name && go.name != name + "(Clone)") {
			return false;
		}
		if (slash < 0) {
			return true;
		}
		return go.transform.parent != null && Matches(go.transform.parent.gameObject, path.Substring(0, slash));
	}

	static string Path(GameObject go)
	{
		return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
	}

	static bool Number(string s, out float value)
	{
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	/// <summary>Where in the game's code an exception was thrown, e.g. " (at Menu.Start)".</summary>
	static string Where(Exception e)
	{
		System.Diagnostics.StackFrame[] frames = new System.Diagnostics.StackTrace(e, false).GetFrames();
		foreach (System.Diagnostics.StackFrame frame in frames) {
			System.Reflection.MethodBase m = frame.GetMethod();
			if (m != null && m.DeclaringType != null && m.DeclaringType.Assembly == typeof(Menu).Assembly) {
				return " (at " + m.DeclaringType.Name + "." + m.Name + ")";
			}
		}
		return string.Empty;
	}
}
