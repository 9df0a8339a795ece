/*
 * Each frame, compares the level's attempt count with the attempts threshold and, once reached,
 * calls UnlockSteamAchievement with ach.
 */
using UnityEngine;

public class Ach_Attempts : MonoBehaviour
{
    CurrentLevel CL;
    public int attempts;
    public string ach;
    void Start()
    {
        CL = GameObject.Find("LevelStuff").GetComponent<CurrentLevel>();
    }

    // Update is called once per frame
    void Update()
    {
        if(CL.attempts >= attempts)
        {
            CL.UnlockSteamAchievement(ach);
        }   
    }
}
