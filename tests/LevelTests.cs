/*
 * Plays level 3 end to end through simulated keys and direct messages. Level loads the menu, then
 * changes scene through the first MenuInteract, as a level button would. StartPlaying waits out
 * the intro, while Hit and Cross send collision and finish-trigger messages instead of relying on
 * physics. The tests read Globals state, UI texts, the save file through SaveCode.Load and
 * recorded achievements; the helpers are shared with the editor and leaderboard tests.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>Starts the game in the menu, then goes to a level through the fader, as a level button does.</summary>
    internal static LevelScene Level(int index, System.Action fromMenu = null)
    {
        // Install comes before Load(0), so the scene builder and assets exist when the menu is
        // built.
        LevelScene.Install();
        Host.Load(0);
        // 1.5 s lets the menu start and 1.2 s covers the fader and the load; the assert confirms
        // that the target index became active.
        Run(1.5f);
        fromMenu?.Invoke();
        Host.All<MenuInteract>().First().ChangeScene(index);
        Run(1.2f);
        Assert.Equal(index, SceneManager.GetActiveScene().buildIndex);
        return LevelScene.Current;
    }

    /// <summary>Return after the intro's half second, then frames until play begins.</summary>
    internal static void StartPlaying()
    {
        Run(0.6f);
        Tap(KeyCode.Return);
        // Waits up to 1000 frames, 20 s at Dt, for the start-line countdown; the assert fails the
        // test if play never begins.
        for (int i = 0; i < 1000 && Globals.CurrentState != State.Playing; i++) Run(Dt);
        Assert.Equal(State.Playing, Globals.CurrentState);
    }

    internal static void Hit(GameObject target, string tag = "Untagged", int layer = 0)
    {
        // A new collider carries the tag and layer the game checks, and the single contact point
        // is the target's own position.
        var ground = new GameObject("Ground", typeof(BoxCollider)) { tag = tag, layer = layer };
        target.SendMessage("OnCollisionEnter", new Collision
        {
            collider = ground.GetComponent<BoxCollider>(),
            contacts = new[] { new ContactPoint { point = target.transform.position } }
        });
    }

    /// <summary>
    /// The Fella's first child, Guy-Torso, is the collider handed to the finish line.
    /// </summary>
    internal static void Cross(LevelScene s) =>
        s.Finish.SendMessage("OnTriggerEnter", s.CL.Fella.transform.GetChild(0).GetComponent<CapsuleCollider>());

    [Fact]
    public void PlayingALevelFromIntroToFallSkipAndWin()
    {
        var s = Level(3);
        Assert.Equal(State.Intro, Globals.CurrentState);
        Assert.Equal("Level 3", s.Txts[5].text);
        Assert.True(GameObject.Find("btn_Start") != null);
        // Return during the intro's first half second is expected to leave the state at Intro.
        Tap(KeyCode.Return);
        Assert.Equal(State.Intro, Globals.CurrentState);

        StartPlaying();
        Assert.Equal(1, s.CL.attempts);
        Assert.False(s.CL.Fella.GetComponent<Rigidbody>().isKinematic);
        Run(2f);
        Assert.InRange(s.CL.stseconds, 1.9f, 2.1f);
        Assert.EndsWith("s", s.Txts[2].text);

        Hit(s.CL.Fella);
        Run(0.1f);
        Assert.Equal(State.Lost, Globals.CurrentState);
        Assert.Equal("GAME OVER", s.Txts[5].text);
        Assert.True(GameObject.Find("btn_Retry").activeSelf);
        // The text reads 0 of 3 because no level skips have been used yet.
        Assert.Equal("Used Level Skips: 0/3", GameObject.Find("Text_Levelskips").GetComponent<UnityEngine.UI.Text>().text);

        Tap(KeyCode.Return);
        Assert.Equal(State.Startline, Globals.CurrentState);
        Assert.Equal(2, s.CL.attempts);
        for (int i = 0; i < 1000 && Globals.CurrentState != State.Playing; i++) Run(Dt);
        Run(1.5f);
        Cross(s);
        Assert.Equal(State.Won, Globals.CurrentState);
        Run(0.1f);
        // Load(3) reads the saved file back. Winning level 3 moves best and current level to 4,
        // and the best time near 1.5 s comes from the run after the retry.
        s.Save.Load(3);
        Assert.Equal(4, s.Save.bestlevel);
        Assert.Equal(4, s.Save.currentLevel);
        Assert.InRange(s.Save.bestfinaltime, 1.4f, 1.6f);
        Assert.Equal(1, s.Save.clothes[112]);
        Assert.Equal(1, SteamUserStats.achieved["ach_sp_start"]);
        Assert.Equal(1, SteamUserStats.achieved["ach_sp_win"]);

        Run(2.1f);
        Assert.True(s.NewItem.activeSelf);
        Assert.Equal("Top hat", s.NewItem.transform.GetChild(2).GetComponent<UnityEngine.UI.Text>().text);
        Tap(KeyCode.N);
        Assert.False(s.NewItem.activeSelf);
        s.Save.Load(3);
        // N is expected to wear the new item, saved as 12 in charHat[0].
        Assert.Equal(12, s.Save.charHat[0]);
        Run(0.1f);
        Tap(KeyCode.Return);
        Run(1.2f);
        Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void HoldingNSkipsANeverFinishedLevelAndRecordsTheSkip()
    {
        var s = Level(3);
        StartPlaying();
        Hit(s.CL.Fella);
        Run(0.1f);
        // Holding N for 1.2 s after losing skips the level, and a further 1.2 s lets the load of
        // level 4 finish.
        Hold(KeyCode.N, 1.2f);
        Run(1.2f);
        Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
        var save = LevelScene.Current.Save;
        Assert.Equal(1, save.levelskip[3]);
        Assert.Equal(1, save.levelskipcount);
    }

    [Fact]
    public void ASkipIsNotRecordedForAFinishedLevelNorPastThree()
    {
        var s = Level(3);
        // A saved time marks level 3 finished, so its skip is not recorded. Levels 5 to 7 then use
        // up three skips, so level 8's skip is refused even with levelfinished forced false
        // through reflection.
        s.Save.SaveLevelTime(3, 20f);
        s.Save.Load(3);
        s.CL.SkipLevel();
        s.Save.Load(3);
        Assert.Equal(0, s.Save.levelskip[3]);
        foreach (var l in new[] { 5, 6, 7 }) s.Save.SkipLevel(l);
        s.Save.Load(8);
        Globals.level = 8;
        var cl = s.CL;
        typeof(CurrentLevel).GetField("levelfinished", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(cl, false);
        cl.SkipLevel();
        s.Save.Load(8);
        Assert.Equal(0, s.Save.levelskip[8]);
        Assert.Equal(3, s.Save.levelskipcount);
    }

    [Fact]
    public void ASlowerTimeDoesNotOverwriteTheBest()
    {
        var s = Level(3);
        // A 1 s best that the 1.5 s run must not replace.
        s.Save.SaveLevelTime(3, 1f);
        StartPlaying();
        Run(1.5f);
        Cross(s);
        s.Save.Load(3);
        Assert.Equal(1f, s.Save.bestfinaltime);
    }

    [Fact]
    public void PauseMutesAndStopsTimeAndTogglesBack()
    {
        var s = Level(3);
        StartPlaying();
        Tap(KeyCode.Escape);
        Assert.True(Globals.Pause);
        Assert.Equal(0f, Time.timeScale);
        // Pause is expected to set the mixer's SoundVol to -80 and timeScale to 0, so stseconds
        // stays put over the next second.
        Assert.True(MenuScene.Mixer.GetFloat("SoundVol", out var muted) && muted == -80f);
        Assert.True(s.PauseMenu.GetComponent<Canvas>().enabled);
        float before = s.CL.stseconds;
        Run(1f);
        Assert.Equal(before, s.CL.stseconds);
        Tap(KeyCode.Escape);
        Assert.False(Globals.Pause);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(s.PauseMenu.GetComponent<Canvas>().enabled);

        // Ctrl+G is expected to turn Options_UI off.
        Host.Press(KeyCode.LeftControl);
        Tap(KeyCode.G);
        Host.Release(KeyCode.LeftControl);
        Assert.Equal(0, PlayerPrefs.GetInt("Options_UI"));
        s.CL.PhotoMode(1);
        Assert.True(GameObject.Find("PhotoCam(Clone)") != null);
        s.CL.PhotoMode(0);
        Run(Dt);
        Assert.True(GameObject.Find("PhotoCam(Clone)") == null);
        // R restarts at the start line and counts a second attempt.
        Tap(KeyCode.R);
        Assert.Equal(State.Startline, Globals.CurrentState);
        Assert.Equal(2, s.CL.attempts);
    }
}
