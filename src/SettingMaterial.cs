/*
 * Holds curved-world shader settings and exposes the last awakened copy through instance. When
 * curveShader is set, Start pushes offset, brightness, distance and each material's main texture
 * tiling and offset into the materials. It then runs ChangeCurve, which drifts offset.x toward a
 * randomly chosen target while the game plays. ResetCurve restores the offset captured in Start.
 */
using UnityEngine;
using System;
using System.Collections;

[ExecuteInEditMode]
public class SettingMaterial : MonoBehaviour {
	
	public bool diffuseShader = false;

	public float changeOffsetXOdds = 5;

	public float maxOffsetX = 100;

	public Vector4 offset;

	public bool curveShader = true;

	public float brightness = 2.78f;

	public float distance = 100.0f;

	private Vector4 offsetIni;

	private float inc = 0.5f;

	private float dir;

	public Material[] materials;

	public static SettingMaterial instance; 

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {

		offsetIni = offset;

		if (curveShader)
		{
			InitCurve();	

			StartCoroutine(ChangeCurve());
		}

	}

	void InitCurve()
	{
		
		// Reseeds Unity's shared random generator from the clock, truncating the ticks to int.
		UnityEngine.Random.seed = (int) DateTime.Now.Ticks;
		
		for (int i = 0; i < materials.Length ; i++)
		{
			materials[i].SetVector("_QOffset", offset);

			materials[i].SetFloat("_Brightness", brightness);

			materials[i].SetFloat("_Dist", distance);

			materials[i].SetVector("_TexTiling", materials[i].GetTextureScale("_MainTex"));
			
			materials[i].SetVector("_TexOffset", materials[i].GetTextureOffset("_MainTex"));
		}
		
	}

	public void ResetCurve()
	{
		offset = offsetIni;

		for (int i = 0; i < materials.Length ; i++)
		{
			materials[i].SetVector("_QOffset", offset);
		}
	}

	IEnumerator ChangeCurve()
	{
		while(true)
		{

			if (GameAttribute.gameAttribute != null && !GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying && GameAttribute.gameAttribute.life > 0)
			{
				// A new target is drawn only when offset.x is within 5 of the current one, with a
				// changeOffsetXOdds percent chance per tick, which is 5 by default.
				if (Mathf.Abs(offset.x-maxOffsetX*dir) < 5 && UnityEngine.Random.Range(0,100f) < changeOffsetXOdds)
				{
					// dir in [-1, 1] keeps the target within maxOffsetX to either side.
					dir = UnityEngine.Random.Range(-1f,1f);		
				}

				float targetX = maxOffsetX*dir;

				// Steps of 0.5 stop within 0.5 of the target: at x 10 and target 10.3 neither
				// branch moves, so the value does not oscillate.
				if (offset.x + inc < targetX)
				{
					offset.x += inc;
				}
				else if (offset.x - inc > targetX)
				{
					offset.x -= inc;
				}

				for (int i = 0; i < materials.Length ; i++)
				{
					materials[i].SetVector("_QOffset", offset);	
				}
			}

			if (Time.timeScale == 0)
			{
				yield return new WaitForFixedUpdate();
			}

			yield return new WaitForSeconds(0.1f);

			if (Time.timeScale == 0)
			{
				yield return new WaitForFixedUpdate();
			}
		}
	}
}
