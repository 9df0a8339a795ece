/*
 * Drives a camera rig: this object is a pivot whose first child carries the Camera, and its parent
 * carries a CurrentLevel. Each physics tick rebuilds the target offset from three floats, sets
 * depth of field from the camera's distance, applies ctrl-key nudges, then branches on
 * Globals.CurrentState: intro orbits, playing and startline blend in and follow CL.Fella, won
 * widens the FOV while spinning. The intro blend and the orbit share state: On_Menu zeroes
 * IntroTimer and On_Play zeroes rotTimer. NewCamPos and ResetCam move the offset and restart its
 * blend.
 */
using UnityEngine;
using InControl;
using UnityEngine.SceneManagement;
using UnityEngine.PostProcessing;

public class SmoothFollow : MonoBehaviour{
    private CurrentLevel CL;
    private float rotTimer;
    public float speed;
    private float distanceToTarget;
    private float camDistanceToTarget;
    public Vector3 CamIntroRot;
    public Vector3 CamPos;
    public Vector3 CamPosDefault;
    private float CamPosX;
    private float CamPosY;
    private float CamPosZ;
    private float IntroTimer;
    private float newcamtimer;
    private float FOVother;
    public float CustomDist;
    public float FOVPlay = 50;
    public PostProcessingProfile PPP; //post processing stack stoof
    private DepthOfFieldModel.Settings DOF;

    void Start()
    {
        CL = transform.parent.GetComponent<CurrentLevel>();
        // Snapshot of the inspector offset, taken before anything edits the floats, so ResetCam
        // and ctrl+U can return to it.
        CamPosDefault = CamPos;
        CamPosX = CamPos.x;
        CamPosY = CamPos.y;
        CamPosZ = CamPos.z;

        // Scene build index 1 skips the 45 degree setup here and the orbit in On_Menu.
        if(SceneManager.GetActiveScene().buildIndex != 1)
        {
            transform.eulerAngles = new Vector3(0, 45, 0);
            transform.GetChild(0).localPosition = new Vector3(transform.GetChild(0).localPosition.x,transform.GetChild(0).localPosition.y, transform.GetChild(0).localPosition.x);
            transform.GetChild(0).localEulerAngles = new Vector3(transform.GetChild(0).localEulerAngles.x,-135, 0);
        }

        // Starting FOV for the intro blend in On_Play.
        FOVother = transform.GetChild(0).GetComponent<Camera>().fieldOfView; //get preconfigured FOV for cam change

        if(CustomDist != 0)
        {
            camDistanceToTarget = CustomDist;
        }
        else
        {
            camDistanceToTarget = transform.GetChild(0).position.x * .5f;//distance from camera to target (distance transform forward)
        }
        DOF = PPP.depthOfField.settings;//get dof settings
    }
    public void NewCamPos(Vector3 vec)
    {
        
        CamPosX = vec.x;
        CamPosY = vec.y;
        CamPosZ = vec.z;
        newcamtimer = 0;
    }
    public void ResetCam()
    {
        print("resetting cam");
        CamPosX = CamPosDefault.x;
        CamPosY = CamPosDefault.y;
        CamPosZ = CamPosDefault.z;
        newcamtimer = 0;
    }

    void FixedUpdate()
    {
        // CamPos is rebuilt from the floats every tick, so outside writes to it are lost;
        // NewCamPos is the way to change it.
        CamPos = new Vector3(CamPosX,CamPosY,CamPosZ);

        DOF.focusDistance = camDistanceToTarget; //change dof to distance
        // Aperture narrows as distance grows: distance 10 gives 0.3, and from 38 onward the clamp
        // holds it at 0.02.
        DOF.aperture = Mathf.Clamp((-camDistanceToTarget * 0.01f) + 0.4f, 0.02f, 0.4f); //change aperture to distance
        PPP.depthOfField.settings = DOF; //apply dof settings

        if (Input.GetKey("left ctrl") && Input.GetKey(KeyCode.Comma))
        {
            CamPosZ -= 2 * Time.deltaTime;
        }
        if (Input.GetKey("left ctrl") && Input.GetKey(KeyCode.Minus))
        {
            CamPosZ += 2 * Time.deltaTime;
        }
        if (Input.GetKey("left ctrl") && Input.GetKey(KeyCode.K))
        {
            CamPosX -= 2 * Time.deltaTime;
        }
        if (Input.GetKey("left ctrl") && Input.GetKey(KeyCode.Period))
        {
            CamPosX += 2 * Time.deltaTime;
        }
        if (Input.GetKey("left ctrl") && Input.GetKey(KeyCode.J))
        {
            CamPosY += 2 * Time.deltaTime;
        }
        if (Input.GetKey("left ctrl") && Input.GetKey(KeyCode.M))
        {
            CamPosY -= 2 * Time.deltaTime;
        }
        // Resets the floats but not newcamtimer, so the blend back keeps its current rate.
        if (Input.GetKey("left ctrl") && Input.GetKeyUp(KeyCode.U))
        {
            CamPosX = CamPosDefault.x;
            CamPosY = CamPosDefault.y;
            CamPosZ = CamPosDefault.z;
        }

        if(Globals.CurrentState == State.Playing)
        {
            On_Play();
        }
        else if(Globals.CurrentState == State.Intro)
        {
            On_Menu();
        }
        else if(Globals.CurrentState == State.Startline)
        {
            On_Play();
        }
        else if(Globals.CurrentState == State.Won)
        {
            On_Win();
        }
    }

