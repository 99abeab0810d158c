// Stand-in for the native side of the Prime31 plugins: like a device, it sends their answers back on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Prime31Answers : MonoBehaviour
{
	private static Prime31Answers runner;
	// Each answer with the frame in which it was asked for; it is sent in a later frame.
	private readonly List<KeyValuePair<int, Action>> answers = new List<KeyValuePair<int, Action>>();

	public static void Later(Action answer)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("Prime31Answers");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<Prime31Answers>();
		}
		runner.answers.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
	}

	void Update()
	{
		while (answers.Count > 0 && answers[0].Key < Time.frameCount)
		{
			Action answer = answers[0].Value;
			answers.RemoveAt(0);
			answer();
		}
	}
}
