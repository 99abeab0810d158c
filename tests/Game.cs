using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

// The scenes share the engine's static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as `dotnet run --project host` starts it, on a data folder of its own,
/// driven by the host's typed commands. Disposing it quits the run; a new Game on the same
/// folder is the next run.
/// </summary>
public class Game : IDisposable
{
	public readonly string data;

	public Game(string data = null, string language = null, string reachability = null)
	{
		this.data = data ?? Directory.CreateTempSubdirectory("blackjack").FullName;
		Environment.SetEnvironmentVariable("BLACKJACK_DATA", this.data);
		Environment.SetEnvironmentVariable("BLACKJACK_LANGUAGE", language);
		Environment.SetEnvironmentVariable("BLACKJACK_REACHABILITY", reachability);
		FlurryAndroid.Events.Clear();
		EtceteraAndroid.Alerts.Clear();
		Application.OpenedURLs.Clear();
		GameHost.Start();
	}

	/// <summary>Runs the commands in order and returns what they printed.</summary>
	public string Do(params string[] commands)
	{
		StringBuilder output = new StringBuilder();
		foreach (string command in commands) {
			output.AppendLine(GameHost.Execute(command));
		}
		return output.ToString();
	}

	/// <summary>From the start to the menu, past the splash ad.</summary>
	public string ToMenu()
	{
		return Do("wait 6");
	}

	/// <summary>From the start to the table's bet screen: Play, then Skip on the loading screen.</summary>
	public string ToTable()
	{
		return Do("wait 6", "tap PlayButton", "wait 3", "tap SkipButton", "wait 8");
	}

	/// <summary>The text shown now on the object whose path (as `show` prints it) ends with path; null if none.</summary>
	public string Shown(string path)
	{
		foreach (string line in Do("show").Split('\n')) {
			int at = line.IndexOf(path + ": ");
			if (at >= 0) {
				return line.Substring(at + path.Length + 2).TrimEnd('\r');
			}
		}
		return null;
	}

	/// <summary>Stacks the dealer's shoe: these cards come first, in dealing order, then tens.</summary>
	public static void Stack(params Card.CARDVALUE[] values)
	{
		System.Collections.Generic.List<Card.LOGCARD> shoe = new System.Collections.Generic.List<Card.LOGCARD>();
		foreach (Card.CARDVALUE value in values) {
			shoe.Add(new Card.LOGCARD(Card.CARDCOLOR.pique, value));
		}
		for (int i = 0; i < 20; i++) {
			shoe.Add(new Card.LOGCARD(Card.CARDCOLOR.pique, Card.CARDVALUE.dix));
		}
		GameManager.manager.dealersShoe = shoe;
	}

	public void Dispose()
	{
		GameHost.Stop();
	}
}
