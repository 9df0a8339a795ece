using UnityEngine;

public class AddFellaObj : MonoBehaviour
{
    CurrentLevel CL;
    bool AddedObj;
    public GameObject Obj;
    GameObject AddedObject;
    // Start is called before the first frame update
    void Start()
    {
        CL = GameObject.Find("LevelStuff").GetComponent<CurrentLevel>();
    }

    // Update is called once per frame
    void Update()
    {
        // Spawns Obj once as a child of Fella at the start line or in the default state; Reset
        // must run before it can spawn again.
        if (Globals.CurrentState == State.Startline || Globals.CurrentState == default(State))
        {
            if (!AddedObj)
            {
                AddedObject = Instantiate(Obj, CL.Fella.transform);
                AddedObj = true;
            }
        }
    }


    public void Reset()
    {
        Destroy(AddedObject);
        AddedObj = false;
    }
}
