// Stand-in for the LapinerTools Steam leaderboard UI (a UI over Steam's leaderboard server, which
// is not here). Keeps the local user's best score per board; a download puts the entries found
// into what the UI shows and logs them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LapinerTools.Steam.Data
{
    public class LeaderboardsScoreEntry
    {
        public string UserName;
        public int Score;
        public int GlobalRank;
        public bool IsCurrentUserScore;
    }
}

namespace LapinerTools.Steam
{
    public class SteamLeaderboardsMain
    {
        public static SteamLeaderboardsMain Instance { get; } = new SteamLeaderboardsMain();
        public bool IsDebugLogEnabled;
    }
}

namespace LapinerTools.Steam.UI
{
    using LapinerTools.Steam.Data;

    public class SteamLeaderboardsUI : MonoBehaviour
    {
        /// <summary>The local user's best (lowest) score per board.</summary>
        public static readonly Dictionary<string, int> scores = new Dictionary<string, int>();
        /// <summary>The board last downloaded and its entries, as the UI shows them.</summary>
        public string shownBoard;
        public List<LeaderboardsScoreEntry> shown = new List<LeaderboardsScoreEntry>();

        public static void UploadScore(string board, int score)
        {
            if (!scores.TryGetValue(board, out var best) || score < best) scores[board] = score;
            Debug.Log("leaderboard " + board + ": uploaded " + score);
        }

        public void DownloadScores(string board) => Show(board);
        public void DownloadScoresAroundUser(string board, int range) => Show(board);

        void Show(string board)
        {
            shownBoard = board;
            shown = scores.TryGetValue(board, out var s)
                ? new List<LeaderboardsScoreEntry> { new LeaderboardsScoreEntry { UserName = "you", Score = s, GlobalRank = 1, IsCurrentUserScore = true } }
                : new List<LeaderboardsScoreEntry>();
            Debug.Log("leaderboard " + board + ": " + string.Join(", ", shown.Select(e => e.GlobalRank + ". " + e.UserName + " " + e.Score)));
        }
    }
}
