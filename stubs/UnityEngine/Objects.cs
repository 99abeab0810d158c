// Stand-in for Unity's objects (UnityEngine): Object, GameObject, Component, Behaviour and the Inspector attributes; plain, no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class Object
	{
		static int lastId;
		readonly int id = ++lastId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() { return id; }

		// A destroyed object equals null and is false, as in Unity.
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o)
		{
			Object other = o as Object;
			if (o != null && ReferenceEquals(other, null)) return false;
			return this == other;
		}
		public override int GetHashCode() { return id; }
		/// <summary>
		/// Uses the short type name, e.g. "Player (GameObject)", while Unity prints the full name,
		/// as in "Player (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		// Takes effect at the end of the frame (or after t seconds of game time); children go with their object.
		public static void Destroy(Object obj, float t = 0) { Engine.ScheduleDestroy(obj, t); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.dontDestroyOnLoad = true;
		}
		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true, dontDestroyOnLoad, prefabRoot;
		readonly Transform transformComponent;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transformComponent = new Transform();
			transformComponent.gameObject = this;
			components.Add(transformComponent);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return transformComponent; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		// False under a prefab root too (as for Unity's prefab assets), so prefabs never run.
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformComponent; ; t = t.parentTransform)
				{
					if (!t.gameObject.activeSelfFlag) return false;
					if (t.parentTransform == null) return !t.gameObject.prefabRoot;
				}
			}
		}
		internal bool InPrefab
		{
			get
			{
				Transform t = transformComponent;
				while (t.parentTransform != null) t = t.parentTransform;
				return t.gameObject.prefabRoot;
			}
		}
		// Active in its hierarchy, prefab or not: what GetComponent(s)InChildren look at.
		bool ActiveChain
		{
			get
			{
				for (Transform t = transformComponent; t != null; t = t.parentTransform)
					if (!t.gameObject.activeSelfFlag) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			activeSelfFlag = value;
			Engine.Refresh(this);
		}

		public void SetActiveRecursively(bool state)
		{
			SetFlagRecursively(transformComponent, state);
			Engine.Refresh(this);
		}
		static void SetFlagRecursively(Transform t, bool state)
		{
			t.gameObject.activeSelfFlag = state;
			foreach (Transform c in t.children) SetFlagRecursively(c, state);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			Engine.Refresh(this);
			return c;
		}
		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			Engine.Register(c);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (!c.destroyed && c is T) list.Add((T)c);
			return list.ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			if (!ActiveChain) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in transformComponent.children)
			{
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<T> list = new List<T>();
			CollectInChildren(transformComponent, includeInactive, list);
			return list.ToArray();
		}
		static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> list) where T : Component
		{
			if (!includeInactive && !t.gameObject.ActiveChain) return;
			list.AddRange(t.gameObject.GetComponents<T>());
			foreach (Transform c in t.children) CollectInChildren(c, includeInactive, list);
		}

		// By reflection, public or private, with no argument or one; not sent to inactive objects.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			for (Transform t = transformComponent; t != null; t = t.parentTransform)
				received |= Messages.Send(t.gameObject, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Only active objects are found, as in Unity; "a/b" looks b up under a.
		public static GameObject Find(string name)
		{
			// A leading '/' is just dropped, so "/a" also finds a child named a, while in Unity a
			// leading '/' finds only an object that has no parent.
			string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
			foreach (GameObject go in Engine.objects)
			{
				if (go.destroyed || go.name != parts[0] || !go.activeInHierarchy) continue;
				if (parts.Length == 1) return go;
				Transform t = go.transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject gameObjectField;
		public GameObject gameObject { get { return gameObjectField; } internal set { gameObjectField = value; } }
		public Transform transform { get { return gameObjectField.transform; } }
		public override string name { get { return gameObjectField.name; } set { gameObjectField.name = value; } }
		public Renderer renderer { get { return gameObjectField.renderer; } }

		public T GetComponent<T>() where T : Component { return gameObjectField.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObjectField.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return gameObjectField.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObjectField.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObjectField.SendMessageUpwards(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool enabledFlag = true;
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (gameObject != null) Engine.Refresh(gameObject);
			}
		}
	}
}
