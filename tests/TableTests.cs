/*
 * Plays each of the table's jobs end to end through a Game fixture. A test starts from the title
 * screen or straight at the table, places chips with drag commands, fixes the coming cards with
 * Game.Stack and advances time with wait commands. It then reads labels, credits, PlayerPrefs and
 * scene names. Unless CREDITS is set first, the table in these tests starts at 1010 credits, the
 * base of most expected sums below. Purchases go through the store's test hook, which is armed
 * before a credits button is tapped.
 */
using UnityEngine;
using Xunit;
using V = Card.CARDVALUE;

/// <summary>The table's jobs, one test each, played by the host's typed commands.</summary>
public class TableTests
{
	static string Text(string id)
	{
		// Expected strings are looked up through LANG rather than written out, so they match
		// whatever the table displays for that id.
		return LANG.manager.TEXT(id);
	}

	static float LabelSize(string path)
	{
		// Reads the SpriteText character size at a path, so two bet labels can be compared for how
		// they were scaled.
		return GameHost.Find(path).GetComponent<SpriteText>().characterSize;
	}

	[Fact]
	public void EnterTable_ClosingThePopupAfterBuying_StartsTheGame()
	{
		using (Game game = new Game()) {
			// The opening text is expected in the output of the show command shortly after Play.
			Assert.Contains(Text("OPENING_GAME"), game.Do("wait 6", "tap PlayButton", "wait 0.05", "show"));
			game.Do("wait 3", "tap BuyButton", "wait 0.5");
			// Arms the next purchase to succeed, so Credits1Button adds 1000 to the 1010 for 2010.
			IABAndroid.SucceedNextPurchaseForTest();
			game.Do("tap Credits1Button", "wait 1", "tap BackButton", "wait 0.5");

			// Back from the store the game is in Main, with the in-game skip button up and the
			// loading screen's skip button gone.
			Assert.Equal("Main", Application.loadedLevelName);
			Assert.Equal(2010f, CreditsManager.manager.credits);
			Assert.Null(game.Shown("LOADING_SCREEN(Clone)/SkipButton/Text"));
			Assert.NotNull(game.Shown("InGameGUI/SkipButton/Text"));
		}
	}

	[Fact]
	public void EnterTable_SkipWelcomeThenNeverShowAgain_HelpStaysHiddenNextTime()
	{
		string data;
		using (Game game = new Game()) {
			// The save data is kept, so the second Game starts from what the first stored,
			// including the never-show-again flag.
			data = game.data;
			// The first Skip passes the welcome, and the second reaches the table, where the help
			// popup shows.
			game.Do("wait 6", "tap PlayButton", "wait 3", "tap SkipButton", "wait 0.5", "tap SkipButton", "wait 0.1");
			Assert.Equal("1", game.Shown("Chips/Chip1/Label"));
			Assert.NotNull(game.Shown("HelpOkButton/Text"));

			game.Do("tap NeverShowAgainButton", "wait 0.5");
			Assert.Null(game.Shown("HelpOkButton/Text"));
			Assert.Equal(1, PlayerPrefs.GetInt("FLAG_NEVERSHOWAGAIN_INGAME_HELP1"));
		}
		// Restarting from the saved data keeps the help hidden, because the flag persisted.
		using (Game game = new Game(data)) {
			game.ToTable();
			Assert.Equal("1", game.Shown("Chips/Chip1/Label"));
			Assert.Null(game.Shown("HelpOkButton/Text"));
		}
	}

	[Fact]
	public void BetScreen_AfterARoundOnALowShoe_RestoresTheBetAndReshuffles()
	{
		using (Game game = new Game()) {
			game.ToTable();
			game.Do("drag Chip3 BetSlot2");
			// The player's cards are the first and third stacked and win the 25 bet, so credits go
			// 1010 + 25 = 1035. After OK the shoe is expected full again at 416 and the 25 back on
			// slot 2.
			Game.Stack(V.dix, V.neuf, V.dix, V.huit);
			game.Do("tap DealButton", "wait 15", "tap StandButton", "wait 20", "tap OkButton", "wait 0.5");

			Assert.Equal(Text("SHUFFLE_DEALER_SHOE"), game.Shown("MSG_POPUP_RATIO_4_1(Clone)/Text"));
			Assert.Equal(416, GameManager.manager.dealersShoe.Count);
			Assert.Equal("25", game.Shown("Bet_Slot2_Transform/BET_DISPLAY(Clone)/CenterLabel"));
			Assert.Equal(1035f, CreditsManager.manager.credits);
		}
	}

