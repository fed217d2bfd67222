/*
 * Plays the game's music and sounds through one static instance, set in Awake. Music loops from
 * Start; score, save-me and countdown each have their own source, while named effects share
 * effectSound, so a new effect cuts off one still playing.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's music and sounds.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static SoundManager instance;

	public AudioSource musicSound;
	public AudioSource musicNitro;
	public AudioSource scoreSound;
	public AudioSource saveMeSound;
	public AudioSource countDownSound;
	public AudioSource effectSound;
	public AudioClip[] sounds;

	void Awake() {
		instance = this;
	}

	void Start() {
		musicSound.loop = true;
		musicSound.Play();
	}

	public void PlayScore() { scoreSound.Play(); }
	public void StopScore() { scoreSound.Stop(); }
	public void PlaySaveMe() { saveMeSound.Play(); }
	public void StopSaveMe() { saveMeSound.Stop(); }
	public void PlayCountDown() { countDownSound.Play(); }
	public void StopCountDown() { countDownSound.Stop(); }

	public void PlayingSound(string name) {
		PlayingSound(name, false, transform.position);
	}

	/// <summary>
	/// Plays the clip of that name from sounds; an unknown name plays nothing.
	/// </summary>
	public void PlayingSound(string name, bool loop, Vector3 position) {
		// The name must match exactly; with duplicate names the first clip in the array plays.
		AudioClip clip = sounds.FirstOrDefault(s => s.name == name);
		if (clip != null) {
			effectSound.transform.position = position;
			effectSound.clip = clip;
			effectSound.loop = loop;
			effectSound.Play();
		}
	}
}
