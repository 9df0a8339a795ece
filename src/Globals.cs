/*
 * Holds static state shared by every scene and component for the life of the app. This includes
 * the input device, level progress, the player index GetDressed uses to pick saved clothing, and
 * multiplayer results.
 */
using System.Collections.Generic;
using InControl;
using UnityEngine;

public static class Globals{
    public static InputDevice device;
    
    public static State CurrentState;
    public static Mode CurrentMode;
    
    public static int level;
    public static int SPlvl;
    
    public static int[] SPlvls;
    public static int MaxLevel;
    
    public static GameObject[] LInfo;
    public static bool GameRunning = false;
    
    /// <summary>
    /// Fixed at 100 entries; an index of 100 or more throws IndexOutOfRangeException.
    /// </summary>
    public static bool[] prompts = new bool[100];
    public static string SpecialTheme = "None";
    
    public static int Player;
    public static bool IsGamepad;
    
    public static bool Pause;
    public static float StoredMasterVol;
    public static bool Cheats = false;

    public static string lang_sec;
    public static string lang_tie;
    public static int SpecialModeInt;
    public static int[] SpecialModeLvl;

    public static int SRlvl;
    public static int[] SRlvls;
    public static int SRlvlcount;
    public static int IFlvl;
    public static int[] IFlvls;
    public static int IFlvlcount;
    public static int MPlvl;
    public static int[] MPlvls;

    /// <summary>
    /// Sized at 100 like prompts, while MPwinnerIndex is a list and grows as needed.
    /// </summary>
    public static int[] MPWinner = new int[100];
    public static List<int> MPwinnerIndex = new List<int>();
    public static float[] MPDistance = new float[100];
    public static float[] MPEndtime = new float[100];
}
