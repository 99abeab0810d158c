// Builds the "Main" scene (the blackjack table) in code: what the Unity scene file held.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SceneMain
{
	// ---------------------------------------------------------------------------------------------
	// Inspector values that matter
	// ---------------------------------------------------------------------------------------------

	const int NumberOfCardsets = 8;
	const float PenetrationRate = 0.5f;                 // reshuffle once fewer than 8*52*0.5 = 208 cards remain
	const int MaxBetRelativeToBiggestChip = 5;          // max bet on a slot = chip4 * 5

	// One row an interval: chip1, chip2, chip3, chip4, totalOfChipsToGoDownFromIt, totalOfChipsToGoUpToIt.
	// Credits above the next row's "up" step up; credits below the row's own "down" step down.
	static readonly int[][] BetIntervals = {
		new[] {   1,    5,   25,   100,      0,      0 },
		new[] {   5,   25,  100,   500,   1000,   2000 },
		new[] {  25,  100,  500,  1000,   5000,  10000 },
		new[] { 100,  500, 1000,  5000,  25000,  50000 },
		new[] { 500, 1000, 5000, 25000, 125000, 250000 },
	};

	// The dealer: one blank clip a media (named after the event it answers), its length in
	// seconds, the cutscene event placed on it (at ClipEventAt of its length) if any, and whether
	// she speaks (voice "VOICE_" + event, as SceneSplash names them).
	const string IdleMedia = "IDLE";
	const float ClipEventAt = 0.5f;
	const float VoiceDelay = 0.2f;
	static readonly (string media, float length, string clipEvent, bool voice)[] DealerClips = {
		(IdleMedia,                              4f,   null,                          false),
		("WAIT",                                 3f,   null,                          true),
		("WELCOME",                              3f,   null,                          true),
		("INVITATION_TO_BET",                    2f,   null,                          true),
		("NO_MORE_BETS",                         1.5f, null,                          true),
		("DEAL_ON_SLOT_1",                       1f,   "CardShouldMoveToDestination", false),
		("DEAL_ON_SLOT_2",                       1f,   "CardShouldMoveToDestination", false),
		("DEAL_ON_SLOT_3",                       1f,   "CardShouldMoveToDestination", false),
		("DEAL_NORMAL_CARD_FOR_DEALER_NOT_LAST", 1f,   "CardShouldMoveToDestination", false),
		("DEAL_NORMAL_CARD_FOR_DEALER",          1f,   "CardShouldMoveToDestination", false),
		("DEAL_HOLE_CARD_FOR_DEALER",            1f,   "CardShouldMoveToDestination", false),
		("CHECK_HOLE_CARD_BLACKJACK",            2f,   "CardShouldMoveToDestination", true),
		("CHECK_HOLE_CARD_NO_BLACKJACK",         2f,   "CardShouldMoveToDestination", false),
		("IDLE_TO_CARDS_TRANSITION",             0.5f, null,                          false),
		("CARDS_TO_IDLE_TRANSITION",             0.5f, null,                          false),
		("RETURN_HOLE_CARD_NOT_LAST",            1.5f, "CardShouldMoveToDestination", false),
		("RETURN_HOLE_CARD",                     1.5f, "CardShouldMoveToDestination", false),
		("DEALER_GIVE_CHIPS",                    2f,   "ChipsHasBeenGiven",           false),
		("WIN",                                  2f,   null,                          true),
		("LOSE",                                 2f,   null,                          true),
		("TIP_TO_DEALER",                        2f,   null,                          true),
		("DEALER_APPLAUSE_BLACKJACK",            2f,   null,                          true),
	};
	static readonly int[] FrequencyCoefs = { 1, 2, 4 };  // low, medium, high
	const float MaxWaitingTime = 15f;                    // idle seconds before the WAIT response

	// Cutscene timings (seconds) and chip piles.
	const float FadeTime = 0.2f;
	const float CardTranslationTime = 0.3f;
	const int MaxChipsForAnimation = 10;
	const float ChipThickness = 0.05f;

	// ---------------------------------------------------------------------------------------------

	// Clips are assets: made once and kept for the whole run, as CutsceneManager adds its events
	// to them only the first time the scene starts (its static hasBeenInitialized).
	static Dictionary<string, AnimationClip> clips;
	// The 3D chip models, assets too: made once (again after Engine.Reset destroys them).
	static readonly GameObject[] chipModels = new GameObject[4];

	public static void Build()
	{
		// Cameras
		GameObject camera3D = global::Build.Obj("Main Camera", null, 0f, 6f, -9f);
		camera3D.tag = "MainCamera";
		Camera cam3D = camera3D.AddComponent<Camera>();
		GameObject cameraGui = global::Build.Obj("CameraGUI", null, 0f, 0f, -50f);
		Camera camGui = cameraGui.AddComponent<Camera>();
		camGui.orthographic = true;

		// The table: its renderer (the felt is material 1), the bet circles (their materials fade)
		GameObject table = global::Build.Obj("Table");
		MeshRenderer tableRenderer = table.AddComponent<MeshRenderer>();
		tableRenderer.materials = new Material[] { global::Build.NewAsset<Material>("TableWood"), global::Build.NewAsset<Material>("TableFelt") };
		GameObject[] circles = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			circles[i] = global::Build.Obj("BetCircle" + (i + 1), table);
			circles[i].AddComponent<MeshRenderer>().material = global::Build.NewAsset<Material>("BetCircle");
		}

		// The dealer, her hand bone, her animations
		GameObject dealer = global::Build.Obj("Dealer", null, 0f, 0f, 5f);
		GameObject handBone = global::Build.Obj("HandBone", dealer);
		Animation dealerAnimation = dealer.AddComponent<Animation>();
		foreach (var c in DealerClips)
			dealerAnimation.AddClip(Clip(c.media, c.length), c.media);

		// 3D cards (spawn point, card layouts, hole card place: blank)
		global::Build.Add<CardsAnimationManager>(global::Build.Obj("CardsAnimationManager", table));

		// Chip piles (placeholders: blank)
		ChipsManager chips = global::Build.Obj("ChipsManager", table).AddComponent<ChipsManager>();
		chips.prefabOfChip1 = ChipModel(0);
		chips.prefabOfChip2 = ChipModel(1);
		chips.prefabOfChip3 = ChipModel(2);
		chips.prefabOfChip4 = ChipModel(3);
		chips.epaisseurPourUnJeton = ChipThickness;
		chips.OffsetOfLeftStack = new Vector2(-0.3f, 0.3f);
		chips.OffsetOfRightStack = new Vector2(0.3f, 0f);
		chips.randomRotationOffsetForChips = 30;
		global::Build.FillNulls(chips);

		// The dealer's media and responses
		GameObject hostessGo = global::Build.Obj("Hostess", dealer);
		HostessMedia media = hostessGo.AddComponent<HostessMedia>();
		HostessManager hostess = hostessGo.AddComponent<HostessManager>();
		hostess.characterAnimations = new List<Animation> { dealerAnimation };
		hostess.frequencyCoefs = FrequencyCoefs;
		hostess.maxWaitingTime = MaxWaitingTime;
		foreach (var c in DealerClips)
		{
			media.listMedias.Add(new HostessMedia.MEDIA { name = c.media, SoundManagerKey = c.voice ? "VOICE_" + c.media : "", animClip = Clip(c.media, c.length), englishDelay = VoiceDelay, frenchDelay = VoiceDelay });
			HostessManager.EventResponse response = new HostessManager.EventResponse();
			response.mediaResponses.Add(new HostessManager.MediaResponse { mediaRefName = c.media, frequency = HostessManager.FREQUENCY.medium, speed = 1f });
			if (c.media == IdleMedia)
			{
				response.eventType = HostessManager.EVENTTYPE.NONE;
				hostess.idleResponse = response;
			}
			else
			{
				response.eventType = (HostessManager.EVENTTYPE)Enum.Parse(typeof(HostessManager.EVENTTYPE), c.media);
				hostess.listEventResponses.Add(response);
			}
		}

		// Cutscenes
		GameObject cutsceneGo = global::Build.Obj("CutsceneManager");
		CutsceneManager cutscene = cutsceneGo.AddComponent<CutsceneManager>();
		cutscene.initialDealFadeInTime = FadeTime;
		cutscene.initialDealFadeOutTime = FadeTime;
		cutscene.dealFadeInTime = FadeTime;
		cutscene.dealFadeOutTime = FadeTime;
		cutscene.maxChipsForAnimation = MaxChipsForAnimation;
		cutscene.cardTranslationDealing = CardTranslationTime;
		cutscene.cardRotationDealing = CardTranslationTime;
		cutscene.cardTranslationSplit = CardTranslationTime;
		cutscene.cardRotationSplit = CardTranslationTime;
		cutscene.transformOfBoneForCardDealing = handBone.transform;
		cutscene.animationComponentForEvents = dealerAnimation;
		cutscene.eventsOnAnimClip = new List<CutsceneManager.EventOnAnimClip>();
		foreach (var c in DealerClips)
		{
			if (c.clipEvent != null)
				cutscene.eventsOnAnimClip.Add(new CutsceneManager.EventOnAnimClip { name = c.clipEvent, clip = Clip(c.media, c.length), timeOfTrigger = c.length * ClipEventAt });
		}
		global::Build.FillNulls(cutscene);
		cutscene.gameObjectChipsGivenAtEnd = null;  // set only while chips are in the dealer's hand

		// The table GUI, in front of the GUI camera
		InGameGUIManager gui = BuildGui(cameraGui, out GameObject actionButtons);

		// The game, last, so that the other scripts have started when it starts the round
		GameObject gameGo = global::Build.Obj("GameManager");
		GameManager game = gameGo.AddComponent<GameManager>();
		game.numberOfCardsets = NumberOfCardsets;
		game.penetrationRate = PenetrationRate;
		game.maxBetRelativeToBiggestChip = MaxBetRelativeToBiggestChip;
		game.betIntervals = new GameManager.BetInterval[BetIntervals.Length];
		for (int i = 0; i < BetIntervals.Length; i++)
		{
			int[] row = BetIntervals[i];
			game.betIntervals[i] = new GameManager.BetInterval { chip1Value = row[0], chip2Value = row[1], chip3Value = row[2], chip4Value = row[3], totalOfChipsToGoDownFromIt = row[4], totalOfChipsToGoUpToIt = row[5] };
		}
		game.cameraGuiTransform = cameraGui.transform;
		game.camera3D = cam3D;
		game.cutCardMarge = 0.05f;
		game.sabotSize = 1f;
		game.epaisseurDefausse = 0.5f;
		game.slot1CircleGameObject = circles[0];
		game.slot2CircleGameObject = circles[1];
		game.slot3CircleGameObject = circles[2];
		game.blackjackTableRenderer = tableRenderer;
		game.croupiereTransform = dealer.transform;
		game.targetRatio = 1.5f;
		game.guiTransformsToTranslate = new List<Transform> { actionButtons.transform };
		global::Build.FillNulls(game);  // the shoe's material, the cut card, the discard pile, the table textures
	}

	/// <summary>
	/// InGameGUIManager with its buttons, chips, drop targets, labels and card layouts.
	/// </summary>
	static InGameGUIManager BuildGui(GameObject cameraGui, out GameObject actions)
	{
		GameObject root = global::Build.Obj("InGameGUI", cameraGui, 0f, 0f, 10f);
		InGameGUIManager gui = root.AddComponent<InGameGUIManager>();

		gui.characterWidthForBetLabels = 0.5f;
		gui.cardApparitionTranslationTime = CardTranslationTime;
		gui.cardApparitionRotationTime = CardTranslationTime;
		gui.maxNormalNumberOfChips = 9999999;
		gui.scaleMainEventail = 1f;
		gui.scalePreviousEventail = 0.5f;
		gui.scaleLittleDealerCards = 0.5f;
		gui.scaleCardForResultEventail = 0.7f;
		gui.bankButtonBiggestScale = Vector3.one * 1.15f;
		gui.bankButtonAnimationTime = 0.6f;

		// Bank, skip, menu
		gui.chipsTotalLabel = global::Build.Text("BankLabel", root);
		gui.chipsTotalButton = Button("BankButton", root, gui, "BankButtonPressed", "BANK");
		gui.bankRefletAnimationButton = Button("BankReflectButton", root, null, null);
		gui.bankRefletAnimationButton.animations = new UVAnimation[] { new UVAnimation { name = "Reflect", frameCount = 15, framerate = 15f } };
		gui.skipButton = Button("SkipButton", root, gui, "SkipButtonPressed", "SKIP");
		gui.MenuButton = Button("MenuButton", root, gui, "MenuButtonPressed", "MENU");

		// Chips to drag, each with a label and a pile drawn behind it
		GameObject chipsRow = global::Build.Obj("Chips", root);
		gui.betDragAndDropDelegate = chipsRow.AddComponent<BetDragAndDropDelegate>();
		UIButton[] chips = new UIButton[4];
		SpriteText[] chipLabels = new SpriteText[4];
		PackedSprite[] piles = new PackedSprite[4];
		SpriteText[] pileLabels = new SpriteText[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject chip = global::Build.Obj("Chip" + (i + 1), chipsRow);
			chips[i] = chip.AddComponent<UIButton>();
			chipLabels[i] = global::Build.Text("Label", chip);
			GameObject pile = global::Build.Obj("ChipPile" + (i + 1), chipsRow);
			piles[i] = pile.AddComponent<PackedSprite>();
			pileLabels[i] = global::Build.Text("Label", pile);
		}
		gui.dragableChip1 = chips[0]; gui.dragableChip2 = chips[1]; gui.dragableChip3 = chips[2]; gui.dragableChip4 = chips[3];
		gui.labelChip1 = chipLabels[0]; gui.labelChip2 = chipLabels[1]; gui.labelChip3 = chipLabels[2]; gui.labelChip4 = chipLabels[3];
		gui.textureBehindChip1 = piles[0]; gui.textureBehindChip2 = piles[1]; gui.textureBehindChip3 = piles[2]; gui.textureBehindChip4 = piles[3];
		gui.labelBehindChip1 = pileLabels[0]; gui.labelBehindChip2 = pileLabels[1]; gui.labelBehindChip3 = pileLabels[2]; gui.labelBehindChip4 = pileLabels[3];

		// Drop targets (slots, tip box) and the slots' clear buttons
		gui.tipCollider = DropTarget("TipCollider", root);
		gui.slot1Collider = DropTarget("BetSlot1", root);
		gui.slot2Collider = DropTarget("BetSlot2", root);
		gui.slot3Collider = DropTarget("BetSlot3", root);
		gui.ClearSlot1 = Button("ClearSlot1", root, gui, "ClearSlot1Pressed", text: "X");
		gui.ClearSlot2 = Button("ClearSlot2", root, gui, "ClearSlot2Pressed", text: "X");
		gui.ClearSlot3 = Button("ClearSlot3", root, gui, "ClearSlot3Pressed", text: "X");

		gui.sameBetButton = Button("SameBetButton", root, gui, "SameBetButtonPressed", text: "=");
		gui.newBetButton = Button("NewBetButton", root, gui, "NewBetButtonPressed", text: "+");
		gui.dealButton = Button("DealButton", root, gui, "DealButtonPressed", "DEAL");

		// Initial deal display
		gui.eventailsForDisplayInitialDeal1Hand = Layouts("InitialDeal1Hand", root, 1);
		gui.eventailsForDisplayInitialDeal2Hand = Layouts("InitialDeal2Hand", root, 2);
		gui.eventailsForDisplayInitialDeal3Hand = Layouts("InitialDeal3Hand", root, 3);
		gui.DisplayAtEndInitialDealHasBeenSeenButton = Button("CardsSeenButton", root, gui, "CardsOfInitialDealHasBeenSeenButtonPressed", "CONTINUE");

		// Insurance
		gui.insuranceLabel = global::Build.Obj("InsuranceLabel", root).AddComponent<PackedSprite>();
		global::Build.LangText(global::Build.Text("Text", gui.insuranceLabel.gameObject), "INSURANCE");
		gui.yesInsuranceButton = Button("YesInsuranceButton", root, gui, "YesInsuranceButtonPressed", "YES");
		gui.noInsuranceButton = Button("NoInsuranceButton", root, gui, "NoInsuranceButtonPressed", "NO");

		// Hand being played, player's actions
		actions = global::Build.Obj("ActionButtons", root);
		gui.hitButton = Button("HitButton", actions, gui, "HitButtonPressed", "HIT");
		gui.standButton = Button("StandButton", actions, gui, "StandButtonPressed", "STAND");
		gui.doubleButton = Button("DoubleButton", actions, gui, "DoubleButtonPressed", "DOUBLE");
		gui.splitButton = Button("SplitButton", actions, gui, "SplitButtonPressed", "SPLIT");
		gui.nextHandButton = Button("NextHandButton", actions, gui, "NextHandButtonPressed");
		gui.nextHandLabel = gui.nextHandButton.GetComponentInChildren<SpriteText>();

		// End of the round
		gui.okButton = Button("OkButton", root, gui, "OkEndScreenButtonPressed", "OK");
		gui.eventailsForResult1Hand = Layouts("Result1Hand", root, 1);
		gui.eventailsForResult2Hand = Layouts("Result2Hand", root, 2);
		gui.eventailsForResult3Hand = Layouts("Result3Hand", root, 3);
		gui.eventailsForResult4OrMoreHandRow1 = Layouts("Result4OrMoreRow1", root, 3);
		gui.eventailsForResult4OrMoreHandRow2 = Layouts("Result4OrMoreRow2", root, 3);

		global::Build.FillNulls(gui);  // the single card layouts, the bet label and card places
		return gui;
	}

	/// <summary>
	/// A UIButton wired to script.method; its label says LANG's textID, or text.
	/// </summary>
	static UIButton Button(string name, GameObject parent, MonoBehaviour script, string method, string textID = null, string text = null)
	{
		UIButton button = global::Build.Button(name, parent, script, method);
		SpriteText label = button.GetComponentInChildren<SpriteText>();
		if (textID != null)
			global::Build.LangText(label, textID);
		else if (text != null)
			label.Text = text;
		return button;
	}

	static GameObject DropTarget(string name, GameObject parent)
	{
		GameObject target = global::Build.Obj(name, parent);
		target.AddComponent<BoxCollider>();
		return target;
	}

	/// <summary>
	/// count card layouts (blank) for the hands shown side by side.
	/// </summary>
	static List<Eventail> Layouts(string name, GameObject parent, int count)
	{
		List<Eventail> list = new List<Eventail>();
		for (int i = 0; i < count; i++)
			list.Add(global::Build.Add<Eventail>(global::Build.Obj(name + "_" + (i + 1), parent)));
		return list;
	}

	static GameObject ChipModel(int index)
	{
		if (!chipModels[index])
			chipModels[index] = Engine.NewPrefab("Chip" + (index + 1) + "_3D");
		return chipModels[index];
	}

	static AnimationClip Clip(string name, float length)
	{
		if (clips == null)
			clips = new Dictionary<string, AnimationClip>();
		if (!clips.TryGetValue(name, out AnimationClip clip))
		{
			clip = new AnimationClip();
			clip.name = name;
			clip.length = length;
			clips[name] = clip;
		}
		return clip;
	}
}
