// Stand-in for Unity's engine loop (UnityEngine): the frame loop, object lifecycle, messages, Destroy and scene loading, driven from outside by Engine.
//
// Rules of this stand-in:
// - Frame order: wait for pending WWW; Input; Start of components not yet started; Update; coroutines; Invokes due;
//   Animation and AudioSource advance; OnGUI; end of frame: pending Destroy, then pending LoadLevel.
//   Time.time grows by FrameStep at the start of each frame; Time.deltaTime is FrameStep.
// - Awake (then OnEnable) runs when a component's object is active in the hierarchy: at once for AddComponent
//   and SetActive, after build() returns for objects made by a scene's build (like Unity loading a scene, so the
//   build may fill Inspector fields after AddComponent), after the whole copy is made for Instantiate.
//   Objects that are inactive never run: no Awake, Start, Update, OnGUI or coroutines; deactivation calls
//   OnDisable and stops the object's coroutines. Invokes fire on any live component.
// - Prefabs: Engine.NewPrefab(name) makes a prefab root; it and every object under it is an asset (its
//   activeInHierarchy is false): no Awake, Start, Update, OnGUI, messages or coroutines; not in LiveObjects()
//   nor found by GameObject.Find; LoadLevel leaves it. Instantiate(prefab) gives a live, active deep copy whose
//   Awake runs. Instantiate of a live object copies its active flag, as in Unity.
// - Callbacks that throw are logged with Debug.LogError and the frame goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float FrameStep = 0.02f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Behaviour> tickers = new List<Behaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		static int pendingLevel = -1;
		static bool building, inFrame, loading;
		internal static double now;
		internal static int frames;
		internal const double Epsilon = 1e-5;

		public static void RegisterScene(int index, string name, Action build)
		{
			scenes[index] = new KeyValuePair<string, Action>(name, build);
		}

		public static void Run(float seconds)
		{
			int n = Math.Max(1, (int)Math.Round(seconds / FrameStep));
			for (int i = 0; i < n; i++) Frame();
		}

		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			tickers.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroy.Clear();
			scenes.Clear();
			pendingLevel = -1;
			now = 0;
			frames = 0;
			Application.ResetState();
			GUI.ResetState();
			Input.ResetState();
			PlayerPrefs.ResetState();
			WWW.ResetState();
			Resources.ResetState();
			Screen.ResetState();
			SystemInfo.ResetState();
		}

		public static void Quit()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && !mb.gameObject.InPrefab) Messages.Call(mb, mb.info.OnApplicationQuit);
			// Then the player tears the objects down, as Unity does on quit: OnDisable, OnDestroy.
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.InPrefab && go.transform.parentTransform == null) DestroyNow(go);
		}

		// Live objects, inactive ones included, prefabs excluded.
		public static List<GameObject> LiveObjects()
		{
			return objects.FindAll(go => !go.destroyed && !go.InPrefab);
		}

		// A prefab root: build the prefab by adding children and components to it.
		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.prefabRoot = true;
			return go;
		}

		public static void Touch(float x, float y) { Input.QueueTap(x, y); }
		public static void Click(float x, float y) { GUI.QueueClick(x, y); }

		static void Frame()
		{
			inFrame = true;
			frames++;
			now += FrameStep;
			WWW.WaitPending();
			Input.NextFrame();

			MonoBehaviour[] mbs = behaviours.ToArray();
			foreach (MonoBehaviour mb in mbs)
			{
				if (mb.destroyed || mb.started || !mb.isOn) continue;
				mb.started = true;
				Messages.Call(mb, mb.info.Start);
			}
			foreach (MonoBehaviour mb in mbs)
				if (!mb.destroyed && mb.started && mb.isOn) Messages.Call(mb, mb.info.Update);

			RunCoroutines();
			RunInvokes();

			foreach (Behaviour t in tickers.ToArray())
				if (!t.destroyed && t.enabled && t.gameObject.activeInHierarchy) ((ITicker)t).Tick(FrameStep);

			GUI.BeginFrame();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.started && mb.isOn) Messages.Call(mb, mb.info.OnGUI);
			GUI.EndFrame();

			EndOfFrame();
			inFrame = false;
		}

		static void EndOfFrame()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				List<Object> due = new List<Object>();
				pendingDestroy.RemoveAll(p =>
				{
					if (p.Value > now + Epsilon) return false;
					due.Add(p.Key);
					return true;
				});
				if (due.Count == 0) break;
				foreach (Object o in due) DestroyNow(o);
			}
			if (pendingLevel >= 0) LoadLevelNow(pendingLevel);
		}

		// ---- lifecycle ----

		internal static void Register(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				mb.info = ScriptInfo.Of(mb.GetType());
				behaviours.Add(mb);
			}
			if (c is ITicker) tickers.Add((Behaviour)c);
		}

		// Brings every script of the object and its children in line with its active state: Awake and OnEnable
		// when active, OnDisable (and coroutines stopped) when not.
		internal static void Refresh(GameObject go)
		{
			if (building || go.destroyed) return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				if (go.activeInHierarchy)
				{
					if (!mb.awakened)
					{
						mb.awakened = true;
						Messages.Call(mb, mb.info.Awake);
					}
					bool on = !mb.destroyed && mb.enabled && go.activeInHierarchy;
					if (on && !mb.isOn)
					{
						mb.isOn = true;
						Messages.Call(mb, mb.info.OnEnable);
					}
					else if (!on && mb.isOn)
					{
						mb.isOn = false;
						Messages.Call(mb, mb.info.OnDisable);
					}
				}
				else if (mb.isOn)
				{
					mb.isOn = false;
					Messages.Call(mb, mb.info.OnDisable);
					StopCoroutines(mb, null);
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			pendingDestroy.Add(new KeyValuePair<Object, double>(obj, now + t));
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				Collect(go, tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).isOn)
						{
							((MonoBehaviour)c).isOn = false;
							Messages.Call((MonoBehaviour)c, ((MonoBehaviour)c).info.OnDisable);
						}
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).awakened && !c.destroyed)
							Messages.Call((MonoBehaviour)c, ((MonoBehaviour)c).info.OnDestroy);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components) Forget(c);
					g.destroyed = true;
					objects.Remove(g);
				}
				go.transform.SetParentRaw(null);
			}
			else if (obj is Transform)
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
			else if (obj is Component)
			{
				Component c = (Component)obj;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.isOn)
				{
					mb.isOn = false;
					Messages.Call(mb, mb.info.OnDisable);
				}
				if (mb != null && mb.awakened) Messages.Call(mb, mb.info.OnDestroy);
				Forget(c);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void Collect(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform c in go.transform.children) Collect(c.gameObject, tree);
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				behaviours.Remove(mb);
				StopCoroutines(mb, null);
			}
			if (c is ITicker) tickers.Remove((Behaviour)c);
		}

		// ---- scenes ----

		internal static void RequestLevel(int index)
		{
			if (inFrame || loading) pendingLevel = index;
			else LoadLevelNow(index);
		}

		internal static int SceneIndex(string name)
		{
			foreach (KeyValuePair<int, KeyValuePair<string, Action>> s in scenes)
				if (s.Value.Key == name) return s.Key;
			return -1;
		}

		static void LoadLevelNow(int index)
		{
			pendingLevel = -1;
			KeyValuePair<string, Action> scene;
			if (!scenes.TryGetValue(index, out scene))
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it is not registered.");
				return;
			}
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || go.transform.parentTransform != null || go.dontDestroyOnLoad || go.prefabRoot) continue;
				KeepMarkedChildren(go.transform);
				DestroyNow(go);
			}
			Application.loadedLevel = index;
			Application.loadedLevelName = scene.Key;
			loading = building = true;
			try { scene.Value(); }
			catch (Exception e) { Messages.LogException(e); }
			finally { building = false; }
			try
			{
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && go.transform.parentTransform == null) Refresh(go);
			}
			finally { loading = false; }
		}

		static void KeepMarkedChildren(Transform t)
		{
			foreach (Transform c in t.children.ToArray())
			{
				if (c.gameObject.dontDestroyOnLoad) c.parent = null;
				else KeepMarkedChildren(c);
			}
		}

		// ---- Invoke ----

		internal sealed class Invocation
		{
			internal MonoBehaviour target;
			internal string name;
			internal double due;
			internal bool cancelled;
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in invokes.ToArray())
			{
				if (inv.cancelled || inv.due > now + Epsilon) continue;
				inv.cancelled = true;
				invokes.Remove(inv);
				if (inv.target.destroyed) continue;
				Messages.MethodRef m = Messages.Find(inv.target.GetType(), inv.name);
				if (m == null) Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.name + " couldn't be called.");
				else Messages.Call(inv.target, m);
			}
		}

		// ---- coroutines ----

		internal static void Step(Coroutine co)
		{
			while (!co.done)
			{
				if (co.stack.Count == 0) { co.done = true; break; }
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Messages.LogException(e);
					co.done = true;
					break;
				}
				if (co.done) break;
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.waitFor = y;
				co.waitFrame = frames + 1;
				if (y is WaitForSeconds) co.waitUntil = now + ((WaitForSeconds)y).seconds;
				break;
			}
		}

		static bool Ready(Coroutine co)
		{
			if (frames < co.waitFrame) return false;
			if (co.waitFor is WaitForSeconds) return now + Epsilon >= co.waitUntil;
			if (co.waitFor is WWW) return ((WWW)co.waitFor).isDone;
			if (co.waitFor is Coroutine) return ((Coroutine)co.waitFor).done;
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (Runnable(co) && Ready(co)) Step(co);
			// A coroutine waiting on another one goes on in the frame the other one ends.
			for (bool again = true; again; )
			{
				again = false;
				foreach (Coroutine co in coroutines.ToArray())
					if (co.waitFor is Coroutine && Runnable(co) && Ready(co))
					{
						Step(co);
						again = true;
					}
			}
			coroutines.RemoveAll(co => co.done);
		}

		static bool Runnable(Coroutine co)
		{
			return !co.done && !co.owner.destroyed && co.owner.gameObject.activeInHierarchy;
		}

		// Stops the coroutines of a script: all of them, or those started by that method name.
		internal static void StopCoroutines(MonoBehaviour mb, string name)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)mb && (name == null || co.name == name)) co.done = true;
		}
	}

	internal interface ITicker
	{
		void Tick(float dt);
	}

	public static class Time
	{
		public static float time { get { return (float)Engine.now; } }
		public static float deltaTime { get { return Engine.FrameStep; } }
		public static int frameCount { get { return Engine.frames; } }
	}

	// Lifecycle methods of a script type, looked up once.
	internal sealed class ScriptInfo
	{
		internal Messages.MethodRef Awake, Start, Update, OnGUI, OnEnable, OnDisable, OnDestroy, OnApplicationQuit;
		static readonly Dictionary<Type, ScriptInfo> cache = new Dictionary<Type, ScriptInfo>();

		internal static ScriptInfo Of(Type t)
		{
			ScriptInfo info;
			if (cache.TryGetValue(t, out info)) return info;
			info = new ScriptInfo();
			info.Awake = Messages.Find(t, "Awake");
			info.Start = Messages.Find(t, "Start");
			info.Update = Messages.Find(t, "Update");
			info.OnGUI = Messages.Find(t, "OnGUI");
			info.OnEnable = Messages.Find(t, "OnEnable");
			info.OnDisable = Messages.Find(t, "OnDisable");
			info.OnDestroy = Messages.Find(t, "OnDestroy");
			info.OnApplicationQuit = Messages.Find(t, "OnApplicationQuit");
			cache[t] = info;
			return info;
		}
	}

	// Calls script methods by name, public or private, with no argument or one (SendMessage, Invoke, lifecycle).
	internal static class Messages
	{
		internal sealed class MethodRef
		{
			internal MethodInfo method;
			internal bool takesArg;
		}

		static readonly Dictionary<KeyValuePair<Type, string>, MethodRef> cache = new Dictionary<KeyValuePair<Type, string>, MethodRef>();

		internal static MethodRef Find(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodRef found;
			if (cache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n > 1) continue;
					if (found == null || n == 0) found = new MethodRef { method = m, takesArg = n == 1 };
				}
			cache[key] = found;
			return found;
		}

		internal static object Call(Component target, MethodRef m, object arg = null)
		{
			if (m == null) return null;
			try
			{
				object r = m.method.Invoke(target, m.takesArg ? new object[] { arg } : null);
				if (r is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)r);
				return r;
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			catch (ArgumentException e) { LogException(e); }
			return null;
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			if (go.destroyed || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodRef m = Find(c.GetType(), name);
				if (m == null) continue;
				received = true;
				Call(c, m, value);
			}
			return received;
		}

		internal static void LogException(Exception e)
		{
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
	}
}
