/*
 * Stretches the x position once by the current aspect (width/height) divided by refScreenRatio,
 * optionally applies the same factor to the scale, then removes this component. Example: at
 * 1920x1080 with a ratio of 1.5, x is multiplied by about 1.185.
 */
using UnityEngine;

// -- UNITY SCRIPT ! -----------------------------------
public class XPositionGUIElement : MonoBehaviour
{

	public float refScreenRatio;
	public bool applyRatioTransformationToLocalScale;

	// -- INTRINSICS METHODS -----------------------------
	void Start ()
	{
		transform.position = new Vector3 ((transform.position.x * Screen.width / Screen.height) / refScreenRatio, transform.position.y, transform.position.z);
		if (applyRatioTransformationToLocalScale) {
			// 1.0f forces float division; as two ints, 1920/1080 would truncate to 1.
			transform.localScale = transform.localScale * ((1.0f * Screen.width / Screen.height) / refScreenRatio) ;
		}
		Destroy (this);
	}
}
