using UnityEngine;

// The character select panel that the arcade, the battle map, survival and the multiplayer lobby
// share: CharacterSelectController with the player's and the enemy's panels, one button a
// character (a CharacterLock covers the locked ones), main/sub toggles, the locked-character popup,
// a caption a game mode (ToggleOnStartup), and Go and Back sent to the screen's own controller.
public static class CharacterSelectUi
{
	public static CharacterSelectController Build(GameObject parent, GameObject screen, string goFunction, string backFunction)
	{
		GameObject root = Ui.Obj("Character Select", parent);
		CharacterSelectController select = root.AddComponent<CharacterSelectController>();

		GameObject p1 = Ui.Obj("P1", root);
		select.P1Name = Ui.Label(p1, "Name");
		select.P1Level = Ui.Label(p1, "Level");
		select.P1Health = Ui.Label(p1, "Health");
		select.P1Attack = Ui.Label(p1, "Attack");
		select.P1Defense = Ui.Label(p1, "Defense");
		select.P1Break = Ui.Label(p1, "Break");
		select.P1Image = Ui.Sprite(p1, "Image");
		select.P1Fade = Ui.Tween<TweenColor>(select.P1Image.gameObject, 0.2f);
		select.P1SlideIn = Ui.Tween<TweenPosition>(p1, 0.2f);
		select.p1character3dHolder = Ui.Obj("Model", p1);
		select.p1Rot = Ui.Obj("Model Rotation", p1).transform;

		GameObject p2 = Ui.Obj("P2", root);
		select.P2Name = Ui.Label(p2, "Name");
		select.P2Level = Ui.Label(p2, "Level");
		select.P2Health = Ui.Label(p2, "Health");
		select.P2Attack = Ui.Label(p2, "Attack");
		select.P2Defense = Ui.Label(p2, "Defense");
		select.P2Break = Ui.Label(p2, "Break");
		select.P2Image = Ui.Sprite(p2, "Image");
		select.P2Fade = Ui.Tween<TweenColor>(select.P2Image.gameObject, 0.2f);
		select.P2SlideIn = Ui.Tween<TweenPosition>(p2, 0.2f);
		select.p2character3dHolder = Ui.Obj("Model", p2);
		select.p2Rot = Ui.Obj("Model Rotation", p2).transform;

		GameObject characters = Ui.Obj("Characters", root);
		CharacterSheet[] roster = GameData.Load<CharacterSheet[]>("Characters");
		for (int i = 0; i < roster.Length; i++)
		{
			GameObject button = Ui.AnimatedButton(characters, roster[i].Name, root, "OnSelect", i);
			GameObject cover = Ui.Button(button, roster[i].Name + " Lock", root, "OnLocked");
			cover.AddComponent<CharacterLock>().characterIndex = i;
		}
		Ui.Button(root, "Main Fighter", root, "OnSub", 1);
		Ui.Button(root, "Sub Fighter", root, "OnSub", 0);

		select.PopupUI = Ui.Obj("Locked Popup", root);
		Ui.Label(select.PopupUI, "Message", "This fighter is locked.");
		Ui.Button(select.PopupUI, "Unlock", root, "OnUnlock");
		Ui.Button(select.PopupUI, "Cancel", root, "OnCancel");

		foreach (GameModes mode in System.Enum.GetValues(typeof(GameModes)))
			Ui.Label(root, mode + " Caption", mode + " Mode").gameObject.AddComponent<ToggleOnStartup>().mode = mode;
		Ui.Button(root, "Go", screen, goFunction);
		Ui.Button(root, "Back", screen, backFunction);
		return select;
	}
}
