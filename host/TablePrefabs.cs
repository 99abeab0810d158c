// Builds the table's prefabs in code (cards, hand and bet displays, effects, in-game panels): what the Unity prefab files held.
using System.Collections.Generic;
using UnityEngine;

public static class TablePrefabs
{
	/// <summary>
	/// Registers nine prefabs under the names PrefabsManager looks up; STARS_EXPLOSION and
	/// STARS_WIN come from two separate calls, so they are two distinct objects with the same
	/// contents.
	/// </summary>
	public static void AddAll(List<PrefabsManager.PREFAB> list)
	{
		Add(list, "CARD_3D", Card3DPrefab());
		Add(list, "CARTOUCHE_RESULT_GLOBAL", CartouchePrefab());
		Add(list, "DISPLAY_ON_EVENTAIL", DisplayOnEventailPrefab());
		Add(list, "BET_DISPLAY", BetDisplayPrefab());
		Add(list, "STARS_EXPLOSION", StarsPrefab("STARS_EXPLOSION"));
		Add(list, "STARS_WIN", StarsPrefab("STARS_WIN"));
		Add(list, "WAVING_HALO", WavingHaloPrefab());
		Add(list, "HELP_PANEL_INGAME", HelpPanelInGamePrefab());
		Add(list, "MENU_IN_GAME", MenuInGamePrefab());
	}

	/// <summary>
	/// Appends without checking names, so calling AddAll twice leaves duplicate entries.
	/// </summary>
	static void Add(List<PrefabsManager.PREFAB> list, string name, GameObject prefab)
	{
		list.Add(new PrefabsManager.PREFAB { name = name, prefab = prefab });
	}

	static GameObject Card3DPrefab()
	{
		// The card's root holds the Card script, its MeshRenderer and the two card-sheet
		// materials.
		GameObject root = Engine.NewPrefab("CARD_3D");
		Card card = root.AddComponent<Card>();
		card.cardMeshRenderer = root.AddComponent<MeshRenderer>();
		card.cardMaterial1 = Build.NewAsset<Material>("CardsSheet1");
		card.cardMaterial2 = Build.NewAsset<Material>("CardsSheet2");
		return root;
	}

	static GameObject CartouchePrefab()
	{
		GameObject root = Engine.NewPrefab("CARTOUCHE_RESULT_GLOBAL");
		CartoucheResultatMainFinDePartie c = root.AddComponent<CartoucheResultatMainFinDePartie>();
		// Four 8 x 1 backgrounds, one per result (normal, win, push, lose); the value label and
		// the chip have their transforms cached too.
		c.backgroundNormal = Sprite("BackgroundNormal", root, 8f, 1f);
		c.backgroundWin = Sprite("BackgroundWin", root, 8f, 1f);
		c.backgroundPush = Sprite("BackgroundPush", root, 8f, 1f);
		c.backgroundLose = Sprite("BackgroundLose", root, 8f, 1f);
		c.centerLabel = Build.Text("CenterLabel", root);
		c.textResultLabel = Build.Text("TextResultLabel", root);
		c.valueResultLabel = Build.Text("ValueResultLabel", root);
		c.valueResultLabel_transform = c.valueResultLabel.transform;
		c.jetonPackedSprite = Sprite("Jeton", root, 0.6f, 0.6f);
		c.jetonPackedSprite_transform = c.jetonPackedSprite.transform;
		c.marginBetweenChipAndValue = 0.1f;
		return root;
	}

	static GameObject DisplayOnEventailPrefab()
	{
		GameObject root = Engine.NewPrefab("DISPLAY_ON_EVENTAIL");
		DisplayOnEventail d = root.AddComponent<DisplayOnEventail>();
		// Each label sits under the sprite that shows and hides it.
		d.hardHandValuePackedSprite = Sprite("HardValue", root, 1f, 1f);
		// The GameObject fields point at the sprites' own objects, and each label is a child of
		// its sprite.
		d.hardHandValueGameObject = d.hardHandValuePackedSprite.gameObject;
		d.hardHandValueLabel = Build.Text("Text", d.hardHandValueGameObject);
		d.softHandValuePackedSprite = Sprite("SoftValue", root, 1.5f, 1f);
		d.softHandValueGameObject = d.softHandValuePackedSprite.gameObject;
		d.softHandValueLabel = Build.Text("Text", d.softHandValueGameObject);
		d.handResultPackedSprite = Sprite("Result", root, 3f, 1f);
		d.handResultTransform = d.handResultPackedSprite.transform;
		d.handResultLabel = Build.Text("Text", d.handResultPackedSprite.gameObject);
		d.handGainPackedSprite = Sprite("Gain", root, 3f, 1f);
		// The gain chip and gain text are both children of the gain sprite, beside each other.
		d.handGainJetonPackedSprite = Sprite("Jeton", d.handGainPackedSprite.gameObject, 0.6f, 0.6f);
		d.handGainLabel = Build.Text("Text", d.handGainPackedSprite.gameObject);
		d.marginBetweenChipAndValue = 0.1f;
		d.highlightAnimationScaleAmount = 1.5f;
		d.highlightAnimationScaleTime = 1f;
		return root;
	}

