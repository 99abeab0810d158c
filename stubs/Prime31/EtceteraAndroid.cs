// Stand-in for Prime31's Etcetera plugin (EtceteraAndroid): no native dialog; an alert is printed and recorded.
using System;
using System.Collections.Generic;

public static class EtceteraAndroid
{
	// Every alert shown, as "title|message".
	public static readonly List<string> Alerts = new List<string>();

	public static void showAlert(string title, string message, string positiveButton)
	{
		Console.WriteLine("[Alert] " + title + ": " + message);
		Alerts.Add(title + "|" + message);
	}
}
