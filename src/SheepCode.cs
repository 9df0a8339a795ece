/*
 * When the level is lost, plays this object's sound and animation once, either right away or after
 * a random delay of up to half a second. The start line clears the flag and timer for the next
 * round.
 */
using UnityEngine;

public class SheepCode : MonoBehaviour {
	public bool FailBleet = true;
	bool Bleated;

	public Animation anim;

	float delaytime;

	public bool RandomDelay;
	float timer;

	// Use this for initialization
	void Start () {
		delaytime = Random.Range (0f, .5f);

		print (gameObject.name + " delaytime: " + delaytime);
	}
	
	// Update is called once per frame
	void Update () {
		if (Globals.CurrentState == State.Startline) {
			Bleated = false;
			timer = 0;
		}
		if (Globals.CurrentState == State.Lost) {
			if (FailBleet == true) {
				if (RandomDelay == false) {
					Bleet ();
				} else {
					timer += Time.deltaTime;
					if (timer > delaytime) {
						Bleet ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Bleated blocks replays, since Update calls this on every lost frame.
	/// </summary>
	public void Bleet () {
		if (Bleated == false) {
			GetComponent<AudioSource>().Play();
			anim.Play();
			Bleated = true;
		}
	}
}
