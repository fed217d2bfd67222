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

	// A player who accepted sign-in once is signed in at every start.
	void Start() {
		if (GameData.LoadShowingLeaderboard()) {
			AlleTro.Bridge.initGameCenterManager();
		}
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
