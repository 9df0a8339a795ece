/*
 * Each frame, sets the audio volume from the rigidbody's linear or angular speed times SoundAmp,
 * and can set the pitch from linear speed times PitchAmp. Unset references fall back to components
 * on this object.
 */
using UnityEngine;

public class RBAudio : MonoBehaviour {

	public Rigidbody RB;
	public AudioSource Audio;
	public bool MoveSound;
	public bool RotSound;
	public bool PitchToo;

	public float SoundAmp;
	public float PitchAmp;

	// Use this for initialization
	void Start () {
		if (RB == null) {
			RB = GetComponent<Rigidbody>();
		}
		if (Audio == null) {
			Audio = GetComponent<AudioSource>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if (MoveSound == true) { 
			Audio.volume = RB.velocity.magnitude * SoundAmp;
		}
		// With both flags on, angular speed wins because it is written last.
		if (RotSound == true) { 
			Audio.volume = RB.angularVelocity.magnitude * SoundAmp;
		} 
		if (PitchToo == true) {
			Audio.pitch = RB.velocity.magnitude * PitchAmp;
		} 
	}
}
