using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// A fresh saved game and engine for each test, the host's scene, and the player's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly string dataFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected GameObject root;

	protected GameTest() {
		Environment.SetEnvironmentVariable("PERSISTENT_DATA", dataFolder);
		Environment.SetEnvironmentVariable("PARSE_DATA", null);
		Engine.Reset();
	}

	/// <summary>Builds and activates the game's scene; saved values set before are read at start.</summary>
	protected void StartGame() {
		PlayerPrefs.Save();
		root = GameScene.Build();
		root.SetActive(true);
	}

	/// <summary>Runs the commands as a player; returns the last screen.</summary>
	protected string Do(params string[] commands) {
		string screen = null;
		foreach (string command in commands) {
			screen = Host.Execute(command);
		}
		return screen;
	}

	/// <summary>Runs frames until the condition holds, giving background work real time.</summary>
	protected void WaitFor(Func<bool> condition) {
		for (int i = 0; i < 2000 && !condition(); i++) {
			Engine.Step();
			Thread.Sleep(2);
		}
		Assert.True(condition());
	}

	public void Dispose() {
		// No script threw during the test.
		Assert.Empty(Engine.errors);
		Engine.Reset();
		if (Directory.Exists(dataFolder)) {
			Directory.Delete(dataFolder, true);
		}
	}
}
