/*
 * Scrolls this mesh's material textures each physics step, the main texture by OffsetMove and the
 * detail albedo map by SecondaryOffsetMove.
 */
using UnityEngine;

public class AnimTex : MonoBehaviour
{

    public Vector2 OffsetMove;
    public Vector2 SecondaryOffsetMove;
    Material mat;
    // Start is called before the first frame update
    void Start()
    {
       mat = GetComponent<MeshRenderer>().material;
    }

    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so both rates are per second.
        mat.mainTextureOffset += OffsetMove * Time.deltaTime;
        mat.SetTextureOffset("_DetailAlbedoMap", mat.GetTextureOffset("_DetailAlbedoMap") + SecondaryOffsetMove * Time.deltaTime);
    }
}
