/*
 * Caches CurrentLevel in Start and provides EndLevel, which on its first call stops the camera's
 * follow and look-at scripts, sets a fixed camera pose and spawns a fade prefab.
 */
using UnityEngine;

public class LvlCavern : MonoBehaviour {
	
	private CurrentLevel CL;
	private GameObject FadeIn;
	
	void Start () {
		CL = GameObject.Find ("LevelStuff").GetComponent<CurrentLevel>();
		
	}
	
	void Update () {
		
	}
	
	public void EndLevel () {
		// FadeIn is set on the first call, so later calls do nothing.
		if (FadeIn == null) {
			// The follow and look-at scripts are disabled before the fixed pose is set.
			CL.CamPivot.GetComponent<SmoothFollow>().enabled = false;
			CL.CamPivot.transform.GetChild(0).GetComponent<CustomLookAt>().enabled = false;
			CL.CamPivot.transform.position = new Vector3(37,0,-2);
			CL.CamPivot.transform.GetChild(0).transform.localPosition = new Vector3(0,0,0);
			CL.CamPivot.transform.GetChild(0).transform.eulerAngles = new Vector3(-5,-55,10);
			
			// Loads the FadeFromBlack prefab from Resources and instantiates it.
			FadeIn = Instantiate(Resources.Load("FadeFromBlack",typeof(GameObject))) as GameObject;
			FadeIn.SetActive(true);
		}
	}
}
