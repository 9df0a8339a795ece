/*
 * Shuttles a rigidbody between its start position and that position plus therePos, covering
 * therePos/divspeed per second. It pauses for pauseTime at each end. dirfwd flips when the body
 * comes within 0.1 of the end it is heading for, and Reset pauses and returns it to the start.
 */
using UnityEngine;

public class PlatformMove3 : MonoBehaviour {

	public float divspeed;

	Vector3 platVec = new Vector3 (0, 0, 1f);

	Vector3 here;
	Vector3 there;
	public Vector3 therePos;

	float dist;

	float pauseTimer;
	public float pauseTime;

	bool dirfwd;

	void Start () {
		here = transform.position;
		// Both ends are world positions, as the Rigidbody moves and the checks below compare.
		there = transform.position + therePos;

		print (transform.localPosition + there);
	}
	
	void FixedUpdate () {
		// Below 0.1 the pause counts as over, so a pauseTime under 0.1 gives no pause.
		if (pauseTimer < 0.1f) {
			if (dirfwd == true) {
				GetComponent<Rigidbody>().MovePosition (transform.position+(therePos/divspeed)*Time.deltaTime);
			} else {
				GetComponent<Rigidbody>().MovePosition (transform.position-(therePos/divspeed)*Time.deltaTime);
			}
		} else {
			pauseTimer -= Time.deltaTime;
		}

		if (Vector3.Distance (transform.position, there) < 0.1f) {
			if (dirfwd == true) {
				dirfwd = false;
				pauseTimer = pauseTime;
			}
		}
		if (Vector3.Distance (transform.position, here) < 0.1f) {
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
