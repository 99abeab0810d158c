/*
 * Lays out a bet readout made of chip icons, value labels and a stretched background, and plays
 * highlight effects on it. Each Show method hides every part, enables only the parts its layout
 * needs, measures the label widths and computes x positions from the padding and margin constants.
 * It then enables, sizes and places one of three background sprites, chosen by total width.
 * ShowSplit1 and ShowSplit2 set only one side's text, so the other side shows whatever text it
 * held from an earlier call. The highlight methods spawn a sliding, fading label from a prefab and
 * punch a chip's scale and position with iTween.
 */
using UnityEngine;
using System.Collections;

public class BetDisplay : MonoBehaviour
{
	// background
	public PackedSprite background_Length_2, background_Length_4, background_Length_8;
	/// <summary>
	/// One background sprite per width band (up to 2.5, up to 6, above 6); SetBackgroundForWidth
	/// keeps exactly one of them enabled, and these transforms are the ones repositioned.
	/// </summary>
	public Transform background_Length_2_transform, background_Length_4_transform, background_Length_8_transform;
	
	// circle
	public PackedSprite jeton_Left_PackedSprite, jeton_Right_PackedSprite;
	public Transform jeton_Left_PackedSprite_transform, jeton_Right_PackedSprite_transform;
	
	// value
	public SpriteText left_Label, center_Label, right_Label;
	public Transform left_Label_transform, center_Label_transform, right_Label_transform;
	
	// constants
	public float marginBetweenChipAndValue;
	public float paddingLeft, paddingRight, maxLeftWidth, maxRightWidth; // background dimension = circle sprite + paddingLeft + paddingRight + right_label + marginBetweenChipAndValue
	/// <summary>
	/// The size ShowSplit resets the side labels to before measuring them; any shrink is computed
	/// as a fraction of this value.
	/// </summary>
	public float originalCharacterSize;
	
	// animation
	public float labelAnimationTime = 1;
	/// <summary>
	/// Divided by labelAnimationTime to give the label's move speed, so it covers this distance
	/// during its fade; for example, offset 1 and time 0.5 give speed 2.
	/// </summary>
	public float labelAnimationPositionOffset = 1;
	public float jetonAnimationTime = 1;
	public float jetonAnimationScaleAmount = 1;
	public float jetonAnimationPositionOffset = 1;
	
	/// <summary>
	/// Centred single-value layout with the chip on the left and the label on the right. For
	/// example, paddings 0.1, chip 0.5, margin 0.1 and label 1.0 give width 1.8 (half 0.9); the
	/// chip goes to -0.9+0.1+0.25 = -0.55, the label to 0.9-0.1-0.5 = 0.3, and the 1.8 background
	/// uses the 2.5 band at x 0.
	/// </summary>
	public void ShowOneValue(int oneValue)
	{
		Hide();
		
		EnabledPackedSprite(jeton_Left_PackedSprite);
		EnabledSpriteText(center_Label);

		// The text is set before GetWidth runs, because GetWidth measures this string.
		center_Label.Text = Tools.ConvertIntToShortNumberWithLetter(oneValue);
		
		float circleWidth = jeton_Left_PackedSprite.width;
		float circleHalfWidth = circleWidth / 2;
		float centralLabelWidth = center_Label.GetWidth(center_Label.Text);
		float centralLabelHalfWidth = centralLabelWidth / 2;
		float backgroundWidth = paddingLeft + circleWidth + marginBetweenChipAndValue + centralLabelWidth + paddingRight;
		float backgroundHalfWidth = backgroundWidth / 2;
		
		jeton_Left_PackedSprite_transform.localPosition = LocalPositionWithX(jeton_Left_PackedSprite_transform, -backgroundHalfWidth + paddingLeft + circleHalfWidth);
		center_Label_transform.localPosition = LocalPositionWithX(center_Label_transform, backgroundHalfWidth - paddingRight - centralLabelHalfWidth);
		
		SetBackgroundForWidth(backgroundWidth);
		GetBackgroundTransformForWidth(backgroundWidth).localPosition = Vector3.zero;
	}
	
