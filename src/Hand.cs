///////////////////////////////////////////////////////////////////////////////////////////////////
// Hand
///////////////////////////////////////////////////////////////////////////////////////////////////
// This class describes a hand of a player with a list of cards, and current status of the hand 
// relative to a round of the game
///////////////////////////////////////////////////////////////////////////////////////////////////

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A Card.LOGCARD hand with its bet and its play flags. AddCard recomputes valueOfHand, softHand
/// and the bust state. CompareHandToDealersHand fills handResult, gain and realGain at settlement.
/// </summary>
public class Hand{

	public enum HandState {WAITING, BUSTED, LOSE, WIN, BLACKJACK_PUSH, BLACKJACK_WIN, PUSH}
	public enum InsuranceDecision {NO_DECISION,YES,NO}

	/// <summary>
	/// Order matters: Split moves the card at index 1 into the new hand, and GetLastCard reads the
	/// final entry.
	/// </summary>
	public List<Card.LOGCARD> cardsInHand;
	public bool 	isDoubled;
	public bool 	isSplitted;
	/// <summary>
	/// GetDealDestinationForHand maps values 0 to 2 to Slot1 to Slot3 and logs an error for
	/// anything else.
	/// </summary>
	public int 		slotUsedIndex;
	/// <summary>
	/// Only read when isSplitted is true. Split gives the original hand 1 and the new hand 0.
	/// </summary>
	public int 		splitIndex;
	public int 		betValue;
	/// <summary>
	/// Set to true by ValueOfHand when an ace is seen. ValueOfHand never sets it back to false.
	/// </summary>
	public bool 	containsAce;
	public bool		softHand;
	public int 		valueOfHand;
	/// <summary>
	/// Net result of the round: positive for a win, negative for a loss. For a plain win on a bet
	/// of 10, gain is 10 and realGain is 20, because realGain also counts the returned stake.
	/// </summary>
	public float	gain;
	public float	realGain;
	public InsuranceDecision insuranceDecision;
	public HandState handResult;
	
	public Hand(int betValueInitial, int slotUsedIndexForInit)
	{
		cardsInHand 	= new List<Card.LOGCARD>();
		isDoubled 		= false;
		isSplitted 		= false;	
		slotUsedIndex	= slotUsedIndexForInit;
		splitIndex		= 0;
		betValue 		= betValueInitial;
		containsAce 	= false;
		softHand		= false;
		valueOfHand		= 0;
		gain			= 0.0f;
		realGain		= 0.0f;
		insuranceDecision = InsuranceDecision.NO_DECISION;
		handResult		= HandState.WAITING;
	}
	
	public void AddCard(Card.LOGCARD newCard)
	{

		cardsInHand.Add(newCard);
		// Recomputes valueOfHand and softHand, and marks the hand BUSTED once the total goes over
		// 21.
		ValueOfHand();
	}

	public int NumberOfCards()
	{
		return cardsInHand.Count;
	}

	public Card.LOGCARD GetLastCard()
	{
		// Throws on an empty hand.
		return cardsInHand[cardsInHand.Count-1];
	}

	public string ListOfValueOfCards()
	{
		string tReturnedString = string.Empty;
		for(int tIndex = 0; tIndex < cardsInHand.Count; tIndex++)
		{
			tReturnedString += cardsInHand[tIndex].value.ToString() + " ";
		}
		// Trim drops the trailing separator. An empty hand gives an empty string.
		return tReturnedString.Trim();
	}

	// called by CutsceneManager to determine if hitting "SPLIT" is allowed
	public bool IsSplitAllowed()
	{
		// Compares the point values from Card.GetCardValue, not the card values themselves.
		return (!isSplitted && cardsInHand.Count ==2 && (Card.GetCardValue(cardsInHand[0]) == Card.GetCardValue(cardsInHand[1])));
	}

	// called by CutsceneManager to determine if hitting "Double" is allowed
	public bool IsDoubleAllowed()
	{
		// Uses the total after the ace adjustment, so a soft hand is judged by its higher total.
		return ((!isDoubled) && (cardsInHand.Count == 2) && (ValueOfHand() == 9 || ValueOfHand() == 10 || ValueOfHand() == 11));
	}

