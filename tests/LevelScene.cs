/*
 * Builds a level scene in code for the tests. Install registers the menu scene, the Fella, Tophat
 * and Bats prefabs, and a scene builder that makes the menu for index 0 and this level layout for
 * any other index. Build creates the named objects and widgets the game's scripts look up, then
 * adds GameUI, CurrentLevel and SaveCode to LevelStuff and wires their fields. Current keeps the
 * last built scene for tests to reach after a scene change, and Extra lets a test add objects for
 * one build index after the common ones exist.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Plays Unity's part for a level scene: LevelStuff (CurrentLevel, GameUI, SaveCode) with the
/// objects that CurrentLevel, GameUI, Finish and StiltCode find by name, and the Fella prefab
/// with the children that StiltCode.NewStart looks up. Blank placeholder art.
/// </summary>
public class LevelScene
{
    public GameObject LevelStuff, Finish, CamPivot, PauseMenu, NewItem;
    public CurrentLevel CL;
    public GameUI UI;
    public SaveCode Save;
    public Text[] Txts;
    public LapinerTools.Steam.UI.SteamLeaderboardsUI Leaderboard;

    /// <summary>The scene list, menu assets, and the assets a level loads.</summary>
    public static void Install()
    {
        MenuScene.Install();
        Host.Asset("Fella", Host.Prefab(Fella));
        // The hat's ItemNum 112 matches the Unlocks entry Build gives CurrentLevel, and its
        // NameENG is the text the win test reads from the new item panel.
        var hat = Host.Prefab(() => Obj("Tophat", null, typeof(ClothingInfo), typeof(MeshRenderer), typeof(Rigidbody), typeof(BoxCollider), typeof(HatCode)));
        hat.GetComponent<HatCode>().ThisColl = hat.GetComponent<BoxCollider>();
        var info = hat.GetComponent<ClothingInfo>();
        info.ItemNum = 112; info.Cat = "Hat"; info.NameENG = "Top hat"; info.InfoENG = "Very tall";
        Host.Asset("Clothes/Hats/Tophat", hat);
        Host.Asset("Bats", Host.Prefab(() =>
        {
            var bats = Obj("Bats");
            Obj("Wings", bats.transform);
            Obj("Flock", bats.transform, typeof(ParticleSystem));
            return bats;
        }));
        // Index 0 builds the menu; every other index builds the same level layout, which Extra
        // then adapts.
        Host.SceneBuilder = i => { if (i == 0) MenuScene.Build(); else Build(); };
    }

    static GameObject Obj(string name, Transform parent = null, params Type[] types)
    {
        var go = new GameObject(name, types);
        // worldPositionStays false keeps local coordinates, and a null parent leaves the object at
        // the root.
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>A UI element with a text and an image, and two such children (the off/on visuals, a bar).</summary>
    static GameObject Widget(string name, Transform parent = null, bool active = true)
    {
        var go = Obj(name, parent, typeof(RectTransform), typeof(Text), typeof(Image), typeof(AudioSource));
        // Four children named name_0 to name_3, so GetChild(1) and GetChild(2) resolve on every
        // widget, such as the leaderboard button child and the NewItem text the tests read.
        for (int i = 0; i < 4; i++) Obj(name + "_" + i, go.transform, typeof(RectTransform), typeof(Text), typeof(Image));
        // Deactivation comes after the children are made, so an inactive widget hides its whole
        // subtree.
        go.SetActive(active);
        return go;
    }

    static GameObject Fella()
    {
        // The child order is fixed: Guy-Torso comes first, and LevelTests.Cross hands its
        // CapsuleCollider to the finish line as GetChild(0).
        var fella = Obj("Fella", null, typeof(Rigidbody), typeof(HingeJoint), typeof(HingeJoint));
        fella.tag = "Player";
        var torso = Obj("Guy-Torso", fella.transform, typeof(CapsuleCollider));
        torso.tag = "PlayerPart";
        Obj("Guy-Head", torso.transform, typeof(CapsuleCollider));
        var feet = Obj("TorsoFeet", torso.transform, typeof(MeshRenderer));
        // Shin sits two levels below TorsoFeet, under an intermediate x.
        Obj("Shin", Obj("x", feet.transform).transform);
        Obj("Armband", feet.transform, typeof(MeshRenderer));
        foreach (var side in new[] { "L", "R" })
        {
            var stilt = Obj("Stilt-" + side, fella.transform, typeof(Rigidbody), typeof(ConfigurableJoint));
            var foot = Obj("Foot-" + side, stilt.transform, typeof(Rigidbody), typeof(BoxCollider), typeof(MeshRenderer), typeof(CollisionStiltSound));
            var sound = foot.GetComponent<CollisionStiltSound>();
            sound.RB = foot.GetComponent<Rigidbody>();
            // Five step sources per foot, Step0 to Step4, each on its own child.
            sound.Audios = Enumerable.Range(0, 5).Select(i => Obj("Step" + i, foot.transform, typeof(AudioSource)).GetComponent<AudioSource>()).ToArray();
            Obj("Stilt-" + side + "-gfx", stilt.transform, typeof(MeshRenderer));
            var shoe = Obj("Shoe-" + side, stilt.transform, typeof(MeshRenderer));
            Obj("ShoeMount", shoe.transform);
            Obj("StiltFeet", shoe.transform, typeof(MeshRenderer));
            Obj("StiltColl-" + side, stilt.transform, typeof(CapsuleCollider));
        }
        Obj("LookAt", fella.transform).tag = "LookAt";
        var audio = Obj("Audio", fella.transform);
        foreach (var n in new[] { "Wind", "Oww", "Aaaaa", "Audio_strain" }) Obj(n, audio.transform, typeof(AudioSource));
        var stiltCode = fella.AddComponent<StiltCode>();
        // Oww is child 1 of Audio, after Wind.
        stiltCode.Audio_Oww = new[] { audio.transform.GetChild(1).GetComponent<AudioSource>() };
        return fella;
    }

    /// <summary>Builds what a test's level holds beyond the common objects, given the build index.</summary>
    public static Action<int> Extra;

    /// <summary>The level scene built last.</summary>
    public static LevelScene Current;

    public static LevelScene Build()
    {
        // Current is set first, so Extra and the tests reach this scene.
        var s = Current = new LevelScene();
        MenuScene.MenuSounds();
        foreach (var n in new[] { "Audio_Start", "Audio_GameOver", "Audio_Halloween", "Audio_Item_Wear", "Audio_Item_Ok",
                     "IF_Audio_fail", "IF_Audio_continue", "IF_Audio_win" })
            Obj(n, null, typeof(AudioSource));
        Obj("LoudSpeakerPole", null, typeof(Animation));
        Obj("HatContainer");
        Obj("SunPivot");
        Obj("Sun-Realtime", null, typeof(Light));
        Obj("UI_prompts").transform.SetParent(null);
        // GameObject.Find needs UI_prompts at the root already, so it is made on the previous line
        // before Prompt goes under it.
        Obj("Prompt", GameObject.Find("UI_prompts").transform).SetActive(false);
        var start = Obj("StartPos");
        start.transform.position = new Vector3(0, 2, 0);
        // Five start markers, of which only Start0 to Start2 are active.
        for (int i = 0; i < 5; i++) Obj("Start" + i, start.transform).SetActive(i < 3);
        s.Leaderboard = Obj("SteamLeaderboard", null, typeof(LapinerTools.Steam.UI.SteamLeaderboardsUI)).GetComponent<LapinerTools.Steam.UI.SteamLeaderboardsUI>();

        s.Finish = Obj("FinishLine", null, typeof(AudioSource), typeof(BoxCollider));
        // The finish line sits 50 units along negative z; the tests reach it by sending
        // OnTriggerEnter rather than by moving the Fella.
        s.Finish.transform.position = new Vector3(0, 0, -50);
        Obj("Flag", s.Finish.transform);
        Obj("ClothL", s.Finish.transform, typeof(Cloth));
        Obj("ClothR", s.Finish.transform, typeof(Cloth));
        Obj("CapL", s.Finish.transform, typeof(CapsuleCollider));
        Obj("CapR", s.Finish.transform, typeof(CapsuleCollider));
        Obj("ConfettiL", s.Finish.transform, typeof(ParticleSystem));
        Obj("ConfettiR", s.Finish.transform, typeof(ParticleSystem));
        Obj("Fanfare", s.Finish.transform, typeof(AudioSource));
        // Spooky8 to Spooky11, all inactive.
        for (int i = 8; i < 12; i++) Obj("Spooky" + i, s.Finish.transform).SetActive(false);
        s.Finish.AddComponent<Finish>().SpecialFanfares = new[] { new AudioClip() };

        foreach (var n in new[] { "UI_BG", "btn_Retry", "btn_Skip", "btn_SkipNotice", "btn_Switch", "btn_SwitchNotice",
                     "Text_AlreadySkipped", "Text_AlreadyCompleted", "Text_Levelskips", "btn_Next", "btn_Start", "TimeBox",
                     "TopProgressBG", "TopProgressBar", "TextProgress", "Progress", "Text_IF_Path", "Text_IF_Fail",
                     "Text_Prog_Header", "ProgressBar", "Text_Prog_Time", "Text_Prog_Stats", "Text_SR_Path",
                     "Text_MP_LevelWinner", "Text_MP_MatchWinner", "btn_MPNextAttempt", "btn_MPNextPlayer",
                     "btn_MPNextLevel", "btn_MPReturn", "Text_MP_Stats" })
            Widget(n);
        // Text_MP_Name becomes MP's fifth child, after its four widget children.
        Widget("Text_MP_Name", Widget("MP").transform);

        s.LevelStuff = Obj("LevelStuff");
        s.CamPivot = Obj("CamPivot", s.LevelStuff.transform);
        s.CamPivot.transform.position = new Vector3(0, 2, 30);
        var cam = Obj("Camera", s.CamPivot.transform, typeof(Camera), typeof(AudioListener));
        cam.transform.localPosition = new Vector3(10, 3, 10);
        cam.AddComponent<CustomLookAt>();
        var follow = s.CamPivot.AddComponent<SmoothFollow>();
        follow.speed = 2f;
        follow.CamPos = new Vector3(10, 3, 10);
        follow.PPP = MenuScene.Profile;
        // CamPivot starts inactive, with the camera offset matching SmoothFollow's CamPos of (10,
        // 3, 10).
        s.CamPivot.SetActive(false);

        s.PauseMenu = Obj("PauseMenu", null, typeof(Canvas));
        var pauseMenu = s.PauseMenu.AddComponent<MenuInteract>();
        var buttons = Obj("Buttons", s.PauseMenu.transform).transform;
        // GameUI's Update runs before CurrentLevel's, so btn_Skip is shown before it is looked up
        // in the frame in which a trigger has lost the attempt.
        s.UI = s.LevelStuff.AddComponent<GameUI>();
        s.CL = s.LevelStuff.AddComponent<CurrentLevel>();
        // SaveCode is added last of the three LevelStuff components.
        s.Save = s.LevelStuff.AddComponent<SaveCode>();
        // The pause menu buttons call back into CurrentLevel: resume with PauseGame(0) and photo
        // mode with PhotoMode(1).
        MenuScene.Button(buttons, "btn_Resume", pauseMenu, () => s.CL.PauseGame(0));
        MenuScene.Button(buttons, "btn_Photo", pauseMenu, () => s.CL.PhotoMode(1));
        s.CL.mixerMaster = MenuScene.Mixer;
        s.CL.PhotoCamPrefab = Host.Prefab(() => Obj("PhotoCam", null, typeof(Camera)));
        s.CL.ach_SP_start = "ach_sp_start";
        s.CL.ach_SP_win = "ach_sp_win";
        s.CL.Unlocks = new[] { 112 };

        // One array of twelve text widgets is shared by the scene and GameUI; the tests read
        // txts[5] for the heading and txts[2] for the timer.
        s.Txts = s.UI.txts = Enumerable.Range(0, 12).Select(i => Widget("txt" + i).GetComponent<Text>()).ToArray();
        s.UI.FrostedBG = Widget("FrostedBG").GetComponent<Image>();
        s.UI.Canvas = Obj("Canvas", null, typeof(Canvas));
        s.UI.PauseMenu = s.PauseMenu;
        s.NewItem = s.UI.NewItem = Widget("NewItem");
        s.UI.NewContent = Widget("NewContent");
        s.UI.NewContentText = Widget("NewContentText").GetComponent<Text>();
        s.UI.NewContentVidObj = Obj("NewContentVid", null, typeof(VideoPlayer), typeof(RawImage));
        var video = s.UI.NewContentVidObj.AddComponent<StreamVideo>();
        video.videoPlayer = s.UI.NewContentVidObj.GetComponent<VideoPlayer>();
        video.rawImage = s.UI.NewContentVidObj.GetComponent<RawImage>();
        s.UI.NewContentVid = Enumerable.Range(0, 4).Select(i => new VideoClip()).ToArray();
        s.UI.btn_Leaderboards = Widget("btn_Leaderboards");
        s.UI.MPDistTag = Host.Prefab(() => Widget("MPDistTag"));
        // The three name texts go under the first child of the MPDistTag prefab's widget.
        Obj("DistTagName", s.UI.MPDistTag.transform.GetChild(0), typeof(Text));
        Obj("DistTagName2", s.UI.MPDistTag.transform.GetChild(0), typeof(Text));
        Obj("DistTagName3", s.UI.MPDistTag.transform.GetChild(0), typeof(Text));
        // Extra runs last with the active scene's build index, so a test's objects can find and
        // change the common ones.
        Extra?.Invoke(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        return s;
    }
}
