using System;
using System.Collections.Generic;
using UnityEngine;

// Level 11: the story dialogue (DialogueManager, one dialogue name per DialogueStates value) and
// the dialogue prefabs Dialogues/<name>: a DialogueController with its entries and end actions
// (src/Data/Dialogues.json; the text is English.txt's "<key>Dialogue<i>"), the widget children
// SetupDialogue names, a full-screen tap (OnNext) and Skip (OnSkip).
public static class Dialogue
{
	public class Sheet
	{
		public string key;
		public List<DialogueEntry> entries;
		public DialogueAction[] endActions;
	}

	[Level(11)]
	public static void Build()
	{
		Ui.Add<DialogueManager>("Dialogue").Dialogues = Array.ConvertAll(GameData.Load<Sheet[]>("Dialogues"), s => s.key);
	}

	[Resources]
	public static void Register()
	{
		foreach (Sheet sheet in GameData.Load<Sheet[]>("Dialogues"))
		{
			Sheet s = sheet;
			Host.RegisterResource("Dialogues/" + s.key, () => Prefab(s));
		}
	}

	static GameObject Prefab(Sheet sheet)
	{
		GameObject root = Ui.Obj(sheet.key);
		DialogueController dialogue = root.AddComponent<DialogueController>();
		dialogue.key = sheet.key;
		dialogue.entries = sheet.entries;
		dialogue.endActions = sheet.endActions;
		Ui.Sprite(root, "Scene BG");
		Ui.Sprite(root, "Character Left");
		Ui.Sprite(root, "Character Right");
		Ui.Label(root, "Name Left");
		Ui.Sprite(root, "Sprite Right(DialogueHeaderBG)");
		Ui.Label(root, "Dialogue RightText");
		Ui.Sprite(root, "Text BG");
		Ui.Label(root, "Dialogue Text");
		dialogue.SetupDialogue();
		Ui.Button(root, "Next", root, "OnNext");
		Ui.Button(root, "Skip", root, "OnSkip");
		return root;
	}
}
