/*
 * Checks the main menu's buttons: Options with the version text and volume sliders that survive a
 * restart, the Support, More Apps and Privacy buttons with Escape handling, and the mode buttons,
 * which set Game.Mode and load their level.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	[Fact]
	public void OptionsShowTheVersionAndTheSlidersAreSaved()
	{
		using (TestGame game = new TestGame())
		{
			game.Run("tap Options", "wait 0.2");
			// Only 0.2 s after Options the version text is not yet shown. After 0.5 s more it is,
			// and Back hides it again.
			Assert.DoesNotContain("Version: English 1.0", game.Run("show"));
			string screen = game.Run("wait 0.5", "show");
			Assert.Contains("Main Menu/Options/Back", screen);
			Assert.Contains("Game/Version: English 1.0", screen);
			game.Run("slide Music 0.25", "slide Sound 0.5", "tap Back", "wait 1");
			Assert.DoesNotContain("Version:", game.Run("show"));
			using (TestGame again = game.Restart())
			{
				Assert.Equal(0.25f, Audio.musicVolume);
				Assert.Equal(0.5f, Audio.soundVolume);
			}
		}
	}

	[Fact]
	public void SupportMoreAppsAndPrivacy()
	{
		using (TestGame game = new TestGame())
		{
			game.Run("tap Support", "wait 0.3", "tap More Apps", "wait 0.3", "tap Privacy");
			// Support and More Apps only leave plug-in reports in the output. The first Escape
			// closes the privacy panel, and only the second quits.
			Assert.EndsWith("[plug-in] Report: customersupport\n[plug-in] Report: moreapps\n", game.Output.ToString());
			Assert.Contains("Privacy Policy/Text: Privacy Policy", game.Run("show"));
			game.Run("key escape");
			Assert.False(Game.Manager.PrivacyPolicy.activeSelf);
			Assert.False(Host.HasQuit);
			game.Run("key escape");
			Assert.True(Host.HasQuit);
		}
	}

	[Theory]
	[InlineData("Survival", 18, GameModes.Survival)]
	public void ModeButtonsSetTheModeAndLoadTheirLevel(string button, int level, GameModes mode)
	{
		using (TestGame game = new TestGame())
		{
			game.Run("tap " + button, "wait 2.5");
			Assert.Equal(level, Application.loadedLevel);
			Assert.Equal(mode, Game.Mode);
		}
	}
}