	/// <summary>
	/// Right-hand single-split layout with the chip outside the label. The background is shifted so
	/// that its left edge sits at x = -paddingLeft instead of being centred.
	/// </summary>
	public void ShowOnlySplit1(int splitValue)
	{
		Hide();
		
		EnabledPackedSprite(jeton_Right_PackedSprite);
		EnabledSpriteText(right_Label);

		right_Label.Text = Tools.ConvertIntToShortNumberWithLetter(splitValue);
		
		float circleWidth = jeton_Right_PackedSprite.width;
		float circleHalfWidth = circleWidth / 2;
		float rightLabelWidth = right_Label.GetWidth(right_Label.Text);
		float backgroundWidth = paddingLeft + circleWidth + marginBetweenChipAndValue + rightLabelWidth + paddingRight;
		float backgroundHalfWidth = backgroundWidth / 2;
		
		jeton_Right_PackedSprite_transform.localPosition = LocalPositionWithX(jeton_Right_PackedSprite_transform, rightLabelWidth + circleHalfWidth);
		right_Label_transform.localPosition = LocalPositionWithX(right_Label_transform, rightLabelWidth);
		
		SetBackgroundForWidth(backgroundWidth);
		Transform backgroundTransform = GetBackgroundTransformForWidth(backgroundWidth);
		backgroundTransform.localPosition = LocalPositionWithX(backgroundTransform, -paddingLeft + backgroundHalfWidth);
	}
	
	/// <summary>
	/// Mirror of ShowOnlySplit1 for the left side, with the label at -labelWidth and the chip
	/// beyond it. The background is shifted so that its right edge sits at x = paddingRight.
	/// </summary>
	public void ShowOnlySplit2(int splitValue)
	{
		Hide();
		
		EnabledPackedSprite(jeton_Left_PackedSprite);
		EnabledSpriteText(left_Label);

		left_Label.Text = Tools.ConvertIntToShortNumberWithLetter(splitValue);
		
		float circleWidth = jeton_Left_PackedSprite.width;
		float circleHalfWidth = circleWidth / 2;
		float leftLabelWidth = left_Label.GetWidth(left_Label.Text);
		float backgroundWidth = paddingLeft + leftLabelWidth + marginBetweenChipAndValue + circleWidth + paddingRight;
		float backgroundHalfWidth = backgroundWidth / 2;
		
		jeton_Left_PackedSprite_transform.localPosition = LocalPositionWithX(jeton_Left_PackedSprite_transform, -leftLabelWidth - circleHalfWidth);
		left_Label_transform.localPosition = LocalPositionWithX(left_Label_transform, -leftLabelWidth);
		
		SetBackgroundForWidth(backgroundWidth);
		Transform backgroundTransform = GetBackgroundTransformForWidth(backgroundWidth);
		backgroundTransform.localPosition = LocalPositionWithX(backgroundTransform, paddingRight - backgroundHalfWidth);
	}
	
	/// <summary>
	/// Only the right text changes; the left label keeps its previous text, which ShowSplit then
	/// shows and measures.
	/// </summary>
	public void ShowSplit1(int splitValue)
	{
		EnabledSpriteText(right_Label);
		right_Label.Text = Tools.ConvertIntToShortNumberWithLetter(splitValue);
		ShowSplit();
	}
	
	public void ShowSplit2(int splitValue)
	{
		EnabledSpriteText(left_Label);
		left_Label.Text = Tools.ConvertIntToShortNumberWithLetter(splitValue);
		ShowSplit();
	}
	
