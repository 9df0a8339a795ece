/*
 * Stops physics contacts between this BoxCollider and the listed colliders from Awake, and with
 * IgnoreTag-tagged objects after their first contact.
 */
using UnityEngine;

public class IgnoreCollisions : MonoBehaviour
{
    public Collider[] Colliders;

    public string IgnoreTag;
    void Awake()
    {
        foreach (Collider item in Colliders)
        {
            Physics.IgnoreCollision(GetComponent<BoxCollider>(), item);
        }  
    }

    private void OnCollisionEnter(Collision col)
    {
        if (IgnoreTag != null)
        {
            if (col.gameObject.tag == IgnoreTag)
            {
                // The contact that raised this callback has already happened; only later ones are
                // skipped.
                Physics.IgnoreCollision(GetComponent<BoxCollider>(), col.collider);
                print(gameObject.name + " ignores coll with " + col.gameObject.name);
            }
        }
    }
}
