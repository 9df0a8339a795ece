/*
 * Tests level props, hazards and effects inside level 5. Each test gives Play a build callback,
 * which LevelScene.Extra runs only while that level is built, so the props exist before play
 * starts. Props are driven by sending OnTriggerEnter, OnTriggerStay or OnCollisionEnter straight
 * to them, using colliders from the fella's body parts or from fresh crates, and by stepping time
 * with Run, Tap and Hold. Assertions then read states, save data, rigidbody force and torque,
 * audio plays, particle rates and materials. Field s holds the scene from the latest Play, and
 * Part and Stilt read it, so both need Play to have run first.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

public class PropTests : GameTest
{
    /// <summary>
    /// The only level these tests play; Play's builder does nothing for any other index.
    /// </summary>
    const int Lvl = 5;
    LevelScene s;

    /// <summary>
    /// Creates an object with the given components and parents it with SetParent(parent, false); a
    /// null parent leaves it unparented.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>A prop that the level puts back each attempt: tagged Reset, with ResetCode and a body.</summary>
    static GameObject Prop(string name, Vector3 at, params Type[] types)
    {
        var go = new GameObject(name, new[] { typeof(ResetCode), typeof(Rigidbody) }.Concat(types).ToArray()) { tag = "Reset" };
        go.transform.position = at;
        return go;
    }

    /// <summary>
    /// Searches every collider under the fella, inactive ones included, and returns the first with
    /// the given name; First throws if none matches.
    /// </summary>
    Collider Part(string name) => s.CL.Fella.GetComponentsInChildren<Collider>(true).First(c => c.name == name);
    /// <summary>
    /// Second child of the fella; the tests read its ConfigurableJoint and look for the stilt
    /// extension among its children.
    /// </summary>
    GameObject Stilt => s.CL.Fella.transform.GetChild(1).gameObject;

    /// <summary>
    /// Sends OnTriggerEnter to the prop directly with the given collider, so no physics overlap is
    /// needed.
    /// </summary>
    static void Touch(GameObject prop, Collider by) => prop.SendMessage("OnTriggerEnter", by);

    /// <summary>
    /// Builds a collision carrying one contact and the object's collider, adding a BoxCollider when
    /// GetComponent finds none, and sends it to OnCollisionEnter.
    /// </summary>
    static void Bump(GameObject prop, GameObject by) =>
        prop.SendMessage("OnCollisionEnter", new Collision { collider = by.GetComponent<Collider>() ?? by.AddComponent<BoxCollider>(), contacts = new[] { new ContactPoint() } });

    /// <summary>
    /// A new crate with a BoxCollider and the given tag, Untagged by default; used as a collider
    /// that is not the fella's.
    /// </summary>
    static Collider Other(string tag = "Untagged") => new GameObject("Crate", typeof(BoxCollider)) { tag = tag }.GetComponent<BoxCollider>();

    /// <summary>
    /// Registers the builder, loads level Lvl into s and starts playing. The builder runs during
    /// loading, so the locals it fills are set before the test's assertions.
    /// </summary>
    void Play(Action build)
    {
        LevelScene.Extra = i => { if (i == Lvl) build(); };
        s = LevelTests.Level(Lvl);
        LevelTests.StartPlaying();
    }

    /// <summary>A hat slot placed as on the fella's model: head and ear colliders around it.</summary>
    static GetDressed HatSlot()
    {
        // Body holds Head, and Head holds the Hat slot and Ear, each body part with a
        // CapsuleCollider. All six slot items are the Tophat resource, so indexes 0 to 5 all equip
        // a top hat.
        var head = Obj("Head", Obj("Body", null, typeof(CapsuleCollider)).transform, typeof(CapsuleCollider));
        var slot = Obj("Hat", head.transform).AddComponent<GetDressed>();
        Obj("Ear", head.transform, typeof(CapsuleCollider));
        slot.Items = Enumerable.Repeat((GameObject)Resources.Load("Clothes/Hats/Tophat"), 6).ToArray();
        return slot;
    }

    [Fact]
    public void PropsActOnTheirCueAndArePutBackAtTheNextAttempt()
    {
        GameObject catapult = null, saw = null, bridge = null, platform = null, tree = null, laser = null, gift = null;
        GetDressed hatSlot = null;
        // The bowler prefab's builder also registers an ExtraStiltLength asset with a mesh child,
        // and gives the bowler clothing info for item 105 in the Hat category.
        var bowler = Host.Prefab(() =>
        {
            Obj("Mesh", Host.Asset("ExtraStiltLength", Obj("ExtraStiltLength")).transform, typeof(MeshRenderer));
            var info = Obj("Bowler", null, typeof(ClothingInfo)).GetComponent<ClothingInfo>();
            info.ItemNum = 105; info.Cat = "Hat";
            return info.gameObject;
        });
        var cape = Host.Prefab(() => Obj("Cape"));
        Play(() =>
        {
            catapult = Prop("Catapult", new Vector3(0, 0, -10), typeof(Catapult));
            var c = catapult.GetComponent<Catapult>();
            c.ClockHand = Obj("Hand", catapult.transform);
            c.plankstopper = Obj("Stopper", catapult.transform);
            c.Audio_tick = Obj("Tick", catapult.transform, typeof(AudioSource)).GetComponent<AudioSource>();
            c.Audio_ding = Obj("Ding", catapult.transform, typeof(AudioSource)).GetComponent<AudioSource>();
            // A countdown from 1 at speed 10 is short enough to ding within the 1.3 seconds run
            // below.
            c.countdownfrom = 1f; c.countdownspeed = 10f;
            saw = Prop("Saw", new Vector3(0, 0, -60), typeof(MoveCode));
            saw.GetComponent<MoveCode>().Move = Vector3.up;
            bridge = Prop("Bridge", new Vector3(0, 0, -20), typeof(CollapsingBridge), typeof(AudioSource));
            // The bridge starts kinematic; a stilt bump is expected to drop it within its
            // 0.5-second crumble time.
            bridge.GetComponent<Rigidbody>().isKinematic = true;
            bridge.GetComponent<CollapsingBridge>().crumbleTime = 0.5f;
            Obj("Planks", bridge.transform);
            platform = Prop("Platform", new Vector3(0, 0, -30), typeof(PlatformMove));
            Obj("SideArrows");
            tree = Prop("Tree", new Vector3(5, 0, -30), typeof(TipOver));
            tree.GetComponent<TipOver>().XLimit = 80; tree.GetComponent<TipOver>().speed = 100;
            laser = Prop("Laser", new Vector3(0, 0, -40), typeof(LaserCode), typeof(AudioSource));
            laser.GetComponent<LaserCode>().TeleportMat = new Material { name = "Teleport" };
            gift = Prop("Gift", new Vector3(0, 1, -48), typeof(UnlockObj), typeof(BoxCollider), typeof(AudioSource));
            gift.GetComponent<UnlockObj>().PrefabObj = bowler;
            gift.GetComponent<UnlockObj>().EquipNow = true;
            Obj("Bow", gift.transform);
            hatSlot = HatSlot();
            // LvlLongStilts gets two empty slots, and the Stilt_Extra (1) and (2) objects, each
            // with an Ext child, are made alongside.
            Prop("LongStilts", Vector3.zero, typeof(LvlLongStilts)).GetComponent<LvlLongStilts>().ExtraStiltLength = new GameObject[2];
            Obj("Ext", Obj("Stilt_Extra (1)").transform);
            Obj("Ext", Obj("Stilt_Extra (2)").transform);
            Prop("Cloak", Vector3.zero, typeof(AddFellaObj)).GetComponent<AddFellaObj>().Obj = cape;
            Prop("Gilding", Vector3.zero, typeof(ChangeFellaMat)).GetComponent<ChangeFellaMat>().CustomMat = new Material { name = "Gold" };
        });
        // Fella-changing props act once the level starts: the cloak adds a Cape clone, the long
        // stilts set the joint anchor y to -10.2 and append the extension clone, and the mesh at
        // child 0/1 wears Gold.
        var fella = s.CL.Fella;
        Assert.True(fella.transform.Find("Cape(Clone)") != null);
        Assert.Equal(-10.2f, Stilt.GetComponent<ConfigurableJoint>().anchor.y);
        Assert.Equal("ExtraStiltLength(Clone)", Stilt.transform.GetChild(Stilt.transform.childCount - 1).name);
        Assert.Equal("Gold", fella.transform.GetChild(0).GetChild(1).GetComponent<MeshRenderer>().sharedMaterial.name);

        // Bumping bridge and platform and tipping the tree sets them going. SideArrows still
        // exists 0.3 seconds in and is gone a second later. By then the catapult has dinged once,
        // dropped its stopper and received negative x torque.
        Bump(bridge, Stilt);
        Bump(platform, Stilt);
        tree.GetComponent<TipOver>().Tip();
        Run(0.3f);
        Assert.True(GameObject.Find("SideArrows") != null);
        Run(1f);
        Assert.Equal(1, catapult.GetComponent<Catapult>().Audio_ding.plays);
        Assert.False(catapult.transform.Find("Stopper").gameObject.activeSelf);
        Assert.True(catapult.GetComponent<Rigidbody>().torque.x < 0);
        Assert.False(bridge.GetComponent<Rigidbody>().isKinematic);
        Assert.True(GameObject.Find("SideArrows") == null);
        Assert.True(platform.transform.position.z < -30.4f);
        Assert.True(tree.transform.eulerAngles.x > 270f);
        // The torso unlocks item 105, and EquipNow writes 5 to charHat[0]. The hat slot then holds
        // a top hat, and the gift's bow child is hidden.
        Touch(gift, Part("Guy-Torso"));
        Assert.Equal(1, s.Save.clothes[105]);
        Assert.Equal(5, s.Save.charHat[0]);
        Assert.Equal("Tophat(Clone)", hatSlot.transform.GetChild(0).name);
        Assert.False(gift.transform.GetChild(0).gameObject.activeSelf);
        // The laser loses the attempt at once; 0.1 seconds later the fella's mesh wears the
        // Teleport material.
        Touch(laser, Part("Guy-Torso"));
        Assert.Equal(State.Lost, Globals.CurrentState);
        Run(0.1f);
        Assert.Equal("Teleport", fella.transform.GetChild(0).GetChild(1).GetComponent<MeshRenderer>().sharedMaterial.name);

        // Return moves the state to the start line and puts each Reset-tagged prop back: stopper
        // active, bridge kinematic, platform and saw at their build positions, bow and collider
        // restored, platform frozen until play starts.
        Tap(KeyCode.Return);
        Assert.Equal(State.Startline, Globals.CurrentState);
        Assert.True(catapult.transform.Find("Stopper").gameObject.activeSelf);
        Assert.True(bridge.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(new Vector3(0, 0, -30), platform.transform.position);
        Assert.Equal(new Vector3(0, 0, -60), saw.transform.position);
        Assert.True(gift.transform.GetChild(0).gameObject.activeSelf && gift.GetComponent<BoxCollider>().enabled);
        Assert.Equal(RigidbodyConstraints.FreezeAll, platform.GetComponent<Rigidbody>().constraints);
        // One step of play lifts the freeze. With no new bump the platform keeps its start
        // position, while the saw moves up past 0.4.
        LevelTests.StartPlaying();
        Run(Dt);
        Assert.Equal(RigidbodyConstraints.None, platform.GetComponent<Rigidbody>().constraints);
        Run(0.5f);
        Assert.Equal(new Vector3(0, 0, -30), platform.transform.position);
        Assert.True(saw.transform.position.y > 0.4f);
        // The laser reacts to the head as well as the torso.
        Touch(laser, Part("Guy-Head"));
        Assert.Equal(State.Lost, Globals.CurrentState);
    }

    [Fact]
    public void TriggersFromOthersThanThePlayerAreIgnored()
    {
        // Item 112 is the entry the test checks for the gift's Tophat prefab.
        GameObject gift = null, laser = null, crash = null, wind = null;
        SetThingsUp things = null;
        int fired = 0;
        Play(() =>
        {
            gift = Prop("Gift", Vector3.zero, typeof(UnlockObj), typeof(BoxCollider), typeof(AudioSource));
            gift.GetComponent<UnlockObj>().PrefabObj = (GameObject)Resources.Load("Clothes/Hats/Tophat");
            Obj("Bow", gift.transform);
            HatSlot();
            laser = Prop("Laser", Vector3.zero, typeof(LaserCode), typeof(AudioSource));
            crash = Obj("Crash", null, typeof(CarCrash));
            wind = Obj("Wind", null, typeof(WindCode));
            wind.GetComponent<WindCode>().ObjUp = 10;
            things = Obj("Switch", null, typeof(SetThingsUp)).GetComponent<SetThingsUp>();
            things.OnTrigger = true;
            things.UE1.AddListener(() => fired++);
        });
        var body = s.CL.Fella.GetComponent<Rigidbody>();
        // Each prop first gets a trigger from an untagged crate, and none may unlock the hat, lose
        // the attempt, fire the switch's event or push the fella. The real torso then gets the
        // wind's ObjUp force of 10, fires the switch once and unlocks the hat. The car crash
        // reacts to a crate tagged Fella.
        foreach (var prop in new[] { gift, laser, crash, things.gameObject }) Touch(prop, Other());
        wind.SendMessage("OnTriggerStay", Other());
        Run(Dt);
        Assert.Equal(0, s.Save.clothes[112]);
        Assert.Equal(State.Playing, Globals.CurrentState);
        Assert.Equal(0, fired);
        Assert.Equal(Vector3.zero, body.force);
        wind.SendMessage("OnTriggerStay", Part("Guy-Torso"));
        Assert.Equal(10f, body.force.y, 3);
        Touch(things.gameObject, Part("Guy-Torso"));
        Assert.Equal(1, fired);
        Touch(gift, Part("Guy-Torso"));
        Assert.Equal(1, s.Save.clothes[112]);
        Touch(crash, Other("Fella"));
        Assert.Equal(State.Lost, Globals.CurrentState);
    }

    [Fact]
    public void HazardsAndLevelScriptsActByTheirRules()
    {
        GameObject car = null, sheep = null, swing = null, spawner = null, pad = null, wheel = null, trigger = null, special = null, octagon = null;
        // One prefab builder registers the wind particles, wind audio, fade and boo assets, and
        // returns the Bucket asset that the spawner loads.
        Host.Prefab(() =>
        {
            Host.Asset("WindParticles", Obj("WindParticles", null, typeof(ParticleSystem)));
            Host.Asset("WindAudio", Obj("WindAudio", null, typeof(AudioSource)));
            Host.Asset("FadeFromBlack", Obj("FadeFromBlack"));
            Host.Asset("Audio/boo", new AudioClip { name = "boo" });
            return Host.Asset("Bucket", Obj("Bucket"));
        });
        // The theme is set before the level loads, so the SpecialObj's Halloween event fires once
        // at start and its audio clip becomes boo.
        Globals.SpecialTheme = "Halloween";
        int collided = 0, halloween = 0;
        Play(() =>
        {
            var wind = Obj("Wind", null, typeof(WindCode)).GetComponent<WindCode>();
            wind.Particles = wind.Sound = true; wind.ObjUp = 4;
            car = Obj("Car");
            Obj("Placeholder", car.transform, typeof(MeshRenderer));
            var cars = new[] { Obj("Van"), Obj("Bus") };
            foreach (var c in cars) { c.SetActive(false); for (int i = 0; i < 4; i++) Obj("Part" + i, c.transform); }
            var cc = car.AddComponent<CarCode>();
            cc.Car = cars; cc.DisableHeadlights = true;
            sheep = Obj("Sheep", null, typeof(AudioSource), typeof(Animation));
            sheep.AddComponent<SheepCode>().anim = sheep.GetComponent<Animation>();
            swing = Obj("Swing", null, typeof(Rigidbody));
            Obj("Seat", swing.transform); Obj("Rope", swing.transform);
            var sc = swing.AddComponent<SwingCode>();
            sc.SwingRB = swing.GetComponent<Rigidbody>(); sc.swinglimitMin = -0.1f; sc.swinglimitMax = 0.1f;
            spawner = Obj("Spawner");
            var bs = spawner.AddComponent<BucketSpawner>();
            bs.Obj = (GameObject)Resources.Load("Bucket"); bs.spawntime = 0.5f;
            pad = Obj("Pad", null, typeof(Rigidbody), typeof(BoxCollider));
            pad.AddComponent<ApplyForce>().Force = new Vector3(0, 50, 0);
            var ignore = pad.AddComponent<IgnoreCollisions>();
            ignore.IgnoreTag = "Hat";
            ignore.Colliders = new Collider[] { Other() };
            var cc2 = pad.AddComponent<CollisionCode>();
            cc2.UE1.AddListener(() => collided++);
            trigger = Obj("Trigger", null, typeof(AudioSource));
            var tc = trigger.AddComponent<CollisionCode>();
            tc.IsTrigger = true; tc.PlayAudio = true;
            tc.UE1.AddListener(() => collided += 10);
            special = Obj("SpookySheep", null, typeof(AudioSource));
            Obj("Body", special.transform); Obj("sheep_legs", special.transform); Obj("x", special.transform);
            Obj("Ghost", Obj("Ghosts", special.transform).transform, typeof(Animation));
            special.AddComponent<SpecialObj>().UE_Halloween.AddListener(() => halloween++);
            Obj("Smoke").AddComponent<DestroyThis>().EndTime = 0.5f;
            Obj("Cavern").AddComponent<LvlCavern>();
            Obj("Rooftop").AddComponent<LvlRooftop>();
            octagon = Obj("Octagon", null, typeof(AudioSource));
            var lo = octagon.AddComponent<LvlOctagon>();
            lo.Pole = Obj("Pole"); lo.PoleExtra = Obj("PoleExtra");
            lo.rotate = Obj("Rotor", null, typeof(HingeJoint));
            wheel = Obj("Wheel", null, typeof(Rigidbody));
            var wc = wheel.AddComponent<ExampleWheelController>();
            wc.acceleration = 3; wc.motionVectorRenderer = Obj("Blur", null, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            Obj("Teleporter").AddComponent<Teleport>().TeleportDest = new Vector3(0, 50, -100);
            var saw = Obj("Saw").AddComponent<MoveCode>();
            saw.Move = new Vector3(0, 0, 2); saw.Rot = new Vector3(0, 90, 0); saw.OnlyOnPlaying = true;
            var fan = Obj("Fan");
            fan.transform.localEulerAngles = new Vector3(30, 0, 45);
            fan.AddComponent<MoveCode>().RandomRotY = true;
            var lift = Obj("Lift", Obj("LiftShaft").transform, typeof(Rigidbody));
            lift.transform.parent.position = new Vector3(0, 10, -50);
            var pm3 = lift.AddComponent<PlatformMove3>();
            pm3.therePos = new Vector3(0, 2, 0); pm3.divspeed = 1;
            var ferry = Obj("Ferry", Obj("Dock").transform, typeof(Rigidbody));
            ferry.transform.parent.position = new Vector3(0, 10, -70);
            var pm4 = ferry.AddComponent<PlatformMove4>();
            pm4.therePos = new Vector3(0, 2, 0); pm4.speed = 1;
        });
        // With Particles and Sound set, the wind makes a particle child with start speed 100 and
        // an audio child that starts playing when the torso enters.
        var wind1 = Host.All<WindCode>().Single();
        Assert.Equal(100f, wind1.transform.GetChild(0).GetComponent<ParticleSystem>().main.startSpeed.constant);
        wind1.SendMessage("OnTriggerEnter", Part("Guy-Torso"));
        Assert.True(wind1.transform.GetChild(1).GetComponent<AudioSource>().isPlaying);
        // The car hides its placeholder mesh and shows one of its two bodies; with
        // DisableHeadlights that body's child 1 is hidden.
        Assert.False(car.transform.GetChild(0).GetComponent<MeshRenderer>().enabled);
        var shown = car.GetComponent<CarCode>().Car.Single(c => c.activeSelf);
        Assert.False(shown.transform.GetChild(1).gameObject.activeSelf);
        // The swing hides its rope at start and pushes forward on z; tilted -30 degrees about x
        // with its force cleared, it pushes back on the next step.
        Assert.False(swing.transform.GetChild(1).gameObject.activeSelf);
        Assert.True(swing.GetComponent<Rigidbody>().force.z > 0);
        swing.transform.rotation = Quaternion.Euler(-30, 0, 0);
        swing.GetComponent<Rigidbody>().force = Vector3.zero;
        Run(Dt);
        Assert.True(swing.GetComponent<Rigidbody>().force.z < 0);
        // The octagon level removes Pole but keeps PoleExtra, and SpeedUp sets the rotor's motor
        // target velocity to 20.
        Assert.True(GameObject.Find("Pole") == null && GameObject.Find("PoleExtra") != null);
        octagon.GetComponent<LvlOctagon>().SpeedUp();
        Assert.Equal(20f, octagon.GetComponent<LvlOctagon>().rotate.GetComponent<HingeJoint>().motor.targetVelocity);
        Assert.Equal(1, halloween);
        Assert.Equal("boo", special.GetComponent<AudioSource>().clip.name);

        // 0.6 seconds is past the 0.5-second spawn time, so exactly one bucket is added, at x
        // -100; the smoke's 0.5-second EndTime has also run out.
        int buckets = spawner.transform.childCount;
        Hold(KeyCode.UpArrow, 0.6f);
        Assert.Equal(buckets + 1, spawner.transform.childCount);
        Assert.Equal(-100f, spawner.transform.GetChild(buckets).position.x);
        Assert.True(GameObject.Find("Smoke") == null);
        // The saw moves 2 units per second on z and turns about y; the pad is pushed up, and
        // acceleration 3 gives the wheel negative x torque.
        var sawT = GameObject.Find("Saw").transform;
        Assert.True(sawT.position.z > 1f && sawT.localEulerAngles.y > 50f);
        Assert.True(pad.GetComponent<Rigidbody>().force.y > 0);
        Assert.True(wheel.GetComponent<Rigidbody>().torque.x < 0);
        // An angular velocity of -50 on x is expected to set the blur material's _MotionAmount to
        // 0.25.
        wheel.GetComponent<Rigidbody>().angularVelocity = new Vector3(-50, 0, 0);
        Run(Dt);
        Assert.Equal(0.25f, wheel.GetComponent<ExampleWheelController>().motionVectorRenderer.material.GetFloat("_MotionAmount"));
        // A Hat-tagged bump still fires the pad's event once, and Physics.ignored is expected to
        // hold two pairs that start with the pad's collider.
        Bump(pad, Other("Hat").gameObject);
        Assert.Equal(1, collided);
        Assert.Equal(2, UnityEngine.Physics.ignored.Count(p => p.Item1 == pad.GetComponent<BoxCollider>()));
        // The trigger variant adds 10 and plays its audio once, so collided ends at 11.
        trigger.SendMessage("OnTriggerEnter", Other());
        Assert.Equal(11, collided);
        Assert.Equal(1, trigger.GetComponent<AudioSource>().plays);

        // BeamMeUp moves the fella to TeleportDest. The cavern end puts the camera pivot at (37,
        // 0, -2) and turns following off. The rooftop end pushes the fella with -3000 on z and
        // spawns the fade.
        GameObject.Find("Teleporter").GetComponent<Teleport>().BeamMeUp();
        Assert.Equal(new Vector3(0, 50, -100), s.CL.Fella.transform.position);
        GameObject.Find("Cavern").GetComponent<LvlCavern>().EndLevel();
        Assert.Equal(new Vector3(37, 0, -2), s.CamPivot.transform.position);
        Assert.False(s.CamPivot.GetComponent<SmoothFollow>().enabled);
        GameObject.Find("Rooftop").GetComponent<LvlRooftop>().EndLevel();
        Assert.Equal(-3000f, s.CL.Fella.GetComponent<Rigidbody>().force.z, 0);
        Assert.True(GameObject.Find("FadeFromBlack(Clone)") != null);
        // After a hit the OnlyOnPlaying saw stops, so its z is unchanged across two 0.1-second
        // steps. The sheep plays its sound and animation, and finish child 8 is shown.
        LevelTests.Hit(s.CL.Fella);
        Run(0.1f);
        var sawZ = sawT.position.z;
        Run(0.1f);
        Assert.Equal(sawZ, sawT.position.z);
        Assert.Equal(1, sheep.GetComponent<AudioSource>().plays);
        Assert.True(sheep.GetComponent<Animation>().isPlaying);
        Assert.True(s.Finish.transform.GetChild(8).gameObject.activeSelf);

        // RandomRotY leaves the fan's x and z angles at their set 30 and 45.
        var fanAngles = GameObject.Find("Fan").transform.localEulerAngles;
        Assert.Equal(30f, fanAngles.x, 1);
        Assert.Equal(45f, fanAngles.z, 1);
        // Each mover rises to therePos above its parent: the peak over 75 steps is near 12, parent
        // y 10 plus 2. It then falls at least 0.3 below that peak, and z stays at the parent's.
        foreach (var (name, z) in new[] { ("Lift", -50f), ("Ferry", -70f) })
        {
            var platform = GameObject.Find(name).transform;
            float top = 0;
            for (int i = 0; i < 75; i++) { Run(Dt); top = Mathf.Max(top, platform.position.y); }
            Assert.InRange(top, 11.7f, 12.3f);
            Assert.True(platform.position.y < top - 0.3f);
            Assert.Equal(z, platform.position.z, 3);
        }
    }

    [Fact]
    public void EffectsSetTheirSoundParticleMaterialLightAndLine()
    {
        GameObject audioTrigger = null, crash = null, rb = null, splash = null, stiltSplash = null, lamp = null, tex = null, recolor = null, crowd = null, line = null, scroll = null;
        ParticleCode blast = null;
        var mixer = new AudioMixer();
        Play(() =>
        {
            audioTrigger = Obj("Announcer", null, typeof(AudioSource), typeof(BoxCollider));
            audioTrigger.tag = "AudioTrigger";
            audioTrigger.AddComponent<AudioTrigger>().Audios = new[] { new AudioClip { name = "cheer" } };
            crash = Obj("Bin", null, typeof(AudioSource), typeof(ParticleSystem), typeof(Rigidbody));
            var cs = crash.AddComponent<CollisionSound>();
            cs.RB = crash.GetComponent<Rigidbody>(); cs.divVal = 10; cs.OnlyPlayerCol = true;
            crash.AddComponent<CollideParticles>().RB = crash.GetComponent<Rigidbody>();
            rb = Obj("Barrel", null, typeof(Rigidbody), typeof(AudioSource));
            var ra = rb.AddComponent<RBAudio>();
            ra.MoveSound = ra.PitchToo = true; ra.SoundAmp = 0.1f; ra.PitchAmp = 0.2f;
            var vol = Obj("Mixer").AddComponent<CustomVol>();
            vol.mixerMaster = mixer; vol.SoundVol = 10; vol.MusicVol = 0;
            blast = Obj("Confetti", null, typeof(ParticleSystem)).AddComponent<ParticleCode>();
            blast.emission = 300;
            splash = Obj("Pond", null, typeof(BoxCollider));
            var sp = splash.AddComponent<SplashCode>();
            sp.SplashMain = Obj("Splash", null, typeof(ParticleSystem), typeof(AudioSource));
            stiltSplash = Obj("Puddle");
            Obj("SplashL", stiltSplash.transform, typeof(ParticleSystem), typeof(AudioSource));
            Obj("SplashR", stiltSplash.transform, typeof(ParticleSystem), typeof(AudioSource));
            stiltSplash.AddComponent<StiltSplashCode>();
            lamp = Obj("Lamp", null, typeof(Light));
            lamp.AddComponent<LightFlicker>().intens = 0.5f;
            tex = Obj("Conveyor", null, typeof(MeshRenderer));
            tex.AddComponent<AnimTex>().OffsetMove = new Vector2(1, 0);
            recolor = Obj("Statue");
            Obj("Arm", recolor.transform, typeof(MeshRenderer));
            var sm = recolor.AddComponent<SwitchMaterials>();
            sm.OnStartup = true; sm.Mat = new Material { name = "Marble" };
            crowd = Obj("Crowd");
            Obj("Base", crowd.transform);
            for (int i = 0; i < 4; i++) Obj("Img", Obj("Part" + i, crowd.transform, typeof(Animation)).transform, typeof(Image));
            var cc = crowd.AddComponent<CrowdCode>();
            cc.Torso = cc.Head = cc.Arms = cc.Hands = new[] { new Sprite { name = "fan" } };
            cc.SkinCols = new[] { new Color(1, 0.8f, 0.6f) }; cc.ClothesCols = new[] { new Color(0, 0, 1) };
            cc.PlayAnims = true;
            cc.animclips = Enumerable.Range(0, 3).Select(i => new AnimationClip { name = "wave" }).ToArray();
            var dancer = Obj("Dancer", null, typeof(Animation));
            var rnd = dancer.AddComponent<RandomAnim>();
            rnd.animclips = new[] { new AnimationClip { name = "dance" } };
            line = Obj("Rope", null, typeof(LineRenderer));
            var lc = line.AddComponent<LineCode>();
            lc.Obj1 = Obj("A"); lc.Obj2 = Obj("B");
            lc.Obj2.transform.position = new Vector3(1, 2, 3);
            scroll = Obj("Scroll");
            scroll.AddComponent<ScrollContent>().RT = Obj("Content", null, typeof(RectTransform)).GetComponent<RectTransform>();
            scroll.GetComponent<ScrollContent>().RT.sizeDelta = new Vector2(0, 500);
        });
        // Start-up effects: the dancer plays its one clip, crowd parts play wave with the fan
        // sprite and skin colour, and the statue's Arm wears Marble.
        Assert.Equal("dance", GameObject.Find("Dancer").GetComponent<Animation>().playing);
        Assert.Equal("wave", crowd.transform.GetChild(1).GetComponent<Animation>().playing);
        Assert.Equal("fan", crowd.transform.GetChild(3).GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal(new Color(1, 0.8f, 0.6f), crowd.transform.GetChild(3).GetChild(0).GetComponent<Image>().color);
        Assert.Equal("Marble", recolor.GetComponentInChildren<MeshRenderer>().sharedMaterial.name);
        // CustomVol writes dB into its own mixer: SoundVol 10 gives 20·log10(10·0.1) = 0 dB, and
        // MusicVol 0 reads back as -80.
        Assert.True(mixer.GetFloat("SoundVol", out var sv) && sv == 0f);
        Assert.True(mixer.GetFloat("MusicVol", out var mv) && mv == -80f);

        var fella = s.CL.Fella;
        // Entering the announcer trigger twice plays its clip only once.
        fella.SendMessage("OnTriggerEnter", audioTrigger.GetComponent<BoxCollider>());
        fella.SendMessage("OnTriggerEnter", audioTrigger.GetComponent<BoxCollider>());
        Assert.Equal(1, audioTrigger.GetComponent<AudioSource>().plays);
        Assert.Equal("cheer", audioTrigger.GetComponent<AudioSource>().clip.name);

        // The crate bump is ignored because of OnlyPlayerCol. The fella's bump at speed 20 with
        // divVal 10 plays at volume 2 and raises the particle rate to 400.
        crash.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 20);
        Bump(crash, Other().gameObject);
        Assert.Equal(0, crash.GetComponent<AudioSource>().plays);
        Bump(crash, fella);
        Assert.Equal(1, crash.GetComponent<AudioSource>().plays);
        Assert.Equal(2f, crash.GetComponent<AudioSource>().volume);
        Assert.Equal(400f, crash.GetComponent<ParticleSystem>().emission.rateOverTime.constant);
        // Barrel speed is |(3, 4, 0)| = 5: SoundAmp 0.1 gives volume 0.5, and PitchAmp 0.2 gives
        // pitch 1, as checked after the 0.1-second run.
        rb.GetComponent<Rigidbody>().velocity = new Vector3(3, 4, 0);
        // ParticleBlast(1) is expected to bring the rate back to 300 within 0.1 seconds, and the
        // crash's 400 has started to fall.
        blast.ParticleBlast(1f);
        Host.Press(KeyCode.Space);
        // The fella enters the pond falling at 10, so the main splash sound plays once.
        fella.GetComponent<Rigidbody>().velocity = new Vector3(0, -10, 0);
        splash.SendMessage("OnTriggerEnter", Part("Guy-Torso"));
        Run(0.1f);
        Assert.Equal(0.5f, rb.GetComponent<AudioSource>().volume, 3);
        Assert.Equal(1f, rb.GetComponent<AudioSource>().pitch, 3);
        Assert.Equal(300f, blast.GetComponent<ParticleSystem>().emission.rateOverTime.constant);
        Assert.True(crash.GetComponent<ParticleSystem>().emission.rateOverTime.constant < 400f);
        Assert.Equal(1, splash.GetComponent<SplashCode>().SplashMain.GetComponent<AudioSource>().plays);
        // StiltSplashCode uses the left foot's falling velocity. Staying in the trigger with
        // StiltCollSphere-L sets SplashL to 300 and plays it once; exiting drops the rate to 0.
        var foot = fella.GetComponent<StiltCode>().Stilt_L_Foot;
        foot.velocity = new Vector3(0, -10, 0);
        var sphere = Obj("StiltCollSphere-L", null, typeof(CapsuleCollider));
        stiltSplash.SendMessage("OnTriggerStay", sphere.GetComponent<CapsuleCollider>());
        Assert.Equal(300f, stiltSplash.transform.GetChild(0).GetComponent<ParticleSystem>().emission.rateOverTime.constant);
        Assert.Equal(1, stiltSplash.transform.GetChild(0).GetComponent<AudioSource>().plays);
        stiltSplash.SendMessage("OnTriggerExit", sphere.GetComponent<CapsuleCollider>());
        Assert.Equal(0f, stiltSplash.transform.GetChild(0).GetComponent<ParticleSystem>().emission.rateOverTime.constant);
        // The flicker moves intensity away from 1 but keeps it within intens 0.5 either side.
        Assert.NotEqual(1f, lamp.GetComponent<Light>().intensity);
        Assert.InRange(lamp.GetComponent<Light>().intensity, 0.5f, 1.5f);
        Assert.True(tex.GetComponent<MeshRenderer>().material.mainTextureOffset.x > 0.05f);
        // LineCode copies Obj2's position into the line's second point; the conveyor's offset
        // moves along x with OffsetMove.
        Assert.Equal(new Vector3(1, 2, 3), line.GetComponent<LineRenderer>().positions[1]);
        // With gamepad input, the left stick held down moves the content up past 30 within 0.2
        // seconds, and x is expected to read 5.
        Globals.IsGamepad = true;
        Globals.device.LeftStickY.Set(-1f);
        Run(0.2f);
        Assert.True(scroll.GetComponent<ScrollContent>().RT.localPosition.y > 30f);
        Assert.Equal(5f, scroll.GetComponent<ScrollContent>().RT.localPosition.x);
    }
}
