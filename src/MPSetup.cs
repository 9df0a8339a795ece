/*
 * Drives a local hotseat multiplayer setup menu with three settings: player count, attempts per
 * level, and which level pack to play. Start loads every MPInfo asset under the Resources folder
 * "MP", then restores the three settings from PlayerPrefs through the Set methods. The step
 * handlers Players, Attempts and Levels move a setting by one within its bounds and hand the new
 * value to the matching Set method, which saves it and refreshes its button label. PlayerPrefs is
 * the shared state: each method reads the current value back from it rather than from a field.
 * SetLevels also rebuilds Globals.MPlvls from the chosen pack, and SetDesc writes localized text
 * into DescText for the nine supported languages.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MPSetup : MonoBehaviour {
	MenuInteract MI;
	/// <summary>
	/// Level packs in the order Resources.LoadAll returns them; the index saved under "MpLevels"
	/// selects an entry here, so it must stay between 0 and MPI.Length - 1.
	/// </summary>
	MPInfo[] MPI;
	/// <summary>
	/// Start does not look this up, unlike the three labels below, so it relies on a reference set
	/// on the component before SetDesc runs.
	/// </summary>
	public Text DescText;
	/// <summary>
	/// Whatever is assigned here is replaced in Start by the Text on the first child of the
	/// matching named button.
	/// </summary>
	public Text Text_Players;
	public Text Text_Attempts;
	public Text Text_Levels;
	/// <summary>
	/// Scratch buffer for SetDesc(3). It is reset on each call so level names from an earlier call
	/// are not carried over.
	/// </summary>
	string lvlstring;
	// Use this for initialization
	void Start () {
		MI = GetComponent<MenuInteract>();
		// GameObject.Find matches by exact name and only returns active objects, so a missing or
		// inactive button makes this line throw a NullReferenceException.
		Text_Players = GameObject.Find ("Button-Players").transform.GetChild(0).GetComponent<Text>();
		Text_Attempts = GameObject.Find ("Button-Attempts").transform.GetChild(0).GetComponent<Text>();
		Text_Levels = GameObject.Find ("Button-Levels").transform.GetChild(0).GetComponent<Text>();
		// If no MPInfo assets sit under Resources/MP, the array is empty and the SetLevels call
		// below throws on MPI[0].
		MPI = Resources.LoadAll ("MP", typeof(MPInfo)).Cast<MPInfo>().ToArray();
		// MPI must be loaded before these calls because SetLevels indexes it. The defaults 2, 3
		// and 0 apply only when a key is missing. The setters write the values back, so the later
		// GetInt calls without defaults read stored values.
		SetPlayers (PlayerPrefs.GetInt ("MpPlayers", 2));
		SetAttempts (PlayerPrefs.GetInt ("MpAttempts", 3));
		SetLevels (PlayerPrefs.GetInt ("MpLevels", 0));
		// 0 matches none of SetDesc's specific codes, so it selects the welcome text.
		SetDesc (0);
	}

	/// <summary>
	/// 0 steps down and 1 steps up; any other value does nothing. The guards check for equality
	/// with the ends 2 and 100. For example, a stored 100 with i = 1 is left as is, and a stored 5
	/// with i = 0 becomes 4.
	/// </summary>
	public void Players(int i)
	{
		if (i == 0 && PlayerPrefs.GetInt ("MpPlayers") != 2) {
			SetPlayers (PlayerPrefs.GetInt ("MpPlayers") - 1);
		} else if (i == 1 && PlayerPrefs.GetInt ("MpPlayers") != 100) {
			SetPlayers (PlayerPrefs.GetInt ("MpPlayers") + 1);
		}
	}
	/// <summary>
	/// Does no range checking of its own; callers pass either a stepped value or the saved or
	/// default value from Start. The label shows the value read back from PlayerPrefs.
	/// </summary>
	public void SetPlayers(int i)
	{
		PlayerPrefs.SetInt ("MpPlayers", i);
		Text_Players.text = PlayerPrefs.GetInt("MpPlayers").ToString();
	}
	/// <summary>
	/// Same stepping scheme as Players, with ends 1 and 10. For example, 1 with i = 0 stays 1.
	/// </summary>
	public void Attempts(int i)
	{
		if (i == 0 && PlayerPrefs.GetInt ("MpAttempts") != 1) {
			SetAttempts (PlayerPrefs.GetInt ("MpAttempts") - 1);
		} else if (i == 1 && PlayerPrefs.GetInt ("MpAttempts") != 10) {
			SetAttempts (PlayerPrefs.GetInt ("MpAttempts") + 1);
		}
	}
	public void SetAttempts(int i)
	{
		PlayerPrefs.SetInt ("MpAttempts", i);
		Text_Attempts.text = PlayerPrefs.GetInt("MpAttempts").ToString();
	}
	/// <summary>
	/// The upper end depends on how many packs were loaded. With 3 packs, index 2 with i = 1 stays
	/// at 2. SetDesc(3) runs even when no step happened, so the description always shows the
	/// current pack's contents.
	/// </summary>
	public void Levels(int i)
	{
		if (i == 0 && PlayerPrefs.GetInt ("MpLevels") != 0) {
			SetLevels (PlayerPrefs.GetInt ("MpLevels") - 1);
		} else if (i == 1 && PlayerPrefs.GetInt ("MpLevels") != MPI.Length - 1) {
			SetLevels (PlayerPrefs.GetInt ("MpLevels") + 1);
		}
		SetDesc (3);
	}
	/// <summary>
	/// i must be a valid index into MPI, otherwise this throws IndexOutOfRangeException. The label
	/// first gets the index as a number. One of the language branches then replaces it with the
	/// pack name, so under any other language the number stays visible.
	/// </summary>
	public void SetLevels(int i)
	{
		PlayerPrefs.SetInt ("MpLevels", i);
		Text_Levels.text = PlayerPrefs.GetInt("MpLevels").ToString();
		// Rebuilt on every call, so it always mirrors the currently selected pack.
		Globals.MPlvls = new int[MPI [i].Levels.Length];
		for (int j = 0; j < MPI [i].Levels.Length; j++) 
		{
			// Each level asset's name is parsed as an integer. Levels named "4" and "12" give {4,
			// 12}, and a name that is not a plain integer makes int.Parse throw FormatException.
			Globals.MPlvls [j] = int.Parse(MPI [i].Levels [j].name);
		}

		// Picks the pack's name field for the current language. The checks run in order and stop
		// at the first match.
		if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.English) {
			Text_Levels.text = MPI [i].NameENG;
		} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Swedish) {
			Text_Levels.text = MPI [i].NameSWE;
		} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Finnish) {
			Text_Levels.text = MPI [i].NameFIN;
		} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Korean) {
			Text_Levels.text = MPI [i].NameKOR;
		} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.ChineseSimplified) {
			Text_Levels.text = MPI [i].NameCHI;
		} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.French) {
			Text_Levels.text = MPI [i].NameFRA;
		} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Japanese) {
			Text_Levels.text = MPI [i].NameJAP;
		} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Russian) {
			Text_Levels.text = MPI [i].NameRUS;
		} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Spanish) {
			Text_Levels.text = MPI [i].NameSPA;
		}
	}

	/// <summary>
	/// i selects the message: 1 for players, 2 for attempts, 3 for the selected pack's level list,
	/// 10 for a settings summary, and anything else for the welcome text. If the current language
	/// is none of the nine handled, DescText keeps its previous text.
	/// </summary>
	public void SetDesc(int i)
	{
		// The "(2-100)" in each string matches the bounds enforced in Players.
		if(i == 1)
		{
			if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.English) {
				DescText.text = "Set the number of players. \n\n(2-100)";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Swedish) {
				DescText.text = "Välj antalet spelare. \n\n(2-100)";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Finnish) {
				DescText.text = "Aseta pelaajamäärä.\n\n(2-100)";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Korean) {
				DescText.text = "플레이어 수를 설정합니다.\n\n(2-100)";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.ChineseSimplified) {
				DescText.text = "设置玩家数量。\n\n(2-100)";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.French) {
				DescText.text = "Indiquez le nombre de joueurs. \n\n(2-100)";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Japanese) {
				DescText.text = "プレイヤー数を設定してください。\n\n(2-100)";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Russian) {
				DescText.text = "Задайте число игроков.\n\n(2-100)";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Spanish) {
				DescText.text = "Establece la cantidad de jugadores.\n\n(2-100)";
			}
		}
		else if(i == 2)
		{
			// The "(1-10)" in each string matches the bounds enforced in Attempts.
			if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.English) {
				DescText.text = "Set the number attempts each player gets per level.\n\n(1-10)";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Swedish) {
				DescText.text = "Välj antalet försök varje spelare får per nivå.\n\n(1-10)";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Finnish) {
				DescText.text = "Aseta kuinka monta yritystä joka pelaajalla on per kenttä.\n\n(1-10)";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Korean) {
				DescText.text = "레벨마다 각 플레이어의 시도 횟수를 설정합니다.\n\n(1-10)";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.ChineseSimplified) {
				DescText.text = "设置每个玩家每关可用的尝试次数。\n\n(1-10)";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.French) {
				DescText.text = "Indiquez le nombre de tentatives que chaque joueur dispose par niveau.\n\n(1-10)";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Japanese) {
				DescText.text = "レベルごとに各プレイヤーが挑戦できる回数を設定してください。\n\n(1-10)";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Russian) {
				DescText.text = "Установите число попыток для прохождения уровня.\n\n(1-10)";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Spanish) {
				DescText.text = "Establece la cantidad de intentos por nivel que tiene cada jugador.\n\n(1-10)";
			}
		}
		else if(i == 3)
		{
			// Each level name is appended with a leading newline, so the list starts on the line
			// after the header. For pack "A" with levels X and Y, the English text becomes "'A'
			// includes: \nX\nY".
			lvlstring = "";
			if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.English) {
				// The pack is looked up again from the saved "MpLevels" index, which has to be a
				// valid MPI index at this point.
				foreach( LevelInfo lvls in MPI[PlayerPrefs.GetInt("MpLevels")].Levels)
				{
					lvlstring = lvlstring + "\n" + lvls.NameENG;
				}
				DescText.text = "'" + MPI[PlayerPrefs.GetInt("MpLevels")].NameENG + "' includes: " + lvlstring;
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Swedish) {
				foreach( LevelInfo lvls in MPI[PlayerPrefs.GetInt("MpLevels")].Levels)
				{
					lvlstring = lvlstring + "\n" + lvls.NameSWE;
				}
				DescText.text = "'" + MPI[PlayerPrefs.GetInt("MpLevels")].NameSWE + "' innehåller: " + lvlstring;
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Finnish) {
				foreach( LevelInfo lvls in MPI[PlayerPrefs.GetInt("MpLevels")].Levels)
				{
					lvlstring = lvlstring + "\n" + lvls.NameFIN;
				}
				DescText.text = "'" + MPI[PlayerPrefs.GetInt("MpLevels")].NameFIN + "' sisältää: " + lvlstring;
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Korean) {
				foreach( LevelInfo lvls in MPI[PlayerPrefs.GetInt("MpLevels")].Levels)
				{
					lvlstring = lvlstring + "\n" + lvls.NameKOR;
				}
				DescText.text = "'" + MPI[PlayerPrefs.GetInt("MpLevels")].NameKOR + "' : " + lvlstring;
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.ChineseSimplified) {
				foreach( LevelInfo lvls in MPI[PlayerPrefs.GetInt("MpLevels")].Levels)
				{
					lvlstring = lvlstring + "\n" + lvls.NameCHI;
				}
				DescText.text = "'" + MPI[PlayerPrefs.GetInt("MpLevels")].NameCHI + "' : " + lvlstring;
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.French) {
				foreach( LevelInfo lvls in MPI[PlayerPrefs.GetInt("MpLevels")].Levels)
				{
					lvlstring = lvlstring + "\n" + lvls.NameFRA;
				}
				DescText.text = "'" + MPI[PlayerPrefs.GetInt("MpLevels")].NameFRA + "' contient: " + lvlstring;
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Japanese) {
				foreach( LevelInfo lvls in MPI[PlayerPrefs.GetInt("MpLevels")].Levels)
				{
					lvlstring = lvlstring + "\n" + lvls.NameJAP;
				}
				DescText.text = "'" + MPI[PlayerPrefs.GetInt("MpLevels")].NameJAP + "' contient: " + lvlstring;
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Russian) {
				foreach( LevelInfo lvls in MPI[PlayerPrefs.GetInt("MpLevels")].Levels)
				{
					lvlstring = lvlstring + "\n" + lvls.NameRUS;
				}
				DescText.text = "'" + MPI[PlayerPrefs.GetInt("MpLevels")].NameRUS + "' contient: " + lvlstring;
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Spanish) {
				foreach( LevelInfo lvls in MPI[PlayerPrefs.GetInt("MpLevels")].Levels)
				{
					lvlstring = lvlstring + "\n" + lvls.NameSPA;
				}
				DescText.text = "'" + MPI[PlayerPrefs.GetInt("MpLevels")].NameSPA + "' contient: " + lvlstring;
			}
		}
		else if(i == 10)
		{
			// Summary of all three current settings, each read fresh from PlayerPrefs. The levels
			// line shows the localized pack name rather than the index.
			if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.English) {
				DescText.text = "Game settings:\nPlayers: " + PlayerPrefs.GetInt("MpPlayers").ToString() +  "\nAttempts: " + PlayerPrefs.GetInt("MpAttempts").ToString() + "\nLevels: " + MPI[PlayerPrefs.GetInt("MpLevels")].NameENG;
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Swedish) {
				DescText.text = "Match inställningar:\nSpelare: " + PlayerPrefs.GetInt("MpPlayers").ToString() +  "\nFörsök: " + PlayerPrefs.GetInt("MpAttempts").ToString() + "\nNivåer: " + MPI[PlayerPrefs.GetInt("MpLevels")].NameSWE;
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Finnish) {
				DescText.text = "Peliasetukset:\nPelaajat: " + PlayerPrefs.GetInt("MpPlayers").ToString() +  "\nYrityksiä per kenttä: " + PlayerPrefs.GetInt("MpAttempts").ToString() + "\nKentät: " + MPI[PlayerPrefs.GetInt("MpLevels")].NameFIN;
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Korean) {
				DescText.text = "게임 설정:\n플레이어 수: " + PlayerPrefs.GetInt("MpPlayers").ToString() +  "\n시도 횟수/레벨: " + PlayerPrefs.GetInt("MpAttempts").ToString() + "\n레벨: " + MPI[PlayerPrefs.GetInt("MpLevels")].NameKOR;
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.ChineseSimplified) {
				DescText.text = "游戏设置：\n玩家： " + PlayerPrefs.GetInt("MpPlayers").ToString() +  "\n尝试次数/关卡： " + PlayerPrefs.GetInt("MpAttempts").ToString() + "\n关卡： " + MPI[PlayerPrefs.GetInt("MpLevels")].NameCHI;
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.French) {
				DescText.text = "Options de partie:\nJoueurs: " + PlayerPrefs.GetInt("MpPlayers").ToString() +  "\nTentatives: " + PlayerPrefs.GetInt("MpAttempts").ToString() + "\nNiveaux: " + MPI[PlayerPrefs.GetInt("MpLevels")].NameFRA;
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Japanese) {
				DescText.text = "ゲーム設定：\nプレイヤー： " + PlayerPrefs.GetInt("MpPlayers").ToString() +  "\n挑戦回数/レベル： " + PlayerPrefs.GetInt("MpAttempts").ToString() + "\nレベル： " + MPI[PlayerPrefs.GetInt("MpLevels")].NameJAP;
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Russian) {
				DescText.text = "Настройки игры:\nИгроки: " + PlayerPrefs.GetInt("MpPlayers").ToString() +  "\nПопытки/уровень: " + PlayerPrefs.GetInt("MpAttempts").ToString() + "\nУровни: " + MPI[PlayerPrefs.GetInt("MpLevels")].NameRUS;
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Spanish) {
				DescText.text = "Ajustes del juego:\nJugadores: " + PlayerPrefs.GetInt("MpPlayers").ToString() +  "\nIntentos/nivel: " + PlayerPrefs.GetInt("MpAttempts").ToString() + "\nNiveles: " + MPI[PlayerPrefs.GetInt("MpLevels")].NameSPA;
			}
		}
		else
		{
			// Reached from Start through SetDesc(0) and by any code not handled above.
			if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.English) {
				DescText.text = "Welcome to the Local Hotseat Multiplayer mode. It works like this: each player gets a certain number of attempts to complete a level, then passes the controller to the next player.\n\nLet's start by setting up the game.";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Swedish) {
				DescText.text = "Välkommen till Lokala Hotseat Flerspelarläget. It funkar så här: var spelare får ett visst antal försök att klara varja nivå, sedan skickar hen kontrollen till nästa spelare. \n\nVi börjar med inställningarna för spelet.";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Finnish) {
				DescText.text = "Tervetuloa paikalliseen hotseat moninpelimuotoon. Moninpelissä joka pelaajalla on määrätty määrä yrityksiä kentän läpäisyyn. Tämän jälkeen pelaaja antaa ohjaimen seuraavalle pelaajalle. Aloitetaan asettelemalla pelin asetukset.";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Korean) {
				DescText.text = "로컬 핫시트 멀티 플레이어 모드에 참여하신 것을 환영합니다. 각 플레이어는 레벨을 완료할 수 있는 특정 시도 횟수를 정한 후, 다음 플레이어에게 컨트롤러를 넘깁니다. 먼저 게임 설정을 시작해봅시다.";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.ChineseSimplified) {
				DescText.text = "欢迎来到本地多人热座模式。其运作原理如下：每个玩家在特定的尝试次数内完成一个关卡，然后将控制器传递给下一个玩家。我们先开始设置游戏吧。";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.French) {
				DescText.text = "Bienvenue dans le mode Multijoueur Local (HotSeat).Chaque joueur dispose d'un certain nombre de tentatives pour terminer un niveau, puis celui-ci passe la manette au joueur suivant. Commençons par configurer la partie.";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Japanese) {
				DescText.text = "ローカル・ホットシート・マルチプレイヤーモードへようこそ。このモードでは、各プレイヤーは決まった回数だけレベルクリアに挑戦し、コントローラーを次のプレイヤーに渡します。さぁ、まずはゲームの準備を始めましょう。";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Russian) {
				DescText.text = "Добро пожаловать в многопользовательский режим, где вы играете на одном и том же устройстве. Правила такие: у каждого игрока есть определенное число попыток пройти уровень, затем геймпад передается другому игроку. Давайте начнем с настроек.";
			} else if (MultiLanguageManager.GetCurrentLanguage () == SystemLanguage.Spanish) {
				DescText.text = "Te damos la bienvenida al modo multijugador local por turnos. Cada jugador tiene una cantidad concreta de intentos para completar un nivel, y luego le pasa el mando al siguiente jugador. Comencemos por la configuración de la partida.";
			}
		}
	}
}
