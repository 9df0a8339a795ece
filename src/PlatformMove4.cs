using UnityEngine;

public class PlatformMove4 : MonoBehaviour {

	Vector3 platVec = new Vector3 (0, 0, 1f);

	Vector3 here;
	Vector3 there;
	public Vector3 therePos;

	float dist;

	float pauseTimer;
	public float pauseTime;

	bool dirfwd;

	public float speed;

	/// <summary>
	/// Uses the start position and start plus therePos as the two world ends, moving therePos times
	/// speed per second. It stops for pauseTime at each end and turns within 0.25 of an end.
	/// </summary>
	void Start () {
		here = transform.position;
		there = transform.position + therePos;

		print (transform.localPosition + there);
	}
	
	void FixedUpdate () {
		if (pauseTimer < 0.1f) {
			if (dirfwd == true) {
				GetComponent<Rigidbody>().MovePosition (transform.position+therePos*Time.deltaTime*speed);
			} else {
				GetComponent<Rigidbody>().MovePosition (transform.position-therePos*Time.deltaTime*speed);
			}
		} else {
			pauseTimer -= Time.deltaTime;
		}

		// One step must be shorter than 0.25, or the platform can overshoot without turning. For
		// example, a therePos length of 5 at speed 2 with a 0.02 step moves 0.2 per step.
		if (Vector3.Distance (transform.position, there) < 0.25f) {
			if (dirfwd == true) {
				dirfwd = false;
				pauseTimer = pauseTime;
			}
		}
		if (Vector3.Distance (transform.position, here) < 0.25f) {
			if (dirfwd == false) {
				dirfwd = true;
				pauseTimer = pauseTime;
			}
		}
	}
	public void Reset () {
		pauseTimer = pauseTime;
		transform.position = here;
	}
}
