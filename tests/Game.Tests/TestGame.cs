using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A run of the program in this process, with its own save file: the commands of the README, and
// the screen and the plug-in's lines it printed.
public class TestGame : IDisposable
{
	public StringWriter Output = new StringWriter();
	public Session Session;
	public string SaveFile;

	public TestGame(string saveFile = null)
	{
		SaveFile = saveFile ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".json");
		Host.PrefsPath = SaveFile;
		Session = new Session(Output);
		Session.Start();
		Host.Seed(7);
		Run("wait 2");
	}

	// Runs the commands and returns the screen printed by the last `show`, if any.
	public string Run(params string[] commands)
	{
		foreach (string command in commands) Session.Run(command);
		return Session.Screen();
	}

	// How many times the screen holds the text.
	public static int Count(string screen, string text)
	{
		return System.Text.RegularExpressions.Regex.Matches(screen, System.Text.RegularExpressions.Regex.Escape(text)).Count;
	}

	// The same save file opened again, as a second start of the program.
	public TestGame Restart()
	{
		if (!Host.HasQuit) Host.Quit();
		return new TestGame(SaveFile);
	}

	public void Dispose()
	{
		Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
	}
}
