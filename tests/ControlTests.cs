/*
 * Builds level scenes, drives the host's frame loop with simulated keys, mouse axes and gamepad
 * values, and asserts how the game responds: stilt lifting and swinging, collisions and triggers
 * that end an attempt, foot sounds, the cameras, and the level 1 tutorial in keyboard and gamepad
 * form. Each test starts from LevelTests.Level and usually LevelTests.StartPlaying. It then
 * alternates input changes with Run, Hold or Tap, so every assertion reads state after whole
 * frames have passed. Stilts, Ground and ClearForces prepare the stilt checks. Tutorial is hooked
 * in through LevelScene.Extra so that level 1's scene holds the tutorial objects when it is built.
 */
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ControlTests : GameTest
{
    static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

    /// <summary>
    /// Fetches the StiltCode on the level's fella; each stilt test reads lift targets, torques and
    /// feet through it.
    /// </summary>
    static StiltCode Stilts(LevelScene s) => s.CL.Fella.GetComponent<StiltCode>();

    static void Ground(StiltCode sc)
    {
        // Registers a hit on both stilt feet; the push and landing checks call this before
        // expecting any torque or rumble.
        LevelTests.Hit(sc.Stilt_L_Foot.gameObject);
        LevelTests.Hit(sc.Stilt_R_Foot.gameObject);
    }

    /// <summary>
    /// Zeroes both stilt torques so that a following short run shows only the torque applied during
    /// that run.
    /// </summary>
    static void ClearForces(StiltCode sc) { sc.Stilt_L.torque = sc.Stilt_R.torque = Vector3.zero; }

    [Fact]
    public void KeysAndMouseLiftPushAndSwingTheStilts()
    {
        var s = LevelTests.Level(3);
        // The NoStrainPlz object is added before play starts; 0.1 s later the Audio_strain source
        // must be disabled.
        new GameObject("NoStrain").AddComponent<NoStrainPlz>();
        LevelTests.StartPlaying();
        Run(0.1f);
        Assert.False(GameObject.Find("Audio_strain").GetComponent<AudioSource>().enabled);
        var sc = Stilts(s);
        var hinges = s.CL.Fella.GetComponents<HingeJoint>();
        // Holding A sets the left lift target to 1. The first hinge is the left one: its anchor y
        // is above 0 after 0.1 s and higher again after 0.3 s, while the second hinge stays at 0.
        Host.Press(KeyCode.A);
        Run(0.1f);
        Assert.Equal(1f, sc.L_LiftTarget);
        float early = hinges[0].anchor.y;
        Run(0.2f);
        Assert.True(hinges[0].anchor.y > early && early > 0f);
        Assert.Equal(0f, hinges[1].anchor.y);
        Host.Release(KeyCode.A);
        Run(0.1f);
        Assert.Equal(0f, sc.L_LiftTarget);

        Ground(sc);
        ClearForces(sc);
        // With both feet grounded, a two-frame W hold gives negative x torque on both stilts, and
        // S gives positive torque on the left.
        Hold(KeyCode.W, Dt * 2);
        Assert.True(sc.Stilt_L.torque.x < 0 && sc.Stilt_R.torque.x < 0);
        ClearForces(sc);
        Hold(KeyCode.S, Dt * 2);
        Assert.True(sc.Stilt_L.torque.x > 0);

        Host.Press(KeyCode.Mouse1);
        Host.SetAxis("Mouse Y", 1f);
        // One frame passes before the torques are cleared, so the following three-frame check sees
        // only what the held button and axis keep applying.
        Run(Dt);
        ClearForces(sc);
        Run(Dt * 3);
        Assert.True(sc.Stilt_R.torque.x < 0);
        // After SaveInv(1) and reloading with Load(3), the same right button and Mouse Y input
        // gives the opposite sign of torque.
        s.Save.SaveInv(1);
        s.Save.Load(3);
        ClearForces(sc);
        Run(Dt * 3);
        Assert.True(sc.Stilt_R.torque.x > 0);
        Host.Release(KeyCode.Mouse1);
        Host.SetAxis("Mouse Y", 0f);

        // Ctrl+H is tapped with Control held; GUI.shown must list the overlay heading and the
        // Playing state on the next frame.
        Host.Press(KeyCode.LeftControl);
        Tap(KeyCode.H);
        Host.Release(KeyCode.LeftControl);
        Run(Dt);
        Assert.Contains("DEBUG INFO (Ctrl+H to toggle)", GUI.shown);
        Assert.Contains("Current state: Playing", GUI.shown);
    }

    [Fact]
    public void APadLiftsWithTheTriggersSwingsWithTheSticksAndVibratesOnLanding()
    {
        var s = LevelTests.Level(3);
        LevelTests.StartPlaying();
        var sc = Stilts(s);
        // InputManager.ActiveDevice is the simulated pad. Setting its values makes
        // Globals.IsGamepad true, and the Space tap at the end turns it false again.
        var pad = InputManager.ActiveDevice;
        pad.LeftTrigger.Set(1f);
        pad.LeftStickY.Set(1f);
        Run(0.2f);
        Assert.True(Globals.IsGamepad);
        Assert.Equal(1f, sc.L_LiftTarget);
        Assert.Equal(0f, sc.R_LiftTarget);
        var hinges = s.CL.Fella.GetComponents<HingeJoint>();
        // The lifted left hinge has its spring off, while the right one keeps its spring on.
        Assert.False(hinges[0].useSpring);
        Assert.True(hinges[1].useSpring);
        Assert.True(sc.Stilt_L.torque.x < 0);
        // A downward velocity of 5 before grounding gives a landing that must set the left motor
        // above 0.
        sc.Stilt_L.velocity = new Vector3(0, -5, 0);
        Ground(sc);
        Run(Dt);
        Assert.True(pad.LeftMotor > 0f);
        Tap(KeyCode.Space);
        Assert.False(Globals.IsGamepad);
    }

    [Fact]
    public void ABodyHitEndsTheAttemptUnlessItIsNoCollision()
    {
        var s = LevelTests.Level(3);
        LevelTests.StartPlaying();
        var sc = Stilts(s);
        // A hit tagged NoColl and an untagged hit given 17 after the tag both leave the state
        // Playing. A plain hit after moving the fella to (1,2,-3) loses the attempt, stores that
        // point as ColPoint and plays the first Oww clip once.
        LevelTests.Hit(s.CL.Fella, "NoColl");
        LevelTests.Hit(s.CL.Fella, "Untagged", 17);
        Run(0.1f);
        Assert.Equal(State.Playing, Globals.CurrentState);
        s.CL.Fella.transform.position = new Vector3(1, 2, -3);
        LevelTests.Hit(s.CL.Fella);
        Run(Dt);
        Assert.Equal(State.Lost, Globals.CurrentState);
        Assert.Equal(new Vector3(1, 2, -3), sc.ColPoint);
        Assert.Equal(1, sc.Audio_Oww[0].plays);
    }

    static Collider Trigger(string tag, params System.Type[] types)
    {
        // The object is named after its tag. BoxCollider is put ahead of the other types so it is
        // added first, and the returned collider is what the OnTriggerEnter messages carry.
        var go = new GameObject(tag, types.Prepend(typeof(BoxCollider)).ToArray()) { tag = tag };
        return go.GetComponent<BoxCollider>();
    }

    [Fact]
    public void TriggersEndTheAttemptMoveTheCameraPlaySoundAndThrowTheFella()
    {
        var s = LevelTests.Level(3);
        LevelTests.StartPlaying();
        var fella = s.CL.Fella;
        // The zone's first child is placed at local (4,5,6); entering the zone must hand that
        // local point to SmoothFollow as CamPos.
        var zone = Trigger("CamZone");
        new GameObject("CamPos").transform.SetParent(zone.transform);
        zone.transform.GetChild(0).localPosition = new Vector3(4, 5, 6);
        fella.SendMessage("OnTriggerEnter", zone);
        Run(5.5f);
        Assert.Equal(new Vector3(4, 5, 6), s.CamPivot.GetComponent<SmoothFollow>().CamPos);
        var sound = Trigger("AudioTrigger", typeof(AudioSource), typeof(AudioTrigger));
        sound.GetComponent<AudioTrigger>().Audios = new[] { new AudioClip() };
        // One frame runs after the AudioTrigger gets its clip, so its Start has run before the
        // trigger message arrives.
        Run(Dt);
        fella.SendMessage("OnTriggerEnter", sound);
        Assert.Equal(1, sound.GetComponent<AudioSource>().plays);
        // Entering a Car trigger loses the attempt, frees every rigidbody constraint and pushes
        // the fella up with a force of at least 400.
        var car = Trigger("Car", typeof(AudioSource));
        fella.SendMessage("OnTriggerEnter", car);
        Assert.Equal(State.Lost, Globals.CurrentState);
        Assert.Equal(RigidbodyConstraints.None, fella.GetComponent<Rigidbody>().constraints);
        Assert.True(fella.GetComponent<Rigidbody>().force.y >= 400);

        // Return restarts the level; the new fella entering a Death trigger loses and sets the
        // level's StopCam.
        Tap(KeyCode.Return);
        LevelTests.StartPlaying();
        s.CL.Fella.SendMessage("OnTriggerEnter", Trigger("Death"));
        Assert.Equal(State.Lost, Globals.CurrentState);
        Assert.True(s.CL.StopCam);
    }

    [Fact]
    public void TheStiltFootPlaysItsGroundSound()
    {
        var s = LevelTests.Level(3);
        LevelTests.StartPlaying();
        var foot = Stilts(s).Stilt_L_Foot.GetComponent<CollisionStiltSound>();
        Run(0.2f);
        // The foot is hit after 0.2 s with 13 passed after the tag. It must report Colliding and
        // play its second clip once; an OnCollisionExit message clears Colliding.
        LevelTests.Hit(foot.gameObject, "Untagged", 13);
        Assert.True(foot.Colliding);
        Assert.Equal(1, foot.Audios[1].plays);
        foot.SendMessage("OnCollisionExit", new Collision());
        Assert.False(foot.Colliding);
    }

    [Fact]
    public void CamerasMoveAndTurnTowardTheirTargets()
    {
        var s = LevelTests.Level(3);
        var follow = s.CamPivot.GetComponent<SmoothFollow>();
        var cam = s.CamPivot.transform.GetChild(0);
        LevelTests.StartPlaying();
        Run(6f);
        // After 6 s of play the pivot is within 0.5 of the fella and the camera's field of view is
        // 50.
        Assert.True(Vector3.Distance(s.CamPivot.transform.position, s.CL.Fella.transform.position) < 0.5f);
        Assert.Equal(50f, cam.GetComponent<Camera>().fieldOfView);
        // NewCamPos sets the camera's local target and ResetCam returns it to CamPosDefault. 5 s
        // is enough in each case to settle within 0.01.
        follow.NewCamPos(new Vector3(1, 1, 1));
        Run(5f);
        Assert.True(Vector3.Distance(cam.localPosition, new Vector3(1, 1, 1)) < 0.01f);
        follow.ResetCam();
        Run(5f);
        Assert.True(Vector3.Distance(cam.localPosition, follow.CamPosDefault) < 0.01f);
        var toLook = s.CL.Fella.transform.GetChild(3).position - cam.position;
        // A dot product above 0.99 means the camera faces the fella's fourth child within about 8
        // degrees, since acos(0.99) is about 8.1.
        Assert.True(Dot(cam.forward, toLook.normalized) > 0.99f);

        var look = new GameObject("Look").AddComponent<MouseLook>();
        var turned = new GameObject("Turned").transform;
        turned.eulerAngles = new Vector3(0, 90, 0);
        look.transform.SetParent(turned, false);
        // The MouseLook sits under a parent yawed 90 degrees. One frame of Mouse X at 0.5 must
        // give a local yaw of 50, so the world yaw is 90 + 50 = 140, checked to one decimal place.
        Host.SetAxis("Mouse X", 0.5f);
        Run(Dt);
        Host.SetAxis("Mouse X", 0f);
        Assert.Equal(50f, look.transform.localEulerAngles.y, 1);
        Assert.Equal(140f, look.transform.eulerAngles.y, 1);

        var target = new GameObject("Target").transform;
        target.position = new Vector3(7, 8, 9);
        var axis = new GameObject("Axis").AddComponent<FollowAxis>();
        axis.target = target; axis.X = true;
        var edCam = new GameObject("EdCam").AddComponent<LvlEdCam>();
        edCam.LookTarget = target; edCam.MoveTarget = new GameObject("Move").transform;
        edCam.MoveTarget.position = new Vector3(0, 8, 0);
        Run(4f);
        // With only X set, FollowAxis copies the target's x, so (7,8,9) gives (7,0,0) for an
        // object that started at the origin. After 4 s the editor camera reaches its move target
        // and faces its look target.
        Assert.Equal(new Vector3(7, 0, 0), axis.transform.position);
        Assert.True(Vector3.Distance(edCam.transform.position, new Vector3(0, 8, 0)) < 0.01f);
        Assert.True(Dot(edCam.transform.forward, (target.position - edCam.transform.position).normalized) > 0.99f);
    }

    [Fact]
    public void TheFirstPersonCameraFollowsTheHeadAndLooksDownOrForward()
    {
        var s = LevelTests.Level(3);
        var head = GameObject.Find("Guy-Head");
        // FPCamCode runs its first 0.1 s while the head is inactive, and GameObject.Find skips
        // inactive objects. After the head is reactivated, the rig must still reach it within
        // 0.01.
        head.SetActive(false);
        var fp = new GameObject("FPCam").AddComponent<FPCamCode>();
        var cam = new GameObject("Cam").transform; cam.SetParent(fp.transform);
        var down = new GameObject("Down").transform; down.SetParent(fp.transform); down.localEulerAngles = new Vector3(60, 0, 0);
        var fwd = new GameObject("Fwd").transform; fwd.SetParent(fp.transform);
        Run(0.1f);
        head.SetActive(true);
        LevelTests.StartPlaying();
        Run(2f);
        Assert.True(Vector3.Distance(fp.transform.position, GameObject.Find("Guy-Head").transform.position) < 0.01f);
        // While playing, the camera takes the Down child's 60-degree pitch. After Space it must
        // level out, and because localEulerAngles wraps, a level pitch may read just under 360.
        Assert.Equal(60f, cam.localEulerAngles.x, 0);
        Host.Press(KeyCode.Space);
        Run(2f);
        Assert.True(cam.localEulerAngles.x < 1f || cam.localEulerAngles.x > 359f);
    }

    /// <summary>
    /// Makes n inactive objects named with the index appended, such as "GPUp0" to "GPUp6" for n =
    /// 7.
    /// </summary>
    static GameObject[] Texts(string name, int n) => Enumerable.Range(0, n).Select(i => { var g = new GameObject(name + i); g.SetActive(false); return g; }).ToArray();

    /// <summary>The tutorial's objects on level 1, as its scene holds them.</summary>
    static void Tutorial(int index)
    {
        // LevelScene.Extra passes the level index, so every other level is built without these
        // objects.
        if (index != 1) return;
        foreach (var n in new[] { "Section-Gamepad", "Section-Keyboard" }) new GameObject(n);
        foreach (var n in new[] { "Beep1", "Beep2" }) new GameObject(n, typeof(AudioSource));
        var kb = new GameObject("KB");
        foreach (var n in new[] { "Mouse", "LMB", "RMB", "Key_W", "Key_A", "Key_S", "Key_D", "Stilt-L-MKB", "Stilt-R-MKB" })
            new GameObject(n).transform.SetParent(kb.transform);
        var gp = new GameObject("GP");
        foreach (var n in new[] { "Gamepad", "L-Stick", "LT", "R-Stick", "RT" })
            new GameObject(n, typeof(MeshRenderer)).transform.SetParent(gp.transform);
        new GameObject("LStilt").transform.SetParent(GameObject.Find("L-Stick").transform);
        new GameObject("RStilt").transform.SetParent(GameObject.Find("R-Stick").transform);
        var tut = new GameObject("Tutorial", typeof(AudioSource)).AddComponent<Lvl01code>();
        tut.TutorialScene_KB = kb; tut.TutorialScene_Gamepad = gp;
        tut.StartLine = new GameObject("StartLine");
        // The gamepad tutorial has 7 steps of text and the keyboard one has 9.
        tut.GP_TutTextUp = Texts("GPUp", 7); tut.GP_TutTextDown = Texts("GPDown", 7);
        tut.KB_TutTextUp = Texts("KBUp", 9); tut.KB_TutTextDown = Texts("KBDown", 9);
    }

    /// <summary>
    /// Returns the index of the first active "up" text, or -1 when none is shown.
    /// </summary>
    static int Step(Lvl01code t, bool pad) => (pad ? t.GP_TutTextUp : t.KB_TutTextUp).ToList().FindIndex(g => g.activeSelf);

    [Fact]
    public void TheKeyboardTutorialWaitsForAllItsInputsAndThenStartsTheLevel()
    {
        // Extra is set before Level(1) so the tutorial objects exist when the scene is built.
        LevelScene.Extra = Tutorial;
        LevelTests.Level(1);
        var t = Host.All<Lvl01code>().Single();
        // While the tutorial runs the state is Other, and with no pad input only the keyboard
        // section is shown.
        Assert.Equal(State.Other, Globals.CurrentState);
        Assert.True(t.TutorialScene_KB.activeSelf);
        Assert.False(t.TutorialScene_Gamepad.activeSelf);
        Tap(KeyCode.Space);
        Assert.Equal(1, Step(t, false));
        // Holding both mouse buttons for 2 s alone does not advance past step 1, while Beep1 plays
        // three times. Mouse Y for 1.2 s with the buttons still held reaches step 2 and a fourth
        // beep.
        Host.Press(KeyCode.Mouse0);
        Host.Press(KeyCode.Mouse1);
        Run(2f);
        Assert.Equal(1, Step(t, false));
        var beep = GameObject.Find("Beep1").GetComponent<AudioSource>();
        Assert.Equal(3, beep.plays);
        Host.SetAxis("Mouse Y", 1f);
        Run(1.2f);
        Host.SetAxis("Mouse Y", 0f);
        Host.Release(KeyCode.Mouse0);
        Host.Release(KeyCode.Mouse1);
        Assert.Equal(2, Step(t, false));
        Assert.Equal(4, beep.plays);
        // Tapping W, S, A and D, waiting, then tapping Space reaches step 4. Mouse taps and then A
        // and D reach step 6. A and D held with Mouse Y, then W and S, reach step 8.
        Tap(KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D);
        Run(1.2f);
        Tap(KeyCode.Space);
        Assert.Equal(4, Step(t, false));
        Tap(KeyCode.Mouse0, KeyCode.Mouse1);
        Run(1.2f);
        Tap(KeyCode.A, KeyCode.D);
        Run(1.2f);
        Assert.Equal(6, Step(t, false));
        Host.Press(KeyCode.A);
        Host.Press(KeyCode.D);
        Host.SetAxis("Mouse Y", 1f);
        Run(1.2f);
        Host.SetAxis("Mouse Y", 0f);
        Host.Release(KeyCode.A);
        Host.Release(KeyCode.D);
        Tap(KeyCode.W, KeyCode.S);
        Run(1.2f);
        Assert.Equal(8, Step(t, false));
        Tap(KeyCode.Space);
        // The last Space ends the tutorial: the level enters Intro with no attempts counted and
        // the keyboard section hidden.
        Assert.Equal(State.Intro, Globals.CurrentState);
        Assert.Equal(0, LevelScene.Current.CL.attempts);
        Assert.False(t.TutorialScene_KB.activeSelf);
    }

    [Fact]
    public void TheGamepadTutorialAdvancesOnThePadLeavesAndSkips()
    {
        LevelScene.Extra = Tutorial;
        LevelTests.Level(1);
        // IsGamepad is set and level 1 is loaded again, so the rebuilt tutorial opens its gamepad
        // section.
        Globals.IsGamepad = true;
        var s = LevelScene.Current;
        Host.Load(1);
        var t = Host.All<Lvl01code>().Single();
        Run(0.1f);
        Assert.True(t.TutorialScene_Gamepad.activeSelf);
        var pad = InputManager.ActiveDevice;
        // Action1 is pressed for one frame and released to reach step 1; holding both triggers for
        // 1.2 s reaches step 2.
        pad.Action1.Set(1); Run(Dt); pad.Action1.Set(0); Run(Dt);
        Assert.Equal(1, Step(t, true));
        pad.LeftTrigger.Set(1); pad.RightTrigger.Set(1);
        Run(1.2f);
        Assert.Equal(2, Step(t, true));
        // Holding L for 1.2 s reloads level 1: the active scene is still 1, but the tutorial is a
        // new instance.
        Host.Press(KeyCode.L);
        Run(1.2f);
        Host.Release(KeyCode.L);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotSame(t, Host.All<Lvl01code>().Single());
        // Action4 skips the tutorial straight to Intro.
        pad.Action4.Set(1);
        Run(Dt);
        Assert.Equal(State.Intro, Globals.CurrentState);
    }
}
