/*
 * Starts a particle burst on each collision, with its rate and start speed scaled from the
 * rigidbody's speed. Each physics step then lowers the rate until the burst dies out.
 */
using UnityEngine;

public class CollideParticles : MonoBehaviour
{
    private ParticleSystem.EmissionModule ParticleEmission;
    private ParticleSystem.MainModule ParticleMain;
    public Rigidbody RB;

    // Use this for initialization
    void Start()
    {
        ParticleEmission = GetComponent<ParticleSystem>().emission;
        ParticleMain = GetComponent<ParticleSystem>().main;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (ParticleEmission.rateOverTime.constant > 1)
        {
            // The rate drops by 1000 per second. For example, a hit at speed 5 sets the rate to
            // 100, which reaches zero after about 0.1 s.
            ParticleEmission.rateOverTime = ParticleEmission.rateOverTime.constant - Time.deltaTime * 1000;
        }
        else
        {
            ParticleEmission.rateOverTime = 0;
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        ParticleEmission.rateOverTime = RB.velocity.magnitude * 20;
        ParticleMain.startSpeed = RB.velocity.magnitude * 0.2f;
    }
}
