/*
 * Paints every renderer on the level's Fella with CustomMat. ChangeMat and Reset only raise a
 * request flag; FixedUpdate carries it out once the Fella hierarchy is deep enough, then clears
 * the flag, so a request made before the model exists waits. With the default state, a first
 * request is raised automatically.
 */
using UnityEngine;

public class ChangeFellaMat : MonoBehaviour
{
    CurrentLevel CL;

    MeshRenderer[] FellaMR;
    SkinnedMeshRenderer[] FellaSMR;
    public Material CustomMat;
    Material[] intMaterials;
    bool firstChange, DoChange;
    void Start()
    {
        CL = GameObject.Find("LevelStuff").GetComponent<CurrentLevel>();
    }

    void FixedUpdate()
    {


        if (Globals.CurrentState == default(State))
        {
            if (!firstChange)
            {
                ChangeMat();
                firstChange = true;
            }
        }


        if (DoChange)
        {
            // Waits until child 0, its child 1, that child's child 0 and a child beneath it all
            // exist, so the GetChild chain stays in range.
            if (CL.Fella.transform.childCount > 0 && CL.Fella.transform.GetChild(0).childCount > 1 && CL.Fella.transform.GetChild(0).GetChild(1).childCount > 0 && CL.Fella.transform.GetChild(0).GetChild(1).GetChild(0).childCount > 0)
            {
                // Instanced materials carry the " (Instance)" suffix, so this matches the
                // Invisible material and then hides both stilt renderers.
                if (GameObject.Find("Stilt-L-gfx").GetComponent<MeshRenderer>().material.name == "Invisible (Instance)")
                {
                    GameObject.Find("Stilt-L-gfx").GetComponent<MeshRenderer>().enabled = false;
                    GameObject.Find("Stilt-R-gfx").GetComponent<MeshRenderer>().enabled = false;
                }


                FellaMR = CL.Fella.GetComponentsInChildren<MeshRenderer>();
                FellaSMR = CL.Fella.GetComponentsInChildren<SkinnedMeshRenderer>();

                foreach (var item in FellaMR)
                {
                    // A new array of the same length keeps every material slot but fills each with
                    // CustomMat.
                    intMaterials = new Material[item.materials.Length];
                    for (int i = 0; i < intMaterials.Length; i++)
                    {
                        intMaterials[i] = CustomMat;
                    }
                    item.materials = intMaterials;
                }

                foreach (var item in FellaSMR)
                {
                    intMaterials = new Material[item.materials.Length];
                    for (int i = 0; i < intMaterials.Length; i++)
                    {
                        intMaterials[i] = CustomMat;
                    }
                    item.materials = intMaterials;
                }
                DoChange = false;
            }
        }
    }

    public void Reset()
    {

        ChangeMat();
    }

    public void ChangeMat()
    {

        DoChange = true;
    }



}
