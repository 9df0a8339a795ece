/*
 * BeamMeUp moves the object tagged Player to TeleportDest.
 */
using UnityEngine;

public class Teleport : MonoBehaviour {

	public Vector3 TeleportDest;
	GameObject Fella;
	// Use this for initialization
	void Start () {
	
	}

	public void BeamMeUp () {
		Fella = GameObject.FindGameObjectWithTag ("Player");
		Fella.transform.position = TeleportDest;
	}
}
