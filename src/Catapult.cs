/*
 * Runs a countdown clock that releases a swinging arm: while Playing or Lost the timer falls with
 * a tick sound, then a ding plays, torque is applied and the plank stopper is removed. With
 * OnTrigger set the countdown is skipped and the swing waits for Swing(). Reset restores timer,
 * hand and stopper for another run.
 */
using UnityEngine;

public class Catapult : MonoBehaviour
{
    CurrentLevel CL;
    public GameObject ClockHand, plankstopper;
    public float countdownfrom, countdownspeed;
    float timer = 5;
    public AudioSource Audio_tick, Audio_ding;
    public bool OnTrigger;
    bool SwingNow;
    void Start()
    {
        CL = GameObject.Find("LevelStuff").GetComponent<CurrentLevel>();
        
        // The hand angle is 90 minus timer times countdownspeed; with timer 5 and speed 18 it
        // starts at 0 degrees and reaches 90 when the timer hits zero.
        ClockHand.transform.eulerAngles = new Vector3(0, 0, 90 - (timer * countdownspeed));
    }

    void FixedUpdate()
    {
        if(!OnTrigger)
        {
            if (Globals.CurrentState == State.Playing || Globals.CurrentState == State.Lost)
            {
                if (timer > 0.1f)
                {
                    timer -= Time.deltaTime;
                    if (!Audio_tick.isPlaying)
                    {
                        Audio_tick.Play();
                    }

                }
                else
                {
                    // Snapping timer to exactly 0 makes this block run once, so the ding plays a
                    // single time while torque keeps being applied on every later step.
                    if (timer != 0)
                    {
                        Audio_tick.Stop();
                        Audio_ding.Play();
                        timer = 0;
                    }

                    GetComponent<Rigidbody>().AddTorque(-450000f, 0, 0);

                    if (plankstopper.activeSelf)
                    {
                        plankstopper.SetActive(false);
                    }
                }


                ClockHand.transform.eulerAngles = new Vector3(0, 0, 90 - (timer * countdownspeed));
            }
        }
        else
        {
            if (SwingNow)
            {
                GetComponent<Rigidbody>().AddTorque(-450000f, 0, 0);
                if (plankstopper.activeSelf)
                {
                    plankstopper.SetActive(false);
                }
            }
        }

        
    }

    public void Swing()
    {
        SwingNow = true;
    }

    public void Reset()
    {
        timer = countdownfrom;
        SwingNow = false;

        Audio_tick.Stop();
        ClockHand.transform.eulerAngles = new Vector3(0, 0, 90 - (timer * countdownspeed));
        plankstopper.SetActive(true);
    }
}
