/*
 * Draws one full-screen picture, choosing whichever of the phone and tablet textures has a
 * reference aspect ratio closer to the screen's. Awake picks the texture and computes the rect
 * once and OnGUI draws it each GUI pass, so later resolution changes are not reflected.
 */
using UnityEngine;



public class GUIDisplayPictureOnScreen : MonoBehaviour {
	public Texture2D textureIphone;
	public Vector2 textureIphoneRefSize;
	public Texture2D textureIpad;
	public Vector2 textureIpadRefSize;
	private float screenRatio;	
	private Texture2D texture;	
	private Vector2 textureRefSize;
	private Rect rect;
	
	private float textureRatio {
		get {
			return textureRefSize.x / textureRefSize.y;
		}	
	}
	
	private Rect ComputeRect() {
		Rect rectCalc;
		// Fits the texture inside the screen, centred: a 1000×1000 screen with a 2:1 texture gives
		// Rect(0, 250, 1000, 500), leaving bands above and below.
		if(screenRatio < textureRatio) {
			// Top & bottom crop
			rectCalc = new Rect(0, (Screen.height - (Screen.width / textureRatio)) / 2.0f, Screen.width, Screen.width / textureRatio);
		}
		else {
			// Left & right crop
			rectCalc = new Rect((Screen.width - (Screen.height * textureRatio)) / 2.0f, 0, (Screen.height * textureRatio), Screen.height);
		}
		return rectCalc;
	}
	
	void Awake() {
		screenRatio = (float)Screen.width / Screen.height;
		float textureIphoneRatio = textureIphoneRefSize.x / textureIphoneRefSize.y;
		float textureIpadRatio = textureIpadRefSize.x / textureIpadRefSize.y;
		if(Mathf.Abs(textureIphoneRatio - screenRatio) < Mathf.Abs(textureIpadRatio - screenRatio)) {
			texture = textureIphone;
			textureRefSize = textureIphoneRefSize;
		}
		else {
			texture = textureIpad;
			textureRefSize = textureIpadRefSize;
		}
		rect = ComputeRect();
	}
	
	void OnGUI () {
      GUI.DrawTexture(rect, texture);
	}
}
