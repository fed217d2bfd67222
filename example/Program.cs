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
		string line;
		while ((line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			string screen = Host.Execute(line);
			if (screen == null) {
				break;
			}
			Console.WriteLine(screen);
		}
	}
}
