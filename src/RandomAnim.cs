/*
 * Plays one randomly picked clip at start, stopping any others, and can stop the animation at the
 * start line.
 */
using UnityEngine;

public class RandomAnim : MonoBehaviour {

	public bool StopAfterIntro;
	public AnimationClip[] animclips;

	// Use this for initialization
	void Start () {
		// The integer Range excludes its maximum, so every index is valid, but an empty array
		// throws.
		GetComponent<Animation>().Play(animclips[Random.Range(0,animclips.Length)].name, PlayMode.StopAll);
	}

	void Update () {
		if (StopAfterIntro == true) {
			if (Globals.CurrentState == State.Startline) {
				GetComponent<Animation> ().Stop ();
			}
		}
	}
}
