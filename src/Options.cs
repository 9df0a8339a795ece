/*
 * Applies each menu setting, updates its button's visuals and stores the value in PlayerPrefs
 * under an Options_ key, which later reads treat as the current state. Start restores every
 * setting through its setter. Toggle methods read the stored value and call the setter with the
 * other one, and stepper methods take 0 to step down and any other value to step up within fixed
 * bounds. Volumes become decibels on one AudioMixer, graphics go to QualitySettings, Screen and a
 * post-processing profile, and invert controls are kept per player in SC and applied once, half a
 * second after startup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.PostProcessing;

public class Options : MonoBehaviour
{
    /// <summary>
    /// Holds the per-player array inv, indexed by Globals.Player, and SaveInv persists changes;
    /// invert controls are read from here, not from PlayerPrefs.
    /// </summary>
    public SaveCode SC;
    /// <summary>
    /// Needs the exposed parameters MasterVol, SoundVol, MenuVol and MusicVol, which the volume
    /// setters write in decibels.
    /// </summary>
    public AudioMixer mixerMaster;
    /// <summary>
    /// Toggle buttons need two children: child 0 is shown for off and child 1 for on. Stepper
    /// buttons (volumes, quality, resolution) instead carry a Text on child 0 showing the current
    /// value.
    /// </summary>
    public GameObject btnLeaderboards;
    public GameObject btnVolume;
    public GameObject btnVolumeSound;
    public GameObject btnVolumeMusic;
    public GameObject btnDisplayCtrl;
    public GameObject btnVibration;
    public GameObject btnInvertCtrl;
    public GameObject btnMusic;
    public GameObject btnQuality;
    public GameObject btnResolution;
    public GameObject btnFullscreen;
    public GameObject btnVsync;
    public GameObject btnBloom;
    public GameObject btnDOF;
    public GameObject btnReflections;
    /// <summary>
    /// The setters switch its bloom, depthOfField and screenSpaceReflection models on and off
    /// directly on this profile asset.
    /// </summary>
    public PostProcessingProfile ppp;
    /// <summary>
    /// Together these form a one-shot delay: the timer adds frame time until it passes 0.5 seconds,
    /// and then the flag stops Update from doing anything more.
    /// </summary>
    bool lateupdatedone;
    float lateupdatetimer;

    /// <summary>
    /// Settings are restored in this order. SetResolution reads Options_Fullscreen before
    /// SetFullscreen runs, so it uses the flag saved in an earlier session, or 0 (windowed) when
    /// none was saved; SetFullscreen then applies the stored flag on its own.
    /// </summary>
    void Start()
    {
        SetLeaderboards(PlayerPrefs.GetInt("Options_Leaderboards", 1));
        SetVibration(PlayerPrefs.GetInt("Options_Vibration", 1));
        SetVolume(PlayerPrefs.GetInt("Options_Volume", 10));
        SetVolumeSound(PlayerPrefs.GetInt("Options_VolumeSound", 8));
        SetVolumeMusic(PlayerPrefs.GetInt("Options_VolumeMusic", 6));
        // Quality is not read from PlayerPrefs; the level already active is passed back in, so
        // this call mainly fills in the label in the current language.
        SetQuality(QualitySettings.GetQualityLevel());
        // With no saved index, the last entry of Screen.resolutions is used; with 5 listed modes,
        // that is index 4.
        SetResolution(PlayerPrefs.GetInt("Options_Resolution", Screen.resolutions.Length - 1));
        SetFullscreen(PlayerPrefs.GetInt("Options_Fullscreen", 1));
        SetVsync(PlayerPrefs.GetInt("Options_Vsync", 1));
        SetBloom(PlayerPrefs.GetInt("Options_Post_Bloom", 1));
        SetDOF(PlayerPrefs.GetInt("Options_Post_DOF", 1));
        SetReflections(PlayerPrefs.GetInt("Options_Post_Reflections", 1));
    }

    void Update()
    {
        // Invert controls are applied on the first frame whose summed frame time exceeds 0.5
        // seconds, and only once; at a steady 60 fps, that is around the 31st frame.
        if(!lateupdatedone)
        {
            lateupdatetimer += Time.deltaTime;

            if(lateupdatetimer > 0.5f)
            {
                // Reads the flag for the current Globals.Player, and SetInvertCtrl writes it back
                // through SC.SaveInv.
                SetInvertCtrl(SC.inv[Globals.Player]);
                lateupdatedone = true;
            }
        }
    }

    // Start of Leaderboards
    public void Leaderboards()
    {
        // Toggles go by the stored value, not by what the button shows; a missing key reads as 0,
        // so the first press turns the option on.
        if(PlayerPrefs.GetInt("Options_Leaderboards") == 1) SetLeaderboards(0);
        else SetLeaderboards(1);
    }

    /// <summary>
    /// Only 1 counts as on. Any other value shows the off child but is stored as given, so a stored
    /// 2 makes the next Leaderboards call switch to 1.
    /// </summary>
    public void SetLeaderboards(int i)
    {
        if(i == 1)
        {
            btnLeaderboards.transform.GetChild(0).gameObject.SetActive(false);
            btnLeaderboards.transform.GetChild(1).gameObject.SetActive(true);

        }
        else
        {
            btnLeaderboards.transform.GetChild(0).gameObject.SetActive(true);
            btnLeaderboards.transform.GetChild(1).gameObject.SetActive(false);
        }

        PlayerPrefs.SetInt("Options_Leaderboards", i);
    }
    // End of Leaderboards

    // Start of Vibration
    public void Vibration()
    {
        if (PlayerPrefs.GetInt("Options_Vibration") == 1) SetVibration(0);
        else SetVibration(1);
    }

    /// <summary>
    /// After both children are hidden, i is used directly as the child index, so only 0 and 1 are
    /// valid here.
    /// </summary>
    public void SetVibration(int i)
    {
        btnVibration.transform.GetChild(0).gameObject.SetActive(false);
        btnVibration.transform.GetChild(1).gameObject.SetActive(false);
        btnVibration.transform.GetChild(i).gameObject.SetActive(true);
        PlayerPrefs.SetInt("Options_Vibration", i);
    }
    // End of Vibration

    // Start of InvertCtrl
    public void InvertCtrl()
    {
        // The current state comes from SC.inv for the active player instead of PlayerPrefs, so
        // each player's setting toggles separately.
        if (SC.inv[Globals.Player] == 1) SetInvertCtrl(0);
        else SetInvertCtrl(1);
    }

    /// <summary>
    /// As in SetVibration, i doubles as the child index, so it must be 0 or 1.
    /// </summary>
    public void SetInvertCtrl(int i)
    {
        btnInvertCtrl.transform.GetChild(0).gameObject.SetActive(false);
        btnInvertCtrl.transform.GetChild(1).gameObject.SetActive(false);
        btnInvertCtrl.transform.GetChild(i).gameObject.SetActive(true);
        SC.SaveInv(i);
    }
    // End of InvertCtrl

    // Start of Volume
    public void Volume(int i)
    {
        // 0 steps down and any other value steps up, and the stored level stays between 0 and 10;
        // for example, at 10 an up press does nothing.
        if (i == 0)
        {
            if (PlayerPrefs.GetInt("Options_Volume") != 0)
                SetVolume(PlayerPrefs.GetInt("Options_Volume") - 1);
        }
        else if (PlayerPrefs.GetInt("Options_Volume") != 10)
            SetVolume(PlayerPrefs.GetInt("Options_Volume") + 1);
    }

    /// <summary>
    /// The level is stored first and then read back from PlayerPrefs for both the label and the
    /// mixer. Levels 1 to 10 become 20 * log10(level / 10) dB, so 10 gives 0 dB, 5 gives about -6
    /// dB and 1 gives -20 dB.
    /// </summary>
    public void SetVolume(int i)
    {
        PlayerPrefs.SetInt("Options_Volume", i);

        // Level 0 needs its own branch because log10(0) is negative infinity, so -80 dB is written
        // instead.
        if (PlayerPrefs.GetInt("Options_Volume") == 0)
        {
            btnVolume.transform.GetChild(0).GetComponent<Text>().text = "0";
            mixerMaster.SetFloat("MasterVol", -80f);
        }
        else if (PlayerPrefs.GetInt("Options_Volume") == 10)
        {
            btnVolume.transform.GetChild(0).GetComponent<Text>().text = "10";
            // Here the formula gives 20 * log10(1) = 0 dB; this branch differs from the next one
            // only in the label text.
            mixerMaster.SetFloat("MasterVol", Mathf.Log10(PlayerPrefs.GetInt("Options_Volume") * 0.1f) * 20);
        }
        else
        {
            btnVolume.transform.GetChild(0).GetComponent<Text>().text = "" + i;
            mixerMaster.SetFloat("MasterVol", Mathf.Log10(PlayerPrefs.GetInt("Options_Volume") * 0.1f) * 20);
        }
    }
    // End of Volume

    // Start of Volume Sound
    public void VolumeSound(int i)
    {
        if (i == 0)
        {
            if (PlayerPrefs.GetInt("Options_VolumeSound") != 0)
                SetVolumeSound(PlayerPrefs.GetInt("Options_VolumeSound") - 1);
        }
        else if (PlayerPrefs.GetInt("Options_VolumeSound") != 10)
            SetVolumeSound(PlayerPrefs.GetInt("Options_VolumeSound") + 1);
    }

    /// <summary>
    /// Uses the same scale as SetVolume, applied to SoundVol; the default 8 gives 20 * log10(0.8),
    /// about -1.9 dB.
    /// </summary>
    public void SetVolumeSound(int i)
    {
        PlayerPrefs.SetInt("Options_VolumeSound", i);

        if (PlayerPrefs.GetInt("Options_VolumeSound") == 0)
        {
            btnVolumeSound.transform.GetChild(0).GetComponent<Text>().text = "0";
            mixerMaster.SetFloat("SoundVol", -80f);
        }
        else if (PlayerPrefs.GetInt("Options_VolumeSound") == 10)
        {
            btnVolumeSound.transform.GetChild(0).GetComponent<Text>().text = "10";
            mixerMaster.SetFloat("SoundVol", Mathf.Log10(PlayerPrefs.GetInt("Options_VolumeSound") * 0.1f) * 20);
        }
        else
        {
            btnVolumeSound.transform.GetChild(0).GetComponent<Text>().text = "" + i;
            mixerMaster.SetFloat("SoundVol", Mathf.Log10(PlayerPrefs.GetInt("Options_VolumeSound") * 0.1f) * 20);
        }

        // Reads back the SoundVol value just written and copies it to MenuVol, so both parameters
        // end every call on the same value.
        float temp;
        mixerMaster.GetFloat("SoundVol", out temp);
        mixerMaster.SetFloat("MenuVol", temp);
    }
    // End of Volume Sound

    // Start of Volume Music
    public void VolumeMusic(int i)
    {
        if (i == 0)
        {
            if (PlayerPrefs.GetInt("Options_VolumeMusic") != 0)
                SetVolumeMusic(PlayerPrefs.GetInt("Options_VolumeMusic") - 1);
        }
        else if (PlayerPrefs.GetInt("Options_VolumeMusic") != 10)
            SetVolumeMusic(PlayerPrefs.GetInt("Options_VolumeMusic") + 1);
    }

    /// <summary>
    /// Uses the same scale on MusicVol; the default 6 gives about -4.4 dB.
    /// </summary>
    public void SetVolumeMusic(int i)
    {
        PlayerPrefs.SetInt("Options_VolumeMusic", i);

        if (PlayerPrefs.GetInt("Options_VolumeMusic") == 0)
        {
            btnVolumeMusic.transform.GetChild(0).GetComponent<Text>().text = "0";
            mixerMaster.SetFloat("MusicVol", -80f);
        }
        else if (PlayerPrefs.GetInt("Options_VolumeMusic") == 10)
        {
            btnVolumeMusic.transform.GetChild(0).GetComponent<Text>().text = "10";
            mixerMaster.SetFloat("MusicVol", Mathf.Log10(PlayerPrefs.GetInt("Options_VolumeMusic") * 0.1f) * 20);
        }
        else
        {
            btnVolumeMusic.transform.GetChild(0).GetComponent<Text>().text = "" + i;
            mixerMaster.SetFloat("MusicVol", Mathf.Log10(PlayerPrefs.GetInt("Options_VolumeMusic") * 0.1f) * 20);
        }
    }
    // End of Volume Music

    // Start of Quality
    public void Quality(int i)
    {
        // Steps the live quality level between 0 and 3; the upper bound matches the four labels
        // that SetQuality has for each language.
        if (i == 0)
        {
            if (QualitySettings.GetQualityLevel() != 0)
                SetQuality(QualitySettings.GetQualityLevel() - 1);
        }
        else if (QualitySettings.GetQualityLevel() != 3)
            SetQuality(QualitySettings.GetQualityLevel() + 1);
    }

    /// <summary>
    /// The label is taken from the level that QualitySettings reports after the change, in the
    /// language MultiLanguageManager returns. For a language not listed below, or a level outside 0
    /// to 3, the label keeps its earlier text. Nothing is written to PlayerPrefs here.
    /// </summary>
    public void SetQuality(int i)
    {
        QualitySettings.SetQualityLevel(i);

        if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
        {
            if (QualitySettings.GetQualityLevel() == 0)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Low";
            else if (QualitySettings.GetQualityLevel() == 1)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Medium";
            else if (QualitySettings.GetQualityLevel() == 2)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "High";
            else if (QualitySettings.GetQualityLevel() == 3)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Ultra";
        }
        else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
        {
            if (QualitySettings.GetQualityLevel() == 0)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Heikko";
            else if (QualitySettings.GetQualityLevel() == 1)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Hyvä";
            else if (QualitySettings.GetQualityLevel() == 2)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Parempi";
            else if (QualitySettings.GetQualityLevel() == 3)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Paras";
        }
        else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
        {
            if (QualitySettings.GetQualityLevel() == 0)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "낮음";
            else if (QualitySettings.GetQualityLevel() == 1)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "중간";
            else if (QualitySettings.GetQualityLevel() == 2)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "높음";
            else if (QualitySettings.GetQualityLevel() == 3)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "울트라";
        }
        else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
        {
            if (QualitySettings.GetQualityLevel() == 0)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Låg";
            else if (QualitySettings.GetQualityLevel() == 1)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Medium";
            else if (QualitySettings.GetQualityLevel() == 2)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Hög";
            else if (QualitySettings.GetQualityLevel() == 3)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Ultra";
        }
        else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.ChineseSimplified)
        {
            if (QualitySettings.GetQualityLevel() == 0)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "低";
            else if (QualitySettings.GetQualityLevel() == 1)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "中";
            else if (QualitySettings.GetQualityLevel() == 2)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "高";
            else if (QualitySettings.GetQualityLevel() == 3)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "极高";
        }
        else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
        {
            if (QualitySettings.GetQualityLevel() == 0)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Basse";
            else if (QualitySettings.GetQualityLevel() == 1)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Moyenne";
            else if (QualitySettings.GetQualityLevel() == 2)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Haute";
            else if (QualitySettings.GetQualityLevel() == 3)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Ultra";
        }
        else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
        {
            if (QualitySettings.GetQualityLevel() == 0)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "低";
            else if (QualitySettings.GetQualityLevel() == 1)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "中";
            else if (QualitySettings.GetQualityLevel() == 2)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "高";
            else if (QualitySettings.GetQualityLevel() == 3)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "最高";
        }
        else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
        {
            if (QualitySettings.GetQualityLevel() == 0)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Низкое";
            else if (QualitySettings.GetQualityLevel() == 1)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Среднее";
            else if (QualitySettings.GetQualityLevel() == 2)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Высокое";
            else if (QualitySettings.GetQualityLevel() == 3)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Ультра";
        }
        else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
        {
            if (QualitySettings.GetQualityLevel() == 0)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Baja";
            else if (QualitySettings.GetQualityLevel() == 1)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Media";
            else if (QualitySettings.GetQualityLevel() == 2)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Alta";
            else if (QualitySettings.GetQualityLevel() == 3)
                btnQuality.transform.GetChild(0).GetComponent<Text>().text = "Ultra";
        }
    }
    // End of Quality

    // Start of Resolution
    public void Resolution(int i)
    {
        // Steps the stored index between 0 and the last index of Screen.resolutions; with 5 listed
        // modes, an up press at index 4 does nothing.
        if (i == 0)
        {
            if (PlayerPrefs.GetInt("Options_Resolution") != 0)
                SetResolution(PlayerPrefs.GetInt("Options_Resolution") - 1);
        }
        else if (PlayerPrefs.GetInt("Options_Resolution") != Screen.resolutions.Length - 1)
            SetResolution(PlayerPrefs.GetInt("Options_Resolution") + 1);
    }

    /// <summary>
    /// i indexes Screen.resolutions, so it must lie between 0 and the array length minus 1. The
    /// label shows the mode's ToString text, and the mode is applied with the stored fullscreen
    /// flag rather than the value of Screen.fullScreen.
    /// </summary>
    public void SetResolution(int i)
    {
        PlayerPrefs.SetInt("Options_Resolution", i);
        btnResolution.transform.GetChild(0).GetComponent<Text>().text = Screen.resolutions[i].ToString();

        if(PlayerPrefs.GetInt("Options_Fullscreen") == 1)
            Screen.SetResolution(Screen.resolutions[i].width, Screen.resolutions[i].height, true);
        else
            Screen.SetResolution(Screen.resolutions[i].width, Screen.resolutions[i].height, false);
    }
    // End of Resolution

    // Start of Fullscreen
    public void Fullscreen()
    {
        if (PlayerPrefs.GetInt("Options_Fullscreen") == 1) SetFullscreen(0);
        else SetFullscreen(1);
    }

    /// <summary>
    /// Only Screen.fullScreen changes; the stored resolution index stays as it is, and
    /// SetResolution is not called again.
    /// </summary>
    public void SetFullscreen(int i)
    {
        if(i == 1)
        {
            btnFullscreen.transform.GetChild(0).gameObject.SetActive(false);
            btnFullscreen.transform.GetChild(1).gameObject.SetActive(true);
            Screen.fullScreen = true;
        }
        else
        {
            btnFullscreen.transform.GetChild(0).gameObject.SetActive(true);
            btnFullscreen.transform.GetChild(1).gameObject.SetActive(false);
            Screen.fullScreen = false;
        }

        PlayerPrefs.SetInt("Options_Fullscreen", i);
    }
    // End of Fullscreen

    // Start of Vsync
    public void Vsync()
    {
        if (PlayerPrefs.GetInt("Options_Vsync") == 1) SetVsync(0);
        else SetVsync(1);
    }

    /// <summary>
    /// A vSyncCount of 1 waits for every vertical blank, and 0 turns the waiting off.
    /// </summary>
    public void SetVsync(int i)
    {
        if (i == 1)
        {
            btnVsync.transform.GetChild(0).gameObject.SetActive(false);
            btnVsync.transform.GetChild(1).gameObject.SetActive(true);
            QualitySettings.vSyncCount = 1;
        }
        else
        {
            btnVsync.transform.GetChild(0).gameObject.SetActive(true);
            btnVsync.transform.GetChild(1).gameObject.SetActive(false);
            QualitySettings.vSyncCount = 0;
        }

        PlayerPrefs.SetInt("Options_Vsync", i);
    }
    // End of Vsync

    // Start of Post-processing
    public void Bloom()
    {
        if (PlayerPrefs.GetInt("Options_Post_Bloom") == 1) SetBloom(0);
        else SetBloom(1);
    }

    /// <summary>
    /// Bloom, depth of field and reflections all follow this pattern: 1 shows child 1 and enables
    /// the profile model, and any other value shows child 0, disables the model and is stored as
    /// given.
    /// </summary>
    public void SetBloom(int i)
    {
        if (i == 1)
        {
            btnBloom.transform.GetChild(0).gameObject.SetActive(false);
            btnBloom.transform.GetChild(1).gameObject.SetActive(true);
            ppp.bloom.enabled = true;
        }
        else
        {
            btnBloom.transform.GetChild(0).gameObject.SetActive(true);
            btnBloom.transform.GetChild(1).gameObject.SetActive(false);
            ppp.bloom.enabled = false;
        }

        PlayerPrefs.SetInt("Options_Post_Bloom", i);
    }

    public void DOF()
    {
        if (PlayerPrefs.GetInt("Options_Post_DOF") == 1) SetDOF(0);
        else SetDOF(1);
    }

    public void SetDOF(int i)
    {
        if (i == 1)
        {
            btnDOF.transform.GetChild(0).gameObject.SetActive(false);
            btnDOF.transform.GetChild(1).gameObject.SetActive(true);
            ppp.depthOfField.enabled = true;
        }
        else
        {
            btnDOF.transform.GetChild(0).gameObject.SetActive(true);
            btnDOF.transform.GetChild(1).gameObject.SetActive(false);
            ppp.depthOfField.enabled = false;
        }

        PlayerPrefs.SetInt("Options_Post_DOF", i);
    }

    public void Reflections()
    {
        if (PlayerPrefs.GetInt("Options_Post_Reflections") == 1) SetReflections(0);
        else SetReflections(1);
    }

    public void SetReflections(int i)
    {
        if (i == 1)
        {
            btnReflections.transform.GetChild(0).gameObject.SetActive(false);
            btnReflections.transform.GetChild(1).gameObject.SetActive(true);
            ppp.screenSpaceReflection.enabled = true;
        }
        else
        {
            btnReflections.transform.GetChild(0).gameObject.SetActive(true);
            btnReflections.transform.GetChild(1).gameObject.SetActive(false);
            ppp.screenSpaceReflection.enabled = false;
        }

        PlayerPrefs.SetInt("Options_Post_Reflections", i);
    }
    // End of Post-processing
}
