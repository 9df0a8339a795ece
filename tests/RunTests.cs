/*
 * Plays whole runs of the three run modes end to end through the LevelTests helpers and the
 * simulated host. It checks the text the progress screens show, what SaveCode banks, and which
 * build index each end screen loads. Win and Fall each wrap one finished or failed attempt. The
 * tests chain levels by tapping Return or N between attempts, and they re-read LevelScene.Current
 * after each scene load instead of keeping the earlier reference.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RunTests : GameTest
{
    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    /// <summary>
    /// Starts play, lets the given time pass, and crosses the finish. It then runs 2.1 s so the
    /// post-finish screen is up before the caller checks it.
    /// </summary>
    static void Win(LevelScene s, float seconds)
    {
        LevelTests.StartPlaying();
        Run(seconds);
        LevelTests.Cross(s);
        Run(2.1f);
    }

    /// <summary>
    /// Ends an attempt by placing the Fella at height 2 and z = -distance, then hitting it. The
    /// multiplayer test relies on that z: Fall(s, 10) puts the distance tag at z = -10.
    /// </summary>
    static void Fall(LevelScene s, float distance)
    {
        LevelTests.StartPlaying();
        s.CL.Fella.transform.position = new Vector3(0, 2, -distance);
        LevelTests.Hit(s.CL.Fella);
        Run(1.1f);
    }

    [Fact]
    public void ASpeedrunBanksItsTimeAcrossLevelsAndEndsAtTheAwards()
    {
        var s = LevelTests.Level(2, () => { Globals.CurrentMode = Mode.Speed; Globals.SRlvl = 1; });
        Assert.Equal(0f, s.Save.SR_special_time[0]);
        Assert.Equal("SPEEDRUN LEVEL: 1 / 4", Text("TextProgress"));
        Assert.Equal(62.5f, GameObject.Find("TopProgressBar").GetComponent<RectTransform>().sizeDelta.x);
        Win(s, 1f);
        float first = s.Save.SR_special_time[0];
        Assert.InRange(first, 0.9f, 1.2f);
        Assert.True(GameObject.Find("Progress") != null);
        Assert.Equal(first.ToString("0.00"), Text("Text_Prog_Time"));
        // Return on the progress screen loads the next level, here build index 3.
        Tap(KeyCode.Return);
        Run(1.2f);
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);

        s = LevelScene.Current;
        Assert.Equal("SPEEDRUN LEVEL: 2 / 4", Text("TextProgress"));
        // A fall in a speedrun keeps the clock. Return goes back to the start line with the timer
        // unchanged, so the failed attempt's time stays in the run.
        Fall(s, 3);
        Assert.True(GameObject.Find("btn_Retry") != null);
        float before = s.CL.timer;
        Tap(KeyCode.Return);
        Assert.Equal(State.Startline, Globals.CurrentState);
        Assert.Equal(before, (float)s.CL.timer);
        LevelTests.StartPlaying();
        Run(0.5f);
        // GameUI, updated before CurrentLevel, shows the time of the frame before.
        var shown = (first + s.CL.stseconds).ToString("0.00") + "s";
        Run(Dt);
        Assert.Equal(shown, s.Txts[2].text);
        LevelTests.Cross(s);
        Run(2.1f);
        // The bank now holds level 1's time, the failed attempt's time and the 0.5 s retry, with
        // slack for frames.
        Assert.InRange(s.Save.SR_special_time[0], first + before + 0.4f, first + before + 1.5f);

        // Marking the last level makes the next Return finish the run, which loads build index 42
        // rather than another level.
        Globals.SRlvl = Globals.SRlvlcount;
        Tap(KeyCode.Return);
        Run(1.2f);
        Assert.Equal(42, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TheBestFinalRunTimeIsKeptOnlyWhenLower()
    {
        var save = new GameObject("Code").AddComponent<SaveCode>();
        save.Load(2);
        Globals.SRlvlcount = 2;
        foreach (var (level, time) in new[] { (1, 10f), (2, 5f), (1, 9f), (2, 9f) })
        {
            Globals.SRlvl = level;
            save.SaveSR(level + 1, time);
        }
        save.Load(2);
        Assert.Equal(18f, save.SR_special_time[0]);
        Assert.Equal("15.00", save.SR_special_finalstring[0]);
    }

    [Fact]
    public void IronFellaEndsTheRunOnAFallAndRGoesBackToItsFirstLevel()
    {
        var s = LevelTests.Level(3, () => { Globals.CurrentMode = Mode.Iron; Globals.IFlvl = 2; });
        Assert.Equal("IRON FELLA LEVEL: 2 / 4", Text("TextProgress"));
        LevelTests.StartPlaying();
        // R leaves play running here. After a fall, R restarts the run at build index 2 with IFlvl
        // 1.
        Tap(KeyCode.R);
        Assert.Equal(State.Playing, Globals.CurrentState);
        LevelTests.Hit(s.CL.Fella);
        Run(1.2f);
        Assert.True(GameObject.Find("Text_IF_Fail") != null);
        // The stats read a dash, then the level reached out of the count, then the elapsed
        // seconds.
        Assert.Equal("-\n2/4\n" + s.CL.stseconds, Text("Text_Prog_Stats"));
        Assert.Equal(1, GameObject.Find("IF_Audio_fail").GetComponent<AudioSource>().plays);
        Tap(KeyCode.R);
        Run(1.2f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, Globals.IFlvl);

        s = LevelScene.Current;
        LevelTests.StartPlaying();
        LevelTests.Hit(s.CL.Fella);
        Run(0.1f);
        // Holding Return after a fall leaves to build index 0.
        Hold(KeyCode.Return, 1.3f);
        Run(1.2f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void AMultiplayerMatchPlaysItsPlayersAndLevelsToATie()
    {
        var s = LevelTests.Level(3, () =>
        {
            PlayerPrefs.SetInt("MpPlayers", 2);
            PlayerPrefs.SetInt("MpAttempts", 2);
            var save = GameObject.Find("Code").GetComponent<SaveCode>();
            Globals.Player = 1; save.SaveName("Ada");
            Globals.Player = 2; save.SaveName("Bo");
            Globals.CurrentMode = Mode.MP;
            Globals.MPlvls = new[] { 3, 4 };
            Globals.MPlvl = 0;
        });
        Assert.Equal(1, Globals.Player);
        Fall(s, 10);
        Assert.Equal("ATTEMPTS LEFT: 1", s.Txts[5].text);
        var tag = GameObject.Find("MPDistTag(Clone)");
        Assert.Equal("Ada", tag.transform.GetChild(0).GetChild(2).GetComponent<Text>().text);
        Assert.Equal(-10f, tag.transform.position.z);
        Tap(KeyCode.Return);
        Fall(s, 5);
        Assert.Equal("NEXT PLAYER: Bo", s.Txts[5].text);
        Assert.Equal(2, Globals.Player);
        Tap(KeyCode.N);
        Win(s, 1f);
        Assert.Equal(2, Globals.MPWinner[3]);
        Assert.Equal("Bo", Text("Text_MP_Name"));
        Assert.StartsWith("Ada / (DNF) / Best distance: 10 \nBo / ", Text("Text_MP_Stats"));
        Tap(KeyCode.Return);
        Run(1.2f);
        Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);

        s = LevelScene.Current;
        Assert.Equal(1, Globals.Player);
        Fall(s, 8);
        Tap(KeyCode.Return);
        Fall(s, 2);
        Tap(KeyCode.N);
        Fall(s, 4);
        Tap(KeyCode.Return);
        // After the last attempt of the last level no tap is needed: the result is written to
        // PlayerPrefs and the end scene loads by itself.
        Fall(s, 1);
        Assert.Equal(1, Globals.MPWinner[4]);
        Assert.Equal("Ada / Bo (Tie)", PlayerPrefs.GetString("MPWinnerString"));
        Assert.Equal("Ada - Wins: 1 | Bo - Wins: 1", PlayerPrefs.GetString("MPStatsString"));
        Run(1.2f);
        Assert.Equal(42, SceneManager.GetActiveScene().buildIndex);
    }
}
