/*
 * When the player or a player part enters, unlocks the prefab's clothing item through SaveCode and
 * can save it as worn and redress. It then hides the visual, plays a sound and turns the collider
 * off. Reset restores the collider, the visual and the timer.
 */
using UnityEngine;

public class UnlockObj : MonoBehaviour {

	SaveCode SC;
	GetDressed GD;
	int ObjNum;
	public GameObject PrefabObj;
	// Use this for initialization
	void Start () {
		SC = GameObject.Find ("LevelStuff").GetComponent<SaveCode>();
		// Keeps the last two digits of ItemNum, so 305 gives 5; this is the value SaveChar stores.
		ObjNum = PrefabObj.GetComponent<ClothingInfo>().ItemNum%100;
		print (ObjNum);

	}
	
	// Update is called once per frame
	void Update () {
		// The starting value of 10 keeps this countdown off until a pickup sets it to 4.
		if (endTimer < 5) {
			endTimer -= Time.deltaTime;
			if (endTimer < 1) {
				GetComponent<BoxCollider>().enabled = false;
			}
		}
	}

	float endTimer = 10;
	
	public bool EquipNow;
	void OnTriggerEnter (Collider col) {
		// This runs on any entry, so an object named after the category with a GetDressed
		// component must exist.
		GD = GameObject.Find(PrefabObj.GetComponent<ClothingInfo>().Cat).GetComponent<GetDressed>();
		if (col.tag == "Player" || col.tag == "PlayerPart") {
			SC.UnlockItem (PrefabObj.GetComponent<ClothingInfo> ().ItemNum);
			if (EquipNow == true) {
				SC.SaveChar ("char"+PrefabObj.GetComponent<ClothingInfo>().Cat, ObjNum);
				GD.ChangeClothes();
			}
			GetComponent<BoxCollider>().enabled = false;
			transform.GetChild (0).gameObject.SetActive (false);
			GetComponent<AudioSource> ().Play ();
			endTimer = 4;
		} 
	}
	public void Reset () {
		endTimer = 10;
		GetComponent<BoxCollider>().enabled = true;
		transform.GetChild (0).gameObject.SetActive (true);
	}
}
