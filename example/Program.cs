using System;
using System.IO;
using UnityEngine;

// Starts the game as Unity's player would, then reads one command a line from standard input,
// or from the file named as the first argument, until `quit` or the end of the input.
public static class Program
{
	public static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		Session session = new Session(Console.Out);
		session.Start();
		string line;
		while (!Host.HasQuit && (line = input.ReadLine()) != null)
			session.Run(line);
		if (!Host.HasQuit) Host.Quit();
		return 0;
	}
}
