/*
 * Checks the rules behind the menu, shop and service jobs, one rule at a time. Most tests start a
 * fresh Game on its own data folder, change a manager field, a prefs value or the server path a
 * request goes to, and let game time pass with "wait". They then read the managers, PlayerPrefs,
 * the test server's request log or the recorded alerts. The Tools test needs no running game, and
 * the helpers Url, Activate and Printed come from MenuTests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the menu, shop and service jobs rest on, grouped by rule.</summary>
public class MenuRulesTests
{
	/// <summary>
	/// The Game is created only to start the host before AppSettings.manager is read.
	/// </summary>
	[Fact]
	public void Md5_SignsTheInputWithTheKey_AsTheKnownDigest()
	{
		using Game game = new Game();
		// md5("abc_BLACKJACK_KEY")
		Assert.Equal("1c7a0759a678225a4b64ff71bff415d9", AppSettings.manager.getMd5Hash("abc"));
	}

	/// <summary>
	/// BLACKJACK_LANGUAGE, set by the Game constructor, picks the language: French gives its own
	/// text and FR, German falls back to the English text and EN, and an unknown key comes back
	/// unchanged.
	/// </summary>
	[Theory]
	[InlineData("French", "Jouer", "FR")]
	[InlineData("German", "Play", "EN")]
	public void Lang_TextsInTheSystemLanguage_EnglishOtherwise_TheKeyWhenUnknown(string language, string play, string code)
	{
		using Game game = new Game(language: language);
		Assert.Equal(play, LANG.manager.TEXT("PLAY"));
		Assert.Equal(code, LANG.manager.lang.ToString());
		Assert.Equal("NO_SUCH_TEXT", LANG.manager.TEXT("NO_SUCH_TEXT"));
	}

	[Theory]
	[InlineData("/activate")]
	[InlineData("/click")]
	public void GameParameters_AReplyWithoutItsTags_ChangesNothing(string path)
	{
		using Game game = new Game();
		// Lets the start-up fetch finish first, so the second fetch starts from the values it
		// left: 1010 credits and a slot gain of 100.
		game.Do("wait 0.1");
		// Drops the alert the start-up fetch raised, so the Empty check sees only this fetch's
		// alerts.
		EtceteraAndroid.Alerts.Clear();
		GameParameters.manager.urlGameParametersRequest = MenuTests.Url(path);
		GameParameters.manager.StartCoroutine("FetchParameters");
		game.Do("wait 0.1");
		Assert.Contains(GameHost.Server.Requests, r => r.StartsWith(path + "?dplatform="));
		Assert.Equal(1010f, CreditsManager.manager.credits);
		Assert.Equal(100f, GameParameters.manager.gainSlotGame1);
		Assert.Empty(EtceteraAndroid.Alerts);
	}

	/// <summary>
	/// Replies that do not ask for the popup: flag 0, a flag that is not a number, and a flag under
	/// a root other than GARLEZO.
	/// </summary>
	[Theory]
	[InlineData("<GARLEZO><FLAG>0</FLAG><VALUE>Hi</VALUE></GARLEZO>")]
	[InlineData("<GARLEZO><FLAG>yes</FLAG><VALUE>Hi</VALUE></GARLEZO>")]
	[InlineData("<REPLY><FLAG>1</FLAG></REPLY>")]
	public void ActivateGarlezoRequest_NoFlag1_SetsTheMenuButtonWithoutThePopup(string xml)
	{
		using Game game = new Game();
		game.Do("wait 0.1");
		// Cleared first because start-up activation already set it, so true afterwards can come
		// only from this request.
		GarlezoManager.manager.canDisplayMenuButton = false;
		MenuTests.Activate(xml);
		game.Do("wait 0.1");
		Assert.True(GarlezoManager.manager.canDisplayMenuButton);
		Assert.Null(GameHost.Find("GARLEZO_POPUP"));
	}

	[Fact]
	public void ActivateGarlezoRequest_AReplyWithoutTheTag_SetsTheMenuButton()
	{
		using Game game = new Game();
		game.Do("wait 0.1");
		GarlezoManager.manager.canDisplayMenuButton = false;
		GameObject go = new GameObject("ActivateGarlezoRequest");
		go.transform.parent = GarlezoManager.manager.transform;
		go.AddComponent<ActivateGarlezoRequest>().url = MenuTests.Url("/click");
		game.Do("wait 0.1");
		Assert.True(GarlezoManager.manager.canDisplayMenuButton);
	}

	/// <summary>
	/// With no picture in the reply, the splash ends at once: the menu is up within 0.1 s, and the
	/// ad info stays not OK.
	/// </summary>
	[Theory]
	[InlineData("/parameters")]
	[InlineData("/click")]
	public void Ad_AReplyWithoutAPicture_MovesTheSplashOnAtOnce(string path)
	{
		using Game game = new Game();
		AdManager.manager.baseURL = MenuTests.Url(path);
		Assert.Contains("Scene: Menu", game.Do("wait 0.1", "show"));
		Assert.False(AdManager.manager.GetAd("AdMenu").currAdInfo.isOK);
	}

	/// <summary>
	/// The cached name is the last URL segment up to its first dot, plus .png, so pic.v2.jpg gives
	/// pic.png. A segment with no dot gives an empty path, which counts as cached.
	/// </summary>
	[Theory]
	[InlineData("http://server/ad/pic.v2.jpg", "pic.png")]
	[InlineData("http://server/click", null)]
	public void AdManager_CachesAPictureUnderItsNameAsPng(string url, string file)
	{
		using Game game = new Game();
		Assert.Equal(file == null ? "" : Application.persistentDataPath + "/" + file, AdManager.manager.cachedFileFullPath(url));
		Assert.Equal(file == null, AdManager.manager.fileExistsInCache(url));
	}

	/// <summary>
	/// A cached picture is dated by a UTC yyyyMMdd PlayerPrefs string under its name without
	/// extension. At 8 days old the picture and its key are erased; at 7 days old both are kept.
	/// </summary>
	[Theory]
	[InlineData(8, false)]
	[InlineData(7, true)]
	public void AdManager_ErasesCachedPicturesOlderThanTheirDays(int daysAgo, bool kept)
	{
		using Game game = new Game();
		string picture = Path.Combine(game.data, "old.png");
		File.WriteAllBytes(picture, new byte[] { 1 });
		PlayerPrefs.SetString("old", DateTime.UtcNow.AddDays(-daysAgo).ToString("yyyyMMdd"));
		game.Do("wait 0.1");
		Assert.Equal(kept, File.Exists(picture));
		Assert.Equal(kept, PlayerPrefs.HasKey("old"));
	}

	/// <summary>
	/// Only exact thousands and millions shorten, and the sign is kept. 1500 stays as digits, and
	/// the int and float versions must agree.
	/// </summary>
	[Theory]
	[InlineData(3000000, "3M")]
	[InlineData(-5000, "-5k")]
	[InlineData(1500, "1500")]
	public void Tools_ShortensExactThousandsAndMillions(int value, string shortened)
	{
		Assert.Equal(shortened, Tools.ConvertIntToShortNumberWithLetter(value));
		Assert.Equal(shortened, Tools.ConvertFloatToShortNumberWithLetter(value));
	}

	/// <summary>
	/// On a fresh folder each option is on and stored as 1 under OPTION_ plus its name. Any flag
	/// reads 0 under FLAG_ plus its name.
	/// </summary>
	[Fact]
	public void Defaults_OptionsOn_FlagsDown_AdsOn()
	{
		using Game game = new Game();
		Assert.True(new[] { "SOUNDS", "AMBIENT_SOUND", "VOICE", "CINEMATICS" }.All(OptionsManager.manager.IsOptionOn));
		Assert.Equal(1, PlayerPrefs.GetInt("OPTION_VOICE"));
		Assert.False(FlagsManager.manager.IsFlagUp("ANY"));
		Assert.Equal(0, PlayerPrefs.GetInt("FLAG_ANY"));
		Assert.False(AdManager.manager.noMorePubs);
	}

	/// <summary>
	/// LoadLevel(0) loads the splash again; each manager must still be the first instance, and the
	/// &amp;&amp; checks through Unity's bool conversion that it is not destroyed.
	/// </summary>
	[Fact]
	public void Managers_TheSplashLoadedAgain_KeepTheFirstInstances()
	{
		using Game game = new Game();
		game.ToMenu();
		PrefabsManager prefabs = PrefabsManager.manager;
		FlagsManager flags = FlagsManager.manager;
		StoreKitANDROIDCustomManager store = StoreKitANDROIDCustomManager.manager;
		Application.LoadLevel(0);
		game.ToMenu();
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(prefabs && PrefabsManager.manager == prefabs);
		Assert.True(flags && FlagsManager.manager == flags);
		Assert.True(store && StoreKitANDROIDCustomManager.manager == store);
	}

	/// <summary>
	/// The second tap in the same frame and a third tap while the error message is up both make no
	/// billing request. The unpaid purchase leaves credits at 1010.
	/// </summary>
	[Fact]
	public void Purchase_TappedWhileTheMessageIsUp_IsIgnored()
	{
		using Game game = new Game();
		game.ToMenu();
		string printed = MenuTests.Printed(() => game.Do("tap Credits1Button", "tap Credits2Button", "wait 0.1", "tap Credits3Button"));
		Assert.Single(printed.Split('\n'), line => line.StartsWith("[Billing]"));
		Assert.Equal(1010f, CreditsManager.manager.credits);
	}
}
