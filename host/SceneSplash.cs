/*
 * Creates the splash scene's persistent objects in one pass of Build. Each manager gets a root
 * object of its own and its constant values, and goes into the static built list so that FillNulls
 * fills its leftover references only after the whole scene is set. Every server endpoint is
 * GameHost.Server.BaseUrl plus a path. The ads are made before AdManager, which receives them, and
 * PubMaterialsManager links two 3D-panel materials to ads through the same name constants. Prefabs
 * and TablePrefabs fill the prefab list before the leaderboard manager looks up its button prefab
 * in it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene 0, the splash ("Intersticiel"): the persistent managers with their Inspector values, and
/// the splash ad, and the two development scripts. AdManager.Start moves on to the menu.
/// </summary>
public static class SceneSplash
{
	// ---- Inspector values --------------------------------------------------------------------
	public const string Name = "Intersticiel";

	// AppSettings
	const int TargetFrameRate = 30;
	/// <summary>
	/// The app identity; AppVersion is also handed to AdManager as its version.
	/// </summary>
	const string AppName = "BLACKJACK";
	const string AppDisplayName = "Blackjack";
	const string AppVersion = "1.0";
	/// <summary>
	/// One signing key shared by AppSettings, GameParameters, InAppPurchaseTracking and
	/// UrbanAirship; changing it here changes it for all four.
	/// </summary>
	const string HmacMd5Key = "BLACKJACK_KEY";
	// {0} UDID ({1}, the old UDID, is also given)
	const string CommonParametersFormat = "?udid={0}";
	// {0} platform, {1} app, {2} version, {3} language, {4} UDID, {5} old UDID, {6} signature
	const string MoreGamesParametersFormat = "?platform={0}&app={1}&version={2}&lang={3}&udid={4}&udid_old={5}&sign={6}";

	// CreditsManager, GameParameters
	const int InitCredits = 1000;
	/// <summary>
	/// Assigned to the DEFAULT fields of GameParameters: the slot gains and daily credits it holds
	/// before any other value replaces them.
	/// </summary>
	const float GainSlotGame1 = 500f;
	const float GainSlotGame2 = 2000f;
	const float DailyCredits = 200f;
	// {0}-{2} device platform, app, version; {3}-{5} platform, app, version again; {6} language;
	// {7} UDID; {8} old UDID; {9} signature
	const string GameParametersFormat = "?dplatform={0}&dapp={1}&dversion={2}&platform={3}&app={4}&version={5}&lang={6}&udid={7}&udid_old={8}&sign={9}";

	// OptionsManager (the option names are also the sound source names)
	static readonly string[] Options = { "CINEMATICS", "SOUNDS", "AMBIENT_SOUND", "VOICE" };

	// SoundsManager: sources and the sound names the code plays
	static readonly string[] SoundEffects = {
		"SND_KASHING", "SND_CHIPS", "SND_SLOT_MACHINE", "SND_AMBIENT",
		"SND_CARD_SHOW_1", "SND_CARD_SHOW_2", "SND_CARD_SLIDE",
	};

	// AdManager: {0} application id, {1} place, {2} version, {3} support category, {5} UDID,
	// {6} old UDID, {7}/{8} screen size, {9}/{10} ad size, {13} language, {14} key, {15} format,
	// {16} network ({4}, {11}, {12} are empty)
	const string AdParametersFormat = "?app={0}&place={1}&version={2}&support={3}&udid={5}&udid_old={6}&sw={7}&sh={8}&w={9}&h={10}&lang={13}&key={14}&format={15}&network={16}";
	/// <summary>
	/// AdManager's key, application id and the format it asks the server for.
	/// </summary>
	const string AdKey = "AD_KEY";
	const string AdApplicationID = "BLACKJACK_ANDROID";
	const string AdFormat = "xml";
	/// <summary>
	/// Cache age in days, retry delay after an error, the time limit for fetching the splash XML,
	/// and the loading icon's size, all passed to AdManager as they are.
	/// </summary>
	const int NDaysPixFileIsObsolete = 7;
	const float TimeNextAttemptWhenError = 30f;
	const float LimitTimeForIntersticielXMLRetrieval = 5f;
	const float LoadingIconSize = 64f;
	// The ads: object name, place, size asked of the server (-1 = screen)
	public const string AdMenuName = "AdMenu";
	/// <summary>
	/// These names are both the ad objects' names and the adName values in PubMaterial, so renaming
	/// one moves both together.
	/// </summary>
	public const string AdGameOverName = "AdGameOver";
	public const string AdInGameName = "AdInGame";
	public const string AdLoadingMainName = "AdLoadingMain";
	/// <summary>
	/// Banners (320 x 50) serve the menu and in-game places; the 300 x 300 square serves the
	/// game-over and loading places.
	/// </summary>
	const int BannerWidth = 320;
	const int BannerHeight = 50;
	const int SquareSize = 300;

	// PubMaterialsManager: the materials of the 3D ad panels and the ad that fills each one
	public const string PubMaterialMenu = "PUB_MENU";
	/// <summary>
	/// PubMaterialMenu is also read by SceneMenu for its board; PubMaterialMain is linked to the
	/// in-game ad.
	/// </summary>
	public const string PubMaterialMain = "PUB_MAIN";

	// Game Center, Flurry, billing, tracking, push, activation, offer wall
	const string LeaderboardID = "blackjack.highscore";
	const string FlurryAppCodeIOS = "FLURRY_IOS";
	const string FlurryAppCodeAndroid = "FLURRY_ANDROID";
	const string BillingKey = "BILLING_KEY";
	/// <summary>
	/// ProductNames and ProductChips pair up by index, so "blackjack.chips.2500" grants 2500 chips;
	/// the loop in Build indexes ProductChips by ProductNames' length, so both arrays must stay the
	/// same length.
	/// </summary>
	static readonly string[] ProductNames = {
		"blackjack.chips.1000", "blackjack.chips.2500", "blackjack.chips.6000",
		"blackjack.chips.15000", "blackjack.chips.40000", "blackjack.chips.100000",
	};
	static readonly int[] ProductChips = { 1000, 2500, 6000, 15000, 40000, 100000 };
	// tracking: {0}-{8} as GameParameters, {9} product or item, {10} chips, {11} signature
	const string TrackingFormat = "?dplatform={0}&dapp={1}&dversion={2}&platform={3}&app={4}&version={5}&lang={6}&udid={7}&udid_old={8}&item={9}&c={10}&sign={11}";
	// push token: {0}-{8} as above, {9} device token, {10} signature
	const string PushTokenFormat = "?dplatform={0}&dapp={1}&dversion={2}&platform={3}&app={4}&version={5}&lang={6}&udid={7}&udid_old={8}&token={9}&sign={10}";
	const string GarlezoDisplayName = "Garlezo";
	const bool TapjoyAllowed = true;

	// The two development scripts: TestEvantail fans five blank cards over 60 degrees
	const int FanCards = 5;
	const float FanAngle = 60f;
	const float FanRadius = 2f;
	const float FanCardZOffset = 0.01f;

	// ---- Build ---------------------------------------------------------------------------------
	public static void Build()
	{
		// Read once; every endpoint below is this base plus a path, such as BaseUrl + "/ad" for
		// AdManager.
		string server = GameHost.Server.BaseUrl;
		// built is static and outlives a call, so clearing it first keeps a second Build from
		// filling the components of an earlier one.
		built.Clear();

		// The constants go into the manager's fields one by one.
		AppSettings appSettings = Manager<AppSettings>("AppSettings");
		appSettings.targetFrameRate = TargetFrameRate;
		appSettings.appName = AppName;
		appSettings.appDisplayName = AppDisplayName;
		appSettings.appVersion = AppVersion;
		appSettings.hmacMd5Key = HmacMd5Key;
		appSettings.commonParametersFormatString = CommonParametersFormat;
		appSettings.moreGamesParametersFormatString = MoreGamesParametersFormat;
		appSettings.urlOtherGames = server + "/moregames";

		// Only the starting credits are set; the rest of CreditsManager is left to FillNulls.
		Manager<CreditsManager>("CreditsManager").initCredits = InitCredits;

		GameParameters parameters = Manager<GameParameters>("GameParameters");
		parameters.urlGameParametersRequest = server + "/parameters";
		parameters.formatStringGameParametersRequest = GameParametersFormat;
		parameters.hmacMd5Key = HmacMd5Key;
		parameters.gainSlotGameDEFAULT1 = GainSlotGame1;
		parameters.gainSlotGameDEFAULT2 = GainSlotGame2;
		parameters.dailyCreditsDEFAULT = DailyCredits;

		// One OPTION per name, carrying only its name; CINEMATICS is the one option with no sound
		// source below.
		OptionsManager options = Manager<OptionsManager>("OptionsManager");
		foreach (string name in Options) {
			OptionsManager.OPTION option = new OptionsManager.OPTION();
			option.name = name;
			options.options.Add(option);
		}

		// Created with no values of its own; FillNulls still reaches it through built.
		Manager<FlagsManager>("FlagsManager");

		PrefabsManager prefabs = Manager<PrefabsManager>("PrefabsManager");
		// Both builders append to the same listPrefabs; the Prefabs.Find call for the leaderboard
		// button searches this list, so this must come first.
		Prefabs.AddAll(prefabs.listPrefabs);
		TablePrefabs.AddAll(prefabs.listPrefabs);

		SoundsManager sounds = Manager<SoundsManager>("SoundsManager");
		// Three sources, each on a child of the SoundsManager object: SOUNDS plays sounds
		// simultaneously, while AMBIENT_SOUND and VOICE stop the current sound before playing.
		AddSoundSource(sounds, "SOUNDS", SoundsManager.SOUND_SOURCE_BEHAVIOR.playSimultaneously);
		AddSoundSource(sounds, "AMBIENT_SOUND", SoundsManager.SOUND_SOURCE_BEHAVIOR.stopAndPlay);
		AddSoundSource(sounds, "VOICE", SoundsManager.SOUND_SOURCE_BEHAVIOR.stopAndPlay);
		// Seven effects plus one voice key per HostessManager event; each item gets a clip asset
		// of the same name and an empty per-language list.
		List<string> soundNames = new List<string>(SoundEffects);
		soundNames.AddRange(SceneMainVoices());
		foreach (string name in soundNames) {
			SoundsManager.SOUNDITEM item = new SoundsManager.SOUNDITEM();
			item.name = name;
			item.audioClipNoLang = global::Build.NewAsset<AudioClip>(name);
			item.sndItemLangs = new List<SoundsManager.SOUNDITEM_BY_LANG>();
			sounds.listSndItems.Add(item);
		}

		Manager<LANG>("LANG");

		// The ads, then AdManager (its Awake files them by name)
		Ad splash = NewAd<AdIntersticiel>("AdIntersticiel", AdManager.PLACEID.SplashScreen, -1, -1, new Rect(0, 0, Screen.width, Screen.height));
		// Centering uses integer division: on a 1280 x 720 screen the banner rect is (480, 670,
		// 320, 50); on a width of 481, (481 - 320) / 2 gives 80.
		Ad adMenu = NewAd<AdMenu>(AdMenuName, AdManager.PLACEID.Menu, BannerWidth, BannerHeight,
			new Rect((Screen.width - BannerWidth) / 2, Screen.height - BannerHeight, BannerWidth, BannerHeight));
		Ad adGameOver = NewAd<AdGameOver>(AdGameOverName, AdManager.PLACEID.GameOver, SquareSize, SquareSize,
			new Rect((Screen.width - SquareSize) / 2, (Screen.height - SquareSize) / 2, SquareSize, SquareSize));
		Ad adInGame = NewAd<AdInGame>(AdInGameName, AdManager.PLACEID.InGame, BannerWidth, BannerHeight,
			new Rect((Screen.width - BannerWidth) / 2, 0, BannerWidth, BannerHeight));
		Ad adLoading = NewAd<AdLoadingMain>(AdLoadingMainName, AdManager.PLACEID.MenuToGame, SquareSize, SquareSize,
			new Rect((Screen.width - SquareSize) / 2, Screen.height - SquareSize, SquareSize, SquareSize));

		// Built directly instead of through Manager, so it isn't in built and is filled explicitly
		// once its fields are set.
		GameObject adManagerGO = global::Build.Obj("AdManager");
		AdManager adManager = (AdManager)adManagerGO.AddComponent(typeof(AdManager));
		adManager.baseURL = server + "/ad";
		adManager.formatStringParametersAdRequest = AdParametersFormat;
		adManager.key = AdKey;
		adManager.applicationID = AdApplicationID;
		adManager.version = AppVersion;
		adManager.supportCategory = AdManager.SUPPORTCATEGORY.App;
		adManager.adFormat = AdFormat;
		adManager.nDaysPixFileIsObsolete = NDaysPixFileIsObsolete;
		adManager.timeNextAttemptWhenError = TimeNextAttemptWhenError;
		adManager.limitTimeForIntersticielXMLRetrieval = LimitTimeForIntersticielXMLRetrieval;
		adManager.loadingIconSize = LoadingIconSize;
		adManager.adIntersticiel = splash;
		// The four placed ads, in the order menu, game over, in game, loading.
		adManager.ads = new Ad[] { adMenu, adGameOver, adInGame, adLoading };
		adManager.texturesLoadingIcon = new Texture2D[] { global::Build.NewAsset<Texture2D>("LoadingIcon") };
		global::Build.FillNulls(adManager);

		PubMaterialsManager pubMaterials = Manager<PubMaterialsManager>("PubMaterialsManager");
		// Each entry ties a 3D-panel material to the ad named by adName: PUB_MENU shows AdMenu's
		// ad, PUB_MAIN shows AdInGame's.
		pubMaterials.pubMaterials = new List<PubMaterialsManager.PUBMATERIAL> {
			PubMaterial(PubMaterialMenu, AdMenuName),
			PubMaterial(PubMaterialMain, AdInGameName),
		};

		FlurryCustomManager flurry = Manager<FlurryCustomManager>("FlurryCustomManager");
		flurry.flurryAppCodeIOS = FlurryAppCodeIOS;
		flurry.flurryAppCodeANDROID = FlurryAppCodeAndroid;

		GameCenterCustomManager gameCenter = Manager<GameCenterCustomManager>("GameCenterCustomManager");
		gameCenter.leaderboardID = LeaderboardID;
		// Looked up by name in the list filled by Prefabs and TablePrefabs.
		gameCenter.gameCenterButtonPrefab = Prefabs.Find(prefabs.listPrefabs, Prefabs.GameCenterButton);

		StoreKitANDROIDCustomManager store = Manager<StoreKitANDROIDCustomManager>("StoreKitANDROIDCustomManager");
		store.key = BillingKey;
		// One CHIPSLEVEL per product, taking the name and chip count at the same index.
		for (int i = 0; i < ProductNames.Length; i++) {
			StoreKitANDROIDCustomManager.CHIPSLEVEL level = new StoreKitANDROIDCustomManager.CHIPSLEVEL();
			level.prodName = ProductNames[i];
			level.nChips = ProductChips[i];
			store.chipsLevels.Add(level);
		}

		InAppPurchaseTracking tracking = Manager<InAppPurchaseTracking>("InAppPurchaseTracking");
		tracking.urlTrackingBuyRequest = server + "/track/buy";
		tracking.urlTrackingSpendRequest = server + "/track/spend";
		tracking.urlTrackingWinRequest = server + "/track/win";
		// Buy, spend and win requests share one query format and key; only their URLs differ.
		tracking.formatStringParametersBuyRequest = TrackingFormat;
		tracking.formatStringParametersSpendRequest = TrackingFormat;
		tracking.formatStringParametersWinRequest = TrackingFormat;
		tracking.hmacMd5Key = HmacMd5Key;

		// The environment is set to prod; both the dev and prod key pairs are filled in.
		UrbanAirship push = Manager<UrbanAirship>("UrbanAirship");
		push.environnement = UrbanAirship.ENVIRONNEMENT.prod;
		push.appKeyDev = "UA_KEY_DEV";
		push.appSecretDev = "UA_SECRET_DEV";
		push.appKeyProd = "UA_KEY_PROD";
		push.appSecretProd = "UA_SECRET_PROD";
		push.baseUrlPushToken = server + "/pushtoken";
		push.formatStringParametersPushToken = PushTokenFormat;
		push.hmacMd5Key = HmacMd5Key;

		GarlezoManager garlezo = Manager<GarlezoManager>("GarlezoManager");
		garlezo.urlActivateGarlezo = server + "/activate";
		garlezo.urlGarlezo = server + "/partner";
		garlezo.garlezoDisplayName = GarlezoDisplayName;

		Manager<TapjoyCustomManager>("TapjoyCustomManager").allowed = TapjoyAllowed;

		// The two development scripts, each on an object of its own as a developer drops them in a scene
		global::Build.Obj("TestDivers").AddComponent(typeof(TestDivers));
		TestEvantail fan = (TestEvantail)global::Build.Obj("TestEvantail").AddComponent(typeof(TestEvantail));
		// The card prefab is a blank object with one text child reading "card".
		GameObject card = Engine.NewPrefab("DevCard");
		global::Build.Text("Text", card, "card");
		fan.cardGOPrefab = card;
		fan.nCards = FanCards;
		fan.angleEventail = FanAngle;
		fan.radiusEventail = FanRadius;
		fan.cardZOffset = FanCardZOffset;

		// The remaining references (blank clips, textures, ...) of every manager
		foreach (MonoBehaviour m in built) {
			global::Build.FillNulls(m);
		}
	}

	/// <summary>
	/// Filled by Manager during Build and read only by the final FillNulls loop.
	/// </summary>
	static readonly List<MonoBehaviour> built = new List<MonoBehaviour>();

	/// <summary>A root object named name with the component T; filled (FillNulls) once the scene is set.</summary>
	static T Manager<T>(string name) where T : MonoBehaviour
	{
		// Build.Obj with no parent gives a root object; the component is recorded for the deferred
		// fill.
		T m = (T)global::Build.Obj(name).AddComponent(typeof(T));
		built.Add(m);
		return m;
	}

	/// <summary>
	/// T chooses which Ad subclass is added; all its fields are set here, so it is filled at once
	/// rather than through built.
	/// </summary>
	static Ad NewAd<T>(string name, AdManager.PLACEID place, int width, int height, Rect rect) where T : Ad
	{
		Ad ad = (Ad)global::Build.Obj(name).AddComponent(typeof(T));
		ad.placeID = place;
		ad.width = width;
		ad.height = height;
		ad.adRect = rect;
		global::Build.FillNulls(ad);
		return ad;
	}

	static void AddSoundSource(SoundsManager sounds, string name, SoundsManager.SOUND_SOURCE_BEHAVIOR behavior)
	{
		SoundsManager.SOUNDSOURCE source = new SoundsManager.SOUNDSOURCE();
		source.name = name;
		// The AudioSource lives on a child of the SoundsManager object, named like the source.
		source.audioSource = (AudioSource)global::Build.Obj(name, sounds.gameObject).AddComponent(typeof(AudioSource));
		source.audioSource.loop = name == "AMBIENT_SOUND";  // the ambient sound loops until stopped
		source.behavior = behavior;
		source.specificPlaySoundSourceCoroutine = string.Empty;
		sounds.listSndSources.Add(source);
	}

	/// <summary>
	/// The material is a new asset named like the pub material, with a texture scale of one.
	/// </summary>
	static PubMaterialsManager.PUBMATERIAL PubMaterial(string name, string adName)
	{
		PubMaterialsManager.PUBMATERIAL pubMaterial = new PubMaterialsManager.PUBMATERIAL();
		pubMaterial.name = name;
		pubMaterial.adName = adName;
		pubMaterial.material = global::Build.NewAsset<Material>(name);
		pubMaterial.textureScale = Vector2.one;
		return pubMaterial;
	}

	/// <summary>The dealer's voice keys, one per HostessManager event ("VOICE_" + event name).</summary>
	static IEnumerable<string> SceneMainVoices()
	{
		// The keys are produced lazily; AddRange in Build walks them all, in the enum's declared
		// order.
		foreach (string e in System.Enum.GetNames(typeof(HostessManager.EVENTTYPE))) {
			yield return "VOICE_" + e;
		}
	}
}
