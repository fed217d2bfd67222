/*
 * Tests scene scripts one at a time: the constructor builds an inactive Scene holder with a
 * GameAttribute child, and each test adds objects with Add or GameScene.Child and sets up their
 * components. The test then activates the scene and steps the engine, so all the scripts start
 * together. Some tests build a full game with GameScene.Build instead, so the scripts run against
 * a live player and GameController. Checks read component fields, material properties and
 * transforms after a known number of steps or seconds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The scene scripts, each in a small scene of its own.
/// </summary>
public class SceneScriptTests : GameTest
{
	/// <summary>
	/// Kept inactive until setup ends, so the scripts added to it only start, with all their
	/// siblings in place, once SetActive(true) is called.
	/// </summary>
	GameObject scene = new GameObject("Scene");

	public SceneScriptTests() {
		scene.SetActive(false);
		// Scripts that read GameAttribute.gameAttribute need this child; it is also why
		// RandomStartStates skips the first child.
		GameScene.Child(scene, "Attributes").AddComponent<GameAttribute>();
	}

	GameObject Add(string name, Vector3 position) {
		GameObject go = GameScene.Child(scene, name);
		go.transform.position = position;
		return go;
	}

	[Fact]
	public void FloorAndSceneryScrollStopAndLoop() {
		GameObject floor = Add("Floor", Vector3.zero);
		Material material = floor.AddComponent<MeshRenderer>().material;
		floor.AddComponent<MoveFloor>();
		GameObject scenery = Add("Scenery", Vector3.zero);
		scenery.AddComponent<MoveScene>();
		// Only the floor is set moving here; the scenery moves about 6 a second with no move call.
		MoveFloor.move();
		scene.SetActive(true);

		Engine.Run(1f);
		// The floor's texture offset scrolls negative on y; after stop it resets to zero while the
		// scenery holds where it stopped.
		Assert.True(material.GetVector("_TexOffset").y < -0.5f);
		Assert.InRange(scenery.transform.position.z, 5.9f, 6.1f);

		MoveFloor.stop();
		MoveScene.stop();
		Engine.Run(1f);
		Assert.Equal(Vector4.zero, material.GetVector("_TexOffset"));
		Assert.InRange(scenery.transform.position.z, 5.9f, 6.1f);

		// The scenery jumps back 56 once it reaches 40, so it loops.
		MoveFloor.move();
		MoveScene.move();
		// Worked through: 6 + 6 × 6 = 42 passes 40, and less 56 gives about -14.
		Engine.Run(6f);
		Assert.InRange(scenery.transform.position.z, -16f, 0f);
	}

	/// <summary>
	/// Builds a siren with blue and red LensFlare children, an AudioSource with a 100 s clip, and a
	/// PoliceSiren pointed at both lights.
	/// </summary>
	static void Lights(GameObject siren, out LensFlare blue, out LensFlare red) {
		blue = GameScene.Child(siren, "Blue").AddComponent<LensFlare>();
		red = GameScene.Child(siren, "Red").AddComponent<LensFlare>();
		siren.AddComponent<AudioSource>().clip = new AudioClip { length = 100f };
		PoliceSiren script = siren.AddComponent<PoliceSiren>();
		script.blueLight = blue.gameObject;
		script.redLight = red.gameObject;
	}

	[Fact]
	public void SirensNearThePlayerOnBarricadesAndOnTheChasingCarOnly() {
		// Four sirens: on a stopped random police car near the player, a bare one 500 ahead, one
		// on a barricade 900 ahead, and one on the chasing car.
		GameObject game = GameScene.Build();
		GameObject near = GameScene.Child(game, "Near");
		near.transform.position = new Vector3(5f, 0f, 15f);
		GameObject nearCar = GameScene.Child(near, "Siren");
		nearCar.AddComponent<ControllerEnemyRandom>().speed = 0f;
		GameObject nearSiren = GameScene.Child(nearCar, "Lights");
		Lights(nearSiren, out LensFlare blue, out LensFlare red);
		GameObject far = GameScene.Child(game, "Far");
		far.transform.position = new Vector3(0f, 0f, 500f);
		Lights(far, out LensFlare farBlue, out _);
		GameObject barricade = GameScene.Child(game, "Barricade");
		barricade.transform.position = new Vector3(0f, 0f, 900f);
		barricade.AddComponent<Item>().typeItem = Item.TypeItem.Obstacle_Barricade;
		GameObject barricadeSiren = GameScene.Child(barricade, "Lights");
		Lights(barricadeSiren, out _, out _);
		GameObject chaser = GameScene.Child(ShopCharacter.instance.enemyFollow, "Lights");
		Lights(chaser, out LensFlare chaserBlue, out _);
		game.SetActive(true);
		Do("wait 1");
		// Before play starts, even the near siren is silent.
		Assert.False(nearSiren.GetComponent<AudioSource>().isPlaying);

		// The chasing car sirens during its intro.
		ShopCharacter.instance.StartEnemyAnimation();
		Engine.Run(0.1f);
		Assert.True(chaser.GetComponent<AudioSource>().isPlaying && chaserBlue.brightness > 0f);
		ShopCharacter.instance.EndEnemyAnimation();

		GameController.instace.StartPlaying();
		float maxRed = 0f;
		// The red flare pulses, so its peak over 40 frames is taken instead of a single reading.
		for (int i = 0; i < 40; i++) {
			Engine.Step();
			maxRed = Mathf.Max(maxRed, red.brightness);
		}
		Assert.True(nearSiren.GetComponent<AudioSource>().isPlaying && maxRed >= 1f);
		Assert.True(barricadeSiren.GetComponent<AudioSource>().isPlaying);
		// The one 500 ahead stays silent and its lights dark.
		Assert.False(far.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(0f, farBlue.brightness);

		// A random police car that stopped plays its siren backwards.
		GameAttribute.gameAttribute.Pause();
		Engine.Step();
		// Pausing leaves the speed 0 car stopped, and its siren's pitch goes to -0.5.
		Assert.Equal(-0.5f, nearSiren.GetComponent<AudioSource>().pitch);
	}

	[Fact]
	public void PropFallsNearThePlayerInsideTheLanesAndComesBack() {
		GameObject game = GameScene.Build();
		GameObject holder = GameScene.Child(game, "Holder");
		// Two props at z 35, one at x 6 and one at x 8; each has a disabled Animator, holder as
		// its empty, a bag child at local y 1 and an item.
		PushObjectFall[] props = new PushObjectFall[2];
		for (int i = 0; i < 2; i++) {
			GameObject prop = GameScene.Child(holder, "Prop" + i);
			prop.transform.position = new Vector3(i == 0 ? 6f : 8f, 0f, 35f);
			prop.AddComponent<Animator>().enabled = false;
			props[i] = prop.AddComponent<PushObjectFall>();
			props[i].empty = holder.transform;
			props[i].bag = GameScene.Child(prop, "Bag");
			props[i].bag.transform.localPosition = new Vector3(0f, 1f, 0f);
			props[i].item = GameScene.Child(prop, "Item");
		}
		game.SetActive(true);
		Do("wait 1");
		GameController.instace.StartPlaying();
		Engine.Step();

		// The prop at x 6 leaves the holder and animates; the one at x 8 stays under holder.
		Assert.Null(props[0].transform.parent);
		Assert.True(props[0].GetComponent<Animator>().enabled);
		Assert.Equal(holder.transform, props[1].transform.parent);
		// The bag is moved so the check below can see it put back at local y 1.
		props[0].bag.transform.localPosition = new Vector3(0f, -3f, 0f);

		// After 5.1 s the prop is back under holder, its animator off and its bag reset.
		Engine.Run(5.1f);
		Assert.Equal(holder.transform, props[0].transform.parent);
		Assert.False(props[0].GetComponent<Animator>().enabled);
		Assert.Equal(new Vector3(0f, 1f, 0f), props[0].bag.transform.localPosition);
	}

	[Fact]
	public void RandomStartStates() {
		// A hundred buildings carry every random script, so each random choice is expected to come
		// out both ways at least once.
		for (int i = 0; i < 100; i++) {
			GameObject go = Add("Building" + i, Vector3.zero);
			go.AddComponent<Animator>();
			go.AddComponent<MeshRenderer>();
			go.AddComponent<ParticleSystem>();
			go.AddComponent<ParticleEmitter>();
			go.AddComponent<RandomJumpingBuilding>();
			go.AddComponent<RandomParticleSystemBuilding>();
			go.AddComponent<RandomParticlesBuilding>();
			GameScene.Child(go, "Radar").AddComponent<Animator>().gameObject.AddComponent<RadarAnimation>();
		}
		scene.SetActive(true);
		Engine.Step();

		// Skip(1) drops the Attributes child from the constructor.
		GameObject[] buildings = scene.transform.Cast<Transform>().Skip(1).Select(t => t.gameObject).ToArray();
		Animator[] jumping = buildings.Select(b => b.GetComponent<Animator>()).ToArray();
		// An enabled jumping animator gets a speed from 1 to 1.2; a disabled one goes with a
		// hidden MeshRenderer.
		Assert.All(jumping, a => Assert.True(a.enabled ? a.speed >= 1f && a.speed <= 1.2f : !a.GetComponent<MeshRenderer>().enabled));
		Assert.Contains(jumping, a => a.enabled);
		Assert.Contains(jumping, a => !a.enabled);
		Assert.Contains(buildings, b => b.GetComponent<ParticleSystem>().enableEmission);
		Assert.Contains(buildings, b => !b.GetComponent<ParticleSystem>().enableEmission);
		Assert.Contains(buildings, b => b.GetComponent<ParticleEmitter>().enabled);
		Assert.Contains(buildings, b => !b.GetComponent<ParticleEmitter>().enabled);
		float[] radar = buildings.Select(b => b.transform.Find("Radar").GetComponent<Animator>().speed).ToArray();
		// Radar speeds have a size from 0.1 to 0.2, in either direction.
		Assert.All(radar, s => Assert.InRange(Mathf.Abs(s), 0.1f, 0.2f));
		Assert.Contains(radar, s => s < 0f);
		Assert.Contains(radar, s => s > 0f);
	}

	[Fact]
	public void RampFindsItsSiblingsAndMeasuresTheirBoxes() {
		// The piece finds its siblings by flag: a ramp at z 10 tilted -20 on x with a 2 by 4 by 6
		// box, and a platform at y 2 scaled 2 high with a 1 by 3 by 1 box centred at y 0.5.
		GameObject piece = Add("Piece", Vector3.zero);
		piece.transform.localScale = new Vector3(5f, 5f, 5f);
		Ramp query = piece.AddComponent<Ramp>();
		GameObject ramp = Add("Ramp", new Vector3(0f, 0f, 10f));
		ramp.transform.eulerAngles = new Vector3(-20f, 0f, 0f);
		ramp.AddComponent<Ramp>().groundRamp = true;
		BoxCollider rampBox = ramp.AddComponent<BoxCollider>();
		rampBox.size = new Vector3(2f, 4f, 6f);
		GameObject platform = Add("Platform", new Vector3(0f, 2f, 20f));
		platform.transform.localScale = new Vector3(1f, 2f, 1f);
		platform.AddComponent<Ramp>().groundPlatform = true;
		BoxCollider platformBox = platform.AddComponent<BoxCollider>();
		platformBox.center = new Vector3(0f, 0.5f, 0f);
		platformBox.size = new Vector3(1f, 3f, 1f);
		scene.SetActive(true);
		Engine.Step();

		Assert.Equal(ramp.transform, query.GetRamp());
		Assert.Equal(platform.transform, query.GetPlatform());
		Assert.True(query.PlatformAfterRamp());
		Assert.False(query.MultiplePlatformAfterRamp());
		// The ramp rotation's x reads back as 340, hence the 360 taken off; the inverse rotation
		// reads 20.
		Assert.Equal(new Vector3(-20f, 0f, 0f).x, query.GetRampRot().eulerAngles.x - 360f, 2);
		Assert.Equal(20f, query.GetRampInvRot().eulerAngles.x, 2);
		// The box around the tilted box: 2 cos 20 + 3 sin 20 high, 2 sin 20 + 3 cos 20 long.
		Vector3 max = query.GetGroundRampMax(), min = query.GetGroundRampMin();
		// The length is centred on the ramp's z 10, giving about 10 ± 3.5.
		Assert.True((max - new Vector3(1f, 2.905f, 13.504f)).magnitude < 0.001f);
		Assert.True((min - new Vector3(-1f, -2.905f, 6.496f)).magnitude < 0.001f);
		// The platform's box scaled by the platform's own scale: 2 + 0.5 * 2 + 3 * 2 / 2.
		Assert.Equal(6f, query.GetPlatformHeight(), 3);
	}

	[Fact]
	public void SetFpsAppliesItsTarget() {
		Add("Fps", Vector3.zero).AddComponent<SetFPS>().fpsTarget = 30;
		scene.SetActive(true);
		Engine.Step();
		// targetFrameRate is checked after one step, once the script has started.
		Assert.Equal(30, Application.targetFrameRate);
	}

	[Fact]
	public void MaterialsAreSetAndTheBendMovesWithinItsBoundDuringARace() {
		Material material = new Material();
		material.SetTextureScale("_MainTex", new Vector2(2f, 3f));
		SettingMaterial setting = Add("Materials", Vector3.zero).AddComponent<SettingMaterial>();
		setting.materials = new[] { material };
		setting.maxOffsetX = 10f;
		setting.changeOffsetXOdds = 100f;
		scene.SetActive(true);
		Engine.Step();
		// On the first step the script writes a fixed brightness and distance and copies the
		// _MainTex tiling scale into _TexTiling.
		Assert.Equal(2.78f, material.GetFloat("_Brightness"));
		Assert.Equal(100f, material.GetFloat("_Dist"));
		Assert.Equal(new Vector4(2f, 3f, 0f, 0f), material.GetVector("_TexTiling"));

		Engine.Run(2f);
		// Before a run starts the bend offset stays at zero.
		Assert.Equal(0f, setting.offset.x);
		// Once NewRun starts a run, changeOffsetXOdds 100 lets the offset move; over 60 seconds
		// its widest reach must be at least 1 and no more than maxOffsetX 10 plus 0.5.
		GameAttribute.gameAttribute.NewRun();
		float widest = 0f;
		for (int i = 0; i < 60; i++) {
			Engine.Run(1f);
			widest = Mathf.Max(widest, Mathf.Abs(setting.offset.x));
		}
		Assert.InRange(widest, 1f, 10.5f);
		// _QOffset on the material follows offset.x.
		Assert.Equal(setting.offset.x, material.GetVector("_QOffset").x);

		setting.ResetCurve();
		// ResetCurve puts the bend back to zero on the material.
		Assert.Equal(0f, material.GetVector("_QOffset").x);
	}

	[Fact]
	public void TexturePicksTheDevicePictureAndPixelSize() {
		// Registers a device whose 640 by 960 screen matches the Screen size set below, with pixel
		// size 0.5.
		retinaProAtlasController.sharedInstance.devices.Add(new retinaProRuntimeDevice {
			name = "iPhone@2x", pixelSize = 0.5f,
			screens = { new retinaProRuntimeScreen { width = 640, height = 960 } }
		});
		Screen.width = 640;
		Screen.height = 960;
		GameObject go = Add("Picture", Vector3.zero);
		UITexture texture = go.AddComponent<UITexture>();
		GUITextureResolution resolution = go.AddComponent<GUITextureResolution>();
		resolution.texIphone960X2 = new Texture2D(640, 960);
		resolution.texIpadX2 = new Texture2D(2048, 1536);
		// Set in the inspector: the picture is sized by the device's pixel size.
		resolution.calculatePixelSize = true;
		scene.SetActive(true);
		Engine.Step();
		Assert.Same(resolution.texIphone960X2, texture.mainTexture);
		// With calculatePixelSize set, pixel size 0.5 turns 640 by 960 into 320 by 480.
		Assert.Equal((320, 480), (texture.width, texture.height));

		// With no device for the screen, the large tablet picture.
		retinaProAtlasController.sharedInstance.devices.Clear();
		// Added while the scene is already active, this one starts on the next step and, with no
		// device matching, takes texIpadX2.
		UITexture other = Add("Other", Vector3.zero).AddComponent<UITexture>();
		other.gameObject.AddComponent<GUITextureResolution>().texIpadX2 = resolution.texIpadX2;
		Engine.Step();
		Assert.Same(resolution.texIpadX2, other.mainTexture);
	}

	[Fact]
	public void PointDrawsItsGizmoInItsColour() {
		PointSelection point = Add("Point", new Vector3(1f, 2f, 3f)).AddComponent<PointSelection>();
		point.color = Color.yellow;
		point.OnDrawGizmos();
		// Exactly one gizmo is drawn: the point's colour and position, with radius 0.1.
		Assert.Equal((Color.yellow, new Vector3(1f, 2f, 3f), 0.1f), Gizmos.Drawn.Single());
	}
}
