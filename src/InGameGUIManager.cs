/*
 * Runs the in-game blackjack GUI for one table. One instance per scene, stored in the static
 * manager field by Awake, turns buttons, chips, labels and drop colliders on and off. It also
 * creates, moves and destroys the 3D card objects, all according to a GUIState value. GameManager
 * drives it by calling ChangeGUIState and the game-loop methods such as DealCardOnHit and
 * DealCardForDealer, with their Skip variants; the button callbacks check the current state and
 * forward player input back to GameManager. ChangeGUIState runs the exit step of the old state,
 * then the entry step of the new one, and several entry coroutines call ChangeGUIState again to
 * move on, for example BET_IN to BET. Card objects live in lists that are destroyed and cleared
 * when the end screen closes, and the bank label follows CreditsManager through an event
 * subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Awake writes this instance into the static manager field, so with two instances in a scene the
/// last one to wake wins.
/// </summary>
public class InGameGUIManager : MonoBehaviour 
{
	
	#region Attributes
	
	// ****************
	// * MANAGER SINGLETON
	// ****************
	public static InGameGUIManager manager;
	
	// ****************
	// Drag and Drop
	// ****************
	public BetDragAndDropDelegate betDragAndDropDelegate;
    public float characterWidthForBetLabels; 
	
    // ****************
    // Bet's animation
    // ****************
    public float cardApparitionTranslationTime;
    /// <summary>
    /// Together with cardApparitionTranslationTime, this is passed to
    /// Card.StartTranslationBasedOnTime when a hand appears and to StartDisappearing when a split
    /// card leaves. The translation time alone also times the slide of the hand value display in
    /// ShowNewHand.
    /// </summary>
    public float cardApparitionRotationTime;
	
	// ****************
	// Bank Label
	// ****************
	public SpriteText chipsTotalLabel;
	/// <summary>
	/// Captured in Start so that UpdateTotalChipsLabel can reset the label before every resize;
	/// without the reset, each shrink would apply on top of the last one.
	/// </summary>
	private Vector3 originalChipsTotalLabelLocalScale;
	private float originalChipsTotalLabelCharacterSize;
	/// <summary>
	/// Width of maxNormalNumberOfChips formatted with group separators; a credits text wider than
	/// this gets the label scaled down to this width.
	/// </summary>
	private float sizeForMaxValueOfTotalChips;
	
	// ****************
	// Bank Button
	// ****************
	public UIButton chipsTotalButton;
    /// <summary>
    /// Used only as a host for a one-shot animation. It is enabled while its first animation plays
    /// and disabled again by StopBankReflectAnimation.
    /// </summary>
    public UIButton bankRefletAnimationButton;
	/// <summary>
	/// StopBankButtonAnimation restores this scale, because stopping the ping-pong tween leaves the
	/// button at whatever scale it had reached.
	/// </summary>
	private Vector3 bankButton_originalScale;
	/// <summary>
	/// Target of the endless ping-pong scale tween; if it equals the original scale,
	/// StartBankButtonAnimation logs a warning because no pulse would be visible.
	/// </summary>
	public Vector3 bankButtonBiggestScale;
	public float bankButtonAnimationTime;
	
    // ****************
    // Cards for Bet & initial deal
    // ****************
    public int maxNormalNumberOfChips = 9999999;
    /// <summary>
    /// Uniform scale given to every card created for the hand on display, in ShowNewHand and both
    /// hit methods.
    /// </summary>
    public float scaleMainEventail;
    /// <summary>
    /// Passed to StartDisappearing for the card that leaves the main fan when a hand is split.
    /// </summary>
    public float scalePreviousEventail;
    /// <summary>
    /// Fan holding the hand currently played. Its slot transforms are card destinations, and
    /// currentHandResultDisplay is parented to it.
    /// </summary>
    public Eventail mainEventail;
    /// <summary>
    /// HideOldHand moves the departing hand toward this fan's position while shrinking it.
    /// </summary>
    public Eventail previousEventail;
    /// <summary>
    /// Temporary parent of the hand being sent away. At most one exists at a time: HideOldHand and
    /// SkipDealCardForDealer destroy the previous one before it finishes its tween.
    /// </summary>
    private GameObject parentOfPreviousCardsToDestroy;

    // ****************
    // Skip Button
    // ****************
    public Eventail nextEventail;
    /// <summary>
    /// Shown during the welcome, the initial deal, the hole card check, a hit and the dealer turn.
    /// SkipButtonPressed hides it after one press.
    /// </summary>
    public UIButton skipButton;
	
	// ****************
	// GUI elements colliders to prevent
	// multiple raycast touch with all GUI elements
	// ****************
	public GameObject tipCollider;
	/// <summary>
	/// This and the other slot colliders, plus tipCollider, are the drop targets ChangeBetOnSlot
	/// recognises. They are active only between AnimeBetIn and AnimeBetOut.
	/// </summary>
	public GameObject slot1Collider;
	public GameObject slot2Collider;
	public GameObject slot3Collider;
	
	// ****************
	// Menu Button
	// ****************
	public UIButton MenuButton;

	// ****************
	// Labels for bets
	// ****************
	public Transform Bet_Slot1_Transform;
	/// <summary>
	/// Anchors under which Start instantiates one BetDisplay each; the displays sit at the anchor's
	/// local origin.
	/// </summary>
	public Transform Bet_Slot2_Transform;
	public Transform Bet_Slot3_Transform;
	/// <summary>
	/// Slot index 0 maps to this display, 1 to Bet_Slot2_Display and 2 to Bet_Slot3_Display, in
	/// ChangeBetOnSlot, UpdateLabelsOnBets, DoubleForHand and SetBetForHand.
	/// </summary>
	private BetDisplay Bet_Slot1_Display;
	private BetDisplay Bet_Slot2_Display;
	private BetDisplay Bet_Slot3_Display;
	/// <summary>
	/// Loaded in Start from the prefab manager under the key BET_DISPLAY.
	/// </summary>
	private GameObject betDisplayPrefab;
	
	// ****************
	// Chips for betting
	// ****************
	public UIButton dragableChip1;
	/// <summary>
	/// The four draggable chips are registered with betDragAndDropDelegate in Awake.
	/// LoadChipsForBet enables each one only when the remaining credits cover that chip's value.
	/// </summary>
	public UIButton dragableChip2;
	public UIButton dragableChip3;
	public UIButton dragableChip4;
    /// <summary>
    /// Backing sprite for a chip. It is shown only when the remaining credits cover at least twice
    /// that chip's value.
    /// </summary>
    public PackedSprite textureBehindChip1;
    public PackedSprite textureBehindChip2;
    public PackedSprite textureBehindChip3;
    public PackedSprite textureBehindChip4;
	
	
	// ****************
	// Labels for chips for betting
	// ****************
	public SpriteText labelChip1;
	public SpriteText labelChip2;
	public SpriteText labelChip3;
	public SpriteText labelChip4;
	
    /// <summary>
    /// Gets the same short text as the matching chip label, and only when that chip is enabled.
    /// </summary>
    public SpriteText labelBehindChip1;
    public SpriteText labelBehindChip2;
    public SpriteText labelBehindChip3;
    public SpriteText labelBehindChip4;
	
	// ****************
	// Button to clear placed bet
	// ****************
	public UIButton ClearSlot1;
	/// <summary>
	/// The game objects of the clear buttons also count as drop targets for their slot in
	/// ChangeBetOnSlot.
	/// </summary>
	public UIButton ClearSlot2;
	public UIButton ClearSlot3;
	
	/// <summary>
	/// In BET_CHOICE this deals again at once via DealButtonPressed, while newBetButton goes to
	/// BET_IN.
	/// </summary>
	public UIButton sameBetButton;
	public UIButton newBetButton;
	
	// ****************
	// Button to deal
	// ****************
	public UIButton dealButton;
	
	// ****************
	// Initial deal
	// ****************
    public float scaleLittleDealerCards;
    /// <summary>
    /// Destinations of the dealer's first and second cards during the initial deal. Those cards get
    /// scaleLittleDealerCards, and their rotation is used as the spawn rotation.
    /// </summary>
    public Transform dealerLittleVisibleCardPlaceHolder;
    public Transform dealerLittleHoleCardPlaceHolder;
    /// <summary>
    /// Indexed by hand position when 1, 2 or 3 hands are dealt; Start logs an error when a list's
    /// size differs from its hand count.
    /// </summary>
    public List<Eventail> eventailsForDisplayInitialDeal1Hand;
    public List<Eventail> eventailsForDisplayInitialDeal2Hand;
    public List<Eventail> eventailsForDisplayInitialDeal3Hand;
    /// <summary>
    /// Shown on END_INITIAL_DEAL_DISPLAY; pressing it tells GameManager the overview has been seen.
    /// </summary>
    public UIButton DisplayAtEndInitialDealHasBeenSeenButton;

    /// <summary>
    /// Shown together with the yes and no buttons from AnimeInsuranceIn until AnimeInsuranceOut.
    /// </summary>
    public PackedSprite insuranceLabel;
    public UIButton yesInsuranceButton;
	public UIButton noInsuranceButton;
	
	// ****************
	// Player action for hand
	// ****************
	public UIButton standButton;
	public UIButton splitButton;
	public UIButton doubleButton;
	public UIButton hitButton;
	
	// ****************
	// Play next hand
	// ****************
	public UIButton nextHandButton;
	/// <summary>
	/// Set by AnimeGameResultIn to the OK text on the last player hand and to the NEXT_PLAY text
	/// otherwise.
	/// </summary>
	public SpriteText nextHandLabel;
    /// <summary>
    /// Value and result display for the hand on screen. HideOldHand sends the old display away with
    /// its cards and puts a fresh hidden one here each time.
    /// </summary>
    private DisplayOnEventail currentHandResultDisplay;
    private GameObject displayOnEventailPrefab;

    /// <summary>
    /// Attached in Start to eventailResultDealer and reused for every round; it is hidden rather
    /// than destroyed when the end screen closes.
    /// </summary>
    private DisplayOnEventail dealerHandResultDisplay;
	
	// ****************
	// End of a game
	// ****************
	public UIButton okButton;
    /// <summary>
    /// Scale of the initial-deal overview cards, the end-screen result cards and the dealer cards
    /// once they reach the dealer result fan.
    /// </summary>
    public float scaleCardForResultEventail;
    public List<Eventail> eventailsForResult1Hand;
    public List<Eventail> eventailsForResult2Hand;
    public List<Eventail> eventailsForResult3Hand;
    /// <summary>
    /// Used for 4 to 6 hands and indexed by the hand's bet slot. Row 1 takes unsplit hands and
    /// first split hands, row 2 takes second split hands (splitIndex 1).
    /// </summary>
    public List<Eventail> eventailsForResult4OrMoreHandRow1;
    public List<Eventail> eventailsForResult4OrMoreHandRow2;
    /// <summary>
    /// Holds the initial-deal overview cards and later the end-screen result cards. It is emptied
    /// when leaving END_INITIAL_DEAL_DISPLAY and END_SCREEN.
    /// </summary>
    private List<GameObject> listOfCardsForResult;
    /// <summary>
    /// Per-hand displays created for the initial-deal overview and the end screen, destroyed at the
    /// same moments as listOfCardsForResult.
    /// </summary>
    private List<GameObject> listOfDisplayOnEventail;
    /// <summary>
    /// Anchor under which Start creates the end-of-round summary display.
    /// </summary>
    public Transform transformForGlobalWinCartoucheAtEnd;
    public Eventail eventailResultDealer;
    /// <summary>
    /// Summary shown by AnimeEndIn: win amount, push text or bank-wins amount, with a matching
    /// background.
    /// </summary>
    private CartoucheResultatMainFinDePartie cartoucheEndGlobal;
    /// <summary>
    /// Prefab loaded in Start under the key CARTOUCHE_RESULT_GLOBAL and instantiated once.
    /// </summary>
    private GameObject cartoucheResultGlobal;
	
	// ****************
	// GUI State
	// ****************
	public enum GUIState
	{
		/// <summary>
		/// States ending in _IN are passing states: their entry step switches to the matching
		/// steady state, immediately for BET_CHOICE_IN and one frame later for the others.
		/// </summary>
		SKIP_WELCOME,
		BET_CHOICE_IN,
		BET_CHOICE,
		BET_IN,
		BET,
		SKIP_INITIAL_DEALING,
		END_INITIAL_DEAL_DISPLAY,
		INSURANCE_IN,
		INSURANCE,
        INSURANCE_BETWEEN,
        SKIP_CHECK_HOLE_CARD,
		GAME_IN,
		GAME,
        GAME_HIT,
		GAME_HIT_DONE,
		GAME_SPLIT,
		GAME_DOUBLE,
		GAME_RESULT,
		GAME_BETWEEN,
        SKIP_DEALING_TO_DEALER,
		END_SCREEN_IN,
        END_SCREEN,
		/// <summary>
		/// Initial state set in Awake. It has no exit or entry step, so the first ChangeGUIState
		/// call only runs the new state's entry.
		/// </summary>
		NOTHING
	}
    /// <summary>
    /// Loaded in Start under the key CARD_3D; every card object here is an instance of it, placed
    /// on the gui layer.
    /// </summary>
    private GameObject cardPrefab;
    /// <summary>
    /// Card objects of the hand on display, in fan order: entry i has mainEventail slot i as
    /// destination. ShowNewHand clears it without destroying, after HideOldHand has reparented the
    /// objects.
    /// </summary>
    private List<GameObject> mainEventailCardsList;
    /// <summary>
    /// Entries 0 and 1 are the visible and hole cards created during the initial deal. Entries from
    /// 2 upward are created in order during the dealer turn, so an entry's index equals the dealer
    /// card's index.
    /// </summary>
    private List<GameObject> dealerCardsList;
	/// <summary>
	/// Read by every button callback to reject presses outside their state.
	/// </summary>
	private GUIState currentGuiState;
    /// <summary>
    /// Queue of cards for the initial deal in deal order: each hand's first card, the dealer's
    /// first card, each hand's second card, then the dealer's second card.
    /// </summary>
    private List<Card> cardsToMoveToPositionDuringInitialDeal;
    /// <summary>
    /// Runs parallel to cardsToMoveToPositionDuringInitialDeal, same length and order. A null entry
    /// marks a dealer card, and each hand's display appears twice.
    /// </summary>
    private List<DisplayOnEventail> displayOnEventailToUpdateDuringInitialDeal;
    /// <summary>
    /// Last card popped by DealCardOnInitialDeal, kept so that SkipDealCardOnInitialDeal can snap
    /// it into place as well.
    /// </summary>
    private Card cardCurrentlyMovingToDestination;

    /// <summary>
    /// Refreshed from GameManager on each GAME entry, cleared on BET_IN, and read by
    /// AnimeShowGameButtons to choose which action buttons appear.
    /// </summary>
    private HashSet<GameManager.PlayerAction> currentAllowedActions;
	
	/// <summary>
	/// Index of the next dealer card to reveal. It is set to 1, the hole card, when the dealer turn
	/// starts and advances once per revealed card.
	/// </summary>
	private int indexOfDealerCardForDealerTurn;
	
	#endregion
	
	#region MonoBehaviour
	
	/// <summary>
	/// Allocates every list and the allowed-action set before any method can touch them, and routes
	/// each draggable chip's drop events to the shared betDragAndDropDelegate handler.
	/// </summary>
	void Awake()
	{
		manager = this;
		
		mainEventailCardsList = new List<GameObject>();
        dealerCardsList = new List<GameObject>();
        listOfCardsForResult = new List<GameObject>();
        listOfDisplayOnEventail = new List<GameObject>();
        // Starting from NOTHING, the first ChangeGUIState call always differs from the current
        // state, so its entry step runs.
        currentGuiState = GUIState.NOTHING;
		
        cardsToMoveToPositionDuringInitialDeal = new List<Card>();
        displayOnEventailToUpdateDuringInitialDeal = new List<DisplayOnEventail>();

        // Replaced by the set GameManager returns on each GAME entry; this empty set covers
        // Contains calls made before that.
        currentAllowedActions = new HashSet<GameManager.PlayerAction>();

        // Chips for betting
        dragableChip1.AddDragDropDelegate(new EZDragDropDelegate(betDragAndDropDelegate.OnEZDragDrop));
		dragableChip2.AddDragDropDelegate(new EZDragDropDelegate(betDragAndDropDelegate.OnEZDragDrop));
		dragableChip3.AddDragDropDelegate(new EZDragDropDelegate(betDragAndDropDelegate.OnEZDragDrop));
		dragableChip4.AddDragDropDelegate(new EZDragDropDelegate(betDragAndDropDelegate.OnEZDragDrop));
	}
	
	/// <summary>
	/// Checks the inspector lists and loads prefabs, then creates the display objects under their
	/// anchors and subscribes to credit changes. DisableAllGuiElements runs last because it calls
	/// Hide on the displays created here.
	/// </summary>
	void Start() 
	{
        // Size mismatches are only logged. GetGuiEventailForHandOnInitialDeal and
        // GetGuiEventailForHand index these lists by hand position, so a short list only shows up
        // when that many hands are played.
        if (eventailsForDisplayInitialDeal1Hand.Count != 1)
            Debug.LogError("eventailsForDisplayInitialDeal1Hand should have one and only one element");
        if (eventailsForDisplayInitialDeal2Hand.Count != 2)
            Debug.LogError("eventailsForDisplayInitialDeal2Hand should have two and only two elements");
		if (eventailsForDisplayInitialDeal3Hand.Count != 3)
            Debug.LogError("eventailsForDisplayInitialDeal3Hand should have three and only three elements");
        
		if (eventailsForResult1Hand.Count != 1)
            Debug.LogError("eventailsForResult1Hand should have one and only one element");
        if (eventailsForResult2Hand.Count != 2)
            Debug.LogError("eventailsForResult2Hand should have two and only two elements");
		if (eventailsForResult3Hand.Count != 3)
            Debug.LogError("eventailsForResult3Hand should have three and only three elements");
        // The row lists are indexed by bet slot, so each needs one entry per slot, three in all.
        if (eventailsForResult4OrMoreHandRow1.Count != 3)
            Debug.LogError("eventailsForResult4OrMoreHandRow1 should have three and only three elements");
        if (eventailsForResult4OrMoreHandRow2.Count != 3)
            Debug.LogError("eventailsForResult4OrMoreHandRow2 should have three and only three elements");
        
		// This value sets the width budget of the bank label in Start, so a non-positive value is
		// logged and replaced by the default before it is used.
		if (maxNormalNumberOfChips <= 0)
        {
            Debug.LogError("maxNormalNumberOfChips should be positiive (set to default value is 9 999 999)");
            maxNormalNumberOfChips = 9999999;
        }
			
		// Bank Button
		this.bankButton_originalScale = chipsTotalButton.transform.localScale;
		
		// Cards
        cardPrefab = PrefabsManager.manager.GetPrefab("CARD_3D");
        // Any prefab key unknown to PrefabsManager would leave these fields unusable for the
        // instantiations just below.
        cartoucheResultGlobal = PrefabsManager.manager.GetPrefab("CARTOUCHE_RESULT_GLOBAL");
        displayOnEventailPrefab = PrefabsManager.manager.GetPrefab("DISPLAY_ON_EVENTAIL");
		betDisplayPrefab = PrefabsManager.manager.GetPrefab("BET_DISPLAY");

        // Each display is instantiated, parented to its anchor, and given a zero local position
        // and rotation and a unit scale, so it sits exactly on the anchor.
        GameObject newHandResultDisplayGameObject = Instantiate(displayOnEventailPrefab) as GameObject;
        newHandResultDisplayGameObject.transform.parent = this.mainEventail.transform;
        newHandResultDisplayGameObject.transform.localPosition = Vector3.zero;
        newHandResultDisplayGameObject.transform.localEulerAngles = Vector3.zero;
        newHandResultDisplayGameObject.transform.localScale = Vector3.one;
        // The main-hand display starts on mainEventail; HideOldHand later swaps it for a new one
        // each time a hand leaves.
        this.currentHandResultDisplay = DisplayOnEventail.GetDisplayOnEventailComponentIn(newHandResultDisplayGameObject);

        GameObject newDealerHandResultDisplayGameObject = Instantiate(displayOnEventailPrefab) as GameObject;
        newDealerHandResultDisplayGameObject.transform.parent = this.eventailResultDealer.transform;
        newDealerHandResultDisplayGameObject.transform.localPosition = Vector3.zero;
        newDealerHandResultDisplayGameObject.transform.localEulerAngles = Vector3.zero;
        newDealerHandResultDisplayGameObject.transform.localScale = Vector3.one;
        this.dealerHandResultDisplay = DisplayOnEventail.GetDisplayOnEventailComponentIn(newDealerHandResultDisplayGameObject);
		
        GameObject newBetDisplayForSlot1 = Instantiate(betDisplayPrefab) as GameObject;
        newBetDisplayForSlot1.transform.parent = this.Bet_Slot1_Transform;
        newBetDisplayForSlot1.transform.localPosition = Vector3.zero;
        newBetDisplayForSlot1.transform.localEulerAngles = Vector3.zero;
        newBetDisplayForSlot1.transform.localScale = Vector3.one;
        this.Bet_Slot1_Display = BetDisplay.GetBetDisplayComponentIn(newBetDisplayForSlot1);
        // Slot displays stay hidden until UpdateLabelsOnBets or SetBetForHand shows a value.
        this.Bet_Slot1_Display.Hide();

        GameObject newBetDisplayForSlot2 = Instantiate(betDisplayPrefab) as GameObject;
        newBetDisplayForSlot2.transform.parent = this.Bet_Slot2_Transform;
        newBetDisplayForSlot2.transform.localPosition = Vector3.zero;
        newBetDisplayForSlot2.transform.localEulerAngles = Vector3.zero;
        newBetDisplayForSlot2.transform.localScale = Vector3.one;
        this.Bet_Slot2_Display = BetDisplay.GetBetDisplayComponentIn(newBetDisplayForSlot2);
        this.Bet_Slot2_Display.Hide();

        GameObject newBetDisplayForSlot3 = Instantiate(betDisplayPrefab) as GameObject;
        newBetDisplayForSlot3.transform.parent = this.Bet_Slot3_Transform;
        newBetDisplayForSlot3.transform.localPosition = Vector3.zero;
        newBetDisplayForSlot3.transform.localEulerAngles = Vector3.zero;
        newBetDisplayForSlot3.transform.localScale = Vector3.one;
        this.Bet_Slot3_Display = BetDisplay.GetBetDisplayComponentIn(newBetDisplayForSlot3);
        this.Bet_Slot3_Display.Hide();
		
        // Created once and only shown or hidden afterward: AnimeEndIn fills it, and AnimeEndOut
        // and DisableAllGuiElements hide it.
        GameObject newCartoucheResult = Instantiate(cartoucheResultGlobal) as GameObject;
        Transform cartoucheResultTransform = newCartoucheResult.transform;
        cartoucheResultTransform.parent = this.transformForGlobalWinCartoucheAtEnd;
        cartoucheResultTransform.localPosition = Vector3.zero;
        cartoucheResultTransform.localEulerAngles = Vector3.zero;
        cartoucheResultTransform.localScale = Vector3.one;
        // Fetched through the class's own static helper, in the same way as the display components
        // above.
        this.cartoucheEndGlobal = CartoucheResultatMainFinDePartie.GetComponentIn(newCartoucheResult);
		

		// Bank label
		CreditsManager.manager.onCreditChanged += UpdateTotalChipsLabel;
		// Both original values are captured before the first UpdateTotalChipsLabel call, which
		// resets to them before measuring.
		this.originalChipsTotalLabelLocalScale = this.chipsTotalLabel.transform.localScale;
		originalChipsTotalLabelCharacterSize = this.chipsTotalLabel.characterSize;
		// With an English-style culture, "N0" turns 9999999 into 9,999,999; the width of that
		// string becomes the largest width the bank label may take.
		this.sizeForMaxValueOfTotalChips = chipsTotalLabel.GetWidth(maxNormalNumberOfChips.ToString("N0", LANG.manager.cultureInfo));
		// Fills the bank label once at startup with the current credits, before any credit change
		// event arrives.
		UpdateTotalChipsLabel(CreditsManager.manager.credits, false);
        // Every control starts hidden; the first ChangeGUIState entry steps turn on what each
        // phase needs.
        DisableAllGuiElements();
	}
    /// <summary>
    /// Handles CreditsManager.onCreditChanged and is also called directly; isGreater is not read.
    /// During BET_IN and BET it shows credits minus the chips already placed, so the bank visibly
    /// drops as chips are dropped, and in other states it shows newValue.
    /// </summary>
    private void UpdateTotalChipsLabel(float newValue, bool isGreater)
    {
		// Restores the size and scale first, so a shorter text after a long one grows back instead
		// of staying shrunk.
		chipsTotalLabel.characterSize = originalChipsTotalLabelCharacterSize;
		chipsTotalLabel.transform.localScale = originalChipsTotalLabelLocalScale;
        // Reads credits from CreditsManager rather than newValue here, because the amount shown
        // has to subtract the bet total as well.
        if (this.currentGuiState == GUIState.BET || this.currentGuiState == GUIState.BET_IN)
        {
            chipsTotalLabel.Text = (CreditsManager.manager.credits - GameManager.manager.currentBetTotal).ToString("N1", LANG.manager.cultureInfo);
        }
        else
        {
            chipsTotalLabel.Text = newValue.ToString("N1", LANG.manager.cultureInfo);
        }
		
		// The width is measured at the original scale; "N1" keeps one decimal, for example
		// 12,345.5.
		float currentWidth = chipsTotalLabel.GetWidth(chipsTotalLabel.Text);
		if (currentWidth > sizeForMaxValueOfTotalChips)
		{
			// Shrinks uniformly to the budget. For example, with a budget of 100 and a text width
			// of 125, the scale becomes 0.8 times the original.
			chipsTotalLabel.transform.localScale = this.originalChipsTotalLabelLocalScale * (sizeForMaxValueOfTotalChips / currentWidth);
		}
    }
    /// <summary>
    /// Hides every control, bet display, result display and drop collider. Start calls it once, so
    /// the first state entry begins from a blank screen.
    /// </summary>
    private void DisableAllGuiElements()
	{
		DisabledUIButton(this.chipsTotalButton);
		DisabledUIButton(this.skipButton);
		DisabledUIButton(MenuButton);
		
		DisabledUIButton(this.sameBetButton);
		DisabledUIButton(this.newBetButton);
		
		DisabledUIButton(this.dragableChip1);
		DisabledUIButton(this.dragableChip2);
		DisabledUIButton(this.dragableChip3);
		DisabledUIButton(this.dragableChip4);
		
        DisabledPackedSprite(this.textureBehindChip1);
        DisabledPackedSprite(this.textureBehindChip2);
        DisabledPackedSprite(this.textureBehindChip3);
        DisabledPackedSprite(this.textureBehindChip4);
		
		DisableAllBetDisplay();
		
		// Deactivating the collider objects keeps chip drops from reaching a slot or the tip
		// outside betting.
		this.tipCollider.SetActiveRecursively(false);
		this.slot1Collider.SetActiveRecursively(false);
		this.slot2Collider.SetActiveRecursively(false);
		this.slot3Collider.SetActiveRecursively(false);
		
		DisabledUIButton(this.ClearSlot1);
		DisabledUIButton(this.ClearSlot2);
		DisabledUIButton(this.ClearSlot3);

		DisabledUIButton(dealButton);
		
        DisabledUIButton(this.DisplayAtEndInitialDealHasBeenSeenButton);

        DisabledPackedSprite(this.insuranceLabel);
        DisabledUIButton(this.noInsuranceButton);
		DisabledUIButton(this.yesInsuranceButton);
		
		DisabledUIButton(this.hitButton);
		DisabledUIButton(this.doubleButton);
		DisabledUIButton(this.splitButton);
		DisabledUIButton(this.standButton);

		DisabledUIButton(nextHandButton);

        // Hiding the hand displays here needs the objects created earlier in Start.
        this.currentHandResultDisplay.Hide();
        this.dealerHandResultDisplay.Hide();
        this.cartoucheEndGlobal.Hide();

		DisabledUIButton(okButton);
    }
	private void DisableAllBetDisplay()
	{
		Bet_Slot1_Display.Hide();
		Bet_Slot2_Display.Hide();
		Bet_Slot3_Display.Hide();
	}
    /// <summary>
    /// The object is activated before its control is enabled; DisabledUIButton does the two steps
    /// in reverse order.
    /// </summary>
    private void EnabledUIButton(UIButton button)
    {
		button.gameObject.SetActiveRecursively(true);
		button.controlIsEnabled = true;
    }
    private void DisabledUIButton(UIButton button)
    {
		button.controlIsEnabled = false;
		button.gameObject.SetActiveRecursively(false);
    }
	private void EnabledPackedSprite(PackedSprite packedSprite)
    {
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
	/// Widens a sprite to hold the given text at the label's font. The width is 1.5 times its
	/// height plus the text width, and the height is kept.
	/// </summary>
	private void ResizeBetSlotPackedSprite(PackedSprite refPackedSprite, string textOnPackedSprite, SpriteText refLabel)
	{
		// For example, a sprite 20 high holding text 40 wide becomes 70 by 20.
		refPackedSprite.SetSize(refPackedSprite.height*1.5f + refLabel.GetWidth(textOnPackedSprite), refPackedSprite.height);
	}
	
    #endregion

    #region ButtonAnimations

    /// <summary>
    /// Starts an endless linear ping-pong scale on the bank button between its current scale and
    /// bankButtonBiggestScale. It runs until StopBankButtonAnimation, which the bet actions and the
    /// deal call.
    /// </summary>
    private void StartBankButtonAnimation()
    {
        if (this.bankButton_originalScale == bankButtonBiggestScale)
            Debug.LogWarning("Original scale of Bank Button is the same of target scale");

        Hashtable args = new Hashtable();
		// The tween name is the button name plus its instance id, which makes it distinct per
		// button object.
		args.Add("name", this.chipsTotalButton.name + this.chipsTotalButton.GetInstanceID());
        args.Add("scale", bankButtonBiggestScale);
        args.Add("easetype", iTween.EaseType.linear);
        // pingPong makes the tween go back and forth with no end, so only StopBankButtonAnimation
        // ends it.
        args.Add("looptype", iTween.LoopType.pingPong);
		args.Add("time", bankButtonAnimationTime);

        iTween.ScaleTo(chipsTotalButton.gameObject, args);
    }
    /// <summary>
    /// Stops every tween on the button object, then snaps it back to the scale captured in Start.
    /// </summary>
    public void StopBankButtonAnimation()
    {
		iTween.Stop(chipsTotalButton.gameObject);
		// Needed because stopping mid-loop would leave the button partly enlarged.
		chipsTotalButton.transform.localScale = this.bankButton_originalScale;
    }
	/// <summary>
	/// Plays the bank reflection once. The previous run is stopped first, then a stop is scheduled
	/// after the first animation's duration.
	/// </summary>
	private void StartBankReflectAnimation()
	{
		// Stopping first cancels a pending scheduled stop, so two overlapping Invoke calls never
		// end the new run early.
		this.StopBankReflectAnimation();
		this.EnabledUIButton(bankRefletAnimationButton);
		// Duration of animation 0. For example, a 1.2 second animation is stopped and hidden 1.2
		// seconds after it starts.
		this.Invoke("StopBankReflectAnimation", this.bankRefletAnimationButton.animations[0].GetDuration());
		this.bankRefletAnimationButton.PlayAnim(0);
	}
	/// <summary>
	/// Public, so other code can end the reflection at once; SKIP_WELCOME's exit step does so.
	/// </summary>
	public void StopBankReflectAnimation()
	{
		this.bankRefletAnimationButton.StopAnim();
		// Cancelling here makes a manual stop also drop the pending timed stop.
		this.CancelInvoke("StopBankReflectAnimation");
		DisabledUIButton(bankRefletAnimationButton);
	}

    #endregion

    #region GUIState

    /// <summary>
    /// Switches the GUI to newGuiState, running the old state's exit step and then the new state's
    /// entry step. Asking for the current state does nothing. Entry steps may call this method
    /// again synchronously, and coroutines call it again after one frame.
    /// </summary>
    public void ChangeGUIState(GUIState newGuiState)
	{
		// Guarding on equality keeps exit and entry steps from running twice when the same state
		// is requested again.
		if (this.currentGuiState != newGuiState)
		{
			GUIState oldGUIState = this.currentGuiState;
			// The new state is stored before both switches, so nested calls and the code they
			// start see the new state. UpdateTotalChipsLabel, for example, behaves differently in
			// BET_IN.
			this.currentGuiState = newGuiState;
			
			#region CaseByOldGUIState
			// Exit steps. Coroutines started here run their body at once, up to their first yield,
			// before the entry switch below runs.
			switch(oldGUIState)
            {
            case GUIState.SKIP_WELCOME:
				// Leaving the welcome shows the bank button and ends any reflection still playing.
				this.EnabledUIButton(this.chipsTotalButton);
				this.StopBankReflectAnimation();
                this.DisabledUIButton(this.skipButton);
                break;
			case GUIState.BET_CHOICE:
				this.AnimeBetChoiceOut();
				break;
			case GUIState.BET:
				StartCoroutine(this.AnimeBetOut());
				break;
            case GUIState.SKIP_INITIAL_DEALING:    
				this.DisabledUIButton(this.skipButton);    
                break;

			case GUIState.END_INITIAL_DEAL_DISPLAY:
				StartCoroutine(this.AnimeDisplayAllCardsAfterInitialDealOut());
				break;
			case GUIState.INSURANCE:
				// Moving from INSURANCE to INSURANCE_BETWEEN keeps the insurance controls;
				// AnimeNextHandForInsurance only swaps the hand shown.
				if (newGuiState != GUIState.INSURANCE_BETWEEN) StartCoroutine(this.AnimeInsuranceOut());
				break;
            case GUIState.SKIP_CHECK_HOLE_CARD:
				this.DisabledUIButton(this.skipButton);
                break;

            // GAME_HIT has no exit step, so the skip button enabled on entering GAME_HIT stays
            // visible through GAME_HIT_DONE and is hidden when that state ends.
            case GUIState.GAME_HIT_DONE:
                this.DisabledUIButton(this.skipButton);
                break;

			case GUIState.GAME_RESULT:
				StartCoroutine(this.AnimeGameResultOut());
				break;

            case GUIState.SKIP_DEALING_TO_DEALER:
				this.DisabledUIButton(this.skipButton);
                break;

			case GUIState.END_SCREEN:
				this.AnimeEndOut();
				break;
            }
            #endregion
			
			#region CaseByNewGUIState
            // Entry steps. States not listed, such as BET, INSURANCE, GAME_BETWEEN's result or
            // END_SCREEN, are reached from an _IN step.
            switch(newGuiState)
            {
            case GUIState.SKIP_WELCOME:
                this.EnabledUIButton(skipButton);
                break;
			
			case GUIState.BET_CHOICE_IN:
				this.AnimeBetChoiceIn();
				break;
			case GUIState.BET_IN:
                // Allowed actions from the previous round are dropped when a new bet starts.
                this.currentAllowedActions.Clear();
				StartCoroutine(this.AnimeBetIn());
				break;
				
            case GUIState.SKIP_INITIAL_DEALING:
                // Builds the initial-deal card queues that DealCardOnInitialDeal and
                // SkipDealCardOnInitialDeal consume.
                StartCoroutine(this.PrepareCardsForInitialDealingAnimation());
                break;

			case GUIState.END_INITIAL_DEAL_DISPLAY:
				StartCoroutine(this.AnimeDisplayAllCardsAfterInitialDealIn());
				break;
			case GUIState.INSURANCE_IN:
				StartCoroutine(this.AnimeInsuranceIn());
				break;
            
			case GUIState.INSURANCE_BETWEEN:
				StartCoroutine(this.AnimeNextHandForInsurance());
				break;

			case GUIState.SKIP_CHECK_HOLE_CARD:
                StartCoroutine(this.PrepareCardsForCheckHoleCard());
                break;

			case GUIState.GAME_IN:
				StartCoroutine(this.AnimeGameIn());
				break;
			case GUIState.GAME:
                // Allowed actions are fetched again on every GAME entry, which happens after the
                // first hand, a split, a double and the next hand.
                this.currentAllowedActions = GameManager.manager.CheckActionsForCurrentHand();
                this.DisableAllBetDisplay();
                Hand currentHand = GameManager.manager.GetCurrentPlayerHand();
                // A split hand shows its value alongside the other split value; other hands show
                // one value.
                if (currentHand.isSplitted)
                    this.SetBetForHand(currentHand, false);
                else
                    this.SetBetForHand(currentHand);
                
                this.currentHandResultDisplay.DisplayValueOfHand(GameManager.manager.GetCurrentPlayerHand());
                // With exactly one allowed action, it is taken without asking: HIT calls
                // GameManager.Hit, and STAND switches to GAME_RESULT by a nested call. With two or
                // more, the buttons are shown instead.
                if (this.currentAllowedActions.Count == 1)
                {
                    if(this.currentAllowedActions.Contains(GameManager.PlayerAction.HIT))
                    {
                        GameManager.manager.Hit();
                    }
                    else if(this.currentAllowedActions.Contains(GameManager.PlayerAction.STAND))
                    {
                        ChangeGUIState(GUIState.GAME_RESULT);
                    }
                    else
                    {
                        Debug.LogWarning("The only possible action should be HIT or STAND, not ");
                    }
                }
                else
                {
                    StartCoroutine(this.AnimeShowGameButtons());
                }
				break;
            case GUIState.GAME_HIT:
                // The skip button appears so the player can cut the hit animation; AnimeGameHit
                // hides the action buttons meanwhile.
                this.EnabledUIButton(this.skipButton);
                StartCoroutine(this.AnimeGameHit());
                break;

            // Marks that the hit card is already in place; its only step is on exit, hiding the
            // skip button.
            case GUIState.GAME_HIT_DONE:
                break;
			
			case GUIState.GAME_SPLIT:
				StartCoroutine(this.AnimeGameSplit());
				break;
			case GUIState.GAME_DOUBLE:
				StartCoroutine(this.AnimeGameDouble());
				break;
			
			case GUIState.GAME_RESULT:
				StartCoroutine(this.AnimeGameResultIn());
				break;
			case GUIState.GAME_BETWEEN:
				StartCoroutine(this.AnimeNextHand());
				break;

            // Starts the dealer turn by hiding the last player hand, then setting up the dealer
            // fan.
            case GUIState.SKIP_DEALING_TO_DEALER:
                this.EnabledUIButton(this.skipButton);
				// AnimeGameOut runs fully before its yield, so the player hand is sent away before
				// the index is set and the dealer fan is prepared.
				StartCoroutine(this.AnimeGameOut());
				// Set to 1 before AnimeBeginDealerTurn so that the first DealCardForDealer reveals
				// the hole card instead of creating a card.
				indexOfDealerCardForDealerTurn = 1;
				StartCoroutine(this.AnimeBeginDealerTurn());
                break;
			case GUIState.END_SCREEN_IN:
				StartCoroutine(this.AnimeEndIn());
				break;
            }
			#endregion
		}
	}
    #endregion

    #region UIButtonDelegateBet

    /// <summary>
    /// GameManager clears the bet first, so the refreshed labels, chips and deal button read the
    /// updated bets. The bank pulse stops because the player has acted.
    /// </summary>
    public void ClearBetOnSlot(int slotIndex)
	{
		this.StopBankButtonAnimation();
	    // Slot indices are 0 to 2, matching the three clear buttons below.
	    GameManager.manager.ClearBetOnSlot(slotIndex);
		this.UpdateLabelsAndClearOnBets();
        this.LoadChipsForBet();
        this.CheckAndShowDealButtonForBet();
	}
    public void ClearSlot1Pressed()
    {
        this.ClearBetOnSlot(0);
    }
    public void ClearSlot2Pressed()
    {
        this.ClearBetOnSlot(1);
    }
    public void ClearSlot3Pressed()
    {
        this.ClearBetOnSlot(2);
    }
    /// <summary>
    /// Called when a chip is dropped on a collider. It maps the chip to its value in the current
    /// bet interval and the collider to a slot, or to the tip. It returns true for a tip or an
    /// applied bet, and false for an unknown collider or a bet GameManager refused.
    /// </summary>
    public bool ChangeBetOnSlot(GameObject slotCollider, UIButton droppedChip)
	{
		this.StopBankButtonAnimation();
		
	    GameManager.BetInterval currentBetInterval = GameManager.manager.GetCurrentBetInterval();
	    int chipValue = 0;
	    // An unrecognised chip keeps chipValue at 0 and only logs a warning, so the steps below
	    // still run with a value of 0.
	    if(droppedChip == this.dragableChip1)
	        chipValue = currentBetInterval.chip1Value;
	    else if(droppedChip == this.dragableChip2)
	        chipValue = currentBetInterval.chip2Value;
	    else if(droppedChip == this.dragableChip3)
	        chipValue = currentBetInterval.chip3Value;
	    else if(droppedChip == this.dragableChip4)
	        chipValue = currentBetInterval.chip4Value;
	    else
	        Debug.LogWarning("Not a correct chip in ChangeBetOnSlot");
				
	    // Defaults to slot 0; every path that falls through to the bet code assigns it explicitly.
	    int slotIndex = 0;
	    // A drop on a slot's clear button counts as a drop on that slot.
	    if(slotCollider == slot1Collider || slotCollider == ClearSlot1.gameObject)
	    {
	        slotIndex = 0;
	    }
		else if(slotCollider == slot2Collider || slotCollider == ClearSlot2.gameObject)
	    {
	        slotIndex = 1;
	    }
	    else if(slotCollider == slot3Collider || slotCollider == ClearSlot3.gameObject)
	    {
	        slotIndex = 2;
	    }
        else if(slotCollider == this.tipCollider)
	    {
	        // A tip skips the slot labels and the deal button check; only the chips are refreshed
	        // for the lower balance.
	        GameManager.manager.TipToDealer(chipValue);
            this.LoadChipsForBet();
            return true;
	    }
	    else
	    {
	        // The collider name is logged, and the early return leaves bets and labels untouched.
	        Debug.LogWarning("Not a valid collider in ChangeBetOnSlot : " + slotCollider.name);
	        return false;
	    }
		
	    // The return value tells whether GameManager added the chip to the slot, and it decides
	    // the text flashed on the slot.
	    bool chipsHasBeenCreated = GameManager.manager.ChangeBetOnSlot(chipValue, slotIndex);
       
		this.UpdateLabelsAndClearOnBets();
        this.LoadChipsForBet();
		this.CheckAndShowDealButtonForBet();      
		
		// When nothing was added, the slot flashes the localised MAX_BET text.
		string text = LANG.manager.TEXT("MAX_BET");
		if (chipsHasBeenCreated)
		{
			// For example, a chip of 500 flashes "+" followed by the short form of 500 given by
			// Tools.ConvertIntToShortNumberWithLetter.
			text = "+" + Tools.ConvertIntToShortNumberWithLetter(chipValue);
		}
		
	    // slotIndex can only be 0, 1 or 2 here, so the default case is not reached from the
	    // branches above.
	    switch(slotIndex)
	    {
	    case 0:
			this.Bet_Slot1_Display.HighlightBetIncrease(text);
			break;
	    case 1:
			this.Bet_Slot2_Display.HighlightBetIncrease(text);
			break;
	    case 2:
			this.Bet_Slot3_Display.HighlightBetIncrease(text);
			break;
	    default:
	        Debug.LogWarning("Not a valid slotindex in ChangeBetOnSlot : " + slotIndex);
	        break;
	    }
			
		// Returns GameManager's answer to the caller, so a refused drop reports false even though
		// the labels were refreshed.
		return chipsHasBeenCreated;
    }
	
	public void BankButtonPressed()
    {
		FlurryCustomManager.manager.LogInGameBankInAppButtonClicked();
		GameManager.manager.BuyChipsButtonHasBeenHit();
    }
	
	/// <summary>
	/// Each press instantiates a new in-game menu under the GUI camera transform, at local z 5 with
	/// zero rotation.
	/// </summary>
	public void MenuButtonPressed()
	{
		GameObject prefab = PrefabsManager.manager.GetPrefab("MENU_IN_GAME");
		GameObject newMenu = Instantiate(prefab) as GameObject;
		Transform newMenu_Transform = newMenu.transform;
		// Parenting under the camera's GUI transform makes the local position relative to that
		// camera.
		newMenu_Transform.parent = GameManager.manager.cameraGuiTransform;
		newMenu_Transform.localPosition = new Vector3(0, 0, 5);
		newMenu_Transform.localEulerAngles = Vector3.zero;
		
		FlurryCustomManager.manager.LogEvent("BACKBUTTON_INGAME_CLICKED");
	}
	
	/// <summary>
	/// Forwards the skip to the GameManager method for the current phase, then hides the skip
	/// button whatever the state. Each phase therefore accepts one skip press.
	/// </summary>
	public void SkipButtonPressed()
    {
        switch(this.currentGuiState)
        {
        case GUIState.SKIP_WELCOME:
            GameManager.manager.SkipWelcomeAnimation();
            break;
        case GUIState.SKIP_INITIAL_DEALING:
            GameManager.manager.SkipInitialDealingAnimation();
            break;
        case GUIState.SKIP_CHECK_HOLE_CARD:
            GameManager.manager.SkipCheckHoleCardAnimation();
            break;
        case GUIState.GAME_HIT:
        	case GUIState.GAME_HIT_DONE:
           GameManager.manager.SkipDealingAnimation();
            break;
        case GUIState.SKIP_DEALING_TO_DEALER:
            GameManager.manager.SkipDealingToDealer();
            break;
        default:
            Debug.LogError("Should not happen ( currentGuiState : " + this.currentGuiState.ToString() + " )");                
            break;
        }
		
		// Hidden even after the error branch, so a press in an unexpected state cannot be
		// repeated.
		this.DisabledUIButton(skipButton);
        
	}
    /// <summary>
    /// Deals from BET, or from BET_CHOICE through SameBetButtonPressed; other states only log a
    /// warning.
    /// </summary>
    public void DealButtonPressed()
    {
        if (this.currentGuiState == GUIState.BET || this.currentGuiState == GUIState.BET_CHOICE)
        {
			this.StopBankButtonAnimation();
            GameManager.manager.Deal();
        }
        else
        {
            Debug.LogWarning("Should not happen");
        }
    }
    /// <summary>
    /// Only valid while the overview of the initial deal is shown; the state change that follows
    /// comes from GameManager.
    /// </summary>
    public void CardsOfInitialDealHasBeenSeenButtonPressed()
    {
        if (this.currentGuiState == GUIState.END_INITIAL_DEAL_DISPLAY)
        {
            GameManager.manager.InitialDealEndHasBeenSeenByThePlayer();
        }
        else
        {
            Debug.LogWarning("Should not happen");
        }
    }

    public void YesInsuranceButtonPressed()
    {
        if (this.currentGuiState == GUIState.INSURANCE)
        {
            GameManager.manager.Insurance();
        }
        else
        {
            Debug.LogWarning("Should not happen");
        }
    }
    public void NoInsuranceButtonPressed()
    {
        if (this.currentGuiState == GUIState.INSURANCE)
        {
            GameManager.manager.NoInsurance();
        }
        else
        {
            Debug.LogWarning("Should not happen");
        }        
    }

    /// <summary>
    /// The action buttons all check for GAME, because they stay visible for a moment while
    /// coroutines from other states run.
    /// </summary>
    public void HitButtonPressed()
    {
        if (this.currentGuiState == GUIState.GAME)
        {
            GameManager.manager.Hit();
        }
        else
        {
            Debug.LogWarning("Should not happen");
        }
    }
	public void SplitButtonPressed()
    {
        if (this.currentGuiState == GUIState.GAME)
        {
            GameManager.manager.Split();
        }
        else
        {
            Debug.LogWarning("Should not happen");
        }
    }
	public void DoubleButtonPressed()
    {
        if (this.currentGuiState == GUIState.GAME)
        {
            GameManager.manager.Double();
        }
        else
        {
            Debug.LogWarning("Should not happen");
        }
    }
	public void StandButtonPressed()
    {
        if (this.currentGuiState == GUIState.GAME)
        {
            GameManager.manager.Stand();
        }
        else
        {
            Debug.LogWarning("Should not happen");
        }
    }

    /// <summary>
    /// Only valid while a hand result is shown; GameManager chooses the next state.
    /// </summary>
    public void NextHandButtonPressed()
    {
        if (this.currentGuiState == GUIState.GAME_RESULT)
        {
			GameManager.manager.NextHand();
        }
        else
        {
            Debug.LogWarning("Should not happen");
        }
    }

    public void OkEndScreenButtonPressed()
    {
        if (this.currentGuiState == GUIState.END_SCREEN)
        {
            GameManager.manager.PassEndGameScreen();
        }
        else
        {
            Debug.LogWarning("Should not happen");
        }
    }
    #endregion

    #region GameLoopDelegate
    /// <summary>
    /// Plays one step of the initial deal. It pops the first card and its display from the two
    /// parallel queues, snaps the card into place and updates the matching display. For example,
    /// with two hands, the third call pops the dealer's first card, whose display entry is null.
    /// </summary>
    public void DealCardOnInitialDeal()
    {
        if (this.currentGuiState == GUIState.SKIP_INITIAL_DEALING)
        {
            // Calling it with the queue empty only logs a warning.
            if (cardsToMoveToPositionDuringInitialDeal.Count > 0)
            {
                // The popped card is remembered so that SkipDealCardOnInitialDeal can snap it as
                // well.
                cardsToMoveToPositionDuringInitialDeal[0].TeleportToDestination();
                this.cardCurrentlyMovingToDestination = cardsToMoveToPositionDuringInitialDeal[0];
                cardsToMoveToPositionDuringInitialDeal.RemoveAt(0);

                // The display queue is popped with the card queue, keeping index i of both lists
                // on the same card.
                DisplayOnEventail displayToUpdate = displayOnEventailToUpdateDuringInitialDeal[0];
                displayOnEventailToUpdateDuringInitialDeal.RemoveAt(0);
                // A non-null display belongs to a player hand; null stands for a dealer card.
                if (displayToUpdate != null)
                {
                    // If the same display is still queued, this was the hand's first card, so only
                    // that card's value shows. It uses Card.GetCardValue and adds 10 when the card
                    // is an ace.
                    if (displayOnEventailToUpdateDuringInitialDeal.Contains(displayToUpdate)) 
	                {                       
                        // Reads cardsInHand[0] directly, since only the first card is on the table
                        // at this point.
                        displayToUpdate.DisplayForcedValueOfHand(Card.GetCardValue(displayToUpdate.hand.cardsInHand[0]) + ((displayToUpdate.hand.cardsInHand[0].value == Card.CARDVALUE.As) ? 10 : 0));
	                }
                    else
                    {
                        displayToUpdate.DisplayValueOfHand(displayToUpdate.hand);
						if (displayToUpdate.hand.IsBlackjack())
						{
							displayToUpdate.DisplayResult(LANG.manager.TEXT("BLACKJACK"));
							displayToUpdate.HighlightBlackjack();
						}
                    }
                }
                else
                {
                    // Another null still queued means this was the dealer's first, visible card,
                    // whose value is shown. The hole card, the last null, leaves the dealer
                    // display as it was.
                    if (displayOnEventailToUpdateDuringInitialDeal.Contains(null)) 
                    {
                        // The same value rule as for a player's first card applies: the card's
                        // value, plus 10 for an ace.
                        dealerHandResultDisplay.DisplayForcedValueOfHand(Card.GetCardValue(GameManager.manager.GetDealerCards(-1)[0]) + ((GameManager.manager.GetDealerCards(-1)[0].value == Card.CARDVALUE.As) ? 10 : 0));
                    }
                }                
            }
            else
            {
                Debug.LogWarning("On ne devrait pas appeler DealCardOnInitialDeal() sans qu'il y ait de cartes à déplacer");
            }
        }
    }
    /// <summary>
    /// Finishes the initial deal at once: every queued card is snapped, every remaining player
    /// display gets its full value and a blackjack mark, and the dealer display shows the visible
    /// card only.
    /// </summary>
    public void SkipDealCardOnInitialDeal()
    {
        if (this.currentGuiState == GUIState.SKIP_INITIAL_DEALING)
        {
            // The cards are snapped but the card queue is not emptied here;
            // PrepareCardsForInitialDealingAnimation clears it when the next deal is prepared.
            for (int index = 0; index < cardsToMoveToPositionDuringInitialDeal.Count; index++ )
            {
                cardsToMoveToPositionDuringInitialDeal[index].TeleportToDestination();
            }
            // A hand display queued twice is simply updated twice, with the same result.
            for (int index = 0; index < displayOnEventailToUpdateDuringInitialDeal.Count; index++ )
            {
                if (displayOnEventailToUpdateDuringInitialDeal[index] != null)
                {
                    DisplayOnEventail current = displayOnEventailToUpdateDuringInitialDeal[index];
                    current.DisplayValueOfHand(current.hand);
					if (current.hand.IsBlackjack())
					{
                        current.DisplayResult(LANG.manager.TEXT("BLACKJACK"));
						current.HighlightBlackjack();
					}
                    
                }                
            }
            // Clearing the display queue means later calls find no hand display left to update.
            displayOnEventailToUpdateDuringInitialDeal.Clear();
            // Snaps the card popped by the last DealCardOnInitialDeal call, which is no longer in
            // the queue.
            if (this.cardCurrentlyMovingToDestination != null)
            {
                cardCurrentlyMovingToDestination.TeleportToDestination();
            }
            // The dealer display shows only the first card's value, plus 10 for an ace, so the
            // hole card stays undisclosed.
            dealerHandResultDisplay.DisplayForcedValueOfHand(Card.GetCardValue(GameManager.manager.GetDealerCards(-1)[0]) + ((GameManager.manager.GetDealerCards(-1)[0].value == Card.CARDVALUE.As) ? 10 : 0));
        }        
    }
    
    /// <summary>
    /// Adds the hand's new last card to the main fan during GAME_HIT, then switches to
    /// GAME_HIT_DONE. For a two-card hand, both fans are set to 3 slots, the old cards go to slots
    /// 0 and 1, and the new card spawns at nextEventail slot 2 and is sent to mainEventail slot 2.
    /// </summary>
    public void DealCardOnHit()
    {
        if (this.currentGuiState == GUIState.GAME_HIT)
        {
            // The fan is re-spread for one more card, so the existing cards get new destinations
            // before the new one is added.
            mainEventail.SetNumberOfCards(mainEventailCardsList.Count + 1);
            for (int index = 0; index < mainEventailCardsList.Count; index++)
            {
                Card.GetCardComponentIn(mainEventailCardsList[index]).SetDestination(mainEventail.GetTransform(index));
            }

            // nextEventail is set to the same count, so its slot at the new index is the new
            // card's spawn point.
            nextEventail.SetNumberOfCards(mainEventailCardsList.Count + 1);
            // The spawn index is the old card count, which is also the new card's index in the
            // hand.
            GameObject newPlayerCard = Instantiate(cardPrefab, nextEventail.GetTransform(mainEventailCardsList.Count).position, nextEventail.GetTransform(mainEventailCardsList.Count).rotation) as GameObject;
            Card.GetCardComponentIn(newPlayerCard).Init(GameManager.manager.GetCurrentPlayerHand().GetLastCard());
            newPlayerCard.name = "GUI PlayerCard" + Card.GetSuffixNameOfLogCard(GameManager.manager.GetCurrentPlayerHand().GetLastCard());
            Tools.SetLayerRecursive(newPlayerCard.transform, LayerMask.NameToLayer("gui"));
            newPlayerCard.transform.localScale = Vector3.one * scaleMainEventail;
            // The destination index is read before the Add, so it equals the new card's position
            // in mainEventailCardsList.
            Card.GetCardComponentIn(newPlayerCard).SetDestination(mainEventail.GetTransform(mainEventailCardsList.Count));
            mainEventailCardsList.Add(newPlayerCard);

            for (int index = 0; index < mainEventailCardsList.Count; index++)
            {
                Card.GetCardComponentIn(mainEventailCardsList[index]).TeleportToDestination();
            }

            // Switching state here runs GAME_HIT's exit (none) and GAME_HIT_DONE's entry (none);
            // the skip button stays visible until GAME_HIT_DONE ends.
            ChangeGUIState(GUIState.GAME_HIT_DONE);
        }
    }
    /// <summary>
    /// Same card creation as DealCardOnHit, but only while in GAME_HIT, and without a state change.
    /// The snapping loop after it runs in any state, so a call from GAME_HIT_DONE only puts the
    /// existing cards in place.
    /// </summary>
    public void SkipDealCardOnHit()
    {
        if (this.currentGuiState == GUIState.GAME_HIT)
        {
            mainEventail.SetNumberOfCards(mainEventailCardsList.Count + 1);
            for (int index = 0; index < mainEventailCardsList.Count; index++)
            {
                Card.GetCardComponentIn(mainEventailCardsList[index]).SetDestination(mainEventail.GetTransform(index));
            }

            nextEventail.SetNumberOfCards(mainEventailCardsList.Count + 1);
            GameObject newPlayerCard = Instantiate(cardPrefab, nextEventail.GetTransform(mainEventailCardsList.Count).position, nextEventail.GetTransform(mainEventailCardsList.Count).rotation) as GameObject;
            newPlayerCard.name = "GUI PlayerCard" + Card.GetSuffixNameOfLogCard(GameManager.manager.GetCurrentPlayerHand().GetLastCard());
            Card.GetCardComponentIn(newPlayerCard).Init(GameManager.manager.GetCurrentPlayerHand().GetLastCard());
            Tools.SetLayerRecursive(newPlayerCard.transform, LayerMask.NameToLayer("gui"));
            newPlayerCard.transform.localScale = Vector3.one * scaleMainEventail;
            Card.GetCardComponentIn(newPlayerCard).SetDestination(mainEventail.GetTransform(mainEventailCardsList.Count));
            mainEventailCardsList.Add(newPlayerCard);
        }
        // Snaps every card of the main hand, including one created by DealCardOnHit that is still
        // flagged as moving.
        for (int index = 0; index < mainEventailCardsList.Count; index++)
		{
			Card.GetCardComponentIn(mainEventailCardsList[index]).TeleportToDestination();
		}
    }

    /// <summary>
    /// Reveals one dealer card per call during the dealer turn. Index 1, the hole card, already
    /// exists from the initial deal and only moves. From index 2 up, a card object is created from
    /// the dealer's card at that index.
    /// </summary>
    public void DealCardForDealer()
    {
        if (this.currentGuiState == GUIState.SKIP_DEALING_TO_DEALER)
		{
			// The hole card at index 1 was created during the initial deal, so creating it again
			// would give a duplicate object.
			if (this.indexOfDealerCardForDealerTurn > 1)
			{
				// Deal 1 card
				GameObject newDealerCard = Instantiate(cardPrefab, nextEventail.GetTransform(indexOfDealerCardForDealerTurn).position, nextEventail.GetTransform(indexOfDealerCardForDealerTurn).rotation) as GameObject;
				newDealerCard.name = "GUI DealerCard" + Card.GetSuffixNameOfLogCard(GameManager.manager.GetDealerCards(-1)[indexOfDealerCardForDealerTurn]);
                Card.GetCardComponentIn(newDealerCard).Init(GameManager.manager.GetDealerCards(-1)[indexOfDealerCardForDealerTurn]);
				Tools.SetLayerRecursive(newDealerCard.transform, LayerMask.NameToLayer("gui"));
                newDealerCard.transform.localScale = Vector3.one * scaleCardForResultEventail;
                Card.GetCardComponentIn(newDealerCard).SetDestination(eventailResultDealer.GetTransform(indexOfDealerCardForDealerTurn));

				dealerCardsList.Add(newDealerCard);
			}
			// Passes index + 1 to GetDealerCards. Revealing card 1 passes 2, the two cards now
			// face up.
			this.dealerHandResultDisplay.DisplayValueOfCardList(GameManager.manager.GetDealerCards(indexOfDealerCardForDealerTurn +1));

			// Move Card in animation
            Card.GetCardComponentIn(dealerCardsList[indexOfDealerCardForDealerTurn]).TeleportToDestination();
            // The scale is set after snapping, because the hole card was still at the small scale
            // used at the table.
            dealerCardsList[indexOfDealerCardForDealerTurn].transform.localScale = Vector3.one * this.scaleCardForResultEventail;
            
            // Moves on, so the next call reveals the next dealer card.
            indexOfDealerCardForDealerTurn++;
		}
    }
    /// <summary>
    /// Finishes the dealer turn at once. It destroys the player hand still being sent away, creates
    /// every dealer card not yet shown, snaps all dealer cards in place at the result scale and
    /// shows the full dealer value.
    /// </summary>
    public void SkipDealCardForDealer()
    {
        if (this.currentGuiState == GUIState.SKIP_DEALING_TO_DEALER)
        {
            #region DestroyPreviousHand
            // The shrinking player hand is removed at once instead of waiting for its tween to
            // end.
            if(this.parentOfPreviousCardsToDestroy != null)
            {
                Destroy(this.parentOfPreviousCardsToDestroy);
                this.parentOfPreviousCardsToDestroy = null;
            }
            #endregion

            // Moves past the hole card, which exists already, so the loop below only creates cards
            // not yet made.
            if (this.indexOfDealerCardForDealerTurn == 1)
            {            
                this.indexOfDealerCardForDealerTurn++;
            }
            // For example, with four dealer cards and index 1, the index becomes 2, cards 2 and 3
            // are created, and it ends at 4.
            int dealerCardsCount = GameManager.manager.GetDealerCards(-1).Count;
            // The loop body uses indexOfDealerCardForDealerTurn, which moves in step with index,
            // so both name the same card.
            for (int index = this.indexOfDealerCardForDealerTurn; index < dealerCardsCount; index++)
            {
                // nextEventail was set in AnimeBeginDealerTurn to the dealer card count, so it has
                // a spawn slot for every index.
                GameObject newDealerCard = Instantiate(cardPrefab, nextEventail.GetTransform(indexOfDealerCardForDealerTurn).position, nextEventail.GetTransform(indexOfDealerCardForDealerTurn).rotation) as GameObject;
                newDealerCard.name = "GUI DealerCard" + Card.GetSuffixNameOfLogCard(GameManager.manager.GetDealerCards(-1)[indexOfDealerCardForDealerTurn]);
                Card.GetCardComponentIn(newDealerCard).Init(GameManager.manager.GetDealerCards(-1)[indexOfDealerCardForDealerTurn]);
                Tools.SetLayerRecursive(newDealerCard.transform, LayerMask.NameToLayer("gui"));
                newDealerCard.transform.localScale = Vector3.one * scaleCardForResultEventail;
                Card.GetCardComponentIn(newDealerCard).SetDestination(eventailResultDealer.GetTransform(indexOfDealerCardForDealerTurn));
                dealerCardsList.Add(newDealerCard);
                indexOfDealerCardForDealerTurn++;
            }

            // Covers every dealer card, including the visible, hole and drawn ones, so all of them
            // end at the same scale.
            for (int index = 0; index < dealerCardsList.Count; index++)
            {
                Card.GetCardComponentIn(dealerCardsList[index]).TeleportToDestination();
                dealerCardsList[index].transform.localScale = Vector3.one * this.scaleCardForResultEventail;
            }
            // Shows the value of the whole dealer hand, the same call AnimeEndIn repeats later
            // with a forced value.
            this.dealerHandResultDisplay.DisplayValueOfCardList(GameManager.manager.GetDealerCards(-1));
        }
		else
		{
			Debug.LogWarning("Should not happen");
		}
    }

    /// <summary>
    /// Acts only when the dealer's cards form a blackjack: both dealer cards are snapped into the
    /// result fan at the result scale, and the BLACKJACK text is shown. Otherwise the cards stay
    /// where they are.
    /// </summary>
    public void ReturnHoleCardForCheckHoleCard()
    {
        if (this.currentGuiState == GUIState.SKIP_CHECK_HOLE_CARD)
        {
            // The destinations used by the snap were set in PrepareCardsForCheckHoleCard under the
            // same blackjack test.
            if (Hand.IsCardsListBlackjack(GameManager.manager.GetDealerCards(-1)))
            {
                for (int index = 0; index < dealerCardsList.Count; index++)
                {
                    Card.GetCardComponentIn(dealerCardsList[index]).TeleportToDestination();
                    dealerCardsList[index].transform.localScale = Vector3.one * this.scaleCardForResultEventail;
                }
                this.dealerHandResultDisplay.DisplayValueOfCardList(GameManager.manager.GetDealerCards(-1));
                this.dealerHandResultDisplay.DisplayResult(LANG.manager.TEXT("BLACKJACK"));
            }
        }
		else
		{
			Debug.LogWarning("Should not happen");
		}
    }
    /// <summary>
    /// Skipping the hole card check does the same as its normal step, since
    /// ReturnHoleCardForCheckHoleCard has no animation to cut.
    /// </summary>
    public void SkipCheckHoleCard()
    {
        this.ReturnHoleCardForCheckHoleCard();
    }

/// <summary>
/// Creates card objects for newHand in the main fan, spawning each at the nextEventail slot with
/// the same index. They are animated into place, or snapped when isInstant is true. It then shows
/// the hand's value and brings its display to the fan's origin.
/// </summary>
private void ShowNewHand(Hand newHand, bool isInstant = false)
{
    // Objects are dropped from the list without being destroyed; callers run HideOldHand first,
    // which has already moved the old cards under a parent that gets destroyed.
    this.mainEventailCardsList.Clear();
    // Overwritten for every card; after the loop it holds the ease of the last card, which the
    // display's slide reuses.
    var easeType = iTween.EaseType.linear;
    // Both fans get the same count, so slot i of the spawn fan matches slot i of the destination
    // fan.
    mainEventail.SetNumberOfCards(newHand.NumberOfCards());
    nextEventail.SetNumberOfCards(newHand.NumberOfCards());            
    for (var index = 0; index < newHand.NumberOfCards(); index++)
    {
        GameObject newPlayerCard = Instantiate(cardPrefab, nextEventail.GetTransform(index).position, nextEventail.GetTransform(index).rotation) as GameObject;
        newPlayerCard.name = "GUI PlayerCard" + Card.GetSuffixNameOfLogCard(newHand.cardsInHand[index]);
        Card.GetCardComponentIn(newPlayerCard).Init(newHand.cardsInHand[index]);
        Tools.SetLayerRecursive(newPlayerCard.transform, LayerMask.NameToLayer("gui"));
        newPlayerCard.transform.localScale = Vector3.one * scaleMainEventail;
        Card.GetCardComponentIn(newPlayerCard).SetDestination(mainEventail.GetTransform(index));
        mainEventailCardsList.Add(newPlayerCard);
        
        // Instant hands snap into place, which AnimeGameIn requests when only one hand is played.
        if (isInstant)
        {
            Card.GetCardComponentIn(newPlayerCard).TeleportToDestination();
        }
        else
        {
            Card.GetCardComponentIn(newPlayerCard).StartTranslationBasedOnTime(cardApparitionTranslationTime, cardApparitionRotationTime, 0.0f);
        }
        // The ease is read from the card component after its translation starts.
        easeType = Card.GetCardComponentIn(newPlayerCard).GetEaseTypeOfTranslation();
    }
    currentHandResultDisplay.DisplayValueOfHand(newHand);

    GameObject displayGameObject = currentHandResultDisplay.gameObject;
    Transform displayTransform = displayGameObject.transform;
    // When instant, the display is simply put at the main fan's origin.
    if (isInstant)
    {
        displayTransform.parent = this.mainEventail.transform;
        displayTransform.localPosition = Vector3.zero;
        displayTransform.localEulerAngles = Vector3.zero;
    }
    else
    {
        // The display is first placed at the spawn fan's origin, then reparented. Unity keeps the
        // world position on reparent, so it starts where the cards start.
        displayTransform.parent = nextEventail.transform;
        displayTransform.localPosition = Vector3.zero;
        displayTransform.localEulerAngles = Vector3.zero;
        // A local move to zero then slides it to the main fan's origin with the cards' ease and
        // time.
        displayTransform.parent = mainEventail.transform;
        // The tween name uses the display's object name, so each display gets its own move.
        Hashtable args = new Hashtable();
        args.Add("name", "MoveTo" + displayGameObject.name);
        args.Add("position", Vector3.zero);
        args.Add("islocal", true);
        args.Add("easetype", easeType);
        args.Add("time", cardApparitionTranslationTime);
        iTween.MoveTo(displayGameObject, args);
    }
}
/// <summary>
/// Sends the hand on display away. Its cards and value display are snapped, put under one new
/// parent, and that parent is moved toward previousEventail while shrinking to zero over one
/// second. A new hidden display then takes the old one's place. With no cards shown, it does
/// nothing.
/// </summary>
private void HideOldHand()
{
    if (mainEventailCardsList.Count > 0)
    {
        iTween.EaseType disappearanceTranslationEaseType = iTween.EaseType.easeOutSine;
        float disappearanceTime = 1.0f;
        float disappearanceScale = 0.0f;

        #region DestroyPreviousHand
        // Only one departing hand is kept; a hand still leaving from a previous call is destroyed
        // at once.
        if (this.parentOfPreviousCardsToDestroy != null)
        {
            Destroy(this.parentOfPreviousCardsToDestroy);
            this.parentOfPreviousCardsToDestroy = null;
        }
        #endregion

        // The parent starts with the main fan's world pose: it is placed at the fan's local origin
        // and then unparented, which keeps the world position, rotation and scale.
        GameObject newChildOfMainEventailToDestroy = new GameObject();
        newChildOfMainEventailToDestroy.name = "parentOfEventailToDestroy";
        Transform newChildOfMainEventailToDestroyTransform = newChildOfMainEventailToDestroy.transform;
        newChildOfMainEventailToDestroyTransform.parent = mainEventail.transform;
        newChildOfMainEventailToDestroyTransform.localPosition = Vector3.zero;
        newChildOfMainEventailToDestroyTransform.localEulerAngles = Vector3.zero;
        newChildOfMainEventailToDestroyTransform.localScale = Vector3.one;
        newChildOfMainEventailToDestroyTransform.parent = null;

        Hashtable argsMove = new Hashtable();
        argsMove.Add("name", "MoveTo " + newChildOfMainEventailToDestroy.GetInstanceID());
        // iTween accepts a Transform as the target position, so the parent moves to
        // previousEventail's world position.
        argsMove.Add("position", previousEventail.transform);
        argsMove.Add("easetype", disappearanceTranslationEaseType);
        argsMove.Add("time", disappearanceTime);
        // When the move ends, iTween sends the message named Destroy to the parent object itself.
        argsMove.Add("oncompletetarget", newChildOfMainEventailToDestroy);
        // The message name is the string Destroy, received by components on that object.
        argsMove.Add("oncomplete", "Destroy");
        iTween.MoveTo(newChildOfMainEventailToDestroy, argsMove);

        Hashtable argsScale = new Hashtable();
        argsScale.Add("name", "ScaleTo " + newChildOfMainEventailToDestroy.GetInstanceID());
        argsScale.Add("scale", Vector3.one * disappearanceScale);
        argsScale.Add("easetype", disappearanceTranslationEaseType);
        argsScale.Add("time", disappearanceTime);
        iTween.ScaleTo(newChildOfMainEventailToDestroy, argsScale);

        // mainEventailCardsList is not cleared here; ShowNewHand clears it when the next hand is
        // shown.
        for (int i = 0; i < mainEventailCardsList.Count; i++)
        {
            GameObject currentGameObject = mainEventailCardsList[i];
            Card currentCard = Card.GetCardComponentIn(currentGameObject);
            // Each card is snapped before reparenting, so a card still moving joins the parent at
            // its final place instead of continuing its own move.
            currentCard.TeleportToDestination();
            currentCard.transform.parent = newChildOfMainEventailToDestroyTransform;                           
        }
        DisplayOnEventail oldDisplay = currentHandResultDisplay;
        currentHandResultDisplay = null;
        // Stops the slide started by ShowNewHand, so the old display does not keep moving after it
        // is reparented.
        iTween.Stop(oldDisplay.gameObject);
        Transform oldDisplayTransform = oldDisplay.transform;
        oldDisplayTransform.parent = mainEventail.transform;
        oldDisplayTransform.localPosition = Vector3.zero;
        oldDisplayTransform.localEulerAngles = Vector3.zero;        
        oldDisplayTransform.localScale = Vector3.one;
        // The display follows the cards under the same parent and shrinks away with them.
        oldDisplay.transform.parent = newChildOfMainEventailToDestroyTransform;
        
        // Remembered so that the next HideOldHand or SkipDealCardForDealer can destroy it before
        // its tween ends.
        parentOfPreviousCardsToDestroy = newChildOfMainEventailToDestroy;

        // A new display replaces the one sent away, so currentHandResultDisplay is never left null
        // once this returns.
        GameObject newHandResultDisplayGameObject = Instantiate(displayOnEventailPrefab) as GameObject;
        newHandResultDisplayGameObject.transform.parent = this.mainEventail.transform;
        newHandResultDisplayGameObject.transform.localPosition = Vector3.zero;
        newHandResultDisplayGameObject.transform.localEulerAngles = Vector3.zero;
        newHandResultDisplayGameObject.transform.localScale = Vector3.one;
        this.currentHandResultDisplay = DisplayOnEventail.GetDisplayOnEventailComponentIn(newHandResultDisplayGameObject);
        this.currentHandResultDisplay.Hide();
    }
}
	
	
	
	
	#region GUI Obejct Animation
	
	/// <summary>
	/// Runs synchronously, unlike the coroutine entries: it shows the menu, same-bet and new-bet
	/// buttons, shows the previous bets, starts the bank pulse and enters BET_CHOICE in the same
	/// call.
	/// </summary>
	private void AnimeBetChoiceIn()
	{
		this.EnabledUIButton(this.MenuButton);
		
		this.EnabledUIButton(this.sameBetButton);
		this.EnabledUIButton(this.newBetButton);
		
		this.UpdateLabelsOnBets();
		this.StartBankButtonAnimation();
		
		// A nested state change from inside BET_CHOICE_IN's entry step; BET_CHOICE_IN has no exit
		// step.
		ChangeGUIState(GUIState.BET_CHOICE);
	}
	private void AnimeBetChoiceOut()
	{
		this.DisabledUIButton(this.sameBetButton);
		this.DisabledUIButton(this.newBetButton);
		this.StopBankButtonAnimation();
	}
	
	/// <summary>
	/// Deals with the bets already on the slots, the same as the deal button, which accepts
	/// BET_CHOICE.
	/// </summary>
	public void SameBetButtonPressed()
	{
		DealButtonPressed();
	}
	
	
	/// <summary>
	/// Going to BET_IN runs BET_CHOICE's exit, which hides both choice buttons and stops the bank
	/// pulse, before the betting controls appear.
	/// </summary>
	public void NewBetButtonPressed()
	{
		ChangeGUIState(GUIState.BET_IN);
	}
	
    /// <summary>
    /// Turns on betting: chips, menu, bet labels and clear buttons, the drop colliders, blinking
    /// and pulsing bet circles for all three slots, the bank pulse and the deal button. It enters
    /// BET one frame later.
    /// </summary>
    private IEnumerator AnimeBetIn()
    {
        // The state is already BET_IN, so the bank label refreshed here shows credits minus the
        // current bet total.
        LoadChipsForBet();
		this.EnabledUIButton(this.MenuButton);
		this.UpdateLabelsAndClearOnBets();
        
		this.tipCollider.SetActiveRecursively(true);
		this.slot1Collider.SetActiveRecursively(true);
		this.slot2Collider.SetActiveRecursively(true);
		this.slot3Collider.SetActiveRecursively(true);
        GameManager.manager.StartBlinkingBetCircle(0);
        GameManager.manager.StartBlinkingBetCircle(1);
        GameManager.manager.StartBlinkingBetCircle(2);
		GameManager.manager.StartPulseBetCirles(0);
        GameManager.manager.StartPulseBetCirles(1);
        GameManager.manager.StartPulseBetCirles(2);
		
		this.StartBankButtonAnimation();
		
		CheckAndShowDealButtonForBet();
		
        // Waits one frame before entering BET.
        yield return null;
        ChangeGUIState(GUIState.BET);
    }

    /// <summary>
    /// Enables each of the four chips only if the remaining credits cover its value. Each backing
    /// sprite appears only if they cover twice the value. The bank label is refreshed at the end.
    /// </summary>
    private void LoadChipsForBet()
    {
        GameManager.BetInterval currentBetInterval = GameManager.manager.GetCurrentBetInterval();
        
        // The credits are rounded down first. For example, credits of 1234.7 with 200 already bet
        // leave 1034, so a chip of 500 and its backing sprite (needing 1000) both show, while a
        // chip of 1000 is hidden.
        int maxChipsAvailableForBet = Mathf.FloorToInt(CreditsManager.manager.credits) - GameManager.manager.currentBetTotal;
        
        if (maxChipsAvailableForBet >= currentBetInterval.chip1Value)
        {
            this.EnabledUIButton(dragableChip1);
            this.labelChip1.Text = Tools.ConvertIntToShortNumberWithLetter(currentBetInterval.chip1Value);
            this.labelBehindChip1.Text = Tools.ConvertIntToShortNumberWithLetter(currentBetInterval.chip1Value);
        }
        else
        {                
            this.DisabledUIButton(dragableChip1);
        }
		
		// The backing sprite signals that the chip can be dropped at least twice more.
		if (maxChipsAvailableForBet >= 2*currentBetInterval.chip1Value)
		{
            this.EnabledPackedSprite(this.textureBehindChip1);
		}
		else
		{
            this.DisabledPackedSprite(this.textureBehindChip1);
		}
		
        if (maxChipsAvailableForBet >= currentBetInterval.chip2Value)
        {
            this.EnabledUIButton(dragableChip2);
            this.labelChip2.Text = Tools.ConvertIntToShortNumberWithLetter(currentBetInterval.chip2Value);
            this.labelBehindChip2.Text = Tools.ConvertIntToShortNumberWithLetter(currentBetInterval.chip2Value);
        }
        else
        {
            this.DisabledUIButton(dragableChip2);
        }
		
        if (maxChipsAvailableForBet >= 2*currentBetInterval.chip2Value)
		{
            this.EnabledPackedSprite(this.textureBehindChip2);
		}
		else
		{
            this.DisabledPackedSprite(this.textureBehindChip2);
		}

        if (maxChipsAvailableForBet >= currentBetInterval.chip3Value)
        {
            this.EnabledUIButton(dragableChip3);
            this.labelChip3.Text = Tools.ConvertIntToShortNumberWithLetter(currentBetInterval.chip3Value);
            this.labelBehindChip3.Text = Tools.ConvertIntToShortNumberWithLetter(currentBetInterval.chip3Value);
        }
        else
        {
            this.DisabledUIButton(dragableChip3);
        }
		
        if (maxChipsAvailableForBet >= 2*currentBetInterval.chip3Value)
		{
            this.EnabledPackedSprite(this.textureBehindChip3);
		}
		else
		{
            this.DisabledPackedSprite(this.textureBehindChip3);
		}

        if (maxChipsAvailableForBet >= currentBetInterval.chip4Value)
        {
            this.EnabledUIButton(dragableChip4);
            this.labelChip4.Text = Tools.ConvertIntToShortNumberWithLetter(currentBetInterval.chip4Value);
            this.labelBehindChip4.Text = Tools.ConvertIntToShortNumberWithLetter(currentBetInterval.chip4Value);
        }
        else
        {
            this.DisabledUIButton(dragableChip4);
        }
		
        if (maxChipsAvailableForBet >= 2*currentBetInterval.chip4Value)
		{
            this.EnabledPackedSprite(this.textureBehindChip4);
		}
		else
		{
            this.DisabledPackedSprite(this.textureBehindChip4);
		}
        // Refreshed here because each drop or clear changes the bet total the label subtracts
        // during betting.
        UpdateTotalChipsLabel(CreditsManager.manager.credits, false);
    }
    private void UpdateLabelsAndClearOnBets()
    {
        UpdateClearOnBets();
		UpdateLabelsOnBets();
    }
	/// <summary>
	/// A slot's clear button is visible only while that slot has a positive bet; indices 0 to 2 map
	/// to the three clear buttons.
	/// </summary>
	private void UpdateClearOnBets()
	{
        if (GameManager.manager.bets[0] > 0)
            this.EnabledUIButton(ClearSlot1);
        else
            this.DisabledUIButton(ClearSlot1);
        
        if (GameManager.manager.bets[1] > 0)
            this.EnabledUIButton(ClearSlot2);
        else
            this.DisabledUIButton(ClearSlot2);
        
        if (GameManager.manager.bets[2] > 0)
            this.EnabledUIButton(ClearSlot3);
        else
            this.DisabledUIButton(ClearSlot3);
	}
	/// <summary>
	/// Shows each slot's single bet value or hides the slot display when its bet is zero or below.
	/// </summary>
	private void UpdateLabelsOnBets()
	{
        if (GameManager.manager.bets[0] > 0)
            Bet_Slot1_Display.ShowOneValue(GameManager.manager.bets[0]);
        else
            this.Bet_Slot1_Display.Hide();
        
        if (GameManager.manager.bets[1] > 0)
            Bet_Slot2_Display.ShowOneValue(GameManager.manager.bets[1]);
        else
            this.Bet_Slot2_Display.Hide();
        
        if (GameManager.manager.bets[2] > 0)
            Bet_Slot3_Display.ShowOneValue(GameManager.manager.bets[2]);
        else
            this.Bet_Slot3_Display.Hide();
	}
    /// <summary>
    /// Dealing is offered only while at least one chip is on the table.
    /// </summary>
    private void CheckAndShowDealButtonForBet()
    {
        if (GameManager.manager.currentBetTotal > 0)
        {
            this.EnabledUIButton(dealButton);
        }
        else
        {
			this.DisabledUIButton(dealButton);
        }
    }

    /// <summary>
    /// Ends betting: hides the chips, backing sprites, clear buttons, drop colliders and deal
    /// button, resets the bet circles and refreshes the bank label. It runs fully before its yield,
    /// as it is started from the exit switch.
    /// </summary>
    private IEnumerator AnimeBetOut()
    {
        this.DisabledUIButton(dragableChip1);
        this.DisabledUIButton(dragableChip2);
        this.DisabledUIButton(dragableChip3);
        this.DisabledUIButton(dragableChip4);
		this.DisabledPackedSprite(this.textureBehindChip1);
        this.DisabledPackedSprite(this.textureBehindChip2);
        this.DisabledPackedSprite(this.textureBehindChip3);
        this.DisabledPackedSprite(this.textureBehindChip4);
		
		this.DisabledUIButton(ClearSlot1);
		this.DisabledUIButton(ClearSlot2);
		this.DisabledUIButton(ClearSlot3);
		
        // The state has already left BET, so the label now shows the full credits, not credits
        // minus bets.
        this.UpdateTotalChipsLabel(CreditsManager.manager.credits, false);
        // The circles started blinking and pulsing in AnimeBetIn.
        GameManager.manager.ResetBetCirclesAnimation();
		
		this.tipCollider.SetActiveRecursively(false);
		this.slot1Collider.SetActiveRecursively(false);
		this.slot2Collider.SetActiveRecursively(false);
		this.slot3Collider.SetActiveRecursively(false);
		
        this.DisabledUIButton(dealButton);
        // All the work happens before this yield, so the coroutine adds no delay.
        yield return null;
    }

    /// <summary>
    /// Creates every card object of the initial deal at its spawn point and queues them in deal
    /// order, with one display entry per card. Every player hand and the dealer need at least two
    /// cards, since indices 0 and 1 are read. With two hands, the displays queue as hand0, hand1,
    /// null, hand0, hand1, null.
    /// </summary>
    private IEnumerator PrepareCardsForInitialDealingAnimation()
    {
        List<Hand> listOfPlayerHands = GameManager.manager.GetPlayerHands();
        List<Card.LOGCARD> listOfDealerLogCards = GameManager.manager.GetDealerCards(-1);
        
        // Both queues restart empty, so their indices stay paired for this deal.
        cardsToMoveToPositionDuringInitialDeal.Clear();
        displayOnEventailToUpdateDuringInitialDeal.Clear();
        // Only two spawn slots are needed: slot 0 for every first card and slot 1 for every second
        // card.
        this.nextEventail.SetNumberOfCards(2);

        // -------------------------
        // Creation des premières cartes
        // -------------------------
        
        for (int indexOfHand = 0; indexOfHand < listOfPlayerHands.Count; indexOfHand++)
        {
            Hand hand = listOfPlayerHands[indexOfHand];
            // Supports 1 to 3 hands; any other count logs an error and returns null.
            Eventail eventailForCardDestination = GetGuiEventailForHandOnInitialDeal(listOfPlayerHands.Count, indexOfHand, hand);
            // Each hand's overview fan is spread for exactly the two initial cards.
            eventailForCardDestination.SetNumberOfCards(2);

            // Every first card spawns at the same spawn slot and travels to its own hand's fan.
            GameObject newPlayerFirstCard = Instantiate(cardPrefab, nextEventail.GetTransform(0).position, nextEventail.GetTransform(0).rotation) as GameObject;
            newPlayerFirstCard.name = "GUI PlayerCard" + Card.GetSuffixNameOfLogCard(hand.cardsInHand[0]);
            Card.GetCardComponentIn(newPlayerFirstCard).Init(hand.cardsInHand[0]);
            Tools.SetLayerRecursive(newPlayerFirstCard.transform, LayerMask.NameToLayer("gui"));
            newPlayerFirstCard.transform.localScale = Vector3.one * scaleCardForResultEventail;
            Card.GetCardComponentIn(newPlayerFirstCard).SetDestination(eventailForCardDestination.GetTransform(0));
            cardsToMoveToPositionDuringInitialDeal.Add(Card.GetCardComponentIn(newPlayerFirstCard));
            // Tracked with the overview cards, so leaving END_INITIAL_DEAL_DISPLAY destroys it.
            listOfCardsForResult.Add(newPlayerFirstCard);

            GameObject newHandResultDisplayGameObject = Instantiate(displayOnEventailPrefab) as GameObject;
            newHandResultDisplayGameObject.transform.parent = eventailForCardDestination.transform;
            newHandResultDisplayGameObject.transform.localPosition = Vector3.zero;
            newHandResultDisplayGameObject.transform.localEulerAngles = Vector3.zero;
            newHandResultDisplayGameObject.transform.localScale = Vector3.one;
            DisplayOnEventail newHandResultDisplay = DisplayOnEventail.GetDisplayOnEventailComponentIn(newHandResultDisplayGameObject);
            // The display stays hidden until DealCardOnInitialDeal gives it a value.
            newHandResultDisplay.Hide();
            newHandResultDisplay.hand = hand;
            // The first queue entry of this hand's display, paired with its first card.
            displayOnEventailToUpdateDuringInitialDeal.Add(newHandResultDisplay);
            listOfDisplayOnEventail.Add(newHandResultDisplayGameObject);
        }


        
        // The dealer card spawns at spawn slot 0 but takes the placeholder's rotation from the
        // start.
        GameObject newDealerFirstCard = Instantiate(cardPrefab, nextEventail.GetTransform(0).position, dealerLittleVisibleCardPlaceHolder.rotation) as GameObject;
        newDealerFirstCard.name = "GUI DealerCard" + Card.GetSuffixNameOfLogCard(listOfDealerLogCards[0]);
        Card.GetCardComponentIn(newDealerFirstCard).Init(listOfDealerLogCards[0]);
        Tools.SetLayerRecursive(newDealerFirstCard.transform, LayerMask.NameToLayer("gui"));
        newDealerFirstCard.transform.localScale = Vector3.one * scaleLittleDealerCards;
        Card.GetCardComponentIn(newDealerFirstCard).SetDestination(dealerLittleVisibleCardPlaceHolder);
        cardsToMoveToPositionDuringInitialDeal.Add(Card.GetCardComponentIn(newDealerFirstCard));
        // Dealer cards go to dealerCardsList, not the overview list, because the hole card check
        // and the dealer turn reuse them.
        dealerCardsList.Add(newDealerFirstCard);
        // Null marks the dealer's card in the display queue.
        displayOnEventailToUpdateDuringInitialDeal.Add(null);


        // -------------------------
        // Creation des secondes cartes
        // -------------------------

        for (int indexOfHand = 0; indexOfHand < listOfPlayerHands.Count; indexOfHand++)
        {
            Hand hand = listOfPlayerHands[indexOfHand];
            Eventail eventailForCardDestination = GetGuiEventailForHandOnInitialDeal(listOfPlayerHands.Count, indexOfHand, hand);
            
            // Second cards spawn at spawn slot 1 and go to slot 1 of the same hand fan.
            GameObject newPlayerSecondCard = Instantiate(cardPrefab, nextEventail.GetTransform(1).position, nextEventail.GetTransform(1).rotation) as GameObject;
            newPlayerSecondCard.name = "GUI PlayerCard" + Card.GetSuffixNameOfLogCard(hand.cardsInHand[1]);
            Card.GetCardComponentIn(newPlayerSecondCard).Init(hand.cardsInHand[1]);
            Tools.SetLayerRecursive(newPlayerSecondCard.transform, LayerMask.NameToLayer("gui"));
            newPlayerSecondCard.transform.localScale = Vector3.one * scaleCardForResultEventail;
            Card.GetCardComponentIn(newPlayerSecondCard).SetDestination(eventailForCardDestination.GetTransform(1));
            cardsToMoveToPositionDuringInitialDeal.Add(Card.GetCardComponentIn(newPlayerSecondCard));
            listOfCardsForResult.Add(newPlayerSecondCard);

            // Queues the hand's display a second time, so DealCardOnInitialDeal finds it still
            // queued after the first card and shows the full value only after the second.
            displayOnEventailToUpdateDuringInitialDeal.Add(displayOnEventailToUpdateDuringInitialDeal[indexOfHand]);
        }

        // Rotated like the hole-card placeholder, the same as the dealer's first card uses its own
        // placeholder.
        GameObject newDealerSecondCard = Instantiate(cardPrefab, nextEventail.GetTransform(1).position, dealerLittleHoleCardPlaceHolder.rotation) as GameObject;
        newDealerSecondCard.name = "GUI DealerCard" + Card.GetSuffixNameOfLogCard(listOfDealerLogCards[1]);
        Card.GetCardComponentIn(newDealerSecondCard).Init(listOfDealerLogCards[1]);
        Tools.SetLayerRecursive(newDealerSecondCard.transform, LayerMask.NameToLayer("gui"));
        newDealerSecondCard.transform.localScale = Vector3.one * scaleLittleDealerCards;
        Card.GetCardComponentIn(newDealerSecondCard).SetDestination(dealerLittleHoleCardPlaceHolder);
        cardsToMoveToPositionDuringInitialDeal.Add(Card.GetCardComponentIn(newDealerSecondCard));
        dealerCardsList.Add(newDealerSecondCard);
        displayOnEventailToUpdateDuringInitialDeal.Add(null);
        // The skip button appears only once every card and queue entry exists.
        this.EnabledUIButton(this.skipButton);

        yield return null;
    }

    /// <summary>
    /// Shows the button the player presses to confirm the initial deal was seen.
    /// </summary>
    private IEnumerator AnimeDisplayAllCardsAfterInitialDealIn()
    {
        this.EnabledUIButton(this.DisplayAtEndInitialDealHasBeenSeenButton);
        yield return null;
    }

    /// <summary>
    /// Destroys the overview cards and their displays, then hides the confirm button.
    /// </summary>
    private IEnumerator AnimeDisplayAllCardsAfterInitialDealOut()
    {
        DeleteGameObjectsOfList(listOfCardsForResult);
        DeleteGameObjectsOfList(listOfDisplayOnEventail);
        this.DisabledUIButton(this.DisplayAtEndInitialDealHasBeenSeenButton);
        yield return null;
    }

	/// <summary>
	/// Prepares the first insurance question: highlights only the current hand's bet circle, shows
	/// its bet, animates the hand in, and shows the insurance label and buttons. It enters
	/// INSURANCE one frame later.
	/// </summary>
	private IEnumerator AnimeInsuranceIn()
    {
        GameManager.manager.ResetBetCirclesAnimation();
        GameManager.manager.HighlightOnlyCircle(GameManager.manager.GetCurrentPlayerHandForInsurance().slotUsedIndex);
        DisableAllBetDisplay();
        this.SetBetForHand(GameManager.manager.GetCurrentPlayerHandForInsurance());
        this.ShowNewHand(GameManager.manager.GetCurrentPlayerHandForInsurance());

        this.EnabledPackedSprite(insuranceLabel);
        this.EnabledUIButton(yesInsuranceButton);
        this.EnabledUIButton(noInsuranceButton);
        yield return null;
		ChangeGUIState(GUIState.INSURANCE);        
    }
    
	/// <summary>
	/// Moves insurance to the next hand: the circle and bet switch to it, the previous hand is sent
	/// away, and the new one is animated in. The insurance buttons stay up, since the exit from
	/// INSURANCE skips AnimeInsuranceOut for this state.
	/// </summary>
	private IEnumerator AnimeNextHandForInsurance()
    {
        DisableAllBetDisplay();
        GameManager.manager.ResetBetCirclesAnimation();
        GameManager.manager.HighlightOnlyCircle(GameManager.manager.GetCurrentPlayerHandForInsurance().slotUsedIndex);
        this.SetBetForHand(GameManager.manager.GetCurrentPlayerHandForInsurance());

        // Sent away before ShowNewHand clears mainEventailCardsList.
        this.HideOldHand();
        ShowNewHand(GameManager.manager.GetCurrentPlayerHandForInsurance());
        
        yield return null;
        ChangeGUIState(GUIState.INSURANCE);        
    }
	
    /// <summary>
    /// Ends insurance: hides the bets and the last hand, resets the circles, and hides the
    /// insurance label and buttons.
    /// </summary>
    private IEnumerator AnimeInsuranceOut()
    {
        DisableAllBetDisplay();
        this.HideOldHand();
        GameManager.manager.ResetBetCirclesAnimation();
        this.DisabledPackedSprite(insuranceLabel);
		this.DisabledUIButton(yesInsuranceButton);
        this.DisabledUIButton(noInsuranceButton);
        // This is the fresh display created by HideOldHand just above.
        this.currentHandResultDisplay.HideHandValue();
		yield return null;
    }
    /// <summary>
    /// If the dealer has blackjack, spreads the dealer result fan for all dealer cards and aims the
    /// first two there. The move itself happens in ReturnHoleCardForCheckHoleCard. The skip button
    /// is shown either way.
    /// </summary>
    private IEnumerator PrepareCardsForCheckHoleCard()
    {
        // Without a dealer blackjack the dealer cards keep their table destinations.
        if (Hand.IsCardsListBlackjack(GameManager.manager.GetDealerCards(-1)))
        {
            this.eventailResultDealer.SetNumberOfCards(GameManager.manager.GetDealerCards(-1).Count);
            Card.GetCardComponentIn(dealerCardsList[0]).SetDestination(eventailResultDealer.GetTransform(0));
            Card.GetCardComponentIn(dealerCardsList[1]).SetDestination(eventailResultDealer.GetTransform(1));
        }
		this.EnabledUIButton(this.skipButton);
        yield return null;
    }
	
	
	/// <summary>
	/// Shows the current hand, snapped when only one hand is played and animated otherwise. Only
	/// its bet circle is highlighted, and the state becomes GAME one frame later.
	/// </summary>
	private IEnumerator AnimeGameIn()
    {
        // The second argument is true only when GetPlayerHands holds exactly one hand.
        this.ShowNewHand(GameManager.manager.GetCurrentPlayerHand(), GameManager.manager.GetPlayerHands().Count == 1);
        
        GameManager.manager.ResetBetCirclesAnimation();
        GameManager.manager.HighlightOnlyCircle(GameManager.manager.GetCurrentPlayerHand().slotUsedIndex);
		yield return null;
        ChangeGUIState(GUIState.GAME);
	}
    /// <summary>
    /// Shows one button per allowed action; the buttons of actions not allowed stay as they were.
    /// </summary>
    private IEnumerator AnimeShowGameButtons()
    {
        if(this.currentAllowedActions.Contains(GameManager.PlayerAction.HIT))
        {
            this.EnabledUIButton(this.hitButton);
        }
        if(this.currentAllowedActions.Contains(GameManager.PlayerAction.STAND))
        {
            this.EnabledUIButton(this.standButton);
        }
        if(this.currentAllowedActions.Contains(GameManager.PlayerAction.DOUBLE))
        {
            this.EnabledUIButton(this.doubleButton);
        }
        if(this.currentAllowedActions.Contains(GameManager.PlayerAction.SPLIT))
        {
            this.EnabledUIButton(this.splitButton);
        }

        yield return null;
    }
    /// <summary>
    /// Hides the four action buttons and the hand value while the hit card arrives.
    /// </summary>
    private IEnumerator AnimeGameHit()
    {        
        this.DisabledUIButton(this.hitButton);
        this.DisabledUIButton(this.standButton);
        this.DisabledUIButton(this.doubleButton);
        this.DisabledUIButton(this.splitButton);

        // DealCardOnHit does not show the value again; the next GAME entry does.
        this.currentHandResultDisplay.HideHandValue();
        yield return null;
    }
	
	/// <summary>
	/// After a split, keeps the second card in the main fan as the current hand's only card and
	/// sends the first card away with its disappearing animation. The bet shows the current value
	/// on both split halves, and the state returns to GAME one frame later.
	/// </summary>
	private IEnumerator AnimeGameSplit()
	{
        // The main fan shrinks to one slot, which the second card takes.
        this.mainEventail.SetNumberOfCards(1);
        // The card at index 1 moves to slot 0 of the main fan.
        Card.GetCardComponentIn(mainEventailCardsList[1]).SetDestination(mainEventail.GetTransform(0));
        this.nextEventail.SetNumberOfCards(1);
        // The first card is aimed at the spawn slot before disappearing, so it leaves toward where
        // cards come from.
        Card.GetCardComponentIn(mainEventailCardsList[0]).SetDestination(nextEventail.GetTransform(0));
        // scalePreviousEventail is passed as the scale for the card's exit.
        Card.GetCardComponentIn(mainEventailCardsList[0]).StartDisappearing(cardApparitionTranslationTime, cardApparitionRotationTime, scalePreviousEventail);
        // Dropped from the list so the next hit counts one card; the object itself is left to
        // StartDisappearing.
        mainEventailCardsList.RemoveAt(0);
        // Writes the current hand's bet into both split halves of its slot display.
        SetBetForHand(GameManager.manager.GetCurrentPlayerHand(), false, true);

		yield return null;
        ChangeGUIState(GUIState.GAME);
	}
	
	
	/// <summary>
	/// Shows the doubled bet and its highlight, then returns to GAME one frame later, where the
	/// allowed actions are queried again.
	/// </summary>
	private IEnumerator AnimeGameDouble()
	{
		SetBetForHand(GameManager.manager.GetCurrentPlayerHand());
        DoubleForHand(GameManager.manager.GetCurrentPlayerHand());

		yield return null;
        ChangeGUIState(GUIState.GAME);
	}
	
	/// <summary>
	/// Shows the hand's final value and a result: BLACKJACK first, then BUSTED above 21, otherwise
	/// STAND. It hides the actions and shows the next-hand button.
	/// </summary>
	private IEnumerator AnimeGameResultIn()
	{
        Hand currentHand = GameManager.manager.GetCurrentPlayerHand();

        // Forces the value from ValueOfHand, so the final total shows even where the display would
        // leave it hidden.
        this.currentHandResultDisplay.DisplayForcedValueOfHand(GameManager.manager.GetCurrentPlayerHand().ValueOfHand());
		// Checked before the bust test, so a blackjack hand always shows BLACKJACK and starts the
		// dealer applause.
		if (currentHand.IsBlackjack())
	    {
            this.currentHandResultDisplay.DisplayResult(LANG.manager.TEXT("BLACKJACK"));
            CutsceneManager.manager.StartCutscene(CutsceneManager.CutsceneType.DEALER_APPLAUSE_BLACKJACK);
	    }
	    else if(currentHand.valueOfHand > 21)
	    {
            this.currentHandResultDisplay.DisplayResult(LANG.manager.TEXT("BUSTED"));
	    }
	    else
	    {
            this.currentHandResultDisplay.DisplayResult(LANG.manager.TEXT("STAND"));
	    }

        DisabledUIButton(this.hitButton);
        DisabledUIButton(this.standButton);
        DisabledUIButton(this.doubleButton);
        DisabledUIButton(this.splitButton);
		EnabledUIButton(this.nextHandButton);
		// On the last player hand, the button reads OK instead of NEXT_PLAY.
		if (GameManager.manager.IsLastPlayerHand())
            nextHandLabel.Text = LANG.manager.TEXT("OK");
        else
			nextHandLabel.Text = LANG.manager.TEXT("NEXT_PLAY");
		yield return null;
	}
	
	/// <summary>
	/// Hides the value and result of the hand just finished, and the next-hand button.
	/// </summary>
	private IEnumerator AnimeGameResultOut()
	{
        this.currentHandResultDisplay.HideHandValue();
        this.currentHandResultDisplay.HideHandResult();
		this.DisabledUIButton(this.nextHandButton);
		yield return null;
	}

	
	/// <summary>
	/// Moves play to the next player hand: clears the bet labels and action buttons, sends the old
	/// hand away, animates the new one in and highlights its circle. It returns to GAME one frame
	/// later.
	/// </summary>
	private IEnumerator AnimeNextHand()
	{
        DisableAllBetDisplay();
        DisabledUIButton(this.hitButton);
        DisabledUIButton(this.standButton);
        DisabledUIButton(this.doubleButton);
        DisabledUIButton(this.splitButton);
		// Sent away first, so ShowNewHand starts from an empty card list.
		this.HideOldHand();
		ShowNewHand(GameManager.manager.GetCurrentPlayerHand());
        GameManager.manager.ResetBetCirclesAnimation();
        GameManager.manager.HighlightOnlyCircle(GameManager.manager.GetCurrentPlayerHand().slotUsedIndex);
		DisabledUIButton(this.nextHandButton);
        this.currentHandResultDisplay.HideHandValue();
		yield return null;
        ChangeGUIState(GUIState.GAME);
	}
	
	/// <summary>
	/// Leaves the player turn: hides the bets, sends the last hand away, resets the circles and
	/// hides the action buttons.
	/// </summary>
	private IEnumerator AnimeGameOut()
	{
        this.DisableAllBetDisplay();
        this.HideOldHand();
        this.currentHandResultDisplay.HideHandValue();
        GameManager.manager.ResetBetCirclesAnimation();
		this.DisabledUIButton(this.hitButton);
		this.DisabledUIButton(this.standButton);
		this.DisabledUIButton(this.doubleButton);
		this.DisabledUIButton(this.splitButton);
		yield return null;
	}


	/// <summary>
	/// Sets up the dealer turn: both fans are spread for every dealer card. The visible card is
	/// snapped into the result fan at the result scale, and the hole card gets its slot but moves
	/// only when DealCardForDealer reveals index 1.
	/// </summary>
	private IEnumerator AnimeBeginDealerTurn()
	{
        // The spawn fan gets one slot per dealer card, so the cards created later by index have a
        // spawn point.
        nextEventail.SetNumberOfCards(GameManager.manager.GetDealerCards(-1).Count);
        eventailResultDealer.SetNumberOfCards(GameManager.manager.GetDealerCards(-1).Count);
        // Only the first two dealer cards exist at this point; later ones are created with their
        // destination already set.
        Card.GetCardComponentIn(dealerCardsList[0]).SetDestination(eventailResultDealer.GetTransform(0));
        Card.GetCardComponentIn(dealerCardsList[1]).SetDestination(eventailResultDealer.GetTransform(1));

        // Only card 0 moves now; the hole card waits for its reveal.
        Card.GetCardComponentIn(dealerCardsList[0]).TeleportToDestination();
        dealerCardsList[0].transform.localScale = Vector3.one * this.scaleCardForResultEventail;
		// Passes 1 to GetDealerCards, so the shown value counts only the visible card.
		this.dealerHandResultDisplay.DisplayValueOfCardList(GameManager.manager.GetDealerCards(1));
        yield return null;
	}
	
	/// <summary>
	/// Builds the end screen. It forces the dealer's full value, sums every hand's gain into the
	/// summary, and lays out the cards, value and per-hand result of each hand that did not bust.
	/// The state becomes END_SCREEN one frame later.
	/// </summary>
	private IEnumerator AnimeEndIn()
	{
        // The dealer value is forced from the whole dealer card list, in case the dealer turn was
        // not played out.
        this.dealerHandResultDisplay.DisplayForcedValueOfHand(Hand.ValueOfCardsList(GameManager.manager.GetDealerCards(-1)));
		
        this.EnabledUIButton(this.MenuButton);
		
		List<Hand> playerHands = GameManager.manager.GetPlayerHands();
		// Only hands at 21 or below are drawn on the end screen; busted hands still count in the
		// total gain.
		List<Hand> playerWaitingHands = new List<Hand>();

        // For example, gains of +10 and -10 sum to 0, which shows the NOBODY_WIN text with the
        // PUSH background.
        float totalGain = 0.0f;
        for (int index = 0; index < playerHands.Count; index++)
        {
			Hand hand = playerHands[index];
			// The hand value is computed again through ValueOfHand instead of reading the stored
			// valueOfHand.
			if (playerHands[index].ValueOfHand() <= 21)
			{
				playerWaitingHands.Add(playerHands[index]);
            }
            totalGain += playerHands[index].gain;
			// Every hand, drawn or busted, gets its bet shown with showOnlyOneValue false, so
			// split halves appear together.
			SetBetForHand(hand, false);
        }

        // A positive total also plays the bank reflection once.
        if (totalGain > 0.0f)
        {
            this.cartoucheEndGlobal.DisplayResultTextAndValue(LANG.manager.TEXT("YOU_WIN"), totalGain, CartoucheResultatMainFinDePartie.BackgroundState.WIN);
			this.StartBankReflectAnimation();
        }
        else if(totalGain == 0.0f)
        {
            this.cartoucheEndGlobal.DisplayResultOnlyText(LANG.manager.TEXT("NOBODY_WIN"), CartoucheResultatMainFinDePartie.BackgroundState.PUSH);
        }
        else
        {
            // The loss is negated for display. A total of -25 shows the BANK_WINS text with 25.
            this.cartoucheEndGlobal.DisplayResultTextAndValue(LANG.manager.TEXT("BANK_WINS"), -totalGain, CartoucheResultatMainFinDePartie.BackgroundState.LOSE);
        }

		// Layout depends on how many hands are drawn, not on how many were played.
		for (int indexOfHand = 0; indexOfHand < playerWaitingHands.Count; indexOfHand++)
        {           
			Hand hand = playerWaitingHands[indexOfHand];
			// For 1 to 3 drawn hands, the fan is chosen by position; for 4 to 6, it is chosen by
			// slot and split row.
			Eventail eventailForResult = GetGuiEventailForHand(playerWaitingHands.Count, indexOfHand, hand);
			
			GameObject newHandResultDisplayGameObject = Instantiate(displayOnEventailPrefab) as GameObject;
			newHandResultDisplayGameObject.transform.parent = eventailForResult.transform;
			newHandResultDisplayGameObject.transform.localPosition = Vector3.zero;
			newHandResultDisplayGameObject.transform.localEulerAngles = Vector3.zero;
			newHandResultDisplayGameObject.transform.localScale = Vector3.one;
			DisplayOnEventail newHandResultDisplay = DisplayOnEventail.GetDisplayOnEventailComponentIn(newHandResultDisplayGameObject);
			newHandResultDisplay.Hide();
			
			newHandResultDisplay.DisplayForcedValueOfHand(hand.ValueOfHand());
			// A gain of exactly zero is split into three cases: blackjack push, insured, then
			// plain push.
			if (hand.gain > 0.0f)
			{
				newHandResultDisplay.DisplayGainOfHand(hand);
			}
			else if(hand.gain == 0.0f)
			{
				// Blackjack is tested before the insurance decision, so an insured blackjack push
				// shows BLACKJACK_PUSH.
				if( hand.IsBlackjack())
				{
					newHandResultDisplay.DisplayResult(LANG.manager.TEXT("BLACKJACK_PUSH"));
				}
				else if(hand.insuranceDecision == Hand.InsuranceDecision.YES)
				{
					newHandResultDisplay.DisplayResult(LANG.manager.TEXT("INSURED"));
				}
				else
				{
					newHandResultDisplay.DisplayResult(LANG.manager.TEXT("PUSH"));
				}
			}
			else
			{
				newHandResultDisplay.DisplayResult(LANG.manager.TEXT("LOSE"));
			}
			
			listOfDisplayOnEventail.Add(newHandResultDisplayGameObject);
			
			// The spawn fan is re-spread for each hand, so card i spawns at slot i for that hand's
			// card count.
			this.nextEventail.SetNumberOfCards(hand.NumberOfCards());
			eventailForResult.SetNumberOfCards(hand.NumberOfCards());
			
			for (int indexOfLogCard = 0; indexOfLogCard < hand.cardsInHand.Count; indexOfLogCard++)
            {
				Card.LOGCARD logCard = hand.cardsInHand[indexOfLogCard];
				GameObject newCard = Instantiate(cardPrefab, nextEventail.GetTransform(indexOfLogCard).position, nextEventail.GetTransform(indexOfLogCard).rotation) as GameObject;
				newCard.name = "GUI CardForResult" + Card.GetSuffixNameOfLogCard(logCard);
				Card.GetCardComponentIn(newCard).Init(logCard);
				Tools.SetLayerRecursive(newCard.transform, LayerMask.NameToLayer("gui"));
				newCard.transform.localScale = Vector3.one * scaleCardForResultEventail;
				Card.GetCardComponentIn(newCard).SetDestination(eventailForResult.GetTransform(indexOfLogCard));
				listOfCardsForResult.Add(newCard);
				// Result cards are snapped, not animated, and are tracked in listOfCardsForResult
				// so AnimeEndOut destroys them.
				Card.GetCardComponentIn(newCard).TeleportToDestination();
			}            
        }
		
        // The OK button becomes active one frame before the state becomes END_SCREEN, and
        // OkEndScreenButtonPressed accepts it only from END_SCREEN.
        EnabledUIButton(this.okButton);
        yield return null;		
		ChangeGUIState(GUIState.END_SCREEN);
	}
	
	/// <summary>
	/// Picks the overview fan for a hand during the initial deal, by hand count and position; the
	/// hand argument is not read. Counts other than 1 to 3 log an error and return null.
	/// </summary>
	private Eventail GetGuiEventailForHandOnInitialDeal(int numberOfHands, int indexOfHand, Hand hand)
    {
        if (numberOfHands == 1)
        {
            return eventailsForDisplayInitialDeal1Hand[indexOfHand];
        }
        else if (numberOfHands == 2)
        {
            return eventailsForDisplayInitialDeal2Hand[indexOfHand];
        }
        else if (numberOfHands == 3)
        {
            return eventailsForDisplayInitialDeal3Hand[indexOfHand];
        }
        else
        {
            Debug.LogError("Unexpected number of hands (should be between 1 and 3) : " + numberOfHands);
            return null;
        }      
    }
	
	/// <summary>
	/// Picks the end-screen fan for a hand. Counts 1 to 3 use the hand's position; 4 to 6 use the
	/// hand's bet slot and, for second split hands, row 2. With five hands, a second split hand on
	/// slot 2 gets eventailsForResult4OrMoreHandRow2[2].
	/// </summary>
	private Eventail GetGuiEventailForHand(int numberOfHands, int indexOfHand, Hand hand)
    {
        if (numberOfHands == 1)
        {
            return eventailsForResult1Hand[indexOfHand];
        }
        else if (numberOfHands == 2)
        {
            return eventailsForResult2Hand[indexOfHand];
        }
        else if (numberOfHands == 3)
        {
            return eventailsForResult3Hand[indexOfHand];
        }
        else if (numberOfHands >= 4 && numberOfHands <= 6)
        {
			// The split half with splitIndex 1 goes to the second row, under its own slot's
			// column.
			if (hand.isSplitted && hand.splitIndex == 1)
			{
				return eventailsForResult4OrMoreHandRow2[hand.slotUsedIndex];
			}
			else
			{
				return eventailsForResult4OrMoreHandRow1[hand.slotUsedIndex];
			}
        }
        else
        {
            Debug.LogError("Unexpected number of hands (should be between 1 and 6) : " + numberOfHands);
            return null;
        }
    }
    /// <summary>
    /// Runs synchronously when leaving END_SCREEN. It destroys every card object and per-hand
    /// display of the round, including those from the main hand, the results and the dealer, and
    /// hides the summary, bets, dealer display and OK button.
    /// </summary>
    private void AnimeEndOut()
    {
        this.DeleteGameObjectsOfList(this.mainEventailCardsList);
        this.DeleteGameObjectsOfList(listOfCardsForResult);
        this.DeleteGameObjectsOfList(dealerCardsList);
        this.DeleteGameObjectsOfList(listOfDisplayOnEventail);
        this.cartoucheEndGlobal.Hide();
		DisableAllBetDisplay();
		this.dealerHandResultDisplay.Hide();
		DisabledUIButton(okButton);
    }
    /// <summary>
    /// Destroys each object in the list, then empties it. Unity carries out Destroy at the end of
    /// the frame, but the list is cleared at once.
    /// </summary>
    private void DeleteGameObjectsOfList(List<GameObject> cardsList)
    {
        foreach (GameObject cardGameObject in cardsList)
        {
            Destroy(cardGameObject);
        }
        // Clearing makes a second call on the same list do nothing.
        cardsList.Clear();
    }
	
	/// <summary>
	/// Flashes the double highlight on the slot display the hand is dealt to. Split halves use
	/// HighlightDouble1 or HighlightDouble2, and other hands use HighlightDouble.
	/// </summary>
	public void DoubleForHand(Hand hand)
	{
		CutsceneManager.DealDestination currentDealDestination = hand.GetDealDestinationForHand();
		switch(currentDealDestination)
		{
		case CutsceneManager.DealDestination.Slot1:
			this.Bet_Slot1_Display.HighlightDouble();
			break;
		case CutsceneManager.DealDestination.Slot1_Split1:
			this.Bet_Slot1_Display.HighlightDouble1();
			break;
		case CutsceneManager.DealDestination.Slot1_Split2:
			this.Bet_Slot1_Display.HighlightDouble2();
			break;
		case CutsceneManager.DealDestination.Slot2:
			this.Bet_Slot2_Display.HighlightDouble();
			break;
		case CutsceneManager.DealDestination.Slot2_Split1:
			this.Bet_Slot2_Display.HighlightDouble1();
			break;
		case CutsceneManager.DealDestination.Slot2_Split2:
			this.Bet_Slot2_Display.HighlightDouble2();
			break;
		case CutsceneManager.DealDestination.Slot3:
			this.Bet_Slot3_Display.HighlightDouble();
			break;
		case CutsceneManager.DealDestination.Slot3_Split1:
			this.Bet_Slot3_Display.HighlightDouble1();
			break;
		case CutsceneManager.DealDestination.Slot3_Split2:
			this.Bet_Slot3_Display.HighlightDouble2();
			break;
        default:
            Debug.LogError("Should not be in default case in DoubleForHand : " + currentDealDestination);
			break;
		}
	}
	/// <summary>
	/// Shows hand.betValue on the slot display for the hand's deal destination. With
	/// showOnlyOneValue true, a split half is shown alone. With false, it is shown next to the
	/// other half, and setValueForBothSplit also writes the same value into the other half.
	/// AnimeGameSplit uses that right after a split.
	/// </summary>
	public void SetBetForHand(Hand hand, bool showOnlyOneValue = true, bool setValueForBothSplit = false)
	{
		CutsceneManager.DealDestination currentDealDestination = hand.GetDealDestinationForHand();
		int currentBetValue = hand.betValue;
		// Unsplit destinations show one value in both branches; only split halves differ between
		// the two modes.
		if (showOnlyOneValue)
		{
			switch(currentDealDestination)
			{
			case CutsceneManager.DealDestination.Slot1:
				this.Bet_Slot1_Display.ShowOneValue(currentBetValue);
				break;
			case CutsceneManager.DealDestination.Slot1_Split1:
				this.Bet_Slot1_Display.ShowOnlySplit1(currentBetValue);
				break;
			case CutsceneManager.DealDestination.Slot1_Split2:
				this.Bet_Slot1_Display.ShowOnlySplit2(currentBetValue);
				break;
			case CutsceneManager.DealDestination.Slot2:
				this.Bet_Slot2_Display.ShowOneValue(currentBetValue);
				break;
			case CutsceneManager.DealDestination.Slot2_Split1:
				this.Bet_Slot2_Display.ShowOnlySplit1(currentBetValue);
				break;
			case CutsceneManager.DealDestination.Slot2_Split2:
				this.Bet_Slot2_Display.ShowOnlySplit2(currentBetValue);
				break;
			case CutsceneManager.DealDestination.Slot3:
				this.Bet_Slot3_Display.ShowOneValue(currentBetValue);
				break;
			case CutsceneManager.DealDestination.Slot3_Split1:
				this.Bet_Slot3_Display.ShowOnlySplit1(currentBetValue);
				break;
			case CutsceneManager.DealDestination.Slot3_Split2:
				this.Bet_Slot3_Display.ShowOnlySplit2(currentBetValue);
				break;
			default:
				Debug.LogError("Should not be in default case in SetBetForHand : " + currentDealDestination);
				break;
			}
		}
		else
		{
			switch(currentDealDestination)
			{
			case CutsceneManager.DealDestination.Slot1:
				this.Bet_Slot1_Display.ShowOneValue(currentBetValue);
				break;
			case CutsceneManager.DealDestination.Slot1_Split1:
				this.Bet_Slot1_Display.ShowSplit1(currentBetValue);
                // Used right after a split, when only the current half's bet is at hand, so both
                // halves get that same value.
                if(setValueForBothSplit)
                    this.Bet_Slot1_Display.ShowSplit2(currentBetValue);
				break;
			case CutsceneManager.DealDestination.Slot1_Split2:
				this.Bet_Slot1_Display.ShowSplit2(currentBetValue);
                if(setValueForBothSplit)
                    this.Bet_Slot1_Display.ShowSplit1(currentBetValue);
				break;
			case CutsceneManager.DealDestination.Slot2:
				this.Bet_Slot2_Display.ShowOneValue(currentBetValue);
				break;
			case CutsceneManager.DealDestination.Slot2_Split1:
				this.Bet_Slot2_Display.ShowSplit1(currentBetValue);
                if(setValueForBothSplit)
                    this.Bet_Slot2_Display.ShowSplit2(currentBetValue);
				break;
			case CutsceneManager.DealDestination.Slot2_Split2:
				this.Bet_Slot2_Display.ShowSplit2(currentBetValue);
                if(setValueForBothSplit)
                    this.Bet_Slot2_Display.ShowSplit1(currentBetValue);
				break;
			case CutsceneManager.DealDestination.Slot3:
				this.Bet_Slot3_Display.ShowOneValue(currentBetValue);
				break;
			case CutsceneManager.DealDestination.Slot3_Split1:
				this.Bet_Slot3_Display.ShowSplit1(currentBetValue);
                if(setValueForBothSplit)
                    this.Bet_Slot3_Display.ShowSplit2(currentBetValue);
				break;
			case CutsceneManager.DealDestination.Slot3_Split2:
				this.Bet_Slot3_Display.ShowSplit2(currentBetValue);
                if(setValueForBothSplit)
                    this.Bet_Slot3_Display.ShowSplit1(currentBetValue);
				break;
			default:
				Debug.LogError("Should not be in default case in SetBetForHand : " + currentDealDestination);
				break;
			}
		}
	}
	
	#endregion
    #endregion

    #region DestroyDelegates
    /// <summary>
    /// Removes the credit handler added in Start, so CreditsManager no longer calls into this
    /// destroyed object.
    /// </summary>
    void OnDestroy()
    {
        CreditsManager.manager.onCreditChanged -= UpdateTotalChipsLabel;
    }
    #endregion
}
