/*
 * Invokes UE1 at start, on trigger entry by an object tagged Player or PlayerPart, or on any
 * collision, as the three flags choose; UE2 runs only through RunUE2.
 */
using UnityEngine;
using UnityEngine.Events;

public class SetThingsUp : MonoBehaviour {
    public UnityEvent UE1;
    public UnityEvent UE2;

    public bool OnStartUp;
    public bool OnTrigger;
    public bool OnCollision;


    // Use this for initialization
    void Start () {
        if (OnStartUp) {  RunUE1(); }
    }

    public void RunUE1()
    {
        UE1.Invoke();
    }
    public void RunUE2()
    {
        UE2.Invoke();
    }

    void OnTriggerEnter(Collider col)
    {
        if(col.tag == "Player" || col.tag == "PlayerPart")
        {
            if (OnTrigger) { UE1.Invoke(); }
        }
    }

    void OnCollisionEnter(Collision col)
    {
        // Any collision counts; there is no tag check here.
        if (OnCollision) { UE1.Invoke(); }
    }
}
