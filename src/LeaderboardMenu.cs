/*
 * Downloads Steam leaderboard scores for a board name combined with the current special mode. It
 * switches between a full score list and scores around the user, and keeps that choice in
 * PlayerPrefs.
 */
using UnityEngine;
using LapinerTools.Steam.UI;

public class LeaderboardMenu : MonoBehaviour
{
    public SteamLeaderboardsUI SLUI;
    public GameObject btn_Leaderboards;

    string Board;
    public string LocalName;

    int Mode;
    float updateTimer;

    void Update()
    {
        // When Globals.SpecialModeInt changes, this waits just over 0.3 seconds and then downloads
        // again. LeaderboardDownload stores the new mode, so the timer resets on the next frame.
        if (Mode != Globals.SpecialModeInt)
        {
            updateTimer += Time.deltaTime;
            if (updateTimer > .3f)
            {
                LeaderboardDownload(Board, Globals.SpecialModeInt);
            }
        }
        else
            updateTimer = 0;
    }

    public void LeaderboardSort()
    {
        // Toggles the sort between 1, the default, and 2, then reloads the board.
        if (PlayerPrefs.GetInt("LeaderboardSort", 1) == 1)
            PlayerPrefs.SetInt("LeaderboardSort", 2);
        else
            PlayerPrefs.SetInt("LeaderboardSort", 1);

        LeaderboardDownload(Board, Globals.SpecialModeInt);
    }
    public void LeaderboardDownload(string board, int mode)
    {
        Mode = mode;
        Board = board;

        // Mode selects a prefix: 1 gives Rockets_, 2 gives FP_, 3 gives NoStilts_, and anything
        // else uses the bare name, so mode 2 on board Level3 requests FP_Level3. Button child 0 or
        // 1 shows which sort is active.
        if (PlayerPrefs.GetInt("LeaderboardSort", 1) == 1)
        {
            if (Mode == 1)
                SLUI.DownloadScores("Rockets_" + Board);
            else if (Mode == 2)
                SLUI.DownloadScores("FP_" + Board);
            else if (Mode == 3)
                SLUI.DownloadScores("NoStilts_" + Board);
            else
                SLUI.DownloadScores(Board);

            btn_Leaderboards.transform.GetChild(0).gameObject.SetActive(true);
            btn_Leaderboards.transform.GetChild(1).gameObject.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("LeaderboardSort", 1) == 2)
        {
            if (Mode == 1)
                SLUI.DownloadScoresAroundUser("Rockets_" + Board, 9);
            else if (Mode == 2)
                SLUI.DownloadScoresAroundUser("FP_" + Board, 9);
            else if (Mode == 3)
                SLUI.DownloadScoresAroundUser("NoStilts_" + Board, 9);
            else
                SLUI.DownloadScoresAroundUser(Board, 9);

            btn_Leaderboards.transform.GetChild(0).gameObject.SetActive(false);
            btn_Leaderboards.transform.GetChild(1).gameObject.SetActive(true);
        }
    }
}
