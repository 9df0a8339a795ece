/*
 * Drives one level scene. Start reads globals and save data, finds scene objects by name, applies
 * the active special mode's level tweaks and fetches the matching leaderboard. Update then runs a
 * state machine over Globals.CurrentState, moving from Prerun through Startline and Playing to
 * Lost or Won, and routes restart, pause, skip and hold-to-confirm input for each Mode. StartLevel
 * and NewFella respawn the player and reset tagged objects for every attempt, while Win saves
 * times, unlocks clothing and achievements and uploads scores. Every scene change in this class
 * goes through ChangeScene, which creates its fade object once, and NextLevel, which its
 * levelfinished flag lets act once per scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.UI;
using InControl;
using UnityEngine.Video;
using System.Linq;
using System.IO;
using Steamworks;
using LapinerTools.Steam.UI;

/// <summary>
/// Start fetches SaveCode and GameUI with GetComponent, so both must sit on this same object, and
/// its first child is switched on at load.
/// </summary>
public class CurrentLevel : MonoBehaviour
{
	public GameObject CamPivot;
	public GameObject Fella;
	public StiltCode SC;
	public Transform StartPos;
	public GameObject[] ResetObjs;
	/// <summary>
	/// Raised to 1000 by Start on rocket levels; nothing else in this class reads it.
	/// </summary>
	public float MaxVelocity = 20F;

	GameUI GameUI;

	AudioSource Audio_Start;
	Animation LoudSpeakerAnim;
	public AudioMixer mixerMaster;

	GameObject FPCam;
	GameObject FadeOut;

	/// <summary>
	/// Indices into SaveCode.clothes that Win grants in SP mode; UnlocksSR and UnlocksIF do the
	/// same for Speed and Iron. Entries already set to 1 are passed over, and NewItem turns true
	/// when at least one entry is newly unlocked.
	/// </summary>
	public int[] Unlocks;
	public int[] UnlocksSR;
	public int[] UnlocksIF;
	public bool NewItem;
	public ClothingInfo[] ClothingItems;
	GameObject HatContainer;

	/// <summary>
	/// StartPos z minus the player's z, refreshed every Update while a player exists, so it grows
	/// as the player moves toward negative z.
	/// </summary>
	public float distance;
	/// <summary>
	/// Seconds of the current attempt. Start sets it to zero, and Update advances it only while
	/// Playing and unpaused; in Speed mode StartLevel lets it carry over retries.
	/// </summary>
	public SafeFloat timer;
	public float starttimer;
	/// <summary>
	/// stseconds is timer rounded to hundredths and is the value saved as a level time;
	/// totalseconds sums timer over every ended attempt in this scene.
	/// </summary>
	public float stseconds;
	public float totalseconds;
	public float totalsecondsrounded;
	/// <summary>
	/// Counts StartLevel calls in this scene, the first start included; the values 25 and 50 unlock
	/// achievements.
	/// </summary>
	public int attempts;
	public int winNo;
	public bool noSkip;
	public bool StopCam;

	/// <summary>
	/// Loudspeakerplayed makes the start sound play once per attempt and bang makes ResetObjs
	/// unfreeze once per attempt; StartLevel clears both.
	/// </summary>
	bool Loudspeakerplayed;
	bool bang;
	bool failed;
	/// <summary>
	/// entertimer gates Prerun input for half a second, exittimer counts to 20 seconds before
	/// LevelCam moves on, and holdtimer measures how long a hold-to-confirm input has been held.
	/// </summary>
	float entertimer;
	float exittimer;
	public float holdtimer;
	public RectTransform holdgrad;
	/// <summary>
	/// skipping blocks further hold actions once a skip begins; levelfinished makes NextLevel act
	/// only once per scene.
	/// </summary>
	bool skipping;
	bool levelfinished;
	public GameObject PhotoCam;
	public GameObject PhotoCamPrefab;

	public GameObject LevelEd;
	public GameObject LevelEdPrefab;

	public static int UnlockedLvl;
	public static bool Inverted;

	SteamLeaderboardsUI SLUI;
	string LeaderboardName;
	public SaveCode SaveCode;
	/// <summary>
	/// Multiplayer phase flag: Update retries only at 2 and advances to the next level only at 3.
	/// </summary>
	public int MPstate = 1;
	Finish FinishScript;
	/// <summary>
	/// First-person offsets, copied from the level's FVLvlCode only when those values are nonzero.
	/// </summary>
	public Vector3 FVOffsetPos;
	public Vector3 FVOffsetRot;
	/// <summary>
	/// Tip object shown during the first five seconds of play on first-person levels; prompttimer
	/// counts up and is parked at 10 once done, which stops the prompt code.
	/// </summary>
	private GameObject Prompt;
	private float prompttimer;

	//steam achievements
	public string ach_SP_start;
	/// <summary>
	/// Win achievement IDs per mode, plus the start IDs above used on first reaching Prerun; an
	/// empty string skips that unlock.
	/// </summary>
	public string ach_SP_win;
	public string ach_SR_start;
	public string ach_SR_win;
	public string ach_IF_start;
	public string ach_IF_win;
	/// <summary>
	/// Written by TestAchievement through its out parameter and read right after by
	/// UnlockSteamAchievement.
	/// </summary>
	public bool ach_unlockTest;
	/// <summary>
	/// Limits the start achievement check to the first Prerun of this scene load.
	/// </summary>
	private bool StartDone;

    /// <summary>
    /// Runs once when the scene loads. Order matters: SaveCode loads before the mode resets use it,
    /// StartPos and CamPivot are found before StartIntro spawns the player, and FinishScript is
    /// found before the no-stilts branch moves it.
    /// </summary>
    void Start()
	{
		//save level number for switching modes
		Globals.level = SceneManager.GetActiveScene().buildIndex;
		Globals.SPlvl = SceneManager.GetActiveScene().buildIndex;

		// A level opened directly has no level list in Globals yet, so it is loaded from Resources
		// here.
		if (Globals.LInfo == null)
		{
			print("Populating LInfo because we're starting in a level.");
			Globals.LInfo = Resources.LoadAll("Levels", typeof(GameObject)).Cast<GameObject>().ToArray();
		}

		if (SceneManager.GetActiveScene().name == "99 - Level Editor")
		{
			Globals.CurrentMode = Mode.LevelEditor;
		}

		//load files and teleport fella
		transform.GetChild(0).gameObject.SetActive(true);
		SLUI = GameObject.Find("SteamLeaderboard").GetComponent<SteamLeaderboardsUI>();
		SaveCode = GetComponent<SaveCode>();
		// Loads this level's save data, then records this build index as the current level.
		SaveCode.Load(SceneManager.GetActiveScene().buildIndex);
		SaveCode.SaveCurrentLevel(Globals.level);

		HatContainer = GameObject.Find("HatContainer");
		FinishScript = GameObject.Find("FinishLine").GetComponent<Finish>();
		StartPos = GameObject.Find("StartPos").transform;
		CamPivot = GameObject.Find("CamPivot");
		GameUI = GetComponent<GameUI>();
		GameUI.PauseMenu.GetComponent<Canvas>().enabled = false;
		GameUI.PauseMenu.GetComponent<MenuInteract>().enabled = false;

		Audio_Start = GameObject.Find("Audio_Start").GetComponent<AudioSource>();
		LoudSpeakerAnim = GameObject.Find("LoudSpeakerPole").GetComponent<Animation>();

		ClothingItems = Resources.LoadAll("Clothes", typeof(ClothingInfo)).Cast<ClothingInfo>().ToArray();
		timer = 0;
		if (Globals.CurrentMode == Mode.MP)
        {
			for (int i = 1; i <= PlayerPrefs.GetInt("MpPlayers"); i++)
            {
				print($"MP player {i}/{PlayerPrefs.GetInt("MpPlayers")}: {SaveCode.names[i]}");
            }
        }

		// On the first level of a speedrun the stored speedrun time is zeroed and the save
		// reloaded, so the run starts from nothing; Iron mode does the same below.
		if (Globals.CurrentMode == Mode.Speed && Globals.SRlvl == 1)
		{
			SaveCode.SaveSR(Globals.level, 0);
			SaveCode.Load(Globals.level);
		}

		if (Globals.CurrentMode == Mode.Speed)
		{
			print("Starting Speedrun level: " + Globals.SRlvl);
		}

		if (Globals.CurrentMode == Mode.Iron && Globals.IFlvl == 1)
		{
			SaveCode.SaveIF(Globals.level, 0);
			SaveCode.Load(Globals.level);
		}

		if (Globals.CurrentMode == Mode.Iron)
		{
			print("Starting Iron Fella level: " + Globals.IFlvl);
		}


		// LevelCam shows the level with no player, so any player is removed and no intro starts;
		// build indices 0 and 1 also start no intro.
		if (Globals.CurrentMode == Mode.LevelCam)
		{
			Fella = GameObject.FindGameObjectWithTag("Player");
			if (Fella != null)
			{
				Destroy(Fella);
			}
		}
		else if (Globals.level > 1)
		{
			StartIntro();
		}

		if (Globals.CurrentMode == Mode.LevelEditor)
		{
			// Opening the editor here destroys the player StartIntro just spawned and moves the
			// editor camera to where that player stood.
			LevelEditor(1);
		}
        if (Globals.SpecialTheme == "Halloween")
        {
			GameObject.Find("Sun-Realtime").GetComponent<Light>().intensity = 0;
			StartPos.GetChild(3).gameObject.SetActive(true);
			StartPos.GetChild(4).gameObject.SetActive(true);
			GameObject Bats = Instantiate(Resources.Load("Bats", typeof(GameObject))) as GameObject;
			Bats.transform.position = CamPivot.transform.position;
			// The bats' child sits at the camera's x clamped to 15..500, minus 5, and its particle
			// lifetime scales with that offset: a camera at x 40 gives 35 and a lifetime of 9.45
			// seconds.
			Bats.transform.GetChild(1).transform.localPosition = new Vector3(Mathf.Clamp(CamPivot.transform.GetChild(0).transform.position.x, 15, 500) - 5, 0, 0);
			ParticleSystem.MainModule psMain = Bats.transform.GetChild(1).GetComponent<ParticleSystem>().main;
			psMain.startLifetime = Bats.transform.GetChild(1).transform.localPosition.x * 0.27f;
			GameObject.Find("Audio_Halloween").GetComponent<AudioSource>().Play();
        }

		if (Globals.SpecialModeInt == 1)
		{
			//Rockets level
			CamPivot.GetComponent<SmoothFollow>().FOVPlay = 55;
			MaxVelocity = 1000;
			// If the level has no RocketGeo, GameObject.Find returns null and the property access
			// throws into the catch, which removes every wind zone. Any other throw also lands
			// there, and steps done before it stay done.
			try
			{
				GameObject.Find("RocketGeo").transform.GetChild(0).gameObject.SetActive(true);
				if (GameObject.Find("RocketGeo").GetComponent<RocketLvlCode>().DisableCamZones)
				{
					foreach (GameObject camzonestodestroy in GameObject.FindGameObjectsWithTag("CamZone"))
					{
						Destroy(camzonestodestroy);
					}
				}
				if (!GameObject.Find("RocketGeo").GetComponent<RocketLvlCode>().LeaveWindzones)
				{
					foreach (GameObject windzonestodestroy in GameObject.FindGameObjectsWithTag("Wind"))
					{
						Destroy(windzonestodestroy);
					}
				}
				// A zero CamAngle keeps the default camera; any other value becomes both the
				// current and the reset camera position.
				if(GameObject.Find("RocketGeo").GetComponent<RocketLvlCode>().CamAngle != Vector3.zero)
				{
					CamPivot.GetComponent<SmoothFollow>().CamPos = GameObject.Find("RocketGeo").GetComponent<RocketLvlCode>().CamAngle;
					CamPivot.GetComponent<SmoothFollow>().CamPosDefault = GameObject.Find("RocketGeo").GetComponent<RocketLvlCode>().CamAngle;
				}
				foreach (GameObject objtodestroy in GameObject.Find("RocketGeo").GetComponent<RocketLvlCode>().DisableObjs)
				{
					Destroy(objtodestroy);
				}
			}
			catch
			{
				//RocketGeo object not found
				print("no RocketGeo object in scene, don't worry about it.");
				foreach (GameObject windzonestodestroy in GameObject.FindGameObjectsWithTag("Wind"))
				{
					Destroy(windzonestodestroy);
				}
			}
		}

		if (Globals.SpecialModeInt == 2)
		{
			//FP level
			CamPivot.transform.GetChild(0).GetComponent<Camera>().enabled = false;
			CamPivot.transform.GetChild(0).GetComponent<AudioListener>().enabled = false;
			Instantiate(Resources.Load("FPCam", typeof(GameObject)));
			try
            {
				GameObject temp = GameObject.Find("FVGeo");
				temp.transform.GetChild(0).gameObject.SetActive(true);
				if (temp.GetComponent<FVLvlCode>().SunAngle != Vector3.zero)
				{
					GameObject.Find("SunPivot").transform.eulerAngles = temp.GetComponent<FVLvlCode>().SunAngle;
				}
				if (temp.GetComponent<FVLvlCode>().LookPos != Vector3.zero)
				{
					FVOffsetPos = temp.GetComponent<FVLvlCode>().LookPos;
				}
				if (temp.GetComponent<FVLvlCode>().LookAngle != Vector3.zero)
				{
					FVOffsetRot = temp.GetComponent<FVLvlCode>().LookAngle;
				}
				// The look prompt is picked up if prompts[1] is still false or the level sets
				// LookPrompt; Update shows it during play.
				if (!Globals.prompts[1] || temp.GetComponent<FVLvlCode>().LookPrompt)
				{
					Prompt = GameObject.Find("UI_prompts").transform.GetChild(0).gameObject;
				}
				foreach (GameObject objtodestroy in GameObject.Find("FVGeo").GetComponent<FVLvlCode>().DisableObjs)
				{
					Destroy(objtodestroy);
				}
				foreach (GameObject objtoenable in GameObject.Find("FVGeo").GetComponent<FVLvlCode>().EnableObjs)
				{
					objtoenable.SetActive(true);
				}
			}
			catch
            {
				print("no FVGeo object in scene, don't worry about it.");
			}
		}
		if (Globals.SpecialModeInt == 3)
		{
			//No stilts level
			CamPivot.GetComponent<SmoothFollow>().FOVPlay = 45;
			foreach (GameObject watertodestroy in GameObject.FindGameObjectsWithTag("Water"))
			{
				watertodestroy.GetComponent<BoxCollider>().enabled = false;
			}
			bool lowered = false;
			try
			{
				GameObject.Find("FellaGeo").transform.GetChild(0).gameObject.SetActive(true);
				if (!GameObject.Find("FellaGeo").GetComponent<FellaLvlCode>().DefaultFinishline)
                {
					// When the level does not use the default finish line, the finish line is
					// lowered by 1.8 units for the no-stilts body. The catch applies the same
					// lowering, unless it was done here before the throw.
					lowered = true;
					FinishScript.transform.localPosition = new Vector3(FinishScript.transform.localPosition.x, FinishScript.transform.localPosition.y - 1.8f, FinishScript.transform.localPosition.z);
				}
				if (GameObject.Find("FellaGeo").GetComponent<FellaLvlCode>().DisableCamZones)
				{
					foreach (GameObject camzonestodestroy in GameObject.FindGameObjectsWithTag("CamZone"))
					{
						Destroy(camzonestodestroy);
					}
				}
				if (GameObject.Find("FellaGeo").GetComponent<FellaLvlCode>().CamAngle != Vector3.zero)
				{
					CamPivot.GetComponent<SmoothFollow>().CamPos = GameObject.Find("FellaGeo").GetComponent<FellaLvlCode>().CamAngle;
					CamPivot.GetComponent<SmoothFollow>().CamPosDefault = GameObject.Find("FellaGeo").GetComponent<FellaLvlCode>().CamAngle;
				}
				foreach (GameObject objtodestroy in GameObject.Find("FellaGeo").GetComponent<FellaLvlCode>().DisableObjs)
				{
					Destroy(objtodestroy);
				}
				foreach (GameObject objtonocoll in GameObject.Find("FellaGeo").GetComponent<FellaLvlCode>().NoCollObjs)
				{
					objtonocoll.layer = 17;
				}
			}
			catch
			{
				//FellaGeo object not found
				print("no FellaGeo object in scene, don't worry about it.");
				if (!lowered)
				{
					FinishScript.transform.localPosition = new Vector3(FinishScript.transform.localPosition.x, FinishScript.transform.localPosition.y - 1.8f, FinishScript.transform.localPosition.z);
				}
			}
		}

		if (PlayerPrefs.GetInt("Options_Leaderboards") == 1)
        {
			// The board name is the scene file name minus its first five characters: a file named
			// "07 - Tower" gives "Tower". Special modes add a prefix, so first person gives
			// "FP_Tower". A file name under five characters makes Substring throw.
			LeaderboardName = Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(SceneManager.GetActiveScene().buildIndex)).Substring(5);
			if (Globals.SpecialModeInt == 2)
			{
				//first person
				LeaderboardDownload("FP_" + LeaderboardName);
			}
			else if (Globals.SpecialModeInt == 1)
			{
				//Rockets
				LeaderboardDownload("Rockets_" + LeaderboardName);
			}
			else if (Globals.SpecialModeInt == 3)
			{
				//No stilts
				LeaderboardDownload("NoStilts_" + LeaderboardName);
			}
			else if (Globals.SpecialModeInt == 4)
			{
				//Elevator
				LeaderboardDownload("Elevator_" + LeaderboardName);
			}
            else
            {
				LeaderboardDownload(LeaderboardName);
			}
		}
		print("Starting Level "+Globals.level+". State: "+Globals.CurrentState+" | Mode: "+Globals.CurrentMode+" | SpecialMode: "+Globals.SpecialModeInt);
	}

	/// <summary>
	/// Sets Intro state at normal speed and spawns a kinematic player at StartPos; CustomLookAt
	/// stays off until StartLevel turns it back on.
	/// </summary>
	public void StartIntro()
	{
		Globals.CurrentState = State.Intro;
		Time.timeScale = 1;

		NewFella();
		CamPivot.GetComponentInChildren<CustomLookAt>().enabled = false;
	}

	/// <summary>
	/// Begins an attempt: clears per-attempt flags, adds the last attempt's time to totalseconds,
	/// respawns the player, reloads save data and resets every Reset object and the finish line.
	/// Called from Prerun input, retries in Lost and Won, Restart and leaving the editor.
	/// </summary>
	public void StartLevel()
	{
		// A won attempt's time was already added by Win.
		bool won = Globals.CurrentState == State.Won;
		// The Won check above must read the state before it is overwritten here.
		Globals.CurrentState = State.Startline;
		
		Time.timeScale = 1;
		// A small dead zone for play; PauseGame raises it to 0.5 and LevelEditor to 0.4.
		Globals.device.LeftStickUp.LowerDeadZone = .01f;

		Audio_Start.Stop();
		LoudSpeakerAnim.Stop();
		Loudspeakerplayed = false;
		bang = false;
		failed = false;
		attempts += 1;
		if (!won)
		{
			totalseconds += timer;
		}

		// Equality checks make each achievement call happen once per scene, since attempts only
		// grows.
		if (attempts == 25)
        {
			UnlockSteamAchievement("ach_embarrassed");
        }
		if (attempts == 50)
        {
			UnlockSteamAchievement("ach_tiltfella");
        }

		StopCam = false;
		CamPivot.GetComponent<SmoothFollow>().enabled = true;
		CamPivot.GetComponentInChildren<CustomLookAt>().enabled = true;
		CamPivot.GetComponent<SmoothFollow>().ResetCam();

		NewFella();
		SaveCode.Load(Globals.level);

		// An empty list is filled from objects tagged Reset on first use, and kept afterwards.
		if (ResetObjs.Length == 0)
		{
			ResetObjs = GameObject.FindGameObjectsWithTag("Reset");
		}
		foreach (GameObject obj in ResetObjs)
		{
			obj.GetComponent<ResetCode>().Reset();
		}
		FinishScript.ResetFinishLine();

		starttimer = 0f;
		// Outside Speed mode each attempt restarts at zero. In Speed mode the timer keeps its
		// value across retries on this level and is cleared when Globals.SRlvl is 1.
		if (Globals.CurrentMode != Mode.Speed)
		{
			timer = 0;
		}
		if (Globals.CurrentMode == Mode.Speed)
		{
			if (attempts == 0 || Globals.SRlvl == 1)
			{
				timer = 0;
			}
		}
	}

	/// <summary>
	/// Replaces any tagged player with a fresh one from Resources at StartPos, kinematic until the
	/// Startline countdown ends, and caches its StiltCode in SC.
	/// </summary>
	void NewFella()
	{
		Fella = GameObject.FindGameObjectWithTag("Player");
		if (Fella != null)
		{
			Destroy(Fella);
		}

		Fella = Instantiate(Resources.Load("Fella", typeof(GameObject))) as GameObject;
		Fella.transform.position = StartPos.position;
		Fella.GetComponent<Rigidbody>().isKinematic = true;
		SC = Fella.GetComponent<StiltCode>();
		SC.NewStart();
	}

	/// <summary>
	/// The state blocks further down form one if/else chain, so only one state's logic runs per
	/// frame; restart, pause and the toggles run first.
	/// </summary>
	void Update()
	{
		// An active InControl device marks gamepad input and any key press marks keyboard;
		// PauseGame reads this to show the cursor.
		InputDevice inputDevice = Globals.device = InputManager.ActiveDevice;
		if (inputDevice.IsActive)
		{
			Globals.IsGamepad = true;
		}
		else if (Input.anyKeyDown)
		{
			Globals.IsGamepad = false;
		}

		if (Fella != null)
		{
			distance = StartPos.transform.position.z - Fella.transform.position.z;
		}

		if (Globals.CurrentMode == Mode.LevelCam)
		{
			//wait a while then exit
			if (exittimer > 20)
			{
				NextLevel();
			}
			else
			{
				exittimer += Time.deltaTime;
			}
		}

		if (Globals.CurrentState != State.Other)
		{
			//restart
			if (inputDevice.Action4.WasReleased && !Globals.Pause || Input.GetKeyUp(KeyCode.R) && !Globals.Pause)
			{
				if (Globals.CurrentMode == Mode.SP || (Globals.CurrentMode == Mode.Speed && Globals.CurrentState != State.Lost) || (Globals.CurrentMode == Mode.Iron && Globals.CurrentState == State.Lost))
				{
					Restart();
				}
			}
		}

		//pause
		if (inputDevice.CommandWasPressed || Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape reopens a closed editor, leaves scene 1 for scene 0, or else toggles pause;
			// unpausing waits while the pause options or photo camera are open.
			if (Globals.CurrentMode == Mode.LevelEditor && LevelEd == null)
            {
				LevelEditor(1);
			}
			else if (Globals.level == 1)
            {
				ChangeScene(0);
            }
            else if (!Globals.Pause)
			{
				PauseGame(1);
			}
			else if (!(GameUI.PauseOptionsOpen) && PhotoCam == null)
			{
				PauseGame(0);
			}
		}

		//hide UI
		if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyUp(KeyCode.G))
		{
			// Ctrl+G flips Options_UI, default 1, and Ctrl+H below flips Options_Debug, default 0.
			if (PlayerPrefs.GetInt("Options_UI", 1) == 0)
			{
				PlayerPrefs.SetInt("Options_UI", 1);
			}
			else
			{
				PlayerPrefs.SetInt("Options_UI", 0);
			}
		}

		//levelcam skip
		if (Globals.CurrentMode == Mode.LevelCam && Input.GetKeyDown(KeyCode.L))
		{
			NextLevel();
		}

		//debug menu
		if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyUp(KeyCode.H))
		{
			if (PlayerPrefs.GetInt("Options_Debug", 0) == 0)
			{
				PlayerPrefs.SetInt("Options_Debug", 1);
			}
			else
			{
				PlayerPrefs.SetInt("Options_Debug", 0);
			}
		}

		//game start
		if (Globals.CurrentState == State.Prerun)
		{
			//start achievement
			if (!StartDone && Globals.SpecialModeInt == 0)
			{
				if (Globals.CurrentMode == Mode.SP && ach_SP_start != "")
				{
					UnlockSteamAchievement(ach_SP_start);
				}
				if (Globals.CurrentMode == Mode.Speed && ach_SR_start != "")
				{
					UnlockSteamAchievement(ach_SR_start);
				}
				if (Globals.CurrentMode == Mode.Iron && ach_IF_start != "")
				{
					UnlockSteamAchievement(ach_IF_start);
				}
				StartDone = true;
			}
			//wait half a second before continuing into level
			entertimer += Time.deltaTime;
			// entertimer is never reset, so input counts only after half a second in Prerun on
			// this scene load and right away on any later Prerun.
			if (!Globals.Pause && entertimer > .5f)
			{
				//start on some input
				if (inputDevice.Action1.WasReleased || Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.Mouse0) || Input.GetKeyUp(KeyCode.Mouse1))
				{
					StartLevel();
				}
			}
		}
		else if (Globals.CurrentState == State.Startline)
		{
			//start the countdown when near starting line
			if (Vector3.Distance(CamPivot.transform.position, Fella.transform.position) < 5)
			{
				if (!Loudspeakerplayed)
				{
					LoudSpeakerAnim.Play();
					Audio_Start.Play();
					Loudspeakerplayed = true;
				}
				if (starttimer > 1.5f)
				{
					Fella.GetComponent<Rigidbody>().isKinematic = false;
					Globals.CurrentState = State.Playing;
				}
				else
				{
					starttimer += Time.deltaTime;
				}
			}
		}
		else if (Globals.CurrentState == State.Playing)
		{
			//unlock all resetobjs
			if (!bang)
			{
				foreach (GameObject obj in ResetObjs)
				{
					obj.GetComponent<ResetCode>().Unfreeze();
				}
				bang = true;
			}

			//increase timer if we're playing
			if (!Globals.Pause)
			{
				timer += Time.deltaTime;
			}
			// Rounds to hundredths: a timer of 12.3456 gives 1234.56, rounded to 1235, so
			// stseconds is 12.35.
			stseconds = Mathf.Round(timer * 100) / 100;

			//check if player is falling
			if (SC.Colliding)
			{
				Globals.CurrentState = State.Lost;
			}

			//close prompt
			if (Prompt != null && prompttimer != 10)
            {
				// The prompt stays visible for 5 seconds of play, then is hidden and marked seen
				// in Globals.prompts[1].
				if (prompttimer < 5)
                {
					Prompt.SetActive(true);
					prompttimer += Time.deltaTime;
				}
				else if (prompttimer >= 5)
                {
					Prompt.SetActive(false);
					Globals.prompts[1] = true;
					prompttimer = 10;
				}
            }
		}
		else if (Globals.CurrentState == State.Lost)
		{
			//ragdollify
			if (Fella.GetComponent<Rigidbody>().constraints != RigidbodyConstraints.None)
			{
				SC.Stilt_L_Foot.GetComponent<BoxCollider>().enabled = false;
				SC.Stilt_R_Foot.GetComponent<BoxCollider>().enabled = false;
				Fella.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
			}
			if (!Globals.Pause)
			{
				//restart on some input
				if (Globals.CurrentMode == Mode.SP)
				{
					if (inputDevice.Action1.WasPressed || Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.Space))
					{
						StartLevel();
					}

					// Skip is offered when bestfinaltime is 1000 with noSkip off and fewer than 3
					// skips used, when bestfinaltime is anything else, or when this level was
					// already skipped. Only the first case uses up a skip in SkipLevel.
					if (SaveCode.bestfinaltime == 1000 && !noSkip && SaveCode.levelskipcount < 3 || SaveCode.bestfinaltime != 1000 || SaveCode.levelskip[Globals.level] == 1)
					{
						//skip button's holdgrad
						if (holdgrad != GameObject.Find("btn_Skip").transform.GetChild(1).GetComponent<RectTransform>())
						{
							holdgrad = GameObject.Find("btn_Skip").transform.GetChild(1).GetComponent<RectTransform>();
						}
						//press and hold n or controller button to skip the level
						if (Input.GetKey(KeyCode.N) || inputDevice.Action3)
						{
							// Holding N or Action3 for over one second skips; skipping stops a
							// second call while the scene fades.
							if (holdtimer > 1 && !skipping)
							{
								SkipLevel();
							}
							else
							{
								holdtimer += Time.deltaTime;
							}
						}
						else
						{
							holdtimer = 0f;
						}
					}
				}
				if (Globals.CurrentMode == Mode.Speed)
				{
					// Speed mode retries on confirm or restart input, keeping the timer running
					// across tries.
					if (inputDevice.Action1.WasPressed || inputDevice.Action4.WasReleased || Input.GetKeyUp(KeyCode.R) || Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.Space))
					{
						StartLevel();
					}
				}
				if (Globals.CurrentMode == Mode.Iron)
				{
					//hold to return to the menu
					if (Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.Return) || inputDevice.Action1)
					{
						if (holdtimer > 1 && !skipping)
						{
							ChangeScene(0);
						}
						else
						{
							holdtimer += Time.deltaTime;
						}
					}
					else
					{
						holdtimer = 0f;
					}
				}
				if (Globals.CurrentMode == Mode.MP && !levelfinished)
				{
					if (inputDevice.Action1.WasPressed || Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.Space))
					{
						// In phase 2 confirm retries only once an attempt has happened, and in
						// phase 3 it moves on; the first start in phase 2 uses Action3 or N
						// instead.
						if (MPstate == 2 && attempts != 0)
						{
							StartLevel();
						}
						else if (MPstate == 3)
						{
							NextLevel();
						}
					}
					if((inputDevice.Action3 || Input.GetKeyUp(KeyCode.N)) && (MPstate == 2 && attempts == 0))
                    {
						StartLevel();
                    }
				}
			}
		}
		else if (Globals.CurrentState == State.Won && !Globals.Pause)
		{
			if (Globals.CurrentMode == Mode.SP)
			{
				//switch leaderboard sorting
				if (inputDevice.Action3.WasPressed && GameUI.btn_Leaderboards.activeSelf || Input.GetKeyDown(KeyCode.L) && GameUI.btn_Leaderboards.activeSelf)
				{
					LeaderboardSort();
				}
				//switch mode button appears after completing the level.
				if (Globals.SpecialModeInt != 0 && Globals.level + 1 > SaveCode.bestlevel)
				{
					//switch modes button shows when reached the categories in special mode
					//holdgrad to be assigned to the right switchModes button
					if (inputDevice.Action1 || Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.Space))
					{
						if (holdgrad != GameObject.Find("btn_Switch").transform.GetChild(1).GetComponent<RectTransform>())
						{
							holdgrad = GameObject.Find("btn_Switch").transform.GetChild(1).GetComponent<RectTransform>();
						}
						//press and hold to switch back to the normal mode
						if (holdtimer > 1 && !skipping)
						{
							SwitchMode(0);
						}
						else
						{
							holdtimer += Time.deltaTime;
						}
					}
					else
					{
						holdtimer = 0f;
					}
				}
			}
			if (Globals.CurrentMode == Mode.MP && !levelfinished)
			{
				// After a multiplayer win, phase 2 retries and phase 3 moves on to the next level.
				if (MPstate == 2)
				{
					if (inputDevice.Action3 || Input.GetKeyUp(KeyCode.N) || Input.GetKeyUp(KeyCode.Return))
					{
						StartLevel();
					}
				}
				if (MPstate == 3)
				{
					if (inputDevice.Action1 || Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.Space))
					{
						NextLevel();
					}
				}
			}
		}
	}

	/// <summary>
	/// Pausing freezes time, swaps the game canvas for the pause menu, raises the stick dead zone
	/// and drops SoundVol to -80 dB; unpausing undoes each step.
	/// </summary>
	public void PauseGame(int i) //0: unpause, 1: pause
	{
		if (i == 1)
		{
			Time.timeScale = 0f;
			Globals.device.LeftStickUp.LowerDeadZone = .5f;
			GameUI.Canvas.GetComponent<Canvas>().enabled = false;
			GameUI.PauseMenu.GetComponent<Canvas>().enabled = true;
			GameUI.PauseMenu.GetComponent<MenuInteract>().enabled = true;
			mixerMaster.SetFloat("SoundVol", -80);
			if (Globals.IsGamepad == true)
			{
				Cursor.visible = true;
				Cursor.lockState = CursorLockMode.None;
			}
			Globals.Pause = true;
		}
		else
		{
			Time.timeScale = 1f;
			Globals.device.LeftStickUp.LowerDeadZone = .01f;
			GameUI.Canvas.GetComponent<Canvas>().enabled = true;
			GameUI.PauseMenu.GetComponent<Canvas>().enabled = false;
			GameUI.PauseMenu.GetComponent<MenuInteract>().enabled = false;
			// The slider value 0..10 maps to decibels with 20*log10(v*0.1): 10 gives 0 dB and 5
			// gives about -6 dB. A value of 0 gives log10(0), negative infinity, so it is held at -80 dB.
			mixerMaster.SetFloat("SoundVol", Mathf.Max(Mathf.Log10(PlayerPrefs.GetInt("Options_VolumeSound") * .1f) * 20, -80f));
			Globals.Pause = false;
		}
	}

	/// <summary>
	/// Only the first call per scene creates the fader, so the first destination asked for wins and
	/// later calls are ignored; ScreenFader performs the load.
	/// </summary>
	public void ChangeScene(int s) //changes scene with fade to black. 
	{
		if (FadeOut == null)
		{
			print("changing scene to " + s);
			FadeOut = Instantiate(Resources.Load("FadeToBlack", typeof(GameObject))) as GameObject;
			FadeOut.GetComponent<ScreenFader>().Destination = s;
		}
	}

	/// <summary>
	/// A skip is recorded in SaveCode only in the case that counts toward levelskipcount; NextLevel
	/// runs in every case.
	/// </summary>
	public void SkipLevel()
	{
		if(SaveCode.bestfinaltime == 1000 && !noSkip && SaveCode.levelskipcount < 3)
		{
			SaveCode.SkipLevel(Globals.level);
		}
		skipping = true;
		NextLevel();
	}

	/// <summary>
	/// Reloads the current scene with Globals.SpecialModeInt set to i.
	/// </summary>
	public void SwitchMode(int i)
	{
		Globals.SpecialModeInt = i; //0 = normal
		if (i == 0)
		{
			Globals.SpecialModeInt = 0;
		}
		ChangeScene(Globals.level);
	}

	/// <summary>
	/// Advances the mode's level index in Globals and fades to the next build index in that mode's
	/// list. Speed and Iron go to scene 42 once the list is used up: with five SRlvls entries,
	/// SRlvl 4 becomes 5, which fails the length check.
	/// </summary>
	public void NextLevel()
	{
		if (!levelfinished)
		{
			if (Globals.CurrentMode == Mode.LevelCam)
			{
				print("going to next Levelcam");
				ChangeScene(SceneManager.GetActiveScene().buildIndex + 1);
			}
			if (Globals.CurrentMode == Mode.SP)
			{
					Globals.SPlvl++;
					print("going to SP level " + Globals.SPlvls[Globals.SPlvl] + "/" + Globals.SPlvls.Length);
					ChangeScene(Globals.SPlvls[Globals.SPlvl]);
				
			}

			else if (Globals.CurrentMode == Mode.Speed)
			{
				//Som ovenfor, bare til speedrun
				Globals.SRlvl++;
				if (Globals.SRlvl < Globals.SRlvls.Length)
				{
					print("going to SR level " + Globals.SRlvl + "/" + Globals.SRlvlcount + " (buildindex: " + Globals.SRlvls[Globals.SRlvl] + ")");
					ChangeScene(Globals.SRlvls[Globals.SRlvl]);
				}
				else
				{
					print("going to SR award ceremony!");
					//Level 42 er Award Ceremonien
					ChangeScene(42);
				}
			}

			else if (Globals.CurrentMode == Mode.Iron)
			{
				//Som ovenfor, bare til Iron Fella
				Globals.IFlvl++;
				if (Globals.IFlvl < Globals.IFlvls.Length)
				{
					print("going to IF level " + Globals.IFlvl + "/" + Globals.IFlvlcount + " (buildindex: " + Globals.IFlvls[Globals.IFlvl] + ")");
					ChangeScene(Globals.IFlvls[Globals.IFlvl]);
				}
				else
				{
					print("going to IF award ceremony!");
					//Level 42 er Award Ceremonien
					ChangeScene(42);
				}

			}

			else if (Globals.CurrentMode == Mode.MP)
			{
				Globals.MPlvl++;
				print("going to MP level " + Globals.MPlvl + "/" + Globals.MPlvls.Length);
				ChangeScene(Globals.MPlvls[Globals.MPlvl]);
			}

			levelfinished = true;
		}
	}

	/// <summary>
	/// Iron sends the run back to its first level; SP, MP in phase 2 and Speed retry in place.
	/// </summary>
	public void Restart()
	{
		if (Globals.CurrentMode == Mode.SP || (Globals.CurrentMode == Mode.MP && MPstate == 2))
		{
			StartLevel();
		}

		if (Globals.CurrentMode == Mode.Speed)
		{
			StartLevel();
		}

		if (Globals.CurrentMode == Mode.Iron)
		{
			Globals.CurrentMode = Mode.Iron;
			Globals.IFlvl = 1;
			ChangeScene(Globals.IFlvls[Globals.IFlvl]);
		}
	}

	/// <summary>
	/// The photo camera spawns 15 units to +x and -z of the player with yaw -45, which points it
	/// back at the player, and the pause menu is hidden while it exists.
	/// </summary>
	public void PhotoMode(int i)
	{
		if (i == 1)
		{
			//spawn photo cam
			PhotoCam = Instantiate(PhotoCamPrefab);
			PhotoCam.transform.position = new Vector3(Fella.transform.position.x + 15, Fella.transform.position.y, Fella.transform.position.z - 15);
			PhotoCam.transform.eulerAngles = new Vector3(0, -45, 0);
			GameUI.PauseMenu.GetComponent<Canvas>().enabled = false;
			GameUI.PauseMenu.GetComponent<MenuInteract>().enabled = false;
		}
		else if (i == 0)
		{
			//remove photo cam
			Destroy(PhotoCam);
			GameUI.PauseMenu.GetComponent<Canvas>().enabled = true;
			GameUI.PauseMenu.GetComponent<MenuInteract>().enabled = true;
		}
	}

	/// <summary>
	/// Mode 1 opens the editor: it spawns the editor, moves its camera to the player, removes the
	/// player and hats, turns on LEO colliders and resets Reset objects. Mode 0 removes the editor,
	/// turns LEO colliders off and starts a fresh attempt.
	/// </summary>
	public void LevelEditor(int i)
	{
		var objs = GameObject.FindGameObjectsWithTag("LEO");
		if (i == 1)
		{
			//start levelediting!
			LevelEd = Instantiate(LevelEdPrefab);
			Globals.CurrentState = State.Editor;
			Globals.device.LeftStickUp.LowerDeadZone = .4f;

			//turn the player into a cam + empty
			Fella = GameObject.FindGameObjectWithTag("Player");
			if (Fella != null)
			{
				LevelEd.transform.GetChild(0).transform.position = Fella.transform.position;
				Destroy(Fella);
			}

			//remove all hats!
			int hats = HatContainer.transform.childCount;
			for (int j = 0; j < hats; j++)
			{
				Destroy(HatContainer.transform.GetChild(j).gameObject);
			}
			foreach (GameObject obj in objs)
			{
				obj.GetComponent<BoxCollider>().enabled = true;
			}
			foreach (GameObject obj in ResetObjs)
			{
				obj.GetComponent<ResetCode>().Reset();
			}
		}
		else if (i == 0)
		{
			//stop + restart level
			Destroy(LevelEd);
			foreach (GameObject obj in objs)
			{
				obj.GetComponent<BoxCollider>().enabled = false;
			}
			// Collected again from the scene so the list matches the objects that exist after
			// editing.
			ResetObjs = GameObject.FindGameObjectsWithTag("Reset");
			StartLevel();
		}
	}

	/// <summary>
	/// Called on finishing. Reloads save data so the stored bests are current before comparing,
	/// then saves per mode and grants clothing and win achievements.
	/// </summary>
	public void Win()
	{
		// The time of the winning attempt is added here, and a StartLevel that follows a win does
		// not add it again.
		totalseconds += timer;
		print("YOU WIN, in " + timer + " seconds, " + totalseconds + " totalseconds");
		winNo++;
		SaveCode.Load(Globals.level);
		if (Globals.CurrentMode == Mode.SP)
		{
			// Only a time faster than the saved best for the active special mode is saved and
			// uploaded. Scores go up in milliseconds, so 12.345 seconds uploads as 12345.
			if (timer < SaveCode.bestfinaltime && Globals.SpecialModeInt == 0)
			{
				//new tophat only if three star rating
				SaveCode.SaveLevelTime(Globals.level, stseconds);
				if (PlayerPrefs.GetInt("Options_Leaderboards") == 1)
                {
					SteamLeaderboardsUI.UploadScore(LeaderboardName, Mathf.RoundToInt(timer * 1000));
					LeaderboardDownload(LeaderboardName);
				}
			}
			if (timer < SaveCode.bestfinaltimeFP && Globals.SpecialModeInt == 2)
			{
				//new tophat only if three star rating
				SaveCode.SaveLevelTime(Globals.level, stseconds);
				if (PlayerPrefs.GetInt("Options_Leaderboards") == 1)
				{
					SteamLeaderboardsUI.UploadScore("FP_" + LeaderboardName, Mathf.RoundToInt(timer * 1000));
					LeaderboardDownload("FP_" + LeaderboardName);
				}
			}
			if (timer < SaveCode.bestfinaltimeRockets && Globals.SpecialModeInt == 1)
			{
				//new tophat only if three star rating
				SaveCode.SaveLevelTime(Globals.level, stseconds);
				if (PlayerPrefs.GetInt("Options_Leaderboards") == 1)
				{
					SteamLeaderboardsUI.UploadScore("Rockets_" + LeaderboardName, Mathf.RoundToInt(timer * 1000));
					LeaderboardDownload("Rockets_" + LeaderboardName);
				}
			}
			if (timer < SaveCode.bestfinaltimeNoStilts && Globals.SpecialModeInt == 3)
			{
				//new tophat only if three star rating
				SaveCode.SaveLevelTime(Globals.level, stseconds);
				if (PlayerPrefs.GetInt("Options_Leaderboards") == 1)
				{
					SteamLeaderboardsUI.UploadScore("NoStilts_" + LeaderboardName, Mathf.RoundToInt(timer * 1000));
					LeaderboardDownload("NoStilts_" + LeaderboardName);
				}
			}
			foreach (int unlock in Unlocks)
			{
				if (SaveCode.clothes[unlock] != 1)
				{
					SaveCode.UnlockItem(unlock);
					NewItem = true;
				}
			}
			// Progress moves to the next build index in normal mode and wraps to 2 past the last
			// scene: with 40 scenes, winning at index 39 gives 40, above 39, so 2 is saved.
			if (SaveCode.currentLevel < SceneManager.GetActiveScene().buildIndex + 1)
			{
				if (SceneManager.GetActiveScene().buildIndex + 1 > SceneManager.sceneCountInBuildSettings - 1)
				{
					SaveCode.SaveCurrentLevel(2);
				}
				else if (Globals.SpecialModeInt == 0)
				{
					//all three star ratings

					SaveCode.SaveCurrentLevel(SceneManager.GetActiveScene().buildIndex + 1);
				}
			}

			//win achievement
			if (ach_SP_win != "" && Globals.SpecialModeInt == 0)
            {
				UnlockSteamAchievement(ach_SP_win);
			}
		}
		if (Globals.CurrentMode == Mode.Speed)
		{
			foreach (int unlock in UnlocksSR)
			{
				if (SaveCode.clothes[unlock] != 1)
				{
					SaveCode.UnlockItem(unlock);
					NewItem = true;
				}
			}
			// Speed and Iron save stseconds and reload so SaveCode holds the new values.
			SaveCode.SaveSR(Globals.level, stseconds);
			SaveCode.Load(Globals.level);
			//win achievement
			if (ach_SR_win != "" && Globals.SpecialModeInt == 0)
			{
				UnlockSteamAchievement(ach_SR_win);
			}
		}
		if (Globals.CurrentMode == Mode.Iron)
		{
			foreach (int unlock in UnlocksIF)
			{
				if (SaveCode.clothes[unlock] != 1)
				{
					SaveCode.UnlockItem(unlock);
					NewItem = true;
				}
			}
			SaveCode.SaveIF(Globals.level, stseconds);
			SaveCode.Load(Globals.level);

			//win achievement
			if (ach_IF_win != "" && Globals.SpecialModeInt == 0)
			{
				UnlockSteamAchievement(ach_IF_win);
			}
		}
	}

	/// <summary>
	/// Flips LeaderboardSort between 1 and 2, then downloads the board for the mode: Iron and Speed
	/// use shared run boards, while other modes use this level's name with its prefix.
	/// </summary>
	public void LeaderboardSort()
	{
		if (PlayerPrefs.GetInt("LeaderboardSort", 1) == 1)
		{
			//global ranking
			PlayerPrefs.SetInt("LeaderboardSort", 2);
		}
		else
		{
			//standard
			PlayerPrefs.SetInt("LeaderboardSort", 1);
		}
		if (Globals.CurrentMode == Mode.Iron)
		{
			if (Globals.SpecialModeInt == 2)
			{
				LeaderboardDownload("FP_Iron Fella");
			}
			else if (Globals.SpecialModeInt == 1)
			{
				LeaderboardDownload("Rockets_Iron Fella");
			}
			else if (Globals.SpecialModeInt == 3)
			{
				LeaderboardDownload("NoStilts_Iron Fella");
			}
			else
			{
				LeaderboardDownload("Iron Fella");
			}
		}
		else if (Globals.CurrentMode == Mode.Speed)
		{
			if (Globals.SpecialModeInt == 2)
			{
				LeaderboardDownload("FP_Speedrun");
			}
			else if (Globals.SpecialModeInt == 1)
			{
				LeaderboardDownload("Rockets_Speedrun");
			}
			else if (Globals.SpecialModeInt == 3)
			{
				LeaderboardDownload("NoStilts_Speedrun");
			}
			else
			{
				LeaderboardDownload("Speedrun");
			}
		}
		else
		{
			if (Globals.SpecialModeInt == 2)
			{
				LeaderboardDownload("FP_" + LeaderboardName);
			}
			else if (Globals.SpecialModeInt == 1)
			{
				LeaderboardDownload("Rockets_" + LeaderboardName);
			}
			else if (Globals.SpecialModeInt == 3)
			{
				LeaderboardDownload("NoStilts_" + LeaderboardName);
			}
			else if (Globals.SpecialModeInt == 4)
			{
				LeaderboardDownload("Elevator_" + LeaderboardName);
			}
            else
            {
				LeaderboardDownload(LeaderboardName);
			}
		}
	}

	/// <summary>
	/// Sort 1 downloads the top scores, sort 2 the scores around the player with 9; the button's
	/// two children show which one is active, and any other value does nothing.
	/// </summary>
	public void LeaderboardDownload(string board)
    {
		if (PlayerPrefs.GetInt("LeaderboardSort", 1) == 1)
		{
			//Download top 10
			SLUI.DownloadScores(board);

			//set button 0 active and 1 false
			GameUI.btn_Leaderboards.transform.GetChild(0).gameObject.SetActive(true);
			GameUI.btn_Leaderboards.transform.GetChild(1).gameObject.SetActive(false);
		}
		else if (PlayerPrefs.GetInt("LeaderboardSort", 1) == 2)
		{
			//Download around user
			SLUI.DownloadScoresAroundUser(board, 9);

			//set button 0 false and 1 active
			GameUI.btn_Leaderboards.transform.GetChild(0).gameObject.SetActive(false);
			GameUI.btn_Leaderboards.transform.GetChild(1).gameObject.SetActive(true);
		}
	}

	public void LeaderboardShow()
	{
		SLUI.gameObject.SetActive(true);
	}

	/// <summary>
	/// TestAchievement fills ach_unlockTest first, so an ID is set and stored with Steam only when
	/// it is not yet achieved.
	/// </summary>
	public void UnlockSteamAchievement(string ID)
	{
		TestAchievement(ID);
		if (ach_unlockTest == false)
		{
			SteamUserStats.SetAchievement(ID);
			SteamUserStats.StoreStats();
		}
	}

	public void TestAchievement(string ID)
	{
		SteamUserStats.GetAchievement(ID, out ach_unlockTest);
		print("achievement " + ID + " achieved already: " + ach_unlockTest);
	}

}
