using UnityEngine;

public class ApplyForce : MonoBehaviour
{
    Rigidbody RB;
    public Vector3 Force;
    // Start is called before the first frame update
    void Start()
    {
        RB = GetComponent<Rigidbody>();
        
    }

    void FixedUpdate()
    {
        // Force is scaled by the fixed step, so the value set is per second rather than per
        // physics step.
        RB.AddForce(Force * Time.deltaTime);
    }
}
