/*
 * Drives a siren's sound and its alternating blue and red lens flares. Each frame, Update decides
 * whether the siren is active. It is active when it is enabled, the game is playing, and either
 * the parent Item is a barricade obstacle or the player is within 15 units. It is also active when
 * a follow enemy is a parent while the shop runs its enemy animation. While active it starts the
 * audio and fades one flare up and down before handing over to the other; otherwise it zeroes both
 * flares and stops the sound. It also copies SettingMaterial's distance and offset into global
 * shader values.
 */
using UnityEngine;


public class PoliceSiren : MonoBehaviour {

	public GameObject blueLight;
	
	public GameObject redLight;

	private AudioSource sirena;

	private LensFlare blueFlare;

	private LensFlare redFlare;

	[HideInInspector]
	public bool enable = true;

	/// <summary>
	/// Radius for activation by player distance; Start also uses it as the audio's max distance.
	/// </summary>
	private float distOn = 15.0f;

	private Item item;

	private float maxBrightness;
	private float minBrightness;
	private float deltaBrightness;

	private float blueBrightness;
	private float redBrightness;

	private bool blueOn;
	private bool lightUp;

	private ControllerEnemyRandom enemyRandom;

	private ControllerEnemyFollow enemyFollow;

	// Use this for initialization
	void Start () {

		deltaBrightness = 0.1f;
		maxBrightness = 1.0f;
		blueBrightness = redBrightness = minBrightness = 0.0f;
		blueOn = true;
		lightUp = true;
		
		item = transform.GetComponentInParent<Item>();
		sirena = transform.GetComponent<AudioSource>();
		sirena.maxDistance = distOn;

		blueFlare = blueLight.GetComponent<LensFlare>();
		redFlare = redLight.GetComponent<LensFlare>();
		blueFlare.fadeSpeed = 10.0f;
		redFlare.fadeSpeed = 10.0f;

		enemyRandom = GetComponentInParent<ControllerEnemyRandom>();
		enemyFollow = GetComponentInParent<ControllerEnemyFollow>();

	}
	
	// Update is called once per frame
	void Update () {

		if(SettingMaterial.instance != null)
		{
			Shader.SetGlobalFloat("_Dist_Flare", SettingMaterial.instance.distance);
			Shader.SetGlobalVector("_QOffset_Flare", SettingMaterial.instance.offset);
		}

		// && binds tighter than ||, so the barricade test and the distance test are alternatives,
		// and a barricade sounds at any distance.
		if ((enable && GameAttribute.gameAttribute.isPlaying && (item != null && item.typeItem == Item.TypeItem.Obstacle_Barricade || (transform.position-GameController.instace.GetPlayerController().transform.position).magnitude <= distOn))
		    || (IsEnemyFollow() && ShopCharacter.instance.IsEnemyAnimation()))
		{

			//Start
			if (!sirena.isPlaying)
			{
				// Resets any reverse pitch left over from a paused random enemy.
				sirena.pitch = 1;
				sirena.Play();
			}
			
			//Pausa
			else if (IsEnemyRandom())
			{
				// A negative pitch plays the clip backwards, marking a random enemy that has
				// stopped running; it plays forwards again once the enemy runs.
				sirena.pitch = enemyRandom.IsRunning() ? 1 : -0.5f;
			}


			//Blue On
			if (blueOn)
			{
				// Each phase climbs 0.1 per frame to 1, then falls back to 0, taking about ten
				// frames each way, and then switches colour.
				if (lightUp)
				{
					if (blueBrightness < maxBrightness)
					{
						blueBrightness += deltaBrightness;
					}
					else
						lightUp = false;
				}
				else
				{
					if (blueBrightness > minBrightness)
					{
						blueBrightness -= deltaBrightness;
					}
					else
					{
						lightUp = true;
						blueOn = false;
					}
				}
			}

			//red on
			else
			{
				if (lightUp)
				{
					if (redBrightness < maxBrightness)
					{
						redBrightness += deltaBrightness;
					}
					else
						lightUp = false;
				}
				else
				{
					if (redBrightness > minBrightness)
					{
						redBrightness -= deltaBrightness;
					}
					else
					{
						lightUp = true;
						blueOn = true;
					}
				}
			}

		}
		else
		{
			// blueOn and lightUp keep their values, so the cycle resumes in the same phase,
			// starting from zero brightness.
			blueBrightness = redBrightness = 0.0f;

			//Stop Sound
			if (sirena.isPlaying)
			{
				sirena.Stop();
			}
		}

		
		//flare
		if (blueFlare && redFlare)
		{
			blueFlare.brightness = blueBrightness;
			redFlare.brightness = redBrightness;
		}
	}

	bool IsEnemyRandom()
	{
		return enemyRandom != null;
	}

	bool IsEnemyFollow()
	{
		return enemyFollow != null;
	}

}