	[Fact]
	public void PlaceBet_ChipOnSlot_RaisesTheBetAndLeavesOnlyAffordableChips()
	{
		using (Game game = new Game()) {
			PlayerPrefs.SetFloat("CREDITS", 30);
			game.ToTable();
			// At 30 credits, 25 is the largest chip offered, and the deal button stays hidden
			// until a bet exists.
			Assert.Equal("25", game.Shown("Chips/Chip3/Label"));
			Assert.Null(game.Shown("Chips/Chip4/Label"));
			Assert.Null(game.Shown("DealButton/Text"));

			// 25 then 5 makes 30 and leaves 10 in the bank, so the 25 chip is expected to vanish
			// while the 5 stays.
			game.Do("drag Chip3 BetSlot1", "drag Chip2 BetSlot1", "wait 0.1");
			Assert.Equal("30", game.Shown("Bet_Slot1_Transform/BET_DISPLAY(Clone)/CenterLabel"));
			Assert.Equal("10.0", game.Shown("InGameGUI/BankLabel"));
			Assert.NotNull(game.Shown("DealButton/Text"));
			Assert.Null(game.Shown("Chips/Chip3/Label"));
			Assert.Equal("5", game.Shown("Chips/Chip2/Label"));
		}
	}

	[Fact]
	public void ClearBet_ClearSlot_TakesTheBetOff()
	{
		using (Game game = new Game()) {
			game.ToTable();
			game.Do("drag Chip3 BetSlot2", "tap ClearSlot2");

			Assert.Null(game.Shown("Bet_Slot2_Transform/BET_DISPLAY(Clone)/CenterLabel"));
			Assert.Null(game.Shown("DealButton/Text"));
			// Clearing hands the 25 back, so the bank shows the full 1010 with a thousands
			// separator and one decimal.
			Assert.Equal("1,010.0", game.Shown("InGameGUI/BankLabel"));
		}
	}

	[Fact]
	public void TipDealer_ChipOnTipBox_PaysTheDealerWhoThanks()
	{
		using (Game game = new Game()) {
			game.ToTable();
			// The tip leaves 1010 - 25 = 985 and adds 25 to CREDITS_DEALER_TIPS.
			game.Do("drag Chip3 TipCollider", "wait 0.1");

			Assert.Equal(985f, CreditsManager.manager.credits);
			Assert.Equal(25, PlayerPrefs.GetInt("CREDITS_DEALER_TIPS"));
			Assert.True(GameObject.Find("Dealer").GetComponent<Animation>().IsPlaying("TIP_TO_DEALER"));
		}
	}

	[Fact]
	public void Deal_ThreeHands_TakesTheBetsAndShowsTheDealUntilSeen()
	{
		using (Game game = new Game()) {
			game.ToTable();
			game.Do("drag Chip2 BetSlot1", "drag Chip2 BetSlot2", "drag Chip2 BetSlot3");
			// Cards go round the three hands, then the dealer, twice: the hands take the 1st and
			// 5th, 2nd and 6th, and 3rd and 7th, and the dealer the 4th and 8th. Only the dealer's
			// first card is counted, and three bets of 5 leave 995.
			Game.Stack(V.dix, V.dix, V.As, V.dix, V.cinq, V.roi, V.quatre, V.neuf);
			game.Do("tap DealButton", "wait 15");

			Assert.Equal(995f, CreditsManager.manager.credits);
			Assert.Equal("15", game.Shown("InitialDeal3Hand_1/DISPLAY_ON_EVENTAIL(Clone)/HardValue/Text"));
			Assert.Equal("20", game.Shown("InitialDeal3Hand_2/DISPLAY_ON_EVENTAIL(Clone)/HardValue/Text"));
			Assert.Equal("5/15", game.Shown("InitialDeal3Hand_3/DISPLAY_ON_EVENTAIL(Clone)/SoftValue/Text"));
			Assert.Equal("10", game.Shown("eventailResultDealer/DISPLAY_ON_EVENTAIL(Clone)/HardValue/Text"));
			Assert.Null(game.Shown("HitButton/Text"));

			// Actions stay hidden until CardsSeenButton is tapped; after that the main fan shows
			// hand 1 and Hit appears.
			game.Do("tap CardsSeenButton", "wait 1");
			Assert.Null(game.Shown("CardsSeenButton/Text"));
			Assert.Equal("15", game.Shown("mainEventail/DISPLAY_ON_EVENTAIL(Clone)/HardValue/Text"));
			Assert.NotNull(game.Shown("HitButton/Text"));
		}
	}

