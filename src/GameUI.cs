/*
 * Drives the in-level HUD and the end-of-run popups for story, speedrun, Iron and local
 * multiplayer play. Each frame it checks Globals.CurrentState and Globals.CurrentMode, and it
 * reads timers, attempts, unlocks and save data through the CurrentLevel component on the same
 * object. Start finds the scene's UI objects by name and sizes the multiplayer arrays. In most
 * states Update then hides everything with HideAll and re-enables only what that state and mode
 * need. Won and Lost spread their popups over several frames with endtimer and endfadetimer, and
 * EndState and activeSelf checks make one-time setup and sounds fire once. For multiplayer,
 * MPNext, MPSetTag and MPEnd step through attempts, players and levels via CL.MPstate, keeping
 * per-player results in arrays indexed from 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Needs a txts array with at least twelve entries, because Update and MPNext write up to txts[11].
/// NewContentVid needs at least four clips, because it is indexed by NCint, which can be up to 3.
/// FrostedBG, NewItem, NewContent, NewContentVidObj, btn_Leaderboards and MPDistTag come from the
/// Inspector, while the private references below are looked up by name in Start.
/// </summary>
public class GameUI : MonoBehaviour
{

    // Attach this script to Manager (empty gameobject)
    private CurrentLevel CL;

    /// <summary>
    /// Shared text slots. Index 2 holds the running time, 4 the best time, 5 the headline, 6 the
    /// result details, 9 the current multiplayer player and 11 the attempt count. HideAll
    /// deactivates every entry, so each state has to switch on the ones it uses.
    /// </summary>
    public Text[] txts;
    /// <summary>
    /// Seconds spent in the current end state. Won moves on when it reaches 2 and the Iron loss
    /// popup waits until it reaches 1. Confirm input jumps it straight to the limit, and Startline
    /// resets it to 0 for each new run.
    /// </summary>
    float endtimer;
    /// <summary>
    /// Blur radius written to FrostedBG's material after a win. It grows by 5 per second and stops
    /// once it reaches 5, so the fade lasts about one second. It is reset in Startline.
    /// </summary>
    float endfadetimer;
    /// <summary>
    /// Enabled only after the win message phase ends; HideAll disables the Image component each
    /// time it runs.
    /// </summary>
    public Image FrostedBG;
    /// <summary>
    /// Set to 1 on the first frame the win buttons and popups are built, so that block runs once
    /// per win. Startline puts it back to 0.
    /// </summary>
    private int EndState = 0; // 1 = Win, 2 = Lose

    public GameObject Canvas;
    public GameObject PauseMenu;
    public GameObject NewItem;
    public Text[] NewItemText;
    public GameObject NewContent;
    public Text NewContentText;
    public GameObject NewContentVidObj;
    public UnityEngine.Video.VideoClip[] NewContentVid;
    /// <summary>
    /// Mode announced by the new-content popup, from 1 to 3. It selects the clip in NewContentVid,
    /// becomes Globals.SpecialModeInt if the player starts that mode, and completes the PlayerPrefs
    /// key NewContent_Mode1, 2 or 3.
    /// </summary>
    int NCint;
    /// <summary>
    /// Clothing entry found when the new-item popup opens. NewItemClose reads its Cat and ItemNum
    /// to equip it, so the popup must be filled before it can close.
    /// </summary>
    private ClothingInfo UnlockedInfo;

    /// <summary>
    /// Private UI references from here on are filled by name in Start and switched on and off each
    /// frame by Update and HideAll.
    /// </summary>
    private GameObject UI_BG;
    private GameObject btn_Retry;
    private GameObject btn_Skip;
    private GameObject btn_SkipNotice;
    private GameObject btn_Switch;
    private GameObject btn_SwitchNotice;
    private GameObject Text_AlreadySkipped;
    private GameObject Text_AlreadyCompleted;
    private Text Text_Levelskips;
    private GameObject Leaderboards;
    public GameObject btn_Leaderboards;
    private GameObject btn_Next;
    private GameObject btn_Start;
    private GameObject TimeBox;
    private GameObject TopProgressBG;
    private GameObject TopProgressBar;
    private Text Text_TopProgress;

    /// <summary>
    /// Changed only through PauseOptions.
    /// </summary>
    public bool PauseOptionsOpen;

    private AudioSource Audio_GameOver;

    // Time Attack/Iron Fella end of run popup.
    private GameObject Progress;
    private GameObject IF_path;
    private GameObject IF_fail;
    private Text SR_Path;
    /// <summary>
    /// Fastest multiplayer finish on the current level. It starts at 10000, so any finish below
    /// that replaces it and makes that player the level winner in MPNext.
    /// </summary>
    private float MPbesttime = 10000;
    private List<int> MPwinnerIndex = new List<int>();
    private Text Prog_Header;
    private RectTransform ProgBar;
    private Text Prog_time;
    private Text Prog_stats;
    private AudioSource IF_Audio_fail;
    private AudioSource IF_Audio_continue;
    private AudioSource IF_Audio_win;

    // MP
    private GameObject MP;
    /// <summary>
    /// Largest distance found by MPEnd when nobody finished the level. It starts at 0, so a player
    /// needs a distance above 0 to be picked.
    /// </summary>
    private float MPbestdistance;
    /// <summary>
    /// Best distance per player, indexed 1 to MpPlayers with slot 0 unused. MPNext raises an entry
    /// only when a lost attempt goes farther than the stored value.
    /// </summary>
    private float[] MPplayerdistance;
    /// <summary>
    /// Per-player finish time multiplied by 100, written when that player wins. MPEnd reads a value
    /// of 0 as did-not-finish and lists the best distance instead.
    /// </summary>
    private float[] MPplayerendtime;
    private Text MPStats;
    /// <summary>
    /// Stats text that MPEnd builds by appending one line or segment per player; it is shown in
    /// MPStats and, at match end, saved to PlayerPrefs.
    /// </summary>
    private string MPstring;
    private GameObject Text_MP_LevelWinner;
    private GameObject Text_MP_MatchWinner;
    private GameObject Text_MP_StatsHeader;
    private GameObject btn_MPNextAttempt;
    private GameObject btn_MPNextPlayer;
    private GameObject btn_MPNextLevel;
    private GameObject btn_MPReturn;
    public GameObject MPDistTag;
    /// <summary>
    /// Distance marker per player number, created on first use by MPSetTag and moved on later
    /// farther attempts. It is allocated only in multiplayer.
    /// </summary>
    private GameObject[] MPTag;
    /// <summary>
    /// Match winners' names joined with " / "; for a tie MPEnd trims the leading separator and
    /// appends the tie word.
    /// </summary>
    private string MPWinnerstring;
    /// <summary>
    /// When true, Update calls HideAll after every state branch, so nothing set up earlier in that
    /// frame stays visible.
    /// </summary>
    private bool GUIhidden;

    void Start()
    {
        // CurrentLevel must sit on this same GameObject; every later read of timers, attempts,
        // save data and MPstate goes through CL.
        CL = GetComponent<CurrentLevel>();
        // GameObject.Find returns only active objects, so each named element must be active when
        // Start runs. Update's HideAll calls hide them from the first frame on.
        UI_BG = GameObject.Find("UI_BG");
        btn_Retry = GameObject.Find("btn_Retry");
        btn_Skip = GameObject.Find("btn_Skip");
        btn_SkipNotice = GameObject.Find("btn_SkipNotice");
        btn_Switch = GameObject.Find("btn_Switch");
        btn_SwitchNotice = GameObject.Find("btn_SwitchNotice");
        Text_AlreadySkipped = GameObject.Find("Text_AlreadySkipped");
        Text_AlreadyCompleted = GameObject.Find("Text_AlreadyCompleted");
        // Components are fetched straight from the Find result, so a missing or inactive object
        // with these names throws a NullReferenceException in Start instead of failing later.
        Text_Levelskips = GameObject.Find("Text_Levelskips").GetComponent<Text>();
        btn_Next = GameObject.Find("btn_Next");
        btn_Start = GameObject.Find("btn_Start");
        // Held so HideAll can deactivate the leaderboard panel each frame; nothing in this class
        // activates it directly.
        Leaderboards = GameObject.Find("SteamLeaderboard");
        TimeBox = GameObject.Find("TimeBox");
        Audio_GameOver = GameObject.Find("Audio_GameOver").GetComponent<AudioSource>();
        TopProgressBG = GameObject.Find("TopProgressBG");
        TopProgressBar = GameObject.Find("TopProgressBar");
        Text_TopProgress = GameObject.Find("TextProgress").GetComponent<Text>();
        // Time Attack end of run popup
        Progress = GameObject.Find("Progress");
        // The IF_path and IF_fail GameObjects are toggled as a whole, while their Text components
        // are only reached for the Japanese repositioning below.
        IF_path = GameObject.Find("Text_IF_Path");
        IF_fail = GameObject.Find("Text_IF_Fail");
        Prog_Header = GameObject.Find("Text_Prog_Header").GetComponent<Text>();
        ProgBar = GameObject.Find("ProgressBar").GetComponent<RectTransform>();
        Prog_time = GameObject.Find("Text_Prog_Time").GetComponent<Text>();
        Prog_stats = GameObject.Find("Text_Prog_Stats").GetComponent<Text>();
        SR_Path = GameObject.Find("Text_SR_Path").GetComponent<Text>();
        IF_Audio_fail = GameObject.Find("IF_Audio_fail").GetComponent<AudioSource>();
        IF_Audio_continue = GameObject.Find("IF_Audio_continue").GetComponent<AudioSource>();
        IF_Audio_win = GameObject.Find("IF_Audio_win").GetComponent<AudioSource>();
        // Multiplayer
        MP = GameObject.Find("MP");
        // Sized to MpPlayers + 1 so players can be indexed 1..MpPlayers directly; with 3 players
        // the array has 4 slots and slot 0 stays 0. The setting is read here even outside
        // multiplayer.
        MPplayerdistance = new float[PlayerPrefs.GetInt("MpPlayers") + 1]; // es bilden mehrere Array mit der gleichen n-Spieler Anzahl
        MPplayerendtime = new float[PlayerPrefs.GetInt("MpPlayers") + 1];
        Text_MP_LevelWinner = GameObject.Find("Text_MP_LevelWinner");
        Text_MP_MatchWinner = GameObject.Find("Text_MP_MatchWinner");
        btn_MPNextAttempt = GameObject.Find("btn_MPNextAttempt");
        btn_MPNextPlayer = GameObject.Find("btn_MPNextPlayer");
        btn_MPNextLevel = GameObject.Find("btn_MPNextLevel");
        btn_MPReturn = GameObject.Find("btn_MPReturn");
        MPStats = GameObject.Find("Text_MP_Stats").GetComponent<Text>();
        // MP is deactivated only after its child texts and buttons above were found, because Find
        // would miss them under an inactive parent. For the same reason MPEnd looks up
        // Text_MP_Name only after it reactivates MP.
        MP.SetActive(false);

        // Language fixes
        if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.German)
        {
            // German, French and Russian only shrink the progress header font. Japanese also moves
            // the path, fail and header texts to new local positions.
            Prog_Header.fontSize = 38;
        }
        if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
        {
            Prog_Header.fontSize = 38;
        }
        if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
        {
            Prog_Header.fontSize = 28;
            // For Japanese the path and fail lines go to local y = -50 and the header to y = 68,
            // all centred on x = 0.
            IF_path.GetComponent<Text>().rectTransform.localPosition = new Vector3(0, -50, 0);
            IF_fail.GetComponent<Text>().rectTransform.localPosition = new Vector3(0, -50, 0);
            SR_Path.rectTransform.localPosition = new Vector3(0, -50, 0);
            Prog_Header.rectTransform.localPosition = new Vector3(0, 68, 0);
        }
        if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
        {
            Prog_Header.fontSize = 32;
        }

        // Only Speed and Iron get progress bars. Their widths scale with levels done, and every
        // other mode hides the top bar here.
        if (Globals.CurrentMode == Mode.Speed)
        {
            // Mathf.Round returns float, so the division is done in floating point. Level 3 of 12
            // gives 3 / 12 * 250 = 62.5 for the top bar and 3 / 12 * 380 = 95 for the popup bar,
            // height 20 for both.
            TopProgressBar.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.Round(Globals.SRlvl) / Mathf.Round(Globals.SRlvlcount) * 250, 20);
            ProgBar.sizeDelta = new Vector2(Mathf.Round(Globals.SRlvl) / Mathf.Round(Globals.SRlvlcount) * 380, 20);

            // Texts are set only for the nine languages listed. Any other language keeps whatever
            // the scene's Text components already hold, and the same applies to every language
            // chain below.
            if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
            {
                SR_Path.text = "YOU HAVE COMPLETED LEVEL " + Globals.SRlvl + " / " + Globals.SRlvlcount + " OF YOUR";
                Prog_Header.text = "SPEEDRUN";
                Text_TopProgress.text = "SPEEDRUN LEVEL: " + Globals.SRlvl + " / " + Globals.SRlvlcount;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
            {
                SR_Path.text = "DU HAR KLARAT AV NIVÅ " + Globals.SRlvl + " / " + Globals.SRlvlcount + " AV DIN";
                Prog_Header.text = "SNABBRUNDA";
                Text_TopProgress.text = "SNABBRUNDA NIVÅ: " + Globals.SRlvl + " / " + Globals.SRlvlcount;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
            {
                SR_Path.text = "OLET LÄPÄISSYT " + Globals.SRlvl + " / " + Globals.SRlvlcount + " KENTTÄÄ";
                Prog_Header.text = "SPEEDRUNISTASI";
                Text_TopProgress.text = "SPEEDRUN KENTTÄ: " + Globals.SRlvl + " / " + Globals.SRlvlcount;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
            {
                SR_Path.text = "스피드런 레벨  " + Globals.SRlvl + "/" + Globals.SRlvlcount + "을 완료했습니다";
                Prog_Header.text = "스피드런";
                Text_TopProgress.text = "스피드런 레벨: " + Globals.SRlvl + " / " + Globals.SRlvlcount;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Chinese)
            {
                SR_Path.text = "你已完成计时赛第" + Globals.SRlvl + "/" + Globals.SRlvlcount + "个关卡";
                Prog_Header.text = "计时赛";
                Text_TopProgress.text = "计时赛关卡： " + Globals.SRlvl + " / " + Globals.SRlvlcount;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
            {
                SR_Path.text = "VOUS AVEZ TERMINÉ " + Globals.SRlvl + " / " + Globals.SRlvlcount + " NIVEAUX DE VOTRE";
                Prog_Header.text = "SPEEDRUN";
                Text_TopProgress.text = "SPEEDRUN NIVEAU: " + Globals.SRlvl + " / " + Globals.SRlvlcount;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
            {
                SR_Path.text = "でレベル" + Globals.SRlvl + "/" + Globals.SRlvlcount + "をクリアしました";
                Prog_Header.text = "タイムアタック";
                Text_TopProgress.text = "タイムアタックレベル: " + Globals.SRlvl + " / " + Globals.SRlvlcount;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
            {
                SR_Path.text = "Тебе удалось завершить уровень " + Globals.SRlvl + " / " + Globals.SRlvlcount + " в";
                Prog_Header.text = "СПИДРАН";
                Text_TopProgress.text = "УРОВЕНЬ СПИДРАНА: " + Globals.SRlvl + " / " + Globals.SRlvlcount;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
            {
                SR_Path.text = "Has completado el nivel " + Globals.SRlvl + " / " + Globals.SRlvlcount + " de tu";
                Prog_Header.text = "PRUEBA DE VELOCIDAD";
                Text_TopProgress.text = "NIVEL DE PRUEBA DE VELOCIDAD: " + Globals.SRlvl + " / " + Globals.SRlvlcount;
            }
        }
        else if (Globals.CurrentMode == Mode.Iron)
        {
            // Same proportional widths as the speedrun branch, using the Iron level counters
            // Globals.IFlvl and Globals.IFlvlcount.
            TopProgressBar.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.Round(Globals.IFlvl) / Mathf.Round(Globals.IFlvlcount) * 250, 20);
            ProgBar.sizeDelta = new Vector2(Mathf.Round(Globals.IFlvl) / Mathf.Round(Globals.IFlvlcount) * 380, 20);

            if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
            {
                Prog_Header.text = "IRON FELLA";
                Text_TopProgress.text = "IRON FELLA LEVEL: " + Globals.IFlvl + " / " + Globals.IFlvlcount;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
            {
                Prog_Header.text = "JÄRN GUBBEN";
                Text_TopProgress.text = "JÄRN GUBBEN NIVÅ: " + Globals.IFlvl + " / " + Globals.IFlvlcount;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
            {
                Prog_Header.text = "TERÄSHEMMO";
                Text_TopProgress.text = "TERÄSHEMMO KENTTÄ: " + Globals.IFlvl + " / " + Globals.IFlvlcount;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
            {
                Prog_Header.text = "아이언 펠라";
                Text_TopProgress.text = "아이언 펠라 레벨: " + Globals.IFlvl + " / " + Globals.IFlvlcount;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Chinese)
            {
                Prog_Header.text = "钢铁小子";
                Text_TopProgress.text = "钢铁小子关卡：" + Globals.IFlvl + " / " + Globals.IFlvlcount;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
            {
                Prog_Header.text = "IRON FELLA";
                Text_TopProgress.text = "IRON FELLA NIVEAU: " + Globals.IFlvl + " / " + Globals.IFlvlcount;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
            {
                Prog_Header.text = "君は鉄の男になる道の途中だ";
                Text_TopProgress.text = "鉄の男レベル： " + Globals.IFlvl + " / " + Globals.IFlvlcount;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
            {
                Prog_Header.text = "ЖЕЛЕЗНЫЙ ПАРЕНЬ";
                Text_TopProgress.text = "УРОВЕНЬ ЖЕЛЕЗНОГО ПАРНЯ: " + Globals.IFlvl + " / " + Globals.IFlvlcount;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
            {
                Prog_Header.text = "TIPO EXTREMO";
                Text_TopProgress.text = "NIVEL DE TIPO EXTREMO: " + Globals.IFlvl + " / " + Globals.IFlvlcount;
            }
        }
        else
        {
            // Startline and Playing turn TopProgressBG back on only for Speed and Iron, so in
            // every other mode it stays off.
            TopProgressBG.SetActive(false);
        }
        if (Globals.CurrentMode == Mode.MP)
        {
            // Each multiplayer scene load starts with player 1; MPNext then advances
            // Globals.Player up to MpPlayers.
            Globals.Player = 1;
            // Sized like the distance arrays so tags are also indexed by player number. It stays
            // null in other modes, where MPSetTag would throw.
            MPTag = new GameObject[PlayerPrefs.GetInt("MpPlayers") + 1]; // als neue Kopie, zum Spawnen der DistTag Icons
        }
    }

    // Update is called once per frame
    void Update()
    {

        // State start line
        if (Globals.CurrentState == State.Intro)
        {
            // The cursor shows only with mouse and keyboard play and no CL.PhotoCam; a gamepad or
            // an active photo camera hides it.
            if (!Globals.IsGamepad && CL.PhotoCam == null)
            {
                Cursor.visible = true;
            }
            else
            {
                Cursor.visible = false;
            }
            // Always unlocked
            Cursor.lockState = CursorLockMode.None;

            // Intro rebuilds the UI every frame: hide everything, then show the level title,
            // TimeBox and the start button.
            HideAll();
            txts[5].gameObject.SetActive(true);
            TimeBox.SetActive(true);
            // Build indexes covered by Globals.LInfo use the localized name from that entry's
            // LevelInfo component; scenes beyond the array fall back to their scene name.
            if (SceneManager.GetActiveScene().buildIndex < Globals.LInfo.Length)
            {
                if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
                {
                    txts[5].text = Globals.LInfo[SceneManager.GetActiveScene().buildIndex].GetComponent<LevelInfo>().NameENG;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
                {
                    txts[5].text = Globals.LInfo[SceneManager.GetActiveScene().buildIndex].GetComponent<LevelInfo>().NameSWE;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
                {
                    txts[5].text = Globals.LInfo[SceneManager.GetActiveScene().buildIndex].GetComponent<LevelInfo>().NameFIN;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
                {
                    txts[5].text = Globals.LInfo[SceneManager.GetActiveScene().buildIndex].GetComponent<LevelInfo>().NameKOR;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Chinese)
                {
                    txts[5].text = Globals.LInfo[SceneManager.GetActiveScene().buildIndex].GetComponent<LevelInfo>().NameCHI;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
                {
                    txts[5].text = Globals.LInfo[SceneManager.GetActiveScene().buildIndex].GetComponent<LevelInfo>().NameFRA;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
                {
                    txts[5].text = Globals.LInfo[SceneManager.GetActiveScene().buildIndex].GetComponent<LevelInfo>().NameJAP;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
                {
                    txts[5].text = Globals.LInfo[SceneManager.GetActiveScene().buildIndex].GetComponent<LevelInfo>().NameRUS;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
                {
                    txts[5].text = Globals.LInfo[SceneManager.GetActiveScene().buildIndex].GetComponent<LevelInfo>().NameSPA;
                }
            }
            else
            {
                // Drops the first five characters of the scene name, so a scene named "Level12"
                // would show "12". A name shorter than five characters throws
                // ArgumentOutOfRangeException.
                txts[5].text = SceneManager.GetActiveScene().name.Substring(5);
            }

            btn_Start.SetActive(true);
        }
        else if (Globals.CurrentState == State.Startline)
        {
            // Show cursor in case paused
            if ((Globals.Pause == true && !Globals.IsGamepad && CL.PhotoCam == null) || PlayerPrefs.HasKey("CursorVis"))
            {
                // The cursor is freed while paused with a mouse and no photo camera, or whenever
                // the CursorVis key exists in PlayerPrefs, whatever its value. Otherwise it is
                // hidden and locked for play.
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
            }
            else
            {
                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Locked;
            }
            // Always reset these
            endtimer = 0f;
            // Because these are reset on every Startline frame, each new attempt starts its end
            // timers and the one-time win setup from zero.
            endfadetimer = 0f;
            EndState = 0;


            // Hide-then-show runs each frame, so a state change takes effect on its next frame
            // without separate cleanup code.
            HideAll();
            UI_BG.SetActive(true);
            TimeBox.SetActive(true);
            txts[1].gameObject.SetActive(true);
            txts[2].gameObject.SetActive(true);
            if (Globals.CurrentMode == Mode.Story)
            {
                // Story and MP move UI_BG to anchored position (0, 20). Speed and Iron leave it in
                // place and widen TimeBox's first child to 250 by 60 instead.
                UI_BG.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 20);
                txts[2].text = "";
                txts[3].gameObject.SetActive(true);
                txts[4].gameObject.SetActive(true);
                // Before the start, Story blanks the running time and shows the stored best time
                // for the active special mode.
                DisplayBestTime();

            }
            if (Globals.CurrentMode == Mode.Speed)
            {
                TimeBox.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(250, 60);
                // Speedrun time is cumulative: the stored total for this special mode plus the
                // current level timer. For example, 85.20 + 3.456 is shown as "88.66" followed by
                // Globals.lang_sec.
                float Time = CL.SaveCode.SR_special_time[Globals.SpecialModeInt] + (float)CL.timer;
                txts[2].text = Time.ToString("0.00") + Globals.lang_sec;

                TopProgressBG.SetActive(true);
            }
            if (Globals.CurrentMode == Mode.Iron)
            {
                TimeBox.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(250, 60);
                // At the start line Iron shows only the stored run total, without adding the
                // current timer.
                txts[2].text = CL.SaveCode.IF_special_time[Globals.SpecialModeInt].ToString("0.00") + Globals.lang_sec;

                TopProgressBG.SetActive(true);
            }
            if (Globals.CurrentMode == Mode.MP)
            {
                UI_BG.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 20);
                // Each Startline frame sets MPstate back to 1, which arms the single MPNext call
                // made once this attempt ends.
                CL.MPstate = 1;
                txts[2].text = CL.stseconds.ToString("0.00") + Globals.lang_sec;
                txts[8].gameObject.SetActive(true);
                txts[9].gameObject.SetActive(true);
                txts[10].gameObject.SetActive(true);
                txts[11].gameObject.SetActive(true);
                // Shows the player's saved name with their turn, for example "Name (2/4)", and the
                // attempt count as "used/allowed".
                txts[9].text = CL.SaveCode.names[Globals.Player] + " (" + Globals.Player + "/" + PlayerPrefs.GetInt("MpPlayers") + ")";
                txts[11].text = CL.attempts + "/" + PlayerPrefs.GetInt("MpAttempts");
            }
        }
        else if (Globals.CurrentState == State.Playing)
        {
            // Show cursor in case paused
            if ((Globals.Pause == true && !Globals.IsGamepad && CL.PhotoCam == null) || PlayerPrefs.HasKey("CursorVis"))
            {
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
            }
            else
            {
                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Locked;
            }

            // Playing repeats the hide-then-show pattern with live timer values from CL.stseconds.
            HideAll();
            UI_BG.SetActive(true);
            txts[1].gameObject.SetActive(true);
            txts[2].gameObject.SetActive(true);
            if (Globals.CurrentMode == Mode.Story)
            {
                txts[2].text = CL.stseconds.ToString("0.00") + Globals.lang_sec;
                txts[3].gameObject.SetActive(true);
                txts[4].gameObject.SetActive(true);
            }
            if (Globals.CurrentMode == Mode.Speed)
            {
                // Same cumulative sum as at the start line, but built from CL.stseconds instead of
                // CL.timer.
                float Time = CL.SaveCode.SR_special_time[Globals.SpecialModeInt] + CL.stseconds;
                txts[2].text = Time.ToString("0.00") + Globals.lang_sec;

                TopProgressBG.SetActive(true);
            }
            if (Globals.CurrentMode == Mode.Iron)
            {
                float Time = CL.SaveCode.IF_special_time[Globals.SpecialModeInt] + CL.stseconds;
                txts[2].text = Time.ToString("0.00") + Globals.lang_sec;

                TopProgressBG.SetActive(true);
            }
            if (Globals.CurrentMode == Mode.MP)
            {
                txts[2].text = CL.stseconds.ToString("0.00") + Globals.lang_sec;
                txts[8].gameObject.SetActive(true);
                txts[9].gameObject.SetActive(true);
                txts[10].gameObject.SetActive(true);
                txts[11].gameObject.SetActive(true);
                txts[9].text = CL.SaveCode.names[Globals.Player] + " (" + Globals.Player + "/" + PlayerPrefs.GetInt("MpPlayers") + ")";
                txts[11].text = CL.attempts + "/" + PlayerPrefs.GetInt("MpAttempts");
            }

            TimeBox.SetActive(true);
            // Refreshes txts[4] every frame from the save field that matches
            // Globals.SpecialModeInt.
            DisplayBestTime();
        }
        else if (Globals.CurrentState == State.Lost)
        {
            // The cursor appears once endtimer reaches 1. Story sets it to 1 at once, so the
            // cursor shows immediately, while Iron shows it after its one-second wait.
            if (CL.PhotoCam == null && !Globals.IsGamepad && endtimer >= 1f)
            {
                Cursor.visible = true;
            }
            else
            {
                Cursor.visible = false;
            }
            // Always Unlocked
            Cursor.lockState = CursorLockMode.None;

            // HideAll runs only while TimeBox is still active, which is the first Lost frame after
            // Playing. After that the buttons set up below stay visible instead of being cleared
            // each frame.
            if (TimeBox.activeSelf)
            {
                HideAll();
            }

            if (Globals.CurrentMode == Mode.Story)
            {
                // Setting endtimer straight to 1 skips the wait, so the cursor check above passes
                // on the next frame.
                endtimer = 1f;
                // btn_Retry also acts as a once-only flag: the game-over sound plays only on the
                // frame the button is first shown.
                if (btn_Retry.activeSelf == false)
                {
                    btn_Retry.SetActive(true);
                    Audio_GameOver.Play();
                }
                txts[5].gameObject.SetActive(true);

                if (Globals.CurrentMode == Mode.Story)
                {
                    if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
                    {
                        txts[5].text = "GAME OVER";
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
                    {
                        txts[5].text = "GAME OVER";
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
                    {
                        txts[5].text = "EPÄONNISTUIT!";
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
                    {
                        txts[5].text = "게임 종료";
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Chinese)
                    {
                        txts[5].text = "游戏结束";
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
                    {
                        txts[5].text = "GAME OVER";
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
                    {
                        txts[5].text = "ゲームオーバー";
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
                    {
                        txts[5].text = "КОНЕЦ ИГРЫ";
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
                    {
                        txts[5].text = "FIN DEL JUEGO";
                    }
                }

                
                // Skip options appear unless CL.noSkip is set. When bestfinaltime equals 1000, the
                // skip button shows if this level was already skipped (levelskip entry 1) or fewer
                // than 3 skips were used, and only the notice shows at 3 skips. Any other best
                // time shows the skip button with the already-completed note and hides Prog_time.
                if (!CL.noSkip)
                {
                    if (CL.SaveCode.bestfinaltime == 1000f)
                    {
                        if (CL.SaveCode.levelskip[SceneManager.GetActiveScene().buildIndex] == 1)
                        {
                            btn_Skip.SetActive(true);
                            Text_AlreadySkipped.SetActive(true);
                            // A single space blanks the skip counter while the already-skipped
                            // note is shown.
                            Text_Levelskips.text = " ";
                        }
                        else if (CL.SaveCode.levelskipcount < 3)
                        {
                            btn_Skip.SetActive(true);
                            if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
                            {
                                // The count is shown out of a fixed 3, the same limit checked
                                // above.
                                Text_Levelskips.text = "Used Level Skips: " + CL.SaveCode.levelskipcount.ToString() + "/3";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
                            {
                                Text_Levelskips.text = "Använda nivåskippar: " + CL.SaveCode.levelskipcount.ToString() + "/3";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
                            {
                                Text_Levelskips.text = "Kentän skippauksia käytetty: " + CL.SaveCode.levelskipcount.ToString() + "/3";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
                            {
                                Text_Levelskips.text = "레벨 스킵 횟수:  " + CL.SaveCode.levelskipcount.ToString() + "/3";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Chinese)
                            {
                                Text_Levelskips.text = "已用关卡跳过次数： " + CL.SaveCode.levelskipcount.ToString() + "/3";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
                            {
                                Text_Levelskips.text = "Niveaux ignorés: " + CL.SaveCode.levelskipcount.ToString() + "/3";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
                            {
                                Text_Levelskips.text = "使用済みレベルスキップ： " + CL.SaveCode.levelskipcount.ToString() + "/3";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
                            {
                                Text_Levelskips.text = "Пропусков уровней использовано: " + CL.SaveCode.levelskipcount.ToString() + "/3";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
                            {
                                Text_Levelskips.text = "Omitir nivel utilizados: " + CL.SaveCode.levelskipcount.ToString() + "/3";
                            }
                        }
                        else
                        {
                            // With all 3 skips used, only the notice button appears and btn_Skip
                            // stays hidden.
                            btn_SkipNotice.SetActive(true);
                        }
                    }
                    else
                    {
                        btn_Skip.SetActive(true);
                        Text_AlreadyCompleted.SetActive(true);
                        Text_Levelskips.text = " ";
                        Prog_time.gameObject.SetActive(false);
                    }
                }
            }
            // Speed shows only Retry on a loss. It also points CL.holdgrad at the second child of
            // btn_MPReturn, so the hold bar code at the end of Update resizes that child from
            // CL.holdtimer.
            if (Globals.CurrentMode == Mode.Speed && btn_Retry.activeSelf == false)
            {
                btn_Retry.SetActive(true);
                CL.holdgrad = btn_MPReturn.transform.GetChild(1).GetComponent<RectTransform>();
            }
            if (Globals.CurrentMode == Mode.Iron && IF_fail.activeSelf == false)
            {
                // Iron waits one second of frame time before the fail popup, then builds it on one
                // frame. Once IF_fail is active, this branch stops running.
                if (endtimer < 1f)
                {
                    print("Iron Fella fail");
                    endtimer += Time.deltaTime;
                }
                else
                {
                    Progress.SetActive(true);
                    IF_fail.SetActive(true);
                    Prog_time.gameObject.SetActive(false);
                    // Three stats lines: the stored final string for this special mode, the levels
                    // reached as "IFlvl/IFlvlcount", and this attempt's raw CL.stseconds.
                    Prog_stats.text = CL.SaveCode.IF_special_finalstring[Globals.SpecialModeInt] + "\n" + Globals.IFlvl + "/" + Globals.IFlvlcount + "\n" + CL.stseconds;
                    IF_Audio_fail.Play();
                    btn_Retry.SetActive(true);
                    btn_MPReturn.SetActive(true);
                    // Links the return button's fill bar to CL.holdtimer through the resize at the
                    // end of Update.
                    CL.holdgrad = btn_MPReturn.transform.GetChild(1).GetComponent<RectTransform>();
                    if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
                    {
                        Prog_Header.text = "鉄の男にはなれなかった";
                    }
                }
            }
            // MPNext runs once per attempt, because it sets MPstate to 2 and Startline is the only
            // place here that sets it back to 1. Confirm input cuts the one-second wait short.
            if (Globals.CurrentMode == Mode.MP && CL.MPstate == 1)
            {
                if (endtimer < 1f)
                {
                    endtimer += Time.deltaTime;
                    if ((Globals.device.Action1.WasPressed || Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.Space)))
                    {
                        endtimer = 1f;
                    }
                }
                else
                {
                    MPNext();
                }
            }
        }
        else if (Globals.CurrentState == State.Won)
        {
            // The cursor stays hidden until the two-second win message has ended or been skipped.
            if (CL.PhotoCam == null && !Globals.IsGamepad && endtimer >= 2f)
            {
                Cursor.visible = true;
            }
            else
            {
                Cursor.visible = false;
            }
            // Always Unlocked
            Cursor.lockState = CursorLockMode.None;

            // Multiplayer wins wait up to two seconds, which confirm keys or either mouse button
            // can skip, then hand off to MPNext once.
            if (Globals.CurrentMode == Mode.MP && CL.MPstate == 1)
            {
                if (endtimer < 2f)
                {
                    endtimer += Time.deltaTime;
                    if ((Globals.device.Action1.WasPressed || Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.Space) || Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Mouse1)))
                    {
                        endtimer = 2f;
                    }
                }
                else
                {
                    MPNext();
                }
            }

            // Single-player wins go through three phases: the message for two seconds, then the
            // blur fade, then whichever of the item popup, new-mode popup or next-level buttons
            // applies.
            if (Globals.CurrentMode == Mode.Story || Globals.CurrentMode == Mode.Iron || Globals.CurrentMode == Mode.Speed)
            {
                if (endtimer < 2f)
                {
                    TimeBox.SetActive(false);
                    txts[5].gameObject.SetActive(true);
                    txts[6].gameObject.SetActive(true);
                    if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
                    {
                        txts[5].text = "WELL DONE!";
                        if (Globals.CurrentMode == Mode.Story)
                        {
                            // With CL.winNo above 1 only this run's seconds are shown; otherwise
                            // attempts and total seconds are added on extra lines.
                            if (CL.winNo > 1)
                            {
                                txts[6].text = "You completed the level in:\n" + CL.stseconds.ToString("0.00") + " Seconds";
                            }
                            else
                            {
                                txts[6].text = "You completed the level in:\n" + CL.stseconds.ToString("0.00") + " Seconds\n" + CL.attempts + " Attempts \n" + CL.totalseconds.ToString("0.00") + " Total Seconds";
                            }
                        }
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
                    {
                        txts[5].text = "BRA GJORT!";
                        if (Globals.CurrentMode == Mode.Story)
                        {
                            if (CL.winNo > 1)
                            {
                                txts[6].text = "Du klarade av nivån i:\n" + CL.stseconds.ToString("0.00") + " Sekunder";
                            }
                            else
                            {
                                txts[6].text = "Du klarade av nivån i:\n" + CL.stseconds.ToString("0.00") + " Sekunder\n" + CL.attempts + " Försök \n" + CL.totalseconds.ToString("0.00") + " Totala sekunder";
                            }
                        }
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
                    {
                        txts[5].text = "HIENOSTI SUORITETTU!";
                        if (Globals.CurrentMode == Mode.Story)
                        {
                            if (CL.winNo > 1)
                            {
                                txts[6].text = "Suoritit kentän:\n" + CL.stseconds.ToString("0.00") + " Sekunnissa";
                            }
                            else
                            {
                                txts[6].text = "Suoritit kentän:\n" + CL.stseconds.ToString("0.00") + " Sekunnissa\n" + CL.attempts + " Yrityksellä \n" + CL.totalseconds.ToString("0.00") + " Kokonaissekunnit";
                            }
                        }
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
                    {
                        txts[5].text = "잘했습니다!";
                        if (Globals.CurrentMode == Mode.Story)
                        {
                            if (CL.winNo > 1)
                            {
                                txts[6].text = "레벨 완료 기록:\n" + CL.stseconds.ToString("0.00") + " 초";
                            }
                            else
                            {
                                txts[6].text = "레벨 완료 기록:\n" + CL.stseconds.ToString("0.00") + " 초\n" + CL.attempts + " 횟수 \n" + CL.totalseconds.ToString("0.00") + " 총 소요 시간";
                            }
                        }
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Chinese)
                    {
                        txts[5].text = "干得好！";
                        if (Globals.CurrentMode == Mode.Story)
                        {
                            if (CL.winNo > 1)
                            {
                                txts[6].text = "你完成了关卡：\n" + CL.stseconds.ToString("0.00") + " 秒";
                            }
                            else
                            {
                                txts[6].text = "你完成了关卡：\n" + CL.stseconds.ToString("0.00") + " 秒\n" + CL.attempts + " 次尝试 \n" + CL.totalseconds.ToString("0.00") + " 秒（总计）";
                            }
                        }
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
                    {
                        txts[5].text = "BIEN JOUÉ !";
                        if (Globals.CurrentMode == Mode.Story)
                        {
                            if (CL.winNo > 1)
                            {
                                txts[6].text = "Vous avez fini le niveau en:\n" + CL.stseconds.ToString("0.00") + " Secondes";
                            }
                            else
                            {
                                txts[6].text = "Vous avez fini le niveau en:\n" + CL.stseconds.ToString("0.00") + " Secondes\n" + CL.attempts + " Tentatives \n" + CL.totalseconds.ToString("0.00") + " Secondes (total)";
                            }
                        }
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
                    {
                        txts[5].text = "よくできました！";
                        if (Globals.CurrentMode == Mode.Story)
                        {
                            if (CL.winNo > 1)
                            {
                                txts[6].text = "このレベルのクリアタイム：\n" + CL.stseconds.ToString("0.00") + " 秒";
                            }
                            else
                            {
                                txts[6].text = "このレベルのクリアタイム：\n" + CL.stseconds.ToString("0.00") + " 秒\n" + CL.attempts + " 回 \n" + CL.totalseconds.ToString("0.00") + " かかった時間";
                            }
                        }
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
                    {
                        txts[5].text = "ОТЛИЧНО!";
                        if (Globals.CurrentMode == Mode.Story)
                        {
                            if (CL.winNo > 1)
                            {
                                txts[6].text = "Уровень завершен за:\n" + CL.stseconds.ToString("0.00") + " сек.";
                            }
                            else
                            {
                                txts[6].text = "Уровень завершен за:\n" + CL.stseconds.ToString("0.00") + " сек.\n" + CL.attempts + " Попытки \n" + CL.totalseconds.ToString("0.00") + " Всего секунд";
                            }
                        }
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
                    {
                        txts[5].text = "¡BIEN HECHO!";
                        if (Globals.CurrentMode == Mode.Story)
                        {
                            if (CL.winNo > 1)
                            {
                                txts[6].text = "Has completado el nivel en:\n" + CL.stseconds.ToString("0.00") + " segundos";
                            }
                            else
                            {
                                txts[6].text = "Has completado el nivel en:\n" + CL.stseconds.ToString("0.00") + " segundos\n" + CL.attempts + " Intentos \n" + CL.totalseconds.ToString("0.00") + " Segundos totales";
                            }
                        }
                    }

                    // Confirm input sets endtimer to 2, which ends the message phase on the next
                    // frame.
                    endtimer += Time.deltaTime;
                    if ((Globals.device.Action1.WasPressed || Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.Space) || Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Mouse1)))
                    {
                        endtimer = 2f;
                    }
                }
                else
                {
                    FrostedBG.enabled = true;

                    if (endfadetimer < 5f)
                    {
                       // The radius rises by 5 per second. At 60 fps each frame adds about 0.083,
                       // so it reaches 5 after roughly 60 frames and then keeps its last value.
                       endfadetimer += Time.deltaTime * 5;
                       FrostedBG.material.SetFloat("_Radius", endfadetimer);
                    }

                   


                    // An unlocked clothing item takes priority over the new-mode popup and the
                    // next-level buttons. CL.NewItem is cleared only by NewItemClose or
                    // NewContentClose, so this branch repeats until the player answers.
                    if ((CL.NewItem && Globals.CurrentMode == Mode.Story) || (CL.NewItem && Globals.CurrentMode == Mode.Iron) || (CL.NewItem && Globals.CurrentMode == Mode.Speed))
                    {
                        // The lookup and text fill happen only while the popup is inactive, so
                        // they run once; later frames only poll for input.
                        if (NewItem.activeSelf == false)
                        {
                            if (Globals.CurrentMode == Mode.Story)
                            {
                                // Finds the clothing entry whose ItemNum equals the first element
                                // of this mode's unlock list: Unlocks, UnlocksIF or UnlocksSR. If
                                // none matches, UnlockedInfo keeps its previous value.
                                foreach (ClothingInfo CI in CL.ClothingItems)
                                {
                                    if (CI.ItemNum == CL.Unlocks[0])
                                    {
                                        UnlockedInfo = CI;
                                        break;
                                    }
                                }
                            }
                            if (Globals.CurrentMode == Mode.Iron)
                            {
                                foreach (ClothingInfo CI in CL.ClothingItems)
                                {
                                    if (CI.ItemNum == CL.UnlocksIF[0])
                                    {
                                        UnlockedInfo = CI;
                                        break;
                                    }
                                }
                            }
                            if (Globals.CurrentMode == Mode.Speed)
                            {
                                foreach (ClothingInfo CI in CL.ClothingItems)
                                {
                                    if (CI.ItemNum == CL.UnlocksSR[0])
                                    {
                                        UnlockedInfo = CI;
                                        break;
                                    }
                                }
                            }
                            print("new item");
                            NewItem.SetActive(true);
                            if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
                            {
                                // Popup child layout: child 1 holds the image, child 2 the item
                                // name and child 3 its description.
                                NewItem.transform.GetChild(2).GetComponent<Text>().text = UnlockedInfo.NameENG;
                                NewItem.transform.GetChild(3).GetComponent<Text>().text = UnlockedInfo.InfoENG;
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
                            {
                                NewItem.transform.GetChild(2).GetComponent<Text>().text = UnlockedInfo.NameSWE;
                                NewItem.transform.GetChild(3).GetComponent<Text>().text = UnlockedInfo.InfoSWE;
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
                            {
                                NewItem.transform.GetChild(2).GetComponent<Text>().text = UnlockedInfo.NameFIN;
                                NewItem.transform.GetChild(3).GetComponent<Text>().text = UnlockedInfo.InfoFIN;
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
                            {
                                NewItem.transform.GetChild(2).GetComponent<Text>().text = UnlockedInfo.NameKOR;
                                NewItem.transform.GetChild(3).GetComponent<Text>().text = UnlockedInfo.InfoKOR;
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Chinese)
                            {
                                NewItem.transform.GetChild(2).GetComponent<Text>().text = UnlockedInfo.NameCHI;
                                NewItem.transform.GetChild(3).GetComponent<Text>().text = UnlockedInfo.InfoCHI;
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
                            {
                                NewItem.transform.GetChild(2).GetComponent<Text>().text = UnlockedInfo.NameFRA;
                                NewItem.transform.GetChild(3).GetComponent<Text>().text = UnlockedInfo.InfoFRA;
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
                            {
                                NewItem.transform.GetChild(2).GetComponent<Text>().text = UnlockedInfo.NameJAP;
                                NewItem.transform.GetChild(3).GetComponent<Text>().text = UnlockedInfo.InfoJAP;
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
                            {
                                NewItem.transform.GetChild(2).GetComponent<Text>().text = UnlockedInfo.NameRUS;
                                NewItem.transform.GetChild(3).GetComponent<Text>().text = UnlockedInfo.InfoRUS;
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
                            {
                                NewItem.transform.GetChild(2).GetComponent<Text>().text = UnlockedInfo.NameSPA;
                                NewItem.transform.GetChild(3).GetComponent<Text>().text = UnlockedInfo.InfoSPA;
                            }

                            NewItem.transform.GetChild(1).GetComponent<Image>().sprite = UnlockedInfo.Img;
                        }

                        // Action3 or N equips the item, while confirm keys only close the popup.
                        if (Globals.device.Action3.WasPressed || Input.GetKeyUp(KeyCode.N))
                        {
                            NewItemClose(1);
                        }
                        if (Globals.device.Action1.WasPressed || Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.Space))
                        {
                            NewItemClose(0);
                        }
                    }
                    else if ((PlayerPrefs.HasKey("NewContent_Mode1") == false && Globals.level == Globals.SpecialModeLvl[1] && Globals.SpecialModeInt == 0) || (PlayerPrefs.HasKey("NewContent_Mode2") == false && Globals.level == Globals.SpecialModeLvl[2] && Globals.SpecialModeInt == 0) || (PlayerPrefs.HasKey("NewContent_Mode3") == false && Globals.level == Globals.SpecialModeLvl[3] && Globals.SpecialModeInt == 0))
                    {
                        // The new-mode popup shows after a normal-mode win (SpecialModeInt 0) on
                        // the level stored in Globals.SpecialModeLvl for mode 1, 2 or 3, until
                        // that mode's NewContent_Mode key exists.
                        NewContent.SetActive(true);
                        // These checks run in order without else, so if one level matched several
                        // entries, the highest mode's NCint and text would be used.
                        if (PlayerPrefs.HasKey("NewContent_Mode1") == false && Globals.level == Globals.SpecialModeLvl[1])
                        {
                            NCint = 1;
                            if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
                            {
                                NewContentText.text = "ROCKET FELLA is an easier game mode featuring remixed versions of the basic levels.";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
                            {
                                NewContentText.text = "Rocket Fella är ett lättare spelläge med remixade versioner av banorna.";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
                            {
                                NewContentText.text = "Rakettihemmo on helpompi pelimoodi jossa peruskenttiä on muokattu.";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
                            {
                                NewContentText.text = "로켓 펠라는 기본 레벨의 리믹스 버전을 제공하는 쉬운 게임 모드입니다.";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Chinese)
                            {
                                NewContentText.text = "火箭小子是一个简单游戏模式，包含有重制版的初级关卡。";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
                            {
                                NewContentText.text = "ROCKET FELLA est un mode de jeu plus simple reprenant les niveaux de base.";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
                            {
                                NewContentText.text = "ロケット野郎は、基本レベルのリミックスバージョンで、より簡単なゲームモード。";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
                            {
                                NewContentText.text = "ПАРЕНЬ НА РАКЕТЕ — более простой игровой режим, который включает измененные версии базовых уровней.";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
                            {
                                NewContentText.text = "TIPO COHETE es un modo de juego más sencillo con versiones remezcladas de los niveles básicos.";
                            }
                        }
                        if (PlayerPrefs.HasKey("NewContent_Mode2") == false && Globals.level == Globals.SpecialModeLvl[2])
                        {
                            NCint = 2;
                            if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
                            {
                                NewContentText.text = "FELLA VISION lets you see through the eyes of Stilt Fella. Feel what it is truly like... to become the fella!";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
                            {
                                NewContentText.text = "FELLAVISON låter dig se genom ögonen på Stylt Gubben! Se hur det känns att kliva in i gubbens skor!";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
                            {
                                NewContentText.text = "HEMMONÄKYMÄSSÄ pääset tarkastelemaan maailmaa puujalkahemmon silmin. Tältä tuntuu olla... puujalkahemmo!";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
                            {
                                NewContentText.text = "펠라비전은 스틸트 펠라의 눈으로 보게 해줍니다. 펠라가 되는 기분을 느껴보세요!";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Chinese)
                            {
                                NewContentText.text = "混小子视野让您透过高跷小子的双眼看世界。踩着高跷领略不一样风景……成为混小子！";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
                            {
                                NewContentText.text = "FELLAVISION vous permet de voir ce que votre personnage voit. La véritable sensation... d'être sur des échasses.";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
                            {
                                NewContentText.text = "奴の目線では、画面が竹馬ボーイズ目線に。竹馬の上からの光景を感じて...竹馬ボーイズになろう！";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
                            {
                                NewContentText.text = "ГЛАЗАМИ ПАРНЯ — режим, в котором ты сможешь играть от первого лица. Почувствуй, каково это... быть парнем на ходулях!";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
                            {
                                NewContentText.text = "TIPOVISIÓN te permite ver a través de los ojos del tipo de los zancos. Experimenta cómo es... ¡convertirte en el tipo!";
                            }
                        }
                        if (PlayerPrefs.HasKey("NewContent_Mode3") == false && Globals.level == Globals.SpecialModeLvl[3])
                        {
                            NCint = 3;
                            if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
                            {
                                NewContentText.text = "The ultimate challenge: Can you still beat Stilt Fella WITHOUT STILTS?";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
                            {
                                NewContentText.text = "Den ultimata utmaningen: kan du spela Stilt Fella UTAN STYLTOR?";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
                            {
                                NewContentText.text = "Ultimaattinen haaste: Onnistuuko pelin läpäisy ILMAN PUUJALKOJA?";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
                            {
                                NewContentText.text = "궁극의 도전입니다. 스틸트 없이 스틸트 펠라를 이길 수 있을까요?";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Chinese)
                            {
                                NewContentText.text = "终极挑战：不踩高跷也能战胜高跷小子吗？";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
                            {
                                NewContentText.text = "Le challenge ultime : Pouvez-vous terminer le jeu SANS VOS ÉCHASSES ?";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
                            {
                                NewContentText.text = "究極の挑戦：竹馬無しで竹馬ボーイズを倒せるか？";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
                            {
                                NewContentText.text = "Главное испытание: сможешь ли ты пройти «Парня на ходулях» БЕЗ ХОДУЛЬ?";
                            }
                            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
                            {
                                NewContentText.text = "El desafío definitivo: ¿puedes pasarte Stilt Fella SIN ZANCOS?";
                            }
                        }
                        print("new game mode: " + NCint);
                        // The clip restarts only when nothing is playing or a different clip is
                        // loaded, so reaching this line every frame does not restart the video.
                        if (NewContentVidObj.GetComponent<UnityEngine.Video.VideoPlayer>().isPlaying == false || NewContentVidObj.GetComponent<UnityEngine.Video.VideoPlayer>().clip != NewContentVid[NCint])
                        {
                            NewContentVidObj.GetComponent<StreamVideo>().PlayVid(NewContentVid[NCint]);
                        }
                        // Action3 or N starts the announced mode, while confirm keys dismiss it.
                        // Either way NewContentClose stores the key, so the popup does not return.
                        if (Globals.device.Action3.WasPressed || Input.GetKeyUp(KeyCode.N))
                        {
                            NewContentClose(true);
                        }
                        if (Globals.device.Action1.WasPressed || Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.Space))
                        {
                            NewContentClose(false);
                        }
                    }
                    else
                    {
                        // && binds tighter than ||, so the key part means Space, Return or Action1
                        // pressed while not paused. Moving on is allowed in normal mode, or in a
                        // special mode only when the next level is within CL.SaveCode.bestlevel.
                        if ((Globals.SpecialModeInt == 0 || (Globals.SpecialModeInt != 0 && Globals.level + 1 <= CL.SaveCode.bestlevel)) && (Input.GetKeyDown(KeyCode.Space) && Globals.Pause == false || Input.GetKeyDown(KeyCode.Return) && Globals.Pause == false || Globals.device.Action1.WasPressed && Globals.Pause == false))
                        {
                            CL.NextLevel();
                        }
                        // EndState makes the button and popup setup below run on one frame per
                        // win; Startline resets it.
                        if (EndState != 1)
                        {
                            EndState = 1;
                            // Example: in a special mode on level 4 with bestlevel 4, 4 + 1 > 4,
                            // so Switch and its notice appear instead of Next, and the key check
                            // above also refuses to advance.
                            if (Globals.SpecialModeInt == 0 || (Globals.SpecialModeInt != 0 && Globals.level + 1 <= CL.SaveCode.bestlevel))
                            {
                                btn_Next.SetActive(true);
                            }
                            if (Globals.SpecialModeInt != 0 && Globals.level + 1 > CL.SaveCode.bestlevel)
                            {
                                btn_Switch.SetActive(true);
                                btn_SwitchNotice.SetActive(true);
                            }
                            if (Globals.CurrentMode == Mode.Story)
                            {
                                btn_Retry.SetActive(true);
                                // Leaderboards are shown for Story wins except at build index 1,
                                // and only when Options_Leaderboards is 1.
                                if (SceneManager.GetActiveScene().buildIndex != 1 && PlayerPrefs.GetInt("Options_Leaderboards") == 1)
                                {
                                    CL.LeaderboardShow();
                                    btn_Leaderboards.SetActive(true);
                                }
                            }
                            if (Globals.CurrentMode == Mode.Speed)
                            {
                                print("Speedrun win");

                                // Speed and Iron replace the normal win texts with the progress
                                // popup. It shows the stored total time, the final string, level
                                // progress and this level's seconds, and the continue sound plays
                                // once because of EndState.
                                txts[5].gameObject.SetActive(false);
                                txts[6].gameObject.SetActive(false);
                                ProgBar.sizeDelta = new Vector2(Mathf.Round(Globals.SRlvl) / Mathf.Round(Globals.SRlvlcount) * 380, 20);
                                Progress.SetActive(true);
                                Prog_time.text = CL.SaveCode.SR_special_time[Globals.SpecialModeInt].ToString("0.00");
                                Prog_stats.text = CL.SaveCode.SR_special_finalstring[Globals.SpecialModeInt] + "\n" + Globals.SRlvl + "/" + Globals.SRlvlcount + "\n" + CL.stseconds;
                                IF_Audio_continue.Play();
                            }
                            if (Globals.CurrentMode == Mode.Iron)
                            {
                                print("Iron Fella win");
                                txts[5].gameObject.SetActive(false);
                                txts[6].gameObject.SetActive(false);
                                ProgBar.sizeDelta = new Vector2(Mathf.Round(Globals.IFlvl) / Mathf.Round(Globals.IFlvlcount) * 380, 20);
                                Progress.SetActive(true);
                                // Only Iron shows the path line; the speedrun popup relies on
                                // SR_Path text set in Start.
                                IF_path.SetActive(true);
                                Prog_time.text = CL.SaveCode.IF_special_time[Globals.SpecialModeInt].ToString("0.00");
                                Prog_stats.text = CL.SaveCode.IF_special_finalstring[Globals.SpecialModeInt] + "\n" + Globals.IFlvl + "/" + Globals.IFlvlcount + "\n" + CL.stseconds;
                                IF_Audio_continue.Play();
                            }
                        }
                    }
                }
            }
        }
        else if (Globals.CurrentState == State.Other)
        {
            HideAll();
        }
        else if (Globals.CurrentState == State.Editor)
        {
            HideAll();
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
        // Runs in every state. The bar width is 250 × CL.holdtimer clamped to 0–250, so 0.4 gives
        // 100 and any value of 1 or more gives 250.
        if (CL.holdgrad != null)
        {
            CL.holdgrad.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,  Mathf.Clamp(250 * CL.holdtimer, 0, 250));
        }

        // These checks come last so they override anything shown earlier in the same frame.
        // Options_UI defaults to 1 when the key is missing, so the UI is hidden only when it is
        // explicitly set to 0.
        if (GUIhidden)
        {
            HideAll();
        }
        if (PlayerPrefs.GetInt("Options_UI", 1) == 0)
        {
            HideAll();
        }
    }

    /// <summary>
    /// Writes the best time for the active special mode into txts[4]: 0 reads bestfinaltime, 1
    /// bestfinaltimeRockets, 2 bestfinaltimeFP and 3 bestfinaltimeNoStilts. A stored value of 1000
    /// shows "-", while any other value shows two decimals plus Globals.lang_sec. Any other mode
    /// number leaves the text unchanged.
    /// </summary>
    void DisplayBestTime()
    {
        if (Globals.SpecialModeInt == 0)
        {
            if (CL.SaveCode.bestfinaltime == 1000f)
            {
                txts[4].text = "-";
            }
            else
            {
                txts[4].text = CL.SaveCode.bestfinaltime.ToString("0.00") + Globals.lang_sec;
            }
        }
        if (Globals.SpecialModeInt == 2)
        {
            if (CL.SaveCode.bestfinaltimeFP == 1000f)
            {
                txts[4].text = "-";
            }
            else
            {
                txts[4].text = CL.SaveCode.bestfinaltimeFP.ToString("0.00") + Globals.lang_sec;
            }
        }
        if (Globals.SpecialModeInt == 1)
        {
            if (CL.SaveCode.bestfinaltimeRockets == 1000f)
            {
                txts[4].text = "-";
            }
            else
            {
                txts[4].text = CL.SaveCode.bestfinaltimeRockets.ToString("0.00") + Globals.lang_sec;
            }
        }
        if (Globals.SpecialModeInt == 3)
        {
            if (CL.SaveCode.bestfinaltimeNoStilts == 1000f)
            {
                txts[4].text = "-";
            }
            else
            {
                txts[4].text = CL.SaveCode.bestfinaltimeNoStilts.ToString("0.00") + Globals.lang_sec;
            }
        }

    }
    
    /// <summary>
    /// Update calls this once per finished multiplayer attempt. It sets MPstate to 2 and shows the
    /// result texts. A loss records the best distance, then offers the next attempt, hands over to
    /// the next player or ends the level through MPEnd. A win records the time and goes to the next
    /// player or MPEnd.
    /// </summary>
    public void MPNext()
    {
        CL.MPstate = 2;
        TimeBox.SetActive(false);
        txts[5].gameObject.SetActive(true);
        txts[6].gameObject.SetActive(true);
        // The headline starts empty and stays blank for languages outside the nine listed.
        txts[5].text = "";

        // Lose
        if (Globals.CurrentState == State.Lost)
        {
            // Only an attempt that goes farther moves the player's tag and raises the stored
            // distance. MPSetTag runs first, but it reads CL.SC.ColPoint, not the array.
            if (CL.distance > MPplayerdistance[Globals.Player])
            {
                MPSetTag();
                MPplayerdistance[Globals.Player] = CL.distance;
            }
            // Equal counts mean the player has used every allowed attempt; with MpAttempts 3, the
            // third loss ends the turn.
            if (CL.attempts == PlayerPrefs.GetInt("MpAttempts")) //end attempts and next Player
            {

                // Players take turns in order 1..MpPlayers, and the last player's final attempt
                // ends the level through MPEnd.
                if (Globals.Player < PlayerPrefs.GetInt("MpPlayers"))
                {
                    Globals.Player++;
                    // Attempts restart at 0 for the incoming player, so the Startline display
                    // reads "0/allowed".
                    CL.attempts = 0;
                    if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
                    {
                        txts[5].text = "NEXT PLAYER: " + CL.SaveCode.names[Globals.Player];
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
                    {
                        txts[5].text = "NÄSTA SPELARE: " + CL.SaveCode.names[Globals.Player];
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
                    {
                        txts[5].text = "SEURAAVA PELAAJA: " + CL.SaveCode.names[Globals.Player];
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
                    {
                        txts[5].text = "다음 플레이어: " + CL.SaveCode.names[Globals.Player];
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Chinese)
                    {
                        txts[5].text = "下名玩家: " + CL.SaveCode.names[Globals.Player];
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
                    {
                        txts[5].text = "JOUEUR SUIVANT: " + CL.SaveCode.names[Globals.Player];
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
                    {
                        txts[5].text = "次のプレイヤー: " + CL.SaveCode.names[Globals.Player];
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
                    {
                        txts[5].text = "СЛЕД. ИГРОК: " + CL.SaveCode.names[Globals.Player];
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
                    {
                        txts[5].text = "SIGUIENTE JUGADOR: " + CL.SaveCode.names[Globals.Player];
                    }

                    btn_MPNextPlayer.SetActive(true);
                }
                else // end MP match and show winer
                {

                    MPEnd();
                }
            }
            else //end load next Attempt
            {
                // Remaining attempts: with 3 allowed and 1 used, this shows 2.
                int a = PlayerPrefs.GetInt("MpAttempts") - CL.attempts;
                if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
                {
                    txts[5].text = "ATTEMPTS LEFT: " + a;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
                {
                    txts[5].text = "FÖRSÖK KVAR: " + a;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
                {
                    txts[5].text = "YRITYKSIÄ JÄLJELLÄ: " + a;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
                {
                    txts[5].text = "속성 왼쪽: " + a;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Chinese)
                {
                    txts[5].text = "尝试向左: " + a;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
                {
                    txts[5].text = "TENTATIVES RESTANTES: " + a;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
                {
                    txts[5].text = "残りの挑戦回数： " + a;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
                {
                    txts[5].text = "ОСТАЛОСЬ ПОПЫТОК: " + a;
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
                {
                    txts[5].text = "INTENTOS RESTANTES: " + a;
                }

                btn_MPNextAttempt.SetActive(true);
            }

        }
        // Win
        if (Globals.CurrentState == State.Won)
        {
            // A win ends the player's turn at once, whatever attempts remain. The time is stored ×
            // 100, so 12.3 s becomes 1230, which MPEnd formats as "12:30".
            MPplayerendtime[Globals.Player] = (float)CL.timer * 100;
            // Only a strictly lower time takes the lead, so on an exact tie the earlier player
            // keeps the level. A nonzero Globals.MPWinner entry also makes MPEnd skip the distance
            // rule.
            if ((float)CL.timer < MPbesttime)
            {
                MPbesttime = (float)CL.timer;
                Globals.MPWinner[Globals.level] = Globals.Player;
            }
            if (Globals.Player < PlayerPrefs.GetInt("MpPlayers"))
            {
                Globals.Player++;
                CL.attempts = 0;
                if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
                {
                    txts[5].text = "NEXT PLAYER: " + CL.SaveCode.names[Globals.Player];
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
                {
                    txts[5].text = "NÄSTA SPELARE: " + CL.SaveCode.names[Globals.Player];
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
                {
                    txts[5].text = "SEURAAVA PELAAJA: " + CL.SaveCode.names[Globals.Player];
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
                {
                    txts[5].text = "다음 플레이어: " + CL.SaveCode.names[Globals.Player];
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Chinese)
                {
                    txts[5].text = "下名玩家: " + CL.SaveCode.names[Globals.Player];
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
                {
                    txts[5].text = "JOUEUR SUIVANT: " + CL.SaveCode.names[Globals.Player];
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
                {
                    txts[5].text = "次のプレイヤー: " + CL.SaveCode.names[Globals.Player];
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
                {
                    txts[5].text = "СЛЕД. ИГРОК: " + CL.SaveCode.names[Globals.Player];
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
                {
                    txts[5].text = "SIGUIENTE JUGADOR: " + CL.SaveCode.names[Globals.Player];
                }

                btn_MPNextPlayer.SetActive(true);
            }
            else
            {
               MPEnd();
            }
        }

    }
    /// <summary>
    /// Creates the current player's tag from MPDistTag on first use and reuses it afterward. It
    /// writes the player's name into child 2 of child 0 and moves the tag to x = 0 with the y and z
    /// of CL.SC.ColPoint.
    /// </summary>
    public void MPSetTag()
    {
        if (MPTag[Globals.Player] == null)
        {
            MPTag[Globals.Player] = Instantiate(MPDistTag); //Spawn in Tag for Playerdistancemarker
        }

        MPTag[Globals.Player].transform.GetChild(0).GetChild(2).GetComponent<Text>().text = CL.SaveCode.names[Globals.Player]; // set Name on Tag
        MPTag[Globals.Player].transform.position = new Vector3(0, CL.SC.ColPoint.y, CL.SC.ColPoint.z); //set Tag to Player position
    }

    /// <summary>
    /// Runs after the last player's turn. It settles the level winner, then either shows the level
    /// summary and waits on btn_MPNextLevel (MPstate 3) or, on the last entry of Globals.MPlvls,
    /// tallies wins, saves the results and changes scene (MPstate 4).
    /// </summary>
    public void MPEnd()
    {
        //End Lvl? get winner by distance
        if (Globals.MPWinner[Globals.level] == 0)
        {
            // With no finisher, the largest distance wins. Players are scanned in order with a
            // strict comparison, so the lower number keeps a tie, and if every distance is 0 the
            // winner stays 0.
            for (int i = 1; i <= PlayerPrefs.GetInt("MpPlayers"); i++)
            {
                if (MPplayerdistance[i] > MPbestdistance)
                {
                    MPbestdistance = MPplayerdistance[i];
                    Globals.MPWinner[Globals.level] = i;
                }
                print("player " + i + " distance:  " + MPplayerdistance[i]);
            }
            print("player with best distance: " + Globals.MPWinner[Globals.level]);
        }
        else
        {
          print("player with best end time: " + Globals.MPWinner[Globals.level]);
        }


        // End Lvl? show winner
        if (Globals.MPlvl != Globals.MPlvls.Length - 1)
        {
            MP.SetActive(true);
            print("MP end level, winner player no: " + Globals.MPWinner[Globals.level]);
            Text_MP_LevelWinner.SetActive(true);
            // Found here because MP was just activated, and Find would not return this child while
            // its parent was inactive.
            GameObject.Find("Text_MP_Name").GetComponent<Text>().text = CL.SaveCode.names[Globals.MPWinner[Globals.level]];

            for (int i = 1; i <= PlayerPrefs.GetInt("MpPlayers"); i++)
            {
                // An end time of 0 marks a player who never won this level, so their best distance
                // is listed instead of a time.
                if (MPplayerendtime[i] == 0) //Player DNF
                {
                    if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
                    {
                        MPstring = MPstring + CL.SaveCode.names[i] + " / (DNF) / Best distance: " + MPplayerdistance[i] + " \n";
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
                    {
                        MPstring = MPstring + CL.SaveCode.names[i] + " / (DNF) / Bästa distans: " + MPplayerdistance[i] + " \n";
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
                    {
                        MPstring = MPstring + CL.SaveCode.names[i] + " / (DNF) / Paras etäisyys: " + MPplayerdistance[i] + " \n";
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
                    {
                        MPstring = MPstring + CL.SaveCode.names[i] + " / (DNF) / 최고의 거리 : " + MPplayerdistance[i] + " \n";
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Chinese)
                    {
                        MPstring = MPstring + CL.SaveCode.names[i] + " / (DNF) / 最佳距离： " + MPplayerdistance[i] + " \n";
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
                    {
                        MPstring = MPstring + CL.SaveCode.names[i] + " / (DNF) / Meiilleure Distance: " + MPplayerdistance[i] + " \n";
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
                    {
                        MPstring = MPstring + CL.SaveCode.names[i] + " / (DNF) / 最高距離： " + MPplayerdistance[i] + " \n";
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
                    {
                        MPstring = MPstring + CL.SaveCode.names[i] + " / (DNF) / Лучшее расстояние: " + MPplayerdistance[i] + " \n";
                    }
                    else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
                    {
                        MPstring = MPstring + CL.SaveCode.names[i] + " / (DNF) / Mejor distancia: " + MPplayerdistance[i] + " \n";
                    }
                }
                else //Player Finished
                {
                    // The custom format "0:00" puts a literal colon before the last two digits of
                    // the × 100 time, so 1230 becomes "12:30".
                    string e = MPplayerendtime[i].ToString("0:00");
                    MPstring = MPstring + CL.SaveCode.names[i] + " / " + e + "s \n";
                }
            }
            MPStats.text = MPstring;

            btn_MPNextLevel.SetActive(true);
            // MPstate 3 marks the level summary as showing; btn_MPNextLevel is the only action
            // offered.
            CL.MPstate = 3;
        }
        else  // end MPmatch, make new playerscorearray
        {

            print("MP end match, level winner player no: " + Globals.MPWinner[Globals.level]);
            // Scores are indexed by player number. Slot 0 stays 0, and since scores are never
            // negative it cannot exceed the real maximum.
            int[] playerscore = new int[PlayerPrefs.GetInt("MpPlayers") + 1];
            // Adds a 0 entry ahead of this tally's winners, so they start at index 1 and, counting
            // only these entries, a Count above 2 means a tie.
            Globals.MPwinnerIndex.Add(0);
            //player score
            for (int i = 1; i <= PlayerPrefs.GetInt("MpPlayers"); i++)
            {
                // Counts how many level entries in Globals.MPWinner hold this player's number;
                // entries of 0 match no player.
                foreach (int value in Globals.MPWinner)
                {
                    if (value == i)
                    {
                        playerscore[i]++;
                    }
                }
                print("playerscore " + i + ": " + playerscore[i]);
            }

            // get highest
            int h = playerscore.Max();
            // Every player whose score equals the maximum is a winner. Scores 2, 0, 2 for players
            // A, B, C add players 1 and 3 and build " / A / C".
            for (int i = 1; i < playerscore.Length; i++)
            {
                if (playerscore[i] == h)
                {
                    Globals.MPwinnerIndex.Add(i);
                    print("a winner: " + i);
                    MPWinnerstring = MPWinnerstring + " / " + CL.SaveCode.names[i];
                }
            }
            if (Globals.MPwinnerIndex.Count > 2) // tieString if more winners
            {
                // Substring(3) removes the leading " / ", leaving "A / C", and Globals.lang_tie is
                // then appended after a space.
                MPWinnerstring = MPWinnerstring.Substring(3);
                MPWinnerstring = MPWinnerstring + " " + Globals.lang_tie;
                PlayerPrefs.SetString("MPWinnerString", MPWinnerstring);
            }
            else
            {
                // A single winner is stored by name, taken from the entry at index 1.
                PlayerPrefs.SetString("MPWinnerString", CL.SaveCode.names[Globals.MPwinnerIndex[1]]); ;
            }
            // generate String
            for (int i = 1; i <= PlayerPrefs.GetInt("MpPlayers"); i++)
            {
                if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
                {
                    MPstring = MPstring + CL.SaveCode.names[i] + " - Wins: " + playerscore[i] + " | ";
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
                {
                    MPstring = MPstring + CL.SaveCode.names[i] + " - Vinster: " + playerscore[i] + " | ";
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
                {
                    MPstring = MPstring + CL.SaveCode.names[i] + " - Voitot: " + playerscore[i] + " | ";
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
                {
                    MPstring = MPstring + CL.SaveCode.names[i] + " - 승 : " + playerscore[i] + " | ";
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Chinese)
                {
                    MPstring = MPstring + CL.SaveCode.names[i] + " - 获胜： " + playerscore[i] + " | ";
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
                {
                    MPstring = MPstring + CL.SaveCode.names[i] + " - Victoires: " + playerscore[i] + " | ";
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
                {
                    MPstring = MPstring + CL.SaveCode.names[i] + " - 勝利： " + playerscore[i] + " | ";
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
                {
                    MPstring = MPstring + CL.SaveCode.names[i] + " - Победы: " + playerscore[i] + " | ";
                }
                else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
                {
                    MPstring = MPstring + CL.SaveCode.names[i] + " - Victorias: " + playerscore[i] + " | ";
                }
            }
            // Removes the trailing " | " after the last player's segment.
            MPstring = MPstring.Remove(MPstring.Length - 3);
            MPStats.text = MPstring;
            // Both result strings go to PlayerPrefs (MPWinnerString, MPStatsString), so they
            // persist beyond this scene.
            PlayerPrefs.SetString("MPStatsString", MPstring);

            CL.MPstate = 4;
            // MPstate 4 marks the match as over before CL.ChangeScene(42) loads the next scene.
            CL.ChangeScene(42);
        }
    }

    /// <summary>
    /// Only records whether the pause options are open; no other state changes.
    /// </summary>
    public void PauseOptions(bool b)
    {
        PauseOptionsOpen = b;
    }

    /// <summary>
    /// An argument of 1 equips the unlocked item: the save key is "char" plus its Cat, and the
    /// value is the second and third digits of ItemNum, so 2053 gives "05", which parses to 5.
    /// ItemNum must have at least three digits. Any other value only plays the OK sound. Both paths
    /// clear CL.NewItem, letting the win flow in Update move on to the next popup or the buttons.
    /// </summary>
    public void NewItemClose(int i)
    {
        if(i == 1)
        {
            print("putting on new item");
            CL.SaveCode.SaveChar("char" + UnlockedInfo.Cat, int.Parse(UnlockedInfo.ItemNum.ToString().Substring(1,2)));
            GameObject.Find("Audio_Item_Wear").GetComponent<AudioSource>().Play();
        }
        else
        {
            print("closing new item popup");
            GameObject.Find("Audio_Item_Ok").GetComponent<AudioSource>().Play();
        }
        NewItem.SetActive(false);
        CL.NewItem = false;
    }

    /// <summary>
    /// true switches Globals.SpecialModeInt to the announced mode and calls CL.ChangeScene(2),
    /// while false plays the OK sound. Both store NewContent_Mode plus NCint as 1, so the HasKey
    /// check in Update fails from then on, and both clear CL.NewItem.
    /// </summary>
    public void NewContentClose(bool b)
    {
        if(b == true)
        {
            print("playing new mode");
            Globals.SpecialModeInt = NCint;
            CL.ChangeScene(2);
        }
        else
        {
            print("closing new mode popup");
            GameObject.Find("Audio_Item_Ok").GetComponent<AudioSource>().Play();
        }
        // Must run with NCint already set by Update, or the key would name the wrong mode.
        PlayerPrefs.SetInt("NewContent_Mode" + NCint, 1);
        NewContent.SetActive(false);
        CL.NewItem = false;
    }



    /// <summary>
    /// Deactivates every element the states toggle; Update re-enables what it needs later in the
    /// same frame. It leaves the MP panel, PauseMenu and the distance tags untouched.
    /// </summary>
    void HideAll()
    {
        foreach (Text txt in txts)
        {
            txt.gameObject.SetActive(false);
        }
        // FrostedBG is switched off as an Image component rather than a GameObject; the Won branch
        // turns it back on after the message phase.
        FrostedBG.enabled = false;
        UI_BG.SetActive(false);
        btn_Retry.SetActive(false);
        btn_Skip.SetActive(false);
        btn_SkipNotice.SetActive(false);
        btn_Switch.SetActive(false);
        btn_SwitchNotice.SetActive(false);
        Text_AlreadySkipped.SetActive(false);
        Text_AlreadyCompleted.SetActive(false);
        btn_Leaderboards.SetActive(false);
        btn_Next.SetActive(false);
        btn_Start.SetActive(false);
        Leaderboards.SetActive(false);
        TimeBox.SetActive(false);
        NewItem.SetActive(false);
        NewContent.SetActive(false);
        TopProgressBG.SetActive(false);
        // Time Attack end of run pop-up
        Progress.SetActive(false);
        IF_path.SetActive(false);
        IF_fail.SetActive(false);
        Text_MP_LevelWinner.SetActive(false);
        Text_MP_MatchWinner.SetActive(false);
        btn_MPNextAttempt.SetActive(false);
        btn_MPNextPlayer.SetActive(false);
        btn_MPNextLevel.SetActive(false);
        btn_MPReturn.SetActive(false);
        // MPStats is cleared as text rather than hidden, and MPEnd refills it when a summary is
        // shown.
        MPStats.text = "";
    }
//End of class
}
