/*
 * Pulses the object's scale forever. Each pass swings between the starting scale and
 * targetScaleCoef times it, snaps back, waits durationPause, then starts a fresh coroutine of
 * itself.
 */
using UnityEngine;
using System.Collections;

// -- UNITY SCRIPT ! -----------------------------------
public class SpriteRescaleLoop : MonoBehaviour
{

	// -- PUBLIC DATA MEMBERS ---------------------------
	public float durationAnimLoop;
	public float durationPause;
	public float targetScaleCoef;

	// -- DELEGATES -------------------------
	private IEnumerator Animate() {
		Vector3 initScale = transform.localScale;
		float elapsedTime = 0.0f;
		while (elapsedTime < durationAnimLoop) {
			// |sin(2π·coef)| rises and falls twice per pass. Example: with durationAnimLoop 1 s
			// the scale peaks at 0.25 s and 0.75 s and is back at the start at 0.5 s.
			float coef = Mathf.Repeat(elapsedTime/durationAnimLoop, 1.0f);
			transform.localScale = Vector3.Lerp(initScale , targetScaleCoef * initScale , Mathf.Abs (Mathf.Sin(2.0f * Mathf.PI * coef))) ;
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		transform.localScale = initScale;
		yield return new WaitForSeconds(durationPause);
		StartCoroutine (Animate ());
	}

	// -- INTRINSICS METHODS -----------------------------
	void Start ()
	{
		StartCoroutine (Animate ());
	}
}
