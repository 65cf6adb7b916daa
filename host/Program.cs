// Starts the game: builds the scene, runs a first frame (data and saved progress load), then reads
// the player's commands from standard input until its end or until the game quits.
// Options: --mobile (touch input, as on a phone); --scene swipeCamera | swipeCamera2.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = Scene.Game;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--mobile") Application.isMobilePlatform = true;
			else if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
			else { Console.Error.WriteLine("usage: globe [--mobile] [--scene swipeCamera|swipeCamera2]"); return 2; }
		}
		Scene.Build(scene);
		Host.Frames(Host.Frame);
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			try { Console.Write(Host.Execute(line)); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
		PlayerPrefs.Save();
		WWW.WaitForRequests(TimeSpan.FromSeconds(10));
		return 0;
	}
}
