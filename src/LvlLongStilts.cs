/*
 * While the game is at the start line or waiting, lengthens the character's two stilts once. It
 * moves each stilt joint's anchor, sets drag on both stilt bodies, and parents an extra-length
 * prefab under each stilt, or under each shoe in mode 3. AddedLongStilts keeps the setup to one
 * run until Reset clears it. In those same states, every frame also destroys the first child of
 * the objects named Stilt_Extra (1) and Stilt_Extra (2).
 */
using UnityEngine;

public class LvlLongStilts : MonoBehaviour {

	CurrentLevel CL;

	bool AddedLongStilts;
	public GameObject[] ExtraStiltLength;

	// Use this for initialization
	void Start () {
	 	CL = GameObject.Find ("LevelStuff").GetComponent<CurrentLevel> ();
	}
	
	// Update is called once per frame
	void Update () {
		// In any other state nothing here runs, so the setup always happens before play.
		if (Globals.CurrentState == State.Startline || Globals.CurrentState == State.Waiting) {
			if (AddedLongStilts == false) {

				// Both Differences
				if (Globals.SpecialModeInt == 0 || Globals.SpecialModeInt == 2) {
					// Children 1 and 2 of CL.Fella are taken as the two stilts, and both joints
					// get the same anchor at y = -10.2.
					CL.Fella.transform.GetChild (1).transform.GetComponent<ConfigurableJoint> ().anchor = new Vector3 (0, -10.2f, 0);
					CL.Fella.transform.GetChild (2).transform.GetComponent<ConfigurableJoint> ().anchor = new Vector3 (0, -10.2f, 0);

					CL.Fella.transform.GetChild (1).GetComponent<Rigidbody> ().drag = 1f;
					CL.Fella.transform.GetChild (1).GetComponent<Rigidbody> ().angularDrag = 20;
					CL.Fella.transform.GetChild (2).GetComponent<Rigidbody> ().drag = 1f;
					CL.Fella.transform.GetChild (2).GetComponent<Rigidbody> ().angularDrag = 20;

					// Each clone is parented to its stilt and placed by the prefab's local
					// position relative to it. The array needs at least two slots.
					ExtraStiltLength[0] = Instantiate (Resources.Load("ExtraStiltLength", typeof(GameObject)), CL.Fella.transform.GetChild (1).transform) as GameObject;
					ExtraStiltLength[1] = Instantiate (Resources.Load("ExtraStiltLength", typeof(GameObject)), CL.Fella.transform.GetChild (2).transform) as GameObject;

					// When the first stilt's material differs, it is copied onto the first child
					// of both clones so that both extensions match.
					if (CL.Fella.transform.GetChild (1).GetChild(2).GetComponent<MeshRenderer>().material != ExtraStiltLength[0].transform.GetChild (0).GetComponent<MeshRenderer>().material) {
						ExtraStiltLength[0].transform.GetChild (0).GetComponent<MeshRenderer>().material = CL.Fella.transform.GetChild (1).GetChild(2).GetComponent<MeshRenderer>().material;
						ExtraStiltLength[1].transform.GetChild (0).GetComponent<MeshRenderer>().material = CL.Fella.transform.GetChild (1).GetChild(2).GetComponent<MeshRenderer>().material;
					}
				}

				/* Barefoot Differences:
				 *    Rigidbodies will have less drag to compensate for friction with floor
				 *	Shoe extensions are added instead of stilts
				 */
				if (Globals.SpecialModeInt == 3) {
					// Mode 3 leaves the joint anchors alone. It only lowers drag to 0.6 and hangs
					// the shoe prefabs under child 0 of each stilt's child 2.
					CL.Fella.transform.GetChild (1).GetComponent<Rigidbody> ().drag = 0.6f;
					CL.Fella.transform.GetChild (1).GetComponent<Rigidbody> ().angularDrag = 20;
					CL.Fella.transform.GetChild (2).GetComponent<Rigidbody> ().drag = 0.6f;
					CL.Fella.transform.GetChild (2).GetComponent<Rigidbody> ().angularDrag = 20;
					ExtraStiltLength[0] = Instantiate (Resources.Load("ExtraShoeLength", typeof(GameObject)), CL.Fella.transform.GetChild (1).GetChild (2).GetChild (0).transform) as GameObject;
					ExtraStiltLength[1] = Instantiate (Resources.Load("ExtraShoeLength", typeof(GameObject)), CL.Fella.transform.GetChild (2).GetChild (2).GetChild (0).transform) as GameObject;
				}
				// This is set for every mode, so a mode other than 0, 2 or 3 adds nothing until
				// Reset.
				AddedLongStilts = true;

			}
			// Both objects are looked up by name every frame, so both must exist, and only the
			// first one's child count is checked.
			if (GameObject.Find ("Stilt_Extra (1)").transform.childCount > 0) {
				Destroy (GameObject.Find ("Stilt_Extra (1)").transform.GetChild (0).gameObject);
				Destroy (GameObject.Find ("Stilt_Extra (2)").transform.GetChild (0).gameObject);
			}
		}
	}

	/// <summary>
	/// Clears the once-only flag so the next start line or waiting state repeats the setup.
	/// </summary>
	public void Reset () {
		AddedLongStilts = false;
	}
}
