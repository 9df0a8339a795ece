/*
 * Drives keyboard and gamepad navigation for one menu panel. Start finds SC, the sound sources and
 * the Buttons parent, and SetBtns fills Buttons from its children. IndNum is the selected index
 * that Update, SetIndicatorPos and ItemClick share. Update moves once on a new press and repeats
 * for a held direction after a delay that shrinks with each repeat. Confirm invokes the selected
 * button's HoverCode click event, and Back either swaps to BackDest or invokes UE_Back.
 */
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MenuInteract : MonoBehaviour
{

	public Transform[] Buttons;
	public UnityEvent UE_Back;

	private GameObject SelectIndicator;
	public GameObject ButtonsParent;

	/// <summary>
	/// One past the last active child found by SetBtns; LevelBtnsReset sets it back to 0.
	/// </summary>
	private int Childcount = 0;
	/// <summary>
	/// Update reads Buttons[IndNum] every frame, so it must stay inside Buttons.
	/// </summary>
	public int IndNum = 0;

	SaveCode SC;
	float NavTimer;

	//Menu sounds:
	AudioSource Audio_Enter;
	AudioSource Audio_Back;
	AudioSource Audio_Up;
	AudioSource Audio_Down;

	private string NavDir = "none";
	/// <summary>
	/// Delay before a held direction repeats; it drops by 0.01 after each repeat and returns to 0.2
	/// when the direction is released.
	/// </summary>
	float NavTimeOut = 0.2f;

	/// <summary>
	/// When set, Back swaps to this object instead of invoking UE_Back.
	/// </summary>
	public GameObject BackDest = null;

	// Use this for initialization
	void Start()
	{
		SelectIndicator = GameObject.Find("SelectIndicator");

		//SC.Load(1) has to be started already.
		if (SceneManager.GetActiveScene().buildIndex == 0) // main menu scene
		{
			SC = GameObject.Find("Code").GetComponent<SaveCode>();
		}
		else
		{
			SC = GameObject.Find("LevelStuff").GetComponent<SaveCode>();
		}

		ButtonsParent = GameObject.Find("Buttons");

		//Load audio:
		Audio_Enter = GameObject.Find("Audio_Enter").GetComponent<AudioSource>();
		Audio_Back = GameObject.Find("Audio_Back").GetComponent<AudioSource>();
		Audio_Up = GameObject.Find("Audio_Up").GetComponent<AudioSource>();
		Audio_Down = GameObject.Find("Audio_Down").GetComponent<AudioSource>();

		SetBtns();

		// With a single button, Update skips all directional navigation, so that button is marked
		// hovering here to let a mouse release click it.
		if (Buttons.Length == 1)
		{
			Buttons[IndNum].GetComponent<HoverCode>().Hovering = true;
		}
		if (SceneManager.GetActiveScene().buildIndex == 0)
		{
			Globals.device = InControl.InputManager.ActiveDevice;
			Globals.device.LeftStickUp.LowerDeadZone = 0.5F;
		}
	}

	void OnEnable(){
		
	}

	// Update is called once per frame
	void Update()
	{
		// The active device is refreshed each frame so other scripts reading Globals.device follow
		// the last used pad, and IsGamepad follows whether the pad or the keyboard and mouse was
		// used last.
		Globals.device = InControl.InputManager.ActiveDevice;
		if (Globals.device.IsActive)
		{
			Globals.IsGamepad = true;
		}
		else if (Input.anyKeyDown)
		{
			Globals.IsGamepad = false;
		}

		if (Input.GetKeyDown(KeyCode.Escape) || Globals.device.Action2.WasPressed)
		{
			Back();
		}


		if (Buttons.Length != 1)
		{
			// NavDir holds the direction read on the previous frame. Once it has been held for
			// NavTimeOut seconds, the selection or value changes once more. Because the delay
			// falls to 0.2, then 0.19, then 0.18, repeats speed up the longer the direction is
			// held.
			if (NavDir != "none")
			{
				if (NavTimer < NavTimeOut)
				{
					NavTimer += Time.deltaTime;
				}
				else
				{
					if (NavDir == "down")
					{
						Audio_Down.Play();

						if (IndNum == Buttons.Length - 1)
						{
							SetIndicatorPos(0);
						}
						else
						{
							SetIndicatorPos(IndNum + 1);
						}
					}
					else if (NavDir == "up")
					{
						Audio_Up.Play();

						if (IndNum == 0)
						{
							SetIndicatorPos(Buttons.Length - 1);
						}
						else
						{
							SetIndicatorPos(IndNum - 1);
						}
					}
					else if (NavDir == "left")
					{
						if (Buttons[IndNum].GetComponent<HoverCode>().UE_Less.GetPersistentEventCount() != 0)
						{
							Audio_Up.Play();
							Buttons[IndNum].GetComponent<HoverCode>().UE_Less.Invoke();
						}
					}
					else if (NavDir == "right")
					{
						if (Buttons[IndNum].GetComponent<HoverCode>().UE_More.GetPersistentEventCount() != 0)
						{
							Audio_Down.Play();
							Buttons[IndNum].GetComponent<HoverCode>().UE_More.Invoke();
						}
					}

					NavTimer = 0;

					// Keeps the delay from reaching zero; it stops shrinking at about 0.01.
					if (NavTimeOut > 0.01f)
					{
						NavTimeOut -= 0.01f;
					}
				}
			}

			// A held stick counts only past 0.75 either way, and left also takes Action3. Any
			// other input clears the repeat state.
			if (Input.GetKey(KeyCode.DownArrow) || Globals.device.LeftStickY.Value < -0.75F || Globals.device.DPadDown)
			{
				NavDir = "down";
			}
			else if (Input.GetKey(KeyCode.UpArrow) || Globals.device.LeftStickY.Value > 0.75F || Globals.device.DPadUp)
			{
				NavDir = "up";
			}
			else if (Input.GetKey(KeyCode.LeftArrow) || Globals.device.Action3 || Globals.device.DPadLeft)
			{
				NavDir = "left";
			}
			else if (Input.GetKey(KeyCode.RightArrow) || Globals.device.DPadRight)
			{
				NavDir = "right";
			}
			else
			{
				NavDir = "none";
				NavTimeOut = 0.2F;
				NavTimer = 0;
			}

			// A new press moves at once, wrapping from the last button to the first and back; the
			// repeat above joins only after NavTimeOut.
			if (Input.GetKeyDown(KeyCode.DownArrow) || Globals.device.LeftStickDown.WasPressed || Globals.device.DPadDown.WasPressed)
			{
				if (IndNum == Buttons.Length - 1)
				{
					SetIndicatorPos(0);
				}
				else
				{
					SetIndicatorPos(IndNum + 1);
				}
			}
			if (Input.GetKeyDown(KeyCode.UpArrow) || Globals.device.LeftStickUp.WasPressed || Globals.device.DPadUp.WasPressed)
			{
				if (IndNum == 0)
				{
					SetIndicatorPos(Buttons.Length - 1);
				}
				else
				{
					SetIndicatorPos(IndNum - 1);
				}
			}
			// GetPersistentEventCount counts only listeners set in the inspector, so a button with
			// only runtime listeners on UE_Less or UE_More never fires here.
			if (Input.GetKeyDown(KeyCode.LeftArrow) || Globals.device.Action3.WasPressed || Globals.device.DPadLeft.WasPressed)
			{
				if (Buttons[IndNum].GetComponent<HoverCode>().UE_Less.GetPersistentEventCount() != 0)
				{
					Buttons[IndNum].GetComponent<HoverCode>().UE_Less.Invoke();
					Audio_Up.Play();
				}
			}
			if (Input.GetKeyDown(KeyCode.RightArrow) || Globals.device.DPadRight.WasPressed)
			{
				if (Buttons[IndNum].GetComponent<HoverCode>().UE_More.GetPersistentEventCount() != 0)
				{
					Buttons[IndNum].GetComponent<HoverCode>().UE_More.Invoke();
					Audio_Down.Play();
				}
			}
		}
		// A mouse confirm needs the selected button's Hovering flag, so a release elsewhere does
		// nothing; keys confirm on release and the pad on press.
		if (Input.GetKeyUp(KeyCode.Mouse0) && Buttons[IndNum].GetComponent<HoverCode>().Hovering)
		{
			ItemClick();
		}
		if (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.Return) || Globals.device.Action1.WasPressed)
		{
			ItemClick();
		}
	}

	/// <summary>
	/// The first button plays the back sound; every other button plays the enter sound.
	/// </summary>
	void ItemClick()
	{
		Buttons[IndNum].GetComponent<HoverCode>().UE_Click.Invoke();
		print("IndNum: " + IndNum + " pressed on " + gameObject.name);

		if (IndNum == 0)
		{
			Audio_Back.Play();
		}
		else
		{
			Audio_Enter.Play();
		}	
	}

	//Return to menu or call back event:
	public void Back()
	{
		// With BackDest set, that object is shown and this panel hidden, and a LevelSelector on it
		// gets its video started with Play. Without BackDest, UE_Back decides what happens. The
		// back sound plays either way.
		if (BackDest != null)
		{
			BackDest.SetActive(true);
			if (BackDest.GetComponent<LevelSelector>() != null)
			{
				BackDest.GetComponent<LevelSelector>().VideoImage.GetComponent<VideoPlayer>().Play();
			}
			gameObject.SetActive(false);
		}
		else
		{
			UE_Back.Invoke();
		}
		
		Audio_Back.Play();
	}

	//Hides buttons that are locked.
	void HideBtns()
	{
		foreach (Transform item in ButtonsParent.transform)
		{
			if (item.GetSiblingIndex() >= SC.bestlevel)
			{
				item.gameObject.SetActive(false);
			}
		}
		ButtonsParent.transform.GetChild(0).gameObject.SetActive(true); // make sure first btn is visible
	}

	public void SetBtns()
	{
		// Childcount reaches up to the last active child, so each button keeps its sibling index
		// in Buttons, the index that HoverCode and IndNum use.
		for (int i = 0; i < ButtonsParent.transform.childCount; i++)
		{
			if (ButtonsParent.transform.GetChild(i).gameObject.activeSelf)
			{
				Childcount = i + 1;
			}
		}

		print("Buttons here: " + Childcount);

		// Entries for inactive children or other tags stay null: with children 0, 1 and 3 active,
		// Childcount is 4 and Buttons[2] is null. A ButtonPlus child adds its first child instead
		// of itself. If no child is active, Childcount keeps its old value.
		Buttons = new Transform[Childcount];

		for (int i = 0; i < Childcount; i++)
		{
			if (ButtonsParent.transform.GetChild(i).gameObject.activeSelf && ButtonsParent.transform.GetChild(i).gameObject.tag == "Button")
			{
				Buttons[i] = ButtonsParent.transform.GetChild(i);
			}
			if (ButtonsParent.transform.GetChild(i).gameObject.activeSelf && ButtonsParent.transform.GetChild(i).gameObject.tag == "ButtonPlus")
			{
				Buttons[i] = ButtonsParent.transform.GetChild(i).transform.GetChild(0);
			}
		}
	}

	/// <summary>
	/// Hides buttons whose sibling index is above SC.bestlevel and resets the medal integer on the
	/// second child of every button but the first. It then zeroes Childcount so the next SetBtns
	/// counts from scratch.
	/// </summary>
	public void LevelBtnsReset()
	{
		for (int i = 0; i < Childcount; i++)
		{
			if (Buttons[i].GetSiblingIndex() > SC.bestlevel)
			{
				Buttons[i].gameObject.SetActive(false);
			}
			if (i > 0)
			{
				Buttons[i].GetChild(1).GetComponent<Animator>().SetInteger("medal", 0);
			}
		}
		Childcount = 0;
	}

	public void SetIndicatorPos(int i)
	{
		if (Buttons.Length != 1)
		{
			// Null entries are stepped over by one in the direction of travel, wrapping at the
			// ends, and the button highlighted until now gets the hover exit event.
			if (i > IndNum)
			{
				// The direction comes from comparing i with IndNum, so wrapping from the last
				// button to 0 counts as moving up.
				Audio_Down.Play();
				if (Buttons[IndNum] != null && Buttons[IndNum].GetComponent<HoverCode>().UE_HoverExit != null)
				{
					Buttons[IndNum].GetComponent<HoverCode>().UE_HoverExit.Invoke();
				}
				if (Buttons[i] != null)
				{
					IndNum = i;
				}
				else
				{
					// With four buttons and Buttons[2] null, moving down from 1 lands on 3, and
					// moving up from 3 gives (2 - 1 + 4) % 4 = 1.
					IndNum = (i + 1) % Buttons.Length;
				}
			}
			else
			{
				Audio_Up.Play();
				if (Buttons[IndNum] != null && Buttons[IndNum].GetComponent<HoverCode>().UE_HoverExit != null)
				{
					Buttons[IndNum].GetComponent<HoverCode>().UE_HoverExit.Invoke();
				}
				if (Buttons[i] != null)
				{
					IndNum = i;
				}
				else
				{
					IndNum = (i - 1 + Buttons.Length) % Buttons.Length;
				}
			}

			// The indicator jumps to the chosen button's world position, then that button's hover
			// event fires.
			SelectIndicator.transform.position = Buttons[IndNum].position;

			if (Buttons[IndNum].GetComponent<HoverCode>().UE_Hover != null)
			{
				Buttons[IndNum].GetComponent<HoverCode>().UE_Hover.Invoke();
			}
		}
	}

	/// <summary>
	/// Loads SC for the current scene and resumes single-player at SC.currentLevel; a value of 0,
	/// the main menu's build index, keeps the player here.
	/// </summary>
	public void ContinueGame()
	{
		SC.Load(SceneManager.GetActiveScene().buildIndex);

		Globals.CurrentMode = Mode.SP;
		Globals.Player = 0;

		if (SC.currentLevel != 0)
		{
			ChangeScene(SC.currentLevel);
		}
	}

	/// <summary>
	/// Goes through the FadeToBlack prefab, whose ScreenFader gets the destination index;
	/// ChangeSceneSimple loads at once with no fade.
	/// </summary>
	public void ChangeScene(int s)
	{
		print("changing scene to " + s);

		GameObject SCF = Instantiate(Resources.Load("FadeToBlack", typeof(GameObject))) as GameObject;
		SCF.GetComponent<ScreenFader>().Destination = s;
	}

	public void ChangeSceneSimple(int s)
	{
		print("changing scene to " + s);
		SceneManager.LoadScene(s);
	}

	public void Return()
	{
	}

	public void Quit()
	{
		Application.Quit();
	}

	public void Restart()
	{
	}
}
