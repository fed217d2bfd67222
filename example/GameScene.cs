/*
 * Build resets the engine, creates an inactive root, and adds each game object with its scripts.
 * It then builds the GUI through BuildGui and passes every game script under the root to Fill.
 * BuildGui places each GUIControllerGP field on a panel: it looks the field up in panelOfField,
 * then its inspector header in panelOfHeader. Decorate adds the child structure that particular
 * fields need. Fill runs last, so any field that Build or BuildGui has already set is left alone.
 * Make serves both: it creates a named child and returns it, or that child's component of the
 * requested type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the game's scene as Unity would load it: every object under an inactive root, each
/// script's empty fields filled with a child object holding what the field asks for, then the root
/// is activated by the caller.
/// </summary>
public static class GameScene
{
	// Which GUI panel a group of GUIControllerGP's fields (by its inspector header) lives on.
	static readonly Dictionary<string, string> panelOfHeader = new Dictionary<string, string> {
		{ "Magic Box", "panelBox" }, { "Loading Bar", "panelLoad" },
		{ "Titles", "panelTienda" }, { "Nitro", "panelTienda" }, { "Magnet", "panelTienda" },
		{ "Multiplier", "panelTienda" }, { "Impulse", "panelTienda" }, { "Shield", "panelTienda" },
		{ "Full Multiplier", "panelTienda" }, { "Upgrade / Single Item Button", "panelTienda" },
		{ "Free Coins Button", "panelTienda" }, { "Shop Panel", "panelTienda" },
		{ "High Score", "panelInicio" }, { "Price Players", "panelInicio" }, { "Cross Promotion", "panelInicio" },
		{ "Panel Play", "panelPlay" }, { "Single Use Items", "panelPlay" }, { "Reward GUI in Play Panel", "panelPlay" },
		{ "Score Panel", "panelScore" }, { "Coins and Bill Panel", "panelCoinsAndBills" },
		{ "Missions Panel", "panelMissions" }, { "Missions in Pause Panel", "panelPause" },
		{ "Reward Panel", "panelDailyReward" }, { "Save Me Panel", "panelSaveMe" },
		{ "Daily Mission", "panelDailyMission" }, { "Android Modifications", "panelOptions" }
	};

	/// <summary>
	/// Per-field overrides that are checked before panelOfHeader. An empty string puts the widget
	/// straight under the GUI root instead of on a panel.
	/// </summary>
	static readonly Dictionary<string, string> panelOfField = new Dictionary<string, string> {
		{ "soundBttMM", "panelOptions" }, { "soundBttGP", "panelPause" },
		{ "language", "panelOptions" }, { "changeLanguage", "panelOptions" },
		{ "backgrounds", "" }, { "getRewardIcon", "" }, { "fogsU", "" }, { "fogsD", "" },
		{ "countDownAnim", "" }, { "goAnim", "" }
	};

	/// <summary>
	/// Each holder becomes the parent of the fields that follow it in the same header group. A
	/// holder is never placed inside the previous holder.
	/// </summary>
	static readonly string[] holders = { "highScoreIniGO", "buyCar", "missionRewardHub", "dailyMissionHub" };

	// The coin and bill totals stand on these panels, one label each.
	static readonly string[] totalsPanels = { "panelInicio", "panelTienda", "panelCoinsAndBills" };

	/// <summary>
	/// SoundManager.sounds gets one clip per name, in this order.
	/// </summary>
	public static readonly string[] soundNames = { "UseItem", "InicioDerrape", "BoxOpen", "BoxReward", "Go" };

	/// <summary>
	/// A new scene on a reset engine, under an inactive root that the caller activates.
	/// </summary>
	public static GameObject Build() {
		Engine.Reset();
		GameObject root = new GameObject("Scene");
		// In Unity, scripts on an inactive object get no Awake until it is activated. Their fields
		// are therefore all set by Fill before any script starts.
		root.SetActive(false);

		GameObject game = Child(root, "Game");
		game.AddComponent<GameAttribute>();
		game.AddComponent<GameController>();
		Child(root, "Pattern").AddComponent<PatternSystem>();

		ShopCharacter shop = Child(root, "Shop").AddComponent<ShopCharacter>();
		// One car per ShopCharacter player. Car i stands at z = (n-1-i)·diffPosZ, so with three
		// players car 0 is at 2·diffPosZ, car 1 at diffPosZ and car 2 at 0.
		for (int i = 0; i < shop.players.Length; i++) {
			GameObject car = Child(root, "Car" + i);
			car.transform.position = new Vector3(0f, 0f, (shop.players.Length - 1 - i) * shop.diffPosZ);
			car.AddComponent<Controller>();
			car.AddComponent<ParticlesSystem>();
			car.AddComponent<AudioSource>();
			car.AddComponent<Animator>();
			car.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 2f);
			shop.players[i].player = car;
		}
		shop.enemyFollow = Child(root, "Police");
		shop.enemyFollow.transform.position = new Vector3(0f, 0f, -12f);
		shop.enemyFollow.AddComponent<ControllerEnemyFollow>();

		GameObject camera = Child(root, "Camera");
		// The camera sits 3 up and 7 behind car 0, tilted down 15 degrees. CameraFollow keeps
		// whatever z gap it finds when a race starts.
		camera.transform.position = new Vector3(0f, 3f, shop.players[0].player.transform.position.z - 7f);
		camera.transform.eulerAngles = new Vector3(15f, 0f, 0f);
		camera.AddComponent<CameraFollow>();

		SoundManager sound = Child(root, "Sound").AddComponent<SoundManager>();
		sound.sounds = soundNames.Select(n => new AudioClip { name = n }).ToArray();

		Child(root, "Missions").AddComponent<Missions>();
		Child(root, "DailyReward").AddComponent<DailyReward>();
		Child(root, "DailyMission").AddComponent<DailyMission>();
		Child(root, "App").AddComponent<AppEventHandler>();
		Child(root, "Materials").AddComponent<SettingMaterial>().materials = new[] { new Material() };
		GameObject floor = Child(root, "Floor");
		floor.AddComponent<MeshRenderer>();
		floor.AddComponent<MoveFloor>();
		Child(root, "Scenery").AddComponent<MoveScene>();

		GameObject gui = Child(root, "GUI");
		GUIControllerGP controller = gui.AddComponent<GUIControllerGP>();
		gui.AddComponent<GUICallbacks>();
		controller.nitroIconName = "nitro";
		controller.magnetIconName = "magnet";
		controller.multScoreIconName = "multScore";
		controller.impulseIconName = "impulse";
		controller.shieldIconName = "shield";
		controller.newHighScoreColor = Color.yellow;
		// Runs before the Fill loop, so Fill only sees the GUIControllerGP fields that BuildGui
		// left null or empty.
		BuildGui(controller);

		// The true argument includes inactive objects, which is needed because the root is still
		// inactive. The array is taken before the loop, so components added by Fill itself are not
		// filled in turn.
		foreach (MonoBehaviour b in root.GetComponentsInChildren<MonoBehaviour>(true)) {
			if (b.GetType().Assembly == typeof(GameController).Assembly) {
				Fill(b, b.gameObject);
			}
		}
		return root;
	}

	public static GameObject Child(GameObject parent, string name) {
		GameObject go = new GameObject(name);
		// The false argument keeps the child's local position at zero under its parent.
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static bool Fillable(Type t) {
		return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
	}

	/// <summary>
	/// Array size for Fill and BuildGui: 7 for any field starting with dailyReward, as many as
	/// GameController's tutorialSteps for tutorialHints, and 3 otherwise. The tutorialHints case
	/// assumes b is the GameController.
	/// </summary>
	static int Length(MonoBehaviour b, string field) {
		if (field.StartsWith("dailyReward")) {
			return 7;
		}
		if (field == "tutorialHints") {
			return ((GameController)b).tutorialSteps.Length;
		}
		return 3;
	}

	static object Make(Type t, GameObject parent, string name) {
		GameObject go = Child(parent, name);
		if (t == typeof(GameObject)) {
			return go;
		}
		// A new GameObject already has a Transform, so asking for Transform returns that one
		// instead of adding a second.
		return go.GetComponent(t) ?? go.AddComponent(t);
	}

	/// <summary>
	/// Fills each empty GameObject or component field, array and list with new child objects.
	/// </summary>
	static void Fill(MonoBehaviour b, GameObject parent) {
		// Only public instance fields are considered.
		foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			Type t = f.FieldType;
			if (Fillable(t) && f.GetValue(b) == null) {
				f.SetValue(b, Make(t, parent, f.Name));
			} else if (t.IsArray && Fillable(t.GetElementType()) && (f.GetValue(b) == null || ((Array)f.GetValue(b)).Length == 0)) {
				Array array = Array.CreateInstance(t.GetElementType(), Length(b, f.Name));
				for (int i = 0; i < array.Length; i++) {
					array.SetValue(Make(t.GetElementType(), parent, f.Name + "[" + i + "]"), i);
				}
				f.SetValue(b, array);
			}
		}
	}

	/// <summary>
	/// The GUI: panels first, then every widget on the panel its inspector group belongs to, with
	/// the structures GUIControllerGP looks up (level bars, ON/OFF, price buttons, anchors).
	/// </summary>
	static void BuildGui(GUIControllerGP gui) {
		GameObject root = gui.gameObject;
		FieldInfo[] fields = typeof(GUIControllerGP).GetFields(BindingFlags.Public | BindingFlags.Instance);
		Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
		// Panels come first so later fields can look them up in made. Every field whose name
		// starts with "panel" becomes a direct child of the GUI object.
		foreach (FieldInfo f in fields.Where(f => f.Name.StartsWith("panel"))) {
			GameObject panel = Child(root, f.Name);
			f.SetValue(gui, panel);
			made[f.Name] = panel;
		}

		// A header applies to the field after it and carries on to later fields until the next
		// header. Each new header also drops the current container.
		string header = "";
		GameObject container = null;
		foreach (FieldInfo f in fields) {
			HeaderAttribute h = f.GetCustomAttribute<HeaderAttribute>();
			if (h != null) {
				header = h.header;
				container = null;
			}
			Type t = f.FieldType;
			bool isList = t == typeof(List<GameObject>);
			// The type actually created: an array's element type, GameObject for a
			// List<GameObject>, or otherwise the field's own type.
			Type element = t.IsArray ? t.GetElementType() : isList ? typeof(GameObject) : t;
			if (made.ContainsKey(f.Name) || !Fillable(element)) {
				continue;
			}
			string panelName;
			// The field's own entry wins over its header's. With neither, the widget goes under
			// the GUI root.
			if (!panelOfField.TryGetValue(f.Name, out panelName) && !panelOfHeader.TryGetValue(header, out panelName)) {
				panelName = "";
			}
			// A shop tab (*Shop) and the holders hold the fields after them in their group, up to the next holder.
			GameObject parent = panelName == "" ? root : made[panelName];
			// Precedence: a GameObject shop tab always goes on panelTienda; otherwise the current
			// container takes the field unless it is a holder; otherwise a name ending in Ini goes
			// on panelInicio.
			if (f.Name.EndsWith("Shop") && t == typeof(GameObject)) {
				parent = made["panelTienda"];
			} else if (container != null && !holders.Contains(f.Name)) {
				parent = container;
			} else if (f.Name.EndsWith("Ini")) {
				parent = made["panelInicio"];
			}

			int count = t.IsArray || isList ? Length(gui, f.Name) : 1;
			if (isList) {
				// Lists always get two elements, whatever Length returns.
				count = 2;
			}
			List<object> items = new List<object>();
			for (int i = 0; i < count; i++) {
				string name = t.IsArray || isList ? f.Name + "[" + i + "]" : f.Name;
				GameObject at = parent;
				if (f.Name == "totalCoins" || f.Name == "totalBills") {
					// Element i cycles through totalsPanels, so a three-element array puts one
					// label on each. A single field gets only panelInicio.
					at = made[totalsPanels[i % totalsPanels.Length]];
				}
				// For example, itemBackground2 goes under the object made for itemBar2. That bar
				// must appear earlier in field order, or the lookup throws.
				string bar = BarOf(f.Name);
				if (bar != null) {
					at = made[bar];
				}
				if (element == typeof(UILabel) && f.Name.EndsWith("Price") && !t.IsArray) {
					// A single price label is wrapped in a child named field+"Btt" that carries a
					// UIButton.
					at = Child(at, f.Name + "Btt");
					at.AddComponent<UIButton>();
				}
				object item = Make(element, at, name);
				GameObject go = item as GameObject ?? ((Component)item).gameObject;
				if (go.GetComponent<UIAnchor>() == null) {
					go.AddComponent<UIAnchor>();
				}
				Decorate(f.Name, go, i);
				items.Add(item);
				// Each object is recorded by name so later fields can use it as their bar, button
				// or container.
				made[name] = go;
			}
			if (t.IsArray) {
				Array array = Array.CreateInstance(element, count);
				for (int i = 0; i < count; i++) {
					array.SetValue(items[i], i);
				}
				f.SetValue(gui, array);
			} else if (isList) {
				f.SetValue(gui, items.Cast<GameObject>().ToList());
			} else {
				f.SetValue(gui, items[0]);
			}
			// Set after the field is stored, so the holder or tab contains the fields after it,
			// not itself.
			if ((f.Name.EndsWith("Shop") && t == typeof(GameObject)) || holders.Contains(f.Name)) {
				container = made[f.Name];
			}
		}
	}

	// Bar backgrounds and foregrounds stand under their bar, item counts under their button.
	static string BarOf(string field) {
		// itemForeground3 maps to itemBar3, and singleUseItemNumber1 maps to singleUseItem1.
		foreach (string prefix in new[] { "itemBackground", "itemForeground" }) {
			if (field.StartsWith(prefix)) {
				return "itemBar" + field.Substring(prefix.Length);
			}
		}
		if (field.StartsWith("singleUseItemNumber")) {
			return "singleUseItem" + field.Substring("singleUseItemNumber".Length);
		}
		return null;
	}

	static void Decorate(string field, GameObject go, int index) {
		if (new[] { "nitroIni", "nitroShop", "magnetIni", "magnetShop", "multScoreIni", "multScoreShop" }.Contains(field)) {
			GameObject bars = Child(go, "Bars");
			// Six children named 0 to 5. Host reports the last active one as the level.
			for (int level = 0; level <= 5; level++) {
				Child(bars, "" + level);
			}
		} else if (field == "soundBttMM" || field == "soundBttGP") {
			Child(go, "ON");
			Child(go, "OFF");
		} else if (field.StartsWith("itemBar")) {
			// Bar 1 is the lowest slot.
			go.GetComponent<UIAnchor>().relativeOffset.y = 0.1f * int.Parse(field.Substring("itemBar".Length));
		} else if (field == "buyMissionLabelsMM" || field == "missionLabelsGP") {
			go.AddComponent<I2.Loc.Localize>();
		} else if (field == "dailyRewardActiveIcon") {
			// Relies on the widget having a UISprite, so this field must be of that type.
			go.GetComponent<UISprite>().spriteName = "today";
		} else if (field == "backgrounds") {
			go.AddComponent<UITexture>();
		} else if (field == "fogsU" || field == "fogsD") {
			go.AddComponent<UIStretch>();
		} else if (field == "buyCoinsButtons" || field == "buyBillsButtons") {
			go.AddComponent<UIButton>();
		} else if (field == "box") {
			// The magic box gets empty Idle and Open clips.
			Animation animation = go.AddComponent<Animation>();
			animation.AddClip(new AnimationClip(), "Idle");
			animation.AddClip(new AnimationClip(), "Open");
		}
	}
}
