/*
 * Holds a level set's names in six languages, a video clip and its LevelInfo entries.
 */
using UnityEngine;
using UnityEngine.Video;

public class LvlSetInfo : MonoBehaviour
{
    public string NameENG;
    public string NameSWE;
    public string NameFIN;
    public string NameKOR;
    public string NameCHI;
    public string NameFRA;

    public VideoClip Vid;
    public LevelInfo[] Levels;
}
