/*
 * A trigger contact with a Fella-tagged collider switches Playing to Lost; in any other state the
 * hit changes nothing.
 */
using UnityEngine;

public class CarCrash : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnTriggerEnter(Collider col)
    {
        if(col.tag == "Fella")
        {
            print("crash!");
            if(Globals.CurrentState == State.Playing)
            {
                Globals.CurrentState = State.Lost;
            }
            
        }
    }
}
