/*
 * Drives a single-player level browser over the entries of a level set, where each entry is named
 * by a scene build index. Start copies the entries and works out how far the saved progress
 * reaches. Level steps through the entries within that reach, and SetLevel redraws the best time
 * for the current special mode and the localized level name. Update keeps the entry's preview clip
 * playing, while LoadLevel and ShowLeaderboards leave the menu for the chosen scene or its
 * leaderboard. SetLevel and Update rely on SC and LInfo, which Start fills.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using InControl;
using UnityEngine.Video;


public class LevelSelector : MonoBehaviour
{
    SaveCode SC;
    public LvlSetInfo LevelSet;
    Text TxtLvlInfo;
    public GameObject VideoImage;
    GameObject btnLevel;
    /// <summary>
    /// Filled in Start with one GameObject per level-set entry, replacing any inspector value; each
    /// name must parse as an int, or int.Parse throws.
    /// </summary>
    public GameObject[] LInfo;
    public GameObject LeaderboardsCanvas;
    string LevelName;
    /// <summary>
    /// Scene build index of the current entry, parsed from its name; used as the SaveCode key.
    /// </summary>
    public int ScnInt;
    public int lvl = 1;
    /// <summary>
    /// Index of the furthest entry the saved progress reaches; it is the upper end of browsing and
    /// the number after the slash in the info text.
    /// </summary>
    int SCbestlevel = 1;
    string LevelSkipTxt;
    // Use this for initialization
    void Start()
    {
        SC = GameObject.Find("Code").GetComponent<SaveCode>();
        TxtLvlInfo = GameObject.Find("Text_LevelInfo").GetComponent<Text>();
        VideoImage = GameObject.Find("VideoImage");
        btnLevel = GameObject.Find("Button-Level");
        LInfo = new GameObject[LevelSet.Levels.Length];
        print("Loaded levelset '" + LevelSet.name + "' with " + LevelSet.Levels.Length + " levels.");
        for (int i = 0; i < LevelSet.Levels.Length; i++)
        {
            LInfo[i] = LevelSet.Levels[i].gameObject;
        }
        // Maps the saved best scene index to an entry index, and needs at least two entries for
        // LInfo[1]. With names 0, 3, 5, 8, a best of 2 gives 1, a best of 9 gives 3, and a best of
        // 5 gives 2 through the scan; a best of 4 matches nothing and keeps the initial 1.
        if (SC.bestlevel < int.Parse(LInfo[1].name))
        {
            SCbestlevel = 1;
        }
        else if (SC.bestlevel > int.Parse(LInfo[LInfo.Length - 1].name))
        {
            SCbestlevel = LInfo.Length-1;
        }
        else
        {
            for (int i = 0; i < LevelSet.Levels.Length; i++)
            {
                if (SC.bestlevel == int.Parse(LInfo[i].name))
                {
                    SCbestlevel = i;
                }
            }
        }
        print("SCbestlevel: "+ SCbestlevel + " | SC.bestlevel: " + SC.bestlevel);
        SetLevel(1);
    }

    void OnEnable()
    {
        // Reapplies the current entry when the menu is shown again, so times saved elsewhere are
        // redrawn. The first time, Start has not found the save yet and shows entry 1 itself.
        if (SC != null)
        {
            SetLevel(lvl);
        }
    }

    // Update is called once per frame

    void Update()
    {
        try
        {
            // Restarts the preview when it has stopped or when the clip belongs to another entry,
            // so changing lvl switches the video by the next frame. Any exception, such as one
            // from a missing component, is only logged, so the key check below still runs.
            if (!VideoImage.GetComponent<VideoPlayer>().isPlaying || VideoImage.GetComponent<VideoPlayer>().clip != LInfo[lvl].GetComponent<LevelInfo>().Vid)
            {
                VideoImage.GetComponent<StreamVideo>().PlayVid(LInfo[lvl].GetComponent<LevelInfo>().Vid);
            }
        }
        catch
        {
            print("some issue with videoplayback, lvl: "+lvl+" | scnint: "+ScnInt);
        }
        // Ctrl+Shift+X stores 999 as the current scene's time unless levelskip is 1 for it, then
        // redraws so the change shows at once.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.X) && SC.levelskip[ScnInt]!=1)
        {
            print("Reset time for level "+ScnInt);
            SC.SaveLevelTime(ScnInt, 999);
            SetLevel(lvl);
        }
    }

    public void Level(int i)
    {
        // An argument of 0 steps back and any other value steps forward. Both ends wrap inside
        // 1..SCbestlevel, so with SCbestlevel 3, going back from 1 gives 3 and going forward from
        // 3 gives 1.
        if (i == 0)
        {
            if (lvl != 1)
            {
                SetLevel(lvl - 1);
            }
            else
            {
                SetLevel(SCbestlevel);
            }
        }
        else
        {
            if (lvl != SCbestlevel)
            {
                SetLevel(lvl + 1);
            }
            else
            {
                SetLevel(1);
            }
        }
    }

    public void SetLevel(int i)
    {
        lvl = i;
        ScnInt = int.Parse(LInfo[i].name);
        // A language outside this chain leaves LevelSkipTxt at its previous value, which is null
        // at first and prints as nothing.
        if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
        {
            LevelSkipTxt = "(level skipped)";
        }
        else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
        {
            LevelSkipTxt = "(nivå skippad)";
        }
        else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
        {
            LevelSkipTxt = "(kenttä ohitettu)";
        }
        else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
        {
            LevelSkipTxt = "(레벨 건너뛰기)";
        }
        else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.ChineseSimplified)
        {
            LevelSkipTxt = "（已跳过关卡）";
        }
        else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
        {
            LevelSkipTxt = "(niveau ignoré)";
        }
        else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
        {
            LevelSkipTxt = "（レベルはスキップされました）";
        }
        else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
        {
            LevelSkipTxt = "(уровень пропущен)";
        }
        else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
        {
            LevelSkipTxt = "(nivel omitido)";
        }

        // Load fills SC's best times for this scene. The branch picks the field for SpecialModeInt
        // 1, 2 or 3, and any other value uses the plain best time. A stored 1000 is shown not as a
        // time but as the skip text when levelskip is 1, and as "-" otherwise.
        SC.Load(ScnInt);      
        if (Globals.SpecialModeInt == 1)
        {
            if (SC.bestfinaltimeRockets == 1000)
            {
                if (SC.levelskip[ScnInt] == 1)
                {
                    TxtLvlInfo.text = i + "/" + SCbestlevel + "$" + LevelSkipTxt;
                }
                else
                {
                    TxtLvlInfo.text = i + "/" + SCbestlevel + "$-";
                }         
            }
            else
            {
                TxtLvlInfo.text = i + "/" + SCbestlevel + "$" + SC.bestfinaltimeRockets.ToString("0.00") + Globals.lang_sec;
            }
        } 
        else if (Globals.SpecialModeInt == 2)
        {
            if (SC.bestfinaltimeFP == 1000)
            {
                if (SC.levelskip[ScnInt] == 1)
                {
                    TxtLvlInfo.text = i + "/" + SCbestlevel + "$" + LevelSkipTxt;
                }
                else
                {
                    TxtLvlInfo.text = i + "/" + SCbestlevel + "$-";
                }
            }
            else
            {
                TxtLvlInfo.text = i + "/" + SCbestlevel + "$" + SC.bestfinaltimeFP.ToString("0.00") + Globals.lang_sec;
            }
        }
        else if (Globals.SpecialModeInt == 3)
        {
            if (SC.bestfinaltimeNoStilts == 1000)
            {
                if (SC.levelskip[ScnInt] == 1)
                {
                    TxtLvlInfo.text = i + "/" + SCbestlevel + "$" + LevelSkipTxt;
                }
                else
                {
                    TxtLvlInfo.text = i + "/" + SCbestlevel + "$-";
                }
            }
            else
            {
                TxtLvlInfo.text = i + "/" + SCbestlevel + "$" + SC.bestfinaltimeNoStilts.ToString("0.00") + Globals.lang_sec;
            }
        }
        else
        {
            if (SC.bestfinaltime == 1000)
            {
                if (SC.levelskip[ScnInt] == 1)
                {
                    TxtLvlInfo.text = i + "/" + SCbestlevel + "$" + LevelSkipTxt;
                }
                else
                {
                    TxtLvlInfo.text = i + "/" + SCbestlevel + "$-";
                }
            }
            else
            {
                TxtLvlInfo.text = i + "/" + SCbestlevel + "$" + SC.bestfinaltime.ToString("0.00") + Globals.lang_sec;
            }
        }
        // $ marks the line break in the strings built above. Replacing commas turns a culture's
        // "12,30" into "12.30". With i 2, SCbestlevel 5 and a time of 12.3, the text becomes
        // "2/5", a newline, then "12.30" plus lang_sec.
        TxtLvlInfo.text = TxtLvlInfo.text.Replace("$", "\n");
        TxtLvlInfo.text = TxtLvlInfo.text.Replace(",", ".");
        // Takes the scene file name without its extension and first five characters, which is sent
        // to the leaderboard download; a shorter name makes Substring throw.
        LevelName = Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(ScnInt)).Substring(5);
        if (i < LInfo.Length)
        {
            // An unlisted language leaves the button label as it was.
            if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.English)
            {
                btnLevel.transform.GetChild(0).GetComponent<Text>().text = LInfo[i].GetComponent<LevelInfo>().NameENG;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Swedish)
            {
                btnLevel.transform.GetChild(0).GetComponent<Text>().text = LInfo[i].GetComponent<LevelInfo>().NameSWE;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Finnish)
            {
                btnLevel.transform.GetChild(0).GetComponent<Text>().text = LInfo[i].GetComponent<LevelInfo>().NameFIN;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Korean)
            {
                btnLevel.transform.GetChild(0).GetComponent<Text>().text = LInfo[i].GetComponent<LevelInfo>().NameKOR;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.ChineseSimplified)
            {
                btnLevel.transform.GetChild(0).GetComponent<Text>().text = LInfo[i].GetComponent<LevelInfo>().NameCHI;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.French)
            {
                btnLevel.transform.GetChild(0).GetComponent<Text>().text = LInfo[i].GetComponent<LevelInfo>().NameFRA;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Japanese)
            {
                btnLevel.transform.GetChild(0).GetComponent<Text>().text = LInfo[i].GetComponent<LevelInfo>().NameJAP;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Russian)
            {
                btnLevel.transform.GetChild(0).GetComponent<Text>().text = LInfo[i].GetComponent<LevelInfo>().NameRUS;
            }
            else if (MultiLanguageManager.GetCurrentLanguage() == SystemLanguage.Spanish)
            {
                btnLevel.transform.GetChild(0).GetComponent<Text>().text = LInfo[i].GetComponent<LevelInfo>().NameSPA;
            }
        }
        else
        {
            btnLevel.transform.GetChild(0).GetComponent<Text>().text = LevelName;
        }
        
    }

    public void LoadLevel()
    {
        // Loads the scene whose build index is the current entry's name, the same value as ScnInt.
        Globals.CurrentMode = Mode.SP;
        Globals.Player = 0;
        GetComponent<MenuInteract>().ChangeScene(int.Parse(LevelSet.Levels[lvl].name));
    }

    public void ShowLeaderboards()
    {
        // Passes the leaderboard the label on the level button plus the trimmed scene name and
        // mode, names this object as the return target, then hides this object.
        LeaderboardsCanvas.SetActive(true);
        LeaderboardsCanvas.GetComponent<LeaderboardMenu>().LocalName = btnLevel.transform.GetChild(0).GetComponent<Text>().text;
        LeaderboardsCanvas.GetComponent<LeaderboardMenu>().LeaderboardDownload(LevelName, Globals.SpecialModeInt);
        LeaderboardsCanvas.GetComponent<MenuInteract>().BackDest = gameObject;
        gameObject.SetActive(false);
    }
}
