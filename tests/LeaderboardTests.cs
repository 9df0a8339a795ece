/*
 * Checks leaderboard uploads, board names and achievements against the static records
 * SteamLeaderboardsUI.scores and SteamUserStats.achieved. Each test loads level 3 through
 * LevelTests.Level and sets the Options_Leaderboards preference, the mode globals or the attempt
 * count. It then plays or calls the board components directly, and reads back scores, shown board
 * names and unlock counts.
 */
using System.Linq;
using LapinerTools.Steam;
using LapinerTools.Steam.UI;
using Steamworks;
using UnityEngine;
using Xunit;

public class LeaderboardTests : GameTest
{
    [Fact]
    public void ABestTimeIsUploadedInMillisecondsAndTheSortKeySwitchesTheList()
    {
        // The preference is set before the level loads, so the scene starts with uploads on.
        PlayerPrefs.SetInt("Options_Leaderboards", 1);
        var s = LevelTests.Level(3);
        var ui = s.Leaderboard;
        Assert.Equal("Level3", ui.shownBoard);
        // Build gives Unlocks item 112; clearing it leaves the win with no item to award.
        s.CL.Unlocks = new int[0];
        LevelTests.StartPlaying();
        Run(1.5f);
        LevelTests.Cross(s);
        // Scores go up in whole milliseconds, so a 1.5 s timer becomes 1500.
        Assert.Equal(Mathf.RoundToInt(s.CL.timer * 1000), SteamLeaderboardsUI.scores["Level3"]);
        Assert.Equal(SteamLeaderboardsUI.scores["Level3"], ui.shown.Single().Score);
        Run(2.1f);
        Assert.True(s.UI.btn_Leaderboards.activeSelf);
        Tap(KeyCode.L);
        // L is expected to move the sort key to 2 and switch the list the leaderboard button
        // shows.
        Assert.Equal(2, PlayerPrefs.GetInt("LeaderboardSort"));
        Assert.True(s.UI.btn_Leaderboards.transform.GetChild(1).gameObject.activeSelf);
        Assert.Contains("leaderboard Level3: 1. you", Debug.log.Last());
    }

    [Fact]
    public void NothingIsUploadedWithTheOptionOff()
    {
        PlayerPrefs.SetInt("Options_Leaderboards", 0);
        var s = LevelTests.Level(3);
        LevelTests.StartPlaying();
        Run(1f);
        LevelTests.Cross(s);
        Assert.Empty(SteamLeaderboardsUI.scores);
        Assert.Empty(s.Leaderboard.shown);
    }

    [Fact]
    public void TheBoardNameCarriesTheModePrefix()
    {
        PlayerPrefs.SetInt("Options_Leaderboards", 1);
        var s = LevelTests.Level(3);
        var ui = s.Leaderboard;
        // SpecialModeInt selects a board prefix: 2 gives FP_, 3 gives NoStilts_ and 1 gives
        // Rockets_. In Iron mode the board is named after the mode rather than the level.
        Globals.SpecialModeInt = 2;
        s.CL.LeaderboardSort();
        Assert.Equal("FP_Level3", ui.shownBoard);
        Globals.SpecialModeInt = 3;
        Globals.CurrentMode = Mode.Iron;
        s.CL.LeaderboardSort();
        Assert.Equal("NoStilts_Iron Fella", ui.shownBoard);

        var menu = new GameObject("Leaderboards").AddComponent<LeaderboardMenu>();
        menu.SLUI = ui;
        menu.btn_Leaderboards = s.UI.btn_Leaderboards;
        menu.LeaderboardDownload("Speedrun", 1);
        Assert.Equal("Rockets_Speedrun", ui.shownBoard);
        Globals.SpecialModeInt = 0;
        // Once the mode is back to 0, the menu is expected to show the unprefixed board within 0.4
        // s.
        Run(0.4f);
        Assert.Equal("Speedrun", ui.shownBoard);

        // A ScoreEntry is expected to upload TheTime to its LeaderboardName unchanged on the next
        // frame.
        var entry = new GameObject("Entry").AddComponent<ScoreEntry>();
        entry.LeaderboardName = "Level9";
        entry.TheTime = 4321;
        Run(Dt);
        Assert.Equal(4321, SteamLeaderboardsUI.scores["Level9"]);
        var names = new GameObject("Names").AddComponent<SteamLeaderboardsStaticSF>();
        Run(Dt);
        Assert.Equal("Level3", names.LeaderboardName);
        Assert.True(SteamLeaderboardsMain.Instance.IsDebugLogEnabled);
    }

    [Fact]
    public void AchievementsAreSetOnceAtTheirAttemptCounts()
    {
        var s = LevelTests.Level(3);
        LevelTests.StartPlaying();
        // Each R restart adds an attempt, so 24 and 49 reach the thresholds for ach_embarrassed
        // and ach_tiltfella. The second R must not set either again, which keeps both counts at 1.
        s.CL.attempts = 24;
        Tap(KeyCode.R);
        Assert.Equal(1, SteamUserStats.achieved["ach_embarrassed"]);
        s.CL.attempts = 49;
        Tap(KeyCode.R);
        Tap(KeyCode.R);
        Assert.Equal(1, SteamUserStats.achieved["ach_tiltfella"]);
        Assert.Equal(1, SteamUserStats.achieved["ach_embarrassed"]);
        var counter = new GameObject("Counter").AddComponent<Ach_Attempts>();
        counter.attempts = 50;
        counter.ach = "ach_fifty";
        Run(0.5f);
        Assert.Equal(1, SteamUserStats.achieved["ach_fifty"]);
    }
}
