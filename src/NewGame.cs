/*
 * Runs the new-game menu, offering single player, Speedrun and Iron Fella. Start caches its
 * collaborators, loads every LevelInfo asset from Resources/Levels, and labels the Speedrun and
 * Iron Fella buttons as locked or unlocked for the current language. UpdateDesc reads the
 * highlighted index MI.IndNum to choose the preview texture and description. SP, SpeedRun and
 * IronFella set shared Globals state and ask MI to change scene; the last two do nothing until
 * SC.bestlevel is above Globals.MaxLevel. ShowLeaderboards hands control to a leaderboard canvas
 * and hides this menu, and Update watches a key chord that wipes stored records.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class NewGame : MonoBehaviour {
	/// <summary>
	/// MenuInteract on this same GameObject. Its IndNum is the highlighted entry, and this class
	/// compares it with fixed numbers and with the buttons' sibling indices.
	/// </summary>
	private MenuInteract MI;
	private SaveCode SC;
	/// <summary>
	/// Found by object name in Start and retextured by every UpdateDesc branch.
	/// </summary>
	private RawImage NewGameImage;

	/// <summary>
	/// Preview images: none, single player, Speedrun and Iron Fella. The locked and unlocked states
	/// of each mode use the same image.
	/// </summary>
	public Texture Img_None, Img_SP, Img_SR, Img_IF;
	public Text DescText;
	/// <summary>
	/// Public, but Start overwrites whatever the Inspector assigned with the assets loaded from
	/// Resources.
	/// </summary>
	public LevelInfo [] LInfo;
	/// <summary>
	/// The Text on child 0 of this button is its visible label. Its sibling index is what MI.IndNum
	/// is compared against in Update and UpdateDesc.
	/// </summary>
	public GameObject btnSR;
	public GameObject btnIF;
	public GameObject LeaderboardsCanvas;

	/// <summary>
	/// Fills the cached references before any other method uses them. If the objects named "Code"
	/// or "NewGameImage" are missing, GameObject.Find returns null and the chained GetComponent
	/// throws, which leaves SC or NewGameImage unset for the rest of the scene.
	/// </summary>
	void Start () {
		MI              = GetComponent<MenuInteract>();
		SC              = GameObject.Find ("Code").GetComponent<SaveCode> ();
		NewGameImage    = GameObject.Find ("NewGameImage").GetComponent<RawImage> ();
		// The type filter makes LoadAll return only LevelInfo objects, so the Cast cannot fail. An
		// empty or missing folder gives an empty array.
		LInfo           = Resources.LoadAll ("Levels", typeof(LevelInfo)).Cast<LevelInfo> ().ToArray ();
		
		// lock speedrun/ironfella until the single player campaign is complete
		if (SC.bestlevel <= Globals.MaxLevel) {
			// Each language branch sets both labels. If the current language matches none of them,
			// the labels keep the text authored in the scene and show no lock state.
			if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.English) {
				btnSR.transform.GetChild (0).GetComponent <Text> ().text = "Speedrun (Locked)";
				btnIF.transform.GetChild (0).GetComponent <Text> ().text = "Iron Fella (Locked)";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Swedish) {
				btnSR.transform.GetChild (0).GetComponent <Text> ().text = "Snabbrunda (Låst)";
				btnIF.transform.GetChild (0).GetComponent <Text> ().text = "Järngubben (Låst)";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Finnish) {
				btnSR.transform.GetChild (0).GetComponent <Text> ().text = "Speedrun (Lukittu)";
				btnIF.transform.GetChild (0).GetComponent <Text> ().text = "Teräshemmo (Lukittu)";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Korean) {
				btnSR.transform.GetChild (0).GetComponent <Text> ().text = "스피드런 (잠김)";
				btnIF.transform.GetChild (0).GetComponent <Text> ().text = "아이언 펠라 (잠김)";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.ChineseSimplified) {
				btnSR.transform.GetChild (0).GetComponent <Text> ().text = "计时赛 （已锁定）";
				btnIF.transform.GetChild (0).GetComponent <Text> ().text = "钢铁小子 （已锁定）";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.French) {
				btnSR.transform.GetChild (0).GetComponent <Text> ().text = "Speedrun (Verrouillé)";
				btnIF.transform.GetChild (0).GetComponent <Text> ().text = "Iron Fella (Verrouillé)";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Japanese) {
				btnSR.transform.GetChild (0).GetComponent <Text> ().text = "タイムアタック（ロック）";
				btnIF.transform.GetChild (0).GetComponent <Text> ().text = "鉄の男（ロック）";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Russian) {
				btnSR.transform.GetChild (0).GetComponent <Text> ().text = "Спидран (Закрыто)";
				btnIF.transform.GetChild (0).GetComponent <Text> ().text = "Железный парень (Закрыто)";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Spanish) {
				btnSR.transform.GetChild (0).GetComponent <Text> ().text = "Prueba de velocidad (Bloqueada)";
				btnIF.transform.GetChild (0).GetComponent <Text> ().text = "Tipo extremo (Bloqueada)";
			}
		} else {
			if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.English) {
				btnSR.transform.GetChild (0).GetComponent <Text> ().text = "Speedrun";
				btnIF.transform.GetChild (0).GetComponent <Text> ().text = "Iron Fella";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Swedish) {
				btnSR.transform.GetChild (0).GetComponent <Text> ().text = "Snabbrunda";
				btnIF.transform.GetChild (0).GetComponent <Text> ().text = "Järngubben";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Finnish) {
				btnSR.transform.GetChild (0).GetComponent <Text> ().text = "Speedrun";
				btnIF.transform.GetChild (0).GetComponent <Text> ().text = "Teräshemmo";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Korean) {
				btnSR.transform.GetChild (0).GetComponent <Text> ().text = "스피드런";
				btnIF.transform.GetChild (0).GetComponent <Text> ().text = "아이언 펠라";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.ChineseSimplified) {
				btnSR.transform.GetChild (0).GetComponent <Text> ().text = "计时赛";
				btnIF.transform.GetChild (0).GetComponent <Text> ().text = "钢铁小子";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.French) {
				btnSR.transform.GetChild (0).GetComponent <Text> ().text = "Speedrun";
				btnIF.transform.GetChild (0).GetComponent <Text> ().text = "Iron Fella";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Japanese) {
				btnSR.transform.GetChild (0).GetComponent <Text> ().text = "タイムアタック";
				btnIF.transform.GetChild (0).GetComponent <Text> ().text = "鉄の男";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Russian) {
				btnSR.transform.GetChild (0).GetComponent <Text> ().text = "Спидран";
				btnIF.transform.GetChild (0).GetComponent <Text> ().text = "Железный парень";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Spanish) {
				btnSR.transform.GetChild (0).GetComponent <Text> ().text = "Prueba de velocidad";
				btnIF.transform.GetChild (0).GetComponent <Text> ().text = "Tipo extremo";
			}
		}

		// Writes the Iron Fella level count to the Unity console. It changes nothing in the menu.
		print ("Globals.IFlvlcount: " + Globals.IFlvlcount);
	}

// reset speedrun or iron fella records - hold left shift + left ctrl and press X when in speedrun or iron fella menu
	void Update () {
		// GetKeyDown is true only on the frame X goes down, so holding the chord resets once per
		// press. Only the button's exact sibling index counts here, whereas UpdateDesc also
		// accepts the next index.
		if (Input.GetKey (KeyCode.LeftControl) && Input.GetKey (KeyCode.LeftShift) && Input.GetKeyDown (KeyCode.X) && MI.IndNum == btnSR.transform.GetSiblingIndex ()) {
			SC.ResetSR ();
		}
		// Checked separately from the Speedrun reset, but distinct siblings have distinct indices,
		// so at most one reset runs per press.
		if (Input.GetKey (KeyCode.LeftControl) && Input.GetKey (KeyCode.LeftShift) && Input.GetKeyDown (KeyCode.X) && MI.IndNum == btnIF.transform.GetSiblingIndex ()) {
			SC.ResetIF ();
		}
	}

	/// <summary>
	/// Chooses a branch from MI.IndNum in order: 0 clears the panel, 2 is single player, then the
	/// Speedrun and Iron Fella indices. Earlier tests win, so a mode button at sibling index 1 or 2
	/// would show the single player text. If Speedrun sits at index 4 and Iron Fella at 5, index 5
	/// still shows Speedrun. An index matching no branch leaves the image and text as they were.
	/// </summary>
	public void UpdateDesc () {
		if (MI.IndNum == 0) {
			DescText.text = "";
			NewGameImage.texture = Img_None;
		}
		else if (MI.IndNum == 2) {
			// The texture is set before the language test, so with an unmatched language the image
			// changes but DescText keeps its previous text.
			NewGameImage.texture = Img_SP;
			if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.English) {
				DescText.text = "The main campaign.";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Swedish) {
				DescText.text = "Huvudkampanjen.";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Finnish) {
				DescText.text = "Pääkampanja.";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Korean) {
				DescText.text = "메인 캠페인.";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.ChineseSimplified) {
				DescText.text = "主战役。";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.French) {
				DescText.text = "Campagne principale.";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Japanese) {
				DescText.text = "メインキャンペーン。";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Russian) {
				DescText.text = "Основная кампания.";
			}
			else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Spanish) {
				DescText.text = "La campaña principal.";
			}
		}
		else if (MI.IndNum == btnSR.transform.GetSiblingIndex () || MI.IndNum == (btnSR.transform.GetSiblingIndex () + 1)) {
			// Same lock test as Start and SpeedRun, so the description agrees with the button
			// label and with whether selecting the button does anything.
			if (SC.bestlevel <= Globals.MaxLevel) {
				NewGameImage.texture = Img_SR;
				if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.English) {
					DescText.text = "Complete the Single Player Campaign to unlock this mode.";
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Swedish) {
					DescText.text = "Spela igenom huvudkampanjen för att låsa upp detta läge.";
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Finnish) {
					DescText.text = "Läpäise yksinpeli avataksesi tämän moodin.";
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Korean) {
					DescText.text = "싱글 플레이어 캠페인을 완료하여 해당 모드를 잠금 해제하세요.";
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.ChineseSimplified) {
					DescText.text = "完成单人战役可解锁此模式。";
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.French) {
					DescText.text = "Terminez la Campagne Solo pour débloquer ce mode.";
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Japanese) {
					DescText.text = "シングルプレイヤーキャンペーンをクリアして、このモードをアンロックしよう。";
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Russian) {
					DescText.text = "Завершите одиночную кампанию, чтобы открыть этот режим.";
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Spanish) {
					DescText.text = "Completa la campaña de un jugador para desbloquear este modo.";
				}
			} else {
				NewGameImage.texture = Img_SR;
				if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.English) {
					// Shows the stored best-time string for the current special mode.
					// Globals.SpecialModeInt must be a valid index into SR_special_finalstring, or
					// this line throws.
					DescText.text = "Sure, you can beat all the levels, but how fast?\n\nBest completion time: " + SC.SR_special_finalstring [Globals.SpecialModeInt];
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Swedish) {
					DescText.text = "Visst, du kan spela genom alla banor, men hur snabbt?\n\nBästa slut tid: " + SC.SR_special_finalstring[Globals.SpecialModeInt];
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Finnish) {
					DescText.text = "Läpäisit kaikki kentät kyllä, mutta miten nopeasti?\n\nParas läpäisyaika: " + SC.SR_special_finalstring[Globals.SpecialModeInt];
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Korean) {
					DescText.text = "물론 여러분은 모든 레벨을 격파할 수 있죠. 하지만 속도는 어떨까요?\n\n최고 기록:" + SC.SR_special_finalstring[Globals.SpecialModeInt];
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.ChineseSimplified) {
					DescText.text = "没错，你可以打通所有关卡，但是有多快？\n\n最快完成时间：" + SC.SR_special_finalstring[Globals.SpecialModeInt];
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.French) {
					DescText.text = "Bien entendu, vous êtes capable de terminer tous les niveaux, mais à quelle vitesse ?\n\nMeilleur temps : " + SC.SR_special_finalstring[Globals.SpecialModeInt];
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Japanese) {
					DescText.text = "君は全てのレベルをクリアできるだろうが、どのくらい早くいけるだろうか？\n\nベストクリアタイム：" + SC.SR_special_finalstring[Globals.SpecialModeInt];
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Russian) {
					DescText.text = "Ты, конечно, можешь пройти все уровни, но как быстро? \n\nЛучшее время:" + SC.SR_special_finalstring[Globals.SpecialModeInt];
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Spanish) {
					DescText.text = "Vale, eres capaz de superar todos los niveles, pero ¿cómo de rápido? \n\nMejor tiempo:" + SC.SR_special_finalstring[Globals.SpecialModeInt];
				}
			}
		}
		else if (MI.IndNum == btnIF.transform.GetSiblingIndex () || MI.IndNum == (btnIF.transform.GetSiblingIndex () + 1)) {
			if (SC.bestlevel <= Globals.MaxLevel) {
				NewGameImage.texture = Img_IF;
				if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.English) {
					DescText.text = "Complete the Single Player Campaign to unlock this mode.";
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Swedish) {
					DescText.text = "Spela igenom huvudkampanjen för att låsa upp detta läge.";
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Finnish) {
					DescText.text = "Läpäise yksinpeli avataksesi tämän moodin.";
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Korean) {
					DescText.text = "싱글 플레이어 캠페인을 완료하여 해당 모드를 잠금 해제하세요.";
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.ChineseSimplified) {
					DescText.text = "完成单人战役可解锁此模式。";
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.French) {
					DescText.text = "Terminez la Campagne Solo pour débloquer ce mode.";
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Japanese) {
					DescText.text = "シングルプレイヤーキャンペーンをクリアして、このモードをアンロックしよう。";
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Russian) {
					DescText.text = "Завершите одиночную кампанию, чтобы открыть этот режим.";
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Spanish) {
					DescText.text = "Completa la campaña de un jugador para desbloquear este modo.";
				}
			} else {
				NewGameImage.texture = Img_IF;
				if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.English) {
					// The level count comes from Globals.IFlvlcount, not from LInfo. Most
					// translations put the count first, but Korean places it after its word for
					// levels.
					DescText.text = Globals.IFlvlcount + " levels, 1 life. The ultimate stilt walking challenge.\n\nBest completion time: " + SC.IF_special_finalstring [Globals.SpecialModeInt];
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Swedish) {
					DescText.text = Globals.IFlvlcount + " nivåer, 1 liv. Den ultimata styltgångsutmaningen.\n\nBästa slut tid: " + SC.IF_special_finalstring[Globals.SpecialModeInt];
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Finnish) {
					DescText.text = Globals.IFlvlcount + " kenttää, yksi elämä. Ultimaattinen puujalkakävelyhaaste.\n\nParas läpäisyaika: " + SC.IF_special_finalstring[Globals.SpecialModeInt];
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Korean) {
					DescText.text = "레벨 " + Globals.IFlvlcount + " 개, 라이프 1개. 궁극의 죽마 걷기 도전\n\n최고 기록: " + SC.IF_special_finalstring[Globals.SpecialModeInt];
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.ChineseSimplified) {
					DescText.text = Globals.IFlvlcount + "个关卡，1条生命。终极踩高跷挑战。\n\n最快完成时间：" + SC.IF_special_finalstring[Globals.SpecialModeInt];
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.French) {
					DescText.text = Globals.IFlvlcount + " niveaux, 1 vie. Le défi ultime avec des échasses.\n\nMeilleur temps: " + SC.IF_special_finalstring[Globals.SpecialModeInt];
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Japanese) {
					DescText.text = Globals.IFlvlcount + "レベル、1ライフ。究極の竹馬チャレンジ。\n\nベストクリアタイム：" + SC.IF_special_finalstring[Globals.SpecialModeInt];
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Russian) {
					DescText.text = Globals.IFlvlcount + " уровня, 1 жизнь. Высший пилотаж ходьбы на ходулях.\n\nЛучшее время:" + SC.IF_special_finalstring[Globals.SpecialModeInt];
				}
				else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Spanish) {
					DescText.text = Globals.IFlvlcount + " niveles, 1 vida. El desafío definitivo de caminar sobre zancos.\n\nMejor tiempo:" + SC.IF_special_finalstring[Globals.SpecialModeInt];
				}
			}
		}
	}

	/// <summary>
	/// Always starts the campaign at level 1 as player 0, whatever the saved progress. The level
	/// number is stored under "CurrentLevel" and passed directly to ChangeScene.
	/// </summary>
	public void SP(){
		Globals.CurrentMode = Mode.SP;
		Globals.Player = 0;
		Globals.SPlvl = 1;
		PlayerPrefs.SetInt ("CurrentLevel", Globals.SPlvl);
		MI.ChangeScene (Globals.SPlvl);
	}

	/// <summary>
	/// Does nothing while the mode is locked; the test is the inverse of the lock test used for the
	/// label and description.
	/// </summary>
	public void SpeedRun(){
		if (SC.bestlevel > Globals.MaxLevel) {
			Globals.CurrentMode = Mode.Speed;
			Globals.Player = 0;
			Globals.SRlvl = 1;
			// SRlvls maps a run position to the value ChangeScene receives. Starting at position 1
			// means element 0 is not used here.
			MI.ChangeScene (Globals.SRlvls [Globals.SRlvl]);
		} 
	}

	/// <summary>
	/// Same lock rule as SpeedRun. The IFlvls table is indexed from 1 in the same way.
	/// </summary>
	public void IronFella(){
		if (SC.bestlevel > Globals.MaxLevel) {
			Globals.CurrentMode = Mode.Iron;
			Globals.Player = 0;
			Globals.IFlvl = 1;
			MI.ChangeScene (Globals.IFlvls [Globals.IFlvl]);
		}
	}

	/// <summary>
	/// An i of 1 opens the Speedrun board and any other value opens Iron Fella. The chosen button's
	/// current label, including any locked suffix from Start, becomes the leaderboard's LocalName.
	/// </summary>
	public void ShowLeaderboards (int i) {
		LeaderboardsCanvas.SetActive (true);
		if (i == 1) {
			LeaderboardsCanvas.GetComponent <LeaderboardMenu> ().LocalName = btnSR.transform.GetChild (0).GetComponent <Text> ().text;
			// The board name and Globals.SpecialModeInt are passed together, so the records shown
			// match the special mode used for the best time in UpdateDesc.
			LeaderboardsCanvas.GetComponent <LeaderboardMenu> ().LeaderboardDownload ("Speedrun", Globals.SpecialModeInt);
		} else {
			LeaderboardsCanvas.GetComponent <LeaderboardMenu> ().LocalName = btnIF.transform.GetChild (0).GetComponent <Text> ().text;
			LeaderboardsCanvas.GetComponent <LeaderboardMenu> ().LeaderboardDownload ("Iron Fella", Globals.SpecialModeInt);
		}
		// Tells the leaderboard's MenuInteract to return to this object. This must be set before
		// the next line hides it, because a deactivated object also stops running Update here.
		LeaderboardsCanvas.GetComponent <MenuInteract> ().BackDest = gameObject;
		gameObject.SetActive (false);
	}
}
