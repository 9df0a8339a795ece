/*
 * Keeps a hat on a character until it touches something solid, then turns it into a loose physics
 * object. Awake stops the hat's colliders from hitting the wearer's capsules. A qualifying trigger
 * contact, or a HatFlip call, runs LooseHat, which makes the body dynamic, retags it, restores
 * collision and moves it under HatContainer. Update removes the hat once it falls below y -120.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HatCode : MonoBehaviour
{
    public Collider[] ExtraColls;
    public MeshRenderer[] ExtraMRs;
    public GameObject[] DisableOnLoose;

    public Collider ThisColl;
    void Awake()
    {
        // Assumes the hat sits two levels below the body that holds the capsule, as in body, slot,
        // hat. Extra colliders also skip the body's second child and the level above the body.
        Physics.IgnoreCollision(ThisColl, transform.parent.parent.GetComponent<CapsuleCollider>());
		foreach (Collider col in ExtraColls){
			Physics.IgnoreCollision(col, transform.parent.parent.GetComponent<CapsuleCollider>());
			Physics.IgnoreCollision(col, transform.parent.parent.GetChild(1).GetComponent<CapsuleCollider>());
			Physics.IgnoreCollision(col, transform.parent.parent.parent.GetComponent<CapsuleCollider>());
		}

		if (Globals.SpecialModeInt == 2){
			if (SceneManager.GetActiveScene().buildIndex != 0 && SceneManager.GetActiveScene().buildIndex != 42){
				GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
				foreach (MeshRenderer mr in ExtraMRs){
					mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
				}
			}
		}
        
    }
	void Update()
	{
		if (transform.position.y < -120){
			Destroy(gameObject);
		}
	}

    void OnTriggerEnter(Collider col)
	{
		if (col.tag != "Death" && col.tag != "CamZone" && col.tag != "AudioTrigger" && col.tag != "Reset" && col.tag != "SomeTrigger" && col.tag != "Wind" && col.tag != "NoColl" && col.tag != "Player" && col.tag != "PlayerPart" && col.gameObject.layer != 19){
            // A hat already under HatContainer is loose, so further contacts do nothing.
            if(transform.parent.name != "HatContainer"){
                LooseHat();
            }           
		}
	}

    void LooseHat()
    {
        GetComponent<Rigidbody>().isKinematic = false;
        ThisColl.isTrigger = false;

        if (Globals.SpecialModeInt == 2){
            Scene scene = SceneManager.GetActiveScene();
            if (scene.buildIndex != 0){
                    GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                    foreach (MeshRenderer mr in ExtraMRs){
                        mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                    }
			}
		}

		transform.tag = "NoColl";
		gameObject.layer = 0;
		foreach (Collider col in ExtraColls){
			col.transform.tag = "NoColl";
        }
		foreach (Transform child in transform){
			child.gameObject.layer = 0;
		}
        foreach(GameObject stuff in DisableOnLoose){
            stuff.SetActive(false);
        }
		// Must run before reparenting, because it reaches the wearer through parent.parent.
		Physics.IgnoreCollision(ThisColl, transform.parent.parent.GetComponent<CapsuleCollider>(), false);
		transform.parent = GameObject.Find("HatContainer").transform;        
    }

    public void HatFlip()
    {
        LooseHat();
        // Integer Random.Range excludes its maximum, so (-1,1) gives -1 or 0 and each sideways
        // part is -0.9 or 0.1. Likewise (3,5) pushes forward by 3 or 4.
        GetComponent<Rigidbody>().AddRelativeForce(new Vector3(Random.Range(-1, 1) + 0.1f, Random.Range(-1, 1) + 0.1f ,Random.Range(3, 5)), ForceMode.Impulse);
        GetComponent<Rigidbody>().AddRelativeTorque(new Vector3(Random.Range(-1, 1) + 0.1f, Random.Range(-1, 1) + 0.1f, Random.Range(-1, 1) + 0.1f), ForceMode.Impulse);
    }
}
