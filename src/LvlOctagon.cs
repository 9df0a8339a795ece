/*
 * Shows Pole at the start line and PoleExtra while playing; pole makes each switch happen only on
 * a change. SpeedUp and SpeedReset run a hinge motor at two speeds.
 */
using UnityEngine;

public class LvlOctagon : MonoBehaviour {
	public GameObject Pole;
	public GameObject PoleExtra;

	public GameObject rotate;
	JointMotor rotateJM;

	// Use this for initialization
	void Start () {
		// JointMotor is a struct, so this is a copy, and the speed methods must assign it back to
		// reach the joint.
		rotateJM = rotate.GetComponent<HingeJoint> ().motor;
	}	
	int pole = 1;
	// Update is called once per frame
	void Update () {
		if (Globals.CurrentState == State.Startline && pole != 1){
			Pole.SetActive (true);
			PoleExtra.SetActive (false);
			pole = 1;
		}
		if (Globals.CurrentState == State.Playing && pole != 2) {
			Pole.SetActive (false);
			PoleExtra.SetActive (true);
			pole = 2;
		}
	}
	public void SpeedUp () {
		rotateJM.targetVelocity = 20;
		rotateJM.force = 1000000;
		rotate.GetComponent<HingeJoint> ().motor = rotateJM;
		GetComponent<AudioSource> ().Play ();
	}
	public void SpeedReset () {
		rotateJM.targetVelocity = 5;
		rotateJM.force = 500000;
		rotate.GetComponent<HingeJoint> ().motor = rotateJM;
	}
}