	/// <summary>
	/// Two-sided layout whose halves meet at x 0 under a " - " separator. Each half is its padding,
	/// chip, margin and label plus half the separator, so the background width is the sum of the
	/// two halves.
	/// </summary>
	private void ShowSplit()
	{
		Hide();
		
		EnabledPackedSprite(jeton_Left_PackedSprite);
		EnabledPackedSprite(jeton_Right_PackedSprite);
		EnabledSpriteText(left_Label);
		EnabledSpriteText(center_Label);
		EnabledSpriteText(right_Label);
		
		center_Label.Text = " - ";
		
		// Reset first so a shrink from an earlier, longer value does not persist, and each width is
		// measured at the original size.
		left_Label.SetCharacterSize(originalCharacterSize);
		right_Label.SetCharacterSize(originalCharacterSize);
		
		float circleWidth = jeton_Left_PackedSprite.width;
		float circleHalfWidth = circleWidth / 2;
		float leftLabelWidth = left_Label.GetWidth(left_Label.Text);
		float centralLabelWidth = center_Label.GetWidth(center_Label.Text);
		float rightLabelWidth = right_Label.GetWidth(right_Label.Text);
		// Both halves use the left chip's width, so the two chip sprites are expected to share one
		// width.
		float leftPartWidth = paddingLeft + circleWidth + marginBetweenChipAndValue + leftLabelWidth + (centralLabelWidth / 2);
		float rightPartWidth = paddingRight + circleWidth + marginBetweenChipAndValue + rightLabelWidth + (centralLabelWidth / 2);
		float backgroundWidth = leftPartWidth + rightPartWidth;
		
		// An oversized half has its label shrunk in proportion. For example, a left part of 3
		// against maxLeftWidth 2 sets the character size to two thirds of the original. The
		// positions and the background below still use the widths measured before the shrink.
		if (leftPartWidth > maxLeftWidth)
		{
			left_Label.SetCharacterSize(originalCharacterSize * (maxLeftWidth / leftPartWidth));
		}
		if (rightPartWidth > maxRightWidth)
		{
			right_Label.SetCharacterSize(originalCharacterSize * (maxRightWidth / rightPartWidth));
		}
		
		// Positions run outward from x 0: the left chip's centre sits paddingLeft plus half a chip
		// inside the left edge at -leftPartWidth, and the right side mirrors this.
		jeton_Left_PackedSprite_transform.localPosition = LocalPositionWithX(jeton_Left_PackedSprite_transform, -leftPartWidth + paddingLeft + circleHalfWidth);
		left_Label_transform.localPosition = LocalPositionWithX(left_Label_transform, -leftPartWidth + paddingLeft + circleWidth + marginBetweenChipAndValue);
		center_Label_transform.localPosition = LocalPositionWithX(center_Label_transform, 0);
		right_Label_transform.localPosition = LocalPositionWithX(right_Label_transform, rightPartWidth - paddingRight - circleWidth - marginBetweenChipAndValue);
		jeton_Right_PackedSprite_transform.localPosition = LocalPositionWithX(jeton_Right_PackedSprite_transform, rightPartWidth - paddingRight - circleHalfWidth);
		
		SetBackgroundForWidth(backgroundWidth);
		// The content spans -leftPartWidth to rightPartWidth, so the background is centred between.
		GetBackgroundTransformForWidth(backgroundWidth).localPosition = new Vector3((rightPartWidth - leftPartWidth) / 2, 0, 0);
	}
	
	// Hide
	
	public void Hide()
	{
		// Deactivates every part, backgrounds included, and leaves all label texts as they are.
		HideBackgrounds();
		
		DisabledPackedSprite(jeton_Left_PackedSprite);
		DisabledPackedSprite(jeton_Right_PackedSprite);
		
		DisabledSpriteText(left_Label);
		DisabledSpriteText(center_Label);
		DisabledSpriteText(right_Label);
	}
	
	private void HideBackgrounds()
	{
		DisabledPackedSprite(background_Length_2);
		DisabledPackedSprite(background_Length_4);
		DisabledPackedSprite(background_Length_8);
	}
	
	// Animation
	
	public void HighlightDouble()
	{
		// For the ShowOneValue layout: the centre label with the left chip.
		HighlightDoubleFor(center_Label.gameObject, center_Label_transform, jeton_Left_PackedSprite.gameObject);
	}
	
	public void HighlightDouble1()
	{
		// For the right split: right label and right chip.
		HighlightDoubleFor(right_Label.gameObject, right_Label_transform, jeton_Right_PackedSprite.gameObject);
	}
	
	public void HighlightDouble2()
	{
		// For the left split: left label and left chip.
		HighlightDoubleFor(left_Label.gameObject, left_Label_transform, jeton_Left_PackedSprite.gameObject);
	}
	
