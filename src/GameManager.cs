/*
 * Runs a three-slot blackjack table: it keeps a multi-deck shoe, the dealer's hand and the
 * player's hands, and moves through an ApplicationState machine from welcome to betting, dealing,
 * insurance, play, the dealer's turn and scoring. ChangeState is the hub: each state entry drives
 * the GUI, cutscene and chip managers, and their "animation has ended" or "skip" callbacks call
 * back into this class to choose the next state. Bets, credits and the chosen bet interval are
 * shared between the bet screen and the game, and bets are saved to PlayerPrefs on each deal so
 * the next bet screen can restore them. Card data is always drawn into the hands before the
 * matching animation starts, and the animation then shows cards that are already held.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Scene-wide singleton that owns the game's rules and its state transitions; other managers reach
/// it through the static manager field.
/// </summary>
public class GameManager : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake, so other scripts can only use it once this object has woken.
	/// </summary>
	public static GameManager manager;

	/// <summary>
	/// Number of 52-card sets put into the shoe on each shuffle; Awake only logs an error when it
	/// is zero or less.
	/// </summary>
	public int numberOfCardsets = 8;

	// Value between 0 and 1
	public float penetrationRate = 0.5f;

	//Bets of the player on every betting spot
	public int[] bets = new int[3] {0,0,0};

	/// <summary>
	/// Hidden from the inspector but still public, so other scripts can set it.
	/// </summary>
	[HideInInspector]
	public float score;

	[HideInInspector]
	public float elapsedTime{get{return 0f;}}

	/// <summary>
	/// Count of Deal presses, stored in PlayerPrefs so it carries over between sessions; the getter
	/// writes 0 through the setter the first time the key is missing, so reads never fail.
	/// </summary>
	public int nDealHasBeenHit
	{
		get
		{
			if (!PlayerPrefs.HasKey("N_DEAL_HAS_BEEN_HIT"))
				nDealHasBeenHit = 0;
			return PlayerPrefs.GetInt("N_DEAL_HAS_BEEN_HIT");
		}
		set {PlayerPrefs.SetInt("N_DEAL_HAS_BEEN_HIT", value);}
	}

	public Transform cameraGuiTransform;

	//Variables dans la Scène
	public Camera camera3D;
	public Transform cutCardTransform;

	/// <summary>
	/// Smallest distance kept between the cut card and the shoe's reference point; Update3DShoes
	/// clamps the cut card's x to at most minus this value.
	/// </summary>
	public float cutCardMarge;
	public float sabotSize;

	/// <summary>
	/// Discard pile position captured in Awake; Update3DShoes offsets from it, so moving the pile
	/// in the scene stays consistent.
	/// </summary>
	private Vector3 defausseOriginalLocalPosition;

	public GameObject gameObjectDefausse;

	/// <summary>
	/// Offset given to the discard pile along z when the dealt fraction reaches penetrationRate.
	/// </summary>
	public float epaisseurDefausse;

	public Material materialSabot;


	// Circles
	public GameObject slot1CircleGameObject;
	public GameObject slot2CircleGameObject;
	public GameObject slot3CircleGameObject;

	/// <summary>
	/// Per-object material instances taken from the circles' renderers in Awake, so changing one
	/// circle's alpha does not affect the others.
	/// </summary>
	private Material slot1CircleMaterial;
	private Material slot2CircleMaterial;
	private Material slot3CircleMaterial;

	//Variables dans le code
	public List<Card.LOGCARD> dealersShoe;
	/// <summary>
	/// Dealer cards in deal order; index 0 is the up card that the insurance state checks for an
	/// ace.
	/// </summary>
	private List<Card.LOGCARD> dealersHand;

	/// <summary>
	/// Player hands in play order; splitting inserts the new hand at the current index, so the list
	/// can grow beyond the three slots.
	/// </summary>
	private List<Hand> playersHands;

	/// <summary>
	/// Insurance walks the hands with its own cursor, separate from currentPlayerHandIndex, and
	/// both are reset to 0 in Deal.
	/// </summary>
	private int currentPlayerHandIndexForInsurance;
	private int currentPlayerHandIndex;

	private GameObject popupPrefab;
	private GameObject popupInstance;

	/// <summary>
	/// Starts at WAITING_FOR_START and changes only through ChangeState, which also runs the exit
	/// action of the previous state.
	/// </summary>
	private ApplicationState currentState;

	// Bet Intervals
	public BetInterval[] betIntervals;

	/// <summary>
	/// Multiplier for the largest chip of the interval that gives the maximum bet per slot; for
	/// example chip4Value 100 and a multiplier of 10 give 1000.
	/// </summary>
	public int maxBetRelativeToBiggestChip;

	// index of intervals actually selected.
	private int currentBetIntervalIndex;
	/// <summary>
	/// Running sum of the three slot bets, kept in step by ChangeBetOnSlot, ClearBetOnSlot and the
	/// bet screen's normalisation.
	/// </summary>
	public int currentBetTotal;

	public Renderer blackjackTableRenderer;
	public Texture blackjackTableTextureFR;
	public Texture blackjackTableTextureEN;

	// MVT3
	private Vector3 originalBetCirclesLocalScale;

	public float betCircleFadeTime = 1.0f;
	public float betCircleFadeMinAlpha = 0.5f;
	public float betCircleFadeMaxAlpha = 1f;

	public float highlightAlpha = 1.0f;
	public float normalAlpha = 1.0f;
	public float inactiveAlpha = 0.3f;
	/// <summary>
	/// Scale factor that the pulse tween grows the highlighted circle to before it ping-pongs back.
	/// </summary>
	public float maxLimitBetCirlceScale = 1.03f;
	public float betCirlceScaleTime = 1f;

	public Transform croupiereTransform;

	/// <summary>
	/// Aspect ratio (width over height) at which the listed GUI transforms need no horizontal
	/// shift.
	/// </summary>
	public float targetRatio;
	public float targetOffsetBetweenSideOfScreenAndDealer;

	/// <summary>
	/// GUI transforms shifted sideways by the aspect correction at start-up.
	/// </summary>
	public List<Transform> guiTransformsToTranslate;

	/// <summary>
	/// Slides the 3D camera sideways so that the left screen edge, measured at the dealer's depth,
	/// lands at a fixed world x, then moves the listed GUI elements to match the screen's aspect
	/// ratio.
	/// </summary>
	void ReplaceCamera3DForDealerLeftOffset()
	{
		// Local value used for the camera placement below; it is the one this method applies.
		float targetOffsetBetweenSideOfScreenAndDealer = -0.148f;
		// Viewport point (0, 0.5) is the middle of the left screen edge; the z argument is the
		// distance from the camera to the dealer, so the world point lies in the dealer's plane.
		Vector3 screenPointDealer = camera3D.ViewportToWorldPoint(new Vector3(0f, 0.5f, croupiereTransform.position.z - camera3D.transform.position.z));
		// Moves along the camera's own right axis by the gap between the wanted x and the current
		// edge x; if the edge is at -0.3, the camera moves +0.152.
		camera3D.transform.Translate(Vector3.right * (targetOffsetBetweenSideOfScreenAndDealer - screenPointDealer.x), Space.Self);

		float currentRatio = ((float)Screen.width)/Screen.height;
		// Each unit of aspect above the target shifts the GUI 10 units left; for example a 16:9
		// screen (about 1.778) with a target of 1.5 gives about 2.78.
		float translationValue = (currentRatio - targetRatio) * 10f;
		foreach(Transform guiToTranslate in guiTransformsToTranslate)
		{
			guiToTranslate.Translate(-Vector3.right*translationValue);
		}


	}

	/// <summary>
	/// Sets up the singleton, empty collections, cached materials and the discard pile's origin
	/// before any Start runs, then checks the inspector settings; bad settings are only logged and
	/// setup carries on.
	/// </summary>
	private void Awake()
	{
		manager = this;

		currentState = ApplicationState.WAITING_FOR_START;
		dealersShoe = new List<Card.LOGCARD>();
		dealersHand = new List<Card.LOGCARD>();
		playersHands = new List<Hand>();

		// The popup prefab is fetched once here and reused by each CallPopup.
		popupPrefab = PrefabsManager.manager.GetPrefab("MSG_POPUP_RATIO_4_1");

		defausseOriginalLocalPosition = gameObjectDefausse.transform.localPosition;

		// CIRCLE
		slot1CircleMaterial = slot1CircleGameObject.renderer.material;
		slot2CircleMaterial = slot2CircleGameObject.renderer.material;
		slot3CircleMaterial = slot3CircleGameObject.renderer.material;

		if(numberOfCardsets <= 0)
		{
			Debug.LogError("Not enough cardsets");
		}

		// The check accepts 0.1 up to but not including 0.9; penetrationRate divides the dealt
		// fraction in Update3DShoes, so a value of zero would break that placement.
		if(penetrationRate >= 0.9f || penetrationRate < 0.1f)
		{
			Debug.LogError("penetrationRate should be between 0.1 and 0.9");
		}

		if(maxBetRelativeToBiggestChip <= 0)
		{
			Debug.LogError("maxBetRelativeToBiggestChip should be greater or equal than 1");
		}
	}
	

	/// <summary>
	/// Fills and shuffles the shoe, shows it in 3D, picks the table texture by language, places the
	/// camera, then either shows a loading screen or starts the game at once.
	/// </summary>
	private void Start()
	{
		// MVT3
		originalBetCirclesLocalScale = slot1CircleGameObject.transform.localScale;

		//Pull out cardset
		ShuffleAndFillDealersShoe();
		Update3DShoes();
		// Material slot 1 of the table holds the printed layout; English is also used for any
		// language that is neither EN nor FR.
		if (LANG.manager.lang == LANG.LANGUAGE.EN)
		{
			Material[] tableMaterial = blackjackTableRenderer.materials;
			tableMaterial[1].SetTexture("_MainTex", blackjackTableTextureEN);
			// Renderer.materials returns a copy of the array, so the edited array has to be
			// assigned back.
			blackjackTableRenderer.materials = tableMaterial;
		}
		else if (LANG.manager.lang == LANG.LANGUAGE.FR)
		{
			Material[] tableMaterial = blackjackTableRenderer.materials;
			tableMaterial[1].SetTexture("_MainTex", blackjackTableTextureFR);
			blackjackTableRenderer.materials = tableMaterial;
		}
		else
		{
			Material[] tableMaterial = blackjackTableRenderer.materials;
			tableMaterial[1].SetTexture("_MainTex", blackjackTableTextureEN);
			blackjackTableRenderer.materials = tableMaterial;
		}

		ReplaceCamera3DForDealerLeftOffset();

		// While ads are still shown, a loading screen is added and StartGame is not called from
		// here; without an ad manager, or once ads are off, the game starts straight away.
		if(AdManager.manager != null && !AdManager.manager.noMorePubs)
		{
			GameObject loadingScreen = Instantiate(PrefabsManager.manager.GetPrefab("LOADING_SCREEN")) as GameObject;
			Transform t = loadingScreen.transform;
			t.parent = cameraGuiTransform;
			t.localPosition = new Vector3(0f, 0f, 7f);
			t.localEulerAngles = Vector3.zero;
		}
		else
		{
			StartGame();
		}
	}

	/// <summary>
	/// Starts the ambient loop and enters WELCOME, which begins the welcome cutscene.
	/// </summary>
	public void StartGame()
	{
		SoundsManager.manager.PlayAmbientSound("SND_AMBIENT", 0f);
		ChangeState(ApplicationState.WELCOME);
	}

	public void BuyChipsButtonHasBeenHit()
	{
		// Parented to the GUI camera at local z 5, in front of the popups placed at 6 and 7.
		GameObject inAppPopup = Instantiate(PrefabsManager.manager.GetPrefab("INAPP_POPUP_ANDROID")) as GameObject;
		Transform t = inAppPopup.transform;
		t.parent = cameraGuiTransform;
		t.localPosition = new Vector3(0f, 0f, 5f);
		t.localEulerAngles = Vector3.zero;
	}

	/// <summary>
	/// Shows one timed message: any pending destruction is cancelled and the current popup
	/// destroyed first, so only one popup exists and a new message gets its full display time.
	/// </summary>
	void CallPopup(string message, float timeBeforeDestruction)
	{
		CancelInvoke("DestroyPopup");
		DestroyPopup();
		popupInstance = Instantiate(popupPrefab) as GameObject;
		popupInstance.transform.parent = cameraGuiTransform;
		popupInstance.transform.localPosition = new Vector3(0f,0f,6f);
		popupInstance.transform.localEulerAngles = Vector3.zero;
		SpriteText sTexte = popupInstance.GetComponentInChildren(typeof(SpriteText)) as SpriteText;
		sTexte.Text = message;
		
		// Invoke calls the method by name, so renaming DestroyPopup would silently stop the timed
		// removal.
		Invoke("DestroyPopup", timeBeforeDestruction);
	}

	/// <summary>
	/// Clears the reference after destroying, so a second call, or the call at the start of
	/// CallPopup, does nothing.
	/// </summary>
	void DestroyPopup()
	{
		if(popupInstance != null)
		{
			Destroy(popupInstance);
			popupInstance = null;
		}
	}

	//Pour la sauvegarde champs bet
	void SaveBets()
	{
		// Keys are per slot and read back by LoadBets; Deal calls this so the last bets are
		// offered again on the next bet screen.
		PlayerPrefs.SetInt("BLACKJACK_BET_1", bets[0]);
		PlayerPrefs.SetInt("BLACKJACK_BET_2", bets[1]);
		PlayerPrefs.SetInt("BLACKJACK_BET_3", bets[2]);
	}
	
	void LoadBets()
	{
		// A missing key gives 0, which leaves that slot empty.
		bets[0] = PlayerPrefs.GetInt("BLACKJACK_BET_1", 0);
		bets[1] = PlayerPrefs.GetInt("BLACKJACK_BET_2", 0);
		bets[2] = PlayerPrefs.GetInt("BLACKJACK_BET_3", 0);
	}

	//MVT3
	public void StartPulseBetCirles(int slotIndex)
	{
		Hashtable ht = new Hashtable();
		ht.Add("scale", Vector3.one * maxLimitBetCirlceScale);
		ht.Add("easetype", iTween.EaseType.easeInOutSine);
		ht.Add("time", betCirlceScaleTime);
		ht.Add("looptype", iTween.LoopType.pingPong);
		// Placeholder; each case replaces it with a name that includes the circle's instance id,
		// so each circle's tween is named on its own.
		ht.Add("name", "ScaleTo");

		switch (slotIndex)
		{
			case 0 :
				ht["name"] = "ScaleTo" + slot1CircleGameObject.GetInstanceID();
				iTween.ScaleTo(slot1CircleGameObject, ht);
				break;
			case 1 :
				ht["name"] = "ScaleTo" + slot2CircleGameObject.GetInstanceID();
				iTween.ScaleTo(slot2CircleGameObject, ht);
				break;	
			case 2 :
				ht["name"] = "ScaleTo" + slot3CircleGameObject.GetInstanceID();
				iTween.ScaleTo(slot3CircleGameObject, ht);
				break;
			default :
				// An index outside 0 to 2 starts no tween and only logs.
				Debug.LogWarning("Should not be in default case in StartPulseBetCirles with slot number " + slotIndex);
				break;
		}
	}

	//MVT3
	public void StartBlinkingBetCircle(int slotIndex)
	{
		Hashtable ht = new Hashtable();
		ht.Add("alpha", betCircleFadeMinAlpha);
		ht.Add("includechildren", true);
		ht.Add("easetype", iTween.EaseType.easeInOutSine);
		ht.Add("time", betCircleFadeTime);
		ht.Add("looptype", iTween.LoopType.pingPong);

		// Only the colour's RGB is kept; alpha is replaced each time.
		Color c;
		switch (slotIndex)
		{
			case 0 :
					c = slot1CircleMaterial.color;
					slot1CircleMaterial.SetColor("_Color", new Color(c.r, c.g, c.b, betCircleFadeMaxAlpha));
					ht.Add("name", "FadeTo" + slot1CircleGameObject.GetInstanceID());
					iTween.FadeTo(slot1CircleGameObject, ht);
					break;
			case 1 :
					c = slot2CircleMaterial.color;
					slot2CircleMaterial.SetColor("_Color", new Color(c.r, c.g, c.b, betCircleFadeMaxAlpha));
					ht.Add("name", "FadeTo" + slot2CircleGameObject.GetInstanceID());
					iTween.FadeTo(slot2CircleGameObject, ht);
					break;	
			case 2 :
					c = slot3CircleMaterial.color;
					slot3CircleMaterial.SetColor("_Color", new Color(c.r, c.g, c.b, betCircleFadeMaxAlpha));
					ht.Add("name", "FadeTo" + slot3CircleGameObject.GetInstanceID());
					iTween.FadeTo(slot3CircleGameObject, ht);
					break;
			default :
					Debug.LogWarning("Should not be in default case in StartBlinkingBetCircle with slot number " + slotIndex);
					break;
		}
	}

	//MVT3
	public void ResetBetCirclesAnimation()
	{
		// Slot 1
		iTween.Stop(slot1CircleGameObject);
		slot1CircleGameObject.transform.localScale = originalBetCirclesLocalScale;
		Color c = slot1CircleMaterial.color;
		slot1CircleMaterial.SetColor("_Color", new Color(c.r, c.g, c.b, normalAlpha));

		// Slot 2
		iTween.Stop(slot2CircleGameObject);
		slot2CircleGameObject.transform.localScale = originalBetCirclesLocalScale;
		c = slot2CircleMaterial.color;
		slot2CircleMaterial.SetColor("_Color", new Color(c.r, c.g, c.b, normalAlpha));

		// Slot 3
		iTween.Stop(slot3CircleGameObject);
		slot3CircleGameObject.transform.localScale = originalBetCirclesLocalScale;
		c = slot3CircleMaterial.color;
		slot3CircleMaterial.SetColor("_Color", new Color(c.r, c.g, c.b, normalAlpha));
	}

	//MVT3
	public void HighlightOnlyCircle(int slotIndex)
	{
		ResetBetCirclesAnimation();
		SetBetCircleToGhost(0);
		SetBetCircleToGhost(1);
		SetBetCircleToGhost(2);
		// For an index outside 0 to 2, all circles stay dimmed, and the two calls below only log
		// warnings.
		switch (slotIndex)
		{
			case 0 :
					Color c = slot1CircleMaterial.color;
					slot1CircleMaterial.SetColor("_Color", new Color(c.r, c.g, c.b, highlightAlpha));
					break;
			case 1 :
					c = slot2CircleMaterial.color;
					slot2CircleMaterial.SetColor("_Color", new Color(c.r, c.g, c.b, highlightAlpha));
					break;	
			case 2 :
					c = slot3CircleMaterial.color;
					slot3CircleMaterial.SetColor("_Color", new Color(c.r, c.g, c.b, highlightAlpha));
					break;
			default :
					Debug.LogWarning("Should not be in default case in HighlightOnlyCircle with slot number " + slotIndex);
					break;
		}
		StartBlinkingBetCircle(slotIndex);
		StartPulseBetCirles(slotIndex);
	}

	// MVT3
	public void SetBetCircleToGhost(int slotIndex)
	{
		switch (slotIndex)
		{
			case 0 :
					iTween.Stop(slot1CircleGameObject);
					Color c = slot1CircleMaterial.color;
					slot1CircleMaterial.SetColor("_Color", new Color(c.r, c.g, c.b, inactiveAlpha));
					break;
			case 1 :
					iTween.Stop(slot2CircleGameObject);
					c = slot2CircleMaterial.color;
					slot2CircleMaterial.SetColor("_Color", new Color(c.r, c.g, c.b, inactiveAlpha));
					break;	
			case 2 :
					iTween.Stop(slot3CircleGameObject);
					c = slot3CircleMaterial.color;
					slot3CircleMaterial.SetColor("_Color", new Color(c.r, c.g, c.b, inactiveAlpha));
					break;
			default :
					Debug.LogWarning("Should not be in default case in SetBetCircleToGhost with slot number " + slotIndex);
					break;
		}
	}

	//Accesseur pour que le GUI puisse récupérer les cartes
	public List<Card.LOGCARD> GetDealerCards(int numberOfCards = -1)
	{
		if(numberOfCards <= 0 || numberOfCards >= dealersHand.Count)
		{
			return dealersHand;
		}
		else
		{
			List<Card.LOGCARD> cards = new List<Card.LOGCARD>();
			for(int i = 0; i < numberOfCards; ++i)
			{
				cards.Add(dealersHand[i]);
			}
			return cards;
		}
	}

	//Accesseur pour que le GUI puisse récupérer les cartes des player
	public List<Hand> GetPlayerHands()
	{
		return playersHands;
	}

	/// <summary>
	/// True when the play cursor is on the last hand; with no hands the cursor 0 never equals -1,
	/// so this is false.
	/// </summary>
	public bool IsLastPlayerHand()
	{
		return currentPlayerHandIndex == playersHands.Count-1;
	}

	public bool IsLastPlayerHandForInsurance()
	{
		return currentPlayerHandIndexForInsurance == playersHands.Count-1;
	}

	//Accesseur pour recuperer la main du currentPlayer
	public Hand GetCurrentPlayerHand()
	{
		return playersHands[currentPlayerHandIndex];
	}

	public Hand GetCurrentPlayerHandForInsurance()
	{
		return playersHands[currentPlayerHandIndexForInsurance];
	}
	
	/// <summary>
	/// Skips the cutscene and then takes the same path as its natural end, so both routes reach
	/// BET_SCREEN.
	/// </summary>
	public void SkipWelcomeAnimation()
	{
		CutsceneManager.manager.SkipCutscene();
		WelcomeAnimationHasEnded();
	}
	
	public void WelcomeAnimationHasEnded()
	{
		ChangeState(ApplicationState.BET_SCREEN);
	}

	// MVT3
	public void CheckShuffleOfShoe()
	{
		if(numberOfCardsets * 52 * (1 - penetrationRate) > dealersShoe.Count)
		{
			ShuffleAndFillDealersShoe();
			CallPopup(LANG.manager.TEXT("SHUFFLE_DEALER_SHOE"), 2.5f);
			Update3DShoes();
		}
	}

	/// <summary>
	/// Shows how far the shoe has been dealt: the discard pile rises, the shoe texture scrolls, and
	/// the cut card moves toward its limit.
	/// </summary>
	public void Update3DShoes()
	{
		// Fraction of the full shoe already dealt; with 416 cards and 312 left it is 0.25.
		float placementRate = 1.0f - dealersShoe.Count/(numberOfCardsets * 52f); // Compte que le nombre de cartes tirées
		// Thickness grows with the dealt fraction over penetrationRate: 0.25 dealt with rate 0.5
		// gives half of epaisseurDefausse.
		gameObjectDefausse.transform.localPosition = defausseOriginalLocalPosition + new Vector3(0, 0, epaisseurDefausse * (placementRate / penetrationRate));
		materialSabot.SetTextureOffset ("_MainTex", new Vector2(0.5f * placementRate, 0f));
		// Cut card x is sabotSize times (dealt minus rate), capped at -cutCardMarge; with 0.25 and
		// 0.5 it is -0.25 times sabotSize unless that is closer to zero than the margin.
		cutCardTransform.localPosition = new Vector3(Mathf.Min(sabotSize * (placementRate - penetrationRate), -cutCardMarge), cutCardTransform.localPosition.y, cutCardTransform.localPosition.z);
	}

	/// <summary>
	/// Shows the in-game help panel unless its never-show-again flag is up; with no flags manager
	/// it is always shown.
	/// </summary>
	void ShowHelpScreenIfNeeded()
	{
		if(FlagsManager.manager == null || !FlagsManager.manager.IsFlagUp("NEVERSHOWAGAIN_INGAME_HELP1"))
		{
			GameObject helpScreen = Instantiate(PrefabsManager.manager.GetPrefab("HELP_PANEL_INGAME")) as GameObject;
			Transform t = helpScreen.transform;
			t.parent = cameraGuiTransform;
			t.localPosition = new Vector3(0f, 0f, 7f);
			t.localEulerAngles = Vector3.zero;
				
		}
	}
	
	//BET INTERVAL
	public BetInterval GetCurrentBetInterval()
	{
		if(betIntervals.Length > 0 && currentBetIntervalIndex < betIntervals.Length)
		{
			return betIntervals[currentBetIntervalIndex];
		}
		else
		{
			Debug.LogWarning("Aucun interval de mise n'a été fixé");
			return null;
		}
	}

	public int GetMinBetForCurrentInterval()
	{
		return GetMinBetForInterval(GetCurrentBetInterval());
	}

	public int GetMaxBetForCurrentInterval()
	{
		return GetMaxBetForInterval(GetCurrentBetInterval());
	}

	/// <summary>
	/// The smallest chip is the minimum bet per slot.
	/// </summary>
	public int GetMinBetForInterval(BetInterval interval)
	{
		return interval.chip1Value;
	}

	/// <summary>
	/// Rounds a bet up to the next multiple of the smallest chip; with chip1Value 5, a bet of 12
	/// gives 15, 15 stays 15 and 0 stays 0.
	/// </summary>
	public int GetBetMultipleOfSmallestChipForInterval(BetInterval interval, int betToChange)
	{
		int n = betToChange/interval.chip1Value;
		if( n*interval.chip1Value == betToChange)
		{
			return betToChange;
		}else{
			return (n + 1)*interval.chip1Value;
		}
	}	

	/// <summary>
	/// For example chip4Value 500 with a multiplier of 4 gives a cap of 2000 per slot.
	/// </summary>
	public int GetMaxBetForInterval(BetInterval interval)
	{
		return interval.chip4Value * maxBetRelativeToBiggestChip;
	}

	/// <summary>
	/// Moves the interval index one step toward the player's whole credits and then calls itself
	/// again while the index keeps changing, so a big win or loss can cross several intervals in
	/// one call.
	/// </summary>
	private void CheckCurrentBetInterval()
	{
		int oldIndex = currentBetIntervalIndex;
		int currentCredits = Mathf.FloorToInt(CreditsManager.manager.credits);
		if(betIntervals.Length > 0)
		{
			// Going up needs credits strictly above the next interval's up threshold; going down
			// needs credits strictly below the current interval's down threshold, and the first
			// interval is never left downward.
			if(currentBetIntervalIndex+1 < betIntervals.Length && betIntervals[currentBetIntervalIndex+1].totalOfChipsToGoUpToIt < currentCredits)
			{
				++currentBetIntervalIndex;
			}
			else if(currentBetIntervalIndex -1 >= 0 && betIntervals[currentBetIntervalIndex].totalOfChipsToGoDownFromIt > currentCredits)
			{
				--currentBetIntervalIndex;
			}
			
			if(oldIndex != currentBetIntervalIndex)
			{
				CheckCurrentBetInterval();
			}
		}
		else
		{
			Debug.LogWarning("Aucun interval de mise n'a été fixé");
			return;
		}
	}

//appelé dans l'état bet screen et par le InGameGUIManager
	public bool ChangeBetOnSlot(int betDifference, int slotIndex)
	{
		bool chipsHasBeenCreated = false;
		BetInterval interval = GetCurrentBetInterval();
		// The new total must stay positive; removing a whole bet is done by ClearBetOnSlot.
		if(0 <= slotIndex && slotIndex < bets.Length && bets[slotIndex]+ betDifference > 0)
		{
			// The minimum is applied before the maximum, so the maximum wins if the two overlap;
			// with a minimum of 5, a bet of 0 with +2 becomes +5.
			if(bets[slotIndex]+ betDifference <GetMinBetForInterval(interval))
			{
				Debug.LogWarning("Bet is too small on slot " + slotIndex);
				betDifference = GetMinBetForInterval(interval) - bets[slotIndex];
			}
			
			if(bets[slotIndex] + betDifference > GetMaxBetForInterval(interval))
			{
				Debug.Log("Bet is too big on slot " + slotIndex);
				betDifference = GetMaxBetForInterval(interval) - bets[slotIndex];
			}
			
			bets[slotIndex] += betDifference;
			// Credits are not checked here.
			currentBetTotal += betDifference;
	
			CutsceneManager.DealDestination slot = CutsceneManager.DealDestination.None;
			switch (slotIndex)
			{
				case 0 :
						slot = CutsceneManager.DealDestination.Slot1;
						break;
				case 1 :
						slot = CutsceneManager.DealDestination.Slot2;
						break;	
				case 2 :
						slot = CutsceneManager.DealDestination.Slot3;
						break;
				default :
						Debug.LogWarning("slotIndex should not be different from 0, 1 or 2 : " + slotIndex);
						break;
			}
			
			if(betDifference != 0)
			{
				chipsHasBeenCreated = true;
				// The chip pile is rebuilt from the slot's full new bet, not from the difference.
				ChipsManager.manager.CreateMountainOfChipsOn(bets[slotIndex],
				                                       slot,
				                                       interval.chip1Value,
				                                       interval.chip2Value,
				                                       interval.chip3Value,
				                                       interval.chip4Value);
			}
		}
		else
		{
			Debug.LogWarning("Try to change bet wrongly on slot " + slotIndex + " : " + bets[slotIndex] + " to " + (bets[slotIndex]+ betDifference));
		}
		
		return chipsHasBeenCreated;
	}
	
	/// <summary>
	/// Empties one slot, removes its amount from currentBetTotal and removes its chip pile.
	/// </summary>
	public void ClearBetOnSlot(int slotIndex)
	{
		Debug.Log("Calling ClearBetOnSlot : " + slotIndex);
		if(0 <= slotIndex && slotIndex < bets.Length)
		{
			currentBetTotal -= bets[slotIndex];
			bets[slotIndex] = 0;
			
			CutsceneManager.DealDestination slot = CutsceneManager.DealDestination.None;
			switch (slotIndex)
			{
				case 0 :
					    slot = CutsceneManager.DealDestination.Slot1;
						break;
				case 1 :
					    slot = CutsceneManager.DealDestination.Slot2;
						break;	
				case 2 :
					    slot = CutsceneManager.DealDestination.Slot3;
						break;
				default :
						Debug.LogWarning("slotIndex should not be different from 0, 1 or 2 : " + slotIndex);
						break;
			}
			ChipsManager.manager.DestroyMountainOfChipsOn(slot);
		}
		else
		{
			Debug.LogWarning("Try to change bet wrongly on slot " + slotIndex + " : Clearing " + bets[slotIndex]);
		}
	}

	/// <summary>
	/// Starts a round: it counts the press, saves the bets, turns each positive slot bet into a
	/// hand in slot order and takes its stake from credits, deals two cards to each hand and the
	/// dealer, then starts the dealing animation.
	/// </summary>
	public void Deal()
	{
		nDealHasBeenHit += 1;

		FlurryCustomManager.manager.LogBlackjackStartHand();

		// Hands from the previous round are cleared before the cursors are reset.
		playersHands.Clear();

		SaveBets();

		currentPlayerHandIndex = 0;
		currentPlayerHandIndexForInsurance = 0;
		
		for(int i = 0;i < bets.Length;++i)
		{
			if(bets[i] > 0)
			{
				Hand hand = new Hand(bets[i], i);
				playersHands.Add(hand);
				CreditsManager.manager.credits -= hand.betValue;
			}
		}

		DealCards();
		ChangeState(ApplicationState.ANIMATION_INITIAL_CARDS_DEALING);
	}

	/// <summary>
	/// Skips both the cutscene and the GUI card placement, then takes the natural end path.
	/// </summary>
	public void SkipInitialDealingAnimation()
	{
		CutsceneManager.manager.SkipCutscene();
		InGameGUIManager.manager.SkipDealCardOnInitialDeal();
		InitialDealingAnimationHasEnded();
	}
	
	/// <summary>
	/// In this state the GUI shows the dealt cards; for one hand or fewer, ChangeState moves on to
	/// insurance by itself.
	/// </summary>
	public void InitialDealingAnimationHasEnded()
	{
		ChangeState(ApplicationState.DISPLAY_CARDS_AT_END_INITIAL_DEAL);
	}

	public void InitialDealEndHasBeenSeenByThePlayer()
	{
		ChangeState(ApplicationState.INSURANCE_OPTION);
	}

	public void SkipCheckHoleCardAnimation()
	{
		CutsceneManager.manager.SkipCutscene();
		InGameGUIManager.manager.SkipCheckHoleCard();
		CheckHoleCardAnimationHasEnded();
	}

	/// <summary>
	/// With a dealer blackjack the round goes straight to scoring and no hand is played; otherwise
	/// the insurance chips are removed and play begins.
	/// </summary>
	public void CheckHoleCardAnimationHasEnded()
	{
		if(Hand.IsCardsListBlackjack(dealersHand))
		{
			ChangeState(ApplicationState.END_GAME_SCREEN);
		}
		else
		{
			ChipsManager.manager.StartDisappearingOfMountainOfChipsForInsurance();
			ChangeState(ApplicationState.GAME_PLAYING);
		}
	}

	//Pour l'état tant qu'il y a des playerHands on rentre dans ce state
	//InsuranceYES
	public void Insurance()
	{
		playersHands[currentPlayerHandIndexForInsurance].insuranceDecision = Hand.InsuranceDecision.YES;
		CreditsManager.manager.credits -= playersHands[currentPlayerHandIndexForInsurance].GetInsuranceValue();
		
		BetInterval interval = GetCurrentBetInterval();
		
		ChipsManager.manager.CreateMountainOfChipsForInsuranceOn(GetCurrentPlayerHandForInsurance().betValue,
		                                                   GetCurrentPlayerHandForInsurance().GetDealDestinationForHand(),
                                                              interval.chip1Value,
                                                              interval.chip2Value,
                                                              interval.chip3Value,
                                                              interval.chip4Value);
		
		NextHandForInsurance();
	}
	
	//InsuranceNO
	public void NoInsurance()
	{
		playersHands[currentPlayerHandIndexForInsurance].insuranceDecision = Hand.InsuranceDecision.NO;
		NextHandForInsurance();
	}
	
	/// <summary>
	/// Moves the insurance cursor past hands whose insurance value exceeds the remaining credits;
	/// when none are left, it goes on to checking the hole card, otherwise the GUI asks about the
	/// next hand.
	/// </summary>
	public void NextHandForInsurance()
	{
		if(currentPlayerHandIndexForInsurance + 1 >= playersHands.Count)
		{
			ChangeState(ApplicationState.CHECK_HOLE_CARD);
		}
		else
		{
			currentPlayerHandIndexForInsurance++;
			while(currentPlayerHandIndexForInsurance < playersHands.Count &&  playersHands[currentPlayerHandIndexForInsurance].GetInsuranceValue() > CreditsManager.manager.credits)
			{
				++currentPlayerHandIndexForInsurance;
			}
			
			if(currentPlayerHandIndexForInsurance >= playersHands.Count)
			{
				ChangeState(ApplicationState.CHECK_HOLE_CARD);
			}
			else
			{
				InGameGUIManager.manager.ChangeGUIState(InGameGUIManager.GUIState.INSURANCE_BETWEEN);
			}
		}
	}

	//Methode pour vérifier les actions possibles

//appelé dans pour la main du currentPlayer
	public HashSet<PlayerAction> CheckActionsForCurrentHand()
	{
		HashSet<PlayerAction> actionList = new HashSet<PlayerAction>();

		// A hand with a single card, as after a split, can only take a card.
		if(playersHands[currentPlayerHandIndex].NumberOfCards() == 1)
		{
			//HIT
			actionList.Add(PlayerAction.HIT);
			return actionList;
		}	

		// At 21 or more only standing is left; if the hand is over 21, its cards and chips are
		// also removed, so calling this has a side effect.
		if(playersHands[currentPlayerHandIndex].ValueOfHand() >= 21)
		{
			if(playersHands[currentPlayerHandIndex].valueOfHand > 21)
			{
				StartDisappearingOfBustedCurrentHand();
			}
			//STAND	
			actionList.Add(PlayerAction.STAND);
			return actionList;
		}

		// A doubled hand gets exactly one more card: with two cards it must hit, with three it
		// must stand.
		if(playersHands[currentPlayerHandIndex].NumberOfCards() == 3 && playersHands[currentPlayerHandIndex].isDoubled)
		{
			//STAND
			actionList.Add(PlayerAction.STAND);
			return actionList;
		}	
		
		if(playersHands[currentPlayerHandIndex].NumberOfCards() == 2 && playersHands[currentPlayerHandIndex].isDoubled)
		{
			//HIT
			actionList.Add(PlayerAction.HIT);
			return actionList;
		}
		// A hand split from an ace that already holds its second card must stand.
		if (playersHands[currentPlayerHandIndex].isSplitted && 
		    playersHands[currentPlayerHandIndex].cardsInHand[0].value == Card.CARDVALUE.As && 
		    playersHands[currentPlayerHandIndex].NumberOfCards() == 2)
		{
			//STAND
			actionList.Add(PlayerAction.STAND);
			return actionList;
		}
			
		//HIT STAND
		actionList.Add(PlayerAction.HIT);
		actionList.Add(PlayerAction.STAND);
		//SPLIT
		if(playersHands[currentPlayerHandIndex].IsSplitAllowed() && playersHands[currentPlayerHandIndex].betValue <= CreditsManager.manager.credits)
		{
			actionList.Add(PlayerAction.SPLIT);
		}

		//DOUBLE
		if(playersHands[currentPlayerHandIndex].IsDoubleAllowed() && playersHands[currentPlayerHandIndex].betValue <= CreditsManager.manager.credits)
		{
			actionList.Add(PlayerAction.DOUBLE);
		}

		return actionList;
	}

//appelé dans la fonction précédente partout où on a un valueOfHand > 21
	private void StartDisappearingOfBustedCurrentHand()
	{
		CardsAnimationManager.manager.DeleteCardsOnSlot(GetCurrentPlayerHand().GetDealDestinationForHand());
		ChipsManager.manager.StartDisappearingOfMountainOfChips(GetCurrentPlayerHand().GetDealDestinationForHand());
	}
	
	//Fonction pour chaque action
	public void Split()
	{
		Hand newHandAfterSplit = playersHands[currentPlayerHandIndex].Split();
		playersHands.Insert(currentPlayerHandIndex, newHandAfterSplit);

		// The stake charged is the bet of the new hand, which now sits at the current index.
		CreditsManager.manager.credits -= playersHands[currentPlayerHandIndex].betValue;

		CutsceneManager.DealDestination slotUsedForSplit = CutsceneManager.DealDestination.None;
		InGameGUIManager.manager.ChangeGUIState(InGameGUIManager.GUIState.GAME_SPLIT);

		BetInterval interval = GetCurrentBetInterval();
		// The new hand's chips go to the second split position of its slot.
		switch (GetCurrentPlayerHand().slotUsedIndex)
		{
			case 0 :
					slotUsedForSplit = CutsceneManager.DealDestination.Slot1_Split2;
					break;
			case 1 :
					slotUsedForSplit = CutsceneManager.DealDestination.Slot2_Split2;
					break;	
			case 2 :
					slotUsedForSplit = CutsceneManager.DealDestination.Slot3_Split2;
					break;
			default :
					Debug.LogError("slotUsedForSplit should noy be different than 0, 1 or 2 but is : " + GetCurrentPlayerHand().slotUsedIndex);
					break;
		}

		ChipsManager.manager.CreateMountainOfChipsOn(playersHands[currentPlayerHandIndex].betValue,
		                                       			  slotUsedForSplit,
		                                       			  interval.chip1Value,
		                                                  interval.chip2Value,
		                                                  interval.chip3Value,
		                                                  interval.chip4Value);
		// The split cutscene is chosen by the same slot index as the chips above.
		switch (GetCurrentPlayerHand().slotUsedIndex)
		{
			case 0 :
					CutsceneManager.manager.StartCutscene(CutsceneManager.CutsceneType.SPLIT_SLOT_1);
					break;
			case 1 :
					CutsceneManager.manager.StartCutscene(CutsceneManager.CutsceneType.SPLIT_SLOT_2);
					break;	
			case 2 :
					CutsceneManager.manager.StartCutscene(CutsceneManager.CutsceneType.SPLIT_SLOT_3);
					break;
			default :
					Debug.LogError("slotUsedForSplit should noy be different than 0, 1 or 2 but is : " + GetCurrentPlayerHand().slotUsedIndex);
					break;
		}
	}
	
	/// <summary>
	/// Charges one more stake, doubles betValue, then rebuilds the chip pile from the full doubled
	/// bet; with a bet of 20, credits drop by 20 and the pile shows 40.
	/// </summary>
	public void Double()
	{
		CreditsManager.manager.credits -= playersHands[currentPlayerHandIndex].betValue;
		playersHands[currentPlayerHandIndex].isDoubled = true;
		playersHands[currentPlayerHandIndex].betValue = playersHands[currentPlayerHandIndex].betValue*2;
		
		BetInterval interval = GetCurrentBetInterval();
		
		ChipsManager.manager.CreateMountainOfChipsOn(GetCurrentPlayerHand().betValue,
		                                                   GetCurrentPlayerHand().GetDealDestinationForHand(),
                                                              interval.chip1Value,
                                                              interval.chip2Value,
                                                              interval.chip3Value,
                                                              interval.chip4Value);

		InGameGUIManager.manager.ChangeGUIState(InGameGUIManager.GUIState.GAME_DOUBLE);
	}
	
	/// <summary>
	/// Gives the current hand one card at once, then picks the deal animation by slot and the
	/// on-table spot by split position, and plays the animation.
	/// </summary>
	public void Hit()
	{
		playersHands[currentPlayerHandIndex].AddCard(DealOneCard());

		CutsceneManager.DealDestination currentDealSlot = CutsceneManager.DealDestination.None;
		CutsceneManager.CutsceneType currentDealAnimation = CutsceneManager.CutsceneType.DEAL_TO_SLOT1;
		// splitIndex 0 and 1 map to the first and second split spots; any other value only logs
		// and leaves the spot at None.
		switch (GetCurrentPlayerHand().slotUsedIndex)
		{
			case 0 :
				currentDealAnimation = CutsceneManager.CutsceneType.DEAL_TO_SLOT1;
				if(GetCurrentPlayerHand().isSplitted)
				{
					if(GetCurrentPlayerHand().splitIndex == 0)
					{
						currentDealSlot = CutsceneManager.DealDestination.Slot1_Split1;
					}
					else if(GetCurrentPlayerHand().splitIndex == 1)
					{
						currentDealSlot = CutsceneManager.DealDestination.Slot1_Split2;
					}
					else
					{
						Debug.LogError("Should not be splitted with a wrong splitIndex in Hit() : slot = " + GetCurrentPlayerHand().slotUsedIndex + " ; split index = " + GetCurrentPlayerHand().splitIndex);
					}
				}
				else
				{
					currentDealSlot = CutsceneManager.DealDestination.Slot1;
				}
				break;	
			case 1 :
				currentDealAnimation = CutsceneManager.CutsceneType.DEAL_TO_SLOT2;	
				if(GetCurrentPlayerHand().isSplitted)
				{
					if(GetCurrentPlayerHand().splitIndex == 0)
					{
						currentDealSlot = CutsceneManager.DealDestination.Slot2_Split1;
					}
					else if(GetCurrentPlayerHand().splitIndex == 1)
					{
						currentDealSlot = CutsceneManager.DealDestination.Slot2_Split2;
					}
					else
					{
						Debug.LogError("Should not be splitted with a wrong splitIndex in Hit() : slot = " + GetCurrentPlayerHand().slotUsedIndex + " ; split index = " + GetCurrentPlayerHand().splitIndex);
					}
				}
				else
				{
					currentDealSlot = CutsceneManager.DealDestination.Slot2;
				}
				break;	
			case 2 :
				currentDealAnimation = CutsceneManager.CutsceneType.DEAL_TO_SLOT3;
				if(GetCurrentPlayerHand().isSplitted)
				{
					if(GetCurrentPlayerHand().splitIndex == 0)
					{
						currentDealSlot = CutsceneManager.DealDestination.Slot3_Split1;
					}
					else if(GetCurrentPlayerHand().splitIndex == 1)
					{
						currentDealSlot = CutsceneManager.DealDestination.Slot3_Split2;
					}
					else
					{
						Debug.LogError("Should not be splitted with a wrong splitIndex in Hit() : slot = " + GetCurrentPlayerHand().slotUsedIndex + " ; split index = " + GetCurrentPlayerHand().splitIndex);
					}
				}
				else
				{
					currentDealSlot = CutsceneManager.DealDestination.Slot3;
				}
				break;
			default :
					Debug.LogError("Should not be in default case in Hit() : " + GetCurrentPlayerHand().slotUsedIndex);
					break;
		}
		InGameGUIManager.manager.ChangeGUIState(InGameGUIManager.GUIState.GAME_HIT);
		// The destination is set before the cutscene starts so the animation knows where to place
		// the card.
		CutsceneManager.manager.currentDealDestination = currentDealSlot;
		CutsceneManager.manager.StartCutscene(currentDealAnimation);
		
	}

	public void SkipDealingAnimation()
	{
		CutsceneManager.manager.SkipCutscene();
		InGameGUIManager.manager.SkipDealCardOnHit();
		
		DealingAnimationHasEnded();
	}

	/// <summary>
	/// Passes a dealt-card event to the GUI method that matches the current state; in any other
	/// state it does nothing.
	/// </summary>
	public void CardHasBeenDealtToSlot()
	{
		if(currentState == ApplicationState.ANIMATION_INITIAL_CARDS_DEALING)
		{
			InGameGUIManager.manager.DealCardOnInitialDeal();
		}
		else if(currentState == ApplicationState.GAME_PLAYING)
		{
			InGameGUIManager.manager.DealCardOnHit();
		}
		else if(currentState == ApplicationState.ANIMATION_DEALER_TURN)
		{
			InGameGUIManager.manager.DealCardForDealer();
		}
		else if(currentState == ApplicationState.CHECK_HOLE_CARD)
		{
			InGameGUIManager.manager.ReturnHoleCardForCheckHoleCard();
		}
	}
	
	/// <summary>
	/// Returns the GUI to its normal play state after a hit; the actions are then worked out again
	/// for the same hand.
	/// </summary>
	public void DealingAnimationHasEnded()
	{
		InGameGUIManager.manager.ChangeGUIState(InGameGUIManager.GUIState.GAME);
	}
	
	public void Stand()
	{
		NextHand();
	}

	/// <summary>
	/// Moves play to the next hand, or to the dealer's turn after the last one.
	/// </summary>
	public void NextHand()
	{
		if(currentPlayerHandIndex + 1 >= playersHands.Count)
		{
			ChangeState(ApplicationState.ANIMATION_DEALER_TURN);
		}
		else
		{
			currentPlayerHandIndex++;
			InGameGUIManager.manager.ChangeGUIState(InGameGUIManager.GUIState.GAME_BETWEEN);
		}
	}
	
	public void SkipDealingToDealer()
	{
		CutsceneManager.manager.SkipCutscene();
		InGameGUIManager.manager.SkipDealCardForDealer();
		
		DealingToDealerAnimationHasEnded();
	}

	public void DealingToDealerAnimationHasEnded()
	{
		ChangeState(ApplicationState.END_GAME_SCREEN);
	}

	public void PassEndGameScreen()
	{
		ChangeState(ApplicationState.BET_SCREEN);
	}

	/// <summary>
	/// Sets the animation amount, moves the tip from credits into dealerTips, and then plays the
	/// tip cutscene, which reads that amount.
	/// </summary>
	public void TipToDealer(int chipValue)
	{
		FlurryCustomManager.manager.LogDealerTip(CreditsManager.manager.credits, chipValue);
		CutsceneManager.manager.totalOfChipsForAnimationTipToDealer = chipValue;
		CreditsManager.manager.credits -= chipValue;
		CreditsManager.manager.dealerTips += chipValue;
		Debug.Log("new dealer Tips : " + CreditsManager.manager.dealerTips.ToString("N0", LANG.manager.cultureInfo));
		CutsceneManager.manager.StartCutscene(CutsceneManager.CutsceneType.TIP_TO_DEALER);


	}

	//Fonction pour changer d'état
	public void ChangeState(ApplicationState newState)
	{
		
		switch (currentState)
		{
			// Leaving WELCOME is the only exit action: it may open the in-game help panel.
			case ApplicationState.WELCOME :
				ShowHelpScreenIfNeeded();
				break;
		}
		
		currentState = newState;
		switch (currentState)
		{
			case ApplicationState.WELCOME :
				InGameGUIManager.manager.ChangeGUIState(InGameGUIManager.GUIState.SKIP_WELCOME);
				CutsceneManager.manager.StartCutscene(CutsceneManager.CutsceneType.WELCOME);
			break;

			// Prepares betting: the shoe is reshuffled if needed, the interval is re-chosen from
			// credits, the saved bets are reloaded and fitted to it, and all three chip piles are
			// rebuilt.
			case ApplicationState.BET_SCREEN :
				CheckShuffleOfShoe();
				// This runs even when CheckShuffleOfShoe did not reshuffle, so the shoe display
				// always matches the cards dealt last round.
				Update3DShoes();
				CheckCurrentBetInterval();
				LoadBets();
				CutsceneManager.manager.CleanCardsPlayed();

				BetInterval interval = GetCurrentBetInterval();
				currentBetTotal = 0;
				// Each saved bet is capped at the maximum, raised to the minimum if positive, set
				// to 0 if not positive, then rounded up to the smallest chip; with a chip of 10
				// and a cap of 2000, 2500 becomes 2000, 7 becomes 10 and 23 becomes 30.
				for(int i = 0; i < bets.Length; ++i)
				{
					if(bets[i] > GetMaxBetForInterval(interval))
					{
						bets[i] = GetMaxBetForInterval(interval);
					}
					else if(0 < bets[i] && bets[i] < GetMinBetForInterval(interval))
					{
						bets[i] = GetMinBetForInterval(interval);
					}
					else if(0 >= bets[i])
					{
						bets[i] = 0;
					}
					bets[i] = GetBetMultipleOfSmallestChipForInterval(interval, bets[i]);
					currentBetTotal += bets[i]; 
				}
				// If the player cannot afford the restored bets in total, all three slots are
				// emptied instead of trimmed.
				if(currentBetTotal > CreditsManager.manager.credits)
				{
					for(int i = 0; i < bets.Length; ++i)
					{
						bets[i] = 0;
					}
					currentBetTotal = 0;
				}
				BetInterval currentInterval = GetCurrentBetInterval();
				// Old piles are removed before the new ones are made; a slot with a bet of 0 is
				// still passed to the chip manager.
				ChipsManager.manager.DestroyAllMountains();
				ChipsManager.manager.CreateMountainOfChipsOn(bets[0],
				                                       CutsceneManager.DealDestination.Slot1,
				                                       currentInterval.chip1Value,
				                                       currentInterval.chip2Value,
				                                       currentInterval.chip3Value,
				                                       currentInterval.chip4Value);
				ChipsManager.manager.CreateMountainOfChipsOn(bets[1],
				                                       CutsceneManager.DealDestination.Slot2,
				                                       currentInterval.chip1Value,
				                                       currentInterval.chip2Value,
				                                       currentInterval.chip3Value,
				                                       currentInterval.chip4Value);
				ChipsManager.manager.CreateMountainOfChipsOn(bets[2],
				                                       CutsceneManager.DealDestination.Slot3,
				                                       currentInterval.chip1Value,
				                                       currentInterval.chip2Value,
				                                       currentInterval.chip3Value,
				                                       currentInterval.chip4Value);
				
				InGameGUIManager.manager.ChangeGUIState(InGameGUIManager.GUIState.BET_IN);
				
				CutsceneManager.manager.StartCutscene(CutsceneManager.CutsceneType.INVITATION_TO_BET);
						
				break;

			case ApplicationState.ANIMATION_INITIAL_CARDS_DEALING :
				InGameGUIManager.manager.ChangeGUIState(InGameGUIManager.GUIState.SKIP_INITIAL_DEALING);
				CutsceneManager.manager.StartCutscene(CutsceneManager.CutsceneType.INITIAL_DEAL);
				
				break;

			case ApplicationState.DISPLAY_CARDS_AT_END_INITIAL_DEAL :
				InGameGUIManager.manager.ChangeGUIState(InGameGUIManager.GUIState.END_INITIAL_DEAL_DISPLAY);
				
				// With several hands the state waits for InitialDealEndHasBeenSeenByThePlayer to
				// continue.
				if(playersHands.Count <= 1)
				{
					ChangeState(ApplicationState.INSURANCE_OPTION);
				}
				break;

			case ApplicationState.INSURANCE_OPTION :
				// Insurance is offered only when the dealer's up card is an ace.
				if(dealersHand[0].value != Card.CARDVALUE.As)
				{
					ChangeState(ApplicationState.GAME_PLAYING);
				}
				else
				{
					//On va commencer a la première main donc on skip les hand ne voulant pas le insurance
					while(currentPlayerHandIndexForInsurance < playersHands.Count &&  playersHands[currentPlayerHandIndexForInsurance].GetInsuranceValue() > CreditsManager.manager.credits)
					{
						++currentPlayerHandIndexForInsurance;
					}
					
					if(currentPlayerHandIndexForInsurance >= playersHands.Count)
					{
						ChangeState(ApplicationState.CHECK_HOLE_CARD);
					}
					else
					{
						InGameGUIManager.manager.ChangeGUIState(InGameGUIManager.GUIState.INSURANCE_IN);
					}
				}
				break;

			case ApplicationState.CHECK_HOLE_CARD :
				InGameGUIManager.manager.ChangeGUIState(InGameGUIManager.GUIState.SKIP_CHECK_HOLE_CARD);
				CutsceneManager.manager.StartCutscene(CutsceneManager.CutsceneType.CHECK_HOLE_CARD);
				break;

			case ApplicationState.GAME_PLAYING :
				InGameGUIManager.manager.ChangeGUIState(InGameGUIManager.GUIState.GAME_IN);
				break;

			// The dealer draws until the hand value is at least 17; all these cards are taken from
			// the shoe before the dealing cutscene starts.
			case ApplicationState.ANIMATION_DEALER_TURN :
				int valueOfHandDealer = Hand.ValueOfCardsList(dealersHand);
				while(valueOfHandDealer < 17)
				{
					dealersHand.Add(DealOneCard());

					valueOfHandDealer = Hand.ValueOfCardsList(dealersHand);
				}
				InGameGUIManager.manager.ChangeGUIState(InGameGUIManager.GUIState.SKIP_DEALING_TO_DEALER);
				CutsceneManager.manager.StartCutscene(CutsceneManager.CutsceneType.DEAL_TO_DEALER);

				break;

			case ApplicationState.END_GAME_SCREEN :
				// gain drives the chip-giving animation, while realGain is what is added to
				// credits.
				float gainTotalForGame = 0;
				float realGainTotalForGame = 0;
				for(int i = 0;i < playersHands.Count;++i)
				{
					playersHands[i].CompareHandToDealersHand(dealersHand);
					gainTotalForGame += playersHands[i].gain;
					realGainTotalForGame += playersHands[i].realGain;
				}
				
				CreditsManager.manager.credits += realGainTotalForGame;
				Debug.Log("realGainTotalForGame : " + realGainTotalForGame);
				Debug.Log("gainTotalForGame : " + gainTotalForGame);
				// The animation amount is the total gain rounded down to a whole number.
				CutsceneManager.manager.totalOfChipsForAnimationGiveChips = Mathf.FloorToInt(gainTotalForGame);

				InGameGUIManager.manager.ChangeGUIState(InGameGUIManager.GUIState.END_SCREEN_IN);
				CutsceneManager.manager.StartCutscene(CutsceneManager.CutsceneType.GIVE_CHIPS);

				if(CreditsManager.manager.credits < 1)
				{
					FlurryCustomManager.manager.LogEvent("NO_MORE_CREDITS");
				}

				BetInterval endOfHandBetInterval = GetCurrentBetInterval();
				FlurryCustomManager.manager.LogBlackjackEndHand(gainTotalForGame,
                                  nDealHasBeenHit,
                                  CreditsManager.manager.credits,
                                  endOfHandBetInterval.chip1Value,
                                  endOfHandBetInterval.chip2Value,
                                  endOfHandBetInterval.chip3Value,
                                  endOfHandBetInterval.chip4Value, 
                                  bets[0],
                                  bets[1],
                                  bets[2],
                                  OptionsManager.manager.isAmbientSoundOn,
                                  OptionsManager.manager.isSoundsOn,
                                  OptionsManager.manager.isVoiceOn,
                                  OptionsManager.manager.isCinematicsOn,
                                  Application.internetReachability);


				FlurryCustomManager.manager.LogBlackjackHandGainANDROID(gainTotalForGame,
				                                                  nDealHasBeenHit,
				                                                  CreditsManager.manager.credits,
				                                                  endOfHandBetInterval.chip1Value,
				                                                  endOfHandBetInterval.chip2Value,
				                                                  endOfHandBetInterval.chip3Value,
				                                                  endOfHandBetInterval.chip4Value, 
				                                                  bets[0],
				                                                  bets[1],
				                                                  bets[2],
				                                                  OptionsManager.manager.isAmbientSoundOn,
				                                                  OptionsManager.manager.isSoundsOn,
				                                                  OptionsManager.manager.isVoiceOn,
				                                                  OptionsManager.manager.isCinematicsOn,
				                                                  Application.internetReachability);
				
				// Called after the round's credits are added and logged.
				CreditsManager.manager.ManageDailyRefund();
				break;
			default:
			    Debug.LogWarning("Shouldn't be in default state in switch in ChangeState : " + currentState);
			    break;
		}
	}

	public enum ApplicationState
	{
		WAITING_FOR_START,
		WELCOME,
		BET_SCREEN,
		ANIMATION_INITIAL_CARDS_DEALING,
		DISPLAY_CARDS_AT_END_INITIAL_DEAL,
		INSURANCE_OPTION,
		CHECK_HOLE_CARD,
		GAME_PLAYING,
		ANIMATION_DEALER_TURN,
		END_GAME_SCREEN,
	}

	public enum PlayerAction
	{
		HIT,
		DOUBLE,
		SPLIT,
		STAND
	}

//CARD DEAL PART HERE

	private void ShuffleAndFillDealersShoe()
	{
		dealersShoe.Clear ();
		
		for (int i = 0; i < numberOfCardsets; i++) {
			for (uint j = 0; j < 4; j++) {
				for (uint k = 0; k<=12; k++) {
					// The loop counters are cast straight to the enums, so the order of the colour
					// and value enums must start at 0 and be contiguous.
					dealersShoe.Add(new Card.LOGCARD((Card.CARDCOLOR)j,(Card.CARDVALUE)k));
				}
			}
		}
		
		dealersShoe = Shuffle (dealersShoe);			
	}

	/// <summary>
	/// Deals in table order: one card to each hand, one to the dealer, a second to each hand, then
	/// the dealer's second card.
	/// </summary>
	public void DealCards()
	{
		dealersHand.Clear();

		for (int i = 0; i < playersHands.Count; i++)
		{
			playersHands[i].AddCard(DealOneCard());
		}
		
		dealersHand.Add(DealOneCard());

		for (int i = 0; i < playersHands.Count; i++)
		{
			playersHands[i].AddCard(DealOneCard());
		}
		dealersHand.Add(DealOneCard());

	}
	
	/// <summary>
	/// Draws from the front of the list; an empty shoe would throw here, so the shoe depends on the
	/// reshuffle check at each bet screen.
	/// </summary>
	public Card.LOGCARD DealOneCard()
	{
		Card.LOGCARD card = dealersShoe[0];
		dealersShoe.RemoveAt(0);
		return card;
	}

	/// <summary>
	/// Fisher–Yates shuffle in place: each position from the end swaps with a random index at or
	/// below it; the same list is returned.
	/// </summary>
	public static List<Card.LOGCARD> Shuffle(List<Card.LOGCARD> list)  
	{  
		// A new System.Random is made on each call, seeded from the clock.
		System.Random rng = new System.Random();  
		
		int n = list.Count;  
		while (n > 1) 
		{  
			n--;  
			int k = rng.Next(n + 1);  
			Card.LOGCARD value = list[k];  
			list[k] = list[n];  
			list[n] = value;  
		}  
		
		return list;
	}

	[System.Serializable]
	public class BetInterval
	{
		public int chip1Value;
		public int chip2Value;
		public int chip3Value;
		public int chip4Value;

		//Gauche du slider des paris
		public int totalOfChipsToGoDownFromIt;
		//Droite du slider des paris
		public int totalOfChipsToGoUpToIt;
	}

}
