/*
 * Stretches only the x scale by how much the screen aspect exceeds a reference ratio: at 16:9 with
 * a reference of 1.5 it multiplies x by about 1.185.
 */
using UnityEngine;

public class RescaleToScreenSize : MonoBehaviour {

	public float refScreenRatio;

	void Start () {
		float coeff = Screen.width / (float)Screen.height;
		coeff /= refScreenRatio;

		Debug.Log("COEF: "+coeff);

		transform.localScale = new Vector3(transform.localScale.x * coeff, transform.localScale.y, transform.localScale.z);
	}
}
