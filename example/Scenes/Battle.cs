using UnityEngine;

// Levels 3 and 6: the battles of the two arenas. Build makes what a battle scene held, and the
// tutorial battles reuse it and its pieces: the start points (tags P1Start, P2Start), the main
// camera, CameraController, and "Battle UI" with BattleController and every field it reads: the
// life bars, the action menus, the banner, the damage and combo indicators, the card monte
// (CardMonte, three Cards), the slot machine (SlotMachineController, three reels and the spin
// button), the results panel (CharacterPanel) and the pause menu (PauseController); the floor
// (GroundController). The fighters and their cameras come from the prefabs of Fighters.
public static class BattleScene
{
	[Level(3)]
	public static void BellwoodCity() { Build(); }

	[Level(6)]
	public static void HarborDocks() { Build(); }

	public static BattleController Build()
	{
		Ui.Obj("P1 Start").tag = "P1Start";
		GameObject p2Start = Ui.Obj("P2 Start");
		p2Start.tag = "P2Start";
		p2Start.transform.position = new Vector3(4, 0, 0);
		Ui.Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
		Ui.Add<CameraController>("Camera Controller");
		GameObject floor = Ui.Obj("Ground");
		floor.transform.position = new Vector3(2, -0.5f, 0);
		floor.AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);
		GroundController ground = floor.AddComponent<GroundController>();
		ground.groundFX = Host.BuildAsset(() => Ui.Obj("Dust").transform);
		ground.sprayFX = Host.BuildAsset(() => Ui.Obj("Spray").transform);

		GameObject ui = Ui.Obj("Battle UI");
		BattleController battle = ui.AddComponent<BattleController>();
		GameObject bars = Ui.Obj("Life Bars", ui);
		battle.lifeBars = bars;
		foreach (string side in new[] { "P1", "P2" })
		{
			GameObject panel = Ui.Obj(side, bars);
			Set(battle, side + "Name", Ui.Label(panel, "Name"));
			Set(battle, side + "HP", Ui.Label(panel, "HP"));
			Set(battle, side + "HealthBar", Ui.Slider(panel, "Health", null, null, 1));
			Set(battle, side + "SpecialBar", Ui.Sprite(panel, "Meter"));
			Set(battle, side + "Type", Ui.Sprite(panel, "Type"));
			Set(battle, side + "Portrait", Ui.Sprite(panel, "Portrait"));
			GameObject sub = side == "P1" ? Ui.Button(panel, "Sub", ui, "OnSub") : Ui.Obj("Sub", panel);
			Set(battle, side + "SubPortrait", sub.AddComponent<UISprite>());
			GameObject action = Ui.Obj(side + " Action", bars);
			Set(battle, side + "ActionTweener", Ui.Tween<TweenScale>(action, 0.2f));
			Set(battle, side + "ActionSprite", Ui.Sprite(action, "Icon"));
			Set(battle, side + "ActionLabel", Ui.Label(action, "Label"));
		}
		battle.TurnCounter = Ui.Label(bars, "Turn");
		battle.BtnPause = Ui.Button(bars, "Pause", ui, "OnPause").GetComponent<BoxCollider>();
		battle.ActionParent = Ui.Obj("Actions", bars);
		battle.AttackActions = Menu(battle.ActionParent, "Attack", ui, "OnAttack", "OnAttackActionScale", "Normal Attack", "OnNormalAttack", "Fast Attack", "OnFastAttack", "Charge Attack", "OnChargeAttack");
		battle.DefenseActions = Menu(battle.ActionParent, "Defend", ui, "OnDefend", "OnDefenseActionScale", "Block", "OnBlock", "Taunt", "OnTaunt", "Counter", "OnCounter");
		battle.BreakActions = Menu(battle.ActionParent, "Throw", ui, "OnThrow", "OnBreakActionScale", "Break", "OnNormalBreak", "Damage Break", "OnDamageBreak", "Health Break", "OnHealthBreak");
		battle.SpecialButton = Ui.Button(bars, "Special", ui, "OnSpecial").transform;
		battle.EnemySpecial = Ui.Sprite(bars, "Enemy Special", "EnemySpecial").transform;

