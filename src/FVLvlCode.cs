/*
 * Per-level settings filled in the Inspector; the class holds data only, with no behaviour.
 */
using UnityEngine;

public class FVLvlCode : MonoBehaviour
{

    // Level settings
    public Vector3 SunAngle;
    public Vector3 LookAngle;
    public Vector3 LookPos;
    public GameObject[] DisableObjs;
    public GameObject[] EnableObjs;
    public bool LookPrompt;
}
