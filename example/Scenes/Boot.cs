/*
 * Builds the boot scene as one root that carries Game, Audio and both plugins, with Game's dialogs
 * made as its children. The loading screen, notification, rate-us and privacy panels start
 * inactive. Each data manager then gets its own object, filled from a JSON file through GameData.
 */
using UnityEngine;

// Level 0: the persistent managers with their inspector data, and Game's own UI (fade, loading
// screen, notification dialog, version label, rate-us panel, privacy page), all kept across
// levels. Game.Update then loads level 1.
public static class Boot
{
	[Level(0)]
	public static void Build()
	{
		GameObject root = Ui.Obj("Game");
		Game game = root.AddComponent<Game>();
		root.AddComponent<Audio>();
		root.AddComponent<MunerisPlugin>();
		root.AddComponent<PeerPlugin>();
		game.VersionText = "1.0";

		GameObject fade = Ui.Obj("Fade", root);
		Ui.Sprite(fade, "Screen");
		// The fade runs 0.3 s from opaque black to clear black, then calls Game's FadeCallback on
		// the root.
		TweenColor fadeColor = Ui.Tween<TweenColor>(fade, 0.3f, root, "FadeCallback");
		fadeColor.from = new Color(0, 0, 0, 1);
		fadeColor.to = new Color(0, 0, 0, 0);
		game.FadeUI = fade.transform;

		GameObject loading = Ui.Obj("Loading", root, false);
		game.LoadingUI = loading.transform;
		game.LoadingLabel = Ui.Label(loading, "Progress");
		game.LoadingActivity = Ui.Add<UITexture>("Activity", loading);
		game.SurvivalProgress = Ui.Label(loading, "Survival Progress");
		game.SurvivalProgressBG = Ui.Sprite(loading, "Survival Progress BG");

		GameObject notification = Ui.Obj("Notification", root, false);
		notification.AddComponent<ModalPanel>();
		GameObject panel = Ui.Obj("UI Panel", notification);
		Ui.Label(panel, "Label");
		GameObject buttons = Ui.Obj("Buttons", panel);
		Ui.Button(buttons, "YES", root, "OnOk");
		Ui.Button(buttons, "NO", root, "OnOk");
		Ui.Button(buttons, "OK", root, "OnOk");
		game.NotificationUI = notification.transform;

		game.VersionLabel = Ui.Label(root, "Version");

		game.rateUs = Ui.Obj("Rate Us", root, false);
		Ui.Label(game.rateUs, "Message", "Like this game? Please rate it.");
		Ui.Button(game.rateUs, "Rate", root, "OpenRateusURL");
		Ui.Button(game.rateUs, "Close", root, "RateUS", 0);

		game.PrivacyPolicy = Ui.Obj("Privacy Policy", root, false);
		Ui.Label(game.PrivacyPolicy, "Text", "Privacy Policy");

		Ui.Obj("Localization").AddComponent<Localization>();
		// Character, Item, Campaign and Arena each take a whole array from Data/<name>.json beside
		// the program; a missing file makes File.ReadAllText throw.
		Ui.Obj("Character").AddComponent<Character>().Characters = GameData.Load<CharacterSheet[]>("Characters");
		Ui.Obj("Item").AddComponent<Item>().Items = GameData.Load<ItemEntry[]>("Items");
		Ui.Obj("Campaign").AddComponent<Campaign>().Missions = GameData.Load<CampaignEntry[]>("Campaign");
		// Into sets Survival field by field, so every member name in Survival.json must match a
		// public field, or GetField returns null and SetValue throws.
		GameData.Into(Ui.Obj("Survival").AddComponent<Survival>(), "Survival");
		Ui.Obj("Arena").AddComponent<Arena>().arenas = GameData.Load<ArenaEntry[]>("Arenas");
	}
}
