/*
 * Plays this object's AudioSource when a collision passes a filter, with the volume scaled from
 * the rigidbody's linear or angular speed. If SpecificCol is set, only that collider counts;
 * otherwise OnlyPlayerCol can limit hits to Player or PlayerPart tags. Colliding records whether
 * contact is ongoing.
 */
using UnityEngine;

public class CollisionSound : MonoBehaviour
{
    public bool Colliding;
    public Rigidbody RB;
    public float divVal;
    public bool VolByRot;
    public bool PrintColl;
    public bool OnlyPlayerCol;
    public Collider SpecificCol;

    void OnCollisionEnter(Collision col)
    {
        if (SpecificCol == null)
        {
            if (OnlyPlayerCol)
            {
                if (col.gameObject.tag == "Player" || col.gameObject.tag == "PlayerPart")
                {
                    Coll(col);
                }
            }
            else
            {
                Coll(col);
            }
        }
        else
        {
            // The match is by GameObject name, so any object with the same name counts.
            if (col.gameObject.name == SpecificCol.gameObject.name)
            {
                Coll(col);
            }
        }
    }

    private void Coll(Collision col)
    {
        // A sound that is still playing is not restarted, and objects tagged NoColl make no sound.
        if (!GetComponent<AudioSource>().isPlaying && col.transform.tag != "NoColl")
        {
            // Without RB, the volume stays at whatever it was before.
            if (RB != null)
            {
                if (VolByRot)
                {
                    // For example, with divVal 10 an angular speed of 5 gives volume 0.5.
                    GetComponent<AudioSource>().volume = (RB.angularVelocity.magnitude / divVal);
                }
                else
                {
                    GetComponent<AudioSource>().volume = (RB.velocity.magnitude / divVal);
                }
            }

            GetComponent<AudioSource>().Play();
            if (PrintColl)
            {
                print(transform.name + " is colliding with " + col.gameObject.name);
            }
        }

        // Colliding is still set when the sound is skipped.
        Colliding = true;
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
