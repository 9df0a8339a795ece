/*
 * Turns this object from mouse movement each frame while the gamepad flag is off, adding yaw
 * without limit and keeping pitch within plus or minus clampAngle degrees.
 */
using UnityEngine;

public class MouseLook : MonoBehaviour
{
    public float mouseSensitivity = 100.0f;
    public float clampAngle = 80.0f;
    private float rotY;
    private float rotX;

    void Start()
    {
        Vector3 rot = transform.localRotation.eulerAngles;
        rotY = rot.y;
        rotX = rot.x;
    }

    void Update()
    {
        if (Globals.IsGamepad == false)
        {
            float mouseX = Input.GetAxis("Mouse X");
            // Negated so that pushing the mouse up lowers rotX, which tilts the view upward.
            float mouseY = -Input.GetAxis("Mouse Y");
            rotY += mouseX * mouseSensitivity;
            rotX += mouseY * mouseSensitivity;
            rotX = Mathf.Clamp(rotX, -clampAngle, clampAngle);
            Quaternion localRotation = Quaternion.Euler(rotX, rotY, 0.0f);
            transform.localRotation = localRotation;
        }
    }
}
