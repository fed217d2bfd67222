using UnityEngine;

/// <summary>
/// App-wide events: the app going to the background and back, the audio listener and sign-in.
/// </summary>
public class AppEventHandler : MonoBehaviour
{
	public static string bundleVersion = "1.0";

	public static void AudioListenerPause(bool pause) {
		AudioListener.pause = pause;
	}

	public static bool IsPlayerGameCenterAuthenticated() {
		return AlleTro.Bridge.isPlayerAuthenticated();
	}

	void OnApplicationPause(bool paused) {
		if (paused) {
			GUICallbacks.instance.OnClickGPSuspend();
		} else if (GameAttribute.gameAttribute.suspended) {
			GUICallbacks.instance.OnClickGPResumeSuspend();
		}
	}
}
