using UnityEngine;

public class BucketSpawner : MonoBehaviour
{
    float timer;
    public float spawntime;
    public GameObject Obj;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (timer > spawntime)
        {
            // Spawn point is fixed in world space at x = -100, ignoring this object's position,
            // but the new object is parented here.
            Instantiate(Obj, new Vector3(-100, Random.Range(5, 15), Random.Range(-75, 150)), transform.rotation, transform);
            timer = 0;
        }
        else
        {
            timer += Time.deltaTime;
        }
    }
}
