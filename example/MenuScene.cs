/*
 * Builds the main menu scene out of placeholder objects and gives the host the scene list and
 * assets the game loads. Install comes first: it sets the scene list, hands Host.Prefab a builder
 * for the per-level assets and registers Animate as the host's animation step. Build then creates
 * the menu objects and wires MainMenuCode, Options and each MenuInteract to them. Button hooks
 * each button's events to those scripts' methods. At run time Animate links the parts: it ends
 * each playing Animation after a second, firing SetThingsUp's UE1 so the Menu shows, and it drives
 * every ScreenFader to GoToScene.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part for the main menu scene (build index 0): the build's scene list, the
/// assets the menu loads, and the objects its scripts look up by name or hold in Inspector fields,
/// with blank placeholder art.
/// </summary>
public class MenuScene
{
    /// <summary>
    /// MainLevels covers the menu and campaign build indices, 0 to 11, and ExtraLevels the three
    /// after them; Install and the level sets in Build both derive their ranges from these two
    /// numbers.
    /// </summary>
    public const int MainLevels = 12, ExtraLevels = 3;
    /// <summary>
    /// Mixer is handed to Options, MainMenuCode and the FadeToBlack fader, and Profile to Options
    /// and MainMenuCode, so each of them holds the same object.
    /// </summary>
    public static readonly AudioMixer Mixer = new AudioMixer();
    public static readonly PostProcessingProfile Profile = new PostProcessingProfile();
    public static readonly AudioClip MenuMusic = new AudioClip { name = "menu" };

    public GameObject Code, PermanentElements, Menu, PressStart, BtnBG, Logo, BtnSwitchMode, Options;
    public GameObject[] Intro;
    public MainMenuCode MainMenu;
    public MenuInteract MenuInteract;
    public Text CheatText;

    /// <summary>The scene list and the assets the game loads from Resources.</summary>
    public static void Install()
    {
        // Indices 0 and 1 are named by hand, and Range(2, 14) adds Level2 to Level15, which makes
        // 16 entries.
        var scenes = new[] { "Assets/Scenes/00 - Menu.unity", "Assets/Scenes/01 - Tutorial.unity" }
            .Concat(Enumerable.Range(2, MainLevels + ExtraLevels - 1).Select(i => $"Assets/Scenes/{i:00} - Level{i}.unity"))
            .ToList();
        while (scenes.Count < 42) scenes.Add($"Assets/Scenes/{scenes.Count:00} - Extra{scenes.Count}.unity");
        // The loop has padded the list with Extra16 to Extra41, so Results lands at index 42 and
        // Level Editor at 43, for 44 scenes in all, even though the editor's file name says 99.
        scenes.Add("Assets/Scenes/42 - Results.unity");
        scenes.Add("Assets/Scenes/99 - Level Editor.unity");
        Host.SetScenes(scenes.ToArray());
        // Assets gets the final count, 44, so there is one LevelInfo for every build index.
        Host.Prefab(() => Assets(scenes.Count));
        Host.Animators = Animate;
    }

    /// <summary>
    /// Registers a LevelInfo at Levels/00 to Levels/43, the same paths Globals_LInfo loads, then
    /// the MusicPlayer and FadeToBlack objects; it always returns true.
    /// </summary>
    static bool Assets(int sceneCount)
    {
        for (int i = 0; i < sceneCount; i++)
        {
            var info = new GameObject(i.ToString()).AddComponent<LevelInfo>();
            info.NameENG = "Level " + i;
            info.Vid = new UnityEngine.Video.VideoClip { name = "preview" + i };
            // Build index 0 and every index above 5 share MenuMusic, while indices 1 to 5 each get
            // their own clip. For example, i = 3 gives music3 and i = 6 gives the menu clip.
            info.Music = i == 0 || i > 5 ? MenuMusic : new AudioClip { name = "music" + i };
            Host.Asset($"Levels/{i:00}", info.gameObject);
        }
        var music = new GameObject("MusicPlayer");
        music.AddComponent<AudioSource>();
        Host.Asset("Audio/MusicPlayer", music);
        var fade = new GameObject("FadeToBlack");
        fade.AddComponent<Animator>();
        // The fader needs its Animator because Animate writes that Animator's normalizedTime every
        // frame, and GetComponent would find none without it.
        var fader = fade.AddComponent<ScreenFader>();
        fader.mixerMaster = Mixer;
        fader.FadeOut = true;
        Host.Asset("FadeToBlack", fade);
        return true;
    }

    /// <summary>
    /// Parents the new object while keeping its local values; a null parent leaves it at the root.
    /// Passing active false creates it hidden, as happens for Code, PermanentElements and the intro
    /// steps.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, bool active = true, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Levels holds the LevelInfos at build indices from to from + count - 1. For example,
    /// LevelSet(11, 4) yields 11, 12, 13 and 14.
    /// </summary>
    static LvlSetInfo LevelSet(int from, int count)
    {
        var set = Host.Prefab(() => new GameObject("Set" + from).AddComponent<LvlSetInfo>());
        set.Levels = Enumerable.Range(from, count).Select(i => Globals_LInfo(i)).ToArray();
        return set;
    }

    static LevelInfo Globals_LInfo(int i) => (LevelInfo)Resources.Load($"Levels/{i:00}", typeof(LevelInfo));

    /// <summary>A button under a Buttons parent, with its click, less and more events.</summary>
    public static HoverCode Button(Transform buttons, string name, MenuInteract mi, Action click = null, Action less = null, Action more = null)
    {
        var go = Obj(name, buttons);
        go.tag = "Button";
        var hover = go.AddComponent<HoverCode>();
        hover.MI = mi;
        // Each action is wrapped in its own listener. A null action adds no listener, so that
        // event does nothing, as with btn_Volume's click.
        if (click != null) hover.UE_Click.AddListener(() => click());
        if (less != null) hover.UE_Less.AddListener(() => less());
        if (more != null) hover.UE_More.AddListener(() => more());
        return hover;
    }

    /// <summary>The sounds that every MenuInteract finds by name.</summary>
    public static void MenuSounds()
    {
        // Build calls this first, so these objects exist before any MenuInteract component is
        // added.
        foreach (var n in new[] { "Audio_Enter", "Audio_Back", "Audio_Up", "Audio_Down" })
            Obj(n, null, true, typeof(AudioSource));
        Obj("SelectIndicator");
    }

    /// <summary>An option button: child 0 and 1 (the off and on visuals, child 0 also the value text).</summary>
    static GameObject OptionButton(Transform parent, string name)
    {
        var b = Obj(name, parent);
        Obj("Value", b.transform, true, typeof(Text));
        Obj("On", b.transform, true, typeof(Text));
        return b;
    }

    public static MenuScene Build()
    {
        var s = new MenuScene();
        MenuSounds();
        // Code is created inactive, and its SaveCode is handed to Options while Code itself goes
        // to SteamCode.
        s.Code = Obj("Code", null, false);
        var save = s.Code.AddComponent<SaveCode>();
        s.Code.AddComponent<AudioSource>();
        var steam = Obj("SteamCode").AddComponent<SteamCode>();
        steam.Code = s.Code;

        s.Options = Obj("Options");
        var options = s.Options.AddComponent<Options>();
        options.SC = save;
        options.mixerMaster = Mixer;
        options.ppp = Profile;
        // Every public Options field whose name starts with btn gets an option button named after
        // it. Each such field must accept a GameObject, or SetValue throws.
        foreach (var f in typeof(Options).GetFields().Where(f => f.Name.StartsWith("btn")))
            f.SetValue(options, OptionButton(s.Options.transform, f.Name));

        var introRoot = Obj("Intro");
        // Ten steps, all inactive children of Intro, listed in the order that MainMenuCode.Intro
        // receives them.
        s.Intro = new[] { "Intro_Start", "Intro_Logos", "Intro_Lang", "Intro_Gamepad", "Intro_Update", "Intro_NewContent",
            "Intro_NewMode1", "Intro_NewMode2", "Intro_NewMode3", "Intro_Birthday" }
            .Select(n => Obj(n, introRoot.transform, false)).ToArray();

        s.PermanentElements = Obj("PermanentElements", null, false);
        s.Menu = Obj("Menu", s.PermanentElements.transform);
        s.MenuInteract = s.Menu.AddComponent<MenuInteract>();
        var buttons = Obj("Buttons", s.Menu.transform).transform;
        s.PressStart = Obj("PressStart", s.PermanentElements.transform, false);
        s.BtnBG = Obj("btnBG", s.PermanentElements.transform);
        s.BtnBG.AddComponent<RectTransform>();
        s.BtnBG.AddComponent<Animation>();
        var things = s.BtnBG.AddComponent<SetThingsUp>();
        // Once btnBG's Animation has played for a second, Animate calls RunUE1, and this listener
        // makes the Menu active.
        things.UE1.AddListener(() => s.Menu.SetActive(true));
        s.Logo = Obj("Logo", s.PermanentElements.transform, true, typeof(Image), typeof(Animation), typeof(AudioSource));
        s.BtnSwitchMode = Obj("btnSwitchMode", s.PermanentElements.transform, false);
        var extra = Obj("btnExtraLevels", s.PermanentElements.transform);

        // MainMenuCode receives references to the objects built above, so those objects must
        // already exist when this block runs.
        var mmc = s.MainMenu = s.Code.AddComponent<MainMenuCode>();
        mmc.btnBG = s.BtnBG; mmc.PressStart = s.PressStart; mmc.Menu = s.Menu; mmc.ExtraLvlsBtn = extra;
        mmc.PermanentElements = s.PermanentElements; mmc.Intro = s.Intro; mmc.Logo = s.Logo;
        mmc.btnSwitchMode = s.BtnSwitchMode; mmc.ppp = Profile; mmc.mixerMaster = Mixer; mmc.GameVer = 20261213;
        mmc.LogoImg = Enumerable.Range(0, 4).Select(i => new Sprite { name = "logo" + i }).ToArray();
        mmc.LogoAnim2 = new AnimationClip { name = "logo2" };
        // Three placeholder clothing items numbered 1 to 3, each built through Host.Prefab.
        mmc.DefaultItems = new[] { 1, 2, 3 }.Select(i => { var c = Host.Prefab(() => new GameObject("item" + i).AddComponent<ClothingInfo>()); c.ItemNum = i; return c; }).ToArray();
        // The campaign's set maps its index to the build index (0 the menu, 1 to 11 its levels);
        // the extra set's first entry is the campaign's last. The runs' sets are read from their
        // index 1.
        mmc.LSI_SP = LevelSet(0, MainLevels);
        mmc.LSI_Extra = LevelSet(MainLevels - 1, ExtraLevels + 1);
        mmc.LSI_SR = LevelSet(1, 5);
        mmc.LSI_IF = LevelSet(1, 5);

        // Each intro step is a one-button menu whose button goes on to the next step.
        foreach (var step in s.Intro)
        {
            var mi = step.AddComponent<MenuInteract>();
            // The button sits under a Buttons child of the step, the same layout the main menu
            // uses.
            Button(Obj("Buttons", step.transform).transform, "btn_Next", mi, mmc.NextIntro);
        }

        Button(buttons, "btn_Quit", s.MenuInteract, mmc.Quit);
        Button(buttons, "btn_Continue", s.MenuInteract, s.MenuInteract.ContinueGame);
        // The less event calls Volume(0) and the more event calls Volume(1).
        Button(buttons, "btn_Volume", s.MenuInteract, null, () => options.Volume(0), () => options.Volume(1));
        Button(buttons, "btn_Mode", s.MenuInteract, mmc.SwitchSpecialMode);

        var cheats = Obj("Cheats");
        cheats.AddComponent<AudioSource>();
        cheats.AddComponent<Cheats>();
        s.CheatText = Obj("CheatText", null, true, typeof(Text)).GetComponent<Text>();
        return s;
    }

    /// <summary>
    /// Seconds that each Animation or ScreenFader has run, keyed by the object itself; both loops
    /// in Animate share this one dictionary.
    /// </summary>
    static readonly System.Collections.Generic.Dictionary<UnityEngine.Object, float> playing =
        new System.Collections.Generic.Dictionary<UnityEngine.Object, float>();

    /// <summary>
    /// Plays the animations' part: an Animation that plays ends after a second and then fires its
    /// object's SetThingsUp UE1 (the animation event); a fader's animation runs its animator's
    /// normalizedTime over that second and then calls ScreenFader.GoToScene.
    /// </summary>
    static void Animate(float dt)
    {
        foreach (var anim in Host.All<Animation>().Where(a => a.isPlaying))
        {
            // Time adds up only in frames where the animation is playing, and with dt 0.02 it
            // reaches 1 after about 50 frames. An entry is removed only once it reaches 1, so an
            // animation stopped earlier resumes from its old total the next time it plays.
            playing[anim] = playing.TryGetValue(anim, out var t) ? t + dt : dt;
            if (playing[anim] < 1f) continue;
            playing.Remove(anim);
            anim.Stop();
            // An Animation without SetThingsUp, such as the Logo's, is only stopped.
            anim.GetComponent<SetThingsUp>()?.RunUE1();
        }
        foreach (var fader in Host.All<ScreenFader>())
        {
            // A fader's time starts in the first frame it exists and is never removed, so
            // normalizedTime keeps climbing past 1.
            playing[fader] = playing.TryGetValue(fader, out var t) ? t + dt : dt;
            fader.GetComponent<Animator>().normalizedTime = playing[fader];
            // The window from 1 up to 1 + dt makes GoToScene fire in exactly one frame. With dt
            // 0.02, totals of 0.99 and then 1.01 fire at 1.01, and the next total, 1.03, is
            // already past the window.
            if (playing[fader] >= 1f && playing[fader] < 1f + dt) fader.GoToScene();
        }
    }
}
