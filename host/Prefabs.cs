using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The popup and screen prefabs of the menu side: placeholders with the components and children
/// that the code looks up in them. The table's prefabs are in TablePrefabs.
/// </summary>
public static class Prefabs
{
	// Inspector values
	static readonly string[] ProductLabels = { "1,000", "2,500", "6,000", "15,000", "40,000", "100,000" };
	static readonly Vector3 OffsetPosSlidingTapjoyGain = new Vector3(0f, 1f, -1f);
	const int HelpPages = 4;
	static readonly Vector3 HelpLocalOffset = new Vector3(0f, 0.5f, -0.5f);
	const float GainSlideSpeed = 1f;
	const float GainSlideDuration = 1f;

	/// <summary>Names of the two prefabs that are not asked for by name but set in fields.</summary>
	public const string GameCenterButton = "GAMECENTER_BUTTON";
	public const string GarlezoPopup = "GARLEZO_POPUP";

	public static void AddAll(List<PrefabsManager.PREFAB> list)
	{
		Add(list, "INAPP_POPUP_ANDROID", InAppPopupAndroid());
		Add(list, "MSG_POPUP_RATIO_4_1", MessagePopup4To1());
		Add(list, "MSG_POPUP_RATIO_8_1", MessagePopup8To1());
		Add(list, "HELP_POPUP", HelpPopup());
		Add(list, "LOADING_SCREEN", LoadingScreenPrefab());
		Add(list, "GAIN_SLIDING_FADE_OUT", GainSlidingFadeOut());
		Add(list, GarlezoPopup, GarlezoPopupPrefab());
		Add(list, GameCenterButton, GameCenterButtonPrefab());
	}

	public static GameObject Find(List<PrefabsManager.PREFAB> list, string name)
	{
		PrefabsManager.PREFAB p = list.Find(delegate(PrefabsManager.PREFAB item) { return item.name == name; });
		return p != null ? p.prefab : null;
	}

	static void Add(List<PrefabsManager.PREFAB> list, string name, GameObject prefab)
	{
		PrefabsManager.PREFAB p = new PrefabsManager.PREFAB();
		p.name = name;
		p.prefab = prefab;
		list.Add(p);
	}

	/// <summary>The chips shop: MenuBuyCreditsANDROID, the six products, Back and the offer wall button.</summary>
	static GameObject InAppPopupAndroid()
	{
		GameObject root = Engine.NewPrefab("INAPP_POPUP_ANDROID");
		MenuBuyCreditsANDROID shop = (MenuBuyCreditsANDROID)root.AddComponent(typeof(MenuBuyCreditsANDROID));
		shop.sprTxtCredits = Build.Text("CreditsText", root);
		for (int i = 0; i < 6; i++) {
			Build.LabelOf(Build.Button("Credits" + (i + 1) + "Button", root, shop, "Credits" + (i + 1) + "HasBeenHit")).Text = ProductLabels[i];
		}
		shop.backButton = Label(Build.Button("BackButton", root, shop, "BackButtonHasBeenHit"), "BACK").gameObject;
		UIButton freeChips = Label(Build.Button("GetChipsTapjoyButton", root, shop, "GetChipsTapjoy"), "FREE_CHIPS");
		shop.getFreeChipsButton = freeChips.gameObject;
		shop.getFreeChipsButtonLabel = Build.LabelOf(freeChips);
		shop.orBuyChipsLabel = Build.LangText(Build.Text("OrBuyChipsLabel", root), "BUY_CHIPS");
		shop.offsetPosSlidingTapjoyGain = OffsetPosSlidingTapjoyGain;
		Build.FillNulls(shop);
		return root;
	}

	/// <summary>A message box; the code writes the message with GetComponentInChildren.</summary>
	static GameObject MessagePopup4To1()
	{
		GameObject root = Engine.NewPrefab("MSG_POPUP_RATIO_4_1");
		Build.Text("Text", root);
		return root;
	}

	/// <summary>The purchase message box; the code writes it with GetComponent, so the text is on the root.</summary>
	static GameObject MessagePopup8To1()
	{
		GameObject root = Engine.NewPrefab("MSG_POPUP_RATIO_8_1");
		root.AddComponent(typeof(SpriteText));
		return root;
	}

