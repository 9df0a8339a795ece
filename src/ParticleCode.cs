/*
 * ParticleBlast starts a countdown only when none is running. While the countdown is above 0.1
 * seconds, FixedUpdate emits at the emission rate; after that, emission stops and the timer goes
 * back to zero.
 */
using UnityEngine;

public class ParticleCode : MonoBehaviour {

	float timer;

	ParticleSystem.EmissionModule ParticleEmission;
	public float emission; 

	void Start () {
		ParticleEmission = GetComponent<ParticleSystem>().emission;
	}
	
	void FixedUpdate () {
		if (timer > 0.1f) {
			ParticleEmission.rateOverTime = emission;
			timer -= Time.deltaTime;
		} else {
			ParticleEmission.rateOverTime = 0;
			timer = 0;
		}
	}
	public void ParticleBlast (float timeout) {
		if (timer == 0f) {
			print ("blastin'");
			timer = timeout;
		}
	}
}
