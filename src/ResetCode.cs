using UnityEngine;

/// <summary>
/// On every object tagged Reset. Setup takes the object's current pose as its start pose; Reset
/// puts it back there, stops and freezes it, and resets the other scripts on the object;
/// Unfreeze lets it move again when play starts.
/// </summary>
public class ResetCode : MonoBehaviour
{
    Vector3 startPos;
    Quaternion startRot;
    Rigidbody RB;
    RigidbodyConstraints startConstraints;
    bool isSetup;

    void Start()
    {
        if (!isSetup)
        {
            Setup();
        }
    }

    public void Setup()
    {
        startPos = transform.position;
        startRot = transform.rotation;
        RB = GetComponent<Rigidbody>();
        if (RB != null)
        {
            startConstraints = RB.constraints;
        }
        isSetup = true;
    }

    public void Reset()
    {
        if (!isSetup)
        {
            Setup();
        }
        transform.position = startPos;
        transform.rotation = startRot;
        if (RB != null)
        {
            RB.velocity = Vector3.zero;
            RB.angularVelocity = Vector3.zero;
            RB.constraints = RigidbodyConstraints.FreezeAll;
        }

        if (GetComponent<Catapult>()) GetComponent<Catapult>().Reset();
        if (GetComponent<CollapsingBridge>()) GetComponent<CollapsingBridge>().Reset();
        if (GetComponent<LaserCode>()) GetComponent<LaserCode>().Reset();
        if (GetComponent<PlatformMove>()) GetComponent<PlatformMove>().Reset();
        if (GetComponent<PlatformMove3>()) GetComponent<PlatformMove3>().Reset();
        if (GetComponent<PlatformMove4>()) GetComponent<PlatformMove4>().Reset();
        if (GetComponent<TipOver>()) GetComponent<TipOver>().Reset();
        if (GetComponent<UnlockObj>()) GetComponent<UnlockObj>().Reset();
        if (GetComponent<AddFellaObj>()) GetComponent<AddFellaObj>().Reset();
        if (GetComponent<ChangeFellaMat>()) GetComponent<ChangeFellaMat>().Reset();
        if (GetComponent<LvlLongStilts>()) GetComponent<LvlLongStilts>().Reset();
    }

    public void Unfreeze()
    {
        if (RB != null)
        {
            RB.constraints = startConstraints;
        }
    }
}
