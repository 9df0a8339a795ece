/*
 * Each physics step eases the light's intensity toward a random value within intens of 1.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour
{
    public float intens;
    Light flickerlight;
    void Start()
    {
        flickerlight = GetComponent<Light>();
    }

    void FixedUpdate()
    {
        flickerlight.intensity = Mathf.Lerp(flickerlight.intensity, Random.Range(1 - intens, 1 + intens), Time.deltaTime);
    }
}
