using UnityEngine;

public class RocketLvlCode : MonoBehaviour
{

    // Level settings
    /// <summary>
    /// Data-only per-level settings for the rockets mode, filled in the Inspector. Nothing in this class acts on them.
    /// </summary>
    public bool DisableCamZones;
    public bool LeaveWindzones;
    public Vector3 CamAngle;
    public GameObject[] DisableObjs;
}
