/*
 * Drives two child particle systems and their audio sources to show water splashes where the stilt
 * feet touch the trigger this is attached to. Start caches the emission and main modules of
 * children 0 and 1 and silences both. FixedUpdate rebinds SC to the StiltCode on CL.Fella during
 * Startline, and during Playing, Won or Lost it keeps the emitters on the feet. The trigger
 * callbacks set emission from foot speed, play one sound per entry, and stop it all on exit. SC
 * has to be bound during Startline first, since the play-state and trigger code read it directly.
 */
using UnityEngine;

public class StiltSplashCode : MonoBehaviour {

	private CurrentLevel CL;
	private StiltCode SC;

	private GameObject SplashLeft;
	private GameObject SplashRight;

	/// <summary>
	/// In Unity these modules are structs that write through to their particle system, so changing
	/// the cached copies later still changes the effect.
	/// </summary>
	private ParticleSystem.EmissionModule SplashLeftEmission;
	private ParticleSystem.MainModule SplashLeftMain;
	private ParticleSystem.EmissionModule SplashRightEmission;
	private ParticleSystem.MainModule SplashRightMain;

	/// <summary>
	/// Extra volume per unit of stilt speed; at speed 10 the volume is 0.02 + 10 * 0.03 = 0.32.
	/// </summary>
	private float WaterAmp = 0.03f;

	/// <summary>
	/// Each flag is set when its splash sound plays and cleared on exit, so the sound plays once
	/// per entry and not on every stay callback.
	/// </summary>
	private bool SplashedL;
	private bool SplashedR;

    /// <summary>
    /// these are attached to the stilts for water sploshing effect and sounds
    /// </summary>
    private void Start()
    {
        CL = GameObject.Find("LevelStuff").GetComponent<CurrentLevel>();

        // Child order matters: index 0 is taken as the left splash and index 1 as the right.
        SplashLeft = transform.GetChild(0).gameObject;
		SplashLeftEmission = SplashLeft.GetComponent<ParticleSystem>().emission; 
		SplashLeftEmission.rateOverTime = 0;
		SplashLeftMain = SplashLeft.GetComponent<ParticleSystem>().main;

		SplashRight = transform.GetChild(1).gameObject;
		SplashRightEmission = SplashRight.GetComponent<ParticleSystem>().emission;
		SplashRightEmission.rateOverTime = 0;
		SplashRightMain = SplashRight.GetComponent<ParticleSystem>().main;
    }

    /// <summary>
    /// ensures this thing always attached to correct stilts
    /// </summary>
    private void FixedUpdate()
    {
        if (Globals.CurrentState == State.Startline)
        {
            // Emission is zeroed only on the first Startline step after SC was cleared; later
            // Startline steps just rebind SC.
            if (SC == null)
            {
                SplashLeftEmission.rateOverTime = 0;
                SplashRightEmission.rateOverTime = 0;
            }
            SC = CL.Fella.GetComponent<StiltCode>();
        }
        else if (Globals.CurrentState == State.Playing || Globals.CurrentState == State.Won || Globals.CurrentState == State.Lost)
        {
            SplashLeft.transform.position = SC.Stilt_L_Foot.gameObject.transform.position;
            SplashRight.transform.position = SC.Stilt_R_Foot.gameObject.transform.position;
        }
        else
        {
            SC = null;
        }
    }

    /// <summary>
    /// splash for each stilt if they are moving fast enough
    /// </summary>
    void OnTriggerStay(Collider col)
    {
        if (col.gameObject.name == "StiltCollSphere-L")
        {
            SplashLeft.transform.position = col.gameObject.GetComponent<Collider>().ClosestPointOnBounds(transform.position);

            // Below a foot speed of 5 there is no emission; at 8 the rate is 8 * 30 = 240 per
            // second and the start speed is 8 * 0.9 = 7.2.
            if (SC.Stilt_L_Foot.velocity.magnitude > 5.0f)
            {
                SplashLeftEmission.rateOverTime = SC.Stilt_L_Foot.velocity.magnitude * 30;
                SplashLeftMain.startSpeed = SC.Stilt_L_Foot.velocity.magnitude * 0.9f;
            }
            else
            {
                SplashLeftEmission.rateOverTime = 0;
            }

            if (SplashedL == false)
            {
                // The volume uses the stilt body's speed, not the foot's speed used for emission.
                SplashLeft.GetComponent<AudioSource>().volume = 0.02f + SC.Stilt_L.velocity.magnitude * WaterAmp;
                SplashLeft.GetComponent<AudioSource>().Play();
                SplashedL = true;
            }
        }

        if (col.gameObject.name == "StiltCollSphere-R")
        {
            SplashRight.transform.position = col.gameObject.GetComponent<Collider>().ClosestPointOnBounds(transform.position);

            if (SC.Stilt_R_Foot.velocity.magnitude > 5.0f)
            {
                SplashRightEmission.rateOverTime = SC.Stilt_R_Foot.velocity.magnitude * 30;
                SplashRightMain.startSpeed = SC.Stilt_R_Foot.velocity.magnitude * 0.9f;
            }
            else
            {
                SplashRightEmission.rateOverTime = 0;
            }

            if (SplashedR == false)
            {
                SplashRight.GetComponent<AudioSource>().volume = 0.02f + SC.Stilt_R.velocity.magnitude * WaterAmp;
                SplashRight.GetComponent<AudioSource>().Play();
                SplashedR = true;
            }
        }
    }

    /// <summary>
    /// ends splash effects and "resets" when leaving water
    /// </summary>
    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.name == "StiltCollSphere-L")
        {
            // Moves the emitter to the sphere's horizontal position at this object's height.
            SplashLeft.transform.position = new Vector3(col.gameObject.transform.position.x, this.transform.position.y, col.gameObject.transform.position.z);
            SplashLeftEmission.rateOverTime = 0;
            SplashedL = false;
        }

        if (col.gameObject.name == "StiltCollSphere-R")
        {
            SplashRight.transform.position = new Vector3(col.gameObject.transform.position.x, this.transform.position.y, col.gameObject.transform.position.z);
            SplashRightEmission.rateOverTime = 0;
            SplashedR = false;
        }
    }
}