	[Fact]
	public void Insurance_YesThenDealerBlackjack_SkipsTheHandThatCannotPayAndEndsAtOnce()
	{
		using (Game game = new Game()) {
			PlayerPrefs.SetFloat("CREDITS", 60);
			game.ToTable();
			game.Do("drag Chip3 BetSlot1", "drag Chip3 BetSlot2");
			// The dealer's up card is the third stacked card, which is what makes insurance
			// offered. The test expects 7.5 credits at once after Yes and 45 after the dealer's
			// blackjack ends the round. The first hand shows as insured and the second as lost.
			Game.Stack(V.dix, V.dix, V.As, V.neuf, V.huit, V.roi);
			game.Do("tap DealButton", "wait 15", "tap CardsSeenButton", "wait 1", "tap YesInsuranceButton", "wait 0.1");
			Assert.Equal(7.5f, CreditsManager.manager.credits);
			Assert.Null(game.Shown("YesInsuranceButton/Text"));

			game.Do("wait 10");
			Assert.Equal(45f, CreditsManager.manager.credits);
			Assert.Equal(Text("BANK_WINS"), game.Shown("TextResultLabel").Trim());
			Assert.Equal(Text("INSURED"), game.Shown("Result2Hand_1/DISPLAY_ON_EVENTAIL(Clone)/Result/Text"));
			Assert.Equal(Text("LOSE"), game.Shown("Result2Hand_2/DISPLAY_ON_EVENTAIL(Clone)/Result/Text"));
		}
	}

	[Fact]
	public void Actions_SplitDoubleAndBust_OfferOnlyWhatTheRulesAllow()
	{
		using (Game game = new Game()) {
			game.ToTable();
			game.Do("drag Chip2 BetSlot1", "drag Chip2 BetSlot1");
			Game.Stack(V.huit, V.neuf, V.huit, V.sept, V.trois, V.deux, V.roi, V.cinq);
			game.Do("tap DealButton", "wait 15");
			Assert.NotNull(game.Shown("SplitButton/Text"));
			Assert.Null(game.Shown("DoubleButton/Text"));

			// The first half of the split pair takes the fifth stacked card for 11, which now
			// allows a double but no resplit.
			game.Do("tap SplitButton", "wait 5");
			Assert.Equal("11", game.Shown("mainEventail/DISPLAY_ON_EVENTAIL(Clone)/HardValue/Text"));
			// The two halves bet the same, so their labels are shrunk alike.
			Assert.Equal(LabelSize("Bet_Slot1_Transform/BET_DISPLAY(Clone)/LeftLabel"), LabelSize("Bet_Slot1_Transform/BET_DISPLAY(Clone)/RightLabel"));
			Assert.NotNull(game.Shown("DoubleButton/Text"));
			Assert.Null(game.Shown("SplitButton/Text"));

			// The bet of 10 plus 10 for the split and 10 for the double leaves 1010 - 30 = 980.
			// Doubling ends that half, shown as STAND.
			game.Do("tap DoubleButton", "wait 5");
			Assert.Equal(980f, CreditsManager.manager.credits);
			Assert.Equal(Text("STAND"), game.Shown("mainEventail/DISPLAY_ON_EVENTAIL(Clone)/Result/Text"));

			game.Do("tap NextHandButton", "wait 5");
			Assert.Equal("18", game.Shown("mainEventail/DISPLAY_ON_EVENTAIL(Clone)/HardValue/Text"));
			// The second half hits with the eighth stacked card and busts.
			game.Do("tap HitButton", "wait 5");
			Assert.Equal(Text("BUSTED"), game.Shown("mainEventail/DISPLAY_ON_EVENTAIL(Clone)/Result/Text"));
			Assert.Null(GameObject.Find("PlayerCard cinq pique"));

			game.Do("tap NextHandButton", "wait 20");
			// 1020 is 980 plus 40 returned for the doubled half's 20, while the busted half
			// returns nothing.
			Assert.Equal(1020f, CreditsManager.manager.credits);
		}
	}

	[Fact]
	public void Actions_SplitAces_GetOneCardEach()
	{
		using (Game game = new Game()) {
			game.ToTable();
			game.Do("drag Chip2 BetSlot1");
			// Each split ace receives exactly one card, the fifth and sixth stacked, for 13 and
			// 16, and Hit stays hidden on both halves.
			Game.Stack(V.As, V.neuf, V.As, V.sept, V.deux, V.cinq);
			game.Do("tap DealButton", "wait 15", "tap SplitButton", "wait 5");
			Assert.Equal("13", game.Shown("mainEventail/DISPLAY_ON_EVENTAIL(Clone)/HardValue/Text"));
			Assert.Null(game.Shown("HitButton/Text"));

			game.Do("tap NextHandButton", "wait 5");
			Assert.Equal("16", game.Shown("mainEventail/DISPLAY_ON_EVENTAIL(Clone)/HardValue/Text"));
			Assert.Null(game.Shown("HitButton/Text"));
		}
	}

