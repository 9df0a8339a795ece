/*
 * Every frame puts the LineRenderer's first two points on Obj1 and Obj2, so the line follows both.
 */
using UnityEngine;

public class LineCode : MonoBehaviour
{

    public GameObject Obj1, Obj2;
    LineRenderer LR;

    void Start()
    {
        LR = GetComponent<LineRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        LR.SetPosition(0, Obj1.transform.position);
        LR.SetPosition(1, Obj2.transform.position);
    }
}
