/*
 * Shows the end-of-round result banner for a hand: a coloured background plus either a centred
 * text alone or a text with a chip icon and a short-form amount. Each display call first hides all
 * labels and the chip, then picks a background, then turns on and fills only the parts it needs.
 * The chosen background colour is remembered in backgroundState, so a later call that asks for no
 * colour keeps it. A win with a value also plays a sound, adds a sparkle effect and punch-scales
 * the chip.
 */
using System.Collections;
using UnityEngine;

public class CartoucheResultatMainFinDePartie : MonoBehaviour {
	
	/// <summary>
	/// Four mutually exclusive backgrounds; backgroundNormal's width is also the maximum width the
	/// texts are fitted to.
	/// </summary>
	public PackedSprite	backgroundNormal	= null;
	public PackedSprite	backgroundWin		= null;
	public PackedSprite	backgroundPush		= null;
	public PackedSprite	backgroundLose		= null;
	
	/// <summary>
	/// Horizontal gap placed between the chip icon and the value label when the pair is centred.
	/// </summary>
	public float		marginBetweenChipAndValue	= 0;
	
	public enum			BackgroundState		{ NONE, NORMAL, LOSE, PUSH, WIN }
	/// <summary>
	/// NONE means no colour chosen yet; Hide sets it back to NONE.
	/// </summary>
	private BackgroundState	backgroundState = BackgroundState.NONE;
	
	public	SpriteText	centerLabel				= null;
	public	SpriteText	textResultLabel			= null;
	public	SpriteText	valueResultLabel		= null;
	public Transform	valueResultLabel_transform= null;
	public	PackedSprite	jetonPackedSprite	= null;
	public Transform	jetonPackedSprite_transform	= null;
	
	/// <summary>
	/// Zero means not captured yet; SetText records the label's first size and scale here so
	/// repeated shrinking never compounds.
	/// </summary>
	Vector3			originalTextResultLabelLocalScale	= Vector3.zero;
	float			originalTextResultLabelCharacterSize= 0;
	
    /// <summary>
    /// Punch strength on x and y and its duration in seconds, passed to iTween for the chip.
    /// </summary>
    public float highlightAnimationScaleAmount = 2, highlightAnimationScaleTime = 1.5f;
	
	//---------------------------------------------------------------------------
	public void DisplayResultOnlyText(string newText, BackgroundState backgroundStateAsked = BackgroundState.NONE){
		PrivateHide();
		EnabledBackGround(backgroundStateAsked);
		EnabledSpriteText(centerLabel);
		SetText(newText);
	}
	
	public void HighlightGain(){
		
        Debug.Log("HighlightGain");
		SoundsManager.manager.PlaySound("SND_KASHING");
		
		GameObject gameObjectToScale = jetonPackedSprite.gameObject;
		
        // A new sparkle object is created on every win and parented to the banner; this class
        // never destroys it.
        GameObject starFX = Instantiate(PrefabsManager.manager.GetPrefab("STARS_WIN")) as GameObject;
        Tools.SetLayerRecursive(starFX.transform, LayerMask.NameToLayer("gui"));
        starFX.transform.parent			= transform;
        starFX.transform.localPosition	= new Vector3(0,0,-1);
        
        Hashtable args = new Hashtable();
        // The tween name includes the chip's instance ID, giving it a name unique to this chip.
        args.Add("name", "PunchScale " + gameObjectToScale.GetInstanceID());
		args.Add("x", highlightAnimationScaleAmount);
		args.Add("y", highlightAnimationScaleAmount);
		args.Add("time", highlightAnimationScaleTime);
		iTween.PunchScale(gameObjectToScale, args);
	}

	//---------------------------------------------------------------------------
	public void DisplayResultTextAndValue(	string newText, 
											float newValue, 
											BackgroundState backgroundStateAsked = BackgroundState.NONE){
		// Labels are hidden before the background changes so parts left on by an earlier call do
		// not stay visible.
		PrivateHide();
		EnabledBackGround(backgroundStateAsked);
		
		// Only an explicit WIN request highlights; WIN kept over from an earlier call through NONE
		// does not.
		if(backgroundStateAsked == BackgroundState.WIN){
			HighlightGain();
		}
		
		EnabledSpriteText(textResultLabel);
		EnabledSpriteText(valueResultLabel);
		EnabledPackedSprite(jetonPackedSprite);
		SetTextAndValue(newText, newValue);
	}
	
	//---------------------------------------------------------------------------
	private void SetText(string newText){
		// The whole method, centerLabel included, is skipped with a warning when textResultLabel
		// is null.
		if(textResultLabel!=null){
			
			// Size and scale are restored to their first values before measuring, so the fit below
			// starts from the unshrunk label each time.
			if(originalTextResultLabelCharacterSize==0) {
				originalTextResultLabelCharacterSize	= textResultLabel.characterSize;
			}
			
			if(originalTextResultLabelLocalScale == Vector3.zero) {
				originalTextResultLabelLocalScale	= textResultLabel.transform.localScale;
			}
			
			textResultLabel.characterSize				= originalTextResultLabelCharacterSize;
			textResultLabel.transform.localScale		= originalTextResultLabelLocalScale;
			
			// centerLabel wraps at the background width, while textResultLabel keeps one line and
			// is scaled down instead.
			centerLabel.maxWidth						= backgroundNormal.width;
			textResultLabel.Text						= " " + newText + " ";
			centerLabel.Text							= newText;
			
			// The padded text is shrunk uniformly to fit. Text 250 wide on a background 200 wide
			// gives a scale of 0.8 times the original.
			float width = textResultLabel.GetWidth(textResultLabel.Text);
			if(width > backgroundNormal.width) {
				textResultLabel.transform.localScale	= originalTextResultLabelLocalScale * (backgroundNormal.width / width);
			}
			
		}else{
			Debug.LogWarning("textResultLabel is null");
		}
	}
	