	/// <summary>
	/// Spawns an "x2" label over the given label and punches the given chip; the labelGO argument
	/// is not read.
	/// </summary>
	private void HighlightDoubleFor(GameObject labelGO, Transform labelTransform, GameObject jetonGO)
	{
		// label
		GameObject label = Instantiate(PrefabsManager.manager.GetPrefab("GAIN_SLIDING_FADE_OUT")) as GameObject;
		// Parenting, zeroing the local position and unparenting puts the spawned label at the
		// target label's position while leaving it free in the scene, so later layout changes do
		// not move it.
		label.transform.parent = labelTransform;
		label.transform.localPosition = Vector3.zero;
		label.transform.parent = null;
		
		SpriteText spriteText = label.GetComponent(typeof(SpriteText)) as SpriteText;
		spriteText.Text = "x2";
		
		SlideAndFadeOut fadeOutScript = label.GetComponent(typeof(SlideAndFadeOut)) as SlideAndFadeOut;
		fadeOutScript.duration = labelAnimationTime;
		fadeOutScript.moveSpeed = labelAnimationPositionOffset / labelAnimationTime;
		
		// jeton
		Hashtable sizeArgs = new Hashtable();
		// The instance ID makes each tween name unique per chip.
		sizeArgs.Add("name", "PunchScale " + jetonGO.GetInstanceID());
		sizeArgs.Add("x", jetonAnimationScaleAmount);
		sizeArgs.Add("y", jetonAnimationScaleAmount);
		sizeArgs.Add("time", jetonAnimationTime);
		
		iTween.PunchScale(jetonGO, sizeArgs);
		
		Hashtable translationArgs = new Hashtable();
		translationArgs.Add("name", "PunchPosition " + jetonGO.GetInstanceID());
		translationArgs.Add("y", jetonAnimationPositionOffset);
		translationArgs.Add("time", jetonAnimationTime);
		
		iTween.PunchPosition(jetonGO, translationArgs);
	}
	
	/// <summary>
	/// Same floating label as HighlightDoubleFor but with caller-supplied text, offset one unit
	/// along the centre label's local -z, and no chip punch.
	/// </summary>
	public void HighlightBetIncrease(string textToDisplay)
	{
		GameObject labelGO = center_Label.gameObject;
		Transform labelTransform = center_Label_transform;
		GameObject jetonGO = jeton_Left_PackedSprite.gameObject;
		
		// label
		GameObject label = Instantiate(PrefabsManager.manager.GetPrefab("GAIN_SLIDING_FADE_OUT")) as GameObject;
		label.transform.parent = labelTransform;
		label.transform.localPosition = new Vector3(0, 0, -1);
		label.transform.parent = null;
		
		SpriteText spriteText = label.GetComponent(typeof(SpriteText)) as SpriteText;
		spriteText.Text = textToDisplay;
		
		SlideAndFadeOut fadeOutScript = label.GetComponent(typeof(SlideAndFadeOut)) as SlideAndFadeOut;
		fadeOutScript.duration = labelAnimationTime;
		fadeOutScript.moveSpeed = labelAnimationPositionOffset / labelAnimationTime;
	}
	
	// background
	
	private void SetBackgroundForWidth(float newWidth)
	{
		HideBackgrounds();
		
		if (newWidth <= 2.5f)
		{
			EnabledPackedSprite(background_Length_2);
			background_Length_2.SetSize(newWidth, background_Length_2.height);
		}
		else if (newWidth <= 6)
		{
			EnabledPackedSprite(background_Length_4);
			background_Length_4.SetSize(newWidth, background_Length_4.height);
		}
		else
		{
			EnabledPackedSprite(background_Length_8);
			background_Length_8.SetSize(newWidth, background_Length_8.height);
		}
	}
	
	/// <summary>
	/// Returns the transform of the sprite that SetBackgroundForWidth enabled for the same width.
	/// </summary>
	private Transform GetBackgroundTransformForWidth(float newWidth)
	{
		if (newWidth <= 2.5f)
		{
			return background_Length_2_transform;
		}
		else if (newWidth <= 6)
		{
			return background_Length_4_transform;
		}
		else
		{
			return background_Length_8_transform;
		}
	}
	
	// helper
	
	private Vector3 LocalPositionWithX(Transform transformToMove, float newX)
	{
		Vector3 newPosition = transformToMove.localPosition;
		newPosition.x = newX;
		return newPosition;
	}
	
	private void EnabledPackedSprite(PackedSprite packedSprite)
	{
		// Activates the object together with all of its children.
		packedSprite.gameObject.SetActiveRecursively(true);
	}
	
	private void DisabledPackedSprite(PackedSprite packedSprite)
	{
		packedSprite.gameObject.SetActiveRecursively(false);
	}
	
	private void EnabledSpriteText(SpriteText spriteText)
	{
		spriteText.gameObject.SetActiveRecursively(true);
	}
	
	private void DisabledSpriteText(SpriteText spriteText)
	{
		spriteText.gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Returns null when the object has no BetDisplay component.
	/// </summary>
	public static BetDisplay GetBetDisplayComponentIn(GameObject guiGameObject)
	{
		return guiGameObject.GetComponent(typeof(BetDisplay)) as BetDisplay;
	}
}
