/*
 * Plays a sound once per run: PlayAudio works only while Playing and not yet played, and Update
 * rearms it at Startline.
 */
using UnityEngine;

public class AudioTrigger : MonoBehaviour
{

    public AudioClip[] Audios;

    public bool Played;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void PlayAudio()
    {
        if (!Played && Globals.CurrentState == State.Playing)
        {
            if (Audios.Length != 0)
            {
                // A random clip is picked when Audios has entries; with an empty array the source
                // keeps its assigned clip.
                GetComponent<AudioSource>().clip = Audios[Random.Range(0, Audios.Length)];
            }
            GetComponent<AudioSource>().Play();
            Played = true;
        }
    }

    private void Update()
    {
        if (Globals.CurrentState == State.Startline && Played)
        {
            Played = false;
        }
    }
}