	public Hand Split()
	{
		// Built before the check, so a refused split still returns a new empty Hand with the same
		// bet and slot.
		Hand newHand = new Hand(betValue,slotUsedIndex);
		if (IsSplitAllowed())
		{
			isSplitted = true;
			splitIndex = 1;
			// a split Hand keeps the Insurance decision of its firstHand
			newHand.insuranceDecision = insuranceDecision;
			newHand.isSplitted = true;
			newHand.splitIndex = 0;
			// AddCard runs before RemoveAt, so index 1 still points at the card being moved.
			newHand.AddCard(cardsInHand[1]);
			cardsInHand.RemoveAt(1);
			// Recomputes the total for the single card left in this hand.
			ValueOfHand();
		}
		else
			Debug.LogError("Tried to split but it is not allowed.");

		return newHand;
	}

	public HandState CompareHandToDealersHand(List<Card.LOGCARD> dealersHand)
	{

		int tValueOfDealersHand = ValueOfCardsList(dealersHand);
		bool tDealerBlackJack = IsCardsListBlackjack(dealersHand);

		// Both values are reset, so calling this again for the same round gives the same figures.
		gain = 0.0f;
		realGain =0.0f;
		// compute insurance
		if (insuranceDecision == InsuranceDecision.YES)
		{
			if (tDealerBlackJack)
			{
				// Insurance pays 2:1. With a bet of 10 the insurance is 5: gain rises by 10, which
				// offsets the lost main bet, and realGain gets back 15 (10 plus the 5 stake).
				gain += betValue;
				realGain += betValue + GetInsuranceValue();
			}
			else 
			{
				gain -= GetInsuranceValue();
			}
		}
		// compute player hand
		if (valueOfHand > 21)
		{
			handResult = HandState.BUSTED;
			gain -= betValue;
		}
		else if ((valueOfHand < tValueOfDealersHand) && (tValueOfDealersHand <= 21))
		{
			handResult = HandState.LOSE;
			gain -= betValue;
		} 
		else if ((valueOfHand == 21) && (tValueOfDealersHand == 21) && (!IsBlackjack ()) && (tDealerBlackJack))
		{
			handResult = HandState.LOSE;
			gain -= betValue;
		}
		else if (IsBlackjack())
		{
			if (tDealerBlackJack)
			{
				handResult = HandState.BLACKJACK_PUSH;
				realGain += betValue;
			}
			else
			{
				handResult = HandState.BLACKJACK_WIN;
				// Pays 3:2. On a bet of 10, gain is 15 and realGain is 25.
				gain += betValue * 1.5f;
				realGain += betValue * 2.5f;
			}
		}
		else if (valueOfHand == tValueOfDealersHand)
		{
			handResult = HandState.PUSH;
			// A push returns only the stake, so gain stays 0.
			realGain += betValue;
		}
		else 
		{
			handResult = HandState.WIN;
			gain += betValue;
			realGain += 2 * betValue;
		}
		
		return handResult;
	}

	/// <summary>
	/// Adds up the card values, then counts one ace as 11 when that does not go over 21; two aces
	/// at 11 would always bust. Example: ace and 6 give 7, which becomes 17 soft. Ace, 6 and 9 give
	/// 16 hard.
	/// </summary>
	public int ValueOfHand()
	{
		valueOfHand = 0;
		
		for(int tIndex = 0; tIndex < cardsInHand.Count; tIndex++)
		{
			valueOfHand = valueOfHand + Card.GetCardValue(cardsInHand[tIndex]);
			if (cardsInHand[tIndex].value.Equals(Card.CARDVALUE.As))
			{
				containsAce = true;
			}
		}
		//gestion des as (valeur 11 plutot que 1), possible en une seule fois
		if ((valueOfHand <= 11) && (containsAce == true))
		{
			valueOfHand += 10;
			softHand = true;
		}
		else 
			softHand = false;
		
		if (valueOfHand > 21)
		{
			// Only ever sets BUSTED. Other results are set by CompareHandToDealersHand.
			handResult = HandState.BUSTED;
		}

		return valueOfHand;
	}

	public bool IsBlackjack()
	{
		// Reads the cached valueOfHand, which AddCard keeps current. A split hand can never be a
		// blackjack.
		return ((!isSplitted) && (valueOfHand == 21) && (cardsInHand.Count == 2)); 
	}

	public float GetInsuranceValue()
	{
		// Half the bet, for example 5.0 for a bet of 10.
		return betValue * 1.0f/2.0f;
	}