		GameObject banner = Ui.Obj("Banner", ui);
		Ui.Clip(banner, "BounceInOut", 1.5f, WrapMode.Once, 1.5f, "OnStateEnd");
		Ui.Clip(banner, "ScaleOut", 0.3f);
		banner.AddComponent<EventRelay>().target = ui;
		battle.BattleTextHolder = banner.transform;
		battle.BattleText = Ui.Label(banner, "Text");
		battle.SmallText = Ui.Label(banner, "Small Text");
		GameObject screen = Ui.Button(ui, "Screen", ui, "OnScreenTap");
		screen.GetComponentInChildren<UILabel>().text = "";
		battle.BtnScreen = screen.GetComponent<BoxCollider>();
		battle.BtnScreen.enabled = false;

		foreach (string side in new[] { "P1", "P2" })
		{
			string clip = side == "P1" ? "LeftDamageInOut" : "RightDamageInOut";
			GameObject damage = Ui.Obj(side + " Damage", bars);
			Ui.Clip(damage, clip, 1f, WrapMode.Once, side == "P1" ? new object[] { 1f, "OnDamageEnd" } : new object[0]);
			Set(battle, side + "DamageIndicator", damage);
			Set(battle, side + "DamageType", Ui.Label(damage, "Type"));
			Set(battle, side + "Damage", Ui.Label(damage, "Amount"));
			GameObject combo = Ui.Obj(side + " Combo", bars);
			Ui.Clip(combo, clip, 1f);
			Set(battle, side.ToLower() + "ComboInOut", combo.GetComponent<Animation>());
			Set(battle, side.ToLower() + "ComboLabel", Ui.Label(combo, "Label"));
		}
		// P1's indicator tells OnDamageEnd at the end of its clip.
		battle.P1DamageIndicator.AddComponent<EventRelay>().target = ui;

