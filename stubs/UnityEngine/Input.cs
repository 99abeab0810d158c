// Stand-in for Unity's touch input (UnityEngine): one-finger taps queued by the host through Engine.Touch.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		internal int finger;
		internal Vector2 pos;
		internal TouchPhase touchPhase;
		public int fingerId { get { return finger; } }
		public Vector2 position { get { return pos; } }
		public TouchPhase phase { get { return touchPhase; } }
	}

	public static class Input
	{
		static readonly Queue<Vector2> taps = new Queue<Vector2>();
		static Touch[] current = new Touch[0];

		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static Touch GetTouch(int index) { return current[index]; }

		internal static void QueueTap(float x, float y) { taps.Enqueue(new Vector2(x, y)); }

		// A tap is Began for one frame, Ended the next, then no touch for a frame before the next tap.
		internal static void NextFrame()
		{
			if (current.Length == 1 && current[0].touchPhase == TouchPhase.Began)
				current[0].touchPhase = TouchPhase.Ended;
			else if (current.Length == 1)
				current = new Touch[0];
			else if (taps.Count > 0)
				current = new Touch[] { new Touch { finger = 0, pos = taps.Dequeue(), touchPhase = TouchPhase.Began } };
		}

		internal static void ResetState()
		{
			taps.Clear();
			current = new Touch[0];
		}
	}
}
