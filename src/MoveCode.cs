using UnityEngine;

public class MoveCode : MonoBehaviour {
	public Vector3 Rot;
	public Vector3 Move;

	public Vector3 LocalReposition;

	public bool RandomRotX;
	public bool RandomRotY;
	public bool RandomRotZ;

	private float timer;

	public bool OnlyOnPlaying;
	// Use this for initialization
	void Start () {
		if (RandomRotX == true) {
			// The other two axes keep their angles.
			transform.localEulerAngles = new Vector3 (Random.Range (0, 360), transform.localEulerAngles.y, transform.localEulerAngles.z);
		}
		if (RandomRotY == true) {
			transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, Random.Range (0, 360), transform.localEulerAngles.z);
		}
		if (RandomRotZ == true) {
			transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, Random.Range (0, 360));
		}
		if (LocalReposition != Vector3.zero) {
			// The offset is taken as a direction in this object's local axes and added to the
			// local position.
			transform.localPosition = transform.localPosition+transform.localRotation*LocalReposition;
		}
	}

	// Update is called once per frame
	void FixedUpdate () {
		if (OnlyOnPlaying == true) {
			if (Globals.CurrentState == State.Playing) {
				timer += Time.deltaTime;
			}
		} else {
			timer += Time.deltaTime;
		}

		if (Rot != Vector3.zero) {
			// The angle is rate times elapsed time. For example, Rot.y 30 after 2 s gives 60
			// degrees. Other rotation on the set axes is overwritten.
			transform.localEulerAngles = new Vector3 (Rot.x * timer, Rot.y * timer, Rot.z * timer);
		}
		if (Move != Vector3.zero && (OnlyOnPlaying == false || Globals.CurrentState == State.Playing)) {
			// Move is in units per second and adds up each physics step; OnlyOnPlaying holds it
			// as it holds the rotation.
			transform.localPosition = new Vector3 (transform.localPosition.x+(Move.x*Time.deltaTime), transform.localPosition.y+(Move.y*Time.deltaTime), transform.localPosition.z+(Move.z*Time.deltaTime));
		}
	}

	/// <summary>
	/// Zeroing Rot and Move stops the motion for good until they are assigned again.
	/// </summary>
	public void Reset () {
		timer = 0;
		Rot = Vector3.zero;
		Move = Vector3.zero;
	}
}
