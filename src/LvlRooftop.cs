/*
 * On its first call, EndLevel moves the camera pivot and throws the character's body up and back
 * with a spin. It then spawns a fade-from-black object, whose presence blocks later calls.
 */
using UnityEngine;

public class LvlRooftop : MonoBehaviour {
	CurrentLevel CL;

	GameObject FadeIn;
	// Use this for initialization
	void Start () {
		CL = GameObject.Find ("LevelStuff").GetComponent<CurrentLevel> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void EndLevel () {
		if (FadeIn == null) {
			CL.CamPivot.transform.position = new Vector3(8f, -20f, -25f);
			CL.SC.RB.AddForce(new Vector3(0f,700f,-3000f), ForceMode.Impulse);
			CL.SC.RB.AddTorque(new Vector3(-7000f, 0, 0), ForceMode.Impulse);

			FadeIn = Instantiate (Resources.Load("FadeFromBlack", typeof(GameObject))) as GameObject;
			FadeIn.SetActive (true);
		}

	}
}
