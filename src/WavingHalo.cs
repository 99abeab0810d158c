using UnityEngine;
using System.Collections;

/// <summary>
/// Pulsing highlight that loops a halo's scale and alpha, and ping-pongs an outer aura's scale.
/// </summary>
public class WavingHalo : MonoBehaviour {
	
	/**
	 * Halo to scale
	 */
	public GameObject haloToScaleGameObject;
	/// <summary>
	/// The alpha tween rewrites this sprite's colour while keeping the RGB of
	/// haloToScaleOriginalColor.
	/// </summary>
	public PackedSprite haloToScalePackedSprite;
	public Color haloToScaleOriginalColor;
	public float animationMinScale;
	public float animationMaxScale;
	
	/**
	 * Animation duration (seconds)
	 */
	public float animationTime = 1.0f;
	
	public iTween.EaseType animationEaseType = iTween.EaseType.easeInOutSine;
	
	public float animationAlphaStart;
	public float animationAlphaEnd;
	
	/**
	 * Aura to scale
	 */
	public GameObject auraToScaleGameObject;
	public Vector3 auraMinScale;
	public Vector3 auraMaxScale;
	
	public iTween.EaseType animationAuraEaseType = iTween.EaseType.easeInOutSine;
	
	// reference to the gameObject holding this script
	private GameObject _gameObject;
	
	// Use this for initialization
	void Start () {
		this._gameObject = this.gameObject;

		// Set the halo color to its initial color
		haloToScalePackedSprite.SetColor(haloToScaleOriginalColor);
		
		// Init scale to reference
		haloToScaleGameObject.transform.localScale = Vector3.one * animationMinScale;
		
		// Apply scale animation for inner and outer hal
		Hashtable tweenScaleArgs = new Hashtable();
		// Tween names include the instance ID, so several halos in one scene do not clash by name.
		tweenScaleArgs.Add("scale", Vector3.one * animationMaxScale);
		tweenScaleArgs.Add("easetype", animationEaseType);
		tweenScaleArgs.Add("time", animationTime);
		tweenScaleArgs.Add("looptype", iTween.LoopType.loop);
		// attribute a specific name to the scale animation
		tweenScaleArgs.Add("name", "ScaleTo"+haloToScaleGameObject.GetInstanceID());
		iTween.ScaleTo(this.haloToScaleGameObject, tweenScaleArgs);
		
		// Apply alpha animation
		Hashtable tweenValueArgs = new Hashtable();
		tweenValueArgs.Add("from", animationAlphaStart);
		tweenValueArgs.Add("to", animationAlphaEnd);
		tweenValueArgs.Add("easetype", animationEaseType);
		tweenValueArgs.Add("time", animationTime);
		tweenValueArgs.Add("looptype", iTween.LoopType.loop);
		// The value tween runs on the halo, but its updates go to OnAlphaChange on this object.
		tweenValueArgs.Add("onupdatetarget", _gameObject);
		tweenValueArgs.Add("onupdate", "OnAlphaChange");
		// attribute a specific name to the alpha ValueTo
		tweenValueArgs.Add("name", "ValueTo"+haloToScaleGameObject.GetInstanceID());
		iTween.ValueTo(this.haloToScaleGameObject, tweenValueArgs);
		
		
		
		// Apply positive scale animation for aura
		this.auraToScaleGameObject.transform.localScale = auraMinScale;
		Hashtable tweenAuraScaleArgs = new Hashtable();
		tweenAuraScaleArgs.Add("scale", auraMaxScale);
		tweenAuraScaleArgs.Add("easetype", animationAuraEaseType);
		tweenAuraScaleArgs.Add("time", animationTime);
		tweenAuraScaleArgs.Add("looptype", iTween.LoopType.pingPong);
		// attribute a specific name to the scale animation
		tweenAuraScaleArgs.Add("name", "ScaleTo"+auraToScaleGameObject.GetInstanceID());
		iTween.ScaleTo(this.auraToScaleGameObject, tweenAuraScaleArgs);
		
		
	}
	
	public void OnAlphaChange(float newValue) {
		this.haloToScalePackedSprite.SetColor(new Color(haloToScaleOriginalColor.r, haloToScaleOriginalColor.g, haloToScaleOriginalColor.b, newValue));
	}
	
	void OnDestroy() {
		if(haloToScaleGameObject!=null) {
			// Stops the looping tweens so they do not keep running, or call back into this
			// destroyed script.
			iTween.Stop(haloToScaleGameObject);
		}
	}
	
}
