/*
 * Holds names in nine languages, a video clip and a list of LevelInfo entries.
 */
using UnityEngine;
using UnityEngine.Video;

public class MPInfo : MonoBehaviour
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
    public LevelInfo[] Levels;
}
