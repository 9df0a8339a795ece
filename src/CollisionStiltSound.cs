/*
 * Plays an impact sound chosen by the layer of the object hit, with the volume taken from the
 * rigidbody's speed. impacttime acts as a recovery timer, so quick repeat hits are skipped and
 * early ones sound quieter.
 */
using UnityEngine;

public class CollisionStiltSound : MonoBehaviour
{
    public bool Colliding;
    public Rigidbody RB;
    private float divVal = 0.15f;
    private float impacttime;
    private bool PrintColl;
    public AudioSource[] Audios;
    private int materialtype;

    void Update()
    {
        // impacttime rises with time and is capped at 1.
        if (impacttime < 0.95f)
        {
            impacttime += Time.deltaTime;
        }
        else
        {
            impacttime = 1;
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.transform.tag != "NoColl")
        {
            // Layers 13–16 map to Audios[1]–Audios[4] and every other layer maps to Audios[0], so
            // Audios needs five entries.
            if (col.gameObject.layer == 13)
            {
                materialtype = 1;
            }
            else if (col.gameObject.layer == 14)
            {
                materialtype = 2;
            }
            else if (col.gameObject.layer == 15)
            {
                materialtype = 3;
            }
            else if (col.gameObject.layer == 16)
            {
                materialtype = 4;
            }
            else
            {
                materialtype = 0;
            }

            if (impacttime > 0.1f)
            {
                // For example, a speed of 4 at full recovery gives 4 × 0.15 × 1 = 0.6.
                Audios[materialtype].volume = (RB.velocity.magnitude * divVal) * impacttime;
                Audios[materialtype].Play();
                // The timer must climb back above 0.1, about 0.4 s later, before the next impact
                // plays.
                impacttime = -0.3f;
            }

            Colliding = true;
            if (PrintColl)
            {
                print(transform.name + " is colliding with " + col.gameObject.name + ", materialtype: " + materialtype);
            }
        }
    }

    void OnCollisionStay()
    {
        Colliding = true;
    }

    void OnCollisionExit(Collision col)
    {
        Colliding = false;
    }
}
