/*
 * Drives a first-person camera rig: the root follows the object named Guy-Head, and its first
 * child, the camera, eases toward one of two child anchors, one facing down and one facing
 * forward. Each FixedUpdate the root lerps toward the head, then the camera lerps toward the
 * current anchor, adding the level's offsets in one case. After that, the anchor for the next step
 * is picked from the game state and input. CurrentLevel supplies those offsets.
 */
using UnityEngine;
using InControl;

public class FPCamCode : MonoBehaviour
{
    CurrentLevel CL;
    Transform target;

    Transform Cam;
    Transform camDown, camFwd;
    Transform camTargetPos, camTargetRot;

    void Start()
    {
        CL = GameObject.Find("LevelStuff").GetComponent<CurrentLevel>();

        // Child order matters: index 0 is the camera that moves, 1 the downward anchor and 2 the
        // forward anchor. Both targets start on the downward one.
        Cam = transform.GetChild(0);
        camDown = transform.GetChild(1);
        camFwd = transform.GetChild(2);
        camTargetPos = camDown;
        camTargetRot = camDown;
    }

    void FixedUpdate()
    {
        if (target == null)
        {
            // The head is searched for by name on every step until it is found, so the rig stays
            // still until the head exists.
            if (GameObject.Find("Guy-Head") != null)
            {
                target = GameObject.Find("Guy-Head").transform;
            }
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, target.position,
                Time.deltaTime * 40f);
            transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation,
                Time.deltaTime * 5f);

            // Level offsets apply only while facing forward outside Won and Lost, and only if the
            // rotation offset is nonzero. With a zero rotation offset, FVOffsetPos is not used.
            if ((camTargetRot == camFwd) && (Globals.CurrentState != State.Lost && Globals.CurrentState != State.Won)
                && (CL.FVOffsetRot != Vector3.zero))
            {
                Cam.localPosition = Vector3.Lerp(Cam.localPosition,
                    camTargetPos.localPosition + CL.FVOffsetPos, Time.deltaTime * 5f);
                Cam.rotation = Quaternion.Lerp(Cam.rotation,
                    camTargetRot.rotation * Quaternion.Euler(CL.FVOffsetRot),
                    Time.deltaTime * 5f);
            }
            else
            {
                Cam.localPosition = Vector3.Lerp(Cam.localPosition,
                    camTargetPos.localPosition, Time.deltaTime * 5f);
                Cam.rotation = Quaternion.Lerp(Cam.rotation,
                    camTargetRot.rotation, Time.deltaTime * 5f);
            }

            // Targets chosen here take effect on the next step, because the lerps above already
            // used the old ones. After a win or loss the camera faces forward. Otherwise it faces
            // forward while a stick button or Space is held and the game is not paused, or during
            // PreCountdown. In every other case it faces down.
            if (Globals.CurrentState == State.Lost || Globals.CurrentState == State.Won) {
                camTargetPos = camFwd;
                camTargetRot = camFwd;
            } else {
                camTargetPos = camDown;

                if ((Globals.device.LeftStickButton.IsPressed && !Globals.Pause) ||
                    (Globals.device.RightStickButton.IsPressed && !Globals.Pause) ||
                    (Input.GetKey(KeyCode.Space) && !Globals.Pause)) {
                    camTargetRot = camFwd;
                }
                else {
                    if (Globals.CurrentState == State.PreCountdown) {
                        camTargetRot = camFwd;
                    }
                    else {
                        camTargetRot = camDown;
                    }
                }
            }
        }
    }
}
