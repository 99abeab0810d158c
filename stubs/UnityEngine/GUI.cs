// Stand-in for Unity's immediate GUI (UnityEngine): GUI and GUILayout calls are recorded as text lines; GUI.Button answers the host's clicks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIContent
	{
		public string text = "";
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		/// <summary>
		/// Gives a new empty GUIContent on each read, while Unity's GUIContent.none is one shared
		/// instance.
		/// </summary>
		public static GUIContent none { get { return new GUIContent(); } }
	}

	[Serializable]
	public class GUIStyle
	{
		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	public static class GUI
	{
		// What OnGUI drew in the last completed frame, one line a call, e.g. "Label 10,10,100,20 Hello".
		public static List<string> Drawn = new List<string>();

		static readonly List<string> drawing = new List<string>();
		static Vector2? pendingClick, click;
		internal static readonly Stack<Vector2> origins = new Stack<Vector2>();

		public static void DrawTexture(Rect position, Texture image)
		{
			Record("DrawTexture", position, image == null ? "null" : image.name != "" ? image.name : "texture");
		}

		public static void Label(Rect position, GUIContent content) { Record("Label", position, content.text); }

		public static bool Button(Rect position, GUIContent content) { return Button(position, content, GUIStyle.none); }
		// True in the frame in which the host's click falls inside the rect.
		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			Rect r = Record("Button", position, content.text);
			return click.HasValue && r.Contains(click.Value);
		}


		internal static Rect Record(string kind, Rect position, string text)
		{
			Vector2 o = origins.Count > 0 ? origins.Peek() : Vector2.zero;
			Rect r = new Rect(position.x + o.x, position.y + o.y, position.width, position.height);
			drawing.Add(kind + " " + r + (string.IsNullOrEmpty(text) ? "" : " " + text));
			return r;
		}

		internal static void QueueClick(float x, float y) { pendingClick = new Vector2(x, y); }

		internal static void BeginFrame()
		{
			drawing.Clear();
			origins.Clear();
			click = pendingClick;
			pendingClick = null;
		}

		internal static void EndFrame()
		{
			Drawn.Clear();
			Drawn.AddRange(drawing);
			click = null;
		}

		internal static void ResetState()
		{
			Drawn.Clear();
			drawing.Clear();
			origins.Clear();
			pendingClick = click = null;
		}
	}

	public static class GUILayout
	{
		static readonly Stack<Rect> areas = new Stack<Rect>();

		public static void BeginArea(Rect screenRect)
		{
			Vector2 o = GUI.origins.Count > 0 ? GUI.origins.Peek() : Vector2.zero;
			Rect r = new Rect(screenRect.x + o.x, screenRect.y + o.y, screenRect.width, screenRect.height);
			areas.Push(r);
			GUI.origins.Push(new Vector2(r.x, r.y));
		}

		public static void EndArea()
		{
			if (areas.Count > 0) areas.Pop();
			if (GUI.origins.Count > 0) GUI.origins.Pop();
		}

		/// <summary>
		/// Gives back the position it was given, so the view never scrolls here; Unity's returns
		/// the position as changed by the user's drag or wheel.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
		public static void EndScrollView() { }

		// Laid out in the current area, recorded with the area's rect.
		public static void Box(GUIContent content, GUIStyle style)
		{
			Rect area = areas.Count > 0 ? areas.Peek() : new Rect(0, 0, Screen.width, Screen.height);
			Vector2 o = GUI.origins.Count > 0 ? GUI.origins.Peek() : Vector2.zero;
			GUI.Record("Box", new Rect(area.x - o.x, area.y - o.y, area.width, area.height), content.text);
		}
	}
}
