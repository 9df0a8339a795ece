/*
 * Builds menu screens by hand on top of MenuTests' menu and wires their buttons into MenuInteract
 * in a fixed order. Key taps and direct calls then drive the new-game, level-select, options and
 * leaderboard screens, checking what they show, save and load. Each screen stays inactive until
 * its fields and listeners are set, so its startup code runs on a complete screen, and Run(0.1f)
 * then lets it update. Button order matters, because SetIndicatorPos and the arrow keys address
 * buttons by their index under Buttons.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class ScreenTests : GameTest
{
    MenuScene m;
    SaveCode save;

    /// <summary>
    /// Every test starts from a menu past its intro, with the main menu hidden, and uses that
    /// menu's SaveCode.
    /// </summary>
    public ScreenTests()
    {
        m = MenuTests.Menu();
        save = m.Code.GetComponent<SaveCode>();
        MenuTests.EndIntro(m);
        m.Menu.SetActive(false);
    }

    /// <summary>A menu screen: a MenuInteract with its Buttons, hidden until shown.</summary>
    static GameObject Screen(string name, out Transform buttons)
    {
        var panel = new GameObject(name);
        panel.SetActive(false);
        panel.AddComponent<MenuInteract>();
        buttons = new GameObject("Buttons").transform;
        buttons.SetParent(panel.transform);
        return panel;
    }

    /// <summary>
    /// Adds a Text named Label as the first child, which the tests read back with GetChild(0).
    /// </summary>
    static GameObject Labelled(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        new GameObject("Label", typeof(Text)).transform.SetParent(go.transform);
        return go;
    }

    /// <summary>
    /// A board screen with a back button and a sort button. Calls to ShowLeaderboards are checked
    /// through SLUI.shownBoard.
    /// </summary>
    LeaderboardMenu Leaderboards()
    {
        var canvas = Screen("LeaderboardsCanvas", out var b);
        MenuScene.Button(b, "btn_Back", canvas.GetComponent<MenuInteract>());
        var menu = canvas.AddComponent<LeaderboardMenu>();
        menu.SLUI = new GameObject("SLUI").AddComponent<LapinerTools.Steam.UI.SteamLeaderboardsUI>();
        menu.btn_Leaderboards = Labelled(canvas.transform, "btn_Sort");
        new GameObject("Other").transform.SetParent(menu.btn_Leaderboards.transform);
        return menu;
    }

    /// <summary>
    /// Button indices: 0 back, 1 blank, 2 campaign, 3 Speedrun, 4 its board, 5 Iron Fella, 6 its
    /// board. Hovering any of them updates the description.
    /// </summary>
    NewGame NewGameScreen()
    {
        var panel = Screen("NewGame", out var b);
        var mi = panel.GetComponent<MenuInteract>();
        var ng = panel.AddComponent<NewGame>();
        new GameObject("NewGameImage", typeof(RawImage));
        ng.DescText = new GameObject("Desc", typeof(Text)).GetComponent<Text>();
        ng.Img_None = new Texture(); ng.Img_SP = new Texture(); ng.Img_SR = new Texture(); ng.Img_IF = new Texture();
        MenuScene.Button(b, "btn_Back", mi);
        MenuScene.Button(b, "btn_Blank", mi);
        MenuScene.Button(b, "btn_SP", mi, ng.SP);
        ng.btnSR = MenuScene.Button(b, "btn_SR", mi, ng.SpeedRun).gameObject;
        MenuScene.Button(b, "btn_SR_Board", mi, () => ng.ShowLeaderboards(1));
        ng.btnIF = MenuScene.Button(b, "btn_IF", mi, ng.IronFella).gameObject;
        MenuScene.Button(b, "btn_IF_Board", mi, () => ng.ShowLeaderboards(2));
        foreach (Transform btn in b) btn.GetComponent<HoverCode>().UE_Hover.AddListener(ng.UpdateDesc);
        // The run buttons' first child is the label that carries the "(Locked)" suffix.
        new GameObject("Label", typeof(Text)).transform.SetParent(ng.btnSR.transform);
        new GameObject("Label", typeof(Text)).transform.SetParent(ng.btnIF.transform);
        ng.LeaderboardsCanvas = Leaderboards().gameObject;
        panel.SetActive(true);
        Run(0.1f);
        return ng;
    }

    /// <summary>
    /// Button-Level sits at index 1, after back. Its click event loads the level, and its less and
    /// more events step the level down or up.
    /// </summary>
    LevelSelector LevelSelect(LvlSetInfo set)
    {
        var panel = Screen("LevelSelect", out var b);
        var mi = panel.GetComponent<MenuInteract>();
        var ls = panel.AddComponent<LevelSelector>();
        ls.LevelSet = set;
        ls.LInfo = set.Levels.Select(l => l.gameObject).ToArray();
        new GameObject("Text_LevelInfo", typeof(Text));
        var video = new GameObject("VideoImage", typeof(VideoPlayer), typeof(RawImage));
        var stream = video.AddComponent<StreamVideo>();
        stream.videoPlayer = video.GetComponent<VideoPlayer>();
        stream.rawImage = video.GetComponent<RawImage>();
        MenuScene.Button(b, "btn_Back", mi);
        Labelled(b, "Button-Level").tag = "Button";
        b.GetChild(1).gameObject.AddComponent<HoverCode>();
        b.GetChild(1).GetComponent<HoverCode>().UE_Click.AddListener(ls.LoadLevel);
        b.GetChild(1).GetComponent<HoverCode>().UE_Less.AddListener(() => ls.Level(0));
        b.GetChild(1).GetComponent<HoverCode>().UE_More.AddListener(() => ls.Level(1));
        ls.LeaderboardsCanvas = Leaderboards().gameObject;
        panel.SetActive(true);
        Run(0.1f);
        return ls;
    }

    static string Info => GameObject.Find("Text_LevelInfo").GetComponent<Text>().text;

    [Fact]
    public void NewGameScreenLocksTheRunsUntilTheCampaignIsDoneAndStartsTheCampaign()
    {
        // The campaign's last level reached, not yet finished.
        save.SaveCurrentLevel(11);
        save.Load(1);
        var ng = NewGameScreen();
        Assert.Equal("Speedrun (Locked)", ng.btnSR.transform.GetChild(0).GetComponent<Text>().text);
        Assert.Equal("Iron Fella (Locked)", ng.btnIF.transform.GetChild(0).GetComponent<Text>().text);
        // Both locked runs ignore the call: after 1.2 s the scene is still build index 0.
        ng.SpeedRun();
        ng.IronFella();
        Run(1.2f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // Two Down presses land on the campaign entry, whose picture becomes the shown image.
        Tap(KeyCode.DownArrow, KeyCode.DownArrow);
        Assert.Same(ng.Img_SP, GameObject.Find("NewGameImage").GetComponent<RawImage>().texture);
        Tap(KeyCode.Return);
        Run(1.2f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(Mode.SP, Globals.CurrentMode);
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
    }

    [Fact]
    public void UnlockedRunsShowTheirBestTimeStartAndResetTheirRecord()
    {
        save.SaveCurrentLevel(12);
        save.Load(1);
        var ng = NewGameScreen();
        Assert.Equal("Speedrun", ng.btnSR.transform.GetChild(0).GetComponent<Text>().text);
        var mi = ng.GetComponent<MenuInteract>();
        // Index 5 is Iron Fella and index 3 is Speedrun. Neither has a recorded time, so each
        // description ends in a dash.
        mi.SetIndicatorPos(5);
        Assert.Equal("4 levels, 1 life. The ultimate stilt walking challenge.\n\nBest completion time: -", ng.DescText.text);
        mi.SetIndicatorPos(3);
        Assert.EndsWith("Best completion time: -", ng.DescText.text);
        // A final Speedrun time of 42 is saved. Ctrl+Shift+X, pressed with the indicator on
        // Speedrun, clears it back to "-" on reload.
        Globals.SRlvl = Globals.SRlvlcount;
        save.SaveSR(5, 42f);
        Host.Press(KeyCode.LeftControl); Host.Press(KeyCode.LeftShift);
        Tap(KeyCode.X);
        Host.Release(KeyCode.LeftControl); Host.Release(KeyCode.LeftShift);
        save.Load(1);
        Assert.Equal("-", save.SR_special_finalstring[0]);

        // Opening a board hides this screen and makes it the board's back destination, so the test
        // turns it on again before going on.
        ng.ShowLeaderboards(1);
        Assert.False(ng.gameObject.activeSelf);
        var board = ng.LeaderboardsCanvas.GetComponent<LeaderboardMenu>();
        Assert.Equal("Speedrun", board.SLUI.shownBoard);
        Assert.Same(ng.gameObject, ng.LeaderboardsCanvas.GetComponent<MenuInteract>().BackDest);

        ng.gameObject.SetActive(true);
        ng.IronFella();
        Run(1.2f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(Mode.Iron, Globals.CurrentMode);
        Assert.Equal(1, Globals.IFlvl);
    }

    [Fact]
    public void LevelSelectOffersReachedLevelsWithTheirTimesAndLoadsOne()
    {
        // Level 4 is reached, level 2 has a 12.5 s time and level 3 is skipped. The info text
        // reads level/count, then a time, a dash or "(level skipped)".
        save.SaveCurrentLevel(4);
        save.SaveLevelTime(2, 12.5f);
        save.SkipLevel(3);
        save.Load(1);
        var ls = LevelSelect(m.MainMenu.LSI_SP);
        Assert.Equal("1/4\n-", Info);
        Assert.Equal("Level 1", GameObject.Find("Button-Level").transform.GetChild(0).GetComponent<Text>().text);
        var video = GameObject.Find("VideoImage").GetComponent<VideoPlayer>();
        // The preview clip starts after a short delay, hence the 1.1 s wait.
        Run(1.1f);
        Assert.True(video.isPlaying);
        Assert.Equal("preview1", video.clip.name);
        Tap(KeyCode.DownArrow, KeyCode.RightArrow);
        Assert.Equal("2/4\n12.50s", Info);
        ls.Level(1);
        Assert.Equal("3/4\n(level skipped)", Info);
        // Stepping wraps both ways. From 3, two steps up reach 4 then 1, and one step down from 1
        // reaches 4.
        ls.Level(1);
        ls.Level(1);
        Assert.Equal(1, ls.lvl);
        ls.Level(0);
        Assert.Equal(4, ls.lvl);
        ls.SetLevel(2);
        // Ctrl+Shift+X resets the shown level's best time, which then reads 999.00s.
        Host.Press(KeyCode.LeftControl); Host.Press(KeyCode.LeftShift);
        Tap(KeyCode.X);
        Host.Release(KeyCode.LeftControl); Host.Release(KeyCode.LeftShift);
        Assert.Equal("2/4\n999.00s", Info);
        ls.ShowLeaderboards();
        Assert.Equal("Level2", ls.LeaderboardsCanvas.GetComponent<LeaderboardMenu>().SLUI.shownBoard);
        ls.gameObject.SetActive(true);
        ls.LoadLevel();
        Run(1.2f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(Mode.SP, Globals.CurrentMode);
    }

    [Fact]
    public void TheBestTimeShownFollowsTheSpecialModeAndTheSkipItsLevel()
    {
        // Times are kept per special mode. Level 12 gets 30 s with no mode and 7.25 s under mode
        // 2, and the Extra set (three levels from 12) shows the time for the current mode.
        save.SaveCurrentLevel(13);
        save.SaveLevelTime(12, 30f);
        Globals.SpecialModeInt = 2;
        save.SaveLevelTime(12, 7.25f);
        save.SkipLevel(13);
        save.Load(1);
        var ls = LevelSelect(m.MainMenu.LSI_Extra);
        Assert.Equal("1/3\n7.25s", Info);
        ls.Level(1);
        Assert.Equal("2/3\n(level skipped)", Info);
        // Clearing the mode and reselecting level 1 shows the plain time again.
        Globals.SpecialModeInt = 0;
        ls.SetLevel(1);
        Assert.Equal("1/3\n30.00s", Info);
    }

    [Fact]
    public void OptionsStepWithinTheirBoundsAndApplyTheSetting()
    {
        var o = m.Options.GetComponent<Options>();
        // Value reads a button's first child text, and Db reads a mixer parameter in decibels.
        string Value(GameObject b) => b.transform.GetChild(0).GetComponent<Text>().text;
        float Db(string name) { MenuScene.Mixer.GetFloat(name, out var v); return v; }
        // Steps are clamped. Up from 10 stays at 10 (0 dB), and two steps down from 1 stop at 0,
        // which is -80 dB.
        o.SetVolume(10);
        o.Volume(1);
        Assert.Equal(10, PlayerPrefs.GetInt("Options_Volume"));
        Assert.Equal(0f, Db("MasterVol"));
        o.SetVolume(1);
        o.Volume(0);
        o.Volume(0);
        Assert.Equal(0, PlayerPrefs.GetInt("Options_Volume"));
        Assert.Equal(-80f, Db("MasterVol"));
        Assert.Equal("0", Value(o.btnVolume));
        // 4 + 1 gives 5 and a SoundVol just above -6.02 dB, and the menu volume follows the sound
        // volume.
        o.SetVolumeSound(4);
        o.VolumeSound(1);
        Assert.Equal("5", Value(o.btnVolumeSound));
        Assert.InRange(Db("SoundVol"), -6.03f, -6.01f);
        Assert.Equal(Db("SoundVol"), Db("MenuVol"));
        o.SetVolumeMusic(10);
        o.VolumeMusic(1);
        Assert.Equal(0f, Db("MusicVol"));

        // Five steps up stop at Ultra (quality level 3) and five steps down stop at Low. The one
        // step up after that leaves Medium, which the rebuilt menu reads back at the end.
        foreach (var _ in Enumerable.Range(0, 5)) o.Quality(1);
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.Equal("Ultra", Value(o.btnQuality));
        foreach (var _ in Enumerable.Range(0, 5)) o.Quality(0);
        Assert.Equal("Low", Value(o.btnQuality));
        o.Quality(1);
        // Resolution index 0 is 1280 x 720 and is applied to the screen. The index does not go
        // below 0.
        o.Resolution(1);
        Assert.Equal(1, PlayerPrefs.GetInt("Options_Resolution"));
        o.Resolution(0);
        o.Resolution(0);
        Assert.Equal(0, PlayerPrefs.GetInt("Options_Resolution"));
        Assert.Equal("1280 x 720", Value(o.btnResolution));
        Assert.Equal(1280, UnityEngine.Screen.width);

        // Each toggle flips its setting from its starting value. Fullscreen goes off with the
        // button's first child shown, vsync becomes 0, the three post effects go off, leaderboards
        // and vibration are stored as 0, and inverted controls are saved as 1 at inv index 0.
        o.Fullscreen();
        Assert.False(UnityEngine.Screen.fullScreen);
        Assert.True(o.btnFullscreen.transform.GetChild(0).gameObject.activeSelf);
        o.Vsync();
        Assert.Equal(0, QualitySettings.vSyncCount);
        o.Bloom(); o.DOF(); o.Reflections();
        Assert.False(MenuScene.Profile.bloom.enabled || MenuScene.Profile.depthOfField.enabled || MenuScene.Profile.screenSpaceReflection.enabled);
        o.Leaderboards();
        Assert.Equal(0, PlayerPrefs.GetInt("Options_Leaderboards"));
        o.Vibration();
        Assert.Equal(0, PlayerPrefs.GetInt("Options_Vibration"));
        o.InvertCtrl();
        save.Load(1);
        Assert.Equal(1, save.inv[0]);

        // Host.Reset rebuilds the menu from scratch, so the quality shown must come from what was
        // stored.
        Host.Reset();
        m = MenuTests.Menu();
        m.Options.SetActive(true);
        Run(Dt);
        Assert.Equal("Medium", Value(m.Options.GetComponent<Options>().btnQuality));
    }
}
