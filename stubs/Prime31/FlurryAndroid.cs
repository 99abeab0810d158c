// Stand-in for Prime31's Flurry analytics plugin (FlurryAndroid): records each call, and prints it while logging is enabled.
using System;
using System.Collections.Generic;

public static class FlurryAndroid
{
	// Every call, e.g. "logEvent HAND_GAIN {GAIN=12, HANDS_PLAYED=3}" or "logEvent HAND timed".
	public static readonly List<string> Events = new List<string>();
	private static bool logEnabled;

	public static void onStartSession(string apiKey)
	{
		Record("onStartSession " + apiKey);
	}

	public static void onEndSession()
	{
		Record("onEndSession");
	}

	public static void setUserID(string userId)
	{
		Record("setUserID " + userId);
	}

	public static void setLogEnabled(bool enable)
	{
		logEnabled = enable;
		Record("setLogEnabled " + enable);
	}

	public static void logEvent(string eventName, bool isTimed)
	{
		Record("logEvent " + eventName + (isTimed ? " timed" : ""));
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> pair in parameters)
		{
			pairs.Add(pair.Key + "=" + pair.Value);
		}
		Record("logEvent " + eventName + " {" + string.Join(", ", pairs) + "}" + (isTimed ? " timed" : ""));
	}

	public static void endTimedEvent(string eventName)
	{
		Record("endTimedEvent " + eventName);
	}

	private static void Record(string call)
	{
		Events.Add(call);
		if (logEnabled) Console.WriteLine("[Flurry] " + call);
	}
}
