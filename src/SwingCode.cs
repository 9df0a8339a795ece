/*
 * Pushes SwingRB forward or back with a force of 20000 each physics step, flipping the sign when
 * its rotation's x passes either limit. Child 1 is hidden at start.
 */
using UnityEngine;

public class SwingCode : MonoBehaviour {

	public Rigidbody SwingRB;
	float forceVal = 20000;
	float force;
	public float swinglimitMax;
	public float swinglimitMin;

	// Use this for initialization
	void Start () {
		transform.GetChild (1).gameObject.SetActive (false);
		force = forceVal;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		// rotation.x is a quaternion component, not an angle, so the limits are in that unit.
		if (SwingRB.transform.rotation.x < swinglimitMin) {
			force = -forceVal;
		}
		if (SwingRB.transform.rotation.x > swinglimitMax) {
			force = forceVal;
		}
		SwingRB.AddRelativeForce (Vector3.forward * force);
	}
}
