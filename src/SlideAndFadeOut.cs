/*
 * Moves the object upward at moveSpeed units per second while its text alpha falls linearly from 1
 * to 0 over duration, then destroys the object; a duration of zero or less destroys it at once.
 */
using UnityEngine;
using System.Collections;

public class SlideAndFadeOut : MonoBehaviour
{
	public float moveSpeed;
	public float duration;
	public SpriteText sprTxt;

	IEnumerator Animate()
	{
		float elapsedTime = 0.0f;
		while(elapsedTime < duration)
		{
			float k = elapsedTime / duration;
			// The colour is forced to white, so any tint on the label is replaced.
			sprTxt.SetColor(new Color(1, 1, 1, 1 - k));
			
			transform.position += Vector3.up * moveSpeed * Time.deltaTime;
			
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		
		Destroy(this.gameObject);
	}

	void Start()
	{
		// Animation
		StartCoroutine(Animate());
	}
}
