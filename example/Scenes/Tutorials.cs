using UnityEngine;

// The story's tutorial battles, each a whole battle scene (BattleScene.Build) with its tutorial.
// Level 2: the card and slot tutorial (TutorialHandler), made before the battle so that it is the
// Manager when the slot machine wakes and subscribes to OnStateChange. Its dialog panels (one a
// step; the tutorial of a Missions[1] node starts at the step the battle sets) and its three
// buttons: a tap on the dialog, a tap on the reels (the slot machine's OnNext, which stops them at
// the scripted times), and the dialog's OK at step 6, off until the battle turns it on.
// Level 7: the step tutorial (TutorialController), a panel a TutorialStates step, the screen tap,
// and the spin and Attack/Defend/Throw buttons, which also tell it that a step is done.
public static class Tutorials
{
	static readonly string[] Dialogs =
	{
		"Welcome to the card and slot training. Tap here to go on.",
		"Each round the enemy deals its three moves as cards.",
		"Your three moves come from the reels.",
		"Attack beats Break, Break beats Defend, Defend beats Attack.",
		"Now watch the enemy's cards.",
		"The cards turn, hide and shuffle. When they are back, tap the reels.",
		"Your first reel stops on Attack, against the enemy's Break.",
		"The second card is Defend. Tap the reels.",
		"Break beats its Defend.",
		"The last card is Attack. Tap the reels.",
		"Defend beats its Attack. Watch the round!",
		"Well done! Now the enemy hides its moves.",
		"Follow the cards as they are shuffled.",
		"Blocking fills your special meter.",
		"Three moves alike in a round make a combo.",
		"Each reel answers the card in its place.",
		"Next come new cards.",
		"Watch the cards, then tap the reels.",
		"Block its first attack.",
		"The second card is another Attack. Tap the reels.",
		"Block it too.",
		"The last card is Defend. Tap the reels.",
		"Break it. Watch the round!",
		"Now the enemy picks for itself, and your meter is full: tap Special!",
		"A special strikes with all three moves."
	};

	static readonly string[] Steps =
	{
		"Welcome to the training hall. Tap the screen to go on.",
		"Each round both fighters pick three moves.",
		"The enemy's moves are its cards, shown before they are shuffled.",
		"Attack beats Break, Break beats Defend, Defend beats Attack.",
		"Your moves come from the reels.",
		"The enemy will Break: tap Spin and Attack.",
		"The enemy will Defend: tap Spin and Throw.",
		"The enemy will Attack: tap Spin and Defend.",
		"Watch the round.",
		"Well done! Tap the screen.",
		"Blocking an attack fills your special meter.",
		"Three moves alike in a round make a combo.",
		"Read the cards and answer each move.",
		"Next round: defend twice, then throw.",
		"The enemy will Attack: tap Spin and Defend.",
		"It attacks again: tap Spin and Defend.",
		"The enemy will Defend: tap Spin and Throw.",
		"Watch the round.",
		"The enemy attacks. Answer from the Attack, Defend or Throw menu.",
		"Now finish the fight!",
		"Attacks: Normal, Fast and Charge. Tap the screen.",
		"Fast attacks strike first; charge attacks fill your meter.",
		"Open the Attack menu.",
		"Fight: pick your moves from the menus.",
		"Defence: Block, Taunt and Counter. Tap the screen.",
		"Open the Defend menu.",
		"Fight: pick your moves from the menus.",
		"Throws: Break, Damage Break and Health Break. Open the Throw menu.",
		"Fight: pick your moves from the menus."
	};

	[Level(2)]
	public static void CardTutorial()
	{
		GameObject root = Ui.Obj("Tutorial");
		TutorialHandler tutorial = root.AddComponent<TutorialHandler>();
		BattleController battle = BattleScene.Build();
		GameObject box = Ui.Obj("Dialog", root);
		tutorial.dialog = new TutorialDialog[Dialogs.Length];
		for (int i = 0; i < Dialogs.Length; i++)
		{
			tutorial.dialog[i] = new TutorialDialog { panel = Ui.Obj("Step " + i, box, i == 0) };
			Ui.Label(tutorial.dialog[i].panel, "Text", Dialogs[i]);
		}
		GameObject reels = Ui.Button(battle.slotMachine.gameObject, "Reels", battle.slotMachine.gameObject, "OnNext");
		GameObject ok = Ui.Button(tutorial.dialog[6].panel, "OK", root, "OnNext");
		tutorial.buttons = new Collider[] { Ui.Button(box, "Next", root, "OnNext").GetComponent<Collider>(), reels.GetComponent<Collider>(), ok.GetComponent<Collider>() };
		tutorial.buttons[2].enabled = false;
	}

	[Level(7)]
	public static void StepTutorial()
	{
		BattleController battle = BattleScene.Build();
		GameObject root = Ui.Obj("Tutorial");
		TutorialController tutorial = root.AddComponent<TutorialController>();
		tutorial.BattleControls = battle;
		tutorial.Panels = new GameObject[Steps.Length];
		for (int i = 0; i < Steps.Length; i++)
		{
			tutorial.Panels[i] = Ui.Obj("Step " + i, root, false);
			Ui.Label(tutorial.Panels[i], "Text", Steps[i]);
		}
		GameObject tap = Ui.Button(root, "Screen Tap", root, "OnNextPress");
		tap.GetComponentInChildren<UILabel>().text = "";
		tutorial.ScreenTap = tap.GetComponent<BoxCollider>();
		Transform menus = battle.ActionParent.transform;
		tutorial.SpinCollider = Done(battle.slotMachineBTN.gameObject, root);
		tutorial.BtnAttack = Done(menus.Find("Attack").gameObject, root);
		tutorial.BtnDefend = Done(menus.Find("Defend").gameObject, root);
		tutorial.BtnThrow = Done(menus.Find("Throw").gameObject, root);
		tutorial.BtnSpecial = battle.SpecialButton.GetComponent<BoxCollider>();
		tutorial.AttackHelp = Help(root, "Attack Help", "Attack beats Break.");
		tutorial.DefenseHelp = Help(root, "Defense Help", "Defend beats Attack.");
		tutorial.BreakHelp = Help(root, "Break Help", "Break beats Defend.");
	}

	// A battle button that also tells the tutorial its step is done (OnNextPress).
	static BoxCollider Done(GameObject button, GameObject tutorial)
	{
		return Ui.AlsoSend(button, tutorial, "OnNextPress").GetComponent<BoxCollider>();
	}

	static GameObject Help(GameObject parent, string name, string text)
	{
		GameObject help = Ui.Obj(name, parent, false);
		Ui.Label(help, "Text", text);
		return help;
	}
}
