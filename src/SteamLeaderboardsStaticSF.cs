/*
 * Names the leaderboard after the active scene's file name minus its first five characters and
 * turns on debug logging in the Steam leaderboard singleton.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using LapinerTools.Steam;
using LapinerTools.Steam.Data;

public class SteamLeaderboardsStaticSF : MonoBehaviour
{
	private string m_leaderboardName;

	int m_uploadScore = 123;

	public LeaderboardsScoreEntry m_userScore;

	public string LeaderboardName
	{
		get { return m_leaderboardName; }
	}

	public int UploadScore
	{
		get { return m_uploadScore; }
	}

	// Use this for initialization
	void Start()
	{

		var scene_index = SceneManager.GetActiveScene().buildIndex;
		var name = Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(scene_index));
		// Names shorter than five characters throw here.
		m_leaderboardName = name.Substring(5);
		print("leaderboard: " + m_leaderboardName);

		SteamLeaderboardsMain.Instance.IsDebugLogEnabled = true;

	}

}
