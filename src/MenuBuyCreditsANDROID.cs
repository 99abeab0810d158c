/*
 * Runs the Android purchase popup that shows the player's credit balance, starts an in-app
 * purchase for one of six product slots and reacts to the store's callbacks. Start subscribes to
 * the store's succeeded, cancelled and failed events and to the free-chips earned event, and
 * OnDestroy removes all four handlers. The fields step and message together gate buying:
 * StartPurchasing sets wait, creates a progress message and hides the back button, and each store
 * callback sets ok, rewrites that message, schedules its removal after 3 seconds and shows the
 * back button again.
 */
using UnityEngine;

public class MenuBuyCreditsANDROID : MonoBehaviour
{
	public static MenuBuyCreditsANDROID manager;

	public SpriteText sprTxtCredits;
	public GameObject backButton;
	public GameObject getFreeChipsButton;
	public SpriteText getFreeChipsButtonLabel;
	public SpriteText orBuyChipsLabel;
	/// <summary>
	/// World-space offset from this popup's position at which the "+N" gain label is spawned.
	/// </summary>
	public Vector3 offsetPosSlidingTapjoyGain;

	/// <summary>
	/// Progress popup created by StartPurchasing; while it exists canBuy stays false.
	/// </summary>
	private GameObject message;


	public enum STEP
	{
		ok, wait
	}
	/// <summary>
	/// ok means no purchase is pending; wait lasts from StartPurchasing until a store callback
	/// arrives.
	/// </summary>
	private STEP step;

	/// <summary>
	/// Set by a successful purchase and passed to the parent when the popup is closed.
	/// </summary>
	private bool creditsHaveBeenPurchased;


	
	#region MONO BEHAVIOR

