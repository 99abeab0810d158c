using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Small helpers the scene builders share: objects, components, buttons, texts, and the generic
/// Inspector fill (FillNulls) that gives every reference the scripts need a blank of its type.
/// </summary>
public static class Build
{
	/// <summary>A live object (child of parent if given) at a local position.</summary>
	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject();
		go.name = name;
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>AddComponent, then FillNulls on it.</summary>
	public static T Add<T>(GameObject go) where T : Component
	{
		T c = (T)go.AddComponent(typeof(T));
		FillNulls(c);
		return c;
	}

	/// <summary>
	/// A child object with a UIButton wired to script.method, and a SpriteText child "Text" for its
	/// label (the code reads button labels with GetComponentInChildren).
	/// </summary>
	public static UIButton Button(string name, GameObject parent, MonoBehaviour script, string method)
	{
		GameObject go = Obj(name, parent);
		UIButton button = (UIButton)go.AddComponent(typeof(UIButton));
		button.scriptWithMethodToInvoke = script;
		button.methodToInvoke = method;
		Text("Text", go);
		return button;
	}

	/// <summary>The label of a button made by Button (its "Text" child; found in prefabs too).</summary>
	public static SpriteText LabelOf(UIButton button)
	{
		return button.transform.Find("Text").GetComponent<SpriteText>();
	}

	public static SpriteText Text(string name, GameObject parent, string text = "")
	{
		GameObject go = Obj(name, parent);
		SpriteText sprite = (SpriteText)go.AddComponent(typeof(SpriteText));
		sprite.Text = text;
		return sprite;
	}

	/// <summary>
	/// A label in the language: a SetButtonText on the text's object, which writes LANG's text for
	/// textID when it starts (as the editor's labels did).
	/// </summary>
	public static SpriteText LangText(SpriteText text, string textID)
	{
		SetButtonText setter = (SetButtonText)text.gameObject.AddComponent(typeof(SetButtonText));
		setter.spriteText = text;
		setter.textID = textID;
		return text;
	}

	/// <summary>
	/// The generic Inspector fill. Every null serialized field of c (public, or [SerializeField];
	/// not [HideInInspector], which the scripts use for their own run-time state) gets:
	/// a GameObject → a new child object named after the field; a Component type → a new child
	/// object with that component (itself filled the same way); Texture2D, Material, AudioClip,
	/// AnimationClip and other assets → a blank asset; a string → "" (as Unity deserializes it);
	/// a [Serializable] class → a new instance; a null array or list → an empty one (arrays and
	/// lists that are set stay as set, but the null references inside their [Serializable]
	/// elements are filled too).
	/// </summary>
	public static void FillNulls(Component c)
	{
		FillObject(c, c.gameObject, 0);
	}

	const int MaxDepth = 4;

	static void FillObject(object target, GameObject owner, int depth)
	{
		if (target == null || depth > MaxDepth) {
			return;
		}
		for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (!IsSerialized(f)) {
					continue;
				}
				object value = f.GetValue(target);
				if (value == null || (value is UnityEngine.Object && !(UnityEngine.Object)value)) {
					object blank = Blank(f.FieldType, f.Name, owner, depth);
					if (blank != null) {
						f.SetValue(target, blank);
					}
				}
				else if (value is IList) {
					foreach (object item in (IList)value) {
						if (item != null && IsPlainSerializable(item.GetType())) {
							FillObject(item, owner, depth + 1);
						}
					}
				}
				else if (IsPlainSerializable(f.FieldType)) {
					FillObject(value, owner, depth + 1);
				}
			}
		}
	}

	static bool IsSerialized(FieldInfo f)
	{
		if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(HideInInspector), false)) {
			return false;
		}
		if (f.IsPublic) {
			return true;
		}
		foreach (object a in f.GetCustomAttributes(false)) {
			if (a.GetType().Name == "SerializeField") {
				return true;
			}
		}
		return false;
	}

	static bool IsPlainSerializable(Type t)
	{
		return t.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
			&& t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
	}

	/// <summary>A blank value of type t for field name, or null when there is no sensible blank.</summary>
	static object Blank(Type t, string name, GameObject owner, int depth)
	{
		if (t == typeof(string)) {
			return string.Empty;
		}
		if (t.IsArray) {
			return Array.CreateInstance(t.GetElementType(), 0);
		}
		if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)) {
			return Activator.CreateInstance(t);
		}
		if (t == typeof(GameObject)) {
			return Obj(name, owner);
		}
		if (typeof(Component).IsAssignableFrom(t)) {
			if (t.IsAbstract || t == typeof(MonoBehaviour) || t == typeof(Component) || depth >= MaxDepth) {
				return null;
			}
			GameObject go = Obj(name, owner);
			if (t == typeof(Transform)) {
				return go.transform;
			}
			Component c = go.AddComponent(t);
			FillObject(c, go, depth + 1);
			return c;
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(t)) {
			UnityEngine.Object asset = NewAsset(t);
			if (asset != null) {
				asset.name = name;
			}
			return asset;
		}
		if (IsPlainSerializable(t) && t.GetConstructor(Type.EmptyTypes) != null) {
			object o = Activator.CreateInstance(t);
			FillObject(o, owner, depth + 1);
			return o;
		}
		return null;
	}

	/// <summary>
	/// A blank asset (texture, material, sound, clip, mesh, ...): its parameterless constructor,
	/// else a constructor taking only numbers (1 each, e.g. Texture2D(1, 1)).
	/// </summary>
	public static UnityEngine.Object NewAsset(Type t)
	{
		if (t.IsAbstract) {
			return null;
		}
		ConstructorInfo empty = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
		if (empty != null) {
			return (UnityEngine.Object)empty.Invoke(null);
		}
		foreach (ConstructorInfo ctor in t.GetConstructors()) {
			ParameterInfo[] ps = ctor.GetParameters();
			object[] args = new object[ps.Length];
			bool numbers = ps.Length > 0;
			for (int i = 0; i < ps.Length && numbers; i++) {
				if (ps[i].ParameterType == typeof(int)) {
					args[i] = 1;
				}
				else if (ps[i].ParameterType == typeof(float)) {
					args[i] = 1f;
				}
				else {
					numbers = false;
				}
			}
			if (numbers) {
				return (UnityEngine.Object)ctor.Invoke(args);
			}
		}
		return null;
	}

	public static T NewAsset<T>(string name) where T : UnityEngine.Object
	{
		T asset = (T)NewAsset(typeof(T));
		asset.name = name;
		return asset;
	}
}
