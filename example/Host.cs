using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Unity's part at run time: a player's commands turned into button callbacks, taps, drags and
/// frames, and the screen printed as text.
/// </summary>
public static class Host
{
	// The buttons GUICallbacks tells apart by UIButton.current.
	static readonly Dictionary<string, string> indexedButtons = new Dictionary<string, string> {
		{ "OnClickMMBuyMission", "buyMissionButtons" },
		{ "OnClickPackCoins", "buyCoinsButtons" },
		{ "OnClickPackBills", "buyBillsButtons" }
	};

	static readonly string[] panels = {
		"panelLoad", "panelInicio", "panelTienda", "panelPlay", "panelSaveMe", "panelPause", "panelScore",
		"panelCoinsAndBills", "panelOptions", "panelMissions", "panelDailyReward", "panelDailyMission", "panelBox"
	};

	static readonly string[] shownObjects = {
		"missionRewardHub", "dailyMissionHub", "box", "boxImpulse", "boxShield", "boxFullMultiply", "boxCoin", "boxBill", "getRewardIcon"
	};

	// Between background and foreground the app is paused and no frames run.
	static bool away;

	static Host() {
		Engine.OnReset += () => away = false;
	}

	public const string Help = "commands: <GUICallbacks method> [button index], wait S, tap, swipe left|right, yes, no, ok, background, foreground, quit";