	/// <summary>
	/// Centres the chip and value as one group on x = 0, keeping their other coordinates.
	/// </summary>
	private void SetValue(float newValue){
		if(valueResultLabel!=null){
			valueResultLabel.Text = Tools.ConvertFloatToShortNumberWithLetter(newValue);
			
			float jeton_width	= jetonPackedSprite.width;
			float jeton_halfWidth= jeton_width / 2;
			float value_width		= valueResultLabel.GetWidth(valueResultLabel.Text);
			float value_halfWidth= value_width / 2;
			
			// Example: chip 20, margin 4, value 36 gives a total of 60 and half 30. The chip
			// centre goes to -30 + 10 = -20 and the value centre to -30 + 20 + 4 + 18 = 12,
			// spanning -30 to 30.
			float width_sum			= jeton_width + marginBetweenChipAndValue + value_width;
			float halfWidth_sum		= width_sum/2;
			
			jetonPackedSprite_transform.localPosition = LocalPositionWithX(jetonPackedSprite_transform, -halfWidth_sum + jeton_halfWidth);
			valueResultLabel_transform.localPosition = LocalPositionWithX(valueResultLabel_transform, -halfWidth_sum + jeton_width + marginBetweenChipAndValue + value_halfWidth);
		}
		
	}
	
	private void SetTextAndValue(string newText, float newValue){
		SetText(newText);
		SetValue(newValue);
	}
	
	//---------------------------------------------------------------------------
	public void Hide(){
		// Clearing the background also resets backgroundState, so the next NONE request shows
		// NORMAL rather than the last colour.
		DisabledBackground();
		PrivateHide();
	}
	
	//---------------------------------------------------------------------------
	private void PrivateHide(){
		// Leaves the background as it is; the display methods set it themselves just after.
		DisabledPackedSprite(jetonPackedSprite);
		DisabledSpriteText(centerLabel);
		DisabledSpriteText(textResultLabel);
		DisabledSpriteText(valueResultLabel);
	}
	
	//---------------------------------------------------------------------------
	private void EnabledBackGround(BackgroundState backgroundStateAsked){
		// A chosen colour turns the other backgrounds off first.
		if (backgroundStateAsked != BackgroundState.NONE) DisabledBackground();
		// A colour other than NONE is stored after the others are turned off, since
		// DisabledBackground resets backgroundState to NONE.
		switch (backgroundStateAsked) {
		case BackgroundState.WIN:
			EnabledPackedSprite(backgroundWin);
			backgroundState = backgroundStateAsked;
			break;
		case BackgroundState.PUSH:
			EnabledPackedSprite(backgroundPush);
			backgroundState = backgroundStateAsked;
			break;
		case BackgroundState.LOSE:
			EnabledPackedSprite(backgroundLose);
			backgroundState = backgroundStateAsked;
			break;
		case BackgroundState.NORMAL:
			EnabledPackedSprite(backgroundNormal);
			backgroundState = backgroundStateAsked;
			break;
			
		// NONE recurses once with the stored colour, or NORMAL if none, which then goes through
		// the normal disable-and-enable path.
		case BackgroundState.NONE:
			if(backgroundState == BackgroundState.NONE) {
				EnabledBackGround(BackgroundState.NORMAL);
			}else{
				EnabledBackGround(backgroundState);
			}
			break;
			
		default:
			Debug.LogWarning("Should not happen");
			EnabledBackGround(BackgroundState.NORMAL);
			break;
		}
	}
	
	private void DisabledBackground(){
		DisabledPackedSprite(backgroundNormal);
		DisabledPackedSprite(backgroundWin);
		DisabledPackedSprite(backgroundPush);
		DisabledPackedSprite(backgroundLose);
		// Every background is off at this point, so NONE matches what is shown.
		backgroundState = BackgroundState.NONE;
	}
	
	//---------------------------------------------------------------------------
	private Vector3 LocalPositionWithX(Transform transformToMove, float newX){
		Vector3 newLocalPosition = transformToMove.localPosition;
		newLocalPosition.x = newX;
		return newLocalPosition;
	}
	
	//---------------------------------------------------------------------------
	private void EnabledPackedSprite(PackedSprite packedSprite){
		// SetActiveRecursively switches the sprite's object and all its children together.
		packedSprite.gameObject.SetActiveRecursively(true);
	}
	
	private void DisabledPackedSprite(PackedSprite packedSprite){
		packedSprite.gameObject.SetActiveRecursively(false);
	}
	
	private void EnabledSpriteText(SpriteText spriteText){
		spriteText.gameObject.SetActiveRecursively(true);
	}
	
	private void DisabledSpriteText(SpriteText spriteText){
		spriteText.gameObject.SetActiveRecursively(false);
	}
	
	//---------------------------------------------------------------------------	
	public static CartoucheResultatMainFinDePartie GetComponentIn(GameObject go){
		// Returns null when the object has no such component, because of the "as" cast.
		return go.GetComponent(typeof(CartoucheResultatMainFinDePartie)) as CartoucheResultatMainFinDePartie;
	}
}
