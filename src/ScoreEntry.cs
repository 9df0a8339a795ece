/*
 * Uploads TheTime to the leaderboard named LeaderboardName once, when the object starts.
 */
using UnityEngine;

public class ScoreEntry : MonoBehaviour {
    public string LeaderboardName;
    public int TheTime;

    // Use this for initialization
    void Start () {
        AddScore();
    }
	
	void Update () {
		
	}

    public void AddScore()
    {
        print("adding score");
        LapinerTools.Steam.UI.SteamLeaderboardsUI.UploadScore(LeaderboardName, TheTime);
    }
}
