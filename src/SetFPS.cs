using UnityEngine;

public class SetFPS : MonoBehaviour {

	public int fpsTarget;

	// Use this for initialization
	void Start () {
	
		// Applied once at start; the value set in the inspector is used as is.
		Application.targetFrameRate = fpsTarget;

	}
}
