/*
 * Tracks which LEO-tagged object this trigger overlaps and fits the Selection box around it. Each
 * physics step clears obj and hides Selection, then OnTriggerStay, which Unity runs after
 * FixedUpdate, sets them again, so obj is set only while an overlap lasts.
 */
using UnityEngine;

public class LvlEdCursor : MonoBehaviour
{
    public GameObject obj, Selection;

    void FixedUpdate()
    {
        obj = null;
        Selection.GetComponent<MeshRenderer>().enabled = false;
    }

    private void OnTriggerStay(Collider col)
    {
        if (col.tag == "LEO")
        {
            obj = col.gameObject;
            Selection.GetComponent<MeshRenderer>().enabled = true;
            Selection.transform.rotation = obj.transform.rotation;

            if (obj.GetComponent<BoxCollider>() != null)
            {
                // Collider centre is in the object's local space, so it turns and scales with it.
                Selection.transform.position = obj.transform.TransformPoint(obj.GetComponent<BoxCollider>().center);
                // The box size is the collider size times the object's local scale, made 5% larger
                // so it encloses the object.
                Selection.transform.localScale = new Vector3(obj.transform.localScale.x * obj.GetComponent<BoxCollider>().size.x, obj.transform.localScale.y * obj.GetComponent<BoxCollider>().size.y, obj.transform.localScale.z * obj.GetComponent<BoxCollider>().size.z) * 1.05f;
            }
            else
            {
                Selection.transform.position = obj.transform.position;
                Selection.transform.localScale = obj.transform.localScale * 1.05f;
            }


        }
    }
}
