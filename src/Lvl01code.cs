/*
 * Runs the first level's controls tutorial, choosing a gamepad path or a mouse-and-keyboard path
 * in Start from Globals.IsGamepad. Each Update moves on-screen device models to mirror live input,
 * and the branch for the current TutStep marks that step's goals in TutBool through TutBoolTrue.
 * FixedUpdate adds to TutTimer while every goal is met, then calls NextTutStep, which swaps the
 * instruction texts; some steps instead advance on a button release. SkipTutorial hands control to
 * CurrentLevel and sets State.Intro, after which Update only drags the start line and toggles the
 * control hint sections.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using InControl;

public class Lvl01code : MonoBehaviour {
	
	private CurrentLevel CL;
	private GameObject controls;
	private GameObject controlsMKB;
	private GameObject bluezone;
	
	public GameObject StartLine;
	
	public GameObject[] GP_TutTextUp;
	public GameObject[] GP_TutTextDown;
	
	public GameObject[] KB_TutTextUp;
	public GameObject[] KB_TutTextDown;
	
	/// <summary>
	/// Current tutorial step. It also indexes the TutText arrays directly, so each array needs an
	/// element for every step reached: 0 to 6 on gamepad, 0 to 8 on keyboard.
	/// </summary>
	private int TutStep;
	/// <summary>
	/// Seconds counted in FixedUpdate while all goals of the step are met; passing 1 moves to the
	/// next step.
	/// </summary>
	private float TutTimer;
	/// <summary>
	/// Eases from 0 toward 1 after each step change and serves as the Lerp factor for the device
	/// model rotations.
	/// </summary>
	private float TutAnimTimer;
	
	/// <summary>
	/// Goal flags for the current step, sized 2 for gamepad and 4 for keyboard, and cleared by
	/// NextTutStep.
	/// </summary>
	private bool[] TutBool;
	
	private AudioSource Beep1;
	private AudioSource Beep2;
	
	/// <summary>
	/// 1 selects the gamepad branches, 2 the keyboard branches.
	/// </summary>
	private int TutVer;
	
	public GameObject TutorialScene_Gamepad;
	public GameObject TutorialScene_KB;
	
	//gamepadtut
	private GameObject Gamepad;
	private GameObject LStick;
	private GameObject LT;
	private GameObject RStick;
	private GameObject RT;
	
	private Color GrayCol;
	private Color RedCol;
	
	//kbtut
	private GameObject Mouse;
	private GameObject LMB;
	private GameObject RMB;
	
	private float MouseZval; //gets value of -1 to 1
	
	private float LSadjust;
	private float RSadjust;
	
	private float LMBval; //0.1 if pressed, else 0
	private float RMBval;
	
	/// <summary>
	/// Rest positions of the mouse button models, captured in Start so the pressed offset is
	/// applied relative to them.
	/// </summary>
	private Vector3 LMBdef;
	private Vector3 RMBdef;
	
	private GameObject Key_W;
	private GameObject Key_A;
	private GameObject Key_S;
	private GameObject Key_D;
	
	private GameObject LStilt;
	private GameObject RStilt;
	
	private GameObject BlockCube;
	
	void Start () {
		
		CL = GameObject.Find ("LevelStuff").GetComponent<CurrentLevel>();
		controls = GameObject.Find ("Section-Gamepad");
		controlsMKB = GameObject.Find ("Section-Keyboard");
		Beep1 = GameObject.Find("Beep1").GetComponent<AudioSource>();
		Beep2 = GameObject.Find("Beep2").GetComponent<AudioSource>();
		
		
		GrayCol = new Color(0.44f, 0.44f, 0.44f);
		RedCol = new Color(1f, 0.2f, 0.2f);
		
		// Only the chosen device's objects are looked up; the other device's fields stay null,
		// which is why Update branches on TutVer before touching them.
		if (Globals.IsGamepad) {
			print("Running Gamepad tutorial");
			TutorialScene_Gamepad.SetActive(true);
			TutorialScene_KB.SetActive(false);
			
			Gamepad = GameObject.Find ("Gamepad");
			LStick = GameObject.Find ("L-Stick");
			LT = GameObject.Find ("LT");
			RStick = GameObject.Find ("R-Stick");
			RT = GameObject.Find ("RT");
			
			LStilt = LStick.transform.GetChild(0).gameObject;
			RStilt = RStick.transform.GetChild(0).gameObject;
			LStilt.SetActive(false);
			RStilt.SetActive(false);
			
			TutBool = new bool[2];

			TutVer = 1;
		} else {
			print("Running M+KB tutorial");
			TutorialScene_KB.SetActive(true);
			TutorialScene_Gamepad.SetActive(false);
			
			Mouse = GameObject.Find ("Mouse");
			LMB = GameObject.Find ("LMB");
			RMB = GameObject.Find ("RMB");
			LMBdef = LMB.transform.localPosition;
			RMBdef = RMB.transform.localPosition;
			
			Key_W = GameObject.Find ("Key_W");
			Key_A = GameObject.Find ("Key_A");
			Key_S = GameObject.Find ("Key_S");
			Key_D = GameObject.Find ("Key_D");
			
			LStilt = GameObject.Find ("Stilt-L-MKB");
			RStilt = GameObject.Find ("Stilt-R-MKB");
			LStilt.SetActive(false);
			RStilt.SetActive(false);
			TutBool = new bool[4];
			
			TutVer = 2;
		}
		
		
		// Any nonzero special mode loads build index 2 straight away instead of running the
		// tutorial.
		if (Globals.SpecialModeInt != 0) {
			SceneManager.LoadScene(2,LoadSceneMode.Single);
		}
		
		// State.Other is the state Update treats as the tutorial running.
		Globals.CurrentState = State.Other;
		// Removes the player object during the tutorial; Update also destroys any Fella that
		// exists while the state is Other.
		Destroy(CL.Fella);
	}
	
	/// <summary>
	/// Advances one step, clears the goals and both timers, plays this object's AudioSource, hides
	/// every instruction text and shows the up and down pair for the new step.
	/// </summary>
	private void NextTutStep() {
		TutStep = TutStep + 1;
		for (int i = 0; i < TutBool.Length; i++) {
			TutBool[i] = false;
		}
		TutTimer = 0f;
		TutAnimTimer = 0f;
		
		GetComponent<AudioSource>().Play ();
		
		if (TutVer == 1) {
			foreach (GameObject tut in GP_TutTextUp) {
				tut.SetActive(false);
			}
			foreach (GameObject tut in GP_TutTextDown) {
				tut.SetActive(false);
			}
			GP_TutTextUp[TutStep].SetActive(true);
			GP_TutTextDown[TutStep].SetActive(true);
		} else {
			foreach (GameObject tut in KB_TutTextUp) {
				tut.SetActive(false);
			}
			foreach (GameObject tut in KB_TutTextDown) {
				tut.SetActive(false);
			}
			// Returns both stilts to the 180 degree rest angle that Update also uses when no
			// button is held.
			LStilt.transform.localEulerAngles = new Vector3(180,0,0);
			RStilt.transform.localEulerAngles = new Vector3(180,0,0);
			KB_TutTextUp[TutStep].SetActive(true);
			KB_TutTextDown[TutStep].SetActive(true);
		}
	}
	
	/// <summary>
	/// Sets the goal and beeps only the first time, so holding or repeating an input within a step
	/// beeps once.
	/// </summary>
	private void TutBoolTrue (int i) {
		if (!TutBool[i]) {
			TutBool[i] = true; 
			Beep1.Play ();
		}
	}
	
	/// <summary>
	/// Leaves the tutorial: hides both tutorial scenes, starts the level, resets the camera pivot
	/// rotation and attempts, and switches to State.Intro so the tutorial branch of Update stops
	/// running.
	/// </summary>
	public void SkipTutorial () {
		TutorialScene_Gamepad.SetActive(false);
		TutorialScene_KB.SetActive(false);
		
		CL.StartLevel();
		CL.CamPivot.transform.localEulerAngles = new Vector3(0,0,0);
		CL.attempts = 0;
		Globals.CurrentState = State.Intro;
	}
	
	void Update () {
		if (Globals.CurrentState == State.Other) {
			if(CL.Fella!= null) {
				Destroy(CL.Fella);
			}
			// R or the fourth action button skips the tutorial at any step.
			if (Input.GetKeyDown(KeyCode.R) || Globals.device.Action4.WasPressed) {
				SkipTutorial ();
			}
			// Holding L or pressing the third action button changes to scene 1 through
			// CurrentLevel.
			if (Input.GetKey(KeyCode.L) || Globals.device.Action3.WasPressed) {
				CL.ChangeScene(1);
			}
			
			
			if(TutVer == 1) {//gamepad tutorial
				// Stick Y maps to a tilt of up to 20 degrees; Y of 1 gives -20.
				LStick.transform.localEulerAngles = new Vector3(-Globals.device.LeftStick.Y*20,0,0);
				RStick.transform.localEulerAngles = new Vector3(-Globals.device.RightStick.Y*20,0,0);
				
				// Triggers rest at -90 and rotate to -110 at full press.
				LT.transform.localEulerAngles = new Vector3(-90 - Globals.device.LeftTrigger.Value*20,0,0);
				RT.transform.localEulerAngles = new Vector3(-90 - Globals.device.RightTrigger.Value*20,0,0);
				
				// Stilt height runs from -0.91 unpressed to -0.51 at full trigger.
				LStilt.transform.localPosition = new Vector3(0,-0.91f +Globals.device.LeftTrigger.Value * 0.4f,0);
				RStilt.transform.localPosition = new Vector3(0,-0.91f +Globals.device.RightTrigger.Value * 0.4f,0);
				
				if (TutStep == 0) { //"press a button"
					// Advances when the button is released, not when pressed.
					if (Globals.device.Action1.WasReleased) {
						NextTutStep ();
					}
				} else if (TutStep == 1) { //"hold 2 buttons"
					//rotation animation
					Gamepad.transform.eulerAngles = new Vector3(Mathf.Lerp(0,90,TutAnimTimer),0,0);
					// WasPressed fires only on the press frame, and the goal stays latched; the
					// model is red until its goal is met, then gray.
					if (Globals.device.LeftTrigger.WasPressed && !TutBool[0]) {
						TutBoolTrue(0);
					}
					if (Globals.device.RightTrigger.WasPressed && !TutBool[1]) {
						TutBoolTrue(1);
					}
					if(!TutBool[0]) {
						(LT.GetComponent<MeshRenderer>()).material.color = RedCol;
					} else {
						(LT.GetComponent<MeshRenderer>()).material.color = GrayCol;
					}
					if(!TutBool[1]) {
						(RT.GetComponent<MeshRenderer>()).material.color = RedCol;
					} else {
						(RT.GetComponent<MeshRenderer>()).material.color = GrayCol;
					}
					
				} else if (TutStep == 2) { //"move  both sticks outward"
					//rotation animation
					Gamepad.transform.eulerAngles = new Vector3(Mathf.Lerp(90,0,TutAnimTimer),0,0);
					// A stick Y above 0.5 counts, and the goal stays met after the stick returns.
					if (Globals.device.LeftStick.Y > 0.5f && !TutBool[0]) {
						TutBoolTrue(0);
					}
					if (Globals.device.RightStick.Y > 0.5f && !TutBool[1]) {
						TutBoolTrue(1);
					}
					if(!TutBool[0]) {
						(LStick.GetComponent<MeshRenderer>()).material.color = RedCol;
					} else {
						(LStick.GetComponent<MeshRenderer>()).material.color = GrayCol;
					}
					if(!TutBool[1]) {
						(RStick.GetComponent<MeshRenderer>()).material.color = RedCol;
					} else {
						(RStick.GetComponent<MeshRenderer>()).material.color = GrayCol;
					}
					
				} else if (TutStep == 3) { //"you can rotate using sticks"
					// Stilts are shown from this step on; this step has no goals, so only a button
					// release advances it.
					LStilt.SetActive(true);
					RStilt.SetActive(true);
					if (Globals.device.Action1.WasReleased) {
						NextTutStep ();
					}
				} else if (TutStep == 4) { //"hold both triggers to angle outward"
					if(Globals.device.LeftTrigger.WasPressed && !TutBool[0]) {
						TutBoolTrue (0);
					}
					if (Globals.device.RightTrigger.WasPressed && !TutBool[1]) {
						TutBoolTrue (1);
					}
					if(!TutBool[0]) {
						(LT.GetComponent<MeshRenderer>()).material.color = RedCol;
					} else {
						(LT.GetComponent<MeshRenderer>()).material.color = GrayCol;
					}
					if(!TutBool[1]) {
						(RT.GetComponent<MeshRenderer>()).material.color = RedCol;
					} else {
						(RT.GetComponent<MeshRenderer>()).material.color = GrayCol;
					}
				} else if (TutStep == 5) { //"move both sticks outwards to rotate"
					if (Globals.device.LeftStick.Y > 0.5f && !TutBool[0]) {
						TutBoolTrue(0);
					}
					if (Globals.device.RightStick.Y > 0.5f && !TutBool[1]) {
						TutBoolTrue(1);
					}
					if(!TutBool[0]) {
						(LStick.GetComponent<MeshRenderer>()).material.color = RedCol;
					} else {
						(LStick.GetComponent<MeshRenderer>()).material.color = GrayCol;
					}
					if(!TutBool[1]) {
						(RStick.GetComponent<MeshRenderer>()).material.color = RedCol;
					} else {
						(RStick.GetComponent<MeshRenderer>()).material.color = GrayCol;
					}
				} else if (TutStep == 6) { //"press a to start"
					// The last gamepad step starts the level.
					if (Globals.device.Action1.WasReleased) {
						SkipTutorial ();
					}
				}
			} else if (TutVer == 2) {//mouse&kb tutorial
				// Negated vertical mouse movement, clamped; a Mouse Y of 0.3 gives -0.3.
				MouseZval = Mathf.Clamp(-Input.GetAxis("Mouse Y"),-1,1);
				
				// Left mouse, A or Left arrow counts as the left press; LMBval drives the stilt
				// lift and the step 6 check.
				if(Input.GetMouseButton(0) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) {
					LMBval = 0.1f;
				} else {
					LMBval = 0;
				}
				if(Input.GetMouseButton(1) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) {
					RMBval = 0.1f;
				} else {
					RMBval = 0;
				}
				// The mouse model's z follows MouseZval, so later checks of z beyond 0.5 mean a
				// fast vertical mouse move this frame.
				Mouse.transform.localPosition = new Vector3(-2.4f,0,MouseZval);
				
				if(Input.GetMouseButton(0)) {
					// Only real mouse buttons press the button models in by 0.1; the keys do not.
					LMB.transform.localPosition = new Vector3(LMBdef.x,LMBdef.y,LMBdef.z-0.1f);
				} else {
					LMB.transform.localPosition = new Vector3(LMBdef.x,LMBdef.y,LMBdef.z);
				}
				if(Input.GetMouseButton(1)) {
					RMB.transform.localPosition = new Vector3(RMBdef.x,RMBdef.y,RMBdef.z-0.1f);
				} else {
					RMB.transform.localPosition = new Vector3(RMBdef.x,RMBdef.y,RMBdef.z);
				}
				
				//change key positions while pressed
				//W:
				if(Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)) {
					// A held key drops 0.2 below its rest height.
					Key_W.transform.localPosition = new Vector3(2.4f,-0.2f,0);
				} else {
					Key_W.transform.localPosition = new Vector3(2.4f,0,0);
				}
				//A:
				if(Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) {
					Key_A.transform.localPosition = new Vector3(3.2f,-0.2f,0.8f);
				} else {
					Key_A.transform.localPosition = new Vector3(3.2f,0,0.8f);
				}
				//S:
				if(Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow)) {
					Key_S.transform.localPosition = new Vector3(2.4f,-0.2f,0.8f);
				} else {
					Key_S.transform.localPosition = new Vector3(2.4f,0,0.8f);
				}
				//D:
				if(Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) {
					Key_D.transform.localPosition = new Vector3(1.6f,-0.2f,0.8f);
				} else {
					Key_D.transform.localPosition = new Vector3(1.6f,0,0.8f);
				}
				
				//animate feets:
				LStilt.transform.localPosition = new Vector3(0,LMBval*10,0); //grab
				RStilt.transform.localPosition = new Vector3(0,RMBval*10,0);
				
				if(Input.GetMouseButton(0) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) { //angle
					// Tilt is 180 plus 30 times MouseZval, clamped to 150 to 210; MouseZval 0.5
					// gives 195.
					LStilt.transform.localEulerAngles = new Vector3(Mathf.Clamp(180+MouseZval*30,150,210),0,0);
				} else {
					LStilt.transform.localEulerAngles = new Vector3(180,0,0);
				}
				if(Input.GetMouseButton(1) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) {
					RStilt.transform.localEulerAngles = new Vector3(Mathf.Clamp(180+MouseZval*30,150,210),0,0);
				} else {
					RStilt.transform.localEulerAngles = new Vector3(180,0,0);
				}
				
				
				if (TutStep == 0) { //"press spacebar"
					// Advances when Space is released.
					if (Input.GetKeyUp(KeyCode.Space)) {
						NextTutStep ();
					}
				} else if (TutStep == 1) { //"hold mouse button"
					//rotation animation
					Mouse.transform.eulerAngles = new Vector3(Mathf.Lerp(-90,-75,TutAnimTimer),0,0);
					if (Input.GetMouseButtonDown(0) && !TutBool[0]) {
						TutBoolTrue(0);
					}
					if (Input.GetMouseButtonDown(1) && !TutBool[1]) {
						TutBoolTrue(1);
					}
					// A flick of the mouse model beyond 0.5 either way sets goal 2.
					if (Mathf.Abs(Mouse.transform.localPosition.z) > 0.5f && !TutBool[2]) {
						TutBoolTrue(2);
					}
					// Goal 3 is set at once, so this step needs only the other three goals.
					TutBoolTrue(3);
					
				} else if (TutStep == 2) { //"hold 4 keys"
					//rotation animation
					Mouse.transform.eulerAngles = new Vector3(Mathf.Lerp(-75,-90,TutAnimTimer),0,0);
					// Either the letter key or its arrow key sets the same goal.
					if ((Input.GetKeyDown(KeyCode.W) && !TutBool[0]) || (Input.GetKeyDown(KeyCode.UpArrow) && !TutBool[0])) {
						TutBoolTrue(0);
					}
					if ((Input.GetKeyDown(KeyCode.S) && !TutBool[1]) || (Input.GetKeyDown(KeyCode.DownArrow) && !TutBool[1])) {
						TutBoolTrue(1);
					}
					if ((Input.GetKeyDown(KeyCode.A) && !TutBool[2]) || (Input.GetKeyDown(KeyCode.LeftArrow) && !TutBool[2])) {
						TutBoolTrue(2);
					}
					if ((Input.GetKeyDown(KeyCode.D) && !TutBool[3]) || (Input.GetKeyDown(KeyCode.RightArrow) && !TutBool[3])) {
						TutBoolTrue(3);
					}
					
				} else if (TutStep == 3) { //"you can rotate using buttons"
					// Stilts are shown from this step on; Space release advances.
					LStilt.SetActive(true);
					RStilt.SetActive(true);
					if (Input.GetKeyUp(KeyCode.Space)) {
						NextTutStep ();
					}
				} else if (TutStep == 4) { //"hold both triggers to angle outward"
					// A left click fills goals 0 and 1 and a right click fills 2 and 3, so both
					// buttons complete the four-goal step.
					if(Input.GetMouseButtonDown(0) && !TutBool[0]) {
						TutBoolTrue (0);
						TutBoolTrue (1);
					}
					if(Input.GetMouseButtonDown(1) && !TutBool[2]) {
						TutBoolTrue (2);
						TutBoolTrue (3);
					}
				} else if (TutStep == 5) { //"A+D angle outwards"
					// A or Left fills goals 0 and 2; D or Right fills 1 and 3.
					if((Input.GetKeyDown(KeyCode.A) && !TutBool[2]) || ((Input.GetKeyDown(KeyCode.LeftArrow) && !TutBool[2]))) {
						TutBoolTrue (0);
						TutBoolTrue (2);
					}
					if((Input.GetKeyDown(KeyCode.D) && !TutBool[3]) || ((Input.GetKeyDown(KeyCode.RightArrow) && !TutBool[3]))) {
						TutBoolTrue (1);
						TutBoolTrue (3);
					}
				} else if (TutStep == 6) { //"hold and flick mouse"
					// Needs the button held and a flick in the same frame.
					if(LMBval == 0.1f && Mathf.Abs(Mouse.transform.localPosition.z) > 0.5f && !TutBool[2]) {
						TutBoolTrue (0);
						TutBoolTrue (2);
					}
					if(RMBval == 0.1f && Mathf.Abs(Mouse.transform.localPosition.z) > 0.5f && !TutBool[3]) {
						TutBoolTrue (1);
						TutBoolTrue (3);
					}
				} else if (TutStep == 7) { //"hold both buttons to angle outward"
					// W or Up fills goals 0 and 2; S or Down fills 1 and 3.
					if((Input.GetKeyDown(KeyCode.W) && !TutBool[2]) || ((Input.GetKeyDown(KeyCode.UpArrow) && !TutBool[2]))) {
						TutBoolTrue (0);
						TutBoolTrue (2);
					}
					if((Input.GetKeyDown(KeyCode.S) && !TutBool[3])  || ((Input.GetKeyDown(KeyCode.DownArrow) && !TutBool[3]))) {
						TutBoolTrue (1);
						TutBoolTrue (3);
					}
				} else if (TutStep == 8) { //'press spacebar'
					// The last keyboard step starts the level on Space release.
					if (Input.GetKeyUp(KeyCode.Space)) {
						SkipTutorial ();
					}
				}
			}
		} else if (Globals.CurrentState != State.Other && Globals.CurrentState != State.Autolauncher && Globals.CurrentState != State.Startline) {
			if (Globals.CurrentState == State.Playing) {
				// Start line z follows Fella clamped between 8 and the line's own z, so it only
				// moves back: line at 20 and Fella at 15 gives 15; Fella later at 18 keeps 15;
				// Fella at 5 gives 8.
				StartLine.transform.position = new Vector3(StartLine.transform.position.x, StartLine.transform.position.y, Mathf.Clamp(CL.Fella.transform.position.z, 8, StartLine.transform.position.z));
			}
		}
		
		// Both hint sections hide during the tutorial and autolauncher; otherwise only the active
		// device's section shows.
		if (Globals.CurrentState == State.Other || Globals.CurrentState == State.Autolauncher) {
			controls.SetActive(false);
			controlsMKB.SetActive(false);
		} else {
			if (Globals.IsGamepad) {
				controls.SetActive(true);
				controlsMKB.SetActive(false);
			} else {
				controls.SetActive(false);
				controlsMKB.SetActive(true);
			}
			
		}
	}
	
	void FixedUpdate () {
		if(TutAnimTimer < 1) {
			// Adds six times the step time minus 9 percent of the current value; with a 0.02 step
			// it goes 0, 0.12, about 0.229, easing up until it is held at 1.
			TutAnimTimer += (Time.deltaTime * 6) - TutAnimTimer*0.09f;
		} else {
			TutAnimTimer = 1;
		}
		// The timer runs only while every goal of the step is set; steps without goals never fill
		// it and wait for a button release.
		if(TutBool.Length == 2) {
			if (TutBool[0] && TutBool[1]) {
				TutTimer += Time.deltaTime;
			}
		}
		if(TutBool.Length == 3) {
			if (TutBool[0] && TutBool[1] && TutBool[2]) {
				TutTimer += Time.deltaTime;
			}
		}
		if(TutBool.Length == 4) {
			if (TutBool[0] && TutBool[1] && TutBool[2] && TutBool[3]) {
				TutTimer += Time.deltaTime;
			}
		}
		
		// After just over a second with all goals met, moves to the next step.
		if (TutTimer > 1f) {
			NextTutStep();
		}
	}
}
