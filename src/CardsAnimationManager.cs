/*
 * Moves the 3D card objects of a blackjack table between a spawn point and fan layouts (Eventail)
 * for three player slots, their two split hands each, and the dealer. Each layout is paired with a
 * list of the card objects it holds, and the two switch helpers map a
 * CutsceneManager.DealDestination to that pair. InitialDeal resets the table and deals two cards
 * per hand plus two for the dealer. The other Prepare methods resize a fan and give every card in
 * it a new destination. Cards only get a target through SetDestination; TeleportAllCards snaps
 * them there at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardsAnimationManager : MonoBehaviour {
	
	/// <summary>
	/// Static handle set in Awake; the last instance to wake wins.
	/// </summary>
	public static CardsAnimationManager manager;
	
	public Transform	spawnPointForCards;
	/// <summary>
	/// Spawn pose is cached in Awake, so moving spawnPointForCards later does not change where new
	/// cards appear.
	/// </summary>
	Vector3				spawnPointForCardsPosition;
	Quaternion			spawnPointForCardsRotation;
	
	//Hand1
	public Eventail	EventailSlot1;
	public Eventail	EventailSlot1Split1;
	public Eventail	EventailSlot1Split2;
	
	//Hand2
	public Eventail	EventailSlot2;
	public Eventail	EventailSlot2Split1;
	public Eventail	EventailSlot2Split2;
	
	//Hand3
	public Eventail	EventailSlot3;
	public Eventail	EventailSlot3Split1;
	public Eventail	EventailSlot3Split2;
	
	//Dealer
	public Eventail	EventailDealer;
	
	//HoleCard
	public Transform	HoleCardPlaceholder;
	
	/// <summary>
	/// Each list holds the card objects on the matching Eventail, in fan order, so an index in the
	/// list is the fan position the card was sent to.
	/// </summary>
	List<GameObject> CardsOnSlot1;
	List<GameObject> CardsOnSlot1Split1;
	List<GameObject> CardsOnSlot1Split2;
	
	List<GameObject> CardsOnSlot2;
	List<GameObject> CardsOnSlot2Split1;
	List<GameObject> CardsOnSlot2Split2;
	
	List<GameObject> CardsOnSlot3;
	List<GameObject> CardsOnSlot3Split1;
	List<GameObject> CardsOnSlot3Split2;
	
	List<GameObject> CardsOfDealer;
	
	/// <summary>
	/// Template for every card this class creates; it is null until Start has run.
	/// </summary>
	GameObject	cardPrefab;
	
	//------------------------------------------------------------------------------
	void Awake() {
		// The lists are created here, before any Start, so other components may call into this
		// manager from their own Start.
		manager = this;
		
		spawnPointForCardsPosition = spawnPointForCards.position;
		spawnPointForCardsRotation = spawnPointForCards.rotation;
		
		CardsOnSlot1			= new List<GameObject>();
		CardsOnSlot1Split1		= new List<GameObject>();
		CardsOnSlot1Split2		= new List<GameObject>();
		
		CardsOnSlot2			= new List<GameObject>();
		CardsOnSlot2Split1		= new List<GameObject>();
		CardsOnSlot2Split2		= new List<GameObject>();
		
		CardsOnSlot3			= new List<GameObject>();
		CardsOnSlot3Split1		= new List<GameObject>();
		CardsOnSlot3Split2		= new List<GameObject>();
		
		CardsOfDealer			= new List<GameObject>();
	}
	
	//------------------------------------------------------------------------------
	void Start() {
		// Unity runs every Awake before any Start, so reading the prefab here lets another
		// component's Awake have run first.
		cardPrefab = PrefabsManager.manager.GetPrefab("CARD_3D");
	}
	
	/// <summary>
	/// Destroys every card object on the table and empties all ten lists; fan sizes are left
	/// unchanged.
	/// </summary>
	public void DeleteCardsOnPlayground(){
		DeleteGameObjectsInList(CardsOnSlot1);
		DeleteGameObjectsInList(CardsOnSlot1Split1);
		DeleteGameObjectsInList(CardsOnSlot1Split2);
		
		DeleteGameObjectsInList(CardsOnSlot2);
		DeleteGameObjectsInList(CardsOnSlot2Split1);
		DeleteGameObjectsInList(CardsOnSlot2Split2);
		
		DeleteGameObjectsInList(CardsOnSlot3);
		DeleteGameObjectsInList(CardsOnSlot3Split1);
		DeleteGameObjectsInList(CardsOnSlot3Split2);
		
		DeleteGameObjectsInList(CardsOfDealer);
	}
	
	/// <summary>
	/// Clears one destination only, using the same mapping as GetCardsOnDealDesination, including
	/// its fallback to slot 1 on an unknown value.
	/// </summary>
	public void DeleteCardsOnSlot(CutsceneManager.DealDestination destination){
		DeleteGameObjectsInList(GetCardsOnDealDesination(destination));
	}
	
	private void DeleteGameObjectsInList(List<GameObject> list) {
		foreach(GameObject go in list){
			Destroy(go);
		}
		// Unity's Destroy takes effect later, so the list is emptied here to drop references to
		// objects that are about to go away.
		list.Clear();
	}
	
	//------------------------------------------------------------------------------
	public void ResetPlayground() {
		// Player fans go back to two positions and the dealer fan to one, the layout InitialDeal
		// deals into.
		EventailSlot1.SetNumberOfCards(2);
		EventailSlot1Split1.SetNumberOfCards(2);
		EventailSlot1Split2.SetNumberOfCards(2);
		
		EventailSlot2.SetNumberOfCards(2);
		EventailSlot2Split1.SetNumberOfCards(2);
		EventailSlot2Split2.SetNumberOfCards(2);
		
		EventailSlot3.SetNumberOfCards(2);
		EventailSlot3Split1.SetNumberOfCards(2);
		EventailSlot3Split2.SetNumberOfCards(2);
		
		EventailDealer.SetNumberOfCards(1);
		
		// Clearing only forgets the objects; it does not destroy them, so a caller that wants them
		// gone runs DeleteCardsOnPlayground first.
		CardsOnSlot1.Clear();
		CardsOnSlot1Split1.Clear();
		CardsOnSlot1Split2.Clear();
		
		CardsOnSlot2.Clear();
		CardsOnSlot2Split1.Clear();
		CardsOnSlot2Split2.Clear();
		
		CardsOnSlot3.Clear();
		CardsOnSlot3Split1.Clear();
		CardsOnSlot3Split2.Clear();
		
		CardsOfDealer.Clear();
	}
	
	/// <summary>
	/// Needs Start to have run for cardPrefab, at least two dealer cards, and at least two cards in
	/// every player hand; indices 0 and 1 are read without checks.
	/// </summary>
	public void InitialDeal() 
	{
		ResetPlayground();
		
		//Cartes dealer
		List<Card.LOGCARD>	dealerCards		= GameManager.manager.GetDealerCards(-1);
		
		//Visible
		GameObject currentCardClone						= (GameObject)Instantiate(cardPrefab, spawnPointForCardsPosition, spawnPointForCardsRotation);
		CardsOfDealer.Add(currentCardClone);
		Card.GetCardComponentIn(currentCardClone).Init(dealerCards[0]);
		Card.GetCardComponentIn(currentCardClone).SetDestination(EventailDealer.GetTransform(0));
		currentCardClone.name = "DealerCard" + Card.GetSuffixNameOfLogCard(dealerCards[0]);
		
		//Hole card
		currentCardClone												= (GameObject)Instantiate(cardPrefab, spawnPointForCardsPosition, spawnPointForCardsRotation);
		CardsOfDealer.Add(currentCardClone);
		Card.GetCardComponentIn(currentCardClone).Init(dealerCards[1]);
		// The second dealer card goes to the hole card placeholder, not the dealer fan, which has
		// one position after ResetPlayground.
		Card.GetCardComponentIn(currentCardClone).SetDestination(HoleCardPlaceholder);
		currentCardClone.name = "DealerCard" + Card.GetSuffixNameOfLogCard(dealerCards[1]);
		
		List<Hand> playerHands	= GameManager.manager.GetPlayerHands();
		for (int i = 0; i < playerHands.Count; i++) {
			
			GameObject currentCardClone1	= (GameObject)Instantiate(cardPrefab, spawnPointForCardsPosition, spawnPointForCardsRotation);
			GameObject currentCardClone2	= (GameObject)Instantiate(cardPrefab, spawnPointForCardsPosition, spawnPointForCardsRotation);
			Card.GetCardComponentIn(currentCardClone1).Init(playerHands[i].cardsInHand[0]);
			Card.GetCardComponentIn(currentCardClone2).Init(playerHands[i].cardsInHand[1]);
			currentCardClone1.name = "PlayerCard" + Card.GetSuffixNameOfLogCard(playerHands[i].cardsInHand[0]);
			currentCardClone2.name = "PlayerCard" + Card.GetSuffixNameOfLogCard(playerHands[i].cardsInHand[1]);
			
			// Defaults keep the variables assigned; an unexpected slotUsedIndex logs an error and
			// the two cards are then placed on slot 1.
			Eventail eventailToUse							= EventailSlot1;
			List<GameObject> listToStoreCardInto			= CardsOnSlot1;
			switch (playerHands[i].slotUsedIndex) {
			case 0:
				eventailToUse			= EventailSlot1;
				listToStoreCardInto		= CardsOnSlot1;
				break;
			case 1:
				eventailToUse			= EventailSlot2;
				listToStoreCardInto		= CardsOnSlot2;
				break;
			case 2:
				eventailToUse			= EventailSlot3;
				listToStoreCardInto		= CardsOnSlot3;
				break;
			default:
				Debug.LogError("Slot used should be 0, 1 or 2 but is : "+playerHands[i].slotUsedIndex);
				break;
			}
			
			Card.GetCardComponentIn(currentCardClone1).SetDestination(eventailToUse.GetTransform(0));
			Card.GetCardComponentIn(currentCardClone2).SetDestination(eventailToUse.GetTransform(1));
			// Adding first card then second keeps list order equal to fan positions 0 and 1.
			listToStoreCardInto.Add(currentCardClone1);
			listToStoreCardInto.Add(currentCardClone2);
		}
	}
	
	/// <summary>
	/// Splits the two cards of slot index 0, 1 or 2 into its two split fans. For slot 1 holding [A,
	/// B], B moves to Split1 and A to Split2, each at fan position 0. The two RemoveAt(0) calls
	/// then empty the original list, so it must hold exactly two cards for that to leave it empty.
	/// </summary>
	public void SetDestinationsForSplittingSlot(int index)
	{
		switch (index)
		{
			case 0:
				EventailSlot1Split1.SetNumberOfCards(1);
				EventailSlot1Split2.SetNumberOfCards(1);
				Card.GetCardComponentIn(CardsOnSlot1[1]).SetDestination(EventailSlot1Split1.GetTransform(0));
				Card.GetCardComponentIn(CardsOnSlot1[0]).SetDestination(EventailSlot1Split2.GetTransform(0));
				CardsOnSlot1Split1.Add(CardsOnSlot1[1]);
				CardsOnSlot1Split2.Add(CardsOnSlot1[0]);
				CardsOnSlot1.RemoveAt(0);
				CardsOnSlot1.RemoveAt(0);
				break;
			case 1:
				EventailSlot2Split1.SetNumberOfCards(1);
				EventailSlot2Split2.SetNumberOfCards(1);
				Card.GetCardComponentIn(CardsOnSlot2[1]).SetDestination(EventailSlot2Split1.GetTransform(0));
				Card.GetCardComponentIn(CardsOnSlot2[0]).SetDestination(EventailSlot2Split2.GetTransform(0));
				CardsOnSlot2Split1.Add(CardsOnSlot2[1]);
				CardsOnSlot2Split2.Add(CardsOnSlot2[0]);
				CardsOnSlot2.RemoveAt(0);
				CardsOnSlot2.RemoveAt(0);
				break;
			case 2:
				EventailSlot3Split1.SetNumberOfCards(1);
				EventailSlot3Split2.SetNumberOfCards(1);
				Card.GetCardComponentIn(CardsOnSlot3[1]).SetDestination(EventailSlot3Split1.GetTransform(0));
				Card.GetCardComponentIn(CardsOnSlot3[0]).SetDestination(EventailSlot3Split2.GetTransform(0));
				CardsOnSlot3Split1.Add(CardsOnSlot3[1]);
				CardsOnSlot3Split2.Add(CardsOnSlot3[0]);
				CardsOnSlot3.RemoveAt(0);
				CardsOnSlot3.RemoveAt(0);
				break;
			
			default:
				Debug.LogError("Should not be in default case in SetDestinationsForSplittingSlot : " + index);
				break;
		}
	}
	
	/// <summary>
	/// Resizes the dealer fan to the dealer's card count and moves the first two dealer cards,
	/// including the hole card, into fan positions 0 and 1.
	/// </summary>
	public void PrepareDealerBlackJack() {
		EventailDealer.SetNumberOfCards(GameManager.manager.GetDealerCards(-1).Count);
		(manager.CardsOfDealer[0].GetComponent(typeof(Card)) as Card).SetDestination(EventailDealer.GetTransform(0));
		(manager.CardsOfDealer[1].GetComponent(typeof(Card)) as Card).SetDestination(EventailDealer.GetTransform(1));
	}
	
	/// <summary>
	/// Adds one new card to a player destination and re-lays out the whole fan.
	/// </summary>
	public void PrepareDealOnSlot(CutsceneManager.DealDestination dealDestination) {
		List<GameObject> cardsOnDealDestination				= GetCardsOnDealDesination(dealDestination);
		GameObject currentCardClone						= (GameObject)Instantiate(cardPrefab, spawnPointForCardsPosition, spawnPointForCardsRotation);
		
		// The list size before adding is the index of the new card in the current player hand.
		// With two cards already shown, cardsInHand[2], the third card, is created.
		Card.LOGCARD currentCard						= GameManager.manager.GetCurrentPlayerHand().cardsInHand[cardsOnDealDestination.Count];
		Card.GetCardComponentIn(currentCardClone).Init(currentCard);
		currentCardClone.name							= "PlayerCard" + Card.GetSuffixNameOfLogCard(currentCard);
		
		cardsOnDealDestination.Add(currentCardClone);
		
		Eventail eventail								= GetEventailForDealDestination(dealDestination);
		// The fan grows to the new count and every card, old and new, is re-targeted, because a
		// fan with more positions spaces them differently. With three cards, positions 0, 1 and 2
		// are used.
		eventail.SetNumberOfCards(cardsOnDealDestination.Count);
		
		for(int i=0; i<cardsOnDealDestination.Count; i++) {
			Card.GetCardComponentIn(cardsOnDealDestination[i]).SetDestination(eventail.GetTransform(i));
		}
	}
	
	/// <summary>
	/// Same fan resize and first two moves as PrepareDealerBlackJack, then creates objects for the
	/// dealer cards beyond the first two.
	/// </summary>
	public void PrepareDealToDealer() {
		EventailDealer.SetNumberOfCards(GameManager.manager.GetDealerCards(-1).Count);
		(manager.CardsOfDealer[0].GetComponent(typeof(Card)) as Card).SetDestination(EventailDealer.GetTransform(0));
		(manager.CardsOfDealer[1].GetComponent(typeof(Card)) as Card).SetDestination(EventailDealer.GetTransform(1));
		
		// Creates only the cards past index 1. With four dealer cards the loop runs for i = 0 and
		// 1, creating cards 2 and 3 and sending them to fan positions 2 and 3; with two cards it
		// does not run.
		for(int i=0; i<GameManager.manager.GetDealerCards(-1).Count-2; i++) {
			GameObject currentCardClone						= (GameObject)Instantiate(cardPrefab, spawnPointForCardsPosition, spawnPointForCardsRotation);
			Card.LOGCARD currentCard						= GameManager.manager.GetDealerCards(-1)[i+2];
			Card.GetCardComponentIn(currentCardClone).Init(currentCard);
			currentCardClone.name							= "DealerCard" + Card.GetSuffixNameOfLogCard(currentCard);
			CardsOfDealer.Add(currentCardClone);
			
			Card.GetCardComponentIn(currentCardClone).SetDestination(EventailDealer.GetTransform(i+2));
		}
	}
	
	/// <summary>
	/// Returns the live list, not a copy, so callers that add to or clear it change this manager's
	/// state.
	/// </summary>
	public List<GameObject> GetCardsOnDealDesination(CutsceneManager.DealDestination dealDestination) {
		List<GameObject> result	= CardsOnSlot1;
		switch (dealDestination) {
		case CutsceneManager.DealDestination.Slot1:
			result			= CardsOnSlot1;
			break;
		case CutsceneManager.DealDestination.Slot1_Split1:
			result			= CardsOnSlot1Split1;
			break;
		case CutsceneManager.DealDestination.Slot1_Split2:
			result			= CardsOnSlot1Split2;
			break;
		case CutsceneManager.DealDestination.Slot2:
			result			= CardsOnSlot2;
			break;
		case CutsceneManager.DealDestination.Slot2_Split1:
			result			= CardsOnSlot2Split1;
			break;
		case CutsceneManager.DealDestination.Slot2_Split2:
			result			= CardsOnSlot2Split2;
			break;
		case CutsceneManager.DealDestination.Slot3:
			result			= CardsOnSlot3;
			break;
		case CutsceneManager.DealDestination.Slot3_Split1:
			result			= CardsOnSlot3Split1;
			break;
		case CutsceneManager.DealDestination.Slot3_Split2:
			result			= CardsOnSlot3Split2;
			break;
			
		case CutsceneManager.DealDestination.Dealer_Slot:
			result			= CardsOfDealer;
			break;
		
		// An unknown destination logs an error and returns slot 1's list from the initial
		// assignment.
		default:
			Debug.LogError("Should not be in default case in GetCardsOnDealDestination : "+dealDestination.ToString());
			break;
		}
		
		return result;
	}
	
	/// <summary>
	/// Mirrors GetCardsOnDealDesination case for case; both must change together to keep each list
	/// paired with its fan.
	/// </summary>
	private Eventail GetEventailForDealDestination(CutsceneManager.DealDestination dealDestination) {
		Eventail result						= EventailSlot1;
		switch (dealDestination) {
		case CutsceneManager.DealDestination.Slot1:
			result			= EventailSlot1;
			break;
		case CutsceneManager.DealDestination.Slot1_Split1:
			result			= EventailSlot1Split1;
			break;
		case CutsceneManager.DealDestination.Slot1_Split2:
			result			= EventailSlot1Split2;
			break;
		case CutsceneManager.DealDestination.Slot2:
			result			= EventailSlot2;
			break;
		case CutsceneManager.DealDestination.Slot2_Split1:
			result			= EventailSlot2Split1;
			break;
		case CutsceneManager.DealDestination.Slot2_Split2:
			result			= EventailSlot2Split2;
			break;
		case CutsceneManager.DealDestination.Slot3:
			result			= EventailSlot3;
			break;
		case CutsceneManager.DealDestination.Slot3_Split1:
			result			= EventailSlot3Split1;
			break;
		case CutsceneManager.DealDestination.Slot3_Split2:
			result			= EventailSlot3Split2;
			break;
			
		case CutsceneManager.DealDestination.Dealer_Slot:
			result			= EventailDealer;
			break;
		
		default:
			Debug.LogError("Should not be in default case in GetEventailForDealDestination : "+dealDestination.ToString());
			break;
		}
		
		return result;
	}
	
	/// <summary>
	/// Snaps every tracked card to its current destination instead of waiting for it to travel
	/// there.
	/// </summary>
	public void TeleportAllCards() {
		TeleportCardsOfList(CardsOnSlot1);
		TeleportCardsOfList(CardsOnSlot1Split1);
		TeleportCardsOfList(CardsOnSlot1Split2);
		TeleportCardsOfList(CardsOnSlot2);
		TeleportCardsOfList(CardsOnSlot2Split1);
		TeleportCardsOfList(CardsOnSlot2Split2);
		TeleportCardsOfList(CardsOnSlot3);
		TeleportCardsOfList(CardsOnSlot3Split1);
		TeleportCardsOfList(CardsOnSlot3Split2);
		TeleportCardsOfList(CardsOfDealer);
	}
	
	private void TeleportCardsOfList(List<GameObject> list) {
		foreach(GameObject go in list) {
			// Detaching first makes the card a root object before it jumps, so no former parent's
			// transform applies to it.
			go.transform.parent				= null;
			Card.GetCardComponentIn(go).TeleportToDestination();
		}
	}
}
