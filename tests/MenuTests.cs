/*
 * Tests the main menu scene from start-up to quit. Each test builds the menu through Menu(). Menu
 * installs MenuScene, registers a builder for build index 0 and loads it. The test then drives the
 * menu with key taps, held keys and elapsed time, and checks globals, PlayerPrefs, mixer values
 * and which objects are active. Intro screens are stepped with NextIntro until PermanentElements
 * becomes active, either one by one or through EndIntro. PlayerPrefs, Globals and the mixer are
 * read between steps, so the order of taps and Run calls inside a test decides what each assertion
 * sees.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Hands back the scene created during Host.Load: the builder closure writes it into the local
    /// only when index 0 is built. The result stays null if index 0 is never built. The Run of 1.5
    /// seconds happens before the caller sees the menu.
    /// </summary>
    internal static MenuScene Menu()
    {
        MenuScene.Install();
        MenuScene menu = null;
        Host.SceneBuilder = i => { if (i == 0) menu = MenuScene.Build(); };
        Host.Load(0);
        Run(1.5f);
        return menu;
    }

    /// <summary>
    /// Name of the first active intro object, or null when none is active; the step-through test
    /// records this after every NextIntro.
    /// </summary>
    static string ShownIntro(MenuScene m) => m.Intro.FirstOrDefault(i => i.activeSelf)?.name;

    /// <summary>
    /// Calls NextIntro at most twelve times and stops once PermanentElements is active, so an intro
    /// that never ends cannot loop forever; the one-second Run follows either way.
    /// </summary>
    internal static void EndIntro(MenuScene m)
    {
        for (int i = 0; i < 12 && !m.PermanentElements.activeSelf; i++) m.MainMenu.NextIntro();
        Run(1f);
    }

    [Fact]
    public void MainMenuStartsUpAndRunsItsIntro()
    {
        var m = Menu();
        var save = m.Code.GetComponent<SaveCode>();
        Assert.Equal(16, Globals.SPlvls.Length);
        // Sixteen entries: the levels 0 to 14 followed by a trailing 0, matching the length check
        // above.
        Assert.Equal(Enumerable.Range(0, 15).Append(0), Globals.SPlvls);
        Assert.Equal(11, Globals.MaxLevel);
        // A fresh save is expected to own clothes items 1, 2 and 3, and DefaultItems reads 3.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { save.clothes[1], save.clothes[2], save.clothes[3] });
        Assert.Equal(3, PlayerPrefs.GetInt("DefaultItems"));
        var music = GameObject.Find("MusicPlayer(Clone)").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Same(MenuScene.MenuMusic, music.clip);

        var shown = new System.Collections.Generic.List<string> { ShownIntro(m) };
        // With no prefs set, the recorded screens must start logos, language, gamepad, update, and
        // the new-content screen must never appear.
        while (!m.PermanentElements.activeSelf) { m.MainMenu.NextIntro(); shown.Add(ShownIntro(m)); }
        Assert.Equal(new[] { "Intro_Logos", "Intro_Lang", "Intro_Gamepad", "Intro_Update" }, shown.Take(4));
        Assert.DoesNotContain("Intro_NewContent", shown);
        Assert.Equal(1, PlayerPrefs.GetInt("FirstSessionStarted"));
        // A finished first intro writes the session flag and this game version; the next test
        // presets both values.
        Assert.Equal(20261213, PlayerPrefs.GetInt("GameVer"));
        Assert.True(Globals.GameRunning);

        // After 31 idle seconds the menu is hidden behind the press-start prompt; Space removes
        // the prompt, and the menu is back one second later.
        Run(31f);
        Assert.False(m.Menu.activeSelf);
        Assert.True(m.PressStart.activeSelf);
        Tap(KeyCode.Space);
        Assert.False(m.PressStart.activeSelf);
        Run(1f);
        Assert.True(m.Menu.activeSelf);

        // Quit is expected to shut Steam down and set Application.quitting, with no errors logged
        // over the whole test.
        m.MainMenu.Quit();
        Assert.True(SteamAPI.IsShutDown);
        Assert.True(Application.quitting);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void IntroStepsAreSkippedByTheirPrefs()
    {
        // Language, first-session flag and current version are preset, and the expected sequence
        // goes straight from logos to new content.
        PlayerPrefs.SetString("Language", "English");
        PlayerPrefs.SetInt("FirstSessionStarted", 1);
        PlayerPrefs.SetInt("GameVer", 20261213);
        var m = Menu();
        var save = m.Code.GetComponent<SaveCode>();
        // Saving level 12 and reloading slot 1 adds the new-content and first new-mode screens;
        // finishing the intro marks mode 1 only, leaving no Mode2 key.
        save.SaveCurrentLevel(12);
        save.Load(1);
        Assert.Equal("Intro_Logos", ShownIntro(m));
        m.MainMenu.NextIntro();
        Assert.Equal("Intro_NewContent", ShownIntro(m));
        m.MainMenu.NextIntro();
        Assert.Equal("Intro_NewMode1", ShownIntro(m));
        EndIntro(m);
        Assert.Equal(1, PlayerPrefs.GetInt("NewContent"));
        Assert.Equal(1, PlayerPrefs.GetInt("NewContent_Mode1"));
        Assert.False(PlayerPrefs.HasKey("NewContent_Mode2"));
    }

    [Fact]
    public void RCyclesOnlyTheUnlockedSpecialModes()
    {
        var m = Menu();
        var save = m.Code.GetComponent<SaveCode>();
        // Level 25 unlocks the special modes. Each R tap, 1.1 seconds apart, is expected to move
        // SpecialModeInt through 1, 2, back to 0, then 1.
        save.SaveCurrentLevel(25);
        save.Load(1);
        EndIntro(m);
        var seen = new System.Collections.Generic.List<int>();
        for (int i = 0; i < 4; i++)
        {
            Tap(KeyCode.R);
            seen.Add(Globals.SpecialModeInt);
            Run(1.1f);
        }
        Assert.Equal(new[] { 1, 2, 0, 1 }, seen);
        // The final mode is 1, and the logo sprite is expected to match it.
        Assert.Equal("logo1", m.Logo.GetComponent<UnityEngine.UI.Image>().sprite.name);
    }

    [Fact]
    public void MenuNavigationRunsTheButtonsAndChangesScene()
    {
        var m = Menu();
        EndIntro(m);
        // Return dismisses the press-start prompt, and the 1.2-second wait lets the menu open
        // before navigation.
        Tap(KeyCode.Return);
        Run(1.2f);
        var mi = m.MenuInteract;
        Assert.True(m.Menu.activeSelf);
        // With four visible buttons, Up from index 0 wraps to 3 and Down from 3 wraps back to 0.
        Tap(KeyCode.UpArrow);
        Assert.Equal(3, mi.IndNum);
        Tap(KeyCode.DownArrow);
        Assert.Equal(0, mi.IndNum);
        // Holding Down for half a second is expected to repeat the move, reaching index 2 or
        // further.
        Hold(KeyCode.DownArrow, 0.5f);
        Run(Dt);
        Assert.True(mi.IndNum >= 2);
        // At index 2, Left and Right change Options_Volume in steps of 1, so two Lefts reach 8.
        // MasterVol then sits near 20·log10(0.8) ≈ -1.94 dB.
        mi.SetIndicatorPos(2);
        Tap(KeyCode.LeftArrow, KeyCode.LeftArrow);
        Assert.Equal(8, PlayerPrefs.GetInt("Options_Volume"));
        Assert.True(MenuScene.Mixer.GetFloat("MasterVol", out var db) && db < -1.9f && db > -2f);
        Tap(KeyCode.RightArrow);
        Assert.Equal(9, PlayerPrefs.GetInt("Options_Volume"));

        // Escape shows whatever BackDest holds and hides the menu; an inactive panel assigned as
        // BackDest makes that visible.
        var panel = new GameObject("Panel");
        panel.SetActive(false);
        mi.BackDest = panel;
        Tap(KeyCode.Escape);
        Assert.True(panel.activeSelf);
        Assert.False(m.Menu.activeSelf);

        var save = m.Code.GetComponent<SaveCode>();
        // Continue loads the saved level 6 in single-player mode, and the same music player object
        // survives the scene change.
        save.SaveCurrentLevel(6);
        var music = GameObject.Find("MusicPlayer(Clone)");
        mi.ContinueGame();
        Run(1.5f);
        Assert.Equal(6, SceneManager.GetActiveScene().buildIndex);
        Assert.Same(music, GameObject.Find("MusicPlayer(Clone)"));
        Assert.Equal(Mode.SP, Globals.CurrentMode);
    }

    [Fact]
    public void TheFaderSwapsTheMusicForADifferentClip()
    {
        var m = Menu();
        var music = GameObject.Find("MusicPlayer(Clone)");
        // Half a second into ChangeScene(2), sound and music are both fading. Saved sound in dB is
        // 20·log10(pref·0.1), so pref 10 gives 0 dB, and the fading value must sit at least 1 dB
        // under it.
        m.MenuInteract.ChangeScene(2);
        Run(0.5f);
        var saved = Mathf.Log10(PlayerPrefs.GetInt("Options_VolumeSound") * 0.1f) * 20;
        MenuScene.Mixer.GetFloat("SoundVol", out var sound);
        MenuScene.Mixer.GetFloat("MusicVol", out var musicVol);
        Assert.InRange(sound, -80f, saved - 1f);
        Assert.InRange(musicVol, -79f, -1f);
        // After the load, the old player is gone and a new one plays the scene-2 clip, with
        // MusicVol back at the saved music level.
        Run(1f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        var now = GameObject.Find("MusicPlayer(Clone)");
        Assert.True(music == null);
        Assert.Equal("music2", now.GetComponent<AudioSource>().clip.name);
        Assert.True(now.GetComponent<AudioSource>().isPlaying);
        MenuScene.Mixer.GetFloat("MusicVol", out musicVol);
        Assert.Equal(Mathf.Log10(PlayerPrefs.GetInt("Options_VolumeMusic") * 0.1f) * 20, musicVol);

        // A fade-in with CustomMusicVol -10 is expected to be still ramping half a second in, with
        // music between -79 and -11 dB.
        var fadeIn = new GameObject("FadeFromBlack", typeof(Animator)).AddComponent<ScreenFader>();
        fadeIn.mixerMaster = MenuScene.Mixer;
        fadeIn.FadeIn = fadeIn.UseCustomMusicVol = true;
        fadeIn.CustomMusicVol = -10f;
        Run(0.5f);
        MenuScene.Mixer.GetFloat("MusicVol", out musicVol);
        Assert.InRange(musicVol, -79f, -11f);
        Object.Destroy(fadeIn.gameObject);
    }

    [Fact]
    public void NavigationWrapsOverTheVisibleButtonsOnly()
    {
        var m = Menu();
        // Hiding btn_Mode leaves three buttons. Up from 0 wraps to 2, and Down from 2 wraps to 0,
        // firing the hover-exit of button 2 exactly once.
        m.Menu.transform.Find("Buttons").Find("btn_Mode").gameObject.SetActive(false);
        EndIntro(m);
        Tap(KeyCode.Return);
        Run(1.2f);
        var mi = m.MenuInteract;
        Assert.Equal(3, mi.Buttons.Length);
        int left = 0;
        mi.Buttons[2].GetComponent<HoverCode>().UE_HoverExit.AddListener(() => left++);
        Tap(KeyCode.UpArrow);
        Assert.Equal(2, mi.IndNum);
        Tap(KeyCode.DownArrow);
        Assert.Equal(0, mi.IndNum);
        Assert.Equal(1, left);

        // A hidden button before others, and an untagged last child.
        var buttons = m.Menu.transform.Find("Buttons");
        // After SetBtns five children are counted, but navigation skips index 1 and index 4: Down
        // from 0 lands on 2, then 3, then wraps to 0.
        buttons.Find("btn_Mode").gameObject.SetActive(true);
        buttons.Find("btn_Continue").gameObject.SetActive(false);
        new GameObject("Label").transform.SetParent(buttons);
        mi.SetBtns();
        Assert.Equal(5, mi.Buttons.Length);
        Tap(KeyCode.DownArrow);
        Assert.Equal(2, mi.IndNum);
        Tap(KeyCode.DownArrow);
        Assert.Equal(3, mi.IndNum);
        Tap(KeyCode.DownArrow);
        Assert.Equal(0, mi.IndNum);
    }

    [Fact]
    public void CheatCodesSwitchTheHalloweenThemeAndCheats()
    {
        var m = Menu();
        // An unknown code shows a dash. TRICK sets the Halloween theme with cheats on, and NOCHEAT
        // resets the theme to None and turns cheats off.
        Tap(KeyCode.T, KeyCode.X);
        Assert.Equal("-", m.CheatText.text);
        Tap(KeyCode.T, KeyCode.R, KeyCode.I, KeyCode.C, KeyCode.K);
        Assert.Equal("Halloween", Globals.SpecialTheme);
        Assert.True(Globals.Cheats);
        Assert.Equal("TRICK: Halloween mode activated.", m.CheatText.text);
        Tap(KeyCode.N, KeyCode.O, KeyCode.C, KeyCode.H, KeyCode.E, KeyCode.A, KeyCode.T);
        Assert.Equal("None", Globals.SpecialTheme);
        Assert.False(Globals.Cheats);
        Assert.Equal("NOCHEAT: All cheats disabled.", m.CheatText.text);
    }

    [Fact]
    public void CreditsShowASlideEachFiveSecondsAndWrap()
    {
        // The first slide shows after two Dt steps, the next after five more seconds, and Next
        // moves on one slide, wrapping from C back to A.
        var credits = new GameObject("Credits").AddComponent<CreditsCode>();
        credits.Slides = new[] { new GameObject("A"), new GameObject("B"), new GameObject("C") };
        Run(Dt * 2);
        string Shown() => credits.Slides.Single(s => s.activeSelf).name;
        Assert.Equal("A", Shown());
        Run(5.1f);
        Assert.Equal("B", Shown());
        credits.Next();
        Run(Dt);
        Assert.Equal("C", Shown());
        credits.Next();
        Run(Dt);
        Assert.Equal("A", Shown());
    }
}
