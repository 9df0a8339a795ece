/*
 * Drives a physics character balanced on two stilts, each a Rigidbody hung from a HingeJoint on
 * the body. NewStart gathers the components by fixed child indices and scene object names, and
 * adds rocket props when Globals.SpecialModeInt is 1. FixedUpdate and Update read those fields, so
 * NewStart has to run before them. Each physics step while Globals.CurrentState is Playing,
 * FixedUpdate eases each stilt's lift toward a target from triggers or keys and moves the hinge
 * anchors. It also turns stick, mouse or key input into stilt torque, scaled by whether each
 * foot's CollisionStiltSound reports contact. Update drives gamepad rumble and a speed-based
 * sound, while the collision and trigger callbacks play hit sounds, set the state to Lost and move
 * the camera.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StiltCode : MonoBehaviour
{

    /// <summary>
    /// Joints in the order GetComponents returns them; index 0 is lifted and released together with
    /// the left stilt and index 1 with the right, so the joint order on the object must match.
    /// </summary>
    private HingeJoint[] HJ;
    public Rigidbody RB;
    public Rigidbody Stilt_L;
    public Rigidbody Stilt_L_Foot;
    public Rigidbody Stilt_R;
    public Rigidbody Stilt_R_Foot;
    /// <summary>
    /// These drive the strain sound's volume in FixedUpdate; they build from stick input while a
    /// grounded stilt is steeply tilted and decay to zero otherwise.
    /// </summary>
    private float LStrain;
    private float RStrain;
    private GameObject Torso;
    private MeshRenderer[] StiltMR = new MeshRenderer[2];
    private CurrentLevel CL;
    /// <summary>
    /// Set by OnCollisionEnter on the first qualifying contact and cleared by any OnCollisionExit;
    /// Update uses it to start body rumble.
    /// </summary>
    public bool Colliding;
    public Vector3 ColPoint;
    private Transform LookAt;
    private AudioSource Audio_Wind;
    private AudioSource Audio_aaaaa;
    private AudioSource Audio_strain;
    public AudioSource[] Audio_Oww;
    private int RandomOww;
    /// <summary>
    /// Multiplier on several sound volumes and on strain decay; NewStart sets it to 1 and entering
    /// a "Water" trigger sets it to 0.
    /// </summary>
    public float AudioMod;
    /// <summary>
    /// Filled in NewStart with four renderers whose colour SetEmb tints.
    /// </summary>
    public MeshRenderer[] EmbObjs;
    private CapsuleCollider[] StiltColl = new CapsuleCollider[2];
    private bool StiltsOnGround;
    /// <summary>
    /// Lerp rates for the lift: a stilt rises toward its target with factor deltaTime*7 and lowers
    /// with deltaTime*5.
    /// </summary>
    private float LiftSpeed = 7f;
    private float LowerSpeed = 5f;
    private float Velocity;
    private float AirTime;
    private float TopVelocity;
    private float StiltRotAvg;
    /// <summary>
    /// Mouse Y input is multiplied by this before being clamped to [-1, 1].
    /// </summary>
    private float adjustSpeed = 110f;
    /// <summary>
    /// Per-side torque scale, recomputed every physics step from adjustSpeedDown or adjustSpeedUp
    /// depending on whether that foot touches the ground.
    /// </summary>
    private float adjustSpeedGPL;
    private float adjustSpeedGPR;
    /// <summary>
    /// Base torque scales for a grounded foot and an airborne one; the invisible special mode
    /// raises them to 700 and 200.
    /// </summary>
    private float adjustSpeedDown = 120f;
    private float adjustSpeedUp = 70f;
    private float L_StickVal;
    private float L_Lift;
    /// <summary>
    /// L_LiftTarget is 0 or 1 from keys, or the trigger value on a gamepad; L_Lift eases toward it
    /// and becomes the hinge anchor height.
    /// </summary>
    public float L_LiftTarget;
    private float R_StickVal;
    private float R_Lift;
    public float R_LiftTarget;
    /// <summary>
    /// Rumble timers use -1 to mean the foot or body was not touching, so the next contact re-arms
    /// them from the current speed.
    /// </summary>
    private float vibtimerL;
    private float vibtimerR;
    private float FellaVib;
    private float Push;
    private float ExtraPush;
    private float leanval;
    private float Mousemove;

    //Special modes
    private GameObject[] Rocket = new GameObject[2];
    private ParticleSystem[] RocketPart = new ParticleSystem[2];
    /// <summary>
    /// The modules are kept so their settings can be changed each step; writing to these module
    /// structs changes the particle system itself.
    /// </summary>
    private ParticleSystem.MainModule[] RocketPartMain = new ParticleSystem.MainModule[2];
    private ParticleSystem.EmissionModule[] RocketPartEm = new ParticleSystem.EmissionModule[2];
    private Light[] RocketLight = new Light[2];
    private AudioSource[] RocketSound = new AudioSource[2];

    /// <summary>
    /// Lookups rely on hierarchy position: child 0 is the torso, 1 and 2 the left and right stilts
    /// with their feet as child 0, 3 the LookAt transform, and 4 a holder whose children 0, 2 and 3
    /// carry the wind, Audio_aaaaa and strain sounds. Reordering children or renaming "LevelStuff",
    /// "Stilt-L-gfx", "StiltColl-L" or their right-hand twins breaks these lookups.
    /// </summary>
    public void NewStart()
    {
        CL = GameObject.Find("LevelStuff").GetComponent<CurrentLevel>();
        HJ = GetComponents<HingeJoint>();
        RB = GetComponent<Rigidbody>();
        Audio_Wind = transform.GetChild(4).GetChild(0).GetComponent<AudioSource>();
        Audio_aaaaa = transform.GetChild(4).GetChild(2).GetComponent<AudioSource>();
        Audio_strain = transform.GetChild(4).GetChild(3).GetComponent<AudioSource>();
        AudioMod = 1f;
        Stilt_L = transform.GetChild(1).GetComponent<Rigidbody>();
        Stilt_R = transform.GetChild(2).GetComponent<Rigidbody>();
        Stilt_L_Foot = Stilt_L.transform.GetChild(0).GetComponent<Rigidbody>();
        Stilt_R_Foot = Stilt_R.transform.GetChild(0).GetComponent<Rigidbody>();
        Torso = transform.GetChild(0).gameObject;
        LookAt = transform.GetChild(3);
        StiltMR[0] = GameObject.Find("Stilt-L-gfx").GetComponent<MeshRenderer>();
        StiltMR[1] = GameObject.Find("Stilt-R-gfx").GetComponent<MeshRenderer>();
		StiltColl[0] = GameObject.Find("StiltColl-L").GetComponent<CapsuleCollider>();
        StiltColl[1] = GameObject.Find("StiltColl-R").GetComponent<CapsuleCollider>();
        EmbObjs = new MeshRenderer[4];
        EmbObjs[0] = transform.GetChild(0).GetChild(1).GetComponent<MeshRenderer>(); // Torso feet
        EmbObjs[1] = transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<MeshRenderer>(); // Torso armband
        EmbObjs[2] = transform.GetChild(1).GetChild(2).GetChild(1).GetComponent<MeshRenderer>(); // Left Stilt feet
        EmbObjs[3] = transform.GetChild(2).GetChild(2).GetChild(1).GetComponent<MeshRenderer>(); // Right Stilt feet
        
        // The renderers are tinted only when CL.winNo is 0.
        if (CL.winNo == 0)
        {
            SetEmb();
        }

        // Specialmode instance
        if (Globals.SpecialModeInt == 1)
        {
            // Each stilt gets its own StiltRocket instance parented to it; the right one is turned
            // 180 degrees about y.
            Rocket[0] = Instantiate(Resources.Load("StiltRocket", typeof(GameObject)), Stilt_L.transform) as GameObject;
            Rocket[1] = Instantiate(Resources.Load("StiltRocket", typeof(GameObject)), Stilt_R.transform) as GameObject;
            Rocket[1].transform.localEulerAngles = new Vector3(0, 180, 0);
            for (int i = 0; i < 2; i++)
            {
                RocketPart[i] = Rocket[i].transform.GetChild(1).GetComponent<ParticleSystem>();
                RocketPartMain[i] = RocketPart[i].main;
                RocketPartEm[i] = RocketPart[i].emission;
                // Particle speed and emission start at zero so the rockets show nothing until a
                // stilt is lifted.
                RocketPartMain[i].startSpeed = 0;
                RocketPartEm[i].rateOverTime = 0;
                RocketLight[i] = Rocket[i].transform.GetChild(2).GetComponent<Light>();
            }
            // The two instances take their sound from different children, 3 on the left and 4 on
            // the right, and the other of those two children is deactivated on each side.
            RocketSound[0] = Rocket[0].transform.GetChild(3).GetComponent<AudioSource>();
            RocketSound[1] = Rocket[1].transform.GetChild(4).GetComponent<AudioSource>();
            Rocket[0].transform.GetChild(4).gameObject.SetActive(false);
            Rocket[1].transform.GetChild(3).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Tints each renderer from white toward (1, 0.75, 0.875) as CL.attempts grows: green is 1 -
    /// attempts/80 floored at 0.75 and blue 1 - attempts/160 floored at 0.875, so both reach their
    /// floors at 20 attempts. With 10 attempts the colour is (1, 0.875, 0.9375); with 0 it stays
    /// white.
    /// </summary>
    private void SetEmb()
    {
        foreach (MeshRenderer mr in EmbObjs)
        {
            mr.material.color = new Color(1, Mathf.Clamp(1f - (CL.attempts/80f), 0.75f, 1f), Mathf.Clamp(1f - (CL.attempts/160f), 0.875f, 1f));
        }
        // The logged colour is read back through the same child path as EmbObjs[3].
        print("attempt: "+CL.attempts+" | embarrasement: "+transform.GetChild(2).GetChild(2).GetChild(1).GetComponent<MeshRenderer>().material.color);
    }

    /// <summary>
    /// Runs the speed cap and wind volume every step, the balance, lift, rocket, torso and input
    /// logic only while Playing, and the strain sound and debug foot visibility after either
    /// branch.
    /// </summary>
    void FixedUpdate()
    {
        // Specialmode: Invisible
        if (Globals.SpecialModeInt == 3 && GameObject.Find("Stilt-L-gfx").GetComponent<MeshRenderer>().enabled)
        {
            // This block runs only while "Stilt-L-gfx" is still rendered and turns that renderer
            // off, so it applies once: it shortens the torso and stilt colliders, moves the feet
            // and joint anchors to -2.3, raises the torque scales and places the body 2 units
            // below CL.StartPos.
            Torso.GetComponent<CapsuleCollider>().center = new Vector3(0, 0.1f, 0);
            Torso.GetComponent<CapsuleCollider>().height = 1f;
            GameObject.Find("Stilt-L-gfx").GetComponent<MeshRenderer>().enabled = false;
            GameObject.Find("Stilt-R-gfx").GetComponent<MeshRenderer>().enabled = false;
            GameObject.Find("StiltColl-L").GetComponent<CapsuleCollider>().center = new Vector3(0, 0.2f, 0);
            GameObject.Find("StiltColl-R").GetComponent<CapsuleCollider>().center = new Vector3(0, 0.2f, 0);
            GameObject.Find("StiltColl-L").GetComponent<CapsuleCollider>().height = 0.85f;
            GameObject.Find("StiltColl-R").GetComponent<CapsuleCollider>().height = 0.85f;
            Stilt_L.transform.GetChild(0).transform.localPosition = new Vector3(0, -2.3f, 0);
            Stilt_R.transform.GetChild(0).transform.localPosition = new Vector3(0, -2.3f, 0);
            Stilt_L.GetComponent<ConfigurableJoint>().anchor = new Vector3(0, -2.3f, 0);
            Stilt_R.GetComponent<ConfigurableJoint>().anchor = new Vector3(0, -2.3f, 0);
            adjustSpeedDown = 700f;
            adjustSpeedUp = 200f;
            transform.position = new Vector3(CL.StartPos.transform.position.x, CL.StartPos.transform.position.y-2, CL.StartPos.transform.position.z);
        }

        // Body speed, reused for wind volume, the speed cap and the debug overlay.
        Velocity = RB.velocity.magnitude;
        if (Velocity > CL.MaxVelocity && Globals.CurrentState == State.Playing) // Stops crazy acceleration
        {
            print("Max Velocity exceeded");
            // Drag is reassigned every step, so these high values last only for steps above
            // CL.MaxVelocity while Playing; otherwise 0.3 and 10 are restored.
            RB.drag = 50;
            RB.angularDrag = 50;
        }
        else
        {
            RB.drag = 0.3f;
            RB.angularDrag = 10f;
        }
        if (Audio_Wind != null) // Wind noise
        {
            // Volume grows linearly with speed: at 10 units per second it is 0.5.
            Audio_Wind.volume = Velocity / 20;
        }

        if (Globals.CurrentState == State.Playing)
        {
            if (transform.rotation.w > 0.85f) // Stops flipping upside down
            {
                // Torque about the body's right axis is proportional to the quaternion's x
                // component; because q and -q describe the same rotation, the w < -0.85 branch
                // flips the sign to push the same way.
                RB.AddRelativeTorque(transform.right * -transform.rotation.x * 5000);
            }
            if (transform.rotation.w < -0.85f)
            {
                RB.AddRelativeTorque(transform.right * transform.rotation.x * 5000);
            }

            if (Stilt_L_Foot.GetComponent<CollisionStiltSound>().Colliding || Stilt_R_Foot.GetComponent<CollisionStiltSound>().Colliding) // Returns to unlimited turning when on the ground
            {
                AirTime = 0;
            }
            else
            {
                // AirTime counts seconds since either foot last touched; after 0.1 s in the air,
                // while rotation.x is below 0.4, the y and z Euler angles are zeroed and only x is
                // kept.
                AirTime += Time.deltaTime;
                if (transform.rotation.x < 0.4 && AirTime > 0.1f)
                {
                    transform.eulerAngles = new Vector3(transform.eulerAngles.x, 0f, 0f);
                }
            }

            // |w·x| of a unit quaternion is at most 0.5, so leanval lies between 0 and 10.
            leanval = Mathf.Abs(transform.rotation.w * transform.rotation.x) * 20;

            // Example with a 0.02 s step: lifting from 0 toward 1 moves L_Lift to 0.14 on the
            // first step; lowering from 1 toward 0 moves it to 0.9.
            if (L_Lift < L_LiftTarget)
            {
                L_Lift = Mathf.Lerp(L_Lift, L_LiftTarget, (Time.deltaTime * LiftSpeed));
            }
            else
            {
                L_Lift = Mathf.Lerp(L_Lift, L_LiftTarget, (Time.deltaTime * LowerSpeed));
            }
            if (R_Lift < R_LiftTarget)
            {
                R_Lift = Mathf.Lerp(R_Lift, R_LiftTarget, (Time.deltaTime * LiftSpeed));
            }
            else
            {
                R_Lift = Mathf.Lerp(R_Lift, R_LiftTarget, (Time.deltaTime * LowerSpeed));
            }

            // Each hinge anchor's y equals that side's eased lift, so the stilt's attachment point
            // shifts with it.
            HJ[0].anchor = new Vector3(0, L_Lift, 0);
            HJ[1].anchor = new Vector3(0, R_Lift, 0);

            // Rocket Masterrace
            if (Globals.SpecialModeInt == 1)
            {
                // Rocket output scales with each side's lift: at lift 0.5 the stilt gets 825 units
                // of upward relative force, particle speed 25, emission rate 100, light intensity
                // 2.5, volume 0.5 and pitch 0.8. The downward force on the body is applied on
                // every Playing step in this mode.
                Stilt_L.AddRelativeForce(Vector3.up * L_Lift * 1650);
                Stilt_R.AddRelativeForce(Vector3.up * R_Lift * 1650);
                RocketPartMain[0].startSpeed = 50 * L_Lift;
                RocketPartMain[1].startSpeed = 50 * R_Lift;
                RocketPartEm[0].rateOverTime = 200 * L_Lift;
                RocketPartEm[1].rateOverTime = 200 * R_Lift;
                RocketLight[0].intensity = 5 * L_Lift;
                RocketLight[1].intensity = 5 * R_Lift;
                RocketSound[0].volume = 1 * L_Lift;
                RocketSound[1].volume = 1 * R_Lift;
                RocketSound[0].pitch = 0.6f + 0.4f * L_Lift;
                RocketSound[1].pitch = 0.6f + 0.4f * R_Lift;
                RB.AddForce(Vector3.down * 200);
            }

            // Push sums both stick values over 2000; with both sides near the grounded maximum of
            // 120 it is about 0.12 and moves the torso back along z.
            Push = L_StickVal / 2000f + R_StickVal / 2000f;

            
            // The torso rolls 5 degrees per unit of lift difference and shifts sideways by an
            // eighth of it: left fully lifted and right down gives a roll of 5 and an x offset of
            // -0.125. The invisible mode uses a fifth of the push.
            Torso.transform.localEulerAngles = new Vector3(0, 0, (L_Lift * 5) - (R_Lift * 5));
            if (Globals.SpecialModeInt != 3)
            {
                Torso.transform.localPosition = new Vector3(-L_Lift / 8 + R_Lift / 8, 0f, -Push);
            }
            else
            {
                Torso.transform.localPosition = new Vector3(-L_Lift / 8 + R_Lift / 8, 0f, -Push * 0.2f);
            }

            if (Stilt_L_Foot.GetComponent<CollisionStiltSound>().Colliding) // Left Foot on ground
            {
                // Grounded: the torque scale falls with lean, from 120 at leanval 0 to 70 at the
                // maximum of 10; the foot is stretched to 0.4 along z and given drag.
                adjustSpeedGPL = adjustSpeedDown - leanval * 5;
                Stilt_L_Foot.transform.localScale = new Vector3(0.2f, 0.2f, 0.4f);
                Stilt_L_Foot.drag = 10f;
                // Strain builds only while the grounded stilt's rotation x component exceeds 0.5
                // in magnitude; it eases toward stick value times that component over 90, minus
                // 0.04 times AudioMod each step.
                if (Mathf.Abs(Stilt_L.transform.rotation.x) > 0.5f)
                {
                    LStrain = Mathf.Lerp(LStrain, (L_StickVal * Stilt_L.transform.rotation.x / 90f), Time.deltaTime * 5f) - (0.04f * AudioMod);
                }
                else
                {
                    // Above 0.05 strain decays by factor deltaTime*2 and is multiplied by
                    // AudioMod, so after entering water it drops to zero at once; at or below 0.05
                    // it snaps to zero.
                    if (LStrain > 0.05f)
                    {
                        LStrain = Mathf.Lerp(LStrain, 0, Time.deltaTime * 2f) * AudioMod;
                    }
                    else
                    {
                        LStrain = 0;
                    }
                }
            }
            else
            {
                // Airborne: the scale rises with lean from 70 to 80, the foot shrinks to 0.1 along
                // z and its drag is cleared.
                adjustSpeedGPL = adjustSpeedUp + leanval;
                Stilt_L_Foot.transform.localScale = new Vector3(0.2f, 0.2f, 0.1f);
                Stilt_L_Foot.drag = 0f;
                if (LStrain > 0.05f)
                {
                    LStrain = Mathf.Lerp(LStrain, 0, Time.deltaTime * 2f) * AudioMod;
                }
                else
                {
                    LStrain = 0;
                }
            }

            if (Stilt_R_Foot.GetComponent<CollisionStiltSound>().Colliding) // Right Foot on ground
            {
                // The right side follows the same rules as the left.
                adjustSpeedGPR = adjustSpeedDown - leanval * 5;
                Stilt_R_Foot.transform.localScale = new Vector3(0.2f, 0.2f, 0.4f);
                Stilt_R_Foot.drag = 10f;
                if (Mathf.Abs(Stilt_R.transform.rotation.x) > 0.5f)
                {
                    RStrain = Mathf.Lerp(RStrain, R_StickVal * Stilt_R.transform.rotation.x / 90f, Time.deltaTime * 5f) - (0.04f * AudioMod);
                }
                else
                {
                    if (RStrain > 0.05f)
                    {
                        RStrain = Mathf.Lerp(RStrain, 0, Time.deltaTime * 2f) * AudioMod;
                    }
                    else
                    {
                        RStrain = 0f;
                    }
                }
            }
            else
            {
                adjustSpeedGPR = adjustSpeedUp + leanval;
                Stilt_R_Foot.transform.localScale = new Vector3(0.2f, 0.2f, 0.1f);
                Stilt_R_Foot.drag = 0f;
                if (RStrain > 0.05f)
                {
                    RStrain = Mathf.Lerp(RStrain, 0, Time.deltaTime * 2f) * AudioMod;
                }
                else
                {
                    RStrain = 0f;
                }
            }

            if (Globals.IsGamepad)
            {
                // Trigger values become the lift targets directly, and a trigger under 0.1 keeps
                // its hinge spring on.
                L_LiftTarget = Globals.device.LeftTrigger.Value;
                R_LiftTarget = Globals.device.RightTrigger.Value;

                // As with the keys, a lifted stilt's hinge lets go of its spring.
                if (L_LiftTarget < 0.1f)
                {
                    HJ[0].useSpring = true;
                }
                else
                {
                    HJ[0].useSpring = false;
                } if (R_LiftTarget < 0.1f)
                {
                    HJ[1].useSpring = true;
                }
                else
                {
                    HJ[1].useSpring = false;
                }

                // Stick values ease toward stick Y times the per-side scale at factor deltaTime*10
                // and are applied every step as velocity-change torque, which ignores stilt mass.
                L_StickVal = Mathf.Lerp(L_StickVal, Globals.device.LeftStickY * adjustSpeedGPL, Time.deltaTime * 10f);
                R_StickVal = Mathf.Lerp(R_StickVal, Globals.device.RightStickY * adjustSpeedGPR, Time.deltaTime * 10f);

                // When the saved inv entry for Globals.Player is 0 the torque is negated; any
                // other value applies it with the stick's own sign.
                if (CL.SaveCode.inv[Globals.Player] == 0)
                {
                    Stilt_L.AddRelativeTorque(transform.right * -L_StickVal, ForceMode.VelocityChange);
                    Stilt_R.AddRelativeTorque(transform.right * -R_StickVal, ForceMode.VelocityChange);
                }
                else
                {
                    Stilt_L.AddRelativeTorque(transform.right * L_StickVal, ForceMode.VelocityChange);
                    Stilt_R.AddRelativeTorque(transform.right * R_StickVal, ForceMode.VelocityChange);
                }

            }
            else
            {
                // Mouse Y is scaled by 110 and clamped to [-1, 1] before use, so a delta of 0.005
                // gives 0.55 and anything past about 0.0091 saturates at 1.
                Mousemove = adjustSpeed * Input.GetAxis("Mouse Y");
                // Holding a lift button sets the target to 1, releases the hinge spring and steers
                // that stilt with the mouse; releasing it sets the target to 0 and turns the
                // spring back on, so the mouse moves only stilts whose button is held.
                if (Input.GetKey(KeyCode.Mouse0) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
                {
                    L_LiftTarget = 1;
                    HJ[0].useSpring = false;
                    L_StickVal = Mathf.Lerp(L_StickVal, Mathf.Clamp(Mousemove, -1f, 1f) * adjustSpeedGPL, Time.deltaTime * 5f);
                    if (CL.SaveCode.inv[Globals.Player] == 0)
                    {
                        Stilt_L.AddRelativeTorque(transform.right * -L_StickVal, ForceMode.VelocityChange);
                    }
                    else
                    {
                        Stilt_L.AddRelativeTorque(transform.right * L_StickVal, ForceMode.VelocityChange);
                    }
                }
                else
                {
                    L_LiftTarget = 0;
                    HJ[0].useSpring = true;
                }

                if (Input.GetKey(KeyCode.Mouse1) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
                {
                    R_LiftTarget = 1;
                    HJ[1].useSpring = false;
                    R_StickVal = Mathf.Lerp(R_StickVal, Mathf.Clamp(Mousemove, -1f, 1f) * adjustSpeedGPR, Time.deltaTime * 5f);
                    if (CL.SaveCode.inv[Globals.Player] == 0)
                    {
                        Stilt_R.AddRelativeTorque(transform.right * -R_StickVal, ForceMode.VelocityChange);
                    }
                    else
                    {
                        Stilt_R.AddRelativeTorque(transform.right * R_StickVal, ForceMode.VelocityChange);
                    }
                }
                else
                {
                    R_LiftTarget = 0;
                    HJ[1].useSpring = true;
                }



                if (Stilt_L != null)
                {
                    // W and S tilt only stilts whose feet are touching: with both down each gets
                    // 0.8 of its scale, with one down that stilt gets the full scale, and with
                    // neither nothing is applied. W turns about -transform.right and S about
                    // +transform.right.
                    if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
                    {
                        if (Stilt_L_Foot.GetComponent<CollisionStiltSound>().Colliding && Stilt_R_Foot.GetComponent<CollisionStiltSound>().Colliding)
                        {
                            Stilt_L.AddRelativeTorque(-transform.right * (adjustSpeedGPL * 0.8f), ForceMode.VelocityChange);
                            Stilt_R.AddRelativeTorque(-transform.right * (adjustSpeedGPR * 0.8f), ForceMode.VelocityChange);
                        }
                        else
                        {
                            if (Stilt_L_Foot.GetComponent<CollisionStiltSound>().Colliding)
                            {
                                Stilt_L.AddRelativeTorque(-transform.right * adjustSpeedGPL, ForceMode.VelocityChange);
                            }
                            if (Stilt_R_Foot.GetComponent<CollisionStiltSound>().Colliding)
                            {
                                Stilt_R.AddRelativeTorque(-transform.right * adjustSpeedGPR, ForceMode.VelocityChange);
                            }
                        }
                    }

                    if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
                    {
                        if (Stilt_L_Foot.GetComponent<CollisionStiltSound>().Colliding && Stilt_R_Foot.GetComponent<CollisionStiltSound>().Colliding)
                        {
                            Stilt_L.AddRelativeTorque(transform.right * (adjustSpeedGPL * 0.8f), ForceMode.VelocityChange);
                            Stilt_R.AddRelativeTorque(transform.right * (adjustSpeedGPR * 0.8f), ForceMode.VelocityChange);
                        }
                        else
                        {
                            if (Stilt_L_Foot.GetComponent<CollisionStiltSound>().Colliding)
                            {
                                Stilt_L.AddRelativeTorque(transform.right * adjustSpeedGPL, ForceMode.VelocityChange);
                            }
                            if (Stilt_R_Foot.GetComponent<CollisionStiltSound>().Colliding)
                            {
                                Stilt_R.AddRelativeTorque(transform.right * adjustSpeedGPR, ForceMode.VelocityChange);
                            }
                        }
                    }
                }
            }

        }
        else
        {
            // Outside Playing the strain is cleared and the rocket effects are zeroed, leaving the
            // lift values where they were.
            LStrain = 0;
            RStrain = 0;

            if (Globals.SpecialModeInt == 1)
            {
                RocketPartMain[0].startSpeed = 0;
                RocketPartMain[1].startSpeed = 0;
                RocketPartEm[0].rateOverTime = 0;
                RocketPartEm[1].rateOverTime = 0;
                RocketLight[0].intensity = 0;
                RocketLight[1].intensity = 0;
                RocketSound[0].volume = 0;
                RocketSound[1].volume = 0;
            }
        }

        // Volume is the sum of both strains; pitch adds 0.8 times each stilt's |rotation.x| and a
        // tenth of each lift, so with zero x components and no lift it is 0.
        Audio_strain.volume = LStrain + RStrain;
        Audio_strain.pitch = (Mathf.Abs(Stilt_L.transform.rotation.x) * 0.8f + Mathf.Abs(Stilt_R.transform.rotation.x) * 0.8f) + (L_Lift / 10f) + (R_Lift / 10f);

        // The foot renderers are shown only when the "Options_Debug" preference is 1, checked
        // every physics step.
        if (PlayerPrefs.GetInt("Options_Debug", 0) == 1)
        {
            Stilt_L_Foot.GetComponent<MeshRenderer>().enabled = true;
            Stilt_R_Foot.GetComponent<MeshRenderer>().enabled = true;
        }
        else
        {
            Stilt_L_Foot.GetComponent<MeshRenderer>().enabled = false;
            Stilt_R_Foot.GetComponent<MeshRenderer>().enabled = false;
        }

    }

    /// <summary>
    /// Rumble is computed only on a gamepad with "Options_Vibration" at 1, its default; the sound
    /// at the end runs for any input device.
    /// </summary>
    void Update()
    {
        if (Globals.IsGamepad && PlayerPrefs.GetInt("Options_Vibration", 1) == 1)
        {
            if (!Globals.Pause)
            {
                if (Globals.CurrentState == State.Playing || Globals.CurrentState == State.Lost)
                {
                    // On the first frame a foot touches, its timer is set to that stilt's speed
                    // clamped to 0..15 and then falls by 20 per second, so a landing at 10 units
                    // per second rumbles for half a second.
                    if (Stilt_L_Foot.GetComponent<CollisionStiltSound>().Colliding)
                    {
                        if (vibtimerL == -1)
                        {
                            vibtimerL = Mathf.Clamp(Stilt_L.velocity.magnitude, 0f, 15f);
                        }
                        if (vibtimerL > 0)
                        {
                            vibtimerL -= Time.deltaTime * 20;
                        }
                    }
                    else
                    {
                        vibtimerL = -1f;
                    }

                    if (Stilt_R_Foot.GetComponent<CollisionStiltSound>().Colliding)
                    {
                        if (vibtimerR == -1)
                        {
                            vibtimerR = Mathf.Clamp(Stilt_R.velocity.magnitude, 0f, 15f);
                        }
                        if (vibtimerR > 0)
                        {
                            vibtimerR -= Time.deltaTime * 20;
                        }
                    }
                    else
                    {
                        vibtimerR = -1f;
                    }
                }
                else
                {
                    // In states other than Playing or Lost the foot timers and body rumble are
                    // zeroed every frame.
                    vibtimerL = 0f;
                    vibtimerR = 0f;
                    FellaVib = 0;
                }

                // Body rumble starts from the body's unclamped speed once Colliding is true and
                // decays at the same rate.
                if (Colliding)
                {
                    if (FellaVib == -1)
                    {
                        FellaVib = RB.velocity.magnitude;
                    }
                    if (FellaVib > 0)
                    {
                        FellaVib -= Time.deltaTime * 20;
                    }
                }
                else
                {
                    FellaVib = -1;
                }
            }
            else
            {
                vibtimerL = 0f;
                vibtimerR = 0f;
                FellaVib = 0;
            }

            // Each motor gets its own foot timer plus the shared body value.
            Globals.device.Vibrate(vibtimerL + FellaVib, vibtimerR + FellaVib);
        }

        // This sound follows speed only in Lost or Won: above 5 units per second its volume eases
        // toward speed/30 (0.5 at 15), scaled by AudioMod; otherwise it is silent.
        if (Globals.CurrentState == State.Lost || Globals.CurrentState == State.Won)
        {
            if (RB.velocity.magnitude > 5f)
            {
                Audio_aaaaa.volume = Mathf.Lerp(Audio_aaaaa.volume, RB.velocity.magnitude / 30, Time.deltaTime * 3) * AudioMod;
            }
            else
            {
                Audio_aaaaa.volume = 0;
            }
        }
        else
        {
            Audio_aaaaa.volume = 0;
        }
    }

    void OnCollisionEnter(Collision col)
    {
        // Only the first contact counts until OnCollisionExit clears Colliding, and objects tagged
        // "NoColl" or on layer 17 are ignored.
        if (col.transform.tag != "NoColl" && col.gameObject.layer != 17 && !Colliding)
        {
            // Random.Range with ints excludes the upper bound, so the index covers every clip; the
            // volume is speed/10 times AudioMod, e.g. 0.5 at 5 units per second.
            RandomOww = Random.Range(0, Audio_Oww.Length);
            Audio_Oww[RandomOww].volume = (RB.velocity.magnitude / 10) * AudioMod;
            Audio_Oww[RandomOww].Play();
            ColPoint = col.GetContact(0).point;
            print(this.transform.name + " is colliding with " + col.gameObject.name);
            Colliding = true;
        }
    }

    void OnCollisionExit(Collision col)
    {
        // Any exit clears the flag, whichever collider it came from.
        Colliding = false;
    }

    void OnTriggerEnter(Collider col)
    {
        // Death or water sets Lost only from Playing, so a won run stays won, but the camera is
        // stopped in either case.
        if (col.tag == "Death" || col.tag == "Water")
        {
            if (Globals.CurrentState == State.Playing)
            {
                Globals.CurrentState = State.Lost;
            }
            CL.StopCam = true;
        }
        // The camera gets the zone's child 0 local position only when it differs from the current
        // target, so re-entering the same zone does nothing.
        if (col.tag == "CamZone" && CL.CamPivot.GetComponent<SmoothFollow>().CamPos != col.transform.GetChild(0).transform.localPosition)
        {
            print("camzone: "+col.transform.GetChild(0).transform.localPosition);
            CL.CamPivot.GetComponent<SmoothFollow>().NewCamPos(col.transform.GetChild(0).transform.localPosition);
        }
        if (col.tag == "Water")
        {
            // Zeroing AudioMod mutes hit sounds, the speed-based sound in Update and strain decay
            // until NewStart sets it back to 1.
            AudioMod = 0;
        }
        if (col.tag == "AudioTrigger")
        {
            col.GetComponent<AudioTrigger>().PlayAudio();
        }
        if (col.tag == "Car")
        {
            if (Globals.CurrentState == State.Playing)
            {
                Globals.CurrentState = State.Lost;
            }
            // A car hit frees all Rigidbody constraints and throws the body with an impulse whose
            // y part is at least 400 and under 700, with random sideways parts, then plays the
            // car's own AudioSource.
            RB.constraints = RigidbodyConstraints.None;
            RB.AddForce(new Vector3(Random.Range(100, -100), Random.Range(400, 700), Random.Range(100, -100)), ForceMode.Impulse);
            col.GetComponent<AudioSource>().Play();
        }
    }

    void OnTriggerStay(Collider col)
    {
        if (col.tag == "Car") // Keep fella spinning while hit by car
        {
            // The sign of the large x torque follows the sign of the rotation's x component.
            if (transform.rotation.x > 0)
            {
                RB.AddTorque(new Vector3(1000000, 100f, 100f));
            }
            else
            {
                RB.AddTorque(new Vector3(-1000000, 100f, 100f));
            }
        }
    }

    void OnGUI()
    {
        // The rotation line shows the quaternion's x component times 180, rounded, which is not an
        // Euler angle.
        if (PlayerPrefs.GetInt("Options_Debug", 0) == 1)
        {
            GUI.Box(new Rect(5, 60, 200, 340), "");
            GUI.Label(new Rect(10, 60, 300, 20), "DEBUG INFO (Ctrl+H to toggle)");
            GUI.Label(new Rect(10, 80, 300, 20), "Current mode: " + Globals.CurrentMode);
            GUI.Label(new Rect(10, 100, 300, 20), "Current state: " + Globals.CurrentState);
            GUI.Label(new Rect(10, 120, 300, 20), "Distance: " + CL.distance);
            GUI.Label(new Rect(10, 140, 200, 20), "Fella Rotation: " + Mathf.Round(transform.rotation.x * 180));
            GUI.Label(new Rect(10, 160, 200, 20), "Fella Speed: " + Velocity);
            GUI.Label(new Rect(10, 180, 200, 20), "Time Scale: " + Time.timeScale);
            GUI.Label(new Rect(10, 220, 200, 20), "Stilt L Colliding: " + Stilt_L_Foot.GetComponent<CollisionStiltSound>().Colliding);
            GUI.Label(new Rect(10, 240, 200, 20), "Stilt R Colliding: " + Stilt_R_Foot.GetComponent<CollisionStiltSound>().Colliding);
            GUI.Label(new Rect(10, 280, 200, 20), "Using Gamepad: " + Globals.IsGamepad);
            GUI.Label(new Rect(10, 300, 200, 20), "Mousemove: " + Mousemove);
            GUI.Label(new Rect(10, 320, 200, 20), "L Lift: " + L_Lift);
            GUI.Label(new Rect(10, 340, 200, 20), "R Lift: " + R_Lift);
        }
    }
}
