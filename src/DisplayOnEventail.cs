/*
 * Shows a blackjack hand's value, result text and gain on a GUI element by switching PackedSprite
 * objects on or off and setting their SpriteText labels. The hard and soft value sprites are never
 * shown together, because each value display call hides both before turning one back on. The gain
 * display also lays out its chip and amount text as one centred group. HighlightBlackjack adds a
 * star particle effect and a punch-scale on the hard value object.
 */
using UnityEngine;
using System.Collections;

public class DisplayOnEventail : MonoBehaviour
{
	public GameObject hardHandValueGameObject;
	public PackedSprite hardHandValuePackedSprite;
	public SpriteText hardHandValueLabel;
	public GameObject softHandValueGameObject;
	public PackedSprite softHandValuePackedSprite;
	public SpriteText softHandValueLabel;
	public Transform handResultTransform;
	public PackedSprite handResultPackedSprite;
	public SpriteText handResultLabel;
	public PackedSprite handGainPackedSprite;
	public PackedSprite handGainJetonPackedSprite;
	public SpriteText handGainLabel;
	public float marginBetweenChipAndValue;

	public Hand hand;

	public float highlightAnimationScaleAmount;
	public float highlightAnimationScaleTime;
	private GameObject particlesStars;

	public void HighlightBlackjack()
	{
		Debug.Log ("HighlightBlackjack");
		
		// Spawns the star prefab as a child of this object on the gui layer, at local z -5.
		GameObject newParticlesStars = Instantiate( PrefabsManager.manager.GetPrefab("STARS_EXPLOSION") ) as GameObject;
		Tools.SetLayerRecursive( newParticlesStars.transform, LayerMask.NameToLayer("gui") );
		newParticlesStars.transform.parent = transform;
		newParticlesStars.transform.localPosition = new Vector3(0,0,-5);
		
		Hashtable animParams = new Hashtable();
		// The tween name includes the instance ID, so it is unique to this value object.
		animParams.Add("name", "PunchScale "+hardHandValueGameObject.GetInstanceID());
		animParams.Add("x", highlightAnimationScaleAmount);
		animParams.Add("y", highlightAnimationScaleAmount);
		animParams.Add("time", highlightAnimationScaleTime);
		
		// Always punches the hard value object, even when the soft sprite is the one shown.
		iTween.PunchScale( hardHandValueGameObject, animParams );
	}
	
	public void DisplayForcedValueOfHand ( int newValue ) {
		HideHandValue();
		EnabledPackedSprite ( hardHandValuePackedSprite );
		hardHandValueLabel.Text = newValue.ToString();
	}
	
	public void DisplayValueOfCardList ( System.Collections.Generic.List<Card.LOGCARD> cardList ) {
		HideHandValue();
		
		int value = Hand.ValueOfCardsList( cardList );
		bool softHand = Hand.IsCardsListSoftHand( cardList );
		
		if ( softHand ) {
			EnabledPackedSprite( softHandValuePackedSprite );
			// A soft total is shown both ways, with the ace as 1 and as 11; an ace and a six give
			// 17 and show "7/17".
			softHandValueLabel.Text = (value - 10).ToString() + "/" + value.ToString();
		}
		else {
			EnabledPackedSprite( hardHandValuePackedSprite );
			hardHandValueLabel.Text = value.ToString();
		}
	}
	
	public void DisplayValueOfHand ( Hand hand ) {
		HideHandValue();
		
		int value = hand.ValueOfHand();
		bool softHand = hand.softHand;
		
		// Unlike DisplayValueOfCardList, a soft 21 takes the hard branch and shows "21" rather
		// than "11/21".
		if ( softHand && value<21 ) {
			EnabledPackedSprite( softHandValuePackedSprite );
			softHandValueLabel.Text = (value - 10).ToString() + "/" + value.ToString();
		}
		else {
			EnabledPackedSprite( hardHandValuePackedSprite );
			hardHandValueLabel.Text = value.ToString();
		}
	}
	
	public void DisplayResult ( string resultText ) {
		EnabledPackedSprite( handResultPackedSprite );
		handResultLabel.Text = resultText;
	}
	
	public void DisplayGainOfHand ( Hand hand ) {
		EnabledPackedSprite( handGainPackedSprite );
		handGainLabel.Text = Tools.ConvertFloatToShortNumberWithLetter( hand.gain ); 
		
		float betJetonWidth = handGainJetonPackedSprite.width; // Constant width
		float betValueTextWidth = handGainLabel.GetWidth(handGainLabel.Text); // Variable width (depends on the amount of the bet)
		// Total width of the chip, the gap and the text, used below to centre the pair on local x
		// 0.
		float globalWidth = betJetonWidth + marginBetweenChipAndValue + betValueTextWidth;
		
		Vector3 tmpPos = handGainJetonPackedSprite.transform.localPosition;
		// With a chip width of 2, a margin of 0.5 and a text width of 3, the total is 5.5. The
		// chip centre lands at -2.75+1 = -1.75, so its left edge is at -2.75.
		tmpPos.x = -(globalWidth/2f) + (betJetonWidth / 2f);
		handGainJetonPackedSprite.transform.localPosition = tmpPos;
		
		Vector3 tmpPos2 = handGainLabel.transform.localPosition;
		// With the same numbers, the label centre is 2.75-1.5 = 1.25, which puts its right edge at
		// 2.75 and mirrors the chip.
		tmpPos2.x = (globalWidth/2f) - (betValueTextWidth / 2f);
		
		handGainLabel.transform.localPosition = tmpPos2;
	}
	
	public void HideHandValue () {
		DisabledPackedSprite( softHandValuePackedSprite );
		DisabledPackedSprite( hardHandValuePackedSprite );
	}
	
	public void HideHandResult() {
		DisabledPackedSprite( handResultPackedSprite );
	}
	
	public void HideHandGain () {
		DisabledPackedSprite( handGainPackedSprite );
	}
	
	public void Hide () {
		HideHandValue();
		HideHandResult();
		HideHandGain();
	}
	
	private void EnabledPackedSprite ( PackedSprite packedSprite ) {
		// SetActiveRecursively also switches every child of the sprite's object, such as its
		// label.
		packedSprite.gameObject.SetActiveRecursively ( true );
	}
	
	private void DisabledPackedSprite ( PackedSprite packedSprite ) {
		packedSprite.gameObject.SetActiveRecursively ( false );
	}
	
	public static DisplayOnEventail GetDisplayOnEventailComponentIn ( GameObject guiGameObject ) {
		// The as-cast returns null when the object has no DisplayOnEventail component.
		return ( guiGameObject.GetComponent(typeof(DisplayOnEventail)) as DisplayOnEventail );
	}
}