		battle.BeamDown = Ui.Add<ParticleSystem>("Beam Down", bars);
		battle.BeamDown2 = Ui.Add<ParticleSystem>("Beam Down 2", bars);
		battle.SurvivalProgress = Ui.Obj("Survival Progress", bars);
		battle.SurvivalLabel = Ui.Label(battle.SurvivalProgress, "Count");
		battle.characterPanel = Results(ui).gameObject;
		battle.pauseMenu = PauseMenu(ui).gameObject;
		Cards(ui);
		Reels(ui, battle);
		return battle;
	}

	private static void Set(object o, string field, object value)
	{
		o.GetType().GetField(field).SetValue(o, value);
	}

	// A menu button that toggles its menu (and closes the others), and the menu's action buttons.
	private static TweenScale Menu(GameObject parent, string name, GameObject ui, string toggle, string scale, params string[] actions)
	{
		Ui.AlsoSend(Ui.Button(parent, name, ui, toggle), ui, scale);
		GameObject menu = Ui.Obj(name + " Actions", parent);
		for (int i = 0; i < actions.Length; i += 2)
			Ui.Button(menu, actions[i], ui, actions[i + 1]);
		return Ui.Tween<TweenScale>(menu, 0.2f);
	}

	// The enemy's three cards: dealt, shown, hidden and shuffled, each card's move calling back
	// TweenPosition0/1/2. The shuffle runs timerLimit seconds.
	public static CardMonte Cards(GameObject parent)
	{
		GameObject root = Ui.Obj("Cards", parent);
		CardMonte monte = root.AddComponent<CardMonte>();
		monte.timerLimit = 0.5f;
		monte.fromPos = new Vector3[3];
		monte.toPos = new Vector3[3];
		for (int i = 0; i < 3; i++)
		{
			monte.fromPos[i] = new Vector3(120 * (i - 1), 200, 0);
			Card card = Ui.Add<Card>("Card " + (i + 1), root);
			card.id = card.currentID = i;
			card.transform.localPosition = monte.fromPos[i];
			card.tweenPos = Ui.Tween<TweenPosition>(card.gameObject, 0.3f, root, "TweenPosition" + i);
			card.tweenRot = Ui.Tween<TweenRotation>(card.gameObject, 0.2f);
			card.slotSprite = Ui.Sprite(card.gameObject, "Icon");
			card.cover = Ui.Sprite(card.gameObject, "Cover", "CardBack");
			monte.card.Add(card);
		}
		return monte;
	}

	// The reels' faces: the time each is passed in the "Slot" clip, and the BattleController
	// handler it names. A stopped reel rewinds to 0, so one face sits there; the tutorial stops
	// at 0.206 (break), 0.373 (attack) and 1.371 (block).
	private static readonly object[] Faces =
	{
		0f, "OnHealthBreak", 0.206f, "OnNormalBreak", 0.373f, "OnNormalAttack", 0.539f, "OnTaunt",
		0.706f, "OnFastAttack", 0.872f, "OnDamageBreak", 1.039f, "OnCounter", 1.205f, "OnChargeAttack",
		1.371f, "OnBlock"
	};

	// Three reels turning at their own speeds (a looping "Slot" clip each), and the spin button
	// that stops the next one.
	public static SlotMachineController Reels(GameObject parent, BattleController battle)
	{
		GameObject root = Ui.Obj("Slot Machine", parent);
		SlotMachineController machine = root.AddComponent<SlotMachineController>();
		machine.bounceOut = Ui.Tween<TweenPosition>(root, 0.3f);
		machine.slots = new SlotController[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject reel = Ui.Obj("Reel " + (i + 1), root);
			SlotController slot = reel.AddComponent<SlotController>();
			GameObject strip = Ui.Obj("Strip", reel);
			Ui.Clip(strip, "Slot", 1.5f, WrapMode.Loop);
			slot.animationComp = strip.GetComponent<Animation>();
			slot.spring = strip.AddComponent<SpringPosition>();
			slot.spring.enabled = false;
			slot.cover = Ui.Sprite(reel, "Cover", "ReelCover").gameObject;
			slot.speed = 1f + 0.15f * i;
			slot.actions = new SlotAction[Faces.Length / 2];
			for (int f = 0; f < Faces.Length; f += 2)
			{
				float time = (float)Faces[f];
				slot.actions[f / 2] = new SlotAction { action = (string)Faces[f + 1], time = time, timeBound = new TimeBound { In = time, Out = time } };
			}
			ReelFace face = reel.AddComponent<ReelFace>();
			face.reel = slot;
			face.face = Ui.Label(reel, "Face");
			machine.slots[i] = slot;
		}
		GameObject spin = Ui.Button(root, "Spin", root, "StopSlot");
		battle.slotMachineBTN = spin.GetComponent<BoxCollider>();
		battle.slotMachineBTNSprite = spin.AddComponent<UISprite>();
		battle.slotMachineTweenColor = Ui.Tween<TweenColor>(spin, 0.5f);
		battle.slotMachine = machine;
		return machine;
	}

	// The results: the fighter's level, stats and coins, the level-up notice, the upgrades page,
	// a caption a game mode (ToggleOnStartup), and Exit, which also asks BattleController to
	// RateUs; the experience bars and the upgrade button are hidden for a preset fighter.
	public static CharacterPanel Results(GameObject parent)
	{
		GameObject root = Ui.Obj("Results", parent, false);
		CharacterPanel panel = root.AddComponent<CharacterPanel>();
		GameObject details = Ui.Obj("Details", root);
		panel.DetailsUI = details;
		panel.P1Name = Ui.Label(details, "Name");
		panel.P1Level = Ui.Label(details, "Level");
		panel.P1Health = Ui.Label(details, "Health");
		panel.P1Attack = Ui.Label(details, "Attack");
		panel.P1Defense = Ui.Label(details, "Defense");
		panel.P1Break = Ui.Label(details, "Break");
		panel.P1Coin = Ui.Label(details, "Coins");
		panel.P1Image = Ui.Sprite(details, "Image");
		panel.P1Type = Ui.Sprite(details, "Type");
		panel.character3dHolder = Ui.Obj("Model", details);
		GameObject experience = Ui.Obj("Experience", details);
		experience.AddComponent<DisableOnPregen>();
		panel.P1AttackProgress = Ui.Slider(experience, "Attack Progress", null, null, 0);
		panel.P1DefenseProgress = Ui.Slider(experience, "Defense Progress", null, null, 0);
		panel.P1BreakProgress = Ui.Slider(experience, "Break Progress", null, null, 0);
		Ui.Button(experience, "Upgrade", root, "OnUpgrade");
		Ui.AlsoSend(Ui.Button(details, "Exit", root, "OnExit"), parent, "RateUs");
		foreach (GameModes mode in System.Enum.GetValues(typeof(GameModes)))
			Ui.Label(root, mode + " Caption", mode + " Result").gameObject.AddComponent<ToggleOnStartup>().mode = mode;
		panel.UpgradesUI = Ui.Obj("Upgrades", root);
		Ui.Button(panel.UpgradesUI, "Back", root, "OnBack");
		panel.LevelupUI = Ui.Obj("Level Up", root);
		Ui.Label(panel.LevelupUI, "Label", "Level Up!");
		panel.ValueTweener = root.AddComponent<TweenValue>();
		return panel;
	}

	// The pause menu: the items (one ItemController row a usable item), the options (the version
	// shows, the volume sliders) and the buy panel (ItemBuyController, as in the shop, with its
	// not-enough-coins popup beside the menu); Resume, Options, Get More, Quit and Back.
	public static PauseController PauseMenu(GameObject parent)
	{
		GameObject root = Ui.Obj("Pause Menu", parent, false);
		PauseController pause = root.AddComponent<PauseController>();
		pause.ItemUI = Ui.Obj("Item Panel", root);
		foreach (int i in Home.UsableItems) Home.ItemRow(pause.ItemUI, i);
		Ui.Button(pause.ItemUI, "Resume", root, "OnResumeGame");
		Ui.Button(pause.ItemUI, "Options", root, "OnOptions");
		Ui.Button(pause.ItemUI, "Get More", root, "OnItemsGetMore");
		Ui.Button(pause.ItemUI, "Quit", root, "OnExit");

		pause.OptionsUI = Ui.Obj("Option Panel", root);
		Ui.Slider(pause.OptionsUI, "Music", root, "OnMusicUpdate", Audio.musicVolume);
		Ui.Slider(pause.OptionsUI, "Sound", root, "OnSoundUpdate", Audio.soundVolume);
		Ui.Button(pause.OptionsUI, "Items", root, "OnItems");
		Ui.Button(pause.OptionsUI, "Get More", root, "OnOptionsGetMore");
		Ui.Button(pause.OptionsUI, "Back", root, "OnOptionExit");

		pause.BuyUI = Ui.Obj("Buy Panel", root);
		ItemBuyController buy = pause.BuyUI.AddComponent<ItemBuyController>();
		Shop.Labels(pause.BuyUI, out buy.Name, out buy.Price, out buy.Desc, out buy.Coins, out buy.Pic);
		buy.Qty = Ui.Label(pause.BuyUI, "Qty");
		Shop.Offers(pause.BuyUI, 0, 7);
		Ui.Button(pause.BuyUI, "Buy", pause.BuyUI, "OnItemBuy");
		Ui.Button(pause.BuyUI, "Back", root, "OnItemsExit");
		buy.PopUp = Ui.Obj("Not Enough Coins", parent, false);
		buy.PopUp.AddComponent<ModalPanel>();
		Ui.Label(buy.PopUp, "Message", "Not enough coins. Get more coins?");
		Ui.Button(buy.PopUp, "Yes", pause.BuyUI, "OnYesUpgrades");
		Ui.Button(buy.PopUp, "Cancel", pause.BuyUI, "OnCancelUpgrades");
		return pause;
	}
}

// Scene wiring: a clip's events reach only its own object, so this sends the banner's
// OnStateEnd (end of "BounceInOut") and the damage indicator's OnDamageEnd (end of
// "LeftDamageInOut") on to the object of BattleController.
public class EventRelay : MonoBehaviour
{
	public GameObject target;

	public void OnStateEnd() { target.SendMessage("OnStateEnd"); }

	public void OnDamageEnd() { target.SendMessage("OnDamageEnd"); }
}

// What the reel's strip showed: the face the reel is passing, or the one it stopped on.
public class ReelFace : MonoBehaviour
{
	public SlotController reel;
	public UILabel face;

	public void LateUpdate()
	{
		string action;
		face.text = reel.actionNames.TryGetValue(reel.currentTime, out action) ? action.Substring(2) : "";
	}
}
