using System.Linq;
using UnityEngine;
using Xunit;

public class ScenePartsTests
{
	[Fact]
	public void ComingBackToTheForegroundRecordsThePlayTime()
	{
		using (TestGame game = new TestGame())
		{
			game.Run("background", "foreground", "wait 4.5");
			Assert.False(PlayerPrefs.HasKey("FirstPlayTime"));
			game.Run("wait 1");
			Assert.True(PlayerPrefs.HasKey("FirstPlayTime"));
			Assert.Contains(Host.Logs, line => line.StartsWith("Hours: "));
		}
	}

	[Fact]
	public void MenuButtonsPlayTheirClickThroughAudio()
	{
		using (TestGame game = new TestGame())
		{
			int sources = Game.Manager.GetComponents<AudioSource>().Length;
			game.Run("tap Options");
			AudioSource click = Game.Manager.GetComponents<AudioSource>().Last();
			Assert.Equal(sources + 1, Game.Manager.GetComponents<AudioSource>().Length);
			Assert.True(click.isPlaying);
			Assert.Equal("Click", click.clip.name);
		}
	}
}
