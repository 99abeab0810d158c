using UnityEngine;

/// <summary>
/// Scene 1, "Menu": Menu with its panel manager (MainPanel, OptionsPanel) under "CameraGUI", the
/// buttons, the texts, the slot machine with its start button, and a 3D ad panel that `touch`
/// can hit.
/// </summary>
public static class SceneMenu
{
	// ---- Inspector values --------------------------------------------------------------------
	public const string Name = "Menu";

	// SlotMachine: four wheels a quarter of the texture apart
	const int Wheels = 4;
	const float RefTextureRatio = 0.25f;
	const float StartRotSpeed = 4f;
	const float MinRotSpeed = 0.5f;
	const float SpeedDecRelRate = 0.98f;
	const float MinTimeRoll = 1.5f;
	static readonly Vector3 OffsetPosSlidingGain = new Vector3(0f, 1.5f, -1f);
	static readonly Vector3 SlotMachinePosition = new Vector3(3f, -1f, 10f);

	// The 3D ad panel: in front of the main camera, a 4 x 1 world-unit board
	static readonly Vector3 PubPanelPosition = new Vector3(0f, -3f, 10f);
	static readonly Vector3 PubPanelSize = new Vector3(4f, 1f, 0.1f);

	// The GUI camera's depth for the panels and texts
	const float GuiZ = 5f;

	// ---- Build ---------------------------------------------------------------------------------
	public static void Build()
	{
		GameObject mainCamera = global::Build.Obj("Main Camera", null, 0f, 0f, 0f);
		mainCamera.AddComponent(typeof(Camera));
		mainCamera.tag = "MainCamera";

		GameObject cameraGUI = global::Build.Obj("CameraGUI", null, 0f, 0f, -100f);
		cameraGUI.AddComponent(typeof(Camera));

		GameObject menuGO = global::Build.Obj("Menu");
		Menu menu = (Menu)menuGO.AddComponent(typeof(Menu));

		GameObject panels = global::Build.Obj("PanelManager", cameraGUI, 0f, 0f, GuiZ);
		menu.panelManager = (UIPanelManager)panels.AddComponent(typeof(UIPanelManager));

		// MainPanel
		GameObject main = global::Build.Obj("MainPanel", panels);
		menu.playButtonGO = Label(global::Build.Button("PlayButton", main, menu, "PlayButtonHasBeenHit"), "PLAY").gameObject;
		Label(global::Build.Button("InstructionsButton", main, menu, "InstructionsButtonHasBeenHit"), "INSTRUCTIONS");
		Label(global::Build.Button("OptionsButton", main, menu, "OptionsButtonHasBeenHit"), "OPTIONS");
		menu.moreGamesButtonGO = Label(global::Build.Button("MoreGamesButton", main, menu, "MoreGamesButtonHasBeenHit"), "MORE_GAMES").gameObject;
		menu.sprTxtChipsStack = global::Build.Text("ChipsStackText", main);
		menu.sprTxtHighscoreChipsStack = global::Build.Text("HighscoreText", main);
		menu.sprTxtSpinToWin = global::Build.Text("SpinToWinText", main);

		// The buy button stays on screen whichever panel is in (Menu.Update reads its label every frame)
		menu.inAppButtonGO = Label(global::Build.Button("InAppButton", cameraGUI, menu, "InAppButtonHasBeenHit"), "BUY_CHIPS").gameObject;

		// OptionsPanel: the four toggles show their state in their own label
		GameObject options = global::Build.Obj("OptionsPanel", panels);
		menu.sprTxtSound = ButtonText(global::Build.Button("SoundButton", options, menu, "SoundButtonHasBeenHit"));
		menu.sprTxtAmbientSound = ButtonText(global::Build.Button("AmbientSoundButton", options, menu, "AmbientSoundButtonHasBeenHit"));
		menu.sprTxtVoice = ButtonText(global::Build.Button("VoiceButton", options, menu, "VoiceButtonHasBeenHit"));
		menu.sprTxtCinematics = ButtonText(global::Build.Button("CinematicsButton", options, menu, "CinematicsButtonHasBeenHit"));
		Label(global::Build.Button("OptionsBackButton", options, menu, "BringMainPanelIn"), "BACK");

		global::Build.FillNulls(menu);

		BuildSlotMachine();
		BuildPubPanel();
	}

	static void BuildSlotMachine()
	{
		GameObject go = global::Build.Obj("SlotMachine", null, SlotMachinePosition.x, SlotMachinePosition.y, SlotMachinePosition.z);
		SlotMachine slot = (SlotMachine)go.AddComponent(typeof(SlotMachine));
		slot.refTextureRatio = RefTextureRatio;
		slot.nItems = Wheels;
		slot.startRotSpeed = StartRotSpeed;
		slot.minRotSpeed = MinRotSpeed;
		slot.speedDecRelRate = SpeedDecRelRate;
		slot.minTimeRoll = MinTimeRoll;
		slot.offsetPosSlidingGain = OffsetPosSlidingGain;
		GameObject gfx = global::Build.Obj("SlotMachineGFX", go);
		slot.slotMachineGFX = gfx.transform;
		slot.wheels = new MeshFilter[Wheels];
		for (int i = 0; i < Wheels; i++) {
			GameObject wheel = global::Build.Obj("Wheel" + (i + 1), gfx, i - 1.5f, 0f, 0f);
			MeshFilter filter = (MeshFilter)wheel.AddComponent(typeof(MeshFilter));
			filter.mesh = global::Build.NewAsset<Mesh>("Wheel" + (i + 1));
			wheel.AddComponent(typeof(MeshRenderer));
			slot.wheels[i] = filter;
		}
		UIButton start = global::Build.Button("SlotMachineStartButton", go, slot, "StartSlotMachine");
		global::Build.LabelOf(start).Text = "SPIN";
		slot.buttonStartGO = start.gameObject;
		global::Build.FillNulls(slot);
	}

	/// <summary>
	/// The 3D ad board: a BoxCollider with PubDisplayPanel (the PUB_MENU material), under the
	/// object whose ManageClicksOnPub opens the ad's link when the board is tapped.
	/// </summary>
	static void BuildPubPanel()
	{
		GameObject clicks = global::Build.Obj("PubClicks");
		clicks.AddComponent(typeof(ManageClicksOnPub));
		GameObject board = global::Build.Obj("PubPanelMenu", clicks, PubPanelPosition.x, PubPanelPosition.y, PubPanelPosition.z);
		board.transform.localScale = PubPanelSize;
		board.AddComponent(typeof(MeshFilter));
		MeshRenderer renderer = (MeshRenderer)board.AddComponent(typeof(MeshRenderer));
		renderer.materials = new Material[] { global::Build.NewAsset<Material>("PubPanelBlank") };
		board.AddComponent(typeof(BoxCollider));
		PubDisplayPanel panel = (PubDisplayPanel)board.AddComponent(typeof(PubDisplayPanel));
		panel.materialIndex = 0;
		panel.pubMaterialName = SceneSplash.PubMaterialMenu;
	}

	static UIButton Label(UIButton button, string textID)
	{
		global::Build.LangText(global::Build.LabelOf(button), textID);
		return button;
	}

	static SpriteText ButtonText(UIButton button)
	{
		return global::Build.LabelOf(button);
	}
}
