/*
 * Plain data holder with nine per-language name fields, a video clip, a music clip and an
 * IFExclude flag.
 */
using UnityEngine;
using UnityEngine.Video;

public class LevelInfo : MonoBehaviour
{
    public string NameENG;
    public string NameSWE;
    public string NameFIN;
    public string NameKOR;
    public string NameCHI;
    public string NameFRA;
    public string NameJAP;
    public string NameRUS;
    public string NameSPA;

    public VideoClip Vid;
    public AudioClip Music;

    public bool IFExclude;
}
