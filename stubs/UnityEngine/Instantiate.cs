// Stand-in for Unity's Instantiate (UnityEngine): a deep copy of a GameObject, its children and components, with their serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// Copies what Unity serializes: public and [SerializeField] fields of scripts (not readonly, not [NonSerialized]),
	// with values of Unity objects, primitives, enums, strings, structs, arrays, List<T> and [Serializable] classes.
	// References to objects and components inside the copied hierarchy point at the copies; others are shared.
	// A prefab's copy is live and active (see the prefab rule in Engine.cs); Awake runs once everything is copied.
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			// Unity also clones other objects, such as a ScriptableObject or a material, where
			// this stub throws.
			if (source == null) throw new ArgumentException("Instantiate copies GameObjects and components only.");

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(source, null, map);
			copy.name = source.name + "(Clone)";
			copy.activeSelfFlag = source.activeSelfFlag || source.InPrefab;
			Transform t = copy.transform;
			t.localPosition = position ?? source.transform.position;
			t.localRotation = rotation ?? source.transform.rotation;
			t.localScale = source.transform.localScale;
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			Engine.Refresh(copy);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name);
			go.layer = source.layer;
			go.tag = source.tag;
			go.activeSelfFlag = source.activeSelfFlag;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			go.transform.SetParentRaw(parent);
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(type)) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f, t)) list.Add(f);
			fields = list.ToArray();
			fieldCache[type] = fields;
			return fields;
		}

		// The stand-in's own Unity types keep all their state unless [NonSerialized]; scripts follow Unity's rule.
		static bool Serialized(FieldInfo f, Type declaring)
		{
			if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral) return false;
			if (declaring.Namespace == "UnityEngine") return true;
			if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) return false;
			return SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			// Arrays and lists of arrays or lists pass this test too, while Unity does not
			// serialize nested collections such as List<List<int>> or int[][].
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			// A null field of a [Serializable] class stays null in the copy here, while Unity's
			// serializer fills such a field with a new instance of the class.
			if (v == null || v is string || v is ValueType) return v;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) list.Add(CopyValue(item, map));
				return list;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace != "System")
			{
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (ctor != null) ctor.Invoke(copy, null);
				CopyFields(v, copy, t, map);
				return copy;
			}
			return v;
		}
	}
}
