/*
 * Eases a preview camera and a character's Y rotation toward targets that other code sets, such as
 * ChangeClothes.UpdateDesc. Q/E or the right stick turn the character, and after three idle
 * seconds it spins slowly on its own.
 */
using UnityEngine;
using InControl;

public class FellaCamCode : MonoBehaviour
{
    public GameObject Fella;
    public GameObject FellaCam;
    public Vector3 FellaCamTarget;
    public float FellaCamTimer;
    private float FellaRot;
    public float FellaRotTarget;
    private float FellaRotTimer;

    void Start()
    {
        Fella.SetActive(true);
        FellaCamTarget = FellaCam.transform.position;

    }

    void FixedUpdate()
    {
        Fella.transform.eulerAngles = new Vector3(0, FellaRot, 0);

        // FellaCamTimer rises by half of deltaTime, reaching 1 after about two seconds. It is also
        // the lerp factor, so the motion speeds up as it nears the target.
        if (FellaCamTimer < 1)
        {
            FellaCamTimer += Time.deltaTime / 2;
            FellaCam.transform.position = Vector3.Lerp(FellaCam.transform.position, FellaCamTarget, FellaCamTimer);
            FellaRot = Mathf.Lerp(FellaRot, FellaRotTarget, FellaCamTimer);
            FellaRotTimer = 0;
        }
        if (FellaCamTimer > .3f)
        {
            // Setting the timer to 1 ends the easing, so manual turning is not pulled back toward
            // the target.
            if (Input.GetKey(KeyCode.Q) || Globals.device.RightStickLeft.IsPressed)
            {
                FellaCamTimer = 1;
                FellaRot += 140 * Time.deltaTime;
                FellaRotTimer = 0;
            }
            if (Input.GetKey(KeyCode.E) || Globals.device.RightStickRight.IsPressed)
            {
                FellaCamTimer = 1;
                FellaRot -= 140 * Time.deltaTime;
                FellaRotTimer = 0;
            }
        }

        if (FellaRotTimer > 3)
            FellaRot += 20 * Time.deltaTime;
        else
            FellaRotTimer += Time.deltaTime;

    }

}
