/*
 * Runs the main menu scene. Start calls SC.Load(1), applies saved volumes and, once per session,
 * builds the level tables in Globals; it also starts the music and sets the language strings. The
 * intro is a chain of screens in Intro that NextIntro walks, skipping any whose PlayerPrefs key or
 * progress test says it is not due, until EndIntro writes those keys and sets Globals.GameRunning.
 * After that, Update drives the press-start menu with an idle timeout, the special-mode switch and
 * the logo. SC.bestlevel, compared with Globals.MaxLevel and Globals.SpecialModeLvl, decides what
 * is unlocked throughout.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.PostProcessing;
using UnityEngine.Video;
using UnityEngine.Rendering;
using UnityEngine.Audio;

public class MainMenuCode : MonoBehaviour
{
	/// <summary>
	/// SC.Load(1) is called on it in Start before any code here reads SC.bestlevel.
	/// </summary>
	private SaveCode SC;

	public GameObject btnBG;
	private RectTransform btnBG_RT;

	public GameObject PressStart;
	public GameObject Menu;

	public GameObject ExtraLvlsBtn;

	public GameObject PermanentElements;

	private GameObject MusicPlayer;

	public MainMenuManager MenuManager;

	/// <summary>
	/// Idle seconds since the last input; while it is above menutimeout the menu counts as closed
	/// and PressStart shows.
	/// </summary>
	float timer;

	public PostProcessingProfile ppp;

	SteamCode SteamCode;

	/// <summary>
	/// Index into Intro; NextIntro increments it before use, so 0 means the intro has not started,
	/// which Update checks.
	/// </summary>
	int IntroStep;

	public GameObject[] Intro;

	/// <summary>
	/// Seconds waited before Update starts the intro; it only counts while the game is not running.
	/// </summary>
	float introwait;

	/// <summary>
	/// Compared with the value EndIntro stores under the GameVer key; Intro_Update is skipped when
	/// they match, so a new value shows it once more.
	/// </summary>
	[Header("Timestamp of the next update")]
	public int GameVer;

	public GameObject Logo;
	/// <summary>
	/// Indexed by Globals.SpecialModeInt, so it needs a sprite for each mode from 0 to 3.
	/// </summary>
	public Sprite[] LogoImg;
	public AnimationClip LogoAnim2;

	public GameObject btnSwitchMode;

	public ClothingInfo[] DefaultItems;

	public LvlSetInfo LSI_SP;
	public LvlSetInfo LSI_Extra;
	public LvlSetInfo LSI_SR;
	public LvlSetInfo LSI_IF;

	public AudioMixer mixerMaster;

	/// <summary>
	/// Start sets timer to 60, above this, so the first key press makes OpenMenu play the opening
	/// animation instead of only resetting the count.
	/// </summary>
	private float menutimeout = 30f;

	// Use this for initialization
	void Start()
	{
		SC = GetComponent<SaveCode>();
		SC.Load(1);

		Cursor.lockState = CursorLockMode.None;

		btnBG_RT = btnBG.GetComponent<RectTransform>();

		SteamCode = GameObject.Find ("SteamCode").GetComponent<SteamCode> ();

		timer = 60;

		Globals.Player = 0;

		//Audio Settings:
		GameObject.Find("Options").GetComponent<Options>().SetVolume(PlayerPrefs.GetInt("Options_Volume", 10));
		GameObject.Find("Options").GetComponent<Options>().SetVolumeSound(PlayerPrefs.GetInt("Options_VolumeSound", 7));
		GameObject.Find("Options").GetComponent<Options>().SetVolumeMusic(PlayerPrefs.GetInt("Options_VolumeMusic", 7));

		// GameRunning stays set in Globals after the first intro ends, so on a return to this
		// scene the intro runs at once, with most steps skipped, and the tables below are not
		// rebuilt.
		if (Globals.GameRunning)
		{
			NextIntro();
		}
		else //populate the main levels:
		{
			print("Populating level sets");

			Globals.SPlvls = new int[LSI_SP.Levels.Length + LSI_Extra.Levels.Length];

			//Create SP set:
			for (int i = 0; i < Globals.SPlvls.Length - 1; i++)
			{
				if (i < LSI_SP.Levels.Length)
				{	
					// Level numbers come from the asset names; a name int.Parse cannot read throws
					// FormatException and stops Start here.
					Globals.SPlvls[i] = int.Parse(LSI_SP.Levels[i].name);
				}
				else
				{	
					Globals.SPlvls[i] = int.Parse(LSI_Extra.Levels[i - LSI_SP.Levels.Length + 1].name);
				}
			}

			// With 12 main levels MaxLevel is 11, the last; a bestlevel above it unlocks the extra
			// levels and the new content intro.
			Globals.MaxLevel = LSI_SP.Levels.Length - 1;


			//Level infos:
			Globals.LInfo = Resources.LoadAll("Levels", typeof(GameObject)).Cast<GameObject>().ToArray();

			//Create special modes indexes:
			Globals.SpecialModeLvl = new int[4];
			// Thresholds on SC.bestlevel: mode i counts as unlocked once bestlevel is greater than
			// SpecialModeLvl[i], so bestlevel 22 unlocks modes 1 and 2 but not 3. Index 0 is never
			// tested.
			Globals.SpecialModeLvl[0] = 0;
			Globals.SpecialModeLvl[1] = 10;
			Globals.SpecialModeLvl[2] = 21;
			Globals.SpecialModeLvl[3] = 34;

			print("SP Levels: " + LSI_SP.Levels.Length + " | Extra Levels: " + LSI_Extra.Levels.Length + " | Total Levels: " + Globals.SPlvls.Length + " | Reached level: " + SC.bestlevel + " | Final level: " + Globals.MaxLevel);

			//Create IF gauntlets:
			Globals.IFlvls = new int[LSI_IF.Levels.Length];
			// Holds the last valid index, one less than the level count; an empty set gives -1.
			Globals.IFlvlcount = LSI_IF.Levels.Length - 1;
			for (int i = 0; i < Globals.IFlvls.Length; i++)
			{
				Globals.IFlvls[i] = int.Parse(LSI_IF.Levels[i].name);
			}	

			print("IF Levels: " + LSI_IF.Levels.Length);

			//Create SR gauntlets:
			Globals.SRlvls = new int[LSI_SR.Levels.Length];
			Globals.SRlvlcount = LSI_SR.Levels.Length - 1;
			for (int i = 0; i < Globals.SRlvls.Length; i++)
			{
				Globals.SRlvls[i] = int.Parse(LSI_SR.Levels[i].name);
			}	
			print("SR Levels: " + LSI_SR.Levels.Length);
		}

		// The key stores how many default items were last granted; a missing key reads as 0. If
		// the array has grown since, every item in it is unlocked again, so a stored 3 with 5
		// items now unlocks all 5.
		if (PlayerPrefs.GetInt("DefaultItems") < DefaultItems.Length)
		{	
			UnlockDefaultItems();
		}
		PlayerPrefs.SetInt("DefaultItems", DefaultItems.Length);

		// DontDestroyOnLoad keeps the player across scenes and Unity names the copy with (Clone),
		// so this check stops a second player from starting on each return. Its first clip is the
		// music of the first asset in Globals.LInfo.
		if (GameObject.Find("MusicPlayer(Clone)") == null)
		{
			MusicPlayer = Instantiate(Resources.Load("Audio/MusicPlayer", typeof(GameObject))) as GameObject;
			DontDestroyOnLoad(MusicPlayer);
			MusicPlayer.GetComponent<AudioSource>().clip = Globals.LInfo[0].GetComponent<LevelInfo>().Music;
			MusicPlayer.GetComponent<AudioSource>().Play();
		}

		// The extra levels button stays only once bestlevel has passed the last main level.
		if(SC.bestlevel <= Globals.MaxLevel)
		{
			Destroy(ExtraLvlsBtn);
		}

		// Any language not listed leaves lang_sec and lang_tie at whatever Globals already holds.
		if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
		{
			Globals.lang_sec = "s";
			Globals.lang_tie = "(Tie)";	
		}
		else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
		{
			Globals.lang_sec = "s";
			Globals.lang_tie = "Oavgjort";		
		}
		else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
		{
			Globals.lang_sec = "s";
			Globals.lang_tie = "(Tie)";		
		}
		else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
		{
			Globals.lang_sec = "초";
			Globals.lang_tie = "(무승부)";
		}
		else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.ChineseSimplified)
		{
			Globals.lang_sec = "秒";
			Globals.lang_tie = "（平手）";	
		}
		else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
		{
			Globals.lang_sec = "s";
			Globals.lang_tie = "(Égalité)";	
		}
		else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
		{
			Globals.lang_sec = "秒";
			Globals.lang_tie = "（引き分け）";		
		}
		else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
		{
			Globals.lang_sec = "c";
			Globals.lang_tie = "(Ничья)";
		}	
		else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
		{
			Globals.lang_sec = "s";
			Globals.lang_tie = "(Empate)";			
		}

		//Gimmick modes:
		if ((DateTime.Now.Month == 10 && DateTime.Now.Day == 30) ||
			(DateTime.Now.Month == 10 && DateTime.Now.Day == 31) ||
			(DateTime.Now.Month == 11 && DateTime.Now.Day == 1))
		{
			Debug.Log("It's Halloween! Let's get spooky!");
			// Set only on the three days checked above, read from local time; on other days
			// SpecialTheme is left unchanged.
			Globals.SpecialTheme = "Halloween";
		}
	}

	/// <summary>
	/// Handler for the birthday step: grants the item and hat through SC, then continues with
	/// NextIntro like any other step.
	/// </summary>
	public void Intro_Birthday()
	{
		SC.UnlockItem(115);
		SC.SaveChar("charHat", 15);
		NextIntro();
	}

	/// <summary>
	/// Hides all screens and shows the next one. A step that matches a condition below is skipped
	/// by calling itself again, so each skipped step adds one recursion. Passing the end calls
	/// EndIntro and shows nothing.
	/// </summary>
	public void NextIntro()
	{
		IntroStep++;
		HideIntroSteps();
		if (IntroStep > Intro.Length - 1)
		{
			EndIntro();
			return;
		}
		print("IntroStep: " + IntroStep + " / " + Intro.Length);
		// The language and gamepad screens are skipped once their keys exist. The update screen is
		// skipped when GameVer matches the stored value. The new-content and mode screens are
		// skipped until that content is unlocked, or once its key is set. The four birthday
		// clauses let that step through only when both the month and the day match and the game is
		// not yet running.
		if (Intro[IntroStep].name == "Intro_Logos" && PlayerPrefs.HasKey("Language") && Globals.GameRunning ||
			Intro[IntroStep].name == "Intro_Lang" && PlayerPrefs.HasKey("Language") ||
			Intro[IntroStep].name == "Intro_Gamepad" && PlayerPrefs.HasKey("FirstSessionStarted") ||
			Intro[IntroStep].name == "Intro_Update" && GameVer == PlayerPrefs.GetInt("GameVer", 0) ||
			Intro[IntroStep].name == "Intro_NewContent" && SC.bestlevel <= Globals.MaxLevel ||
			Intro[IntroStep].name == "Intro_NewContent" && PlayerPrefs.HasKey("NewContent") ||
			Intro[IntroStep].name == "Intro_NewMode1" && SC.bestlevel <= Globals.SpecialModeLvl[1] ||
			Intro[IntroStep].name == "Intro_NewMode1" && PlayerPrefs.HasKey("NewContent_Mode1") && SC.bestlevel > Globals.SpecialModeLvl[1] ||
			Intro[IntroStep].name == "Intro_NewMode2" && SC.bestlevel <= Globals.SpecialModeLvl[2] ||
			Intro[IntroStep].name == "Intro_NewMode2" && PlayerPrefs.HasKey("NewContent_Mode2") && SC.bestlevel > Globals.SpecialModeLvl[2] ||
			Intro[IntroStep].name == "Intro_NewMode3" && SC.bestlevel <= Globals.SpecialModeLvl[3] ||
			Intro[IntroStep].name == "Intro_NewMode3" && PlayerPrefs.HasKey("NewContent_Mode3") && SC.bestlevel > Globals.SpecialModeLvl[3] ||
			Intro[IntroStep].name == "Intro_Birthday" && (DateTime.Now.Month == 2 && DateTime.Now.Day != 26) ||
			Intro[IntroStep].name == "Intro_Birthday" && (DateTime.Now.Month != 2 && DateTime.Now.Day == 26) ||
			Intro[IntroStep].name == "Intro_Birthday" && (DateTime.Now.Month != 2 && DateTime.Now.Day != 26) ||
			Intro[IntroStep].name == "Intro_Birthday" && Globals.GameRunning)
		{
			NextIntro();
		}
		else
		{
			Intro[IntroStep].SetActive(true);
		}
	}

	/// <summary>
	/// Writes the PlayerPrefs keys that NextIntro tests, so these screens are skipped later. A mode
	/// key is set for every unlocked mode even if its screen was never reached. It then gives the
	/// logo its second clip and the sprite of the current mode.
	/// </summary>
	public void EndIntro()
	{
		print ("ending intro");
		HideIntroSteps();

		PermanentElements.SetActive(true);

		PlayerPrefs.SetInt("FirstSessionStarted", 1);

		if(SC.bestlevel > Globals.MaxLevel && !PlayerPrefs.HasKey("NewContent"))
		{
			PlayerPrefs.SetInt("NewContent", 1);
		}

		for (int i = 1; i <= 3; i++)
		{
			if (SC.bestlevel > Globals.SpecialModeLvl[i])
			{
				PlayerPrefs.SetInt("NewContent_Mode" + i, 1);
			}
		}

		PlayerPrefs.SetInt("GameVer", GameVer);
		Globals.GameRunning = true;

		Logo.GetComponent<Animation>().clip = LogoAnim2;
		SetSpecialModeLogo(Globals.SpecialModeInt);
	}
		
	void HideIntroSteps()
	{
		foreach (GameObject item in Intro)
		{
			item.SetActive(false);
		}
	}

	/// <summary>
	/// Runs on any input. Each call resets the idle timer, but only when the menu had timed out
	/// does it hide PressStart and replay the button background animation.
	/// </summary>
	void OpenMenu()
	{	
		if (timer > menutimeout)
		{
			PressStart.SetActive(false);
			btnBG.GetComponent<Animation>().Play();
		}	
		timer = 0;
	}

	/// <summary>
	/// Cycles 0, 1, 2, 3 and back to 0, and drops to 0 as soon as the next mode is locked: with
	/// bestlevel 15, 0 goes to 1 and 1 goes back to 0.
	/// </summary>
	public void SwitchSpecialMode()
	{
		if (Globals.SpecialModeInt == 0 && SC.bestlevel > Globals.SpecialModeLvl[1])
		{
			Globals.SpecialModeInt = 1;
		}
		else if (Globals.SpecialModeInt == 1 && SC.bestlevel > Globals.SpecialModeLvl[2])
		{
			Globals.SpecialModeInt = 2;
		}
		else if (Globals.SpecialModeInt == 2 && SC.bestlevel > Globals.SpecialModeLvl[3])
		{
			Globals.SpecialModeInt = 3;
		}
		else
		{
			Globals.SpecialModeInt = 0;
		}
		SetSpecialModeLogo(Globals.SpecialModeInt);
		LogoAnimPlay();
	}

	/// <summary>
	/// Stops the logo sound first; Update lets a mode switch through only while that sound is
	/// silent.
	/// </summary>
	public void LogoAnimPlay()
	{
		if (Logo.GetComponent<AudioSource>().isPlaying)
		{
			Logo.GetComponent<AudioSource>().Stop();
		}
		Logo.GetComponent<Animation>().Play();
	}

	public void SetSpecialModeLogo(int i)
	{
		Logo.GetComponent<Image>().sprite = LogoImg[i];
	}

	/// <summary>
	/// Before GameRunning it only counts introwait and starts the intro after one second. After
	/// that, it runs the idle timeout, opens the menu on input and handles the mode switch.
	/// </summary>
	void Update()
	{
		if (Globals.IsGamepad)
		{
			Cursor.visible = false;
		}
		else
		{
			Cursor.visible = true;
		}

		if (Globals.GameRunning)
		{
			// Once the timeout has passed, HideMenu runs every frame until input resets timer,
			// because timer stops counting while Menu is inactive.
			if (timer > menutimeout)
			{
				HideMenu();
			}
			else if (Menu.activeSelf)
			{
				timer += Time.deltaTime;
			}

			if (Input.anyKeyDown || Globals.device.IsActive)
			{
				OpenMenu();
			}

			if (Input.GetKeyDown(KeyCode.R) && !Logo.GetComponent<AudioSource>().isPlaying || Globals.device.Action4.WasPressed && !Logo.GetComponent<AudioSource>().isPlaying)
			{
				SwitchSpecialMode();
			}

			if (!Logo.GetComponent<Animation>().isPlaying && !PressStart.activeSelf && SC.bestlevel > Globals.SpecialModeLvl[1]) //2nd unlock lvl (IF)
			{
				btnSwitchMode.SetActive(true);
			}
			else
			{
				btnSwitchMode.SetActive(false);
			}
		}

		//Call intro if first session:
		else if (introwait > 1 && IntroStep == 0)
		{
			NextIntro();
		}

		//Intro waittime:
		else
		{
			introwait += Time.deltaTime;
		}
	}

	void UnlockDefaultItems()
	{
		foreach (var item in DefaultItems)
		{
			SC.UnlockItem(item.ItemNum);
		}
	}

	/// <summary>
	/// Leaves timer above the timeout, so the next OpenMenu plays the opening animation again.
	/// </summary>
	void HideMenu()
	{
		btnBG_RT.sizeDelta = new Vector2(0, 0);
		btnBG.GetComponent<SetThingsUp>().RunUE2();
		Menu.SetActive(false);
		PressStart.SetActive(true);
	}

	public void Quit()
	{
		// SteamCode was found by name in Start; StopSteam runs before the application closes.
		SteamCode.StopSteam();
		Application.Quit();
	}
}
