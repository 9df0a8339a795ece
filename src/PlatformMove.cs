/*
 * Moves a platform along -Z, and the speed grows by 0.5 each time Stilt-L or Stilt-R hits it. Each
 * hit also shows SideArrows for one second, and Reset stops the platform.
 */
using UnityEngine;
using System.Collections;

public class PlatformMove : MonoBehaviour {
	
	Vector3 platSpeed = new Vector3 (0, 0, -1f);

	float dist;

	public float speed = 0.5f;

	float forVal;

	GameObject SideArrows;
	
	void Start () {
		// GameObject.Find only sees active objects, so SideArrows must be active here before it is
		// hidden.
		SideArrows = GameObject.Find ("SideArrows");
		forVal = 0;
		SideArrows.SetActive (false);
	}
	
	void FixedUpdate () {
		gameObject.GetComponent<Rigidbody> ().MovePosition (this.GetComponent<Rigidbody> ().position + (platSpeed*forVal)*Time.deltaTime);
	}
	public void Reset () {
		forVal = 0;
	}
	void OnCollisionEnter (Collision col) {
		if (col.gameObject.name == "Stilt-L" || col.gameObject.name == "Stilt-R") {
			forVal += 0.5f;
			StartCoroutine (DoTheDance (2f));
		}
	}
	IEnumerator DoTheDance(float waitTime) {
		SideArrows.SetActive (true);
		yield return new WaitForSeconds(1f);
		SideArrows.SetActive (false);
	}
}
