using UnityEngine;

public class NoStrainPlz : MonoBehaviour {

	bool RemoveIt;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Armed at the start line so the strain audio is turned off once when play begins.
		if (Globals.CurrentState == State.Startline) {
			RemoveIt = true;
		}
		if (Globals.CurrentState == State.Playing) {
			if (RemoveIt) {
				// Disables the component, not the object. It throws if no "Audio_strain" object
				// exists.
				GameObject.Find("Audio_strain").GetComponent<AudioSource>().enabled = false;
				RemoveIt = false;
			}
		}
	}
}