    void On_Menu()
    {
        IntroTimer = 0;

        if(SceneManager.GetActiveScene().buildIndex != 1)
        {
            // Angle grows with time spent in the menu: CamIntroRot.y 10 after 3 seconds gives 75
            // degrees.
            transform.eulerAngles = new Vector3(0, 45 + CamIntroRot.y * rotTimer, 0);
            rotTimer += Time.deltaTime;
            // In the menu, focus is on the pivot itself.
            camDistanceToTarget = Vector3.Distance(transform.GetChild(0).position, transform.position);
        }
    }

    void On_Play()
    {
        rotTimer = 0;

        if (IntroTimer < 1)
        {
            // Rises by a fifth per second, so the blend takes about five seconds; lerping from the
            // current pose with a growing factor makes it settle faster than linear.
            IntroTimer += Time.deltaTime/5;
            // Forces the default offset during the intro, so a pending NewCamPos target applies
            // only after it.
            CamPos = CamPosDefault;
            transform.localRotation = Quaternion.Lerp(transform.localRotation, new Quaternion(0f, 0f, 0f, 1f), IntroTimer);
            transform.GetChild(0).localPosition = Vector3.Lerp(transform.GetChild(0).localPosition, CamPos, IntroTimer);
            transform.GetChild(0).GetComponent<Camera>().fieldOfView = Mathf.Lerp(FOVother, FOVPlay, IntroTimer);//camera fov change
        }
        else
        {
            IntroTimer = 1;
            transform.eulerAngles = new Vector3(0, 0, 0);

            // Blending stops once the child reaches CamPos; newcamtimer gains a quarter per second
            // and caps at 1.
            if(CamPos != transform.GetChild(0).localPosition)
            {
                if(newcamtimer < 1)
                {
                    newcamtimer += Time.deltaTime/4;
                }
                else
                {
                    newcamtimer = 1;
                }
                transform.GetChild(0).localPosition = Vector3.Lerp(transform.GetChild(0).localPosition, CamPos, newcamtimer);
                transform.GetChild(0).GetComponent<Camera>().fieldOfView = FOVPlay;//camera fov change
            }
        }

        if(CL.Fella != null)
        {
            camDistanceToTarget = Vector3.Distance(transform.GetChild(0).position, CL.Fella.transform.position); //updating dof
            distanceToTarget = Vector3.Distance(transform.position, CL.Fella.transform.position) / 300;
            // Factor mixes frame time with distance so a far target is caught faster: speed 5 at a
            // 0.02 step plus 30 units away gives 0.1 + 0.1 = 0.2; Mathf.Lerp clamps factors above
            // 1.
            transform.position = new Vector3(Mathf.Lerp(transform.position.x, CL.Fella.transform.position.x, Time.deltaTime * speed + distanceToTarget), Mathf.Lerp(transform.position.y, CL.Fella.transform.position.y, Time.deltaTime * speed + distanceToTarget), Mathf.Lerp(transform.position.z, CL.Fella.transform.position.z, Time.deltaTime * speed + distanceToTarget));
        }
    }

    void On_Win()
    {
        // Overwrites the intro's starting FOV, so a later On_Play blends from 80.
        FOVother = 80;

        if (IntroTimer > 0)
        {
            // Falls by a tenth per second, moving FOV from FOVPlay to 80 over about ten seconds.
            IntroTimer -= Time.deltaTime/10;
            transform.GetChild(0).GetComponent<Camera>().fieldOfView = Mathf.Lerp(FOVother, FOVPlay, IntroTimer);//camera fov change
        }

        // No 45 degree offset here, and rotTimer continues from wherever On_Menu left it.
        transform.eulerAngles = new Vector3(0, CamIntroRot.y * rotTimer, 0);
        rotTimer += Time.deltaTime;
    }
}
