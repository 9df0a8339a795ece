/*
 * Runs an in-game level editor in which a pointer moves over a grid plane, a camera follows one of
 * two anchor points, and prefabs are spawned, picked up, moved, rotated, dropped or deleted at the
 * pointer. Update reads mouse, keyboard and gamepad presses and switches EdState between "Main"
 * and "Catalogue". FixedUpdate does the continuous pointer, camera and held-object movement, but
 * only in "Main". The held object Obj is shared state: Click sets or clears it, and FixedUpdate
 * keeps it snapped to the pointer. Start must run first because it finds every scene object it
 * uses by name.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public class LvlEd : MonoBehaviour
{
	CurrentLevel CL;

	/// <summary>
	/// Holds "Main" or "Catalogue"; any other value disables all input handling and movement.
	/// </summary>
	public string EdState;

	/// <summary>
	/// Seconds the right mouse button or Action3 has been held; it is reset on release and by
	/// SetCatalogue.
	/// </summary>
	float statetimer;

	GameObject Obj;

	public GameObject[] Prefabs;
	/// <summary>
	/// Index of the prefab to spawn; ScrollObj keeps it within 0 to Prefabs.Length - 1.
	/// </summary>
	int PrefabsNum;

	GameObject Pointer;
	LvlEdCursor PointerCode;

	GameObject TheCam;
	public Transform[] CamPoint;
	/// <summary>
	/// Set to 1 for the height plane and to 2 for the depth plane while Tab or the left bumper is
	/// held.
	/// </summary>
	public int axis;

	GameObject Canvas;

	Image AddObjImg;
	Text CtrlText;
	Text ObjText;

	GameObject Catalogue;
	GameObject UI_Main;
	GameObject UI_Obj;

	Transform EdGrid;

	AudioSource Sound_Click;
	AudioSource Sound_Delete;
	AudioSource Sound_Spawn;

	bool HUDenabled = true;

	float MoveSpeed;
	/// <summary>
	/// Clamped to 15–100. It sets the X position of camera point 0 and scales MoveSpeed.
	/// </summary>
	float CamDist = 40f;

	float RotValX;
	float RotValY;
	/// <summary>
	/// Delay between 10-degree rotation steps, shared by both axes and both directions.
	/// </summary>
	float RotValTimer;


	PostProcessingProfile PPP;
	/// <summary>
	/// A struct copy, so changes reach the profile only when it is assigned back, as Update does
	/// each frame.
	/// </summary>
	DepthOfFieldModel.Settings DOF;

	void Start()
	{
		CL = GameObject.Find("LevelStuff").GetComponent<CurrentLevel>();

		// Relies on the child order: 0 is the pointer, 2 the camera and 3 the canvas.
		Pointer = transform.GetChild(0).gameObject;
		PointerCode = Pointer.GetComponent<LvlEdCursor>();
		TheCam = transform.GetChild(2).gameObject;
		Canvas = transform.GetChild(3).gameObject;

		AddObjImg = GameObject.Find("AddObjImg").GetComponent<Image>();
		CtrlText = GameObject.Find("CtrlText").GetComponent<Text>();
		ObjText = GameObject.Find("ObjText").GetComponent<Text>();
		Catalogue = GameObject.Find("Catalogue");
		UI_Main = GameObject.Find("UI_Main");
		UI_Obj = GameObject.Find("UI_Obj");
		EdGrid = GameObject.Find("EdGrid").transform;
		Sound_Click = GameObject.Find("Audio_Click").GetComponent<AudioSource>();
		Sound_Delete = GameObject.Find("Audio_Delete").GetComponent<AudioSource>();
		Sound_Spawn = GameObject.Find("Audio_Spawn").GetComponent<AudioSource>();

		PPP = TheCam.GetComponent<PostProcessingBehaviour>().profile;
		DOF = PPP.depthOfField.settings;
		DOF.aperture = 0.2f;
		
		SetText(0);
		ChooseObj();

		Globals.device.LeftStickUp.LowerDeadZone = 0.4f;
	}

	void Update()
	{
		if (EdState == "Main")
		{
			if (Input.GetMouseButtonDown(0) || Globals.device.Action1.WasPressed)
			{
				Click();
			}

			// Keeps depth of field focused on the pointer. Assigning DOF back also applies the
			// aperture set in Start.
			DOF.focusDistance = Vector3.Distance(TheCam.transform.position, Pointer.transform.position);
			PPP.depthOfField.settings = DOF;


			if (Input.GetKey(KeyCode.Tab) || Globals.device.LeftBumper.IsPressed)
			{
				axis = 2;
			}
			else
			{
				axis = 1;
			}

			if (Input.GetKeyDown(KeyCode.Return) || Globals.device.RightBumper.WasPressed)
			{
				CL.LevelEditor(0);
			}
			if (Input.GetKeyDown(KeyCode.Z) || Globals.device.DPadLeft.WasPressed)
			{
				ScrollObj(0);
			}
			if (Input.GetKeyDown(KeyCode.X) || Globals.device.DPadRight.WasPressed)
			{
				ScrollObj(1);
			}

			// A hold longer than 0.5 s opens the catalogue. Because EdState then reads
			// "Catalogue", the release check below skips spawning, so only a short press spawns.
			if (Input.GetMouseButton(1) || Globals.device.Action3.IsPressed)
			{
				statetimer += Time.deltaTime;

				if (statetimer > 0.5f)
				{
					SetCatalogue(1);
				}
			}
			else
			{
				statetimer = 0f;
			}

			if (Input.GetMouseButtonUp(1) && EdState != "Catalogue" || Globals.device.Action3.WasReleased && EdState != "Catalogue")
			{
				SpawnObj();
			}
			if (Input.GetMouseButtonDown(2) || Globals.device.Action2.WasPressed)
			{
				DestroyObj();
			}
			if (Input.GetKeyDown(KeyCode.H) || Globals.device.RightStickButton.WasPressed)
			{
				HUDenabled = !HUDenabled;

				Canvas.SetActive(HUDenabled);
			}
		}

		// This is a separate if, so a switch to "Catalogue" made above is handled in the same
		// frame.
		if (EdState == "Catalogue")
		{
			if (Input.GetKeyUp(KeyCode.Delete) || Globals.device.Action2.WasReleased)
			{
				SetCatalogue(0);
			}
		}
	}

	void FixedUpdate()
	{
		if (EdState == "Main")
		{
			// Move pointer EdGrid
			if (Obj != null)
			{
				// Snaps to a 0.5 grid. For example, x = 1.3 doubles to 2.6, rounds to 3 and halves
				// to 1.5.
				Obj.transform.position = new Vector3(Mathf.Round(Pointer.transform.position.x * 2.0f) * 0.5f, Mathf.Round(Pointer.transform.position.y * 2.0f) * 0.5f, Mathf.Round(Pointer.transform.position.z * 2.0f) * 0.5f);
				Obj.transform.eulerAngles = new Vector3(RotValX, RotValY, 0);
				// When the gamepad stick rests inside ±0.2, the pointer itself snaps to the grid
				// so it sits on the held object.
				if (Globals.IsGamepad && Globals.device.LeftStickX.Value < 0.2f && Globals.device.LeftStickX.Value > -0.2f && Globals.device.LeftStickY.Value < 0.2f && Globals.device.LeftStickY.Value > -0.2f)
				{
					Pointer.transform.position = new Vector3(Mathf.Round(Pointer.transform.position.x * 2.0f) * 0.5f, Mathf.Round(Pointer.transform.position.y * 2.0f) * 0.5f, Mathf.Round(Pointer.transform.position.z * 2.0f) * 0.5f);
				}

				// Rotate object
				if (axis == 1)
				{
					// Steps 10 degrees once the timer runs below zero, then waits 0.2 s. At 359 or
					// more the angle wraps to 0, and at 1 or less it wraps to 360 when turning the
					// other way.
					if (Globals.device.RightStickX.Value > 0.2f || Input.GetKey(KeyCode.E))
					{
						if (RotValX < 359f)
						{
							if (RotValTimer < 0f)
							{
								Mathf.Round(RotValX += 10f);
								RotValTimer = 0.2f;
							}
							else
							{
								RotValTimer -= Time.deltaTime;
							}
						}
						else
						{
							RotValX = 0;
						}
					}
					if (Globals.device.RightStickX.Value < -0.2f || Input.GetKey(KeyCode.Q))
					{
						if (RotValX > 1f)
						{
							if (RotValTimer < 0f)
							{
								Mathf.Round(RotValX -= 10f);
								RotValTimer = 0.2f;
							}
							else
							{
								RotValTimer -= Time.deltaTime;
							}
						}
						else
						{
							RotValX = 360;
						}
					}
				}
				else
				{
					// Same stepping as above, applied to the Y angle in the depth plane.
					if (Globals.device.RightStickX.Value > 0.2f || Input.GetKey(KeyCode.E))
					{
						if (RotValY < 359f)
						{
							if (RotValTimer < 0f)
							{
								Mathf.Round(RotValY += 10f);
								RotValTimer = 0.2f;
							}
							else
							{
								RotValTimer -= Time.deltaTime;
							}
						}
						else
						{
							RotValY = 0;
						}
					}
					if (Globals.device.RightStickX.Value < -0.2f || Input.GetKey(KeyCode.Q))
					{
						if (RotValY > 1f)
						{
							if (RotValTimer < 0f)
							{
								Mathf.Round(RotValY -= 10f);
								RotValTimer = 0.2f;
							}
							else
							{
								RotValTimer -= Time.deltaTime;
							}
						}
						else
						{
							RotValY = 360;
						}
					}
				}
			}

			// Move cursor
			MoveSpeed = 0.09f + (CamDist * 0.007f);
			// MoveSpeed grows with zoom: CamDist 15 gives 0.195 per fixed step, and 100 gives
			// 0.79. A and D move along the pointer's local Z.
			if (Input.GetKey(KeyCode.A))
			{
				Pointer.transform.Translate(Vector3.back * MoveSpeed);
			}
			if (Input.GetKey(KeyCode.D))
			{
				Pointer.transform.Translate(Vector3.forward * MoveSpeed);
			}

			// Scrolling up lowers CamDist and brings the camera closer.
			CamDist = Mathf.Clamp(CamDist + Input.mouseScrollDelta.y * -200f * Time.deltaTime, 15f, 100f);

			Pointer.transform.Translate(Vector3.forward * Globals.device.LeftStickX.Value * MoveSpeed);

			// CamPoints
			CamPoint[0].transform.position = new Vector3(CamDist, Pointer.transform.position.y + 10, Pointer.transform.position.z);
			// Point 0 sits at world X = CamDist, 10 above the pointer. Point 1 is offset (15, 25,
			// 5) from the pointer. The chosen point is handed to LvlEdCam as its MoveTarget.
			CamPoint[1].transform.position = new Vector3(Pointer.transform.position.x + 15, Pointer.transform.position.y + 25, Pointer.transform.position.z + 5);

			if (axis == 1)
			{
				if (TheCam.GetComponent<LvlEdCam>().MoveTarget != CamPoint[0])
				{
					TheCam.GetComponent<LvlEdCam>().MoveTarget = CamPoint[0];
				}

				// With nothing held, the pointer is pinned to X = 0 on the grid plane. A picked-up
				// object keeps its own X.
				if (Obj == null)
				{
					Pointer.transform.position = new Vector3(0f, Pointer.transform.position.y, Pointer.transform.position.z);
				}

				if (Input.GetKey(KeyCode.W))
				{
					Pointer.transform.Translate(Vector3.up * MoveSpeed);
				}
				if (Input.GetKey(KeyCode.S))
				{
					Pointer.transform.Translate(Vector3.down * MoveSpeed);
				}

				Pointer.transform.Translate(Vector3.up * Globals.device.LeftStickY.Value * MoveSpeed);
				Pointer.transform.Translate(new Vector3(0f, Input.GetAxis("Mouse Y"), Input.GetAxis("Mouse X")) * MoveSpeed);
				// Pointer height is clamped to -1–100.
				Pointer.transform.position = new Vector3(Pointer.transform.position.x, Mathf.Clamp(Pointer.transform.position.y, -1f, 100f), Pointer.transform.position.z);

				// The left trigger pulls the camera out and the right trigger brings it in, at up
				// to 40 units per second.
				CamDist = Mathf.Clamp(CamDist + Globals.device.LeftTrigger * 40f * Time.deltaTime - Globals.device.RightTrigger * 40f * Time.deltaTime, 15f, 100f);
			}
			else
			{
				if (TheCam.GetComponent<LvlEdCam>().MoveTarget != CamPoint[1])
				{
					TheCam.GetComponent<LvlEdCam>().MoveTarget = CamPoint[1];
				}

				if (Input.GetKey(KeyCode.W))
				{
					Pointer.transform.Translate(Vector3.left * MoveSpeed);
				}
				if (Input.GetKey(KeyCode.S))
				{
					Pointer.transform.Translate(Vector3.right * MoveSpeed);
				}

				// In the depth plane, vertical input moves along local X instead of height.
				Pointer.transform.Translate(Vector3.left * Globals.device.LeftStickY.Value * MoveSpeed);
				Pointer.transform.Translate(new Vector3(-Input.GetAxis("Mouse Y"), 0f, Input.GetAxis("Mouse X")) * MoveSpeed);
			}
		}

		// Runs in every state. The grid follows the pointer's Y and Z, and its texture is offset
		// by the same amounts.
		EdGrid.transform.position = new Vector3(-0.01f, Pointer.transform.position.y, Pointer.transform.position.z);
		EdGrid.GetComponent<MeshRenderer>().material.mainTextureOffset = new Vector2(Pointer.transform.position.y, -Pointer.transform.position.z);
	}

	/// <summary>
	/// Toggles holding. Picking up moves the pointer onto the object and loads its angles so
	/// rotation continues from them. Dropping a "Reset"-tagged object calls its Setup. The click
	/// sound plays even when nothing is picked.
	/// </summary>
	void Click()
	{
		if (Obj == null)
		{
			if (PointerCode.obj != null)
			{
				Pointer.transform.position = PointerCode.obj.transform.position;
				Obj = PointerCode.obj;
				RotValX = Obj.transform.eulerAngles.x;
				RotValY = Obj.transform.eulerAngles.y;
				SetText(1);
			}
		}
		else
		{
			if(Obj.tag == "Reset")
			{
				Obj.GetComponent<ResetCode>().Setup();
			}
			Obj = null;
			SetText(0);
		}
		Sound_Click.Play();
	}
	/// <summary>
	/// 0 steps back and any other value steps forward, stopping at either end without wrapping. The
	/// icon and sound refresh either way.
	/// </summary>
	void ScrollObj(int i)
	{
		if (i == 0)
		{
			if (PrefabsNum != 0)
			{
				PrefabsNum--;
			}
		}
		else
		{
			if (PrefabsNum != Prefabs.Length - 1)
			{
				PrefabsNum++;
			}
		}
		ChooseObj();
	}
	void ChooseObj()
	{
		AddObjImg.sprite = Prefabs[PrefabsNum].GetComponent<LvlEdObj>().Icon;
		ObjText.text = Prefabs[PrefabsNum].GetComponent<LvlEdObj>().Name;
		Sound_Click.Play();
	}
	/// <summary>
	/// 1 opens the catalogue and any other value closes it.
	/// </summary>
	void SetCatalogue(int i)
	{
		statetimer = 0f;
		if (i == 1)
		{
			EdState = "Catalogue";
			Catalogue.SetActive(true);
		}
		else
		{
			EdState = "Main";
			Catalogue.SetActive(false);
		}
	}
	/// <summary>
	/// Spawns at the snapped pointer position with zero rotation. The new object is not held.
	/// </summary>
	void SpawnObj()
	{
		GameObject NewObj = Instantiate(Prefabs[PrefabsNum]);
		NewObj.transform.position = new Vector3(Mathf.Round(Pointer.transform.position.x * 2.0f) * 0.5f, Mathf.Round(Pointer.transform.position.y * 2.0f) * 0.5f, Mathf.Round(Pointer.transform.position.z * 2.0f) * 0.5f);
		NewObj.transform.eulerAngles = Vector3.zero;
		Sound_Spawn.Play();
	}

	/// <summary>
	/// Removes whatever the cursor component reports under the pointer. The sound plays even when
	/// there is nothing.
	/// </summary>
	void DestroyObj()
	{
		if (PointerCode.obj != null)
		{
			Destroy(PointerCode.obj);
		}
		Sound_Delete.Play();
	}

	/// <summary>
	/// 0 shows the main panel, and 1 shows the object panel with the held object's name, which
	/// needs Obj to be set. Other values leave every panel hidden.
	/// </summary>
	void SetText(int i)
	{
		UI_HideAll();
		if (i == 0)
		{
			UI_Main.SetActive(true);
		}
		if (i == 1)
		{
			UI_Obj.SetActive(true);
			UI_Obj.transform.GetChild(0).GetComponent<Text>().text = Obj.GetComponent<LvlEdObj>().Name;
		}
	}

	void UI_HideAll()
	{
		Catalogue.SetActive(false);
		UI_Main.SetActive(false);
		UI_Obj.SetActive(false);
	}
}
