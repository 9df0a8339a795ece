/*
 * Per-level settings filled in the Inspector; the class holds data only, with no behaviour.
 */
using UnityEngine;

public class FellaLvlCode : MonoBehaviour
{

	// Level settings
    public bool DefaultFinishline;
    public bool DisableCamZones;
    public Vector3 CamAngle;
    public GameObject[] DisableObjs;
    public GameObject[] NoCollObjs;
}
