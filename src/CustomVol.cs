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
        // 11 means "leave the mixer value as is". Otherwise the value is log-scaled: 10 gives 0.1,
        // and 1 gives 0.
        if (SoundVol != 11)
        {
            mixerMaster.SetFloat("SoundVol", Mathf.Log10(SoundVol) * 0.1f);
        }

        if (MusicVol != 11)
        {
            mixerMaster.SetFloat("MusicVol", Mathf.Log10(MusicVol) * 0.1f);
        }
    }

    private void Update()
    {
    }

}
