/*
 * Builds the main menu in one pass. Each button and slider sends its handler name to the root,
 * where MainMenuController receives it. The controller is given both panel roots.
 */
using UnityEngine;

// Level 1: the main menu (MainMenuController), its main screen and its options screen.
public static class MainMenu
{
	[Level(1)]
	public static void Build()
	{
		GameObject root = Ui.Obj("Main Menu");
		MainMenuController menu = root.AddComponent<MainMenuController>();

		menu.mainUI = Ui.Obj("Main", root);
		Ui.Button(menu.mainUI, "Arcade", root, "OnArcade");
		Ui.Button(menu.mainUI, "Story", root, "OnStory");
		Ui.Button(menu.mainUI, "Survival", root, "OnSurvival");
		Ui.Button(menu.mainUI, "Multiplayer", root, "OnMulti");
		Ui.Button(menu.mainUI, "Shop", root, "OnShop");
		Ui.Button(menu.mainUI, "Home", root, "OnHome");
		Ui.Button(menu.mainUI, "Options", root, "OnOptions");
		Ui.Button(menu.mainUI, "Support", root, "OnSupport");
		Ui.Button(menu.mainUI, "More Apps", root, "OnMoreApps");
		Ui.Button(menu.mainUI, "Privacy", root, "OnPrivacyPolicy");

		menu.optionsUI = Ui.Obj("Options", root);
		// Each slider starts at Audio's current volume value, so the options screen shows that
		// level before any slide; moving it sends OnMusicUpdate to the root.
		Ui.Slider(menu.optionsUI, "Music", root, "OnMusicUpdate", Audio.musicVolume);
		Ui.Slider(menu.optionsUI, "Sound", root, "OnSoundUpdate", Audio.soundVolume);
		Ui.Button(menu.optionsUI, "Back", root, "OnBack");
	}
}