	static GameObject BetDisplayPrefab()
	{
		GameObject root = Engine.NewPrefab("BET_DISPLAY");
		BetDisplay b = root.AddComponent<BetDisplay>();
		// Three backgrounds of widths 2, 4 and 8, each with its transform cached.
		b.background_Length_2 = Sprite("Background2", root, 2f, 1f);
		b.background_Length_4 = Sprite("Background4", root, 4f, 1f);
		b.background_Length_8 = Sprite("Background8", root, 8f, 1f);
		b.background_Length_2_transform = b.background_Length_2.transform;
		b.background_Length_4_transform = b.background_Length_4.transform;
		b.background_Length_8_transform = b.background_Length_8.transform;
		b.jeton_Left_PackedSprite = Sprite("JetonLeft", root, 0.6f, 0.6f);
		b.jeton_Right_PackedSprite = Sprite("JetonRight", root, 0.6f, 0.6f);
		b.jeton_Left_PackedSprite_transform = b.jeton_Left_PackedSprite.transform;
		b.jeton_Right_PackedSprite_transform = b.jeton_Right_PackedSprite.transform;
		b.left_Label = Build.Text("LeftLabel", root);
		b.center_Label = Build.Text("CenterLabel", root);
		b.right_Label = Build.Text("RightLabel", root);
		b.left_Label_transform = b.left_Label.transform;
		b.center_Label_transform = b.center_Label.transform;
		b.right_Label_transform = b.right_Label.transform;
		b.marginBetweenChipAndValue = 0.1f;
		b.paddingLeft = 0.2f;
		b.paddingRight = 0.2f;
		b.maxLeftWidth = 3f;
		b.maxRightWidth = 3f;
		// Reads the size of the centre label made above, so it must stay after that label is
		// created.
		b.originalCharacterSize = b.center_Label.characterSize;
		b.labelAnimationTime = 1f;
		b.labelAnimationPositionOffset = 1f;
		b.jetonAnimationTime = 1f;
		b.jetonAnimationScaleAmount = 1.2f;
		b.jetonAnimationPositionOffset = 0.3f;
		return root;
	}

	/// <summary>
	/// A star burst: a placeholder for the particles.
	/// </summary>
	static GameObject StarsPrefab(string name)
	{
		// A bare 2 x 2 sprite with no script, used for both star prefabs.
		GameObject root = Engine.NewPrefab(name);
		Sprite("Stars", root, 2f, 2f);
		return root;
	}

	static GameObject WavingHaloPrefab()
	{
		GameObject root = Engine.NewPrefab("WAVING_HALO");
		WavingHalo w = root.AddComponent<WavingHalo>();
		// The halo grows from 1 to 1.5 while its alpha falls from 1 to 0 over one animation time;
		// the aura is scaled between one and 1.2.
		w.haloToScalePackedSprite = Sprite("Halo", root, 2f, 2f);
		w.haloToScaleGameObject = w.haloToScalePackedSprite.gameObject;
		w.auraToScaleGameObject = Sprite("Aura", root, 3f, 3f).gameObject;
		// A pale yellow, fully opaque.
		w.haloToScaleOriginalColor = new Color(1f, 1f, 0.6f, 1f);
		w.animationMinScale = 1f;
		w.animationMaxScale = 1.5f;
		w.animationTime = 1f;
		w.animationAlphaStart = 1f;
		w.animationAlphaEnd = 0f;
		w.auraMinScale = Vector3.one;
		w.auraMaxScale = Vector3.one * 1.2f;
		return root;
	}

	static GameObject HelpPanelInGamePrefab()
	{
		GameObject root = Engine.NewPrefab("HELP_PANEL_INGAME");
		HelpPanelInGame panel = root.AddComponent<HelpPanelInGame>();
		Sprite("Background", root, 10f, 6f);
		// The drag hint pulses to 1.2 times its size for one second, then pauses half a second.
		SpriteRescaleLoop hint = Sprite("DragHint", root, 1f, 1f).gameObject.AddComponent<SpriteRescaleLoop>();
		hint.durationAnimLoop = 1f;
		hint.durationPause = 0.5f;
		hint.targetScaleCoef = 1.2f;
		// Both buttons call methods on this prefab's HelpPanelInGame and carry language text.
		Button("HelpOkButton", root, panel, "OKButtonHasBeenHit", "OK");
		Button("NeverShowAgainButton", root, panel, "NeverShowAgainButtonHasBeenHit", "NEVER_SHOW_AGAIN");
		return root;
	}

	static GameObject MenuInGamePrefab()
	{
		GameObject root = Engine.NewPrefab("MENU_IN_GAME");
		MenuInGame menu = root.AddComponent<MenuInGame>();
		Sprite("Background", root, 6f, 8f);
		Button("ContinueButton", root, menu, "ContinueButtonHasBeenHit", "CONTINUE");
		Button("BackToMenuButton", root, menu, "MenuButtonHasBeenHit", "MENU");
		// The option toggles: their labels say the option's state (MenuInGame writes them).
		menu.sprTxtSound = Button("SoundButton", root, menu, "SoundButtonHasBeenHit");
		menu.sprTxtAmbientSound = Button("AmbientSoundButton", root, menu, "AmbientSoundButtonHasBeenHit");
		menu.sprTxtVoice = Button("VoiceButton", root, menu, "VoiceButtonHasBeenHit");
		menu.sprTxtCinematics = Button("CinematicsButton", root, menu, "CinematicsButtonHasBeenHit");
		return root;
	}

	static PackedSprite Sprite(string name, GameObject parent, float width, float height)
	{
		// A child object carrying a PackedSprite sized width x height.
		PackedSprite sprite = Build.Obj(name, parent).AddComponent<PackedSprite>();
		sprite.SetSize(width, height);
		return sprite;
	}

	/// <summary>
	/// A UIButton wired to script.method, its label saying LANG's textID if given; returns the label.
	/// </summary>
	static SpriteText Button(string name, GameObject parent, MonoBehaviour script, string method, string textID = null)
	{
		// The first SpriteText on the button or its children is taken as the label; with no textID
		// it is returned untouched.
		SpriteText label = Build.Button(name, parent, script, method).GetComponentInChildren<SpriteText>();
		if (textID != null)
			Build.LangText(label, textID);
		return label;
	}
}
