using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class CustomVol : MonoBehaviour
{

    public float SoundVol = 11;
    public float MusicVol = 11;

    public AudioMixer mixerMaster;

    private void Start()
    {
        // 11 means "leave the mixer value as is". Otherwise the value 0..10 maps to decibels as in
        // the options menu: 10 gives 0 dB, 5 about -6 dB and 0 gives -80 dB.
        if (SoundVol != 11)
        {
            mixerMaster.SetFloat("SoundVol", Mathf.Max(Mathf.Log10(SoundVol * 0.1f) * 20, -80f));
        }

        if (MusicVol != 11)
        {
            mixerMaster.SetFloat("MusicVol", Mathf.Max(Mathf.Log10(MusicVol * 0.1f) * 20, -80f));
        }
    }

    private void Update()
    {
    }

}
