using UnityEngine;

public class DestroyThis : MonoBehaviour
{
    float timer;
    public float EndTime, PosX;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Zero disables either check; otherwise the object goes when it gets old enough or moves
        // past PosX.
        if (EndTime != 0)
        {
            timer += Time.deltaTime;
            if (timer > EndTime)
            {
                Destroy(this.gameObject);
            }
        }

        if(PosX != 0)
        {
            if(transform.position.x > PosX)
            {
                Destroy(this.gameObject);
            }
        }
        
    }
}
