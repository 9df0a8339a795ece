/*
 * While tip is set, rotates the rigidbody back about X, and the angle stops changing once it
 * reaches XLimit.
 */
using UnityEngine;

public class TipOver : MonoBehaviour {

	Quaternion rot = Quaternion.Euler (0, 0, 0);

	public bool tip;

	public float XLimit;
	public float speed;
	float tipval;
	float tiptimer;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if (tip == true) {
			tiptimer += Time.deltaTime;
			// Adding timer times the step gives about speed·t²/2; for example, speed 10 reaches
			// about 20 degrees after 2 seconds.
			tipval = tipval+(tiptimer*Time.deltaTime*speed);
			if (tipval < XLimit) {
				rot.eulerAngles = new Vector3 (-tipval, 0, 0) ;
			}
			GetComponent<Rigidbody> ().MoveRotation (rot);
		}
	}
	public void Tip () {
		tiptimer = 0;
		tipval = 0;
		tip = true;
	}
	/// <summary>
	/// Leaves tip as it is, so a tipping object restarts from upright and keeps going.
	/// </summary>
	public void Reset () {
		tiptimer = 0;
		tipval = 0;
	}
}
