/*
 * Drives the level editor through simulated input. Open loads build index 43 with EditorScene
 * hooked in as LevelScene.Extra, so the scene gains an editor prefab, a crate copied from its
 * first catalogue prefab, and a prop. Open also installs a Host.Physics callback that sends
 * OnTriggerStay to the cursor while it is within one unit of the crate, which lets the tests pick
 * objects without real trigger overlap. The tests then tap and hold keys through GameTest's
 * helpers and check the editor's state, the HUD texts, and the objects it spawns, moves or
 * deletes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

public class EditorTests : GameTest
{
    /// <summary>
    /// Build index of the editor level; EditorScene adds its objects only when the scene being
    /// built has this index.
    /// </summary>
    const int Editor = 43;
    GameObject crate;
    LvlEd ed;

    /// <summary>The level editor scene's own objects: the editor prefab, an editable crate and a prop.</summary>
    void EditorScene(int index)
    {
        // LevelScene.Build calls Extra for every level it builds, passing the active build index,
        // so any other index must return at once.
        if (index != Editor) return;
        var cl = LevelScene.Current.CL;
        // The prefab's child order matters: Cursor is child 0, which the Cursor property reads.
        // Selection is 1, EdCam is 2 and HUD is 3, which the first test reads as GetChild(2) and
        // GetChild(3); the two camera points follow as 4 and 5.
        cl.LevelEdPrefab = Host.Prefab(() =>
        {
            var root = new GameObject("LevelEd");
            var cursor = new GameObject("Cursor", typeof(BoxCollider));
            cursor.transform.SetParent(root.transform);
            var sel = new GameObject("Selection", typeof(MeshRenderer));
            sel.transform.SetParent(root.transform);
            cursor.AddComponent<LvlEdCursor>().Selection = sel;
            var cam = new GameObject("EdCam", typeof(PostProcessingBehaviour));
            cam.transform.SetParent(root.transform);
            cam.GetComponent<PostProcessingBehaviour>().profile = MenuScene.Profile;
            var canvas = new GameObject("HUD");
            canvas.transform.SetParent(root.transform);
            // HUD children are looked up by name. A null type gives an empty component array, so
            // Catalogue, UI_Main and UI_Obj are bare objects.
            foreach (var (n, t) in new[] { ("AddObjImg", typeof(Image)), ("CtrlText", typeof(Text)), ("ObjText", typeof(Text)), ("Catalogue", null),
                         ("UI_Main", null), ("UI_Obj", null), ("EdGrid", typeof(MeshRenderer)), ("Audio_Click", typeof(AudioSource)),
                         ("Audio_Delete", typeof(AudioSource)), ("Audio_Spawn", typeof(AudioSource)) })
                new GameObject(n, t == null ? new System.Type[0] : new[] { t }).transform.SetParent(canvas.transform);
            // Name is UI_Obj's only child, so the first test can read the picked object's name
            // back as GetChild(0).
            new GameObject("Name", typeof(Text)).transform.SetParent(canvas.transform.Find("UI_Obj"));
            var points = new[] { new GameObject("CamPoint0").transform, new GameObject("CamPoint1").transform };
            foreach (var p in points) p.SetParent(root.transform);
            var edCam = cam.AddComponent<LvlEdCam>();
            edCam.LookTarget = cursor.transform;
            var lvlEd = root.AddComponent<LvlEd>();
            lvlEd.EdState = "Main";
            lvlEd.axis = 1;
            lvlEd.CamPoint = points;
            // Three catalogue prefabs tagged LEO, each with a LvlEdObj. The tests check their Name
            // and Icon sprite name after cycling with X and Z; index 0 is the Crate.
            lvlEd.Prefabs = new[] { "Crate", "Plank", "Ramp" }.Select(n =>
            {
                var p = new GameObject(n, typeof(BoxCollider)) { tag = "LEO" };
                var o = p.AddComponent<LvlEdObj>();
                o.Name = n; o.Icon = new Sprite { name = n + "Icon" };
                return p;
            }).ToArray();
            return root;
        });
        // The crate placed in the level is a copy of catalogue entry 0 with its collider off, and
        // the first test expects opening the editor to enable it. Its name drops Unity's (Clone)
        // suffix, so Find("Crate(Clone)") in the catalogue test matches only a newly spawned
        // crate.
        crate = Object.Instantiate(cl.LevelEdPrefab.GetComponent<LvlEd>().Prefabs[0]);
        crate.name = "Crate";
        crate.GetComponent<BoxCollider>().enabled = false;
        crate.transform.position = new Vector3(0, 3, -6);
        var prop = new GameObject("Log", typeof(Rigidbody)) { tag = "Reset" };
        prop.AddComponent<ResetCode>();
    }

    /// <summary>
    /// The cursor is the editor's first child, as built in EditorScene.
    /// </summary>
    GameObject Cursor => ed.transform.GetChild(0).gameObject;

    /// <summary>
    /// Extra is set before Level so the editor objects are built with the scene. The 0.1 s run
    /// gives the editor time to start, and Single fails the test unless exactly one LvlEd exists.
    /// </summary>
    void Open()
    {
        LevelScene.Extra = EditorScene;
        LevelTests.Level(Editor);
        Run(0.1f);
        ed = Host.All<LvlEd>().Single();
        // The physics engine: the cursor's trigger stays on the crate while they overlap.
        Host.Physics = () =>
        {
            // The null checks keep the callback harmless once the crate is deleted or the editor
            // is destroyed on entering play. One unit covers the offset used below: (0, 2.9, -6.2)
            // against (0, 3, -6) is about 0.22 apart.
            if (crate != null && ed != null && Vector3.Distance(Cursor.transform.position, crate.transform.position) < 1f)
                Cursor.SendMessage("OnTriggerStay", crate.GetComponent<BoxCollider>());
        };
    }

    [Fact]
    public void TheEditorPicksMovesTurnsSpawnsDeletesAndPlaysTheLevel()
    {
        Open();
        // The editor camera is expected to start heading to CamPoint[0], with no Player in the
        // scene yet.
        Assert.Same(ed.CamPoint[0], ed.transform.GetChild(2).GetComponent<LvlEdCam>().MoveTarget);
        Assert.Equal(Mode.LevelEditor, Globals.CurrentMode);
        Assert.Equal(State.Editor, Globals.CurrentState);
        Assert.True(GameObject.FindGameObjectWithTag("Player") == null);
        Assert.True(crate.GetComponent<BoxCollider>().enabled);
        Assert.Equal("Crate", GameObject.Find("ObjText").GetComponent<Text>().text);

        // This puts the cursor about 0.22 units from the crate, inside the one-unit overlap, so
        // the next frame's OnTriggerStay makes the crate the cursor's obj.
        Cursor.transform.position = new Vector3(0, 2.9f, -6.2f);
        Run(Dt);
        Assert.Same(crate, Cursor.GetComponent<LvlEdCursor>().obj);
        Tap(KeyCode.Mouse0);
        Assert.Equal("Crate", GameObject.Find("UI_Obj").transform.GetChild(0).GetComponent<Text>().text);
        Hold(KeyCode.D, 0.3f);
        Hold(KeyCode.W, 0.1f);
        // Moves are expected to snap to a half-unit grid: each coordinate times two is whole (for
        // example, 3.5 * 2 = 7), and z equals the cursor's z rounded to the nearest half.
        var p = crate.transform.position;
        Assert.True(p.z > -6f && p.y > 3f);
        foreach (var c in new[] { p.x, p.y, p.z }) Assert.Equal(0f, c * 2 % 1f, 3);
        Assert.Equal(Mathf.Round(Cursor.transform.position.z * 2) / 2, p.z);
        // Holding E for 0.5 s is expected to leave a 20 degree tilt about x.
        Hold(KeyCode.E, 0.5f);
        Assert.Equal(20f, crate.transform.eulerAngles.x, 1);
        Tap(KeyCode.Mouse0);
        Assert.True(GameObject.Find("UI_Main") != null);

        // Three X presses from Crate are expected to end on Ramp, the last prefab, rather than
        // wrap back to Crate. Z then steps back one, to Plank.
        Tap(KeyCode.X, KeyCode.X, KeyCode.X);
        Assert.Equal("Ramp", GameObject.Find("ObjText").GetComponent<Text>().text);
        Assert.Equal("RampIcon", GameObject.Find("AddObjImg").GetComponent<Image>().sprite.name);
        Tap(KeyCode.Z);
        Assert.Equal("Plank", GameObject.Find("ObjText").GetComponent<Text>().text);
        // A right click is expected to spawn the selected prefab as Plank(Clone), snapped in z
        // like a move.
        Tap(KeyCode.Mouse1);
        var plank = GameObject.Find("Plank(Clone)");
        Assert.True(plank != null);
        Assert.Equal(Mathf.Round(Cursor.transform.position.z * 2) / 2, plank.transform.position.z);

        // Putting the cursor back on the crate makes it the picked object for the middle click,
        // which deletes it; a destroyed Unity object compares equal to null.
        Cursor.transform.position = crate.transform.position;
        Run(Dt);
        Tap(KeyCode.Mouse2);
        Assert.True(crate == null);
        // H is expected to hide the HUD, which is child 3.
        Tap(KeyCode.H);
        Assert.False(ed.transform.GetChild(3).gameObject.activeSelf);

        // Return is expected to destroy the editor, turn off the spawned plank's collider and put
        // a Player at the start line. Escape then brings back the editor state.
        Tap(KeyCode.Return);
        Assert.True(ed == null);
        Assert.False(plank.GetComponent<BoxCollider>().enabled);
        Assert.Equal(State.Startline, Globals.CurrentState);
        Assert.True(GameObject.FindGameObjectWithTag("Player") != null);
        Tap(KeyCode.Escape);
        Assert.Equal(State.Editor, Globals.CurrentState);
    }

    [Fact]
    public void ALongRightPressOpensTheCatalogueWithoutSpawning()
    {
        Open();
        // A 0.7 s right press counts as long: it is expected to switch EdState to Catalogue
        // without spawning a crate, and Delete goes back to Main.
        Hold(KeyCode.Mouse1, 0.7f);
        Run(Dt);
        Assert.Equal("Catalogue", ed.EdState);
        Assert.True(GameObject.Find("Catalogue") != null);
        Assert.True(GameObject.Find("Crate(Clone)") == null);
        Tap(KeyCode.Delete);
        Assert.Equal("Main", ed.EdState);
    }

    [Fact]
    public void TheRotationWrapsAtZeroAnd360()
    {
        Open();
        Cursor.transform.position = crate.transform.position;
        Run(Dt);
        Tap(KeyCode.Mouse0);
        // RotValX is private, so reflection reads it after each frame.
        var rotX = typeof(LvlEd).GetField("RotValX", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var seen = new System.Collections.Generic.List<float>();
        void HoldAndWatch(KeyCode key, float seconds)
        {
            Host.Press(key);
            for (float t = 0; t < seconds; t += Dt)
            {
                Run(Dt);
                var v = (float)rotX.GetValue(ed);
                // Only changes are recorded, so seen holds the sequence of distinct angles while Q
                // and then E are held.
                if (seen.Count == 0 || seen[seen.Count - 1] != v) seen.Add(v);
            }
            Host.Release(key);
            Run(Dt);
        }
        HoldAndWatch(KeyCode.Q, 0.3f);
        HoldAndWatch(KeyCode.E, 0.8f);
        // Starting at 360, Q steps down by 10 per change to 340. E then climbs back through 360,
        // jumps to 0 and goes on to 10.
        Assert.Equal(new[] { 360f, 350f, 340f, 350f, 360f, 0f, 10f }, seen.Take(7));
    }
}
