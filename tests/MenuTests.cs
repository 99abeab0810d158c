/*
 * Drives each menu, shop and service job from end to end. A Game starts the host on its own data
 * folder, and typed commands such as wait, tap and show move game time and the scene. The asserts
 * then read what the scene shows, what the test server logged, what the billing, alert and
 * analytics classes recorded, and the managers' fields. Tests of what a later run keeps dispose
 * the first Game before a second one opens the same folder. The static helpers here also serve
 * MenuRulesTests.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>The menu, shop and service jobs: one test a job, through the host's scenes and commands.</summary>
public class MenuTests
{
	internal static string Url(string path) { return GameHost.Server.BaseUrl + path; }

	internal static string Label(string name)
	{
		GameObject go = GameHost.Find(name);
		// Null when GameHost.Find gives nothing, through Unity's bool conversion of GameObject; a
		// found object is expected to carry a SpriteText.
		return go ? go.GetComponent<SpriteText>().Text : null;
	}

	static float Alpha(string name) { return GameHost.Find(name).GetComponent<UIButton>().color.a; }

	/// <summary>The request's signature: the MD5 of input + "_" + the host's key, in lower-case hex.</summary>
	internal static string Sign(string input)
	{
		// Gives the lower-case hex form that the game's requests carry; callers join the parts
		// themselves, as in udid + token.
		return Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(input + "_BLACKJACK_KEY")));
	}

	/// <summary>What the game and the stand-ins printed while the action ran.</summary>
	internal static string Printed(Action action)
	{
		// Console output goes to a buffer and is restored in finally, so a failing action still
		// gives later output back to the real console.
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try { action(); } finally { Console.SetOut(console); }
		return printed.ToString();
	}

	/// <summary>An activation request in its debug mode, which reads this reply from a bundled TextAsset.</summary>
	internal static void Activate(string xml)
	{
		// Resources sits beside the test binaries, where Resources.Load looks for the reply file;
		// CreateDirectory does nothing when it already exists.
		string resources = Path.Combine(AppContext.BaseDirectory, "Resources");
		Directory.CreateDirectory(resources);
		File.WriteAllText(Path.Combine(resources, "ActivateDebug.xml"), xml);
		GameObject go = new GameObject("ActivateGarlezoRequest");
		// Placed under GarlezoManager like the game's own request; debug mode then reads xmlDebug
		// and does not ask the server.
		go.transform.parent = GarlezoManager.manager.transform;
		ActivateGarlezoRequest request = go.AddComponent<ActivateGarlezoRequest>();
		request.debugMode = true;
		request.xmlDebug = Resources.Load("ActivateDebug") as TextAsset;
	}

	/// <summary>
	/// At 2.5 s the splash picture covers the whole 960 by 640 screen, and by 3.5 s the menu is up,
	/// so the display time ends between the two.
	/// </summary>
	[Fact]
	public void Boot_ShowsTheSplashAdForItsDisplayTime_ThenTheMenu()
	{
		using Game game = new Game();
		Assert.Contains("GUI DrawTexture 0,0,960,640 picture", game.Do("wait 2.5", "show"));
		Assert.Contains("Scene: Menu", game.Do("wait 1", "show"));
		Assert.True(AppSettings.manager && CreditsManager.manager && SoundsManager.manager && AdManager.manager);
	}

	[Fact]
	public void Boot_WithNoMorePubs_GoesToTheMenuAtOnceWithoutAds()
	{
		// Not in a using block: the flag must be stored and this run stopped before the second
		// Game reopens the same folder.
		Game first = new Game();
		AdManager.manager.noMorePubs = true;
		first.Dispose();
		using Game game = new Game(first.data);
		string shown = game.Do("wait 0.1", "show");
		Assert.Contains("Scene: Menu", shown);
		// Back closes the shop popup, which in the ads test lets the menu banner draw; here
		// nothing is drawn, and no ad was requested.
		Assert.DoesNotContain("DrawTexture", game.Do("tap BackButton", "wait 1", "show"));
		Assert.DoesNotContain(GameHost.Server.Requests, r => r.StartsWith("/ad"));
	}

	[Fact]
	public void RemoteParameters_AreStored_CreditsAdded_AlertShown()
	{
		using Game game = new Game();
		game.Do("wait 0.1");
		// These are the values the test server's parameters reply gives; once they are added,
		// credits read 1010, and alerts are kept as title|message.
		Assert.Equal(new[] { 100f, 1000f, 50f }, new[] { GameParameters.manager.gainSlotGame1, GameParameters.manager.gainSlotGame2, GameParameters.manager.dailyCredits });
		Assert.Equal(1010f, CreditsManager.manager.credits);
		Assert.Contains("News|Welcome back to the table!", EtceteraAndroid.Alerts);
	}

	[Theory]
	[InlineData(null, null, "1,010", "0.5", 1f)]
	[InlineData("French", "NotReachable", "1\u202F010", "0,5", 0.3f)]
	public void MenuOpen_ShowsStackHighscoreAndGains_DimsPlayAndMoreGames(string language, string reachability, string stack, string half, float moreGames)
	{
		using Game game = new Game(language: language, reachability: reachability);
		game.ToMenu();
		Assert.Equal("MainPanel", Menu.manager.panelManager.CurrentPanel.name);
		Assert.True(MenuBuyCreditsANDROID.manager);
		Assert.Equal(stack, Label("ChipsStackText"));
		Assert.Equal(stack, Label("HighscoreText"));
		Assert.Matches("100\\D+1000", Label("SpinToWinText"));
		Assert.Equal(moreGames, Alpha("MoreGamesButton"));
		Assert.Equal(1f, Alpha("PlayButton"));
		// A stack of 0.5 must show in the label and dim Play to 0.3 after one frame.
		CreditsManager.manager.credits = 0.5f;
		game.Do("wait 0.1");
		Assert.Equal(half, Label("ChipsStackText"));
		Assert.Equal(0.3f, Alpha("PlayButton"));
	}

	[Theory]
	[InlineData("SoundButton", "SOUNDS", "Sound: OFF")]
	[InlineData("AmbientSoundButton", "AMBIENT_SOUND", "Ambient sound: OFF")]
	[InlineData("VoiceButton", "VOICE", "Voice: OFF")]
	[InlineData("CinematicsButton", "CINEMATICS", "Cinematics: OFF")]
	public void Options_ToggleFlipsOptionLabelAndSource_KeptInTheNextRun(string button, string option, string label)
	{
		// Each button turns its option off; afterwards only CINEMATICS is expected to read its
		// sound source as on.
		Game first = new Game();
		first.Do("wait 6", "tap OptionsButton", "tap " + button);
		Assert.Equal("OptionsPanel", Menu.manager.panelManager.CurrentPanel.name);
		Assert.Equal(label, Label(button + "/Text"));
		Assert.Equal(option == "CINEMATICS", SoundsManager.manager.GetSoundSourceState(option));
		// Disposed before the second Game, so the saved option is read back from the same folder.
		first.Dispose();
		using Game game = new Game(first.data);
		game.Do("wait 6", "tap OptionsButton");
		Assert.Equal(label, Label(button + "/Text"));
		Assert.False(OptionsManager.manager.IsOptionOn(option));
	}

	/// <summary>
	/// Help opens on page 1. Right, Right, Left gives page 2, and Left, Left goes to 1 and then
	/// wraps to 4. Learn opens the wiki in the text language, while offline nothing opens and the
	/// first-time label is absent.
	/// </summary>
	[Theory]
	[InlineData(null, null, "/wiki/en")]
	[InlineData("French", null, "/wiki/fr")]
	[InlineData(null, "NotReachable", null)]
	public void Instructions_PageLeftAndRight_LearnOpensTheWiki_BackCloses(string language, string reachability, string wiki)
	{
		using Game game = new Game(language: language, reachability: reachability);
		game.Do("wait 6", "tap InstructionsButton", "wait 0.1");
		Assert.Equal(wiki != null, GameHost.Find("FirstTimeLabel") != null);
		game.Do("tap RightButton", "tap RightButton", "tap LeftButton", "wait 0.1");
		Assert.Equal("Help page 2/4", Label("HELP_POPUP/HelpPage2/Text"));
		game.Do("tap LeftButton", "tap LeftButton", "wait 0.1");
		Assert.Equal("Help page 4/4", Label("HELP_POPUP/HelpPage4/Text"));
		game.Do("tap LearnAboutBlackJackButton", "tap HelpBackButton", "wait 0.1");
		Assert.Equal(wiki != null ? new[] { Url(wiki) } : new string[0], Application.OpenedURLs);
		Assert.Null(GameHost.Find("HELP_POPUP"));
	}

	[Theory]
	[InlineData(null, true)]
	[InlineData("NotReachable", false)]
	public void MoreGames_OpensThePartnerPageWithItsSignedQuery_NothingOffline(string reachability, bool opens)
	{
		using Game game = new Game(reachability: reachability);
		game.Do("wait 6", "tap MoreGamesButton");
		string udid = AppSettings.manager.UDID;
		// On a fresh run both UDID fields carry the same value, and the signature covers the UDID
		// alone.
		string url = Url("/moregames?platform=ANDROID&app=BLACKJACK&version=1.0&lang=EN&udid=" + udid + "&udid_old=" + udid + "&sign=" + Sign(udid));
		Assert.Equal(opens ? new[] { url } : new string[0], Application.OpenedURLs);
	}

	/// <summary>
	/// Each of the six chip buttons names its product to billing, which answers unpaid unless a
	/// test asks otherwise, so the error popup shows and credits stay at 1010.
	/// </summary>
	[Theory]
	[InlineData(1, "blackjack.chips.1000")]
	[InlineData(2, "blackjack.chips.2500")]
	[InlineData(3, "blackjack.chips.6000")]
	[InlineData(4, "blackjack.chips.15000")]
	[InlineData(5, "blackjack.chips.40000")]
	[InlineData(6, "blackjack.chips.100000")]
	public void BuyChips_AsksBillingForTheProduct_UnpaidAddsNothing(int n, string product)
	{
		using Game game = new Game();
		game.ToMenu();
		Assert.Contains("[Billing] purchase " + product + ": unpaid", Printed(() => game.Do("tap Credits" + n + "Button", "wait 0.1")));
		Assert.Equal("An error occurred. Please try again later.", Label("MSG_POPUP_RATIO_8_1"));
		Assert.Equal(1010f, CreditsManager.manager.credits);
	}

	[Fact]
	public void BuyChips_Back_ClosesTheShopWithTheChipsOptionsAlert()
	{
		using Game game = new Game();
		// The shop popup is up when the menu first shows, so Back at that point closes it and
		// raises the chips-options alert.
		game.Do("wait 6", "tap BackButton", "wait 0.1");
		Assert.Null(GameHost.Find("INAPP_POPUP_ANDROID"));
		Assert.Contains("Need more chips?|When your stack is empty, you get free chips every day. You can also win chips on the slot machine or get free chips from the offers.", EtceteraAndroid.Alerts);
	}

	[Fact]
	public void BuyChips_PaidPurchase_AddsChipsTracksAndStopsTheAds()
	{
		using Game game = new Game();
		game.ToMenu();
		// Only the next purchase is paid.
		IABAndroid.SucceedNextPurchaseForTest();
		game.Do("tap Credits1Button", "wait 0.1");
		Assert.Equal(2010f, CreditsManager.manager.credits);
		Assert.Equal("1000 chips have been added to your stack!", Label("MSG_POPUP_RATIO_8_1"));
		string udid = AppSettings.manager.UDID;
		// The buy-tracking request signs the UDID, the product and the chip count, joined by
		// underscores.
		Assert.Contains(GameHost.Server.Requests, r => r.StartsWith("/track/buy?") && r.EndsWith("&item=blackjack.chips.1000&c=1000&sign=" + Sign(udid + "_blackjack.chips.1000_1000")));
		Assert.Contains("logEvent MAIN_MENU_INAPP_ACHIEVED {STACK_BEFORE=1010, CREDITS=1000}", FlurryAndroid.Events);
		Assert.True(AdManager.manager.noMorePubs);
	}

	[Fact]
	public void BuyChips_OnTheLoadingScreen_ClosingAfterAPurchaseStartsTheGame()
	{
		using Game game = new Game();
		// Play, then 3 s, brings up the loading screen, whose BuyButton opens the shop.
		game.Do("wait 6", "tap PlayButton", "wait 3", "tap BuyButton", "wait 0.1");
		IABAndroid.SucceedNextPurchaseForTest();
		// After paying for 2500 chips, closing the shop starts the game: the loading screen is
		// gone, and no chips-options alert is raised as it is from the menu.
		game.Do("tap Credits2Button", "wait 3.5", "tap BackButton", "wait 1");
		Assert.Equal(3510f, CreditsManager.manager.credits);
		Assert.Contains("logEvent LOADINGSCREEN_INAPP_ACHIEVED {STACK_BEFORE=1010, CREDITS=2500}", FlurryAndroid.Events);
		Assert.Null(GameHost.Find("LOADING_SCREEN"));
		Assert.DoesNotContain(EtceteraAndroid.Alerts, a => a.StartsWith("Need more chips?"));
	}

	[Fact]
	public void FreeChips_OpenTheOfferWall_AndAnAwardAddsTheChips()
	{
		using Game game = new Game();
		game.ToMenu();
		Assert.Contains("[Offer wall] open", Printed(() => game.Do("tap GetChipsTapjoyButton")));
		// Awarded points become chips one for one: 1010 plus 250 gives 1260, shown with a
		// thousands separator.
		TapjoyPlugin.AwardPointsForTest(250);
		game.Do("wait 0.1");
		Assert.Equal(1260f, CreditsManager.manager.credits);
		Assert.Equal("+250", Label("GAIN_SLIDING_FADE_OUT"));
		Assert.Equal("1,260", Label("CreditsText"));
	}

	[Fact]
	public void DailyRefund_OnAnEmptyStack_AddsTheDailyCreditsOnceAUtcDay()
	{
		Game first = new Game();
		// The stack is emptied after 1 s, and the refund of dailyCredits (50) must come within the
		// next 5 s.
		first.Do("wait 1");
		CreditsManager.manager.credits = 0;
		first.Do("wait 5");
		Assert.Equal(50f, CreditsManager.manager.credits);
		Assert.Contains("Daily refund|You are out of chips: here are 50 free chips for today!", EtceteraAndroid.Alerts);
		first.Dispose();
		using Game game = new Game(first.data);
		game.Do("wait 1");
		CreditsManager.manager.credits = 0;
		game.Do("wait 5");
		Assert.Equal(0f, CreditsManager.manager.credits);
		Assert.DoesNotContain(EtceteraAndroid.Alerts, a => a.StartsWith("Daily refund"));
	}

	[Theory]
	[InlineData("9", 100, "+100")]
	[InlineData("34", 1000, "+1,000")]
	[InlineData("1", 0, null)]
	public void SlotMachine_ThreeOrFourOfAKindPayTheirGain(string seed, int gain, string shown)
	{
		// The seed must be set while the Game starts and cleared right after. Seed 9 then pays
		// 100, seed 34 pays 1000, and seed 1 pays nothing, with no tracking request or event.
		Environment.SetEnvironmentVariable("BLACKJACK_SEED", seed);
		using Game game = new Game();
		Environment.SetEnvironmentVariable("BLACKJACK_SEED", null);
		game.Do("wait 6", "tap SlotMachineStartButton", "wait 2.5");
		Assert.Equal(1010f + gain, CreditsManager.manager.credits);
		Assert.Equal(shown, Label("GAIN_SLIDING_FADE_OUT"));
		Assert.Equal(gain > 0, GameHost.Server.Requests.Exists(r => r.StartsWith("/track/win?") && r.Contains("&item=SlotGame&c=" + gain + "&")));
		Assert.Equal(gain > 0, FlurryAndroid.Events.Contains("logEvent SLOTMACHINE_WIN {STACK_BEFORE=1010, CREDITS=" + gain + "}"));
	}

	[Fact]
	public void Activation_Flag0SetsTheMenuButton_Flag1ShowsThePopup()
	{
		using Game game = new Game();
		game.Do("wait 0.1");
		Assert.Contains("/activate?udid=" + AppSettings.manager.UDID, GameHost.Server.Requests);
		// The server's default reply sets the menu button without the popup.
		Assert.True(GarlezoManager.manager.canDisplayMenuButton);
		// A format that also asks for the old UDID gets it.
		AppSettings.manager.commonParametersFormatString = "?udid={0}&udid_old={1}";
		Assert.Equal("?udid=" + AppSettings.manager.UDID + "&udid_old=" + AppSettings.manager.UDID_old, AppSettings.manager.commonParametersString);
		Activate("<GARLEZO><FLAG>1</FLAG><VALUE>Try our partner!</VALUE></GARLEZO>");
		game.Do("wait 0.1");
		Assert.Equal("Try our partner!", Label("GARLEZO_POPUP/Label"));
		Assert.Equal("Garlezo", Label("GarlezoButton/Text"));
		// The partner link opens, and the popup is still there 6 s later; only GarlezoMenuButton
		// closes it, and the scene stays on Menu.
		game.Do("tap GarlezoButton", "wait 6");
		Assert.Equal(new[] { Url("/partner") }, Application.OpenedURLs);
		Assert.Equal("Try our partner!", Label("GARLEZO_POPUP/Label"));
		game.Do("tap GarlezoMenuButton", "wait 0.1");
		Assert.Null(GameHost.Find("GARLEZO_POPUP"));
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void PushRegistration_SendsTheSignedDeviceToken()
	{
		using Game game = new Game();
		game.Do("wait 0.1");
		string udid = AppSettings.manager.UDID;
		string request = GameHost.Server.Requests.Single(r => r.StartsWith("/pushtoken?"));
		// The token is the text after &token= up to the next &, and the signature covers the UDID
		// and the token with nothing between them.
		string token = request.Split("&token=")[1].Split('&')[0];
		Assert.Contains("&udid=" + udid + "&", request);
		Assert.EndsWith("&sign=" + Sign(udid + token), request);
	}

	[Fact]
	public void GameCenter_ReportsHighScores_AndTheMenuButtonShowsTheLeaderboard()
	{
		// Scores outlives any run, so it is cleared before the Game starts.
		GameCenterBinding.Scores.Clear();
		using Game game = new Game();
		game.ToMenu();
		Assert.Equal(1010, GameCenterBinding.Scores["blackjack.highscore"]);
		// Raising credits reports the new high score at once, with no wait.
		CreditsManager.manager.credits += 500;
		Assert.Equal(1510, GameCenterBinding.Scores["blackjack.highscore"]);
		Assert.Equal("Game Center", Label("GameCenterButton/Text"));
		Assert.Contains("[Leaderboard] blackjack.highscore: 1510", Printed(() => game.Do("tap GameCenterButton")));
		Assert.Contains("logEvent GAMECENTER_CLICKED", FlurryAndroid.Events);
	}

	[Fact]
	public void Analytics_SessionWithTheUserId_AndTheEventsWithTheirParameters()
	{
		// Disposed by hand before the asserts, so the session's end is logged before the Last
		// check.
		Game game = new Game();
		game.ToTable();
		// With this stacked shoe the hand wins 100, which takes the stack from 1010 to 1110.
		Game.Stack(Card.CARDVALUE.dix, Card.CARDVALUE.neuf, Card.CARDVALUE.dix, Card.CARDVALUE.huit);
		game.Do("drag Chip4 BetSlot1", "tap DealButton", "wait 15", "tap StandButton", "wait 20");
		string udid = AppSettings.manager.UDID;
		game.Dispose();
		Assert.Equal(new[] { "onStartSession FLURRY_ANDROID", "setUserID " + udid }, FlurryAndroid.Events.Take(2));
		Assert.Equal("onEndSession", FlurryAndroid.Events.Last());
		Assert.Contains("logEvent MAIN_MENU_INAPP_BUTTON_CLICKED {STACK=1010}", FlurryAndroid.Events);
		Assert.Contains("logEvent MAIN_MENU_PLAY_CLICKED", FlurryAndroid.Events);
		Assert.Contains("logEvent HAND timed", FlurryAndroid.Events);
		Assert.Contains("endTimedEvent HAND", FlurryAndroid.Events);
		Assert.Contains(FlurryAndroid.Events, e => e.StartsWith("logEvent HAND_GAIN {GAIN=100, HANDS_PLAYED=1, STACK_AFTER=1110,"));
	}

	[Fact]
	public void Ads_DrawnByTheirGates_ClicksOpenTheLink_RefreshFetchesAgain()
	{
		using Game game = new Game();
		game.ToMenu();
		// No banner is drawn while the shop popup is up; after Back, the 320 by 50 banner draws at
		// 320,590.
		Assert.DoesNotContain("DrawTexture 320,590", game.Do("show"));
		Assert.Contains("GUI DrawTexture 320,590,320,50", game.Do("tap BackButton", "wait 0.1", "show"));
		Assert.True(GameHost.Find("PubPanelMenu").GetComponent<MeshRenderer>().enabled);
		// A mouse click inside the banner and a touch each open the ad link, so it is opened
		// twice.
		game.Do("click 400 600", "wait 0.1", "touch 480 154", "wait 0.1");
		Assert.Equal(new[] { Url("/click"), Url("/click") }, Application.OpenedURLs);
		Assert.Contains("logEvent AD_CLICKED {PLACE_ID=Menu, URL=" + Url("/click") + "}", FlurryAndroid.Events);
		int fetched = GameHost.Server.Requests.Count(r => r.Contains("&place=Menu&"));
		// 30 s of game time make the Menu place fetch exactly once more.
		game.Do("wait 30");
		Assert.Equal(fetched + 1, GameHost.Server.Requests.Count(r => r.Contains("&place=Menu&")));
		// The loading screen draws a 300 by 300 ad, and the table draws a banner at the top.
		Assert.Contains("GUI DrawTexture 330,340,300,300", game.Do("tap PlayButton", "wait 3", "show"));
		Assert.Contains("GUI DrawTexture 320,0,320,50", game.Do("tap SkipButton", "wait 1", "show"));
	}

	[Fact]
	public void DevelopmentScripts_LogTheirStrings_AndFanTheCards()
	{
		Game game = null;
		// The Game is built inside Printed so that what scripts log at start-up is caught; using
		// (game) then disposes it.
		string printed = Printed(() => game = new Game());
		using (game) {
			Assert.Contains("[Log] dada\ndodo\ndidi\n", printed);
			Assert.Contains("[Log] tagadac\n10.6\ntigidic", printed);
			Transform first = GameHost.Find("TestEvantail/CARD_1").transform, middle = GameHost.Find("TestEvantail/CARD_3").transform;
			// (z + 540) % 360 - 180 brings an angle into -180 up to 180, so a stored 330 reads as
			// -30. The first card is thus turned -30 degrees at x 1, and the middle card sits
			// unturned at the origin.
			Assert.Equal(-30f, (first.localEulerAngles.z + 540f) % 360f - 180f, 3);
			Assert.Equal(1f, first.localPosition.x, 3);
			Assert.Equal(0f, middle.localPosition.x, 3);
			Assert.Equal(0f, middle.localPosition.y, 3);
			Assert.Equal(0f, (middle.localEulerAngles.z + 540f) % 360f - 180f, 3);
		}
	}
}
