/*
 * Starts the Steam API when the scene loads, runs its callbacks every frame and offers a shutdown
 * call. If startup throws in a built player, it spawns the error object and freezes time.
 */
using UnityEngine;
using Steamworks;
using UnityEngine.SceneManagement;

public class SteamCode : MonoBehaviour
{
    public GameObject Code;
    public GameObject ErrorSteam;

    void Start()
    {
        try {SteamAPI.Init(); print ("SteamId: "+SteamUser.GetSteamID());print ("AppId: "+SteamApps.GetAppBuildId ());}
        catch (System.Exception error) {print ("Couldn't init for some reason (steam is closed etc) Exception: "+error);
        if(ErrorSteam != null)//if error steam is in the scene
        {
            if(!Application.isEditor)//check not in editor
            {
                Instantiate(ErrorSteam);//show it
                // A time scale of 0 halts time-scaled updates behind the error screen.
                Time.timeScale = 0;
            }
        }}
        
        // Runs whether or not Steam started.
        if(SceneManager.GetActiveScene().buildIndex == 0)//just the menu
        {
            Code.SetActive(true);
        }
    }
    
    void Update ()
    {
        SteamAPI.RunCallbacks();
    }

    public void StopSteam()
    {
        SteamAPI.Shutdown();
    }
}
