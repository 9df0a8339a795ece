/*
 * Keeps the player's progress in one BinaryFormatter file under the persistent data path, inside a
 * folder named by the Steam user ID when not running in the editor. Load must run first: it
 * creates, migrates or reads the file into the shared data object and copies values into the
 * public fields that other scripts read. Each save, skip, unlock and reset method then reopens the
 * file, changes data in memory and serializes the whole object back. Any other pending change held
 * in data is written along with it. A version number kept in PlayerPrefs decides whether Load
 * first migrates an older file through UpdateDatabase.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class SaveCode : MonoBehaviour {
    /// <summary>
    /// bestlevel and the bestfinaltime fields are filled by LoadProcess; the times belong to the
    /// level passed to Load, not to every level.
    /// </summary>
    public int bestlevel;
    public float bestfinaltime;
    public int bestmedal;
    public float bestfinaltimeFP;
    public float bestfinaltimeRockets;
    public float bestfinaltimeNoStilts;
    /// <summary>
    /// Copy of the saved thislevel, set on load and during migration.
    /// </summary>
    public int currentLevel;
    /// <summary>
    /// After LoadProcess this is the save's own levelskip array, so writes here reach the file with
    /// the next save method; an entry of 1 marks a skipped level.
    /// </summary>
    public int[] levelskip;
    /// <summary>
    /// Number of levelskip entries equal to 1; recounted only when loading or migrating, not by
    /// SkipLevel.
    /// </summary>
    public int levelskipcount;
    /// <summary>
    /// The temp_ arrays are used only by UpdateDatabase, to hold the old best times while the save
    /// object is rebuilt.
    /// </summary>
    private float[] temp_besttime;
    private float[] temp_besttimeFP;
    private float[] temp_besttimeRockets;
    private float[] temp_besttimeNoStilts;
    private int[] temp_medal;
    /// <summary>
    /// After LoadProcess, clothes, the char arrays, names and inv are the same arrays as in the
    /// loaded save, so changes made through them are written by whichever save method runs next.
    /// </summary>
    public int[] clothes;
    public int[] charHat;
    public int[] charFace;
    public int[] charNeck;
    public int[] charShirt;
    public int[] charPants;
    public int[] charShoes;
    public int[] charStilts;
    public int[] charSkin;
    public string[] names;
    public int[] inv;
    /// <summary>
    /// SR_special_time and the IF_special_levelreached/IF_special_time arrays share the save's
    /// arrays; the two _final arrays are fresh copies, and the _finalstring arrays hold their
    /// display text, "-" for no result.
    /// </summary>
    public float[] SR_special_time;
    public float[] SR_special_final;
    public string[] SR_special_finalstring;
    public int[] IF_special_levelreached;
    public float[] IF_special_time;
    public float[] IF_special_final;
    public string[] IF_special_finalstring;
    /// <summary>
    /// file, bf and data are shared by every method; data holds the whole save in memory between
    /// calls and stays null until Load has run.
    /// </summary>
    FileStream file;
    BinaryFormatter bf;
    PlayerData data;
    /// <summary>
    /// Compared with the DataBaseVer PlayerPrefs key on Load; a mismatch makes Load migrate the
    /// file, so raising this number forces one migration on each machine.
    /// </summary>
    int databaseversion = 13;

    /// <summary>
    /// The whole save as one object graph; the Serializable attribute is what lets BinaryFormatter
    /// write and read it.
    /// </summary>
    [System.Serializable]
    class PlayerData {

        public int XP;
        /// <summary>
        /// Indexed by level, 100 slots; SaveLevelTime picks one of the four besttime arrays from
        /// Globals.SpecialModeInt.
        /// </summary>
        public float[] besttime;
        public int[] medal;
        public int[] levelskip;
        public int specialMode;
        public float[] besttimeFP;
        public float[] besttimeRockets;
        public float[] besttimeNoStilts;
        /// <summary>
        /// levelreached and thislevel start at 1 rather than 0 in a fresh save.
        /// </summary>
        public int levelreached = 1;
        public int thislevel = 1;
        /// <summary>
        /// clothes holds flags set to 1 by UnlockItem; the char arrays, names and invCtrl hold one
        /// entry per Globals.Player index.
        /// </summary>
        public int[] clothes;
        public int[] charHat;
        public int[] charFace;
        public int[] charNeck;
        public int[] charShirt;
        public int[] charPants;
        public int[] charShoes;
        public int[] charStilts;
        public int[] charSkin;
        public string[] names;
        public int[] invCtrl;
        public int[] ctrlDevice;

        //legacy iron fella data
        public int IF_levelreached;
        /// <summary>
        /// Legacy single-value fields; UpdateDatabase copies a nonzero value into slot 0 of the
        /// matching per-mode array.
        /// </summary>
        public float IF_time;
        public float IF_final;
        //legacy iron fella data

        public int[] IF_special_levelreached;
        /// <summary>
        /// Per-mode IF arrays, indexed by Globals.SpecialModeInt rather than by level.
        /// </summary>
        public float[] IF_special_time;
        public float[] IF_special_final;

        //legacy speedrun data
        public float SR_time;
        public float SR_final;
        //legacy speedrun data

        public float[] SR_special_time;
        /// <summary>
        /// Same per-mode layout for SR, indexed by Globals.SpecialModeInt.
        /// </summary>
        public float[] SR_special_final;

        /// <summary>
        /// Sizes every array so a fresh save needs no null checks: 100 slots for per-level and
        /// per-mode data, 1000 for per-player data, 999 for clothes.
        /// </summary>
        public PlayerData() {
            besttime = new float[100];
            medal = new int[100];
            levelskip = new int[100];
            besttimeFP = new float[100];
            besttimeRockets = new float[100];
            besttimeNoStilts = new float[100];
            clothes = new int[999];
            charHat = new int[1000];
            charFace = new int[1000];
            charNeck = new int[1000];
            charShirt = new int[1000];
            charPants = new int[1000];
            charShoes = new int[1000];
            charStilts = new int[1000];
            charSkin = new int[1000];
            names = new string[1000];
            invCtrl = new int[1000];
            ctrlDevice = new int[1000];

            IF_special_levelreached = new int[100];
            IF_special_time = new float[100];
            IF_special_final = new float[100];

            SR_special_time = new float[100];
            SR_special_final = new float[100];
        }
    }

    /// <summary>
    /// Opens the existing save only for the write that follows; it reads nothing, so callers rely
    /// on data already holding the loaded save. FileMode.Open throws if the file does not exist.
    /// </summary>
    private void SetupFile() {
        bf = new BinaryFormatter();

        if (!Application.isEditor) {
            // Outside the editor the file sits in a folder named by the current Steam user ID, the
            // same path Load checks and CreateFile creates.
            file = File.Open(Application.persistentDataPath + "/" + Steamworks.SteamUser.GetSteamID() + "/" + "playerInfo.dat", FileMode.Open);
        } else {
            file = File.Open(Application.persistentDataPath + "/" + "playerInfo.dat", FileMode.Open);
        }
    }

    //Save the current level - when coming from the previous level, level is set 0, and wont overwrite the currentlevel, since it's already set
    public void SaveCurrentLevel(int level) {
        SetupFile();

        //dont redefine currentlevel if it's 0 (AKA if you going to a level via level select)
        if (level != 0) {
            data.thislevel = level;
        }
        //Set the bestlevel if its beyond the current one
        if (level > data.levelreached) {
            // Only ever raises levelreached: passing 5 while it holds 7 leaves 7.
            data.levelreached = level;
        }

        //store the player's appereance
        data.clothes = clothes;

        print("saving current level: " + data.thislevel);
        // Serializes the whole save, so every other pending change in data is written too.
        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Stores finaltime as given, without comparing it with the stored time. SpecialModeInt 2, 1
    /// and 3 select the FP, Rockets and NoStilts arrays; any other value uses the normal besttime
    /// array.
    /// </summary>
    public void SaveLevelTime(int level, float finaltime) {

        SetupFile();

        //store to the fitting backstore
        if (Globals.SpecialModeInt == 2) {
            data.besttimeFP[level] = finaltime;
        } else if (Globals.SpecialModeInt == 1) {
            data.besttimeRockets[level] = finaltime;
        } else if (Globals.SpecialModeInt == 3) {
            data.besttimeNoStilts[level] = finaltime;
        } else {

            //Set the bestlevel if its beyond the current one
            if (level + 1 > data.levelreached && Globals.SpecialModeInt == 0) {
                // Reached only when SpecialModeInt is 0: finishing level 4 with levelreached 3
                // sets it to 5. Other values that land in this branch store the time without
                // advancing.
                data.levelreached = level + 1;
            }

            data.besttime[level] = finaltime;
            // Finishing the level clears any earlier skip mark for it.
            data.levelskip[level] = 0;
        }

        print("saving level " + level + ", time: " + data.besttime[level]);
        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Marks a level as skipped and raises levelreached past it; levelskipcount is not changed
    /// here, only on the next load.
    /// </summary>
    public void SkipLevel(int level) {

        SetupFile();

        //Set the bestlevel if its beyond the current one
        if (level + 1 > data.levelreached) {
            data.levelreached = level + 1;
        }

        // 1 marks the level as skipped; SaveLevelTime in normal mode sets it back to 0.
        data.levelskip[level] = 1;

        print("skipping level " + level);
        bf.Serialize(file, data);
        file.Close();
    }


    /// <summary>
    /// item must match one of the eight array names exactly; any other string changes nothing, yet
    /// the file is still rewritten. The value goes into the slot of the current Globals.Player.
    /// </summary>
    public void SaveChar(string item, int i) {
        SetupFile();

        if (item == "charHat")
        { data.charHat[Globals.Player] = i; }
        else if (item == "charFace")
        { data.charFace[Globals.Player] = i; }
        else if (item == "charNeck")
        { data.charNeck[Globals.Player] = i; }
        else if (item == "charShirt")
        { data.charShirt[Globals.Player] = i; }
        else if (item == "charPants")
        { data.charPants[Globals.Player] = i; }
        else if (item == "charShoes")
        { data.charShoes[Globals.Player] = i; }
        else if (item == "charStilts")
        { data.charStilts[Globals.Player] = i; }
        else if (item == "charSkin")
        { data.charSkin[Globals.Player] = i; }

        print("saving current level: " + data.thislevel);
        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Stores the name in the slot of the current Globals.Player.
    /// </summary>
    public void SaveName(string name) {
        SetupFile();

        data.names[Globals.Player] = name;

        print("saving name: " + name);
        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Stores inv in invCtrl for the current Globals.Player; the public inv field is the same array
    /// after load.
    /// </summary>
    public void SaveInv(int inv) {
        SetupFile();

        data.invCtrl[Globals.Player] = inv;

        print("saving inv: " + inv);
        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Sets the flag for item i to 1; clothes has 999 slots, so i runs from 0 to 998.
    /// </summary>
    public void UnlockItem(int i) {
        SetupFile();
        data.clothes[i] = 1;

        print("unlocking item: " + i);
        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Keeps a running SR total per special mode: SRlvl 1 restarts it, later levels add to it. Only
    /// on the last level is the total compared with the stored final, and the smaller value is
    /// kept, e.g. final 100000 and total 85.3 gives final 85.3.
    /// </summary>
    public void SaveSR(int level, float currenttime) {
        SetupFile();
        if (Globals.SRlvl == 1) {
            data.SR_special_time[Globals.SpecialModeInt] = currenttime;
        } else {
            data.SR_special_time[Globals.SpecialModeInt] += currenttime;
        }

        // A cleared final holds 100000, so any completed run under that value replaces it.
        if (Globals.SRlvl == Globals.SRlvlcount && data.SR_special_final[Globals.SpecialModeInt] > data.SR_special_time[Globals.SpecialModeInt]) {
            data.SR_special_final[Globals.SpecialModeInt] = data.SR_special_time[Globals.SpecialModeInt];
        }

        print("saving Speedrun progress for level " + level + ", time: " + currenttime + ", total time: " + data.SR_special_time[Globals.SpecialModeInt]);
        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Same scheme as SaveSR for IF, except that the running total restarts when level is 2, and
    /// the highest level reached is tracked per mode as level + 1.
    /// </summary>
    public void SaveIF(int level, float currenttime) {
        SetupFile();

        //Check for the reached level
        if (level + 1 > data.IF_special_levelreached[Globals.SpecialModeInt]) {
            // Finishing level 6 with 4 stored raises it to 7; a lower level leaves it.
            data.IF_special_levelreached[Globals.SpecialModeInt] = level + 1;
        }

        if (level == 2) {
            data.IF_special_time[Globals.SpecialModeInt] = currenttime;
        } else {
            data.IF_special_time[Globals.SpecialModeInt] += currenttime;
        }

        // The best final is only replaced on the last IF level, when IFlvl equals IFlvlcount, and
        // only by a smaller total.
        if (Globals.IFlvl == Globals.IFlvlcount && data.IF_special_final[Globals.SpecialModeInt] > data.IF_special_time[Globals.SpecialModeInt]) {
            data.IF_special_final[Globals.SpecialModeInt] = data.IF_special_time[Globals.SpecialModeInt];
        }

        print("saving Iron Fella progress for level " + level + ", time: " + currenttime + ", total time: " + data.IF_special_time[Globals.SpecialModeInt]);
        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Sets the current mode's SR final back to the 100000 no-result value in the save and in the
    /// public copy; SR_special_finalstring keeps its old text until the next LoadProcess.
    /// </summary>
    public void ResetSR() {
        print("Reset time for SR");
        SetupFile();
        //Reset
        data.SR_special_final[Globals.SpecialModeInt] = 100000f;
        SR_special_final[Globals.SpecialModeInt] = data.SR_special_final[Globals.SpecialModeInt];
        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Clears the current mode's SR final as well as its IF final, both to 100000.
    /// </summary>
    public void ResetIF() {
        print("Reset time for IF");
        SetupFile();
        //Reset the SR time too!
        data.SR_special_final[Globals.SpecialModeInt] = 100000f;
        SR_special_final[Globals.SpecialModeInt] = data.SR_special_final[Globals.SpecialModeInt];
        //Reset
        data.IF_special_final[Globals.SpecialModeInt] = 100000f;
        IF_special_final[Globals.SpecialModeInt] = data.IF_special_final[Globals.SpecialModeInt];
        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Must run before any save method. With no file, it creates a fresh one and reads it. With a
    /// file whose DataBaseVer differs from databaseversion, it migrates through UpdateDatabase,
    /// which reads the result. Otherwise it reads the file directly. platform 1 selects the
    /// per-user path and 0 the editor path.
    /// </summary>
    public void Load(int level) {
        if (!Application.isEditor) {
            if (File.Exists(Application.persistentDataPath + "/" + Steamworks.SteamUser.GetSteamID() + "/" + "playerInfo.dat")) {
                //check if the save file is the newest version.
                if (PlayerPrefs.GetInt("DataBaseVer") != databaseversion) {
                    // PlayerPrefs.GetInt returns 0 for a missing key, so a file without a recorded
                    // version is migrated too.
                    UpdateDatabase(level, 1);
                    return;
                }
                LoadProcess(level, 1);
                return;
            } else {
                CreateFile(1);
                LoadProcess(level, 1);
                return;
            }
        } else {
            if (File.Exists(Application.persistentDataPath + "/" + "playerInfo.dat")) {
                //check if the save file is the newest version.
                if (PlayerPrefs.GetInt("DataBaseVer") != databaseversion) {
                    UpdateDatabase(level, 0);
                    return;
                }
                LoadProcess(level, 0);
                return;
            } else {
                CreateFile(0);
                LoadProcess(level, 0);
                return;
            }
        }
    }

    /// <summary>
    /// Reads the save into data and fills the public fields; level picks which best times go into
    /// the bestfinaltime fields and must lie between 0 and 99.
    /// </summary>
    private void LoadProcess(int level, int platform) {

        bf = new BinaryFormatter();

        if (platform == 0) {
            file = File.Open(Application.persistentDataPath + "/" + "playerInfo.dat", FileMode.Open);
        } else if (platform == 1) {
            file = File.Open(Application.persistentDataPath + "/" + Steamworks.SteamUser.GetSteamID() + "/" + "playerInfo.dat", FileMode.Open);
        }

        data = (PlayerData)bf.Deserialize(file);

        // A stored 0 means no time yet and becomes 1000, for this level only. The change is made
        // in data, so the next save method writes it to the file.
        if (data.besttime[level] == 0) {
            data.besttime[level] = 1000;
        }
        if (data.besttimeFP[level] == 0) {
            data.besttimeFP[level] = 1000;
        }
        if (data.besttimeRockets[level] == 0) {
            data.besttimeRockets[level] = 1000;
        }
        if (data.besttimeNoStilts[level] == 0) {
            data.besttimeNoStilts[level] = 1000;
        }

        bestlevel = data.levelreached;
        bestfinaltime = data.besttime[level];
        bestfinaltimeFP = data.besttimeFP[level];
        bestfinaltimeRockets = data.besttimeRockets[level];
        bestfinaltimeNoStilts = data.besttimeNoStilts[level];
        bestmedal = data.medal[level];
        // From here on the public arrays are the save's own arrays, not copies.
        levelskip = data.levelskip;

        clothes = data.clothes;
        charHat = data.charHat;
        charFace = data.charFace;
        charNeck = data.charNeck;
        charShirt = data.charShirt;
        charPants = data.charPants;
        charShoes = data.charShoes;
        charStilts = data.charStilts;
        charSkin = data.charSkin;
        names = data.names;

        inv = data.invCtrl;

        SR_special_time = data.SR_special_time;
        // Unlike SR_special_time, the final arrays are new copies, so writes to them do not reach
        // the file.
        SR_special_final = new float[100];
        SR_special_finalstring = new string[100];

        for (int i = 0; i < data.SR_special_final.Length; i++) {
            //offset for multiplayer weirdness where the default would be 0
            if (data.SR_special_final[i] == 0) {
                // A zero final becomes the 100000 no-result value, in data as well.
                data.SR_special_final[i] = 100000.0f;
            }


            SR_special_final[i] = data.SR_special_final[i];

            // 0, 100000 and 10000000 all show as "-"; any other value shows with two decimals,
            // e.g. 85.3 as "85.30".
            if (SR_special_final[i] == 0 || SR_special_final[i] == 100000.0f || SR_special_final[i] == 10000000) {
                SR_special_finalstring[i] = "-";
            } else {
                SR_special_finalstring[i] = SR_special_final[i].ToString("0.00");
            }
        }

        IF_special_levelreached = data.IF_special_levelreached;
        IF_special_time = data.IF_special_time;
        IF_special_final = new float[100];
        IF_special_finalstring = new string[100];

        for (int i = 0; i < data.IF_special_final.Length; i++) {
            //offset for multiplayer weirdness where the default would be 0
            if (data.IF_special_final[i] == 0) {
                data.IF_special_final[i] = 100000.0f;
            }


            IF_special_final[i] = data.IF_special_final[i];

            if (IF_special_final[i] == 0 || IF_special_final[i] == 100000.0f || IF_special_final[i] == 10000000) {
                IF_special_finalstring[i] = "-";
            } else {
                IF_special_finalstring[i] = IF_special_final[i].ToString("0.00");
            }
        }

        levelskipcount = 0;
        // Counts skip marks: levelskip starting {1,0,1} and zero elsewhere gives 2.
        for (int i = 0; i < levelskip.Length; i++) {
            if (levelskip[i] == 1) {
                levelskipcount++;
            }
        }

        currentLevel = data.thislevel;

        print("level " + level + ", platform: " + platform + ", final time loaded: " + data.besttime[level] + ", bestlevel: " + bestlevel + ", levelskipcount: " + levelskipcount);
        file.Close();
    }

    /// <summary>
    /// Writes a fresh save with PlayerData defaults (levelreached and thislevel 1, all arrays
    /// zeroed) and records the current version so Load does not migrate it. For platform 1 the
    /// per-user folder is created first. data is left holding the new object.
    /// </summary>
    private void CreateFile(int platform) {

        print("no file exists, creating one.");

        PlayerPrefs.SetInt("DataBaseVer", databaseversion);
        bf = new BinaryFormatter();

        if (platform == 0) {
            file = File.Create(Application.persistentDataPath + "/" + "playerInfo.dat");
        } else if (platform == 1) {
            Directory.CreateDirectory(Application.persistentDataPath + "/" + Steamworks.SteamUser.GetSteamID());
            file = File.Create(Application.persistentDataPath + "/" + Steamworks.SteamUser.GetSteamID() + "/" + "playerInfo.dat");
        }

        data = new PlayerData();

        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Migrates an older save. It reads the file and copies what it can into fields and temporary
    /// arrays. It then writes a new PlayerData built from them, records the new version and loads
    /// the new file. Any exception that escapes ends in the outer catch, which replaces the save
    /// with a fresh one from CreateFile.
    /// </summary>
    private void UpdateDatabase(int level, int platform) {
        try {
            print("updating database!");

            bf = new BinaryFormatter();

            if (platform == 0) {
                file = File.Open(Application.persistentDataPath + "/" + "playerInfo.dat", FileMode.Open);
            } else if (platform == 1) {
                file = File.Open(Application.persistentDataPath + "/" + Steamworks.SteamUser.GetSteamID() + "/" + "playerInfo.dat", FileMode.Open);
            }

            data = (PlayerData)bf.Deserialize(file);

            // levelreached and thislevel are kept in fields because data is replaced by a new
            // object before writing.
            bestlevel = data.levelreached;
            currentLevel = data.thislevel;

            temp_besttime = new float[100];
            temp_besttimeFP = new float[100];
            temp_besttimeRockets = new float[100];
            temp_besttimeNoStilts = new float[100];
            //Copy the old best times
            for (int i1 = 0; i1 < data.besttime.Length; i1++)
            {
                temp_besttime[i1] = data.besttime[i1];
                // If the mode arrays are null or shorter than besttime, the access throws and that
                // level gets 1000 in all three mode arrays.
                try
                {
                    temp_besttimeFP[i1] = data.besttimeFP[i1];
                    temp_besttimeRockets[i1] = data.besttimeRockets[i1];
                    temp_besttimeNoStilts[i1] = data.besttimeNoStilts[i1];
                }
                catch
                {
                    temp_besttimeFP[i1] = 1000f;
                    temp_besttimeRockets[i1] = 1000f;
                    temp_besttimeNoStilts[i1] = 1000f;
                }
            }

            // Copies the skip marks into a 100-slot array and counts them; a null array leaves
            // levelskip and levelskipcount as they were.
            if (data.levelskip != null) {
                levelskip = new int[100];
                for (int i = 0; i < data.levelskip.Length; i++) {
                    levelskip[i] = data.levelskip[i];
                }

                levelskipcount = 0;
                for (int i = 0; i < levelskip.Length; i++) {
                    if (levelskip[i] == 1) {
                        levelskipcount++;
                    }
                }
            }

            try {
                clothes = data.clothes;
                charHat = data.charHat;
                charFace = data.charFace;
                charNeck = data.charNeck;
                charShirt = data.charShirt;
                charPants = data.charPants;
                charShoes = data.charShoes;
                charStilts = data.charStilts;
                charSkin = data.charSkin;
            } catch {
                clothes = new int[999];
                charHat = new int[1000];
                charFace = new int[1000];
                charNeck = new int[1000];
                charShirt = new int[1000];
                charPants = new int[1000];
                charShoes = new int[1000];
                charStilts = new int[1000];
                charSkin = new int[1000];
            }

            try {
                names = data.names;
            } catch {
                names = new string[1000];
            }


            //fix for IF data so multiplayer.
            print("updating IF system");
            // Each per-mode IF array is taken over when present and otherwise replaced by an empty
            // 100-slot array.
            if (data.IF_special_levelreached != null) {
                try {
                    IF_special_levelreached = data.IF_special_levelreached;
                } catch {
                    IF_special_levelreached = new int[100];
                }
            } else {
                IF_special_levelreached = new int[100];
            }
            if (data.IF_special_time != null) {
                try {
                    IF_special_time = data.IF_special_time;
                } catch {
                    IF_special_time = new float[100];
                }
            } else {
                IF_special_time = new float[100];
            }
            if (data.IF_special_final != null) {
                print("data.IF_special_final is not null: " + data.IF_special_final);
                try {
                    IF_special_final = data.IF_special_final;
                    print("IF_special_final copied");
                }
                catch
                {
                    IF_special_final = new float[100];
                    print("IF_special_final new");
                }
            } else {
                IF_special_final = new float[100]; 
                print("IF_special_final new");
            }

            try {
                // Legacy values go into slot 0 only when nonzero: IF_final 92.5 sets
                // IF_special_final[0] to 92.5, while IF_final 0 leaves the stored slot alone.
                if (data.IF_levelreached != 0) { 
                    IF_special_levelreached[0] = data.IF_levelreached;
                }
                if (data.IF_time != 0) { 
                    IF_special_time[0] = data.IF_time;
                }
                if (data.IF_final != 0) {
                    try{
                        IF_special_final[0] = data.IF_final; 
                    }
                    catch{
                        IF_special_final[0] = 0.0f;
                    }
                }
                print("updating IF system: done");
            } catch {
                print("updating IF system: failed");
            }

            //fix for SR data so multiplayer.
            print("updating SR system");
            // The SR arrays get the same treatment as the IF arrays above.
            if (data.SR_special_time != null) {
                try {
                    SR_special_time = data.SR_special_time;
                } catch {
                    SR_special_time = new float[100];
                }
            } else {
                SR_special_time = new float[100];   
            }
            if (data.SR_special_final != null) {
                print("data.SR_special_final is not null: " + data.SR_special_final);
                try {
                    SR_special_final = data.SR_special_final;
                    print("SR_special_final copied");
                }
                catch
                {
                    SR_special_final = new float[100];
                    print("SR_special_final new");
                }
            } else {
                SR_special_final = new float[100]; 
                print("SR_special_final new");
            }

            try {
                // Same slot 0 rule for the legacy SR values.
                if (data.SR_time != 0) { 
                    SR_special_time[0] = data.SR_time;
                }
                if (data.SR_final != 0) {
                    try{
                        SR_special_final[0] = data.SR_final; 
                    }
                    catch{
                        SR_special_final[0] = 0.0f;
                    }
                }
                print("updating SR system: done");
            } catch {
                print("updating SR system: failed");
            }
            // The old file is closed before File.Create below truncates and rewrites it.
            file.Close();

            //Create the new save file
            bf = new BinaryFormatter();

            if (platform == 0) {
                file = File.Create(Application.persistentDataPath + "/" + "playerInfo.dat");
            } else if (platform == 1) {
                Directory.CreateDirectory(Application.persistentDataPath + "/" + Steamworks.SteamUser.GetSteamID());
                file = File.Create(Application.persistentDataPath + "/" + Steamworks.SteamUser.GetSteamID() + "/" + "playerInfo.dat");
            }

            // Starting from a new PlayerData gives sized default arrays for anything the old save
            // lacked.
            PlayerData olddata = data;
            data = new PlayerData();
            //Assign the important information copied from the old file

            data.medal = olddata.medal ?? data.medal;
            // ?? keeps the new array when the old save held null, as for medal above.
            data.invCtrl = olddata.invCtrl ?? data.invCtrl;
            data.ctrlDevice = olddata.ctrlDevice ?? data.ctrlDevice;
            data.XP = olddata.XP;
            data.specialMode = olddata.specialMode;
            // bestlevel and currentLevel were read from the old save at the start of this method.
            data.levelreached = bestlevel;
            data.thislevel = currentLevel;
            data.clothes = clothes;
            data.besttime = temp_besttime;

            try
            {
                data.besttimeFP = temp_besttimeFP;
                data.besttimeRockets = temp_besttimeRockets;
                data.besttimeNoStilts = temp_besttimeNoStilts;
            }
            catch
            {
                print("nope.");
            }

            // levelskip is taken over only when non-empty; otherwise the new 100-slot array stays.
            if (levelskip.Length > 0) {
                data.levelskip = levelskip;
            }

            data.clothes = clothes;
            data.charHat = charHat;
            data.charFace = charFace;
            data.charNeck = charNeck;
            data.charShirt = charShirt;
            data.charPants = charPants;
            data.charShoes = charShoes;
            data.charStilts = charStilts;
            data.charSkin = charSkin;
            data.names = names;

            data.IF_special_levelreached = IF_special_levelreached;
            data.IF_special_time = IF_special_time;
            data.IF_special_final = IF_special_final;

            data.SR_special_time = SR_special_time;
            data.SR_special_final = SR_special_final;

            //delete legacy stuff
            if (data.IF_levelreached != 0) {
                data.IF_levelreached = 0;
            }
            if (data.IF_time != 0) {
                data.IF_time = 0;
            }
            if (data.IF_final != 0) {
                data.IF_final = 0;
            }

            if (data.SR_time != 0) {
                data.SR_time = 0;
            }
            if (data.SR_final != 0) {
                data.SR_final = 0;
            }

            //Write to the file
            bf.Serialize(file, data);
            // The version key is set only after this close, so an exception before it leaves the
            // old version and the catch below replaces the file.
            file.Close();

            //Signify that the file has been updated to the current version.
            PlayerPrefs.SetInt("DataBaseVer", databaseversion);

            //load the files
            LoadProcess(level, platform);

        } catch (System.Exception e) {
            print(e);
            // file may still be open from the read or the write; it is closed before CreateFile
            // writes a fresh save in place of the old progress.
            if (file != null) {
                file.Close();
            }
            print("Couldn't update database, Creating new");
            CreateFile(platform);
        }
    }
}
