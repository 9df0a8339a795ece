/*
 * Every frame, copies the chosen axes of target's world position onto this object and keeps its
 * own value on the others. For example, with X and Z set and Y off, it follows the target
 * horizontally at a fixed height.
 */
using UnityEngine;

public class FollowAxis : MonoBehaviour
{
	
	public Transform target;
	public bool X;
	public bool Y;
	public bool Z;

    private float Xpos;
    private float Ypos;
    private float Zpos;

    // Update is called once per frame
    void Update()
    {
        if (X)
        {
            Xpos = target.position.x;
        }
        else
        {
            Xpos = transform.position.x;
        }

        if (Y)
        {
            Ypos = target.position.y;
        }
        else
        {
            Ypos = transform.position.y;
        }

        if (Z)
        {
            Zpos = target.position.z;
        }
        else
        {
            Zpos = transform.position.z;
        }

        transform.position = new Vector3(Xpos, Ypos, Zpos);
	}
}
