using System;
using UnityEngine;

/// <summary>
/// The example host: builds the game's scene, then reads a player's commands from standard input
/// and prints the screen after each.
/// </summary>
public static class Program
{
	public static void Main() {
		GameObject root = GameScene.Build();
		root.SetActive(true);
		Console.WriteLine(Host.Help);
		while (true) {
			// The end of input quits too.
			string line = Console.ReadLine() ?? "quit";
			Console.WriteLine("> " + line);
			string screen = Host.Execute(line);
			if (screen == null) {
				break;
			}
			Console.WriteLine(screen);
		}
	}
}
