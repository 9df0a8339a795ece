/*
 * Eases the camera each physics step to face LookTarget and move toward MoveTarget.
 */
using UnityEngine;

public class LvlEdCam : MonoBehaviour
{
    public Transform LookTarget, MoveTarget;
    float distanceToTarget;
    float speed = 2;
    private void FixedUpdate()
    {
        Quaternion lookOnLook = Quaternion.LookRotation(LookTarget.position - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, lookOnLook, Time.deltaTime * 4f);

        distanceToTarget = Vector3.Distance(transform.position, MoveTarget.position) / 1000f;
        // The lerp factor grows with distance: at 500 units with a 0.02 step it is 0.04 + 0.5 =
        // 0.54, and from about 960 units it reaches 1 and the camera snaps.
        transform.position = new Vector3((Mathf.Lerp(transform.position.x, MoveTarget.position.x, Time.deltaTime * speed + distanceToTarget)),
            (Mathf.Lerp(transform.position.y, MoveTarget.position.y, Time.deltaTime * speed + distanceToTarget)),
            (Mathf.Lerp(transform.position.z, MoveTarget.position.z, Time.deltaTime * speed + distanceToTarget)));

    }
}
