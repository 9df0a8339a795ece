/*
 * Loads level 6 under each special mode and under a theme. A scene hook adds tagged camera-zone,
 * wind, water and crate objects and, when asked, a settings object for the mode. The tests then
 * check which of those objects the level removes, changes or keeps, and how the camera, finish and
 * stilts change. Start registers the rocket and first-person camera prefabs that the modes spawn,
 * before the level loads. Removed objects are checked with == null, which for Unity objects also
 * holds once they are destroyed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SpecialModeTests : GameTest
{
    const int Lvl = 6;
    /// <summary>
    /// Filled by the Scene hook when level 6 loads and read by the tests afterwards.
    /// </summary>
    GameObject zone, wind, water, crate, extra, geoChild;

    static GameObject Obj(string name, string tag = "Untagged", Transform parent = null, params System.Type[] types)
    {
        var go = new GameObject(name, types) { tag = tag };
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>The level's tagged zones, and its settings object for the mode when the level has one.</summary>
    void Scene(string geo)
    {
        // Runs on every level load but builds only for level 6. The settings object gets an
        // inactive child, and its component lists the crate to disable or make non-colliding.
        LevelScene.Extra = i =>
        {
            if (i != Lvl) return;
            zone = Obj("CamZone", "CamZone");
            wind = Obj("Wind", "Wind");
            water = Obj("Water", "Water", null, typeof(BoxCollider));
            crate = Obj("Crate");
            extra = Obj("Extra");
            extra.SetActive(false);
            if (geo == null) return;
            var g = Obj(geo);
            geoChild = Obj("Geo", "Untagged", g.transform);
            geoChild.SetActive(false);
            if (geo == "RocketGeo")
            {
                var r = g.AddComponent<RocketLvlCode>();
                r.DisableCamZones = true; r.CamAngle = new Vector3(1, 2, 3); r.DisableObjs = new[] { crate };
            }
            if (geo == "FVGeo")
            {
                var f = g.AddComponent<FVLvlCode>();
                f.SunAngle = new Vector3(30, 0, 0); f.LookAngle = new Vector3(5, 0, 0); f.LookPos = new Vector3(0, 1, 0);
                f.DisableObjs = new[] { crate }; f.EnableObjs = new[] { extra };
            }
            if (geo == "FellaGeo")
            {
                var f = g.AddComponent<FellaLvlCode>();
                f.DisableCamZones = true; f.CamAngle = new Vector3(0, 9, -9); f.NoCollObjs = new[] { crate };
            }
        };
    }

    /// <summary>
    /// The rocket's parts are made in a fixed order: 0 plain, 1 particles, 2 light, 3 and 4 audio.
    /// The tests find the light at child 2 and the last audio source at child 4.
    /// </summary>
    static LevelScene Start(int mode) => LevelTests.Level(Lvl, () =>
    {
        Globals.SpecialModeInt = mode;
        Host.Prefab(() =>
        {
            var rocket = Host.Asset("StiltRocket", new GameObject("StiltRocket"));
            foreach (var t in new[] { typeof(Transform), typeof(ParticleSystem), typeof(Light), typeof(AudioSource), typeof(AudioSource) })
                new GameObject("Part", t == typeof(Transform) ? new System.Type[0] : new[] { t }).transform.SetParent(rocket.transform);
            var fp = Host.Asset("FPCam", new GameObject("FPCam"));
            foreach (var n in new[] { "Cam", "Down", "Fwd" }) new GameObject(n).transform.SetParent(fp.transform);
            fp.AddComponent<FPCamCode>();
            return true;
        });
    });

    [Fact]
    public void RocketsApplyTheLevelSettingsAndMountOnBothStilts()
    {
        // With leaderboards on, the level shows a rockets board named after level 6.
        PlayerPrefs.SetInt("Options_Leaderboards", 1);
        Scene("RocketGeo");
        var s = Start(1);
        Assert.True(geoChild.activeSelf);
        Assert.True(zone == null && wind == null && crate == null);
        var follow = s.CamPivot.GetComponent<SmoothFollow>();
        // CamAngle becomes the follow camera's default position.
        Assert.Equal(new Vector3(1, 2, 3), follow.CamPosDefault);
        Assert.Equal(55f, follow.FOVPlay);
        Assert.Equal(1000f, s.CL.MaxVelocity);
        Assert.Equal("Rockets_Level6", s.Leaderboard.shownBoard);
        var sc = s.CL.Fella.GetComponent<StiltCode>();
        var rocket = sc.Stilt_L.transform.Find("StiltRocket(Clone)");
        Assert.True(rocket != null && sc.Stilt_R.transform.Find("StiltRocket(Clone)") != null);
        Assert.False(rocket.GetChild(4).gameObject.activeSelf);
        LevelTests.StartPlaying();
        sc = s.CL.Fella.GetComponent<StiltCode>();
        rocket = sc.Stilt_L.transform.Find("StiltRocket(Clone)");
        // Holding A for 0.3 s brightens the left rocket's light above 1 and gives the left stilt
        // an upward force.
        Host.Press(KeyCode.A);
        Run(0.3f);
        Assert.True(rocket.GetChild(2).GetComponent<Light>().intensity > 1f);
        Assert.True(sc.Stilt_L.force.y > 0);
    }

    [Fact]
    public void WithoutItsSettingsObjectRocketsOnlyRemoveTheWind()
    {
        // With no settings object only the wind goes, and the zone and crate stay.
        Scene(null);
        Start(1);
        Assert.True(wind == null);
        Assert.True(zone != null && crate != null);
    }

    [Fact]
    public void FirstPersonSwapsTheCameraAndAppliesTheLevelView()
    {
        Scene("FVGeo");
        var s = Start(2);
        // The level's own camera and listener are turned off, and the spawned first-person camera
        // takes over.
        var cam = s.CamPivot.transform.GetChild(0);
        Assert.False(cam.GetComponent<Camera>().enabled);
        Assert.False(cam.GetComponent<AudioListener>().enabled);
        Assert.True(GameObject.Find("FPCam(Clone)") != null);
        Assert.Equal(30f, GameObject.Find("SunPivot").transform.eulerAngles.x, 1);
        Assert.Equal(new Vector3(5, 0, 0), s.CL.FVOffsetRot);
        Assert.True(crate == null && extra.activeSelf);
        LevelTests.StartPlaying();
        // The first prompt is up 0.5 s into play, is gone 5 s later, and is then marked as seen in
        // Globals.prompts[1].
        Run(0.5f);
        Assert.True(GameObject.Find("UI_prompts").transform.GetChild(0).gameObject.activeSelf);
        Run(5f);
        Assert.False(GameObject.Find("UI_prompts").transform.GetChild(0).gameObject.activeSelf);
        Assert.True(Globals.prompts[1]);
    }

    [Fact]
    public void NoStiltsLowersTheFinishAndTurnsOffTheWater()
    {
        Scene("FellaGeo");
        var s = Start(3);
        // Without stilts the finish sits at local y -1.8, the water's collider is off, and the
        // crate listed in NoCollObjs moves to layer 17.
        Assert.Equal(-1.8f, s.Finish.transform.localPosition.y, 3);
        Assert.False(water.GetComponent<BoxCollider>().enabled);
        Assert.Equal(17, crate.layer);
        Assert.True(zone == null);
        Assert.Equal(45f, s.CamPivot.GetComponent<SmoothFollow>().FOVPlay);
        LevelTests.StartPlaying();
        // Once playing, the stilt mesh is hidden and its collider is 0.85 high.
        Run(0.1f);
        Assert.False(GameObject.Find("Stilt-L-gfx").GetComponent<MeshRenderer>().enabled);
        Assert.Equal(0.85f, GameObject.Find("StiltColl-L").GetComponent<CapsuleCollider>().height);
    }

    [Fact]
    public void TheHalloweenThemeDarkensTheSunAndShowsItsExtras()
    {
        Scene(null);
        // The theme is set before the level loads, and mode 0 leaves the theme as the only change
        // to the scene.
        Globals.SpecialTheme = "Halloween";
        var s = Start(0);
        Assert.Equal(0f, GameObject.Find("Sun-Realtime").GetComponent<Light>().intensity);
        Assert.True(GameObject.Find("Start3") != null && GameObject.Find("Start4") != null);
        // The bats spawn at the camera pivot with a running particle system. The theme's audio
        // plays once and the finish's child 11 is shown.
        var bats = GameObject.Find("Bats(Clone)");
        Assert.Equal(s.CamPivot.transform.position, bats.transform.position);
        Assert.True(bats.transform.GetChild(1).GetComponent<ParticleSystem>().main.startLifetime.constant > 0);
        Assert.Equal(1, GameObject.Find("Audio_Halloween").GetComponent<AudioSource>().plays);
        Assert.True(s.Finish.transform.GetChild(11).gameObject.activeSelf);
    }
}
