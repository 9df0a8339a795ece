/*
 * Builds fake clothing prefabs, a hand-made dressed model and hand-made wardrobe and multiplayer
 * setup screens. The tests check how items are chosen, stepped over when locked, worn and saved
 * per player, and how a hotseat match is set up and started. The clothing assets are registered
 * with the host in the constructor, before the menu exists. Model fills the shared gd and fcc
 * fields that the tests assert on, so fcc must be assigned before Model is called.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WardrobeTests : GameTest
{
    /// <summary>
    /// Indexed by slot number 1 to 7, with index 0 unused. Folders gives the Resources folder where
    /// it differs from the slot name; an empty entry means use the slot name.
    /// </summary>
    static readonly string[] Slots = { "", "Hat", "Face", "Neck", "Shirt", "Pants", "Shoes", "Stilts" };
    static readonly string[] Folders = { "", "Hats", "Face", "Neck", "", "", "", "" };
    MenuScene m;
    SaveCode save;
    GetDressed[] gd;
    FellaCamCode fcc;

    public WardrobeTests()
    {
        MenuScene.Install();
        Host.Prefab(() => Clothes());
        m = MenuTests.Menu();
        save = m.Code.GetComponent<SaveCode>();
        MenuTests.EndIntro(m);
        m.Menu.SetActive(false);
        // Hats that are taken off are moved under this container.
        new GameObject("HatContainer");
    }

    /// <summary>Four items a category, n*100+k, with their prefabs under Resources/Clothes.</summary>
    static bool Clothes()
    {
        // Item k of slot n gets number n*100+k and is stored at Clothes/<folder>/<slot><k>. For n
        // = 1, k = 2 that is 102 at Clothes/Hats/Hat2; for n = 4, k = 1 it is 401 at
        // Clothes/Shirt/Shirt1. The red channel of its colour is k, and only hats get a HatCode.
        for (int n = 1; n < 8; n++)
            for (int k = 0; k < 4; k++)
            {
                var item = new GameObject(Slots[n] + k, typeof(ClothingInfo), typeof(MeshRenderer), typeof(Rigidbody), typeof(BoxCollider));
                var info = item.GetComponent<ClothingInfo>();
                info.ItemNum = n * 100 + k; info.Cat = Slots[n]; info.NameENG = Slots[n] + " " + k; info.InfoENG = "About " + k;
                info.Col = new[] { new Color(k, 0, 0) };
                item.GetComponent<MeshRenderer>().sharedMaterial = new Material { name = Slots[n] + "Mat" + k };
                if (n == 1) item.AddComponent<HatCode>().ThisColl = item.GetComponent<BoxCollider>();
                Host.Asset($"Clothes/{(Folders[n] == "" ? Slots[n] : Folders[n])}/{item.name}", item);
            }
        return true;
    }

    /// <summary>The dressed model with its slots, its camera and the wardrobe-style buttons.</summary>
    GameObject Model(ChangeClothes cc, Transform buttons, MenuInteract mi)
    {
        // Left inactive, so the slots' GetDressed components start only when the caller turns the
        // model on.
        var fella = new GameObject("Model", typeof(CapsuleCollider));
        fella.SetActive(false);
        var head = new GameObject("Head", typeof(CapsuleCollider));
        head.transform.SetParent(fella.transform);
        var slots = new Transform[8];
        for (int n = 1; n < 8; n++)
        {
            slots[n] = new GameObject(Slots[n], typeof(MeshRenderer)).transform;
            // Hat, Face and Neck hang under Head and the rest under the body. An Ear collider
            // joins the head after the hat slot.
            slots[n].SetParent(n <= 3 ? head.transform : fella.transform);
            if (n == 1) new GameObject("Ear", typeof(CapsuleCollider)).transform.SetParent(head.transform);
        }
        gd = new GetDressed[8];
        for (int n = 1; n < 8; n++)
        {
            gd[n] = slots[n].gameObject.AddComponent<GetDressed>();
            gd[n].CC = cc;
            // Items load back from the same paths Clothes registered, in k order, so the item
            // index equals k.
            gd[n].Items = Enumerable.Range(0, 4).Select(k => (GameObject)Resources.Load($"Clothes/{(Folders[n] == "" ? Slots[n] : Folders[n])}/{Slots[n]}{k}")).ToArray();
            gd[n].Arm = new[] { new GameObject("Arm", typeof(MeshRenderer)).GetComponent<MeshRenderer>() };
            gd[n].Leg = new[] { new GameObject("Leg", typeof(MeshRenderer)).GetComponent<MeshRenderer>() };
            gd[n].ShoesMesh = new[] { new GameObject("Shoe", typeof(MeshRenderer)).GetComponent<MeshRenderer>() };
            gd[n].StiltsMesh = new[] { new GameObject("StiltMesh", typeof(MeshRenderer)).GetComponent<MeshRenderer>() };
            // The camera target for slot n is (0, n, -5).
            gd[n].CamPos = new Vector3(0, n, -5);
            // Without buttons no entries are made, as for a model shown outside the wardrobe.
            if (buttons == null) continue;
            var btn = MenuScene.Button(buttons, "Button-" + Slots[n], mi, cc != null ? cc.SetItem : null,
                cc != null ? () => cc.ChangeItem(0) : null, cc != null ? () => cc.ChangeItem(1) : null);
            // Each entry gets five children. The tests read the count text at child 3 and the bar
            // size at child 4.
            for (int c = 0; c < 5; c++) new GameObject("c" + c, typeof(Text), typeof(Image), typeof(RectTransform)).transform.SetParent(btn.transform);
        }
        fcc.Fella = fella;
        fcc.FellaCam = new GameObject("FellaCam");
        fcc.FellaCam.transform.position = new Vector3(0, -101, -10);
        return fella;
    }

    ChangeClothes Wardrobe()
    {
        var panel = new GameObject("Wardrobe");
        panel.SetActive(false);
        var mi = panel.AddComponent<MenuInteract>();
        fcc = panel.AddComponent<FellaCamCode>();
        var cc = panel.AddComponent<ChangeClothes>();
        var buttons = new GameObject("Buttons").transform;
        buttons.SetParent(panel.transform);
        // The back button goes first, so slot n lands at button index n.
        MenuScene.Button(buttons, "btn_Back", mi);
        foreach (var n in new[] { "Section-Desc", "Desc", "Text_DescTitle", "Text_Desc" }) new GameObject(n, typeof(Text));
        Model(cc, buttons, mi);
        cc.GD = gd;
        foreach (Transform b in buttons) b.GetComponent<HoverCode>().UE_Hover.AddListener(cc.UpdateDesc);
        panel.SetActive(true);
        Run(0.1f);
        return cc;
    }

    static string Worn(GetDressed hat) => hat.transform.GetChild(0).name;

    [Fact]
    public void TheWardrobeStepsOverLockedItemsAndDressesFromTheChoice()
    {
        // Hats 0 and 2 and shirts 0 and 1 are unlocked, so the hat entry reads 2 of 4, and with
        // nothing saved hat 0 is worn.
        foreach (var item in new[] { 100, 102, 400, 401 }) save.UnlockItem(item);
        save.Load(1);
        var cc = Wardrobe();
        var hatButton = GameObject.Find("Button-Hat").transform;
        Assert.Equal("2 / 4", hatButton.GetChild(3).GetComponent<Text>().text);
        Assert.Equal(150f, hatButton.GetChild(4).GetComponent<RectTransform>().sizeDelta.x);
        Assert.Equal("Hat0(Clone)", Worn(gd[1]));

        var mi = cc.GetComponent<MenuInteract>();
        // Down moves to the hat entry, whose camera target is (0, 1, -5). Right then steps over
        // the locked hat 1 to hat 2.
        Tap(KeyCode.DownArrow);
        Assert.Equal(new Vector3(0, 1, -5), fcc.FellaCamTarget);
        Tap(KeyCode.RightArrow);
        Assert.Equal(2, cc.ClothesInt[1]);
        Assert.Equal("Hat 2", GameObject.Find("Text_DescTitle").GetComponent<Text>().text);
        // On the next frame hat 2 is the model's last child. Hat 0 sits under HatContainer with a
        // non-kinematic body, so physics moves it.
        Run(Dt);
        Assert.Equal("Hat2(Clone)", gd[1].transform.GetChild(gd[1].transform.childCount - 1).name);
        Assert.Equal("Hat0(Clone)", GameObject.Find("HatContainer").transform.GetChild(0).name);
        Assert.False(GameObject.Find("HatContainer").transform.GetChild(0).GetComponent<Rigidbody>().isKinematic);
        save.Load(1);
        Assert.Equal(2, save.charHat[0]);
        // After 2 s the camera has reached the hat's target.
        Run(2f);
        Assert.Equal(new Vector3(0, 1, -5), fcc.FellaCam.transform.position);

        mi.SetIndicatorPos(4);
        // Shirt 1 gives the shirt slot its material and tints the arm with the item's colour, (1,
        // 0, 0) since k = 1.
        cc.ChangeItem(1);
        Assert.Equal("ShirtMat1", gd[4].GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.Equal(new Color(1, 0, 0), gd[4].Arm[0].material.color);
    }

    [Fact]
    public void LockedItemsAreSteppedOverBothWaysAndAtTheWrap()
    {
        foreach (var item in new[] { 100, 102 }) save.UnlockItem(item);
        save.Load(1);
        var cc = Wardrobe();
        // With only hats 0 and 2 open, forward goes 0, 2, 0 and back goes 0, 2, 0, passing over 1
        // and 3 at the wrap.
        cc.GetComponent<MenuInteract>().SetIndicatorPos(1);
        cc.ChangeItem(1);
        Assert.Equal(2, cc.ClothesInt[1]);
        cc.ChangeItem(1);
        Assert.Equal(0, cc.ClothesInt[1]);
        cc.ChangeItem(0);
        Assert.Equal(2, cc.ClothesInt[1]);
        cc.ChangeItem(0);
        Assert.Equal(0, cc.ClothesInt[1]);
    }

    [Fact]
    public void AModelIsDressedFromTheSaveOutsideTheWardrobe()
    {
        // Player 3's saved hat 3 and shoes 2 are worn by a model with no wardrobe once it becomes
        // active.
        Globals.Player = 3;
        save.SaveChar("charHat", 3);
        save.SaveChar("charShoes", 2);
        save.Load(1);
        fcc = new GameObject("Cam").AddComponent<FellaCamCode>();
        var model = Model(null, null, null);
        model.SetActive(true);
        Run(0.1f);
        Assert.Equal("Hat3(Clone)", Worn(gd[1]));
        Assert.Equal("ShoesMat2", gd[6].ShoesMesh[0].sharedMaterial.name);
    }

    [Fact]
    public void MultiplayerSetupStepsItsSettingsAndStartsTheMatch()
    {
        // Two packs: A with levels 3 and 4, and B with 5, 6 and 7. Each holds LevelInfo assets
        // loaded from two-digit paths such as Levels/03.
        Host.Prefab(() =>
        {
            foreach (var (name, levels) in new[] { ("Pack A", new[] { 3, 4 }), ("Pack B", new[] { 5, 6, 7 }) })
            {
                var pack = new GameObject(name).AddComponent<MPInfo>();
                pack.NameENG = name;
                pack.Levels = levels.Select(i => (LevelInfo)Resources.Load($"Levels/{i:00}", typeof(LevelInfo))).ToArray();
                Host.Asset("MP/" + name, pack.gameObject);
            }
            return true;
        });
        var setup = new GameObject("MPSetup");
        setup.SetActive(false);
        var mi = setup.AddComponent<MenuInteract>();
        var mp = setup.AddComponent<MPSetup>();
        mp.DescText = new GameObject("Desc", typeof(Text)).GetComponent<Text>();
        var buttons = new GameObject("Buttons").transform;
        buttons.SetParent(setup.transform);
        foreach (var n in new[] { "Players", "Attempts", "Levels" })
            new GameObject("Label", typeof(Text)).transform.SetParent(MenuScene.Button(buttons, "Button-" + n, mi).transform);
        setup.SetActive(true);
        Run(0.1f);
        // The defaults are 2 players, 3 attempts and the first pack.
        Assert.Equal("2", mp.Text_Players.text);
        Assert.Equal("3", mp.Text_Attempts.text);
        Assert.Equal("Pack A", mp.Text_Levels.text);
        Assert.Equal(new[] { 3, 4 }, Globals.MPlvls);
        Assert.StartsWith("Welcome to the Local Hotseat", mp.DescText.text);
        // Players run from 2 to 100 and attempts from 1 to 10. A step past either end leaves the
        // value as it was.
        mp.Players(0);
        Assert.Equal(2, PlayerPrefs.GetInt("MpPlayers"));
        mp.SetPlayers(100);
        mp.Players(1);
        Assert.Equal(100, PlayerPrefs.GetInt("MpPlayers"));
        mp.SetAttempts(1);
        mp.Attempts(0);
        Assert.Equal(1, PlayerPrefs.GetInt("MpAttempts"));
        mp.SetAttempts(10);
        mp.Attempts(1);
        Assert.Equal("10", mp.Text_Attempts.text);
        // Two steps forward from Pack A end on Pack B, whose levels become Globals.MPlvls and are
        // listed in the description.
        mp.Levels(1);
        mp.Levels(1);
        Assert.Equal(new[] { 5, 6, 7 }, Globals.MPlvls);
        Assert.Equal("'Pack B' includes: \nLevel 5\nLevel 6\nLevel 7", mp.DescText.text);
        mp.SetPlayers(2);
        mp.SetDesc(10);
        Assert.Equal("Game settings:\nPlayers: 2\nAttempts: 10\nLevels: Pack B", mp.DescText.text);
        mp.SetDesc(1);
        Assert.Equal("Set the number of players. \n\n(2-100)", mp.DescText.text);
        setup.SetActive(false);

        var chars = new GameObject("MPChars");
        chars.SetActive(false);
        var cmi = chars.AddComponent<MenuInteract>();
        fcc = chars.AddComponent<FellaCamCode>();
        var cs = chars.AddComponent<MPCharSetup>();
        cs.FCC = fcc;
        var cbuttons = new GameObject("Buttons").transform;
        cbuttons.SetParent(chars.transform);
        // The name is entered in an InputField under the first button. The invert button carries
        // Off and On children.
        new GameObject("Field", typeof(InputField)).transform.SetParent(MenuScene.Button(cbuttons, "Button-Name", cmi).transform);
        cs.btnInvertCtrl = MenuScene.Button(cbuttons, "Button-Invert", cmi, cs.InvertCtrl).gameObject;
        new GameObject("Off").transform.SetParent(cs.btnInvertCtrl.transform);
        new GameObject("On").transform.SetParent(cs.btnInvertCtrl.transform);
        cs.btn_Next = MenuScene.Button(cbuttons, "btn_Next", cmi, cs.NextPlayer).gameObject;
        // Next and Play both call NextPlayer, and Play is shown once the last player is reached.
        cs.btn_Play = MenuScene.Button(cbuttons, "btn_Play", cmi, cs.NextPlayer).gameObject;
        new GameObject("Text_PlayerNo", typeof(Text));
        Model(null, null, null).SetActive(true);
        cs.GD = gd;
        Run(Dt);
        chars.SetActive(true);
        Run(0.1f);
        var field = GameObject.Find("Button-Name").transform.GetChild(0).GetComponent<InputField>();
        Assert.Equal("1 / 2", GameObject.Find("Text_PlayerNo").GetComponent<Text>().text);
        // EnterName(2) focuses the field and EnterName(0) takes its text, so player 1 is saved as
        // Ada.
        cs.EnterName(2);
        Run(Dt);
        Assert.True(field.isFocused);
        field.text = "Ada";
        cs.EnterName(0);
        Run(Dt);
        cs.InvertCtrl();
        cs.RandomizeClothes();
        cs.NextPlayer();
        Assert.Equal("2 / 2", GameObject.Find("Text_PlayerNo").GetComponent<Text>().text);
        Assert.True(cs.btn_Play.activeSelf);
        Run(Dt);
        // A leftover level 4 winner is set so the start can be seen to clear it.
        Globals.MPWinner[4] = 2;
        // Starting saves the unnamed player 2 as "Player 2", stores player 1's inverted controls,
        // sets multiplayer mode and loads build index 5.
        cs.NextPlayer();
        Run(1.2f);
        save.Load(1);
        Assert.Equal(new[] { "Ada", "Player 2" }, save.names.Skip(1).Take(2));
        Assert.Equal(1, save.inv[1]);
        Assert.Equal(Mode.MP, Globals.CurrentMode);
        Assert.Equal(0, Globals.MPWinner[4]);
        Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
    }
}
