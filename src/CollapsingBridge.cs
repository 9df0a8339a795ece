/*
 * Collapses after contact: the first qualifying collision starts a timer, the child visual shakes
 * and the crumble sound loops until crumbleTime passes. Then the child is recentred and the
 * rigidbody turns non-kinematic so physics drops it. Reset clears the flag and timer and makes it
 * kinematic again.
 */
using UnityEngine;

public class CollapsingBridge : MonoBehaviour
{
    bool colliding;
    float timer;
    public float crumbleTime = 2;
    Rigidbody RB;

    AudioSource Crumble;
    void Start()
    {
        RB = GetComponent<Rigidbody>();
        Crumble = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (colliding)
        {
            if (timer > crumbleTime)
            {
                if (RB.isKinematic)
                {
                    transform.GetChild(0).transform.localPosition = new Vector3(0, 0, 0);
                    RB.isKinematic = false;
                }

            }
            else
            {
                timer += Time.deltaTime;
                // Each frame moves the child to a random offset of up to 0.1 on every axis.
                transform.GetChild(0).transform.localPosition = new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f));

                if(!Crumble.isPlaying)
                {
                    Crumble.Play();
                }
            }
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        if(!colliding)
        {
            // Contacts during Startline or from Hat-tagged objects do not start the collapse.
            if(Globals.CurrentState != State.Startline)
            {
                if (col.gameObject.tag != "Hat")
                {
                    print(transform.name + " is collapsing");
                    colliding = true;
                }
            }
        }
    }

    public void Reset()
    {
        colliding = false;
        timer = 0;
        RB.isKinematic = true;
    }
}
