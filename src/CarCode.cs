/*
 * Shows one randomly chosen car variant and hides the mesh on child 0, optionally switching off
 * some children of the chosen variant.
 */
using UnityEngine;

public class CarCode : MonoBehaviour
{
    int CarNum;

    public bool DisableHeadlights;
    public bool DisableExhaust;

    public GameObject[] Car;

    void Start()
    {
        // Random.Range with ints excludes the upper bound, so for a non-empty Car array CarNum
        // lies in 0 to Car.Length - 1.
        CarNum = Random.Range(0, Car.Length);
        transform.GetChild(0).GetComponent<MeshRenderer>().enabled = false;
        Car[CarNum].SetActive(true);

        if (DisableHeadlights)
        {
            Car[CarNum].transform.GetChild(1).gameObject.SetActive(false);
            Car[CarNum].transform.GetChild(2).gameObject.SetActive(false);
        }

        if (DisableExhaust)
        {
            Car[CarNum].transform.GetChild(3).gameObject.SetActive(false);
        }
    }
}
