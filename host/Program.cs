using System;

/// <summary>
/// The start: builds the game, then runs the typed commands of standard input, one a line, until
/// `quit` or the end of the input.
/// </summary>
public static class Program
{
	public static void Main()
	{
		GameHost.Start();
		string line;
		while ((line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) {
				continue;
			}
			if (Console.IsInputRedirected) {
				Console.WriteLine("> " + line);
			}
			GameHost.Execute(line);
			if (line == "quit") {
				break;
			}
		}
		GameHost.Stop();
	}
}