	/// <summary>
	/// Runs one command and returns the screen after it; null for quit, which saves PlayerPrefs as
	/// Unity does when the app quits.
	/// </summary>
	public static string Execute(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return Screen();
		}
		float seconds;
		switch (words[0]) {
			case "quit":
				PlayerPrefs.Save();
				return null;
			case "wait":
				if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
					return Unknown(line);
				}
				if (!away) {
					Engine.Run(seconds);
				}
				break;
			case "tap":
				Input.mousePosition = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0f);
				Input.mouseDown = true;
				Step();
				break;
			case "swipe":
				Swipe(words.Length > 1 && words[1] == "left");
				break;
			case "yes":
			case "no":
				if (AlleTro.Dialog.open != null) {
					AlleTro.Dialog.open.Answer(words[0] == "yes");
				}
				Step();
				break;
			case "ok":
				if (AlleTro.Message.open != null) {
					AlleTro.Message.open.Answer();
				}
				Step();
				break;
			case "background":
			case "foreground":
				away = words[0] == "background";
				Engine.Broadcast("OnApplicationPause", away);
				Step();
				break;
			default:
				if (!Click(words[0], words.Length > 1 ? words[1] : null)) {
					return Unknown(line);
				}
				Step();
				break;
		}
		return Screen();
	}

	static string Unknown(string line) {
		return "unknown command: " + line + "\n" + Help;
	}

	static void Step() {
		if (!away) {
			Engine.Step();
		}
	}

	// A drag across most of the screen's width: left goes from right to left.
	static void Swipe(bool left) {
		float from = UnityEngine.Screen.width * (left ? 0.8f : 0.2f);
		float to = UnityEngine.Screen.width * (left ? 0.2f : 0.8f);
		Input.mousePosition = new Vector3(from, UnityEngine.Screen.height / 2f, 0f);
		Input.mouseDown = true;
		Step();
		Input.mousePosition = new Vector3(to, UnityEngine.Screen.height / 2f, 0f);
		Input.mouseUp = true;
		Step();
	}

	// False when there is no such method, or a button index is missing or not one of its buttons.
	static bool Click(string method, string index) {
		MethodInfo m = typeof(GUICallbacks).GetMethod(method, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
		if (m == null) {
			return false;
		}
		string buttons;
		if (indexedButtons.TryGetValue(method, out buttons)) {
			Array array = (Array)typeof(GUIControllerGP).GetField(buttons).GetValue(GUIControllerGP.instance);
			int i;
			if (!int.TryParse(index, out i) || i < 0 || i >= array.Length) {
				return false;
			}
			object button = array.GetValue(i);
			UIButton.current = button as UIButton ?? ((GameObject)button).GetComponent<UIButton>();
		}
		try {
			m.Invoke(GUICallbacks.instance, null);
		} catch (TargetInvocationException e) {
			Engine.errors.Add(e.InnerException);
			Debug.LogException(e.InnerException);
		} finally {
			UIButton.current = null;
		}
		return true;
	}

	/// <summary>
	/// Each active panel with its visible labels, then the sound, the count-down, Go, the huds, the
	/// box, the reward alert, the hidden play GUI, the tutorial's hint and the open dialog.
	/// </summary>
	public static string Screen() {
		GUIControllerGP gui = GUIControllerGP.instance;
		StringBuilder text = new StringBuilder();
		foreach (string name in panels) {
			GameObject panel = (GameObject)typeof(GUIControllerGP).GetField(name).GetValue(gui);
			if (panel.activeInHierarchy) {
				text.Append(name.Substring("panel".Length)).Append(": ").AppendLine(string.Join(" | ", Widgets(panel)));
			}
		}
		text.AppendLine("Sound: listener " + (AudioListener.pause ? "paused" : "on") + " | volume=" + AudioListener.volume
			+ " | music=" + SoundManager.instance.musicSound.volume + " | nitro=" + SoundManager.instance.musicNitro.volume);
		List<string> shown = new List<string>();
		if (gui.countDownAnim.activeInHierarchy) {
			shown.Add("COUNT-DOWN");
		}
		if (gui.goAnim.activeInHierarchy) {
			shown.Add("GO!");
		}
		foreach (string name in shownObjects) {
			object shownObject = typeof(GUIControllerGP).GetField(name).GetValue(gui);
			Array many = shownObject as Array ?? new[] { shownObject };
			if (many.Cast<object>().Any(o => (o as GameObject ?? ((Component)o).gameObject).activeInHierarchy)) {
				shown.Add(name);
			}
		}
		if (!gui.playGUI[0].activeSelf) {
			shown.Add("playGUI hidden");
		}
		GameController game = GameController.instace;
		for (int i = 0; i < game.tutorialHints.Length; i++) {
			if (game.tutorialHints[i].activeInHierarchy) {
				shown.Add("hint: " + game.tutorialSteps[i]);
			}
		}
		if (shown.Count > 0) {
			text.AppendLine("Shown: " + string.Join(", ", shown));
		}
		if (AlleTro.Dialog.open != null) {
			text.AppendLine("Dialog: " + AlleTro.Dialog.open.title + " | " + AlleTro.Dialog.open.message + " [yes/no]");
		}
		if (AlleTro.Message.open != null) {
			text.AppendLine("Message: " + AlleTro.Message.open.title + " | " + AlleTro.Message.open.message + " [ok]");
		}
		return text.ToString().TrimEnd();
	}

	// ON/OFF, level bars, labels with text, sliders with a value, sprites with an icon name and
	// textures with a picture, shown and enabled.
	static IEnumerable<string> Widgets(GameObject panel) {
		foreach (Transform t in panel.GetComponentsInChildren<Transform>()) {
			if (t.name == "ON" || t.name == "OFF") {
				yield return t.parent.name + "=" + t.name;
			} else if (t.name == "Bars") {
				yield return t.parent.name + "=level " + t.Cast<Transform>().Last(c => c.gameObject.activeSelf).name;
			}
		}
		foreach (MonoBehaviour w in panel.GetComponentsInChildren<MonoBehaviour>()) {
			if (w is UILabel label && label.enabled && !string.IsNullOrEmpty(label.text)) {
				yield return label.name + "=" + label.text.Replace("\n", " ");
			} else if (w is UISlider slider && slider.value > 0f && slider.GetComponentsInChildren<UISprite>().All(s => s.enabled)) {
				yield return slider.name + "=" + (int)(slider.value * 100f) + "%";
			} else if (w is UISprite sprite && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) {
				yield return sprite.name + "=<" + sprite.spriteName + ">";
			} else if (w is UITexture picture && picture.enabled && picture.mainTexture != null) {
				yield return picture.name + "=<" + picture.mainTexture.width + "x" + picture.mainTexture.height + ">";
			}
		}
	}
}
