using UnityEngine;

// Level 4: the arcade ladder (ArcadeController). One button an enemy (OnEnemySelect with the
// character index); the enemy's name, portrait and model over its level list (ArcadeLevelGenerator
// makes one ArcadeLevelController button a level); then the shared character select, and over it
// the stage select. The stage select is made before the character select, so that while it is
// open its Go and Back are the ones found by name.
public static class Arcade
{
	[Level(4)]
	public static void Build()
	{
		GameObject root = Ui.Obj("Arcade");
		ArcadeController arcade = root.AddComponent<ArcadeController>();

		arcade.EnemySelector = Ui.Obj("Enemies", root);
		CharacterSheet[] roster = GameData.Load<CharacterSheet[]>("Characters");
		for (int i = 0; i < roster.Length; i++)
			Ui.AnimatedButton(arcade.EnemySelector, roster[i].Name, root, "OnEnemySelect", i);
		Ui.Button(arcade.EnemySelector, "Back", root, "OnBack");

		arcade.LevelSelector = Ui.Obj("Levels", root, false);
		arcade.charName = Ui.Label(arcade.LevelSelector, "Name");
		arcade.charPortrait = Ui.Sprite(arcade.LevelSelector, "Portrait");
		arcade.character3dHolder = Ui.Obj("Model", arcade.LevelSelector);
		ArcadeLevelGenerator levels = arcade.LevelSelector.AddComponent<ArcadeLevelGenerator>();
		levels.gridParent = Ui.Add<UIGrid>("Grid", arcade.LevelSelector).transform;
		levels.gridPanel = Ui.Add<UIPanel>("Panel", arcade.LevelSelector);
		levels.gridItem = Host.BuildAsset(() =>
		{
			GameObject item = Ui.Obj("Level");
			item.AddComponent<BoxCollider>();
			item.AddComponent<UIDragObject>();
			item.AddComponent<ArcadeLevelController>().Label = Ui.Label(item, "Label");
			item.AddComponent<UIButtonEvent>().targets = new[] { new TargetObject { target = item, functionName = "OnSelect" } };
			return item;
		});
		Ui.Button(arcade.LevelSelector, "Back", root, "OnLevelBack");

		arcade.StageSelector = StageSelectUi(root, root, "OnStageBack");
		arcade.StageSelector.SetActive(false);
		arcade.CharacterSelector = CharacterSelectUi.Build(root, root, "OnCharacterGo", "OnCharacterBack").gameObject;
		arcade.CharacterSelector.SetActive(false);
	}

	// The stage select (StageSelect): one button an arena (OnStageSelect with its index), the
	// chosen arena's name and portrait, Go (OnStageGo) and Back sent to the screen's controller.
	public static GameObject StageSelectUi(GameObject parent, GameObject screen, string backFunction)
	{
		GameObject root = Ui.Obj("Stage Select", parent);
		StageSelect stage = root.AddComponent<StageSelect>();
		stage.StageName = Ui.Label(root, "Name");
		stage.StagePortrait = Ui.Sprite(root, "Portrait");
		stage.Fade = Ui.Tween<TweenColor>(stage.StagePortrait.gameObject, 0.2f);
		stage.SlideIn = Ui.Tween<TweenPosition>(root, 0.2f);
		GameObject arenas = Ui.Obj("Arenas", root);
		ArenaEntry[] list = GameData.Load<ArenaEntry[]>("Arenas");
		for (int i = 0; i < list.Length; i++)
			if (list[i].levelIndex != 2 && list[i].levelIndex != 7)	// the tutorials' arenas are the story's own
				Ui.AnimatedButton(arenas, list[i].Name, root, "OnStageSelect", i);
		Ui.Button(root, "Go", root, "OnStageGo");
		Ui.Button(root, "Back", screen, backFunction);
		return root;
	}
}
