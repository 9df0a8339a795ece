/*
 * Runs the finish line. When a Player or PlayerPart collider enters, it hides child 0, shows the
 * cloth children 1 and 2, and disables its own trigger. Only while Playing does it also play the
 * fanfares, burst the win particles for one second, set the state to Won and call the level's Win.
 * ResetFinishLine restores child 0 and the trigger and points the cloth colliders at the current
 * Fella. Until it runs again, the disabled box collider blocks any further entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Finish : MonoBehaviour {

    CurrentLevel CL;

    /// <summary>
    /// Colliders for the cloth pieces: two capsules from this object's children and one from the
    /// Fella. ResetFinishLine fills them.
    /// </summary>
    CapsuleCollider[] CapCols = new CapsuleCollider[3];
    public bool Finished;

    //Var for particle system emissions
    ParticleSystem.EmissionModule[] WinEmission = new ParticleSystem.EmissionModule[2];

    /// <summary>
    /// Only index 0 is read, as the Halloween fanfare, so it needs at least one clip when that
    /// theme is active.
    /// </summary>
    public AudioClip[] SpecialFanfares;

    void Start()
    {
        CL = GameObject.Find("LevelStuff").GetComponent<CurrentLevel>();

        // EmissionModule is a struct that wraps its particle system, so writing rateOverTime
        // through these stored copies still changes the live systems.
        WinEmission[0] = transform.GetChild(5).GetComponent<ParticleSystem>().emission;
        WinEmission[1] = transform.GetChild(6).GetComponent<ParticleSystem>().emission;

        if (Globals.SpecialTheme == "Halloween")
        {
            transform.GetChild(8).gameObject.SetActive(true);
            transform.GetChild(9).gameObject.SetActive(true);
            transform.GetChild(10).gameObject.SetActive(true);
            transform.GetChild(11).gameObject.SetActive(true);

            GetComponent<AudioSource>().clip = SpecialFanfares[0];
        }
    }

    IEnumerator ExecuteAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        
        WinEmission[0].rateOverTime = 0;
        WinEmission[1].rateOverTime = 0;
    }

    public void ResetFinishLine()
    {
        print("Finish reset.");

        //Get cap cols
        CapCols[0] = transform.GetChild(3).GetComponent<CapsuleCollider>();
        CapCols[1] = transform.GetChild(4).GetComponent<CapsuleCollider>();
        // CL.Fella must be set, and its child 0 must carry a CapsuleCollider, before this is
        // called.
        CapCols[2] = CL.Fella.transform.GetChild(0).GetComponent<CapsuleCollider>();

        // Each cloth's transform motion is cleared, and its colliders set, before it is hidden,
        // ready for the next time the line is broken.
        transform.GetChild(1).GetComponent<Cloth>().ClearTransformMotion();
        transform.GetChild(1).GetComponent<Cloth>().capsuleColliders = CapCols;
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(2).GetComponent<Cloth>().ClearTransformMotion();
        transform.GetChild(2).GetComponent<Cloth>().capsuleColliders = CapCols;
        transform.GetChild(2).gameObject.SetActive(false);

        transform.GetChild(0).gameObject.SetActive(true);

        GetComponent<BoxCollider>().enabled = true;
        Finished = false;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player" || col.tag == "PlayerPart")
        {
            if (!Finished)
            {
                transform.GetChild(0).gameObject.SetActive(false);
                transform.GetChild(1).gameObject.SetActive(true);
                transform.GetChild(2).gameObject.SetActive(true);
                // This runs even outside Playing, so crossing the line early still swaps the
                // children and disables the trigger but gives no win.
                GetComponent<BoxCollider>().enabled = false;

                if (Globals.CurrentState == State.Playing)
                {
                    GetComponent<AudioSource>().Play();
                    Globals.CurrentState = State.Won;

                    WinEmission[0].rateOverTime = 10000;
                    WinEmission[1].rateOverTime = 10000;

                    transform.GetChild(7).GetComponent<AudioSource>().Play();

                    //Stop particle systems after 1s
                    StartCoroutine(ExecuteAfterTime(1f));

                    // Finished is set only on a real win; it is cleared again by ResetFinishLine.
                    Finished = true;
                    
                    CL.Win();
                }
            }
        }
    }
}
