/*
 * Runs a screen transition together with its audio. While FadeIn or FadeOut is set, each physics
 * step sets the Animator's fade integer and ramps mixer volumes between -80 dB and their targets
 * over about one second of summed time. GoToScene then loads the scene with build index
 * Destination. It keeps the persistent music player when its clip already matches the destination
 * level's music and otherwise replaces it, and DestroyThis removes this object.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class ScreenFader : MonoBehaviour
{
    public bool FadeIn;
    public bool FadeOut;
    public int Destination;
    public AudioMixer mixerMaster;
    float audioTimer, tempf;
    public bool UseCustomSoundVol;
    public float CustomSoundVol;
    public bool UseCustomMusicVol;
    public float CustomMusicVol;
    GameObject MusicPlayer;

    void FixedUpdate()
    {
        if (FadeIn == true)
        {
            // Waits until the current Animator state has moved past normalized time 0 before
            // switching state and ramping the audio.
            if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime != 0)
            {
                GetComponent<Animator>().SetInteger("fade", 1);
                // Lerp clamps its factor at 1, so each ramp reaches its end value once the timer
                // adds up to 1 second, for example after 50 steps of 0.02 s.
                audioTimer += Time.deltaTime;

                // Sound goes from -80 dB up to either the custom gain or the saved level,
                // converted with the same dB formula the options menu uses, 0 giving -80 dB; music
                // ramps up to its custom gain likewise.
                if (UseCustomSoundVol)
                    mixerMaster.SetFloat("SoundVol", Mathf.Lerp(-80, CustomSoundVol, audioTimer));
                else
                    mixerMaster.SetFloat("SoundVol", Mathf.Lerp(-80, Mathf.Max(Mathf.Log10(PlayerPrefs.GetInt("Options_VolumeSound") * 0.1f) * 20, -80f), audioTimer));

                if (UseCustomMusicVol)
                    mixerMaster.SetFloat("MusicVol", Mathf.Lerp(-80, CustomMusicVol, audioTimer));
            }
        }

        if (FadeOut == true)
        {
            if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime != 0)
            {
                GetComponent<Animator>().SetInteger("fade", 2);
                audioTimer += Time.deltaTime;

                // Mathf.Max holds a saved level of 0, whose log10 is negative infinity, at -80 dB.
                mixerMaster.SetFloat("SoundVol", Mathf.Lerp(Mathf.Max(Mathf.Log10(PlayerPrefs.GetInt("Options_VolumeSound") * 0.1f) * 20, -80f), -80f, audioTimer));

                // Music fades only when the running player's clip differs from the destination
                // level's clip, so a shared track keeps playing across the change.
                if (GameObject.Find("MusicPlayer(Clone)") != null && GameObject.Find("MusicPlayer(Clone)").GetComponent<AudioSource>().clip != Globals.LInfo[Destination].GetComponent<LevelInfo>().Music)
                    mixerMaster.SetFloat("MusicVol", Mathf.Lerp(Mathf.Max(Mathf.Log10(PlayerPrefs.GetInt("Options_VolumeMusic") * 0.1f) * 20, -80f), -80, audioTimer));
            }
        }
    }

    public void DestroyThis()
    {
        Destroy(gameObject);
    }

    private void StartMusic()
    {
        if (Globals.LInfo[Destination].GetComponent<LevelInfo>().Music != null)
        {
            if (PlayerPrefs.GetInt("Options_VolumeMusic") == 0)
            {
                mixerMaster.SetFloat("MusicVol", -80f);
            }
            else
            {
                mixerMaster.SetFloat("MusicVol", Mathf.Log10(PlayerPrefs.GetInt("Options_VolumeMusic") * 0.1f) * 20);
            }

            // Instantiate names the copy MusicPlayer(Clone), the name that GoToScene and
            // FixedUpdate look up, and DontDestroyOnLoad keeps it alive through the scene load.
            MusicPlayer = Instantiate(Resources.Load<GameObject>("Audio/MusicPlayer")) as GameObject;
            DontDestroyOnLoad(MusicPlayer);
            MusicPlayer.GetComponent<AudioSource>().clip = Globals.LInfo[Destination].GetComponent<LevelInfo>().Music;
            MusicPlayer.GetComponent<AudioSource>().Play();
        }
    }

    public void GoToScene()
    {
        if(GameObject.Find("MusicPlayer(Clone)") != null)
        {
            if (GameObject.Find("MusicPlayer(Clone)").GetComponent<AudioSource>().clip != Globals.LInfo[Destination].GetComponent<LevelInfo>().Music)
            {
                Destroy(GameObject.Find("MusicPlayer(Clone)"));
                StartMusic();
            }
        }
        else
        {
            StartMusic();
        }

        print("going to scene " + Destination);
        SceneManager.LoadScene(Destination);
    }
}
