/*
 * Static helpers for walking transform trees and for writing round numbers with a k or M suffix.
 */
using UnityEngine;


public class Tools {

	/// <summary>
	/// Recurses through every descendant, so the whole hierarchy takes the layer.
	/// </summary>
	public static void SetLayerRecursive (Transform parent, int layer){
		parent.gameObject.layer = layer;
		if (parent.transform.childCount > 0) {
			foreach (Transform child in parent) {
				SetLayerRecursive (child,layer);
			}
		}
	}

	/// <summary>
	/// Depth-first: checks the direct children by name, then searches each child's subtree in
	/// order. Returns the first match, or null.
	/// </summary>
	public static Transform FindChildRecursive(Transform parent, string childName){
		Transform t = parent.FindChild(childName);
		if (t) {
			return t;
		}
		
		foreach (Transform child in parent) {
			t = FindChildRecursive(child,childName);
			if (t){
				return t;
			}
		}
		
		return null;
	}

	public static string ConvertIntToShortNumberWithLetter(int integerValue) {
		// Mathf.Sign gives 1 for zero, so 0 passes the million test and becomes "0M". 2000000
		// gives "2M", -3000 gives "-3k" and 1500 stays "1500".
		int sign = Mathf.CeilToInt(Mathf.Sign(integerValue));
		int absInteger = Mathf.Abs (integerValue);
		if (integerValue % 1000000 == 0) {
			return (sign * (absInteger / 1000000)).ToString ()+ "M";
		} else if (integerValue % 1000 == 0) {
			return (sign * (absInteger / 1000)).ToString ()+ "k";
		}
		return integerValue.ToString ();
	}

	public static string ConvertFloatToShortNumberWithLetter(float floatValue) {
		int sign = (int)Mathf.Sign(floatValue);
		float absFloat = Mathf.Abs (floatValue);
		// Only whole values are shortened, and the division is done in double. Example: 2500000
		// gives "2500k", while 1234.5 stays as it is.
		if (Mathf.FloorToInt (floatValue) == floatValue && Mathf.FloorToInt(floatValue) % 1000000 == 0) {
			return (sign * (absFloat / 1000000.0)).ToString ()+ "M";
		} else if (Mathf.FloorToInt (floatValue) == floatValue &&  floatValue % 1000 == 0) {
			return (sign * (absFloat / 1000.0)).ToString ()+ "k";
		}
		return floatValue.ToString ();
	}


}