	public CutsceneManager.DealDestination GetDealDestinationForHand()
	{
		// Stays None when the slot or split index is out of range, with the error logged.
		CutsceneManager.DealDestination tHandDestination = CutsceneManager.DealDestination.None;
		int tSlotForHand = this.slotUsedIndex;
		int tSplitIndexForHand = this.splitIndex;
		bool tHandIsSplitted = this.isSplitted;
		
		switch (tSlotForHand)
		{
		case 0:
			if (tHandIsSplitted)
			{
				if (tSplitIndexForHand == 0)
				{
					tHandDestination = CutsceneManager.DealDestination.Slot1_Split1;
				}
				else if (tSplitIndexForHand == 1)
				{
					tHandDestination = CutsceneManager.DealDestination.Slot1_Split2;
				}
				else 
				{
					Debug.LogError("Should not be splitted with a wrong splitIndex in GetDealDestinationForHand() : slot = " + tSlotForHand + " ; split index = " + tSplitIndexForHand);
				}
			}
			else 
			{
				tHandDestination = CutsceneManager.DealDestination.Slot1;
			}
			break;
				
		case 1:
			
			if (tHandIsSplitted)
			{
				if (tSplitIndexForHand == 0)
				{
					tHandDestination = CutsceneManager.DealDestination.Slot2_Split1;
				}
				else if (tSplitIndexForHand == 1)
				{
					tHandDestination = CutsceneManager.DealDestination.Slot2_Split2;
				}
				else 
				{
					Debug.LogError("Should not be splitted with a wrong splitIndex in GetDealDestinationForHand() : slot = " + tSlotForHand + " ; split index = " + tSplitIndexForHand);
				}
			}
			else 
			{
				tHandDestination = CutsceneManager.DealDestination.Slot2;
			}
			break;
			
		case 2:
			if (tHandIsSplitted)
			{
				if (tSplitIndexForHand == 0)
				{
					tHandDestination = CutsceneManager.DealDestination.Slot3_Split1;
				}
				else if (tSplitIndexForHand == 1)
				{
					tHandDestination = CutsceneManager.DealDestination.Slot3_Split2;
				}
				else 
				{
					Debug.LogError("Should not be splitted with a wrong splitIndex in GetDealDestinationForHand() : slot = " + tSlotForHand + " ; split index = " + tSplitIndexForHand);
				}
			}
			else 
			{
				tHandDestination = CutsceneManager.DealDestination.Slot3;
			}
			break;
				
		default:
			Debug.LogError("Should not be in default case in GetDealDestinationForHand() : " + tSlotForHand);
			break;
		}

		return tHandDestination;
	}

	/// <summary>
	/// Same total rule as ValueOfHand, but for any list (such as the dealer's) and without touching
	/// this hand's fields.
	/// </summary>
	public static int ValueOfCardsList(List<Card.LOGCARD> cardsList)
	{
		int valueOfList  = 0;
		bool containsAce = false;
		for (int i = 0; i < cardsList.Count; i++)
		{
			valueOfList += Card.GetCardValue(cardsList[i]);
			if(cardsList[i].value.Equals(Card.CARDVALUE.As))
				containsAce = true;
		}
		if (valueOfList <= 11 && containsAce)
			valueOfList += 10;
		return valueOfList;
	}

	public static bool IsCardsListBlackjack(List<Card.LOGCARD> cardsList)
	{
		// Unlike IsBlackjack, this has no split check.
		return ((ValueOfCardsList(cardsList) == 21) && (cardsList.Count == 2));
	}

	/// <summary>
	/// True when an ace is being counted as 11, using the same rule as ValueOfHand.
	/// </summary>
	public static bool IsCardsListSoftHand(List<Card.LOGCARD> cardsList)
	{
		bool	tSoftHand 		= false;
		bool 	tContainsAce 	= false;
		int 	tValueOfHand 	= 0;

		for (int i = 0; i < cardsList.Count; i++)
		{
			tValueOfHand = tValueOfHand + Card.GetCardValue(cardsList[i]);
			if(cardsList[i].value.Equals(Card.CARDVALUE.As))
				tContainsAce = true;
		}

		//gestion des as (valeur 11 plutot que 1), possible en une seule fois
		if (tValueOfHand <= 11 && tContainsAce)
		{
			tValueOfHand += 10;
			tSoftHand = true;
		}
		else 
			tSoftHand = false;

		return tSoftHand;
	}
}
