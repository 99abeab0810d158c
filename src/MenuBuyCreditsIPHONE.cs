/*
 * Holds the iPhone popup's references and its credit label formatting; Awake stores only the first
 * instance in the static manager field.
 */
using UnityEngine;

public class MenuBuyCreditsIPHONE : MonoBehaviour
{
	public static MenuBuyCreditsIPHONE manager;

	public SpriteText sprTxtCredits;
	public GameObject backButton;
	public GameObject getFreeChipsButton;
	public SpriteText getFreeChipsButtonLabel;
	public SpriteText orBuyChipsLabel;
	public Vector3 offsetPosSlidingTapjoyGain;

	private GameObject message;


	public enum STEP
	{
		ok, wait
	}
	private STEP step;

	private bool creditsHaveBeenPurchased;


	
	#region MONO BEHAVIOR

	void Awake()
	{
		// Script is singleton
		if (!manager)
		{
			manager = this;
		}
	}

	void SetCreditsText()
	{
		// Shows one decimal only when the balance has a fractional part, for example 7.5 becomes
		// "7.5" and 7 becomes "7", using LANG.manager's culture.
		if (CreditsManager.manager.credits > (int)CreditsManager.manager.credits)
		{
			sprTxtCredits.Text = CreditsManager.manager.credits.ToString("N1",LANG.manager.cultureInfo);
		}
		else
		{
			sprTxtCredits.Text = CreditsManager.manager.credits.ToString("N0",LANG.manager.cultureInfo);
		}
	}

	#endregion
}