	/// <summary>The instructions: InstructionsPanel, its help pages, Left, Right, Back and "learn about blackjack".</summary>
	static GameObject HelpPopup()
	{
		GameObject root = Engine.NewPrefab("HELP_POPUP");
		InstructionsPanel panel = (InstructionsPanel)root.AddComponent(typeof(InstructionsPanel));
		Build.LabelOf(Build.Button("LeftButton", root, panel, "LeftButtonHasBeenHit")).Text = "<";
		Build.LabelOf(Build.Button("RightButton", root, panel, "RightButtonHasBeenHit")).Text = ">";
		Label(Build.Button("HelpBackButton", root, panel, "BackButtonHasBeenHit"), "BACK");
		panel.firstTimeLabelGO = Build.LangText(Build.Text("FirstTimeLabel", root), "FIRST_TIME").gameObject;
		panel.firstTimeButtonGO = Label(Build.Button("LearnAboutBlackJackButton", root, panel, "LearnAboutBlackJack"), "LEARN_ABOUT_BLACKJACK").gameObject;
		panel.helpGOPrefabs = new GameObject[HelpPages];
		for (int i = 0; i < HelpPages; i++) {
			GameObject page = Engine.NewPrefab("HelpPage" + (i + 1));
			Build.Text("Text", page, "Help page " + (i + 1) + "/" + HelpPages);
			panel.helpGOPrefabs[i] = page;
		}
		panel.localOffset = HelpLocalOffset;
		panel.wikiBlackjackUrlFR = GameHost.Server.BaseUrl + "/wiki/fr";
		panel.wikiBlackjackUrlEN = GameHost.Server.BaseUrl + "/wiki/en";
		Build.FillNulls(panel);
		return root;
	}

	/// <summary>The screen shown before the first game: Skip starts it, Buy opens the shop.</summary>
	static GameObject LoadingScreenPrefab()
	{
		GameObject root = Engine.NewPrefab("LOADING_SCREEN");
		LoadingScreen screen = (LoadingScreen)root.AddComponent(typeof(LoadingScreen));
		screen.buttonBuy = Label(Build.Button("BuyButton", root, screen, "BuyButtonHasBeenHit"), "BUY_CHIPS").gameObject;
		screen.buttonSkip = Label(Build.Button("SkipButton", root, screen, "SkipButtonHasBeenHit"), "SKIP").gameObject;
		Build.FillNulls(screen);
		return root;
	}

	/// <summary>The "+N" label that rises and fades; the code writes it with GetComponent.</summary>
	static GameObject GainSlidingFadeOut()
	{
		GameObject root = Engine.NewPrefab("GAIN_SLIDING_FADE_OUT");
		SpriteText text = (SpriteText)root.AddComponent(typeof(SpriteText));
		SlideAndFadeOut slide = (SlideAndFadeOut)root.AddComponent(typeof(SlideAndFadeOut));
		slide.sprTxt = text;
		slide.moveSpeed = GainSlideSpeed;
		slide.duration = GainSlideDuration;
		return root;
	}

	/// <summary>
	/// The activation popup: its label, and Replay, Menu and the partner button, whose label
	/// (textButtonGarlezo) is a child of the button, as the popup removes the parent when there is
	/// no partner name.
	/// </summary>
	static GameObject GarlezoPopupPrefab()
	{
		GameObject root = Engine.NewPrefab(GarlezoPopup);
		GarlezoGameOverPopup popup = (GarlezoGameOverPopup)root.AddComponent(typeof(GarlezoGameOverPopup));
		popup.labelSpriteText = Build.Text("Label", root);
		Label(Build.Button("GarlezoReplayButton", root, popup, "ReplayButtonHasBeenHit"), "REPLAY");
		Label(Build.Button("GarlezoMenuButton", root, popup, "MenuButtonHasBeenHit"), "MENU");
		popup.textButtonGarlezo = Build.LabelOf(Build.Button("GarlezoButton", root, popup, "GarlezoButtonHasBeenHit"));
		Build.FillNulls(popup);
		return root;
	}

	/// <summary>The leaderboard button; GameCenterCustomManager wires it when it makes one.</summary>
	static GameObject GameCenterButtonPrefab()
	{
		GameObject root = Engine.NewPrefab("GameCenterButton");
		root.AddComponent(typeof(UIButton));
		Build.Text("Text", root, "Game Center");
		return root;
	}

	static UIButton Label(UIButton button, string textID)
	{
		Build.LangText(Build.LabelOf(button), textID);
		return button;
	}
}
