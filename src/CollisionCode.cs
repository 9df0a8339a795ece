/*
 * Forwards contacts to UE1: IsTrigger selects whether collisions or trigger entries invoke it,
 * while PlayAudio sounds on both kinds.
 */
using UnityEngine;
using UnityEngine.Events;

public class CollisionCode : MonoBehaviour
{
    public bool IsTrigger;
    public bool PlayAudio;
    public UnityEvent UE1;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnCollisionEnter(Collision col)
    {
        if(!IsTrigger)
        {
            UE1.Invoke();
        }

        if(PlayAudio)
        {
            GetComponent<AudioSource>().Play();
        }
    }

    private void OnTriggerEnter()
    {
        if (IsTrigger)
        {
            UE1.Invoke();
        }

        if (PlayAudio)
        {
            // Trigger entries start the sound only when it is idle; collisions restart it every
            // time.
            if(!GetComponent<AudioSource>().isPlaying)
            {
                GetComponent<AudioSource>().Play();
            }
            
        }
    }
}
