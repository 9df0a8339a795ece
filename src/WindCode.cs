/*
 * Turns this trigger volume into a wind zone. It can spawn particles sized to the volume and
 * tinted by strength, and a sound that plays only while Guy-Torso is inside. Colliders that stay
 * inside are pushed up by ObjUp, and the torso's parent body is also pushed along the torso's up
 * by FellaUp.
 */
using UnityEngine;

public class WindCode : MonoBehaviour 
	{ 
		public float ObjUp;
		public float FellaUp;
		public bool Particles;
		public bool Sound;

		GameObject WP;
		ParticleSystem WPpart;
		ParticleSystem.MainModule WPmain;

		GameObject WA;
		AudioSource WindSound;

		void Start () {
			if (Particles == true) {
				WP = Instantiate (Resources.Load("WindParticles", typeof(GameObject)), transform) as GameObject;
				// This works out to -0.5 for any nonzero scale y, which is the bottom face in
				// local units.
				WP.transform.localPosition = new Vector3 (0, (-transform.localScale.y/2)*(1/transform.localScale.y), 0);
				WP.transform.eulerAngles = new Vector3 (transform.eulerAngles.x-90, transform.eulerAngles.y, transform.eulerAngles.z);
				
				WPpart = WP.GetComponent<ParticleSystem> ();
				WPmain = WPpart.main;
				ParticleSystem.ShapeModule sha = WPpart.shape;
				sha.scale = new Vector3 (transform.localScale.x, transform.localScale.z, 1);
				// For example, an ObjUp of 2 gives start speed 50 and alpha 0.15.
				WPmain.startSpeed = ObjUp*25;
				WPmain.startColor = new Color (0.1f, 0.2f, 0.8f, 0.075f*ObjUp);
				
				// Registers this volume as trigger collider 0 of the particle system.
				WPpart.trigger.SetCollider (0, transform);
			}
			
			if (Sound == true) {
				WA = Instantiate(Resources.Load("WindAudio", typeof(GameObject)), transform) as GameObject;
				WindSound = WA.GetComponent<AudioSource>();
				WindSound.Stop ();
			}
		}
		
		void Update () {
			// WindSound exists only when Sound is set, which is why each use checks that flag.
			if (Globals.CurrentState == State.Startline && Sound == true) {
				WindSound.Stop();
			}
		}
		
		void OnTriggerEnter(Collider col) {
			if (col.name == "Guy-Torso" && Sound == true) {
				WindSound.Play ();
			}	
		}
		
		void OnTriggerExit(Collider col) {
			if (col.name == "Guy-Torso" && Sound == true) {
				WindSound.Stop ();
			}	
		}
		
		void OnTriggerStay(Collider col) {
			if (col.name == "Guy-Torso") {
				// Pushes the torso's parent rigidbody, so that parent must have one.
				col.transform.parent.gameObject.GetComponent<Rigidbody> ().AddForce (transform.up * ObjUp, ForceMode.Acceleration);
				col.transform.parent.gameObject.GetComponent<Rigidbody> ().AddForce (col.transform.up * FellaUp, ForceMode.Acceleration);
				} 
			if (col.gameObject.GetComponent<Rigidbody>() != null) {
				// Acceleration ignores mass, so mass only enters through the clamp; for example,
				// ObjUp 10 on a mass of 100 gives 10 - 2 = 8, kept between 0.5 and 100.
				col.gameObject.GetComponent<Rigidbody> ().AddForce (transform.up * Mathf.Clamp(ObjUp - col.gameObject.GetComponent<Rigidbody>().mass / 50f, 0.5f, 100f), ForceMode.Acceleration);
			}
		}
	}