	/// <summary>
	/// Only the first instance is stored in manager; later instances leave it unchanged.
	/// </summary>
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
		// Chooses the format by whether the balance has a fractional part: 12.5 is greater than 12
		// and shows with one decimal, while 12 shows with none; separators follow LANG.manager's
		// culture.
		if (CreditsManager.manager.credits > (int)CreditsManager.manager.credits)
		{
			sprTxtCredits.Text = CreditsManager.manager.credits.ToString("N1",LANG.manager.cultureInfo);
		}
		else
		{
			sprTxtCredits.Text = CreditsManager.manager.credits.ToString("N0",LANG.manager.cultureInfo);
		}
	}

	void DisplayTapjoyControls(bool display)
	{
		getFreeChipsButton.SetActiveRecursively(display);
		orBuyChipsLabel.gameObject.SetActiveRecursively(display);
	}

	/// <summary>
	/// The step starts at ok so the purchase buttons work at once.
	/// </summary>
	void Start()
	{
		step = STEP.ok;

		// Initialize IAP system
		IABAndroidManager.purchaseSucceededEvent += PurchaseSuccessful;
		IABAndroidManager.purchaseCancelledEvent += PurchaseCanceled;
		IABAndroidManager.purchaseFailedEvent += PurchaseFailed;
		
		// Tapjoy callbacks
		TapjoyCustomManager.manager.onChipsEarned += TapjoyCreditsEarned;

		SetCreditsText();
		// Sets the free-chips controls' visibility at once; Update then keeps it in sync every
		// frame.
		DisplayTapjoyControls(TapjoyCustomManager.manager.allowed);
	}

	void OnDestroy()
	{
		IABAndroidManager.purchaseCancelledEvent -= PurchaseCanceled;
		IABAndroidManager.purchaseFailedEvent -= PurchaseFailed;
		IABAndroidManager.purchaseSucceededEvent -= PurchaseSuccessful;

		TapjoyCustomManager.manager.onChipsEarned -= TapjoyCreditsEarned;

		// Drops any pending DestroyMessage so it does not fire after this object is gone.
		CancelInvoke();
	}

	#endregion

	#region Purchases events

	/// <summary>
	/// All three conditions must hold; since message is a GameObject, the check also becomes true
	/// once the destroyed message is gone, so a new purchase is blocked until about 3 seconds after
	/// the previous result.
	/// </summary>
	private bool canBuy{get{return step == STEP.ok && StoreKitANDROIDCustomManager.manager.canBuy && message == null;}}

	void DestroyMessage()
	{
		Destroy(message);
	}

	/// <summary>
	/// Spawns the fading gain label at 75% scale with a "+" prefix, for example 500 chips shows as
	/// "+500" with culture grouping.
	/// </summary>
	void DisplaySlidingGain(int nCredits)
	{
		// Feedback to player
		GameObject gainSlidingGO = Instantiate(PrefabsManager.manager.GetPrefab("GAIN_SLIDING_FADE_OUT")) as GameObject;
		gainSlidingGO.transform.position = this.transform.position + offsetPosSlidingTapjoyGain;
		gainSlidingGO.transform.localScale*=0.75f;
		gainSlidingGO.GetComponent<SpriteText>().Text = "+" + nCredits.ToString("N0",LANG.manager.cultureInfo);
	}

	/// <summary>
	/// Called with the chips earned from the offer wall; this method only shows the gain label and
	/// refreshes the balance text.
	/// </summary>
	void TapjoyCreditsEarned(int nCredits)
	{
		DisplaySlidingGain(nCredits);
		SetCreditsText();
	}
	
	void PurchaseSuccessful(string productIdentifier)
	{
		// The chip count comes from the product identifier the store reports, not from the button
		// that was pressed.
		int nChips = StoreKitANDROIDCustomManager.manager.GetChipsNumber(productIdentifier);

		DisplaySlidingGain(nChips);

		// Track data
		InAppPurchaseTracking.manager.TrackInAppBuy(productIdentifier, nChips);
		
		// Flurry=> track chips bought
		if(Menu.manager)
		{
			FlurryCustomManager.manager.LogMainMenuInAppAchieved(CreditsManager.manager.credits, nChips);
		}
		// 1st TIME - Popup opened from loading screen
		else if(LoadingScreen.manager)
		{
			FlurryCustomManager.manager.LogLoadingScreenInAppAchieved(CreditsManager.manager.credits, nChips);
		}
		// Popup opened in game
		else if(GameManager.manager)
		{
			FlurryCustomManager.manager.LogInGameBankInAppAchieved(CreditsManager.manager.credits, nChips);
		}

		CreditsManager.manager.credits += nChips;
		creditsHaveBeenPurchased = true;
		// Returning to ok re-enables the buttons once the message is also gone.
		step = STEP.ok;
		SetCreditsText();

		if(message)
		{
			// The localized text is used as a format string with the chip count as its first
			// argument; without LANG.manager the raw key is used.
			message.GetComponent<SpriteText>().Text = string.Format(LANG.manager?LANG.manager.TEXT("CHIPS_ADDED_SUCCESS"):"CHIPS_ADDED_SUCCESS", nChips);
			Invoke("DestroyMessage", 3.0f);
		}
		backButton.SetActiveRecursively(true);

		// Uses SendMessage's default options, so the ad manager's object is expected to have a
		// NoMorePubs receiver.
		AdManager.manager.SendMessage("NoMorePubs");

		Debug.Log("PurchaseSuccessful: " + productIdentifier);
	}

	void PurchaseFailed (string productIdentifier)
	{
		step = STEP.ok;

		if(message)
		{
			// Only the message text differs from the cancelled path; neither path changes credits.
			message.GetComponent<SpriteText>().Text = LANG.manager?LANG.manager.TEXT("ERROR_TRY_LATER"):"ERROR_TRY_LATER";
			Invoke("DestroyMessage", 3.0f);
		}
		backButton.SetActiveRecursively(true);

		Debug.Log("PurchaseFailed: " + productIdentifier);
	}
	
	void PurchaseCanceled (string productIdentifier)
	{
		step = STEP.ok;

		if(message)
		{
			message.GetComponent<SpriteText>().Text = LANG.manager?LANG.manager.TEXT("ERROR_TRY_LATER"):"ERROR_TRY_LATER";
			Invoke("DestroyMessage", 3.0f);
		}
		backButton.SetActiveRecursively(true);

		Debug.Log("PurchaseCanceled: " + productIdentifier);
	}

	void StartPurchasing(int indexProd)
	{
		// The purchase request is sent first; the progress popup and wait step follow in the same
		// call, before any callback can be handled.
		IABAndroid.purchaseProduct(StoreKitANDROIDCustomManager.manager.GetProdName(indexProd));

		message = Instantiate(PrefabsManager.manager.GetPrefab("MSG_POPUP_RATIO_8_1")) as GameObject;
		message.transform.parent = this.transform;
		message.transform.localPosition = new Vector3(0, 0, -1);
		
		message.GetComponent<SpriteText>().Text = LANG.manager.TEXT("WE_ADD_CHIPS_TO_YOUR_STACK");

		// In portrait the popup is scaled by the short/long screen ratio relative to 2:3: 640x960
		// gives 0.667/0.667, about 1 (no change), and 1080x1920 gives 0.5625/0.667, about 0.84.
		if(Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
		{
			message.transform.localScale *= Mathf.Min(Screen.width, Screen.height) / (float)Mathf.Max(Screen.width, Screen.height) / 0.666666f;
		}
		
		// Hiding the back button keeps the popup from being closed while a purchase is pending.
		backButton.SetActiveRecursively(false);

		step = STEP.wait;
	}

	#endregion

	// Back Button callbacks 
	void BackButtonHasBeenHit()
	{
		if(transform.parent)
		{
			// The parent learns whether any purchase succeeded; a parent without an
			// InAppPopupHasClosed receiver is not an error.
			transform.parent.SendMessage("InAppPopupHasClosed", creditsHaveBeenPurchased, SendMessageOptions.DontRequireReceiver);
		}

		if(!creditsHaveBeenPurchased)
		{
			EtceteraAndroid.showAlert(LANG.manager.TEXT("GET_CHIPS_OPTIONS_TITLE"),
			                          LANG.manager.TEXT("GET_CHIPS_OPTIONS_MSG"), "OK");
		}

		// Destroying the object triggers OnDestroy, which unsubscribes the event handlers.
		Destroy(this.gameObject);
	}

	void Credits1HasBeenHit()
	{
		// Buttons 1 to 6 map to product indexes 0 to 5; presses are ignored while canBuy is false.
		if(canBuy) StartPurchasing(0);
	}
	void Credits2HasBeenHit()
	{
		if(canBuy) StartPurchasing(1);
	}
	void Credits3HasBeenHit()
	{
		if(canBuy) StartPurchasing(2);
	}
	void Credits4HasBeenHit()
	{
		if(canBuy) StartPurchasing(3);
	}
	void Credits5HasBeenHit()
	{
		if(canBuy) StartPurchasing(4);
	}
	void Credits6HasBeenHit()
	{
		if(canBuy) StartPurchasing(5);
	}

	// Tapjoy buttons
	void GetChipsTapjoy()
	{
		if(TapjoyCustomManager.manager.allowed)
		{
			TapjoyCustomManager.manager.ShowWallOffers();
		}
	}

	void Update()
	{
		// Polled every frame so the free-chips controls appear or vanish whenever the allowed flag
		// changes.
		DisplayTapjoyControls(TapjoyCustomManager.manager.allowed);

		// The alpha follows |sin(pi*t)|, so it peaks at 1 when t is 0.5 and drops to 0 at each
		// whole second.
		getFreeChipsButtonLabel.SetColor(new Color(getFreeChipsButtonLabel.Color.r,
		                                             getFreeChipsButtonLabel.Color.g,
		                                             getFreeChipsButtonLabel.Color.b,
		                                             Mathf.Abs(Mathf.Sin(Time.time * 1.0f * Mathf.PI / 1.0f))));
	}
}
