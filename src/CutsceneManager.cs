/*
 * Runs the blackjack table cutscenes, which pair hostess animation events with card and chip
 * movements. StartCutscene picks a sequence builder. Each builder fills eventsForHostress and
 * cardsToMoveToPosition in matching order, hands the events to HostessManager, then drops the
 * first event locally because that one is already playing. Each later HostessMediaResponseHasEnded
 * call pulls the next event and puts its card in the dealer's hand. CardShouldMoveToDestination
 * then sends that card to the table. When no events remain, CutsceneHasEnded resets the state and
 * notifies GameManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class CutsceneManager : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake to the most recent instance; every other manager reaches this component through
	/// it.
	/// </summary>
	public static CutsceneManager manager = null;

	public enum CutsceneType{ WELCOME, INVITATION_TO_BET, INITIAL_DEAL, CHECK_HOLE_CARD, DEAL_TO_SLOT1, DEAL_TO_SLOT2, DEAL_TO_SLOT3, DEALER_APPLAUSE_BLACKJACK, SPLIT_SLOT_1, SPLIT_SLOT_2, SPLIT_SLOT_3, DEAL_TO_DEALER, GIVE_CHIPS, TIP_TO_DEALER, NONE };

	/// <summary>
	/// Fade pair for the initial deal. The fade-out value is also reused for hole-card checks,
	/// dealer deals, chip giving and tips; each time it goes to TriggerSequenceOfTechnicalEvent.
	/// </summary>
	public float initialDealFadeInTime;
	public float initialDealFadeOutTime;
	/// <summary>
	/// Cap passed to CreateStackOfChips for winnings. Awake reports zero as an error, while a tip
	/// stack always uses a cap of 1.
	/// </summary>
	public int maxChipsForAnimation;
	public float dealFadeInTime;
	public float dealFadeOutTime;
	/// <summary>
	/// Translation and rotation arguments for StartTranslationBasedOnTime on normal deals; the
	/// split pair below is used only by StartSplitSlot.
	/// </summary>
	public float cardTranslationDealing;
	public float cardRotationDealing;
	public float cardTranslationSplit;
	public float cardRotationSplit;
	/// <summary>
	/// Parent transform that holds a card or chip stack while the hostess animation carries it.
	/// Held cards sit at its origin, turned 135 degrees about local forward; chip stacks are turned
	/// 90 degrees about x.
	/// </summary>
	public Transform transformOfBoneForCardDealing;
	/// <summary>
	/// The chip stack currently shown. It outlives a GIVE_CHIPS cutscene and is destroyed by
	/// CleanCardsPlayed, SkipCutscene, StartTipToDealer or the end of TIP_TO_DEALER.
	/// </summary>
	public GameObject gameObjectChipsGivenAtEnd;

	public CutsceneType currentCutScene;
	public enum DealDestination{Slot1, Slot1_Split1, Slot1_Split2, Slot2, Slot2_Split1, Slot2_Split2, Slot3, Slot3_Split1, Slot3_Split2, Dealer_Slot, None }
	/// <summary>
	/// Callers must set this before starting a DEAL_TO_SLOT cutscene. It selects which cards move,
	/// while the cutscene type only selects the hostess event.
	/// </summary>
	public DealDestination currentDealDestination;
	/// <summary>
	/// The sign selects the outcome: positive builds a chip stack and plays give-chips then win,
	/// negative plays lose, and zero starts nothing.
	/// </summary>
	public int totalOfChipsForAnimationGiveChips;
	/// <summary>
	/// Chip count for the tip stack built in StartTipToDealer.
	/// </summary>
	public int totalOfChipsForAnimationTipToDealer;
	
	private GameObject wavingHaloPrefab;
	
	/// <summary>
	/// Static, so animation events are added to the clips only by the first instance to run Start.
	/// Clips are shared assets, so a later instance adding them again would stack duplicate events.
	/// </summary>
	private static bool hasBeenInitialized = false;
	
	/// <summary>
	/// Inspector entry describing one animation event: the method name it calls, the clip it
	/// belongs to and its time in that clip.
	/// </summary>
	[System.Serializable]
	public class EventOnAnimClip
	{
		public string name;
		public AnimationClip clip;
		public float timeOfTrigger;
	}
	public Animation animationComponentForEvents;
	public List<EventOnAnimClip> eventsOnAnimClip;
	
	/// <summary>
	/// Queue of cards still to be dealt, kept parallel to eventsForHostress after its first entry
	/// is dropped. The head card is the one that CardShouldMoveToDestination releases next.
	/// </summary>
	private List<Card> cardsToMoveToPosition;
	/// <summary>
	/// Local mirror of the hostess events still to come; the head is the event about to play. When
	/// it is empty, the next media end finishes the cutscene.
	/// </summary>
	private List<HostessManager.EVENTTYPE> eventsForHostress;

	// SOUNDS
	private string soundToPlayKey;

	/// <summary>
	/// Resets the cutscene state to NONE and creates the queues before any other component's Start
	/// can call in. Inspector values are only reported as errors here, not corrected.
	/// </summary>
	void Awake() {
		manager = this;
		currentCutScene = CutsceneType.NONE;
		currentDealDestination = DealDestination.None;
		totalOfChipsForAnimationGiveChips = 0;
		
		cardsToMoveToPosition = new List<Card>();
		eventsForHostress = new List<HostessManager.EVENTTYPE>();

		if (initialDealFadeInTime < 0) Debug.LogError("initialDealFadeInTime is negative : "+initialDealFadeInTime);
		if (initialDealFadeOutTime < 0) Debug.LogError("initialDealFadeOutTime is negative : "+initialDealFadeOutTime);
		if (dealFadeInTime < 0) Debug.LogError("dealFadeInTime is negative : "+dealFadeInTime);
		if (dealFadeOutTime < 0) Debug.LogError("dealFadeOutTime is negative : "+dealFadeOutTime);
		if (maxChipsForAnimation == 0) Debug.LogError("maxChipsForAnimation is null");
	}
	
	/// <summary>
	/// Attaches AnimationEventRelay to the animated object and registers each configured event on
	/// its clip. The halo prefab is fetched here, so ChipsHasBeenGiven depends on Start having run.
	/// </summary>
	void Start() 
	{
		animationComponentForEvents.gameObject.AddComponent(typeof(AnimationEventRelay));
		foreach(EventOnAnimClip eventOnAnimClip in eventsOnAnimClip)
		{
			AnimationEvent newEvent = new AnimationEvent();
			newEvent.time = eventOnAnimClip.timeOfTrigger;
			newEvent.functionName = eventOnAnimClip.name;
			// RequireReceiver makes Unity log an error when no component on the animated object
			// handles the named function.
			newEvent.messageOptions = SendMessageOptions.RequireReceiver;
			// GetClip looks the clip up by name on this Animation component, so each configured
			// clip must also be registered there.
			if (!hasBeenInitialized)
				animationComponentForEvents.GetClip(eventOnAnimClip.clip.name).AddEvent(newEvent);
		}
		hasBeenInitialized=true;

		wavingHaloPrefab = PrefabsManager.manager.GetPrefab("WAVING_HALO");
	}
	
	/// <summary>
	/// Removes the leftover chip stack, then asks CardsAnimationManager to delete the table cards
	/// and reset the playground.
	/// </summary>
	public void CleanCardsPlayed()
	{
		if (gameObjectChipsGivenAtEnd != null)
		{
			Destroy(gameObjectChipsGivenAtEnd);
			gameObjectChipsGivenAtEnd = null;
		}

		CardsAnimationManager.manager.DeleteCardsOnPlayground();
		CardsAnimationManager.manager.ResetPlayground();
	}
	
	/// <summary>
	/// Finishes any active cutscene first, clears both queues and snaps every card into place, so
	/// each builder starts from a settled table. When cinematics are off, the card cutscenes are
	/// skipped at once through the same handler as the skip button.
	/// </summary>
	public void StartCutscene(CutsceneType cutsceneToPlay)
	{
		// SkipCutscene does not notify GameManager, so an interrupted cutscene never reports its
		// end.
		if (currentCutScene!=CutsceneType.NONE) SkipCutscene();
		currentCutScene=cutsceneToPlay;
		
		Debug.Log("StartCutscene called with : "+cutsceneToPlay);
		cardsToMoveToPosition.Clear();
		eventsForHostress.Clear();
		
		// Teleporting before the builder runs means cards still moving from earlier deals reach
		// their spots before new destinations are prepared.
		CardsAnimationManager.manager.TeleportAllCards();
		HostessManager.manager.SkipTechnicalEvent();

		switch(currentCutScene)
		{
		case CutsceneType.WELCOME:
			StartWelcome();
			break;
		case CutsceneType.INVITATION_TO_BET:
			HostessManager.manager.AddEvent(HostessManager.EVENTTYPE.INVITATION_TO_BET);
			break;
		case CutsceneType.INITIAL_DEAL:
			StartInitialDeal();
			break;
		case CutsceneType.CHECK_HOLE_CARD:
			StartCheckHoleCard();
			break;
		case CutsceneType.DEAL_TO_SLOT1:
			// Slots are numbered 0 to 2 for the hostess event; the cards come from
			// currentDealDestination, which can be a split hand.
			StartDealOnSlot(0, currentDealDestination);
			break;
		case CutsceneType.DEAL_TO_SLOT2:
			StartDealOnSlot(1, currentDealDestination);
			break;
		case CutsceneType.DEAL_TO_SLOT3:
			StartDealOnSlot(2, currentDealDestination);
			break;
		case CutsceneType.DEALER_APPLAUSE_BLACKJACK:
			HostessManager.manager.AddEvent(HostessManager.EVENTTYPE.DEALER_APPLAUSE_BLACKJACK);
			break;
		case CutsceneType.SPLIT_SLOT_1:
			StartSplitSlot(0);
			break;
		case CutsceneType.SPLIT_SLOT_2:
			StartSplitSlot(1);
			break;
		case CutsceneType.SPLIT_SLOT_3:
			StartSplitSlot(2);
			break;
		case CutsceneType.DEAL_TO_DEALER:
			StartDealToDealer();
			break;	
		case CutsceneType.GIVE_CHIPS:
			StartGivingChips();
			break;
		case CutsceneType.TIP_TO_DEALER:
			StartTipToDealer();
			break;		
		default : Debug.LogWarning("Should not be in default in StartCutscene : "+currentCutScene);
			break;
		}
		// GIVE_CHIPS, INVITATION_TO_BET and TIP_TO_DEALER still play with cinematics off.
		if (!OptionsManager.manager.isCinematicsOn)
		{
			switch(currentCutScene)
			{
			case CutsceneType.WELCOME:
			case CutsceneType.INITIAL_DEAL:
			case CutsceneType.CHECK_HOLE_CARD:
			case CutsceneType.DEAL_TO_SLOT1:
			case CutsceneType.DEAL_TO_SLOT2:
			case CutsceneType.DEAL_TO_SLOT3:
			case CutsceneType.SPLIT_SLOT_1:
			case CutsceneType.SPLIT_SLOT_2:
			case CutsceneType.SPLIT_SLOT_3:
			case CutsceneType.DEAL_TO_DEALER:
				InGameGUIManager.manager.SkipButtonPressed();
				break;
			case CutsceneType.GIVE_CHIPS:
			case CutsceneType.INVITATION_TO_BET:
			case CutsceneType.TIP_TO_DEALER:
				break;
			default : Debug.LogWarning("Should not be in default in StartCutscene : "+currentCutScene);
				break;
			}
		}
	}
	
	/// <summary>
	/// Cleans up according to the active type and cancels any pending delayed call of
	/// CutsceneHasEnded. Sets the state to NONE without the GameManager callbacks that a normal end
	/// triggers.
	/// </summary>
	public void SkipCutscene()
	{
		switch(currentCutScene)
		{
		case CutsceneType.WELCOME:
			cardsToMoveToPosition.Clear();
			eventsForHostress.Clear();
			CardsAnimationManager.manager.TeleportAllCards();
			HostessManager.manager.SkipTechnicalEvent();
			break;
		case CutsceneType.INVITATION_TO_BET:
			break;
		case CutsceneType.INITIAL_DEAL:
		case CutsceneType.CHECK_HOLE_CARD:
		case CutsceneType.SPLIT_SLOT_1:
		case CutsceneType.SPLIT_SLOT_2:
		case CutsceneType.SPLIT_SLOT_3:
			cardsToMoveToPosition.Clear();
			eventsForHostress.Clear();
			CardsAnimationManager.manager.TeleportAllCards();
			HostessManager.manager.SkipTechnicalEvent();
			break;
		// Deal-to-slot cutscenes do no teleport or queue clearing here; StartCutscene does both
		// right after whenever it is the caller.
		case CutsceneType.DEAL_TO_SLOT1:
		case CutsceneType.DEAL_TO_SLOT2:
		case CutsceneType.DEAL_TO_SLOT3:
		case CutsceneType.DEALER_APPLAUSE_BLACKJACK:
			break;
		case CutsceneType.DEAL_TO_DEALER:
			cardsToMoveToPosition.Clear();
			eventsForHostress.Clear();
			HostessManager.manager.SkipTechnicalEvent();
			CardsAnimationManager.manager.TeleportAllCards();
			break;
		case CutsceneType.GIVE_CHIPS:
			if (gameObjectChipsGivenAtEnd != null)
			{
				Destroy(gameObjectChipsGivenAtEnd);
				gameObjectChipsGivenAtEnd = null;
			}
			break;
		case CutsceneType.TIP_TO_DEALER:
			if (gameObjectChipsGivenAtEnd != null)
			{
				Destroy(gameObjectChipsGivenAtEnd);
				gameObjectChipsGivenAtEnd = null;
			}
			break;
		default : Debug.LogError("Should not be in default in SkipCutscene : "+currentCutScene);
			break;
		}
		// Cancels a delayed CutsceneHasEnded, if one was scheduled, so a skipped cutscene cannot
		// report its end later.
		CancelInvoke("CutsceneHasEnded");
		currentCutScene = CutsceneType.NONE;
	}
	
	/// <summary>
	/// Called when the hostess queue runs dry, or directly by StartSplitSlot. Only some types
	/// report back to GameManager.
	/// </summary>
	void CutsceneHasEnded()
	{
		Debug.Log("Cutscene "+currentCutScene+" has ended.");
		CutsceneType OldCutScene = currentCutScene;
		
		// Reset before notifying, so a GameManager callback that starts the next cutscene does not
		// make StartCutscene skip this finished one.
		currentCutScene = CutsceneType.NONE;
		switch(OldCutScene)
		{
		case CutsceneType.WELCOME:
			GameManager.manager.WelcomeAnimationHasEnded();
			break;
		case CutsceneType.INVITATION_TO_BET:
			break;
		case CutsceneType.INITIAL_DEAL:
			GameManager.manager.InitialDealingAnimationHasEnded();
			break;
		case CutsceneType.CHECK_HOLE_CARD:
			GameManager.manager.CheckHoleCardAnimationHasEnded();
			break;
		case CutsceneType.SPLIT_SLOT_1:
		case CutsceneType.SPLIT_SLOT_2:
		case CutsceneType.SPLIT_SLOT_3:
			break;
		case CutsceneType.DEALER_APPLAUSE_BLACKJACK:
			break;
		case CutsceneType.DEAL_TO_SLOT1:
		case CutsceneType.DEAL_TO_SLOT2:
		case CutsceneType.DEAL_TO_SLOT3:
			GameManager.manager.DealingAnimationHasEnded();
			break;	
		case CutsceneType.DEAL_TO_DEALER:
			GameManager.manager.DealingToDealerAnimationHasEnded();
			break;	
		case CutsceneType.GIVE_CHIPS:
			break;
		case CutsceneType.TIP_TO_DEALER:
			if (gameObjectChipsGivenAtEnd != null)
			{
				Destroy(gameObjectChipsGivenAtEnd);
				gameObjectChipsGivenAtEnd = null;
			}
			break;
		case CutsceneType.NONE:
			break;
		default:
			Debug.LogWarning("Should not be in default case in switch CutsceneHasEnded : "+OldCutScene);
			break;
		}
	}
	
	private void StartWelcome()
	{
		cardsToMoveToPosition.Clear();
		eventsForHostress.Clear();

		eventsForHostress.Add(HostessManager.EVENTTYPE.WELCOME);

		// WELCOME is the only event, so dropping it leaves the queue empty. The first media end
		// then finishes the cutscene.
		HostessManager.manager.TriggerSequenceOfTechnicalEvent(eventsForHostress, 0, 0);
		eventsForHostress.RemoveAt(0);
	}
	
	/// <summary>
	/// Queues two rounds: each player hand in hand order, then the dealer. For hands in slots 0 and
	/// 2 the events are NO_MORE_BETS, SLOT_1, SLOT_3, DEALER_NOT_LAST, SLOT_1, SLOT_3, HOLE (7).
	/// The cards are slot1[0], slot3[0], dealer[0], slot1[1], slot3[1], dealer[1] (6), which line
	/// up once NO_MORE_BETS is dropped.
	/// </summary>
	private void StartInitialDeal()
	{
		cardsToMoveToPosition.Clear();
		eventsForHostress.Clear();
		
		CardsAnimationManager.manager.InitialDeal();
		
		eventsForHostress.Add(HostessManager.EVENTTYPE.NO_MORE_BETS);

		// Relies on InitialDeal having placed at least two cards on each used slot and on the
		// dealer slot; index 0 is read in the first round and index 1 in the second.
		List<Hand> allHands = GameManager.manager.GetPlayerHands();

		foreach (Hand hand in allHands)
		{
			switch(hand.slotUsedIndex)
			{
			case 0:
				eventsForHostress.Add(HostessManager.EVENTTYPE.DEAL_ON_SLOT_1);
				cardsToMoveToPosition.Add(CardsAnimationManager.manager.GetCardsOnDealDesination(DealDestination.Slot1)[0].GetComponent(typeof(Card)) as Card);
				break;
				
			case 1:
				eventsForHostress.Add(HostessManager.EVENTTYPE.DEAL_ON_SLOT_2);
				cardsToMoveToPosition.Add(CardsAnimationManager.manager.GetCardsOnDealDesination(DealDestination.Slot2)[0].GetComponent(typeof(Card)) as Card);
				break;
				
			case 2:
				eventsForHostress.Add(HostessManager.EVENTTYPE.DEAL_ON_SLOT_3);
				cardsToMoveToPosition.Add(CardsAnimationManager.manager.GetCardsOnDealDesination(DealDestination.Slot3)[0].GetComponent(typeof(Card)) as Card);
				break;	
				
			// An unexpected slot index adds neither an event nor a card, so the two queues stay
			// aligned.
			default : Debug.LogError("Slot used should be 0, 1 or 2 but is : "+hand.slotUsedIndex);
				break;
			}
		}
		
		eventsForHostress.Add(HostessManager.EVENTTYPE.DEAL_NORMAL_CARD_FOR_DEALER_NOT_LAST);
		cardsToMoveToPosition.Add(CardsAnimationManager.manager.GetCardsOnDealDesination(DealDestination.Dealer_Slot)[0].GetComponent(typeof(Card)) as Card);
		
		foreach (Hand hand in allHands)
		{
			switch(hand.slotUsedIndex)
			{
			case 0:
				eventsForHostress.Add(HostessManager.EVENTTYPE.DEAL_ON_SLOT_1);
				cardsToMoveToPosition.Add(CardsAnimationManager.manager.GetCardsOnDealDesination(DealDestination.Slot1)[1].GetComponent(typeof(Card)) as Card);
				break;
				
			case 1:
				eventsForHostress.Add(HostessManager.EVENTTYPE.DEAL_ON_SLOT_2);
				cardsToMoveToPosition.Add(CardsAnimationManager.manager.GetCardsOnDealDesination(DealDestination.Slot2)[1].GetComponent(typeof(Card)) as Card);
				break;
				
			case 2:
				eventsForHostress.Add(HostessManager.EVENTTYPE.DEAL_ON_SLOT_3);
				cardsToMoveToPosition.Add(CardsAnimationManager.manager.GetCardsOnDealDesination(DealDestination.Slot3)[1].GetComponent(typeof(Card)) as Card);
				break;	
				
			default : Debug.LogError("Slot used should be 0, 1 or 2 but is : "+hand.slotUsedIndex);
				break;
			}
		}

		eventsForHostress.Add(HostessManager.EVENTTYPE.DEAL_HOLE_CARD_FOR_DEALER);
		cardsToMoveToPosition.Add(CardsAnimationManager.manager.GetCardsOnDealDesination(DealDestination.Dealer_Slot)[1].GetComponent(typeof(Card)) as Card);

		// Dropping the first event here is what keeps the head of eventsForHostress on the event
		// whose card is the head of cardsToMoveToPosition.
		HostessManager.manager.TriggerSequenceOfTechnicalEvent(eventsForHostress, initialDealFadeInTime, initialDealFadeOutTime);
		eventsForHostress.RemoveAt(0);
	}
	
	/// <summary>
	/// On a dealer blackjack, the face-up dealer card starts moving at once. In both cases the hole
	/// card is the only queued card, and the single event is dropped right away.
	/// </summary>
	private void StartCheckHoleCard()
	{
		cardsToMoveToPosition.Clear();
		eventsForHostress.Clear();
		
		if (Hand.IsCardsListBlackjack(GameManager.manager.GetDealerCards(-1)))
		{
			CardsAnimationManager.manager.PrepareDealerBlackJack();
			(CardsAnimationManager.manager.GetCardsOnDealDesination(DealDestination.Dealer_Slot)[0].GetComponent(typeof(Card)) as Card).StartTranslationBasedOnTime(cardTranslationDealing, cardRotationDealing);
			eventsForHostress.Add(HostessManager.EVENTTYPE.CHECK_HOLE_CARD_BLACKJACK);
		}
		else
		{
			eventsForHostress.Add(HostessManager.EVENTTYPE.CHECK_HOLE_CARD_NO_BLACKJACK);
		}
		// The hole card is put in hand here rather than in HostessMediaResponseHasEnded, because
		// its event is the first one and is dropped before any media end.
		cardsToMoveToPosition.Add(CardsAnimationManager.manager.GetCardsOnDealDesination(DealDestination.Dealer_Slot)[1].GetComponent(typeof(Card)) as Card);
		
		cardsToMoveToPosition[0].transform.parent = transformOfBoneForCardDealing;
		cardsToMoveToPosition[0].transform.localPosition = Vector3.zero;
		cardsToMoveToPosition[0].transform.localEulerAngles = Vector3.zero;
		cardsToMoveToPosition[0].transform.RotateAroundLocal(Vector3.forward, 135);
		
		HostessManager.manager.TriggerSequenceOfTechnicalEvent(eventsForHostress, 0.0f, initialDealFadeOutTime);
		eventsForHostress.RemoveAt(0);
	}
	
	/// <summary>
	/// Every card already on the destination except the last is sent straight to its place; the
	/// last one is dealt by the hostess. With three cards on Slot2_Split1, cards 0 and 1 translate
	/// now and card 2 is queued.
	/// </summary>
	private void StartDealOnSlot(int indexOfSlot, DealDestination dealDestination)
	{
		cardsToMoveToPosition.Clear();
		eventsForHostress.Clear();
		
		CardsAnimationManager.manager.PrepareDealOnSlot(dealDestination);
		
		List<GameObject> cardsToMove = CardsAnimationManager.manager.GetCardsOnDealDesination(dealDestination);
		for (int i=0; i<cardsToMove.Count - 1; i++)
		{
			Card.GetCardComponentIn(cardsToMove[i]).StartTranslationBasedOnTime(cardTranslationDealing, cardRotationDealing);
		}
		cardsToMoveToPosition.Add(Card.GetCardComponentIn(cardsToMove[cardsToMove.Count-1]));
		
		// After the leading transition is dropped, the slot event is the head. Its card goes into
		// the hand when that transition ends, and the closing transition finishes the cutscene.
		eventsForHostress.Add(HostessManager.EVENTTYPE.IDLE_TO_CARDS_TRANSITION);
		switch(indexOfSlot)
		{
		case 0: 
			eventsForHostress.Add(HostessManager.EVENTTYPE.DEAL_ON_SLOT_1);
			break;
			
		case 1: 
			eventsForHostress.Add(HostessManager.EVENTTYPE.DEAL_ON_SLOT_2);
			break;
		case 2: 
			eventsForHostress.Add(HostessManager.EVENTTYPE.DEAL_ON_SLOT_3);
			break;
			
		default : Debug.LogError("Slot used should be 0, 1 or 2 but is : "+indexOfSlot);	
			break;
		}
		eventsForHostress.Add(HostessManager.EVENTTYPE.CARDS_TO_IDLE_TRANSITION);
		
		HostessManager.manager.TriggerSequenceOfTechnicalEvent(eventsForHostress, dealFadeInTime, dealFadeOutTime);
		eventsForHostress.RemoveAt(0);
	}
	
	/// <summary>
	/// Only sets split destinations and starts the first card of each split moving, then ends
	/// immediately with no hostess sequence. Queues were already cleared by StartCutscene.
	/// </summary>
	private void StartSplitSlot(int indexOfSlot)
	{
		CardsAnimationManager.manager.SetDestinationsForSplittingSlot(indexOfSlot);
		switch(indexOfSlot)
		{
		case 0:
			(CardsAnimationManager.manager.GetCardsOnDealDesination(DealDestination.Slot1_Split1)[0].GetComponent(typeof(Card)) as Card).StartTranslationBasedOnTime(cardTranslationSplit, cardRotationSplit);
			(CardsAnimationManager.manager.GetCardsOnDealDesination(DealDestination.Slot1_Split2)[0].GetComponent(typeof(Card)) as Card).StartTranslationBasedOnTime(cardTranslationSplit, cardRotationSplit);
			break;
		case 1:
			(CardsAnimationManager.manager.GetCardsOnDealDesination(DealDestination.Slot2_Split1)[0].GetComponent(typeof(Card)) as Card).StartTranslationBasedOnTime(cardTranslationSplit, cardRotationSplit);
			(CardsAnimationManager.manager.GetCardsOnDealDesination(DealDestination.Slot2_Split2)[0].GetComponent(typeof(Card)) as Card).StartTranslationBasedOnTime(cardTranslationSplit, cardRotationSplit);
			break;
		case 2:
			(CardsAnimationManager.manager.GetCardsOnDealDesination(DealDestination.Slot3_Split1)[0].GetComponent(typeof(Card)) as Card).StartTranslationBasedOnTime(cardTranslationSplit, cardRotationSplit);
			(CardsAnimationManager.manager.GetCardsOnDealDesination(DealDestination.Slot3_Split2)[0].GetComponent(typeof(Card)) as Card).StartTranslationBasedOnTime(cardTranslationSplit, cardRotationSplit);
			break;
		default : Debug.LogError("Should not be in default case in StartSplitSlot : "+indexOfSlot);
			break;
		}
		CutsceneHasEnded();
	}

	/// <summary>
	/// The dealer's first card moves straight away. The hole card is queued first and held in hand
	/// up front, with the show sound pending for its release.
	/// </summary>
	private void StartDealToDealer()
	{
		cardsToMoveToPosition.Clear();
		eventsForHostress.Clear();
		
		CardsAnimationManager.manager.PrepareDealToDealer();

		(CardsAnimationManager.manager.GetCardsOnDealDesination(DealDestination.Dealer_Slot)[0].GetComponent(typeof(Card)) as Card).StartTranslationBasedOnTime(cardTranslationDealing, cardRotationDealing);
		cardsToMoveToPosition.Add(CardsAnimationManager.manager.GetCardsOnDealDesination(DealDestination.Dealer_Slot)[1].GetComponent(typeof(Card)) as Card);

		soundToPlayKey = "SND_CARD_SHOW_1";
		
		// Extra dealer cards follow the hole card. With 4 dealer cards the loop runs once (i <
		// 4-2-1) to queue card 2, then card 3 is queued with the final-card event. That gives 3
		// cards against 3 events, and 2 events remain once the first is dropped.
		if (GameManager.manager.GetDealerCards(-1).Count > 2)
		{
			eventsForHostress.Add(HostessManager.EVENTTYPE.RETURN_HOLE_CARD_NOT_LAST);
			for (int i=0; i<GameManager.manager.GetDealerCards(-1).Count-2-1; i++)
			{
				eventsForHostress.Add(HostessManager.EVENTTYPE.DEAL_NORMAL_CARD_FOR_DEALER_NOT_LAST);
				cardsToMoveToPosition.Add(CardsAnimationManager.manager.GetCardsOnDealDesination(DealDestination.Dealer_Slot)[2+i].GetComponent(typeof(Card)) as Card);
			}
			eventsForHostress.Add(HostessManager.EVENTTYPE.DEAL_NORMAL_CARD_FOR_DEALER);
			cardsToMoveToPosition.Add(CardsAnimationManager.manager.GetCardsOnDealDesination(DealDestination.Dealer_Slot)[GameManager.manager.GetDealerCards(-1).Count-1].GetComponent(typeof(Card)) as Card);

		}
		else
		{
			eventsForHostress.Add(HostessManager.EVENTTYPE.RETURN_HOLE_CARD);
		}
		
		// The first queued card is placed in hand now because its event is dropped below before
		// any media end could place it.
		cardsToMoveToPosition[0].transform.parent = transformOfBoneForCardDealing;
		cardsToMoveToPosition[0].transform.localPosition = Vector3.zero;
		cardsToMoveToPosition[0].transform.localEulerAngles = Vector3.zero;
		cardsToMoveToPosition[0].transform.RotateAroundLocal(Vector3.forward, 135);
		
		HostessManager.manager.TriggerSequenceOfTechnicalEvent(eventsForHostress, 0.0f, initialDealFadeOutTime);
		eventsForHostress.RemoveAt(0);

	}

	/// <summary>
	/// The card queue is not touched here; StartCutscene cleared it, so media ends only drain
	/// events.
	/// </summary>
	private void StartGivingChips()
	{
		eventsForHostress.Clear();

		if (totalOfChipsForAnimationGiveChips>0)
		{
			GameManager.BetInterval currentBetInterval = GameManager.manager.GetCurrentBetInterval();
			gameObjectChipsGivenAtEnd = ChipsManager.manager.CreateStackOfChips(totalOfChipsForAnimationGiveChips, currentBetInterval.chip1Value, currentBetInterval.chip2Value, currentBetInterval.chip3Value, currentBetInterval.chip4Value, maxChipsForAnimation);
			Transform theTransform = gameObjectChipsGivenAtEnd.transform;
			theTransform.parent = transformOfBoneForCardDealing;
			theTransform.localPosition = Vector3.zero;
			// Chips are turned 90 degrees about x, unlike cards, which get the 135 degree turn
			// about forward.
			theTransform.localEulerAngles = new Vector3(90, 0, 0);
			eventsForHostress.Add(HostessManager.EVENTTYPE.DEALER_GIVE_CHIPS);
			eventsForHostress.Add(HostessManager.EVENTTYPE.WIN);
		}
		else if (totalOfChipsForAnimationGiveChips<0)
		{
			eventsForHostress.Add(HostessManager.EVENTTYPE.LOSE);
		}

		// With a zero total nothing is queued and no hostess sequence starts.
		if (eventsForHostress.Count>0)
		{
			HostessManager.manager.TriggerSequenceOfTechnicalEvent(eventsForHostress, 0, initialDealFadeOutTime);
			eventsForHostress.RemoveAt(0);

		}
	}

	/// <summary>
	/// Replaces any stack left from giving chips with a tip stack capped at one displayed chip. The
	/// lone event is dropped at once, so the first media end finishes the cutscene and destroys the
	/// stack.
	/// </summary>
	private void StartTipToDealer()
	{
		eventsForHostress.Clear();

		if (gameObjectChipsGivenAtEnd != null)
		{
			Destroy(gameObjectChipsGivenAtEnd);
			gameObjectChipsGivenAtEnd = null;
		}

		GameManager.BetInterval currentBetInterval = GameManager.manager.GetCurrentBetInterval();
		gameObjectChipsGivenAtEnd = ChipsManager.manager.CreateStackOfChips(totalOfChipsForAnimationTipToDealer, currentBetInterval.chip1Value, currentBetInterval.chip2Value, currentBetInterval.chip3Value, currentBetInterval.chip4Value, 1);
		Transform theTransform = gameObjectChipsGivenAtEnd.transform;
		theTransform.parent = transformOfBoneForCardDealing;
		theTransform.localPosition = Vector3.zero;
		theTransform.localEulerAngles = new Vector3(90, 0, 0);

		eventsForHostress.Add(HostessManager.EVENTTYPE.TIP_TO_DEALER);
	
		HostessManager.manager.TriggerSequenceOfTechnicalEvent(eventsForHostress, 0, initialDealFadeOutTime);
		eventsForHostress.RemoveAt(0);
	}
	
	/// <summary>
	/// Called when a hostess media clip ends. The head event is the one about to play, so its card
	/// is moved into the hand and the sound for its release is chosen, before the event is
	/// consumed. An empty queue ends the cutscene.
	/// </summary>
	public void HostessMediaResponseHasEnded()
	{
		if (eventsForHostress.Count>0)
		{
			// Outcome cutscenes have no queued cards, so their events are only consumed.
			if (cardsToMoveToPosition.Count>0 && cardsToMoveToPosition[0]!=null)
			{
				// Deal events hold the card turned 135 degrees in hand; a returned hole card is
				// held unturned.
				if (eventsForHostress[0]==HostessManager.EVENTTYPE.DEAL_ON_SLOT_1
				    || eventsForHostress[0]==HostessManager.EVENTTYPE.DEAL_ON_SLOT_2
				    || eventsForHostress[0]==HostessManager.EVENTTYPE.DEAL_ON_SLOT_3
				    || eventsForHostress[0]==HostessManager.EVENTTYPE.DEAL_NORMAL_CARD_FOR_DEALER
				    || eventsForHostress[0]==HostessManager.EVENTTYPE.DEAL_NORMAL_CARD_FOR_DEALER_NOT_LAST
				    || eventsForHostress[0]==HostessManager.EVENTTYPE.DEAL_HOLE_CARD_FOR_DEALER)
				{
					cardsToMoveToPosition[0].transform.parent = transformOfBoneForCardDealing;
					cardsToMoveToPosition[0].transform.localPosition = Vector3.zero;
					cardsToMoveToPosition[0].transform.localEulerAngles = Vector3.zero;
					cardsToMoveToPosition[0].transform.RotateAroundLocal(Vector3.forward, 135);
				}
				else if (eventsForHostress[0]==HostessManager.EVENTTYPE.RETURN_HOLE_CARD)
				{
					cardsToMoveToPosition[0].transform.parent = transformOfBoneForCardDealing;
					cardsToMoveToPosition[0].transform.localPosition = Vector3.zero;
					cardsToMoveToPosition[0].transform.localEulerAngles = Vector3.zero;
				}
				
				// The sound key is read once by the next CardShouldMoveToDestination call and then
				// cleared.
				if (eventsForHostress[0]==HostessManager.EVENTTYPE.DEAL_ON_SLOT_1
				    || eventsForHostress[0]==HostessManager.EVENTTYPE.DEAL_ON_SLOT_2
				    || eventsForHostress[0]==HostessManager.EVENTTYPE.DEAL_ON_SLOT_3
				    || eventsForHostress[0]==HostessManager.EVENTTYPE.DEAL_HOLE_CARD_FOR_DEALER)
				{
					soundToPlayKey = "SND_CARD_SLIDE";
				}
				else if (eventsForHostress[0]==HostessManager.EVENTTYPE.DEAL_NORMAL_CARD_FOR_DEALER
				         || eventsForHostress[0]==HostessManager.EVENTTYPE.DEAL_NORMAL_CARD_FOR_DEALER_NOT_LAST)
				{
					soundToPlayKey = "SND_CARD_SHOW_1";
				}
				else if (eventsForHostress[0]==HostessManager.EVENTTYPE.RETURN_HOLE_CARD)
				{
					soundToPlayKey = "SND_CARD_SHOW_2";
				}
			}
			eventsForHostress.RemoveAt(0);
		}
		else
		{
			CutsceneHasEnded();
		}
	}
	
	/// <summary>
	/// The function an animation event can name to release the held card. It detaches the card,
	/// starts its timed move, plays any pending sound once and consumes the card. GameManager is
	/// notified even when no card is queued.
	/// </summary>
	public void CardShouldMoveToDestination()
	{
		GameManager.manager.CardHasBeenDealtToSlot();
		if (cardsToMoveToPosition.Count>0)
		{
			if (cardsToMoveToPosition[0]!=null)
			{
				cardsToMoveToPosition[0].transform.parent = null;
				cardsToMoveToPosition[0].StartTranslationBasedOnTime(cardTranslationDealing, cardRotationDealing);
			}

			if (!string.IsNullOrEmpty(soundToPlayKey))
			{
				SoundsManager.manager.PlaySound(soundToPlayKey);
				soundToPlayKey = string.Empty;
			}

			// Removed even if the entry was null, so the next call moves on to the following card.
			cardsToMoveToPosition.RemoveAt(0);
		}
		else
		{
			Debug.LogWarning("On ne devrait pas appeler CardShouldMoveToDestination() sans qu'il y ait de cartes à déplacer" );
		}
	}
	
	/// <summary>
	/// Releases the chip stack from the hand into the world, plays the chip sound and attaches a
	/// waving halo at the stack's origin with unit scale.
	/// </summary>
	public void ChipsHasBeenGiven()
	{
		if (gameObjectChipsGivenAtEnd!=null)
		{
			gameObjectChipsGivenAtEnd.transform.parent = null;
			SoundsManager.manager.PlaySound("SND_CHIPS");
			
			GameObject go = Instantiate(wavingHaloPrefab) as GameObject;
			Transform theTransform = go.transform;
			theTransform.parent = gameObjectChipsGivenAtEnd.transform;
			theTransform.localPosition = Vector3.zero;
			theTransform.localEulerAngles = Vector3.zero;
			theTransform.localScale = Vector3.one;
		}
	}
}