	[Fact]
	public void Payout_BlackjackWinAndPush_PaidTogetherThenBackToBets()
	{
		using (Game game = new Game()) {
			game.ToTable();
			game.Do("drag Chip2 BetSlot1", "drag Chip2 BetSlot1", "drag Chip2 BetSlot2", "drag Chip2 BetSlot2", "drag Chip2 BetSlot3", "drag Chip2 BetSlot3");
			// With three bets of 10, hand 1 is a blackjack paid 15, hand 2 wins 10 and hand 3 ties
			// the dealer. Credits reach 1010 + 15 + 10 = 1035, and the summary shows 25.
			Game.Stack(V.As, V.dix, V.dix, V.dix, V.roi, V.dame, V.sept, V.sept);
			game.Do("tap DealButton", "wait 15", "tap CardsSeenButton", "wait 3", "tap NextHandButton", "wait 3", "tap StandButton", "wait 3", "tap StandButton", "wait 15");

			Assert.Equal(1035f, CreditsManager.manager.credits);
			Assert.Equal(Text("YOU_WIN"), game.Shown("TextResultLabel").Trim());
			Assert.Equal("25", game.Shown("ValueResultLabel"));
			Assert.Equal("15", game.Shown("Result3Hand_1/DISPLAY_ON_EVENTAIL(Clone)/Gain/Text"));
			Assert.Equal("10", game.Shown("Result3Hand_2/DISPLAY_ON_EVENTAIL(Clone)/Gain/Text"));
			Assert.Equal(Text("PUSH"), game.Shown("Result3Hand_3/DISPLAY_ON_EVENTAIL(Clone)/Result/Text"));

			// OK returns to the bet screen, shown by the deal button.
			game.Do("tap OkButton", "wait 1");
			Assert.NotNull(game.Shown("DealButton/Text"));
		}
	}

	[Fact]
	public void CinematicsOff_RoundCompletesWithoutWaiting()
	{
		using (Game game = new Game()) {
			game.ToTable();
			// With cinematics off the round finishes within 0.1-second waits. The dealer draws the
			// fifth stacked card, and the player wins 5 for 1015.
			game.Do("tap MenuButton", "wait 0.1", "tap CinematicsButton", "tap ContinueButton", "drag Chip2 BetSlot1");
			Game.Stack(V.dix, V.neuf, V.roi, V.sept, V.deux);
			game.Do("tap DealButton", "wait 0.1", "tap StandButton", "wait 0.1");

			Assert.Equal(1015f, CreditsManager.manager.credits);
			Assert.Equal(Text("YOU_WIN"), game.Shown("TextResultLabel").Trim());
		}
	}

	[Fact]
	public void InGameMenu_TogglesContinueAndMenu_KeepOptionsAndCredits()
	{
		using (Game game = new Game()) {
			game.ToTable();
			// The ambient source is found by name, to check that the option acts on it at once.
			AudioSource ambient = SoundsManager.manager.listSndSources.Find(s => s.name == "AMBIENT_SOUND").audioSource;
			Assert.True(ambient.isPlaying);

			// The four taps switch each option off, so their PlayerPrefs sum to 0, and a second
			// tap on ambient restarts it.
			game.Do("tap MenuButton", "wait 0.1", "tap SoundButton", "tap AmbientSoundButton", "tap VoiceButton", "tap CinematicsButton", "wait 0.1");
			Assert.False(ambient.isPlaying);
			Assert.Equal(Text("CINEMATICS_OFF"), game.Shown("CinematicsButton/Text"));
			Assert.Equal(0, PlayerPrefs.GetInt("OPTION_SOUNDS") + PlayerPrefs.GetInt("OPTION_AMBIENT_SOUND") + PlayerPrefs.GetInt("OPTION_VOICE") + PlayerPrefs.GetInt("OPTION_CINEMATICS"));
			game.Do("tap AmbientSoundButton", "wait 0.1");
			Assert.True(ambient.isPlaying);

			game.Do("tap ContinueButton", "wait 0.1");
			Assert.Null(game.Shown("ContinueButton/Text"));

			// A 25 tip before leaving shows as 985 on the menu, without decimals.
			game.Do("drag Chip3 TipCollider", "tap MenuButton", "wait 0.1", "tap BackToMenuButton", "wait 3");
			Assert.Equal("Menu", Application.loadedLevelName);
			Assert.Equal("985", game.Shown("ChipsStackText"));
		}
	}

	[Fact]
	public void BankButton_BuyChips_AddsThemAtTheTable()
	{
		using (Game game = new Game()) {
			game.ToTable();
			game.Do("tap BankButton", "wait 0.5");
			IABAndroid.SucceedNextPurchaseForTest();
			// Credits2Button adds 2500, taking 1010 to 3510, and the game stays in Main.
			game.Do("tap Credits2Button", "wait 1", "tap BackButton", "wait 0.5");

			Assert.Equal(3510f, CreditsManager.manager.credits);
			Assert.Equal("3,510.0", game.Shown("InGameGUI/BankLabel"));
			Assert.Equal("Main", Application.loadedLevelName);
		}
	}
}
