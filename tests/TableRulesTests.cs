/*
 * Checks the table's rules at two levels: Hand arithmetic on hands built from short card strings,
 * and whole-table behaviour driven through a Game fixture. The fixture sets PlayerPrefs, enters
 * the table, stacks the next cards and plays typed commands. PlayerPrefs values are written before
 * ToTable so the table opens with them, and each Game is disposed at the end of its using block.
 * The expected chip labels, credits and popups pin each rule, so a changed payout or threshold
 * fails here first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using V = Card.CARDVALUE;

/// <summary>The rules the table's jobs rest on, grouped by rule.</summary>
public class TableRulesTests
{
	/// <summary>"A K 7" gives an ace, a king and a seven (2 to 10, J, Q, K, A).</summary>
	static List<Card.LOGCARD> Cards(string cards)
	{
		List<Card.LOGCARD> list = new List<Card.LOGCARD>();
		foreach (string c in cards.Split(' ')) {
			// Numerals become the enum value n - 2, so "2" is value 0 and "10" is value 8; the
			// four letters map by name.
			V value = c == "A" ? V.As : c == "J" ? V.valet : c == "Q" ? V.dame : c == "K" ? V.roi : (V)(int.Parse(c) - 2);
			// Every card gets the same colour, so only values can matter in these cases.
			list.Add(new Card.LOGCARD(Card.CARDCOLOR.trefle, value));
		}
		return list;
	}

	static Hand HandOf(string cards)
	{
		// The hand is built with 10 as its first argument, and the payout cases below treat 10 as
		// the stake: a loss is -10 and a blackjack +15.
		Hand hand = new Hand(10, 0);
		foreach (Card.LOGCARD card in Cards(cards)) {
			hand.AddCard(card);
		}
		return hand;
	}

	// ---- Hand values ----

	[Theory]
	[InlineData("A 6", 17, true, false)]
	[InlineData("A 6 K", 17, false, false)]
	[InlineData("A A 9", 21, true, false)]
	[InlineData("A K", 21, true, true)]
	[InlineData("7 7 7", 21, false, false)]
	public void HandValue_OneAceCountsElevenWhenItFits(string cards, int value, bool soft, bool blackjack)
	{
		// Worked: "A 6 K" with the ace as eleven would be 27, so the ace drops to one for 17 and
		// the hand is no longer soft. "A A 9" keeps one ace at eleven for 1 + 11 + 9 = 21, still
		// soft. Only the two-card 21 counts as blackjack.
		Hand hand = HandOf(cards);
		Assert.Equal(value, hand.ValueOfHand());
		Assert.Equal(soft, hand.softHand);
		Assert.Equal(blackjack, hand.IsBlackjack());
		// The static list helpers must agree with the Hand's own methods on the same cards.
		Assert.Equal(value, Hand.ValueOfCardsList(hand.cardsInHand));
		Assert.Equal(blackjack, Hand.IsCardsListBlackjack(hand.cardsInHand));
	}

	[Fact]
	public void HandValue_SplitAceAndTen_IsTwentyOneButNoBlackjack()
	{
		// Split on "A A" returns a half holding one ace; the king added next makes 21, which must
		// not count as blackjack because it came from a split.
		Hand hand = HandOf("A A").Split();
		hand.AddCard(Cards("K")[0]);
		Assert.Equal(21, hand.valueOfHand);
		Assert.False(hand.IsBlackjack());
	}

	// ---- CompareHandToDealersHand: outcome, net gain, and what goes back to the credits ----

	[Theory]
	[InlineData("K 5 9", "K 7", false, Hand.HandState.BUSTED, -10f, 0f)]
	[InlineData("K 7", "K 8", false, Hand.HandState.LOSE, -10f, 0f)]
	[InlineData("K 8", "K 7", false, Hand.HandState.WIN, 10f, 20f)]
	[InlineData("K 8", "K 6 9", false, Hand.HandState.WIN, 10f, 20f)]
	[InlineData("K 7", "9 8", false, Hand.HandState.PUSH, 0f, 10f)]
	[InlineData("A K", "7 7 7", false, Hand.HandState.BLACKJACK_WIN, 15f, 25f)]
	[InlineData("A K", "A Q", false, Hand.HandState.BLACKJACK_PUSH, 0f, 10f)]
	[InlineData("7 7 7", "A Q", false, Hand.HandState.LOSE, -10f, 0f)]
	[InlineData("K 9", "A Q", true, Hand.HandState.LOSE, 0f, 15f)]
	[InlineData("K 9", "A 7", true, Hand.HandState.WIN, 5f, 20f)]
	public void Compare_PaysOneToOneBlackjackThreeToTwoInsuranceTwoToOne(string player, string dealer, bool insured, Hand.HandState result, float gain, float realGain)
	{
		// With a stake of 10, blackjack pays 3 to 2, so gain is 15 and realGain 25 with the stake
		// back, and a push returns 10. The dealer's blackjack beats a three-card 21. Insured "K 9"
		// against "A Q" loses 10 while the insurance of 5 pays 10, so gain is 0 and realGain 15.
		// Against "A 7" the hand wins 10 and loses the 5 of insurance, so gain is 5 and realGain
		// 20.
		Hand hand = HandOf(player);
		if (insured) {
			hand.insuranceDecision = Hand.InsuranceDecision.YES;
		}
		Assert.Equal(result, hand.CompareHandToDealersHand(Cards(dealer)));
		Assert.Equal(gain, hand.gain);
		Assert.Equal(realGain, hand.realGain);
	}

	// ---- Split and double conditions ----

	[Theory]
	[InlineData("K 10", true, false)]
	[InlineData("8 9", false, false)]
	[InlineData("5 4", false, true)]
	[InlineData("6 5", false, true)]
	[InlineData("7 5", false, false)]
	[InlineData("A 8", false, false)]
	[InlineData("4 3 2", false, false)]
	public void SplitNeedsEqualValues_DoubleNeedsNineToElevenOnTwoCards(string cards, bool split, bool doubled)
	{
		// Split needs equal values, not equal ranks, so "K 10" splits. Double needs a two-card
		// total from 9 to 11: "5 4" and "6 5" pass, while "7 5" at 12 fails, as do three cards. "A
		// 8" fails because its ace counts eleven for 19.
		Hand hand = HandOf(cards);
		Assert.Equal(split, hand.IsSplitAllowed());
		Assert.Equal(doubled, hand.IsDoubleAllowed());
	}

	[Fact]
	public void Split_ASplitPair_SplitsNoMore()
	{
		// A half that came from a split refuses another split even when its new card pairs it
		// again.
		Hand hand = HandOf("8 8").Split();
		hand.AddCard(Cards("8")[0]);
		Assert.False(hand.IsSplitAllowed());
	}

	[Theory]
	[InlineData(V.huit, V.huit, "SplitButton/Text")]
	[InlineData(V.six, V.cinq, "DoubleButton/Text")]
	public void SplitAndDouble_NeedTheBetInTheCredits(V first, V second, string button)
	{
		// With 10 credits the bet takes what a split or double would need to match, so the action
		// button is expected hidden.
		using (Game game = new Game()) {
			PlayerPrefs.SetFloat("CREDITS", 10);
			game.ToTable();
			game.Do("drag Chip2 BetSlot1", "drag Chip2 BetSlot1", "drag Chip2 BetSlot1");
			// The player's cards are the first and third stacked, the dealer's the second and
			// fourth.
			Game.Stack(first, V.neuf, second, V.sept);
			game.Do("tap DealButton", "wait 15");
			// Hit being shown proves the player's turn has begun, so the missing button is not a
			// timing gap.
			Assert.NotNull(game.Shown("HitButton/Text"));
			Assert.Null(game.Shown(button));
		}
	}

	// ---- The bet interval follows the credits ----

	[Theory]
	[InlineData(1990, "1")]
	[InlineData(1991, "5")]
	[InlineData(300000, "500")]
	public void BetInterval_StepsUpAboveTheNextIntervalsThreshold(float credits, string smallestChip)
	{
		using (Game game = new Game()) {
			PlayerPrefs.SetFloat("CREDITS", credits);
			game.ToTable();
			// 1990 stays in the interval whose smallest chip is 1, and 1991 moves to 5, so the
			// step up happens strictly above the threshold.
			Assert.Equal(smallestChip, game.Shown("Chips/Chip1/Label"));
		}
	}

	[Fact]
	public void BetInterval_StepsDownBelowItsOwnThreshold()
	{
		using (Game game = new Game()) {
			PlayerPrefs.SetFloat("CREDITS", 2490);
			game.ToTable();
			game.Do("drag Chip4 BetSlot1", "drag Chip4 BetSlot1", "drag Chip4 BetSlot1", "drag Chip3 BetSlot1");
			Game.Stack(V.dix, V.dix, V.huit, V.neuf);
			// The player stands on the first and third stacked cards and loses to the dealer. The
			// expected 900 credits bring the interval back down, so the smallest chip reads 1 once
			// OK has closed the results.
			game.Do("tap DealButton", "wait 15", "tap StandButton", "wait 20", "tap OkButton", "wait 0.5");
			Assert.Equal(900f, CreditsManager.manager.credits);
			Assert.Equal("1", game.Shown("Chips/Chip1/Label"));
		}
	}

	// ---- Saved bets: clamped to the interval, rounded up to the smallest chip, cleared if unaffordable ----

	[Theory]
	[InlineData(4990, 9000, 0, "2500", null)]
	[InlineData(4990, 3, 0, "5", null)]
	[InlineData(4990, 12, 0, "15", null)]
	[InlineData(30, 25, 25, null, null)]
	public void SavedBets_AreClampedRoundedOrCleared(float credits, int bet1, int bet2, string shown1, string shown2)
	{
		using (Game game = new Game()) {
			PlayerPrefs.SetFloat("CREDITS", credits);
			PlayerPrefs.SetInt("BLACKJACK_BET_1", bet1);
			PlayerPrefs.SetInt("BLACKJACK_BET_2", bet2);
			// With 4990 credits, 9000 is clamped to 2500, and 3 is raised to 5 while 12 becomes
			// 15, the next multiple of 5. With 30 credits, two saved bets of 25 total 50, more
			// than the credits, so both slots are expected empty. A saved 0 shows no display.
			game.ToTable();
			Assert.Equal(shown1, game.Shown("Bet_Slot1_Transform/BET_DISPLAY(Clone)/CenterLabel"));
			Assert.Equal(shown2, game.Shown("Bet_Slot2_Transform/BET_DISPLAY(Clone)/CenterLabel"));
		}
	}

	// ---- The shoe is reshuffled under the penetration rate (8 sets at 0.5: 208 cards) ----

	[Theory]
	[InlineData(207, true)]
	[InlineData(208, false)]
	public void Shoe_ReshuffledBelowTheThreshold(int cardsLeft, bool reshuffled)
	{
		using (Game game = new Game()) {
			game.ToTable();
			// Cutting the shoe to its first cardsLeft cards stands for a shoe dealt down. 207 is
			// under the 208 threshold and is refilled to 416, while 208 is left as it is. The
			// short wait lets the shuffle popup appear.
			GameManager.manager.dealersShoe = GameManager.manager.dealersShoe.GetRange(0, cardsLeft);
			GameManager.manager.CheckShuffleOfShoe();
			game.Do("wait 0.1");
			Assert.Equal(reshuffled ? 416 : cardsLeft, GameManager.manager.dealersShoe.Count);
			Assert.Equal(reshuffled, game.Shown("MSG_POPUP_RATIO_4_1(Clone)/Text") == LANG.manager.TEXT("SHUFFLE_DEALER_SHOE"));
		}
	}

	// ---- The daily refund comes once a UTC day, when a round leaves less than 1 credit ----

	[Theory]
	[InlineData(1, 50f)]
	[InlineData(0, 0f)]
	public void DailyRefund_OnlyOnANewDay(int daysSinceLastRefund, float creditsAfterTheLoss)
	{
		using (Game game = new Game()) {
			PlayerPrefs.SetFloat("CREDITS", 0);
			// Dates are stored as yyyy-MM-dd in UTC, so a day back counts as a new day and zero
			// days as the same day.
			PlayerPrefs.SetString("LATEST_DAILY_REFUND", DateTime.UtcNow.AddDays(-daysSinceLastRefund).ToString("yyyy-MM-dd"));
			game.ToTable();
			game.Do("drag Chip2 BetSlot1", "drag Chip2 BetSlot1");
			Game.Stack(V.dix, V.neuf, V.huit, V.roi);
			// The stacked deal makes the player lose. The refund of 50 and its alert are expected
			// only on a new day, and afterwards the stored date reads today in both cases.
			game.Do("tap DealButton", "wait 15", "tap StandButton", "wait 20");

			Assert.Equal(creditsAfterTheLoss, CreditsManager.manager.credits);
			Assert.Equal(creditsAfterTheLoss > 0, EtceteraAndroid.Alerts.Contains(LANG.manager.TEXT("DAILY_REFUND") + "|" + string.Format(LANG.manager.TEXT("DAILY_REFUND_MSG"), 50)));
			Assert.Equal(DateTime.UtcNow.ToString("yyyy-MM-dd"), PlayerPrefs.GetString("LATEST_DAILY_REFUND"));
		}
	}

	// ---- The bet display of a split ----

	[Fact]
	public void BetDisplay_SplitOfUnequalValues_CentresTheBackgroundBetweenItsChips()
	{
		using (Game game = new Game()) {
			game.ToTable();
			BetDisplay display = GameHost.Find("Bet_Slot1_Transform/BET_DISPLAY(Clone)").GetComponent<BetDisplay>();
			// A split of 5 whose first hand doubled: 10 on one half, 5 on the other.
			display.ShowSplit2(5);
			display.ShowSplit1(10);
			float betweenChips = (display.jeton_Left_PackedSprite_transform.localPosition.x + display.jeton_Right_PackedSprite_transform.localPosition.x) / 2;
			Assert.Equal(betweenChips, display.background_Length_8_transform.localPosition.x, 3);
		}
	}

	// ---- A harmless mistake: a chip dropped on a slot already at the maximum ----

	[Fact]
	public void BetOverTheMaximum_StaysAtTheMaximumAndSaysSo()
	{
		using (Game game = new Game()) {
			game.ToTable();
			// Five drags of Chip4 fill the slot to the 500 maximum. The sixth drag, after the
			// wait, is expected to leave the bet at 500, show the maximum message and take nothing
			// more, so the bank reads 1010 - 500 = 510.
			game.Do("drag Chip4 BetSlot1", "drag Chip4 BetSlot1", "drag Chip4 BetSlot1", "drag Chip4 BetSlot1", "drag Chip4 BetSlot1", "wait 2", "drag Chip4 BetSlot1");
			Assert.Equal("500", game.Shown("Bet_Slot1_Transform/BET_DISPLAY(Clone)/CenterLabel"));
			Assert.Equal(LANG.manager.TEXT("MAX_BET"), game.Shown("GAIN_SLIDING_FADE_OUT(Clone)"));
			Assert.Equal("510.0", game.Shown("InGameGUI/BankLabel"));
		}
	}
}
