/*
 * Ends the run when the Fella's torso or head enters the trigger. EndLevel sets Lost, stops the
 * camera, plays a sound and swaps every Fella mesh material for TeleportMat. Update then fades
 * them out by raising _Cutoff. Reset clears the fade state so it can fire again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LaserCode : MonoBehaviour
{
    CurrentLevel CL;

    MeshRenderer[] FellaMR;
    public Material TeleportMat;
    Material[] intMaterials;
    bool die;
    float cutval;
    // Start is called before the first frame update
    void Start()
    {
        CL = GameObject.Find("LevelStuff").GetComponent<CurrentLevel>();
    }

    // Update is called once per frame
    void Update()
    {
        if(die)
        {
            if(cutval < 0.99f)
            {
                // Adding half of deltaTime per frame takes cutval from 0 to 0.99 in about two
                // seconds, and the audio modifier is held at 0 throughout.
                cutval += Time.deltaTime / 2;
                CL.SC.AudioMod = 0;
                foreach (var item in FellaMR)
                {
                    // Each renderer fades its own materials.
                    intMaterials = item.materials;
                    for (int i = 0; i < intMaterials.Length; i++)
                    {
                        intMaterials[i].SetFloat("_Cutoff", cutval);
                    }
                    item.materials = intMaterials;
                }
            }
            else
            {
                cutval = 1;
            }
            
        }
    }

    public void Reset()
    {
        cutval = 0;
        die = false;
    }

    public void EndLevel()
    {
        print("end level");
        Globals.CurrentState = State.Lost;
        CL.StopCam = true;
        GetComponent<AudioSource>().Play();

        FellaMR = CL.Fella.GetComponentsInChildren<MeshRenderer>();
        foreach (var item in FellaMR)
        {
            intMaterials = new Material[item.materials.Length];
            for (int i = 0; i < intMaterials.Length; i++)
            {
                intMaterials[i] = TeleportMat;
            }
            item.materials = intMaterials;
        }

        die = true;
    }

    private void OnTriggerEnter(Collider col)
    {
        // && binds tighter than ||, so this reads as torso or head, each only while not already
        // dying, which keeps EndLevel from running twice.
        if(col.name == "Guy-Torso" && !die || col.name == "Guy-Head" && !die)
        {
            EndLevel();
        }
    }
}
