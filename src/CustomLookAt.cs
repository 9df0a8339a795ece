/*
 * Each physics step, turns this object smoothly toward the object tagged LookAt, but only while
 * the level's StopCam flag is off.
 */
using UnityEngine;

public class CustomLookAt : MonoBehaviour
{

    CurrentLevel CL;
    Transform target;

    void Awake()
    {
        CL = GameObject.Find("LevelStuff").GetComponent<CurrentLevel>();
    }

    void FixedUpdate()
    {
        if (target != null)
        {
            if (!CL.StopCam)
            {
                Quaternion targetRotation = Quaternion.LookRotation(target.position - transform.position);
                // In FixedUpdate, Time.deltaTime is the fixed step, so with a 0.02 s step the
                // rotation covers 8% of the remaining angle each step.
                transform.rotation = Quaternion.Slerp(
                    transform.rotation, targetRotation, Time.deltaTime * 4f);
            }
        }
        else
        {
            // Until a Fella exists and the countdown has started, there is no lookup and no
            // rotation.
            if (CL.Fella != null && Globals.CurrentState != State.PreCountdown)
            {
                target = GameObject.FindWithTag("LookAt").transform;
            }
        }
    }
}
