/*
 * Walks each multiplayer player in turn through naming, clothing and the inverted-control setting,
 * then starts the match. OnEnable resets to player 0 and calls NextPlayer, which saves a default
 * name if needed, advances Globals.Player, redraws clothes and the invert button, and loads that
 * player's saved name. Typing is driven through TypeName, which EnterName sets and Update consumes
 * once per frame. A call past the last player resets the shared match globals and loads the first
 * multiplayer level.
 */
using InControl;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MPCharSetup : MonoBehaviour
{
    MenuInteract MI;
    public FellaCamCode FCC;
    SaveCode SC;
    MPInfo[] MPI;
    Text Text_PlayerNo;
    InputField NameInput;
    int TypeName;
    int player;
    public GameObject btnInvertCtrl;
    public GameObject btn_Next;
    public GameObject btn_Play;
    public GetDressed[] GD;

    // Use this for initialization
    void Start()
    {
        FCC.FellaCamTarget = new Vector3(0, -101, -10);
        FCC.FellaRotTarget = 0;
        FCC.FellaCamTimer = 0;
    }

    void OnEnable()
    {
        MI = GetComponent<MenuInteract>();
        SC = GameObject.Find("Code").GetComponent<SaveCode>();
        MPI = Resources.LoadAll("MP", typeof(MPInfo)).Cast<MPInfo>().ToArray();
        Text_PlayerNo = GameObject.Find("Text_PlayerNo").GetComponent<Text>();
        NameInput = GameObject.Find("Button-Name").transform.GetChild(0).GetComponent<InputField>();
        btn_Next.SetActive(true);
        btn_Play.SetActive(false);
        // Starting at 0 makes the next call skip the default-name step and land on player 1.
        player = 0;
        NextPlayer();
    }

    void ChangeClothes()
    {
        // Only entries from index 1 on are redrawn, here and in RandomizeClothes.
        for (int i = 1; i < GD.Length; i++)
        {
            GD[i].ChangeClothes();     
        }
        FCC.FellaCamTarget = new Vector3(0, -101, -10);
        FCC.FellaRotTarget = 0;
        FCC.FellaCamTimer = 0;
    }

    public void RandomizeClothes()
    {
        for (int i = 1; i < GD.Length; i++)
        {
            // The int overload of Random.Range excludes its maximum, so this picks an item index
            // from 0 to Items.Length-1. The index is saved under "char" plus the object's name.
            int GDrnd = Random.Range(0, GD[i].Items.Length);
            SC.SaveChar("char"+GD[i].gameObject.name, GDrnd);

        }
        ChangeClothes();
    }

    public void InvertCtrl()
    {
        // A setting of 1 becomes 0; any other value becomes 1.
        if (SC.inv[Globals.Player] == 1)
        {
            SetInvertCtrl(0);
        }
        else
        {
            SetInvertCtrl(1);
        }
    }

    public void SetInvertCtrl(int i)
    {
        // Children 0 and 1 show the two states, so i must be 0 or 1.
        btnInvertCtrl.transform.GetChild(0).gameObject.SetActive(false);
        btnInvertCtrl.transform.GetChild(1).gameObject.SetActive(false);
        btnInvertCtrl.transform.GetChild(i).gameObject.SetActive(true);
        SC.SaveInv(i);
    }

    // Update is called once per frame
    void Update()
    {
        // TypeName is a one-frame request: 2 focuses the field, and 0 unfocuses it and saves its
        // text. It is reset to 1, which does nothing, after every frame.
        if (TypeName == 2)
        {
            NameInput.ActivateInputField();
        }
        else if (TypeName == 0)
        {
            NameInput.DeactivateInputField();
            SC.SaveName(NameInput.text);
        }
        TypeName = 1;
    }

    public void EnterName(int e)
    {
        TypeName = e;
    }

    public void NextPlayer()
    {
        // An empty name is replaced by a localized default for the player being left, e.g. "Player
        // 2"; for unlisted languages nothing is saved.
        if (NameInput.text == "" && player != 0)
        {
            print("no name entered, fill out default");
            if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
            {
                SC.SaveName("Player "+player);
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
            {
                SC.SaveName("Spelare " + player);
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
            {
                SC.SaveName("Pelaaja " + player);
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
            {
                SC.SaveName("플레이어 " + player);
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.ChineseSimplified)
            {
                SC.SaveName("玩家 " + player);
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
            {
                SC.SaveName("Joueur " + player);
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
            {
                SC.SaveName("プレイヤー " + player);
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
            {
                SC.SaveName("Игрок " + player);
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
            {
                SC.SaveName("Jugador " + player);
            }
        }
        // With MpPlayers 3, OnEnable shows player 1. Two calls reach player 3 and swap Next for
        // Play, and a further call starts the match.
        if (player < PlayerPrefs.GetInt("MpPlayers"))
        {
            player++;
            Globals.Player = player;
            ChangeClothes();
            SetInvertCtrl(SC.inv[Globals.Player]);
            if (player == PlayerPrefs.GetInt("MpPlayers"))
            {
                btn_Next.SetActive(false);
                btn_Play.SetActive(true);
            }
            Text_PlayerNo.text = player.ToString() + " / " + PlayerPrefs.GetInt("MpPlayers").ToString();
            NameInput.text = SC.names[player];
            // Requests an unfocus on the next frame, which passes the just-loaded name back to
            // SaveName.
            TypeName = 0;
        }
        else
        {
            print("play multiplayer, going to level: "+ Globals.MPlvls[0]);
            Globals.CurrentMode = Mode.MP;
            Globals.Player = 1;
            Globals.MPlvl = 0;
            Globals.MPwinnerIndex = new List<int>();

            // MPDistance and MPEndtime must be at least as long as MPWinner.
            for (int i = 0; i < Globals.MPWinner.Length; i++)
            {
                Globals.MPWinner[i] = 0;
                Globals.MPDistance[i] = 0;
                Globals.MPEndtime[i] = 0;
            }
            MI.ChangeScene(Globals.MPlvls[0]);
        }
    }
}
