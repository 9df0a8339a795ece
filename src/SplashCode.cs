/*
 * Splashes when Guy-Torso enters this trigger. The emitter moves to the entry point at the
 * collider's centre height, and moments later its rate, speed, size and lifetime are set from the
 * character's speed. The sound plays once per round. FixedUpdate holds the character's StiltCode
 * at the start line and in play, drops it in other states, and drains the emission rate by 8000
 * per second.
 */
using UnityEngine;
using System.Collections;

public class SplashCode : MonoBehaviour {

	CurrentLevel CL;
	StiltCode SC;

	public GameObject SplashMain;
	ParticleSystem.EmissionModule SplashMainEmission;
	ParticleSystem.MainModule SplashMainMain;

	bool Splashed;

	IEnumerator coroutine;

	// Use this for initialization
	void Start () {
		CL = GameObject.Find("LevelStuff").GetComponent<CurrentLevel> ();

		SplashMainEmission = SplashMain.GetComponent<ParticleSystem> ().emission;
		SplashMainEmission.rateOverTime = 0;

		SplashMainMain = SplashMain.GetComponent<ParticleSystem> ().main;
	}
	
	// Update is called once per frame
	void FixedUpdate () {

		// Splashed resets only on the first start-line step after SC was cleared, so the sound can
		// play again next round.
		if (Globals.CurrentState == State.Startline) {
			if (SC == null) {
				Splashed = false;
			}
			SC = CL.Fella.GetComponent<StiltCode> ();
		} else {
			if (Globals.CurrentState == State.Playing ||
			    Globals.CurrentState == State.Won ||
			    Globals.CurrentState == State.Lost) {
			} else {
				SC = null;
			}
		}
		if (SplashMainEmission.rateOverTime.constant > 1) {
			// For example, a rate of 1000 with a 0.02 step drops 160 per step and reaches zero in
			// seven steps.
			SplashMainEmission.rateOverTime = SplashMainEmission.rateOverTime.constant-(Time.deltaTime*8000);
		} else {
			SplashMainEmission.rateOverTime = 0;
		}
	}

	void OnTriggerEnter (Collider col) {
		if (col.gameObject.name == "Guy-Torso") {
			print (col.gameObject.name);
			SplashMain.transform.position =  new Vector3(col.gameObject.transform.position.x,transform.position.y+GetComponent<BoxCollider>().center.y,col.gameObject.transform.position.z);
			coroutine = WaitAndPrint (0.01f);
			StartCoroutine (coroutine);
		}
	}
	/// <summary>
	/// SC must be set by the time this runs, which happens at the start line.
	/// </summary>
	IEnumerator WaitAndPrint(float waitTime) {
		yield return new WaitForSeconds (waitTime);
		// For example, a speed of 10 gives a rate of 1000, start speed 7, size 2, lifetime 1.5 and
		// volume 0.5.
		SplashMainEmission.rateOverTime = SC.RB.velocity.magnitude*100;
		SplashMainMain.startSpeed = SC.RB.velocity.magnitude * 0.7f;
		SplashMainMain.startSize = SC.RB.velocity.magnitude * 0.2f;
		SplashMainMain.startLifetime = SC.RB.velocity.magnitude * 0.15f;
		if (Splashed == false) {
			Debug.Log ("Splash!");
			SplashMain.GetComponent<AudioSource> ().volume = SC.RB.velocity.magnitude * 0.05f;
			SplashMain.GetComponent<AudioSource> ().Play ();
			Splashed = true;
		}

	}
}
