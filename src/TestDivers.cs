/*
 * Logs two multi-line strings built from params arrays when the object starts.
 */
using UnityEngine;

public class TestDivers : MonoBehaviour {

	void Start () {
		Debug.Log(Concatenate("dada","dodo","didi"));
		Debug.Log(TransmitObjects ("tagadac", 10.6f, "tigidic"));
	}
	
	void Update () {
	
	}
	
	string TransmitObjects(params object[] objects) {
		string str = (string)objects[0];
		// Unboxing needs an actual float; passing an int or double here throws
		// InvalidCastException.
		float flt = (float)objects[1];
		string str2 = (string)objects[2];
		return str+"\n"+flt+"\n"+str2;
	}
	
	string Concatenate(params string[] strings) {
		string concatenated = string.Empty;
		foreach(string str in strings) {
			// Each string is followed by a newline, so "a","b" gives "a\nb\n".
			concatenated+=str+"\n";
		}
		return concatenated;
	}
}
