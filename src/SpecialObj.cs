/*
 * Under the Halloween theme, swaps this object's audio based on its child names, then invokes
 * UE_Halloween. A child 0 named Bucket gets a foam-hit clip; a child 1 named sheep_legs gets a boo
 * clip, a minimum distance of 4 and the ghost_boo animation on child 0 of child 3.
 */
using UnityEngine;
using UnityEngine.Events;

public class SpecialObj : MonoBehaviour {

	public UnityEvent UE_Halloween; 

	// Use this for initialization
	void Start () {
		if (Globals.SpecialTheme == "Halloween") {
			if (transform.GetChild (0).gameObject.name == "Bucket") {
				GetComponent<AudioSource>().clip = Resources.Load("Audio/foamhit", typeof(AudioClip)) as AudioClip;
			}

			// The object needs at least two children, and the sheep case needs at least four.
			if (transform.GetChild (1).gameObject.name == "sheep_legs") {
				GetComponent<AudioSource>().clip = Resources.Load("Audio/boo", typeof(AudioClip)) as AudioClip;
				GetComponent<AudioSource>().minDistance = 4f;
				transform.GetChild (3).GetChild (0).GetComponent<Animation>().clip = transform.GetChild (3).GetChild (0).GetComponent<Animation>().GetClip("ghost_boo");
			} 

			UE_Halloween.Invoke ();
		}
	}
}
